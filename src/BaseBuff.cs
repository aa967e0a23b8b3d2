/*
 * Base component for adventurer skill buffs. It finds which of the owning adventurer's three skill
 * slots holds this buff's ID, and from that slot takes both the skill value and the AdventurerList
 * column holding the trigger rate. OnEnter rolls that rate through IsEnable. On success, ExecBuff
 * loads the direction prefab named in the AdventurerSkill XML, fills its icon and label, and
 * passes it to the BuffManager. ID and AdventurerID must be set before any property is read,
 * because every lookup is keyed on them.
 */
using System;
using UnityEngine;

public class BaseBuff : MonoBehaviour {
    #region Property
    public int ID { get; set; }
    public int AdventurerID { get; set; }
    public string DirectionPrefab {
        get {
            return Singleton<XmlManager>.Instance.GetXml("AdventurerSkill", string.Empty).GetString( ID.ToString() , "Prefab" );
        }
    }
    public string DirectionPrefabAdd {
        get {
            return Singleton<XmlManager>.Instance.GetXml("AdventurerSkill", string.Empty).GetString( ID.ToString() , "PrefabAdd" );
        }
    }
    public int ValueToInt { get { return SkillValue; } }
    public float ValueToFloat { get { return (float)SkillValue; } }
    /// <summary>
    /// Turns a percentage into a fraction: a SkillValue of 25 gives 25f * 0.01f = 0.25f.
    /// </summary>
    public float ValueToPer { get { return ValueToFloat * 0.01f; } }
    /// <summary>
    /// Reads the column that SkillRateName picks from this adventurer's row, so the rate always
    /// comes from the same slot as SkillValue.
    /// </summary>
    public int Rate {
        get {
            return Singleton<XmlManager>.Instance.GetXml("AdventurerList", string.Empty).GetInt( AdventurerID.ToString() , SkillRateName );
        }
    }

    /// <summary>
    /// Slots are checked in the order 1, 2, 3, and the first non-zero slot equal to ID wins. The 0
    /// != guard keeps an empty slot from matching an ID of 0. A missing adventurer or an ID in no
    /// slot yields 0.
    /// </summary>
    public int SkillValue {
        get {
            Adventurer nAdvtr = getAdventure();
            if ( nAdvtr != null ) {
                if ( 0 != nAdvtr.Skill1 && nAdvtr.Skill1 == ID ) {
                    return nAdvtr.Skill1Value;
                } else if ( 0 != nAdvtr.Skill2 && nAdvtr.Skill2 == ID ) {
                    return nAdvtr.Skill2Value;
                } else if ( 0 != nAdvtr.Skill3 && nAdvtr.Skill3 == ID ) {
                    return nAdvtr.Skill3Value;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Uses the same slot search as SkillValue, so a buff found in Skill2 reads its rate from
    /// State02Rate. When no slot matches, the column name is empty.
    /// </summary>
    public string SkillRateName {
        get {
            Adventurer nAdvtr = getAdventure();
            if ( nAdvtr != null ) {
                if ( 0 != nAdvtr.Skill1 && nAdvtr.Skill1 == ID ) {
                    return "State01Rate";
                } else if ( 0 != nAdvtr.Skill2 && nAdvtr.Skill2 == ID ) {
                    return "State02Rate";
                } else if ( 0 != nAdvtr.Skill3 && nAdvtr.Skill3 == ID ) {
                    return "State03Rate";
                }
            }
            return string.Empty;
        }
    }

    public string Name {
        get {
            // The String column holds an integer UI text key, which SlXmlMgr resolves to display
            // text.
            return SlXmlMgr.Instance.GetUIText(Singleton<XmlManager>.Instance.GetXml("AdventurerSkill", string.Empty).GetInt(ID, "String")); // Local

        }
    }
    #endregion

    #region Function
    /// <summary>
    /// 해당 게임 씬에 입장할 때, 호출된다.
    /// </summary>
    virtual public GameObject OnEnter() {
        GameObject obj = null;
        // Returns null when the rate roll fails, so callers must check for null before using the
        // result.
        if ( IsEnable() ) {
            obj = ExecBuff();
        }

        return obj;
    }

    /// <summary>
    /// 실제 버프효과 연출을 수행한다.
    /// </summary>
    virtual public GameObject ExecBuff() {
        GameObject prefab = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>(DirectionPrefab, true);
        // The BuffDirection component and each of its two widgets are optional. When present, they
        // get the adventurer's icon sprite and this buff's name.
        BuffDirection info = prefab.GetComponent<BuffDirection>();
        if ( info != null ) {
            if ( info._uiSpriteAdventurer != null ) {
                info._uiSpriteAdventurer.spriteName = Singleton<XmlManager>.Instance.GetXml("AdventurerList", string.Empty).GetString( AdventurerID.ToString() , "SpriteIcon" );
            }
            if ( info._uiLabelEffect != null ) {
                info._uiLabelEffect.text = Name;
            }
        }
        //optional 추가 prefab
        if ( !string.IsNullOrEmpty(DirectionPrefabAdd) ) {
            GameObject prefabAdd = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>(DirectionPrefabAdd, true);
            Help.SetParent(prefabAdd.transform, prefab.transform, Help.eSetAttachType.RESTORE);
        }

        // The BuffManager activates the assembled direction, and OnEnter returns the same object.
        InstanceAvatar.Get<BuffManager>().ActiveBuffDirection(prefab);

        return prefab;
    }

    /// <summary>
    /// 업데이트 ( 유지)
    /// </summary>
    virtual public void OnUpdate() {

    }

    /// <summary>
    /// 버프효과 제거
    /// </summary>
    virtual public void Remove() {
        InstanceAvatar.Get<BuffManager>().Remove(this);
    }

    /// <summary>
    /// 각 버프효과마다 실제 발동되는 과정을 처리하도록 한다.
    /// </summary>
    virtual public void Direction() {

    }
    /// <summary>
    /// SkillValue를 이용한 계산 수행한 뒤 결과값 반환.
    /// </summary>
    /// <param name="objects"> Value 전단계에서 체크할 Object param. </param>
    /// <returns>계산 결과 </returns>
    virtual public object Apply(params object[] objects) {
        return null;
    }
    /// <summary>
    /// Anvanturer Skill 추가 항목에 의한 특정 항목 발동 조건 체크.
    /// </summary>   
    virtual public bool IsEnable() {
        int rate = Rate;
        // Random.Range with int arguments excludes the upper bound, so the roll is 1 to 100. A
        // Rate of 30 passes on rolls 1 to 30, which is 30% of the time. A Rate of 100 or more
        // always passes, and 0 or less never does.
        return rate >= UnityEngine.Random.Range(1, 101);
    }
    #endregion Function

    /// <summary>
    /// Looks the owner up on every call, so the slot data reflects the adventurer's current state.
    /// </summary>
    public Adventurer getAdventure() {
        return AdventurerManager.Instance.GetAdventurer(AdventurerID);
    }
}

/*
 * Keeps a registry of active buffs keyed by buff id. OnAdventurerBuff reads up to three buff ids
 * for the equipped adventurer from the AdventurerList table and passes each to AddBuff. AddBuff
 * builds a GameObject with the matching BaseBuff subclass, parents it under this manager and
 * records it. OnBuff, IsBuff, ExecBuff and GetBuff then look buffs up by that id, and Remove drops
 * them. A second list tracks BuffDirection panels, which all get GoUp when a new panel is added.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffManager : MonoBehaviour 
{
    static private BuffManager _instance = null;

    // Buff ids the stage clear reads by name.
    public const int PLUS_COIN_90002 = 90002;
    public const int PLUS_SCORE_90003 = 90003;

    protected Dictionary<int, BaseBuff> _activeBuffLIST = new Dictionary<int, BaseBuff>();
    protected List<GameObject> _buffDirectionLIST = new List<GameObject>();

    /// <summary>
    /// Returns the cached instance, else the first BuffManager found in the scene, else a new
    /// GameObject named after the type with a fresh component.
    /// </summary>
    static public BuffManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = (BuffManager)FindObjectOfType(typeof(BuffManager));
                if (null == _instance)
                {
                    GameObject go = new GameObject(typeof(BuffManager).ToString());
                    _instance = go.AddComponent<BuffManager>();
                }
            }
            return _instance;
        }
    }

    public float StageResultScoreMulti 
    { 
        get; 
        set; 
    }
	// Use this for initialization
	void Awake ()
    {
        // Awake overwrites the cached instance, so the most recently awakened BuffManager is the
        // one Instance returns. The InstanceAvatar registration is undone in OnDestroy.
        _instance = this;
        InstanceAvatar.Add(this);

        StageResultScoreMulti = 0;
	}
	
    void Start()
    {

    }

    void OnDestroy()
    {
        InstanceAvatar.Remove<BuffManager>();
    }

    void Update()
    {

    }

    public void OnAdventurerBuff()
    {
        // Stages of type MY get no adventurer buffs, and an equipped id of 0 also returns before
        // the table is read.
        if (Singleton<GameInfo>.Instance.StageType == eStageType.MY)
        {
            return;
        }
        int advernturerID = AdventurerManager.Instance.EquipAdventurer;

        if (0 == advernturerID)
        {
            return;
        }
        XmlBaseDoc xmlAdventurer = Singleton<XmlManager>.Instance.GetXml("AdventurerList", string.Empty);
        // For i = 1 to 3 the columns read are State01, State02 and State03. A 0 in any column ends
        // the scan, so columns after it are ignored.
        string keyFormat = "State{0:00}";
        for (int i = 1; i < 4;i ++ )
        {
            int buffID = xmlAdventurer.GetInt(advernturerID.ToString(), string.Format(keyFormat, i));

            if (buffID == 0)
            {
                break;
            }
            AddBuff(buffID);
        }
    }

    /// <summary>
    /// Several ids share a component: 90001 and 90004 both get Buff_AddTurn, and 90005 to 90008 get
    /// Buff_AddBomb. Ids not listed fall back to a plain BaseBuff. Dictionary.Add records the id,
    /// so adding an id that is already active throws instead of stacking. The buff also stores the
    /// adventurer equipped at the moment of the call.
    /// </summary>
    public BaseBuff AddBuff(int id)
    {
        var go = new GameObject();

        switch(id)
        {
            case 90001:
            case 90004:
                go.AddComponent<Buff_AddTurn>();
                break;
            case 90002:
                go.AddComponent<Buff_AddCoin>();
                break;
            case 90003:
                go.AddComponent<Buff_AddScore>();
                break;

            case 90005:
            case 90006:
            case 90007:
            case 90008:
                go.AddComponent<Buff_AddBomb>();
                break;

            case 90009:
                go.AddComponent<Buff_AddPickaxe>();
                break;

            case 90010:
                go.AddComponent<Buff_AddMissionBlock>();
                break;

            case 90012:
                go.AddComponent<Buff_AddItemMake>();
                break;

            case 90011:
                go.AddComponent<Buff_MonsterOneKill>();
                break;

            case 90013:
                go.AddComponent<Buff_MonsterAddDamage>();
                break;
            case 90014:
                go.AddComponent<Buff_MonsterAddOre>();
                break;

            case 90015:
                go.AddComponent<Buff_AddCoinMatch>();
                break;

            case 90016:
            case 90017:
            case 90018:
            case 90019:
                go.AddComponent<Buff_AddBombMatch>();
                break;
            case 90020:
            case 90021:
            case 90022:
            case 90023:
                go.AddComponent<Buff_MatchDealToObject>();
                break;
            default:
                go.AddComponent<BaseBuff>();
                break;
        }
        if (null != go)
        {
            BaseBuff buff = go.GetComponent<BaseBuff>();

            if (null != buff)
            {
                buff.ID = id;
                buff.AdventurerID = AdventurerManager.Instance.EquipAdventurer;
                Help.SetParent(go.transform, transform, Help.eSetAttachType.INIT);

                _activeBuffLIST.Add(id, buff);
                return buff;
            }
            GameObject.Destroy(go);
        }
        return null;
    }

    /// <summary>
    /// Destroys the buff's GameObject and drops its id, so later lookups by that id return null.
    /// </summary>
    public void Remove(BaseBuff buff)
    {
        GameObject.Destroy(buff.gameObject);
        _activeBuffLIST.Remove(buff.ID);
    }

    public bool OnBuff(int id)
    {
        BaseBuff buff = GetBuff(id);
        if (null == buff)
        {
            return false;
        }
        // True only when the id has an active buff and its OnEnter returns a non-null object.
        return null != buff.OnEnter();
    }


    public bool IsBuff(int id)
    {
        BaseBuff buff = GetBuff(id);
        if (null == buff)
        {
            return false;
        }
        return buff.IsEnable();
    }


    /// <summary>
    /// Returns null for an id with no active buff, otherwise whatever that buff's ExecBuff returns.
    /// </summary>
    public GameObject ExecBuff(int id)
    {
        BaseBuff buff = GetBuff(id);
        if (null == buff)
        {
            return null;
        }
        return buff.ExecBuff(); 
    }

    public BaseBuff GetBuff(int id)
    {
        return _activeBuffLIST.ContainsKey(id) ? _activeBuffLIST[id] : null;
    }

    /// <summary>
    /// Every listed panel gets GoUp before the new one is added and parented under the
    /// Prodution_BuffPosition object. A GameObject without BuffDirection still triggers the GoUp
    /// pass but is neither listed nor reparented.
    /// </summary>
    public void ActiveBuffDirection(GameObject goBuff)
    {
        foreach (GameObject go in _buffDirectionLIST)
        {
            BuffDirection panel = go.GetComponent<BuffDirection>();
            
            if (null != panel)
            {
                panel.GoUp();
            }
        }

        if (null != goBuff.GetComponent<BuffDirection>())
        {
            _buffDirectionLIST.Add(goBuff);
            Help.SetParent(goBuff.transform, InstanceAvatar.Get<Prodution_BuffPosition>().transform, Help.eSetAttachType.INIT);
        }
    }

    public void RemoveBuffDirection(GameObject goBuff)
    {
        // Only unlists the panel. Its GameObject is not destroyed here, and later GoUp passes skip
        // it.
        _buffDirectionLIST.Remove(goBuff);
    }
}

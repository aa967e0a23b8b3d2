/*
 * Player marker on the stage map. Each frame it matches its sprite to the equipped adventurer. It
 * can sit on any stage's character point. When the stage advances it runs a two-part move:
 * OnUpdateStagePos blocks clicks and starts at the previous stage, then EndEvent, fed with the
 * name of each finished animation, jumps to the current stage and finally unblocks clicks.
 */
using UnityEngine;

public class StagePlayerPoint : MonoBehaviour
{
    protected int _adventureID = 0;

    public UISprite _uiSpriteBody = null;
    public Animation _animation = null;

    void Start()
    {
        UpdateSprite();
    }

    void Update()
    {
        UpdateSprite();
    }

    public void UpdateSprite()
    {
        int equipAdventurer = AdventurerManager.Instance.EquipAdventurer;

        // The XML is read only when the equipped adventurer changes; _adventureID starts at 0, so
        // any other equipped ID loads on the first call.
        if(equipAdventurer != _adventureID)
        {
            _adventureID = equipAdventurer;
            
            XmlBaseDoc advenureDoc = Singleton<XmlManager>.Instance.GetXml("AdventurerList");
            string strSprite = advenureDoc.GetString(_adventureID.ToString(), "Sprite");
            SetSpriteName(strSprite);
        }
    }

    public void SetSpriteName(string spriteName)
    {
        _uiSpriteBody.spriteName = spriteName;
    }

    public void SetAni(string animationName)
    {
        // Unknown animation names are ignored.
        if(null == _animation[animationName])
        {
            return;
        }

        // Resetting time and speed makes the clip replay from the start at normal speed.
        _animation[animationName].normalizedTime = 0f;
        _animation[animationName].speed = 1f;
        _animation.Play(animationName);
    }
    
    public void SetPosition()
    {
        SetPosition(Singleton<UserInfoManager>.Instance.StageIndex);
    }

    public void SetPosition(long currStageIndex)
    {
        StageObject stageObject = InstanceAvatar.Get<MapSectorManager>().GetStageObject(currStageIndex);

        if( null != stageObject )
        {
            // Attaches to the stage's character point, or to the stage itself when none is set;
            // unknown stages leave the marker where it is.
            Help.SetParent( this.transform, null != stageObject._charPos ? stageObject._charPos : stageObject.transform, Help.eSetAttachType.INIT );
        }
    }
    
    public void OnUpdateStagePos()
    {
        InstanceAvatar.Get<PopupClickBlock>().Show(true);
        // Starts from the previous stage, so the move ends on the current one.
        SetPosition(Singleton<UserInfoManager>.Instance.StageIndex - 1);

        SetAni("move1");
    }

    public void EndEvent(string endAniName)
    {
        if(endAniName == "move1")
        {
            SetPosition(Singleton<UserInfoManager>.Instance.StageIndex);
            SetAni("move2");
        }
        else if(endAniName == "move2")
        {
            SetAni("idle");
            // Clicks stay blocked until move2 reports its end here.
            InstanceAvatar.Get<PopupClickBlock>().Show(false);
        }
    }
}

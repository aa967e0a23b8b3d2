/*
 * One stage marker on the map. It takes its stage ID from its object name, shows that number and
 * the star sprite for its cleared star count, opens the stage-start popup when selected if the
 * user has reached the stage, and lazily creates a slot showing a friend who is on this stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageObject : MonoBehaviour
{
    public int _stageID = 0;
    public Transform _charPos = null;
    public UILabel _uiLabelStageNumber = null;
    public Transform _friendPicPos = null;
    public UISprite[] _uiSpriteStars = new UISprite[3];

    public Vector3 _vecFriendPicPos = Vector3.zero;

    protected GameObject _goUserSlot = null;
    
    void Awake()
    {
        SetNumber();
    }

    public void SetNumber()
    {
        _uiLabelStageNumber = GetComponentInChildren<UILabel>();

        // "Stage 12" keeps " 12", and the leading space is accepted by the parse, giving 12. A
        // name without a space is parsed whole. If parsing fails, _stageID keeps its current
        // value.
        int index = name.IndexOf(" ");
        string str = name;
        if (0 < index)
        {
            str = name.Remove(0, index);
        }

        int numericalStringValue = _stageID;

        if (Int32.TryParse(str, out numericalStringValue))
        {
            _stageID = numericalStringValue;
        }

        _uiLabelStageNumber.text = Help.NumLabel(_stageID);
    }
    
    public void Init()
    {
        UpdateScoreSector();
    }
    
    public void SelectStage()
    {
        // Stages past the user's current stage index cannot be opened.
        if( _stageID > Singleton<UserInfoManager>.Instance.StageIndex )
        {
            return;
        }

        UIMgr.Instance._main_stageStart_pop.SelectStage(_stageID);
    }

    public void UpdateScoreSector()
    {
        StageClearInfo clearInfo = Singleton<UserInfoManager>.Instance.GetStageClearInfo(_stageID);
        if( null == clearInfo )
        {
            return;
        }

        // Star data is updated once, before it is read.
        if( !clearInfo.Updated )
        {
            clearInfo.UpdateStar();
        }

        for( int i = 0; i < _uiSpriteStars.Length; ++i )
        {
            _uiSpriteStars[i].gameObject.SetActive(false);
        }

        // Only the sprite matching the count is shown: 2 stars turns on index 1. Zero stars, or
        // more than the array holds, leaves all hidden.
        int star = clearInfo.Star - 1;
        if( 0 <= star && _uiSpriteStars.Length > star )
        {
            _uiSpriteStars[star].gameObject.SetActive(true);
        }
    }

    // 친구 보여주기
    public void ShowFriend()
    {
        if(null == _goUserSlot)
        {
            // The slot is created once and reused. It goes under _friendPicPos if one is set, and
            // otherwise under the stage itself.
            _goUserSlot = GameObject.Instantiate(MapScroll.Instance._goUserSlot) as GameObject;
            if(null != _friendPicPos)
            {
                Help.SetParent(_goUserSlot.transform, _friendPicPos, Help.eSetAttachType.INIT);
            }
            else
            {
                Help.SetParent(_goUserSlot.transform, transform, Help.eSetAttachType.RESTORE);
            }
        }

        string userId = Singleton<FriendEpisode>.Instance.GetUserId(_stageID);
        // The slot is hidden when no friend is on this stage.
        if(false == string.IsNullOrEmpty(userId))
        {
            _goUserSlot.SetActive(true);
            _goUserSlot.GetComponent<FriendInfoSlot>().SetFriend(userId);
        }
        else
        {
            _goUserSlot.SetActive(false);
        }
    }
}

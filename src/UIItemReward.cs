/*
 * Reward popup that fills a grid with one row per granted item and grants each item as it is
 * shown. Reward reads each item's text and sprite from the "Item" XML and calls
 * ItemReceive.Receive for each entry. It saves once after the loop and then asks the grid to lay
 * out again. Opening plays a sound and blocks the escape key. Closing removes the rows, lifts the
 * escape block and destroys the popup.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class UIItemReward : BasePopup {

	#region Var
	public GameObject _goRewardResult;
    public UIGrid _uiGrid;
    #endregion

    #region Function

    public override void OnWindow()
    {
		base.OnWindow ();
        MonoSingleton<WindowManager>.Instance.ReqDisableEsc(this);
        InstanceAvatar.Get<SoundManager>().PlayEffectSound("LobbyGetObjectSnd");
    }


    public override void OnClose()
    {
        // Rows are removed before the base close, and the escape block is lifted here as well as
        // through the WindowEscape callback.
        ClearRewards();
        OnEnableEsc();
        base.OnClose();
        Destroy(gameObject);
    }

    /// <summary>
    /// WindowEscape.cs 에서 윈도우가 닫히는 완료 콜백으로 사용중입니다.
    /// </summary>
    public void OnEnableEsc()
    {
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
    }

    #endregion

    #region 지급
    /// <summary>
    /// 보상 갯수를 표현합니다.
    /// </summary>
    public void Reward(eLog logAction, int[] itemIndexes, int[] itemCounts)
    {
		// itemCounts is indexed in step with itemIndexes, so it must be at least as long.
		XmlBaseDoc itemDoc = Singleton<XmlManager>.Instance.GetXml("Item");
        for (int i = 0; i < itemIndexes.Length; i++)
        {
            GameObject rewardObject = (GameObject)Instantiate(_goRewardResult);
            // Each row is named after its position, so the first reward row is named "0".
            rewardObject.name = i.ToString();
            Help.SetParent(rewardObject.transform, _uiGrid.transform, Help.eSetAttachType.INIT);

            UILabel uiLabel = rewardObject.GetComponentInChildren<UILabel>();
            UISprite uiSprite = rewardObject.transform.FindChild("01. Item icon").GetComponent<UISprite>();

            // 입력 문자열에 대한 처리
            string strCountString = itemDoc.GetString(itemIndexes[i], "CountString");
            // A CountString without the "{0}" placeholder is shown as written, and the count is
            // then not displayed.
            if (strCountString.Contains("{0}"))
            {
                uiLabel.text = string.Format(strCountString, Help.NumLabel(itemCounts[i]));
            }
            else
            {
                uiLabel.text = strCountString;
            }
            uiSprite.spriteName = itemDoc.GetString(itemIndexes[i], "SpriteName");

            ItemReceive.Receive(logAction, itemIndexes[i], itemCounts[i]);

			
       }

		// The save happens once, after every item in the batch has been received, not once per
		// item.
		if( Singleton<GameInfo>.Instance.IsGameSave == true )
		{
			Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
		}



        if (_uiGrid != null)
        {
            // Asks the grid to reposition its new children.
            _uiGrid.repositionNow = true;
        }
    }



    /// <summary>
    /// 보상 갯수를 완료되면 리셋시킵니다.
    /// </summary>
    protected void ClearRewards()
    {
        // Each child is detached before Destroy because Unity destroys objects only at the end of
        // the frame. Without the detach, childCount would not drop and this loop would never end.
        while (0 < _uiGrid.transform.childCount)
        {
            Transform child = _uiGrid.transform.GetChild(0);
            child.parent = null;
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }
    }
    #endregion

}

/*
 * Shows a popup listing Facebook friends the player can send episode help requests to. It shows
 * how many requests are left in the current period and the time until that period resets. Opening
 * reads the per-period quota and builds the first page of slots. Each frame recomputes the
 * remaining count and, once the stored reset time has passed, clears the period's sent list and
 * saves. Closing saves the user and destroys the slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_ReqEpisodeFriend : BasePopup 
{
	protected int _enableFriendCount = 0;
	protected int _currEnableFriendCount = 0;
	protected List<string> _createdUsers = new List<string> ();
	protected List<FriendInfoSlot> _createdInfoSlots = new List<FriendInfoSlot>();

	public UIPanel _uiPanel;
	public UIGrid _uiGrid;
	public UILabel _uiLabelEnableFriendCount;	// 보낼 수 있는 횟수
	public UILabel _uiLabelRestoreTime;			// 다음 회복시간
	public GameObject _goFriendInfoSlot;
	public int _reqFriendCount = 50;	// 최초로 친구 요청개수
	public int _createFriendCount = 10;	// 최초 이후 페이지 단위
	
	public override void OnWindow ()
	{
		base.OnWindow ();
		Help.ResetPanel (_uiPanel);
		_enableFriendCount = Singleton<StringData>.Instance.GetInt ("NeedHelpEpisodeOpen");
		CreateUser ();
		UpdateTime ();
	}
	public override void OnClose ()
	{
		Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal ();
		_createdUsers.Clear ();
		Help.RemoveAllChild (_uiGrid.transform);
		base.OnClose ();
	}
	protected override void Update ()
	{
		UpdateTime ();
	}
	protected void UpdateTime ()
	{
		var user = Singleton<UserInfoManager>.Instance.MyUser;
		// gui update
		_currEnableFriendCount = _enableFriendCount - user._currSendedEpisodeReqUserLIST.Count;
		if (0 > _currEnableFriendCount)
		{
			_currEnableFriendCount = 0;
		}

		// Once the reset time has passed, the full quota is shown again and the period's list is
		// cleared.
		if (System.DateTime.UtcNow.Ticks >= user._nextReqEpisodeTime)
		{
			_currEnableFriendCount = _enableFriendCount;
			user._currSendedEpisodeReqUserLIST.Clear ();
			user.SaveToLocal ();
		}

		string strEnableFriendCount = _currEnableFriendCount.ToString ();
		// The label text is only reassigned when the value changed.
		if (_uiLabelEnableFriendCount.text != strEnableFriendCount)
		{
			_uiLabelEnableFriendCount.text = strEnableFriendCount;
		}
		_uiLabelRestoreTime.text = SetTimer.GetRemainTimeString(Singleton<UserInfoManager>.Instance.MyUser._nextReqEpisodeTime);
	}
	protected void CreateUser ()
	{
		int startUser = _createdUsers.Count;
		
		foreach (var user in Singleton<UserInfoManager>.Instance.UserLIST.Values)
		{
			// 내 페이스북 친구리스트에 없는 유저면 건너뛰기
			if(null == Singleton<UserInfoManager>.Instance.GetFBUser(user.BaseData.facebookId))
			{
				continue;
			}

			// Users already given a slot are skipped, so repeated calls only add new friends.
			if(true == _createdUsers.Contains(user.UserID))
			{
				continue;
			}
			_createdUsers.Add(user.UserID);

			var goNew = GameObject.Instantiate (_goFriendInfoSlot) as GameObject;
			Help.SetParent (goNew.transform, _uiGrid.transform, Help.eSetAttachType.INIT);
			
			FriendInfoSlot slot = goNew.GetComponent<ReqEpisodeFriendInfoSlot>();
			slot.SetFriend(user.UserID);

			// Stops after _createFriendCount new slots per call; e.g. with 10 created and a page
			// of 10, it breaks once 20 exist.
			if (startUser + _createFriendCount <= _createdUsers.Count)
			{
				break;
			}
		}
		_uiGrid.Reposition ();
	}
	public void ReqFriendList ()
	{
	}
	protected void RecvAppFriendList (object[] objs)
	{
		CreateUser ();
	}
}

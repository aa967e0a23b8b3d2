/*
 * Drives a friend-map popup whose three rotating top buttons pick a recommended, friend or random
 * user list, alongside coin, shovel and friendship-reward counters. A left or right click starts a
 * BlockMove on each button, and each move reports back through MoveEnd. Once all have reported,
 * SelectTab picks the tab whose value equals button 0's new slot. Each tab either reuses cached
 * IDs or fetches IDs and then user details, registers those users with UserInfoManager and passes
 * the IDs to _tabFriendList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using farm;

public class Popup_FriendMapList : BasePopup
{
	protected enum ePosition
	{
		LEFT,
		CENTER,
		RIGHT
	}
	
	protected enum eRotation
	{
		NONE,
		LEFT,
		RIGHT,
	}
	
	public enum eTab
	{
		RECOMMEND,
		FRIEND,
		RANDOM,
		MAX,
	}
	/// <summary>
	/// Counts BlockMove completions for the current rotation; while nonzero the click handlers
	/// return at once, until SelectTab resets it.
	/// </summary>
	protected int 						_rotationCount;
	/// <summary>
	/// Weekday of the last editor-list fetch; it defaults to Sunday, so the empty-list check in
	/// SelectRecommend is what forces the first fetch.
	/// </summary>
	protected DayOfWeek					_dayOfWeek;
	
	protected eTab						_currTab = eTab.RECOMMEND;
	public Tab_FriendList				_tabFriendList;
	public Tab_FriendMapList			_tabFriendMapList;
	
	public UISprite						_uiSpriteGiftLight;
	public UISlider						_uiSliderRewardPoint;
	
	public UILabel						_uiLabelCoin;
	public UILabel						_uiLabelRewardPoint;
	public UILabel						_uiLabelHaveReward;
	
	public UILabel						_uiLabelShovel;
	public UILabel						_uiLabelShovelTime;
	
	/// <summary>
	/// The -1 values differ from any real count, so the first Update fills every label.
	/// </summary>
	protected int						_shovelCount = -1;
	protected int						_rewardPoint = -1;
	protected int						_rewardCount = -1;
	
	protected List<string>				_editorLIST = new List<string>();
	protected List<string>				_randomLIST = new List<string>();
	
	/// <summary>
	/// _tabIndexes[i] is the slot in _btnTopPositions where _uiBtnTop[i] sits; both arrays need at
	/// least as many entries as _tabIndexes, which is three after TopBtnInit.
	/// </summary>
	protected int[]						_tabIndexes = new int[0];
	public Transform[]					_uiBtnTop = new Transform[0];
	public Transform[]					_btnTopPositions = new Transform[0];
	
	public override void OnWindow()
	{
		base.OnWindow();
		TopBtnInit();
		
		// Called directly rather than through SelectTab, because TopBtnInit already set _currTab
		// to RECOMMEND and SelectTab would return early.
		SelectRecommend();
	}
	
	protected override void Update()
	{
		// Each label is rewritten only when its source value differs from what was last shown.
		string coinString = Help.NumLabel(UserInfoManager.Instance.Coin);
		if(_uiLabelCoin.text != coinString) {
			_uiLabelCoin.text = coinString;
		}
		
		if(_shovelCount != UserInfoManager.Instance.Shovel) {
			_shovelCount = UserInfoManager.Instance.Shovel;
			_uiLabelShovel.text = Help.NumLabel(_shovelCount);
		}
		
		int friendShipPointPack = StringData.Instance.GetInt("FriendShipPointPack");
		if(_rewardPoint != UserInfoManager.Instance.MyUser.FriendshipPoint) {
			_rewardPoint = UserInfoManager.Instance.MyUser.FriendshipPoint;
			// Example with a pack of 100 and 250 points: the label reads 50/100, the slider gets
			// 2.5, and the gift light is on because 250/100 is 2.
			_uiLabelRewardPoint.text = string.Format("{0}/{1}", Help.NumLabel(_rewardPoint % friendShipPointPack), friendShipPointPack);
			_uiSliderRewardPoint.value = (float)_rewardPoint / (float)friendShipPointPack;
			_uiSpriteGiftLight.enabled = 0 < (_rewardPoint / friendShipPointPack);
		}
		
		// Shown zero-padded, so two full packs display as 02.
		int rewardCount = UserInfoManager.Instance.MyUser.FriendshipPoint / friendShipPointPack;
		if(_rewardCount != rewardCount) {
			_rewardCount = rewardCount;
			_uiLabelHaveReward.text = string.Format("{0:00}", _rewardCount);
		}
		
		string remainTimeString = ShovelTimer.Instance.GetRemainTimeStringA();
		if(_uiLabelShovelTime.text != remainTimeString) {
			_uiLabelShovelTime.text = remainTimeString;
		}
	}
	
	protected void TopBtnInit()
	{
		_currTab = eTab.RECOMMEND;
		_tabIndexes = new int[]{ 0, 1, 2 };
		
		for(int i = 0 ; i < _uiBtnTop.Length ; ++i) {
			_uiBtnTop[i].transform.localPosition = _btnTopPositions[i].transform.localPosition;
		}
	}
	
	public void OnClickLeft()
	{
		if(_rotationCount != 0) {
			return;
		}
		
		_rotationCount = 0;
		
		// Moves every button up one slot and wraps the last slot to 0, so [0,1,2] becomes [1,2,0];
		// MoveEnd then selects FRIEND.
		for(int i = 0 ; i < _tabIndexes.Length ; ++i) {
			Vector3 ptStart = _uiBtnTop[i].transform.localPosition;
			_tabIndexes[i] += 1;
			if(_tabIndexes.Length <= _tabIndexes[i]) {
				_tabIndexes[i] = 0;
			}
			
			Vector3 ptEnd = _btnTopPositions[_tabIndexes[i]].transform.localPosition;
			
			BlockMove blockMove = _uiBtnTop[i].GetComponent<BlockMove>();
			// Each move carries its button index and names MoveEnd on this object as its
			// completion target.
			blockMove.Move(ptStart, ptEnd, this.gameObject, "MoveEnd", i);
		}
	}
	
	public void OnClickCenter()
	{
		if(_rotationCount != 0) {
			return;
		}
		
		SelectTab((eTab)_tabIndexes[0]);
	}
	
	public void OnClickRight()
	{
		if(_rotationCount != 0) {
			return;
		}
		
		_rotationCount = 0;
		
		// Mirror of OnClickLeft: [0,1,2] becomes [2,0,1], so RANDOM is selected once the moves
		// finish.
		for(int i = 0 ; i < _tabIndexes.Length ; ++i) {
			Vector3 ptStart = _uiBtnTop[i].transform.localPosition;
			_tabIndexes[i] -= 1;
			if(_tabIndexes[i] < 0) {
				_tabIndexes[i] = _tabIndexes.Length - 1;
			}
			
			Vector3 ptEnd = _btnTopPositions[_tabIndexes[i]].transform.localPosition;
			
			BlockMove blockMove = _uiBtnTop[i].GetComponent<BlockMove>();
			blockMove.Move(ptStart, ptEnd, this.gameObject, "MoveEnd", i);
		}
	}
	
	public void MoveEnd(object o)
	{
		_rotationCount++;
		// Returns until every button has reported; with three buttons, the third call selects the
		// tab.
		if(_rotationCount < _tabIndexes.Length) {
			return;
		}
		
		SelectTab((eTab)_tabIndexes[0]);
	}
	
	public void ReceiveFriendShipReward()
	{
		// The claim is sent only once at least one full pack of friendship points has been
		// collected; otherwise a message box is shown.
		if(StringData.Instance.GetInt("FriendShipPointPack") <= UserInfoManager.Instance.MyUser.FriendshipPoint) {
			MCSendPacket.Instance.SendReceiveFriendShipReward(RecvFriendShipReward);
		}
		else {
			Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(13029), "UIErrorSnd", "", "Alram");
		}
	}
	
	protected void RecvFriendShipReward(object o)
	{
		Recv_ReceiveFriendShipReward recvData = o as Recv_ReceiveFriendShipReward;
		
		// The reward effect is attached now, but it is only started in the SendItemUpdate
		// callback.
		GameObject itemGo = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/11. Popup/Get Item direction", true);
		Help.SetParent(itemGo.transform, this.transform, Help.eSetAttachType.INIT);
		
		// Takes the server's remaining point total instead of subtracting locally.
		UserInfoManager.Instance.MyUser.FriendshipPoint = recvData.friendShipPoint;
		
		MCSendPacket.Instance.SendItemUpdate(recvData.itemIndexes, recvData.itemCounts, delegate(object recvData2) {
			UIItemReward itemReward = itemGo.GetComponent<UIItemReward>();
			itemReward.Reward(eLog.Item_Friendship, recvData.itemIndexes, recvData.itemCounts);
			itemReward.OnWindow();
		});
	}
	
	protected void SelectTab(eTab tab)
	{
		_rotationCount = 0;
		
		// Reselecting the current tab refetches only for RANDOM, which gives a new random list;
		// other tabs keep what is shown.
		if(_currTab == tab) {
			if(tab == eTab.RANDOM) {
				SelectRandom();
			}
			
			return;
		}
		
		_currTab = tab;
		
		switch(_currTab) {
		case eTab.RECOMMEND: 	SelectRecommend();	break;
		case eTab.FRIEND: 		SelectFriend();		break;
		case eTab.RANDOM: 		SelectRandom();		break;
		}
	}
	
	protected void SelectRecommend()
	{
		// The editor list is cached for the day and is refetched when the weekday has changed or
		// nothing is cached.
		if(_dayOfWeek != DateTime.Now.DayOfWeek || _editorLIST.Count == 0) {
			MCSendPacket.Instance.SendRecommendEditorList(RecvRecommendEditorList);
		}
		
		else {
			_tabFriendList.SetUser(_editorLIST.ToArray());
		}
	}
	
	protected void RecvRecommendEditorList(object o)
	{
		_dayOfWeek = DateTime.Now.DayOfWeek;
		_editorLIST.Clear();
		Recv_UserList recvData = o as Recv_UserList;
		foreach(string userID in recvData.userList) {
			// Duplicate IDs from the server are dropped, and first-seen order is kept.
			if(_editorLIST.Contains(userID) == false) {
				_editorLIST.Add(userID);
			}
		}
		
		// The details arrive in RecvRecommendEditorDetailList, which registers each user before
		// the list is shown.
		MCSendPacket.Instance.SendUserInfo(_editorLIST.ToArray(), RecvRecommendEditorDetailList);
	}
	
	protected void RecvRecommendEditorDetailList(object o)
	{
		Recv_UserInfo recvData = o as Recv_UserInfo;
		foreach(User user in recvData.users) {
			UserInfoManager.Instance.AddUser(user);
		}
		
		_tabFriendList.SetUser(_editorLIST.ToArray());
	}
	
	protected void SelectFriend()
	{
		string[] friendIDs = UserInfoManager.Instance.FriendID();
		// The server is asked only when no friends are cached.
		if(friendIDs.Length == 0) {
			MCSendPacket.Instance.SendMyFriendList(RecvFriendList);
		}
		
		else {
			_tabFriendList.SetUser(friendIDs);
		}
	}
	
	protected void RecvFriendList(object o)
	{
		Recv_UserList recvData = o as Recv_UserList;
		MCSendPacket.Instance.SendUserInfo(recvData.userList, RecvFriendDetailList);
	}
	
	protected void RecvFriendDetailList(object o)
	{
		Recv_UserInfo recvData = o as Recv_UserInfo;
		
		// Replaces the whole cached friend set with the server's result and raises IsFriendUpdate.
		UserInfoManager.Instance.IsFriendUpdate = true;
		UserInfoManager.Instance.ClearFriend();
		
		foreach(User friend in recvData.users) {
			UserInfoManager.Instance.AddFriend(friend);
		}
		
		_tabFriendList.SetUser(UserInfoManager.Instance.FriendID());
	}
	
	protected void SelectRandom()
	{
		MCSendPacket.Instance.SendRandomUserList(RecvRandomUserList);
	}
	
	protected void RecvRandomUserList(object o)
	{
		// The random list is rebuilt on every fetch and, unlike the editor list, keeps duplicates.
		_randomLIST.Clear();
		
		Recv_UserList recvData = o as Recv_UserList;
		foreach(string userID in recvData.userList) {
			_randomLIST.Add(userID);
		}
	
		MCSendPacket.Instance.SendUserInfo(recvData.userList, RecvRandomUserDetailList);
	}
	
	protected void RecvRandomUserDetailList(object o)
	{
		Recv_UserInfo recvData = o as Recv_UserInfo;
		foreach(User user in recvData.users) {
			UserInfoManager.Instance.AddUser(user);
		}
		
		_tabFriendList.SetUser(_randomLIST.ToArray());
	}
}

/*
 * Popup listing the player's own stage slots, with total likes, plays and collected dirt. Opening
 * it turns on depth of field and requests the stage list, throttled to one request per
 * _reqMyStageListInfoTime seconds. The reply is stored in UserStageManager and rebuilt into one
 * slot object per slot number. Update recomputes the totals every frame, and SendGetGainDirt turns
 * the collected dirt into coins.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Popup_MyMapEditor : BasePopup
{
	/// <summary>
	/// Ticks of the last list request, shared by SendMyStageList and SendMyStageListInfo, so either
	/// call holds back the other.
	/// </summary>
	protected long					_lastReqMyStageListInfoTime;
	
	protected int					_useStageCount;
	protected int					_maxStageCount;
	
	public UILabel					_uiLabelTotalLike;
	public UILabel					_uiLabelTotalPlay;
	public UILabel					_uiLabelGainDirt;
	public UILabel					_uiLabelStageCount;
	public GameObject				_goStageSlot;
	public UIPanel					_uiPanelStageSlot;
	public UIGrid					_uiGridStageSlot;
	
	public Popup_BuyStage			_popup_buyStage;
	
	/// <summary>
	/// Slot objects keyed by 1-based slot number.
	/// </summary>
	protected Dictionary<int, UIStageSlot>	_uiStageSlotLIST = new Dictionary<int, UIStageSlot>();
	
	protected long					_totalLike = -1;
	protected long					_totalPlay = -1;
	protected int					_gainDirt = -1;
	protected long					_lastReqGainDirtTime;
	
	public float					_reqMyStageListInfoTime = 300.0f;
	
	public override void OnWindow()
	{
		base.OnWindow();
		InstanceAvatar.Get<RenviliaDof>().OnDof();
		Help.ResetPanel(_uiPanelStageSlot, null);
		SendMyStageList();
		UpdateUI();
	}
	
	protected override void Update()
	{
		UpdateUI();
	}
	
	public override void OnClose()
	{
		InstanceAvatar.Get<RenviliaDof>().OffDof();
		base.OnClose();
	}
	
	protected void UpdateUI()
	{
		if(_useStageCount != UserInfoManager.Instance.MyUser._myStageIDLIST.Count ||
		   _maxStageCount != UserInfoManager.Instance.MyUser.MaxStageSlot)
		{
			_useStageCount = UserInfoManager.Instance.MyUser._myStageIDLIST.Count;
			_maxStageCount = UserInfoManager.Instance.MyUser.MaxStageSlot;

			_uiLabelStageCount.text = string.Format("{0}/{1}", _useStageCount, _maxStageCount);
		}
		
		long likeCount = 0;
		long playCount = 0;
		// Summed afresh each frame over every stage held in UserStageManager.
		foreach(UserStage userStage in UserStageManager.Instance.UserStageLIST.Values) {
			likeCount += userStage._likeCount;
			playCount += userStage._playCount;
		}
		
		if(_totalLike != likeCount) {
			_totalLike = likeCount;
			_uiLabelTotalLike.text = Help.NumLabel(likeCount);
		}
		
		if(_totalPlay != playCount) {
			_totalPlay = playCount;
			_uiLabelTotalPlay.text = Help.NumLabel(playCount);
		}
		
		if(_gainDirt != UserInfoManager.Instance.MyUser.PrivateData.userStageGainCoin) {
			_gainDirt = UserInfoManager.Instance.MyUser.PrivateData.userStageGainCoin;
			_uiLabelGainDirt.text = Help.NumLabel(_gainDirt);
		}
	}
	
	public void BuyMyStageCountExtend()
	{
		_popup_buyStage.callBack = CreateEmptyStageSlotCount;
		_popup_buyStage.OnWindow();
	}
	
	protected void CreateEmptyStageSlotCount()
	{
		// Fills only the missing slot numbers 1..MaxUserStageCount: with slots 1-3 present and a
		// maximum of 5, it creates 4 and 5, so buying more slots keeps the existing ones.
		for(int i = 0 ; i < UserStageManager.Instance.MaxUserStageCount ; ++i) {
			int slot = i + 1;
			if(_uiStageSlotLIST.ContainsKey(slot) == true) {
				continue;
			}
			
			UIStageSlot uiStageSlot = CreateEmptySlot(slot);
			_uiStageSlotLIST.Add(uiStageSlot.SlotID, uiStageSlot);
		}
		
		_uiGridStageSlot.Reposition();
	}
	
	public void SendMyStageList()
	{
		// With the field at 0, the elapsed time counts from year 1, so the first request always
		// goes out. With the default 300 s, a reopen 120 s later sends nothing and keeps the
		// existing slots; a reopen 301 s later refetches.
		double elapsedTime = (DateTime.UtcNow - new DateTime(_lastReqMyStageListInfoTime)).TotalSeconds;
		if(elapsedTime < _reqMyStageListInfoTime) {
			return;
		}
		
		_lastReqMyStageListInfoTime = DateTime.UtcNow.Ticks;
		
		MCSendPacket.Instance.SendStageListInfo(
			UserInfoManager.Instance.MyUser.UserID,
			UserInfoManager.Instance.MyUser._myStageIDLIST.ToArray(),
			false,
			RecvMyStageList);
	}
	
	protected void RecvMyStageList(object o)
	{
		Recv_StageList recvData = o as Recv_StageList;
		if(recvData.error != 0) {
			return;
		}
		
		foreach(UserStage stage in recvData.stageInfos) {
			// Each stage is stored in UserStageManager before the slots are built from the same
			// array.
			UserStageManager.Instance.SetUserStage(stage.CopyTo());
		}
		
		CreateStageList(recvData.stageInfos);
	}
	
	protected void SendMyStageListInfo()
	{
		double elapsedTime = (DateTime.UtcNow - new DateTime(_lastReqMyStageListInfoTime)).TotalSeconds;
		if(elapsedTime < _reqMyStageListInfoTime) {
			return;
		}
		
		_lastReqMyStageListInfoTime = DateTime.UtcNow.Ticks;
		
		MCSendPacket.Instance.SendStageListInfo(
			UserInfoManager.Instance.MyUser.UserID,
			UserInfoManager.Instance.MyUser._myStageIDLIST.ToArray(),
			true,
			RecvMyStageListInfo);
	}
	
	protected void RecvMyStageListInfo(object o)
	{
		Recv_StageList recvData = o as Recv_StageList;
		if(recvData.error != 0) {
			return;
		}
		
		// Unlike RecvMyStageList, this only refreshes UserStageManager and leaves the slot objects
		// as they are.
		foreach(UserStage receivedStage in recvData.stageInfos) {
			UserStage origin = UserStageManager.Instance.GetStage(receivedStage._stageID);
			if(origin == null) {
				origin = new UserStage();
			}
			UserStageManager.Instance.SetUserStage(receivedStage.CopyTo());
		}
	}
	
	protected void CreateStageList(UserStage[] stages)
	{
		// Rebuilds from scratch: it drops all slots, recreates every empty slot, then fills those
		// whose slot number has a stage; stages with a slot number outside that range are skipped.
		ClearStageList();
		CreateEmptyStageSlotCount();
		Help.ResetPanel(_uiPanelStageSlot, null);
		
		foreach(UserStage stage in stages) {
			if(_uiStageSlotLIST.ContainsKey(stage._stageSlot) == false) {
				continue;
			}
			
			UIStageSlot uiStageSlot = _uiStageSlotLIST[stage._stageSlot];
			uiStageSlot.SetState(stage._stageID);
			uiStageSlot.ShowLeft();
		}

		_uiGridStageSlot.Reposition();
	}
	
	protected UIStageSlot CreateEmptySlot(int slot)
	{
		GameObject go = (GameObject)GameObject.Instantiate(_goStageSlot);
		// Names are zero-padded, so slot 7 becomes 007.
		go.name = string.Format("{0:000}", slot);
		Help.SetParent(go.transform, _uiGridStageSlot.transform, Help.eSetAttachType.INIT);
		
		UIStageSlot uiStageSlot = go.GetComponent<UIStageSlot>();
		uiStageSlot.SlotID = slot;
		// Empty slots get state 0; filled slots receive their stage ID in CreateStageList.
		uiStageSlot.SetState(0);
		uiStageSlot.ShowLeft();
		
		return uiStageSlot;
	}
	
	protected void ClearStageList()
	{
		_uiStageSlotLIST.Clear();
		Help.RemoveAllChild(_uiGridStageSlot.transform);
	}
	
	public void SendGetGainDirt()
	{
		// _gainDirt is the value UpdateUI last displayed, so nothing is sent when it is zero, or
		// -1 before the first update.
		if(_gainDirt <= 0) {
			return;
		}
		
		MCSendPacket.Instance.SendGetMyStageGainDirt(RecvGetGainDirt);
	}
	
	protected void RecvGetGainDirt(object o)
	{
		Recv_GetMyStageGainDirt recvData = o as Recv_GetMyStageGainDirt;
		if(recvData.error != 0) {
			Popup_MessageBox.ShowError(recvData.error);
			return;
		}
		
		// The local dirt total is zeroed and the server's amount added to coins before the coin
		// effect is shown; the user is saved locally only when IsGameSave is set.
		UserInfoManager.Instance.MyUser.PrivateData.userStageGainCoin = 0;
		UserInfoManager.Instance.Coin += recvData.gainDirt;
		
		GameObject itemGo = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/01. Map/Get Item direction", true);
		Help.SetParent(itemGo.transform, this.transform, Help.eSetAttachType.INIT);
		
		UIGetCoinDirection uiGetItem = itemGo.GetComponent<UIGetCoinDirection>();
		uiGetItem.Count = recvData.gainDirt;
		
		if(GameInfo.Instance.IsGameSave) {
			UserInfoManager.Instance.MyUser.SaveToLocal();
		}
	}
}

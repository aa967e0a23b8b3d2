/*
 * Start popup for a user-made stage, which may be the player's own or a friend's. SelectStage
 * fills the labels and records the stage type. StageStart checks shovels for friend stages and
 * sends the start request. RecvStageStart applies the server's counters and switches to the play
 * scene.
 */
using UnityEngine;
using System.IO;
using farm;

public class Popup_FriendStageStartPop : Popup_StageStart
{
	public UILabel					_uiLabelUserName;
	
	public override void SelectStage(long stageID)
	{
		UserStage userStage = UserStageManager.Instance.GetStage(stageID);
		StageXmlData xmlData = userStage.stageXmlData;
		
		_stageID = stageID;
		_uiStageNumber.text = xmlData.Title;
		// The owner's name comes from MyUser for the player's own stage, and otherwise from the
		// cached user for that ID.
		_uiLabelUserName.text = (userStage._userID == UserInfoManager.Instance.MyUser.UserID ? UserInfoManager.Instance.MyUser : UserInfoManager.Instance.GetUser(userStage._userID)).NickName;
		_uiMissionDesc.text = SlXmlMgr.Instance.GetUIText(101000 + (int)xmlData.StageMissions[0].MissionType);
		
		_showGameTime.TimeType = xmlData.GameTimeType;
		_showGameTime.Time = xmlData.GameTimeValue;
		
		// Own stages are MY and all others FACEBOOK; the value also goes to GameInfo, which
		// RecvStageStart reads later.
		_stageType = (userStage._userID == UserInfoManager.Instance.MyUser.UserID) ? eStageType.MY : eStageType.FACEBOOK ;
		GameInfo.Instance.StageType = _stageType;
		
		OnWindow();
		
		// These child lookups come after OnWindow; the parameterless GetComponentInChildren skips
		// inactive children.
		UIPowerUpItemBuy itemBuy = this.GetComponentInChildren<UIPowerUpItemBuy>();
		itemBuy.Init(_stageID, xmlData);
		
		MissionTopUI missionTopUI = this.GetComponentInChildren<MissionTopUI>();
		missionTopUI.UpdateMission( xmlData.StageMissions[0]);
	}
	
	public override void StageStart()
	{
		// Only stages that aren't the player's own need a shovel; with zero or fewer shovels, the
		// shortage popup opens instead.
		if(_stageType != eStageType.MY &&
		   UserInfoManager.Instance.Shovel <= 0) {
			ShowPopupNotEnoughFriendShovel();
			return;
		}

		MCSendPacket.Instance.SendStageStart(_stageID, _stageType, 1, RecvStageStart);
	}
	
	protected void ShowPopupNotEnoughFriendShovel()
	{
		// Passes itself as the callback to GetMapEditorUI, and opens the popup only if the UI is
		// returned right away.
		MapEditorUI mapEditorUI = UIMgr.Instance.GetMapEditorUI(ShowPopupNotEnoughFriendShovel);
		if(mapEditorUI != null) {
			mapEditorUI._popupNotEnoughFriendShovel.OnWindow();
		}
	}
	
	protected override void SetReserveOpenStartStage()
	{
		GameInfo.Instance.NextStageID = _stageID;
		GameInfo.Instance.MainSceneMsg = eMainSceneMsg.OpenUserStageStart;
		OnClose();
	}
	
	protected override void RecvStageStart(object o)
	{
		Recv_StageStart recvData = o as Recv_StageStart;
		if(recvData == null) {
			return;
		}
		
		// Any nonzero error shows its message and leaves the counters and the scene unchanged.
		if(recvData.error != 0) {
			eError err = (eError)recvData.error;
			// Every error stops here, with its message.
			switch(err) {
			default:
				Popup_MessageBox popup = Popup_MessageBox.ShowError(recvData.error);
				return;
			}
		}
		
		// Shovels and play totals are replaced by server values, while friendship points are added
		// as a delta.
		UserInfoManager.Instance.Shovel = recvData.remainShovel;
		User user = UserInfoManager.Instance.MyUser;
		
		user.FriendshipPoint += recvData.friendShipPoint;
		user._totalPlayFriendStage = recvData.totalPlayFriendStage;
		user._totalPlayMyStage = recvData.totalPlayMyStage;
		
		if(recvData.stageUserID == user.UserID) {
			AchievementManager.Instance.AchievementCount(36001, 1); // 내 판으로 시작한 숫자 카운트 증가
		}
		
		else {
			AchievementManager.Instance.AchievementCount(35001, 1); // 친구 스테이지에서 시작한 숫자 카운트 증가
		}
		
		AchievementManager.Instance.AchieveUpload();
		
		// Play is reported to the stage owner only for FACEBOOK stages.
		switch(GameInfo.Instance.StageType) {
		case eStageType.FACEBOOK:
			MCSendPacket.Instance.SendUserStagePlay(recvData.stageUserID, recvData.stageID, null);
			break;
		}
		
		GameInfo.Instance.PlayUserStageID = recvData.stageID;
		GameInfo.Instance.PlayStagePath = string.Empty;
		GameInfo.Instance.ReturnScene = "MineCrush";
		SceneChanger.Scene("StageTest", true);
	}
}

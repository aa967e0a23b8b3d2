/*
 * Drives one achievement row: Set stores the id and draws it, and ReceiveReward asks the server
 * for the reward. The reply updates the local achievement and redraws the row, then sends an item
 * update whose reply opens the reward popup. UpdateUI reads the achievement from the manager on
 * every call, and if it is no longer shown it asks the parent popup to remove this row.
 */
using UnityEngine;

public class UIAchievement : MonoBehaviour
{
	protected int _achieveID;
	public GameObject _goNotCompelete;
	public GameObject _goDisableReceive;
	public GameObject _goEnableReceive;
	public GameObject _goCompelete;
	public UILabel[] _uiLabelTitles;
	public UILabel[] _uiLabelSubTitles ;
	public UILabel _uiLabelAchieveProgress;
	public UISprite[] _uiSpriteRewards;
	public UILabel[] _uiLabelRewardCounts;
	public UISlider _uiSliderCount;

	public void Set(int achieveID)
	{
		_achieveID = achieveID;
		UpdateUI();
	}

	public void ReceiveReward()
	{
		Achievement achieve = Singleton<AchievementManager>.Instance.GetAchievement(_achieveID);

		MCSendPacket.Instance.SendRecieveAchieveReward(achieve, RecvReceiveReward);
	}

	protected void RecvReceiveReward(object o)
	{
		Recv_RecieveAchieveReward pkt = o as Recv_RecieveAchieveReward;
		// A nonzero error leaves the local achievement and the row unchanged.
		if(pkt.error != 0)
			return;

		Singleton<AchievementManager>.Instance.RemoveCompleteAchievement = pkt.achieve._id;

		// 받아서 복사해둠, 업데이트 해주기 위해..
		Achievement serverAchieve = Singleton<AchievementManager>.Instance.GetAchievement(pkt.achieve._id);
		pkt.achieve.CopyTo(serverAchieve);
		serverAchieve. IsRewardComplete = true; // 서버가 보내줌.
		serverAchieve._isChanged = false; // 지속되는 거라도 _isChanged 를 제어해 버림

		UpdateUI();
		
		// 받은 보상 쏴줌.
		int[] itemIndexes = new int[]{pkt.itemID};
		int[] itemCounts = new int[]{pkt.itemCount};
		MCSendPacket.Instance.SendItemUpdate(itemIndexes, itemCounts, 
		                                     (recvData) => { 
			UIItemReward popup = UIMgr.Instance.OnGetItem(); 
			popup.Reward(eLog.Item_Achieve, itemIndexes, itemCounts); 
			popup.OnWindow();
		} 
		                                     );
	}

	public void UpdateUI()
	{
		var popupAchievement = NGUITools.FindInParents<Popup_Achievement>(gameObject);

		var achievement = Singleton<AchievementManager>.Instance.GetAchievement(_achieveID);
		if(! achievement.IsShow)
		{
			popupAchievement.RemoveAchieve(_achieveID);
			return;
		}

		// The object name is 0 for complete but unclaimed, 1 for in progress and 2 for claimed,
		// followed by the zero-padded id, so comparing names orders rows by state, then id; for
		// example, id 42 in progress gives 1_00000042.
		if(achievement.IsRewardComplete)	name = "2";
		else if(achievement.IsComplete)		name = "0";
		else name = "1";

		name += "_"+string.Format("{0:00000000}",_achieveID);

		popupAchievement._uiGridAchieve.repositionNow = true;

		_goCompelete.SetActive(achievement.IsRewardComplete);
		_goNotCompelete.SetActive(! achievement.IsRewardComplete);

		if(! achievement.IsRewardComplete)
		{
			// Receiving is enabled once Progress reaches CompleteCount; after the reward is
			// claimed, neither toggle is changed.
			if(achievement.Progress < achievement.CompleteCount)
			{
				_goDisableReceive.SetActive(true);
				_goEnableReceive.SetActive(false);
			}
			else
			{
				_goDisableReceive.SetActive(false);
				_goEnableReceive.SetActive(true);
			}
		}

		string strTitleRepeat = string.Empty;
		if(1 < achievement.Repeat)
		{
			// The shown repeat number is the next count capped at Repeat: with Repeat 3,
			// _achieveCount 1 shows 2 and _achieveCount 5 shows 3.
			int currRepeatCounent = achievement.Repeat >= achievement._achieveCount+1 ? achievement._achieveCount+1: achievement.Repeat;
			strTitleRepeat = string.Format("{0}", currRepeatCounent);
		}

		foreach(var uiLabelTitle in _uiLabelTitles)
			uiLabelTitle.text = achievement.Title;

		foreach(var uiLabelSubTitle in _uiLabelSubTitles)
			uiLabelSubTitle.text = achievement.SubTitle + " " + strTitleRepeat;	
		
		foreach(var uiLabelRewardCount in _uiLabelRewardCounts)
			uiLabelRewardCount.text = string.Format("X{0}", Help.NumLabel(achievement.RewardCount));
		
		
		foreach(var uiSpriteReward in _uiSpriteRewards)
			uiSpriteReward.spriteName = achievement.RewardItemSprite;

		// Progress is capped at CompleteCount, so 12 of 10 shows "10 / 10" and a full slider.
		int progress = achievement.CompleteCount < achievement.Progress ? achievement.CompleteCount : achievement.Progress;
		_uiLabelAchieveProgress.text = string.Format("{0} / {1}", progress, achievement.CompleteCount);
		if(_uiSliderCount != null)
			_uiSliderCount.value = (float)progress /(float)achievement.CompleteCount;
		

	}
}

/*
 * Tracks one achievement's progress and reward state. Its static definition (titles, completion
 * count, next id, repeat limit, reward) is read from the "Achievement" XML table by _id on every
 * property access. Setting ID also picks an optional live count callback. When a callback is set,
 * Progress reads from it and refuses writes. Once the reward is claimed, Progress reads and writes
 * are forwarded through AchievementManager to the Next achievement, so a chain reports its latest
 * unclaimed link. Continue claims the reward and resets the counters while Repeat still allows
 * another run.
 */
using UnityEngine;

[System.Serializable]
public class Achievement {
	protected static readonly string strXml = "Achievement";
	/// <summary>
	/// Supplies a live count that replaces the stored _currProgress whenever one is assigned.
	/// </summary>
	public delegate int getCount();

	public int _id;
	public int _prevAchievement;
	public int _achieveCount;
	public bool _isRewardComplete;

	public int _currProgress;
	/// <summary>
	/// Set by every stored progress write and cleared by Continue.
	/// </summary>
	public bool _isChanged;

	public getCount callBack { get; set; }

	/// <summary>
	/// Only this setter assigns callBack, so writing _id directly (as CopyTo does) leaves the
	/// callback unset.
	/// </summary>
	public int ID
	{
		set {
			_id = value;
			callBack = SetCallBack(this);
		}
	}
	
	public bool IsRewardComplete
	{
		get {
			return _isRewardComplete;
		}
		set {
			_isRewardComplete = value;
		}
	}
	//달성
	public bool IsComplete
	{
		get {
			// The clamp in the setter applies only to stored progress, so a callback count can
			// exceed CompleteCount and still counts as complete.
			return Progress >= CompleteCount;
		}
	}
	
	public virtual int Progress 
	{
		get {
			int returnProgress = 0;
			//보상을 받았다면..
			if (IsRewardComplete) {
				//다음이 있나?
				if (Next != 0) {
					Achievement next = Singleton<AchievementManager>.Instance.GetAchievement(Next);
					if (next != null) {
						returnProgress = next.Progress;
					}
				}
			} else {
				// A claimed achievement with no Next, or a Next that is not found, reports 0.
				returnProgress = (callBack != null) ? callBack() : _currProgress;
			}
			return returnProgress;
		}
		set {
			//보상 받았다면
			if (callBack == null) {
				if (IsRewardComplete) {
					//다음이 있면 다음 업적의 진행상황
					if (Next != 0) {
						Achievement next = Singleton<AchievementManager>.Instance.GetAchievement(Next);
						if (next != null) {
							next.Progress = value;
						}
					}
				} else {
					_isChanged = true;
					_currProgress = value;
					// Clamps stored progress to the target: with CompleteCount 10, setting 15
					// stores 10.
					if (CompleteCount < _currProgress) {
						_currProgress = CompleteCount;
					}
				}
			} else {
				// Progress coming from a callback cannot be written, so the value is dropped with
				// a warning.
				Debug.LogWarning(_id + " " + CountType + " is not Set");
			}
		}
	}
	
	public string Title { get { return SlXmlMgr.Instance.GetUIText(Singleton<XmlManager>.Instance.GetXml(strXml).GetInt(_id, "StringTitle")); } }
	public string SubTitle { get { return SlXmlMgr.Instance.GetUIText(Singleton<XmlManager>.Instance.GetXml(strXml).GetInt(_id, "StringSubTitle")); } }
	public int Repeat { get { return Singleton<XmlManager>.Instance.GetXml(strXml).GetInt(_id, "Repeat"); } }
	public int Next { get { return Singleton<XmlManager>.Instance.GetXml(strXml).GetInt(_id, "Next"); } }
	/// <summary>
	/// Any nonzero "Day" value reads as true.
	/// </summary>
	public bool Day { get { return  0 == Singleton<XmlManager>.Instance.GetXml(strXml).GetInt(_id, "Day") ? false : true ; } }
	public int TargetID { get { return Singleton<XmlManager>.Instance.GetXml(strXml).GetInt(_id, "TargetID"); } }
	public string CountType { get { return Singleton<XmlManager>.Instance.GetXml(strXml).GetString(_id, "CountType"); } }
	public int CompleteCount { get { return Singleton<XmlManager>.Instance.GetXml(strXml).GetInt(_id, "CompleteCount"); } }
	public int Reward { get { return Singleton<XmlManager>.Instance.GetXml(strXml).GetInt(_id, "Reward"); } }
	/// <summary>
	/// Looks up the sprite in the "Item" table, using the Reward id as the key.
	/// </summary>
	public string RewardItemSprite { get { return Singleton<XmlManager>.Instance.GetXml("Item").GetString(Reward, "SpriteName");  } }
	public int RewardCount { get { return Singleton<XmlManager>.Instance.GetXml(strXml).GetInt(_id, "RewardCount"); } }
	
	public bool IsShow
	{
		get {
			//다음 업적이 있고 보상을 받았으면 숨김
			if (Next != 0 && IsRewardComplete) {
				return false;
			}
			//이전 업적이 있다면
			if (_prevAchievement != 0) {
				Achievement prev = Singleton<AchievementManager>.Instance.GetAchievement(_prevAchievement);
				// Stays hidden until the previous achievement's reward has been claimed.
				if (!prev.IsRewardComplete) {
					return false;
				}
			}
			return true;
		}
	}


	public virtual void Continue () {
		IsRewardComplete = true;
		_isChanged = false;
		// A negative Repeat always resets, and the || short-circuit then skips the increment. With
		// Repeat 3, the first and second calls raise _achieveCount to 1 and 2 and reset. The third
		// call reaches 3, which is not below 3, so the achievement stays claimed.
		if (0 > Repeat || (++_achieveCount < Repeat)) {
			_currProgress = 0;
			IsRewardComplete = false;
		}
	}
	
	public void CopyTo(Achievement achieve) {
		achieve._id = _id;
		achieve._achieveCount = _achieveCount;

		achieve._currProgress = _currProgress;
		
		achieve.IsRewardComplete = IsRewardComplete;
		// A zero here keeps whatever previous id the target already holds.
		if (_prevAchievement != 0) {
			achieve._prevAchievement = _prevAchievement;
		}
	}

	protected static getCount SetCallBack(Achievement achieve)
	{
		getCount returnValue = null;
		// Only the ACC_STAR_DUST count type gets a callback; it is bound to TotalHaveStar. Every
		// other type keeps stored progress.
		if (eAchievementTargetType.ACC_STAR_DUST.ToString() == achieve.CountType)
		{
			returnValue = Singleton<UserInfoManager>.Instance.TotalHaveStar;
		}
		
		return returnValue;
	}


}

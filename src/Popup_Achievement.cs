/*
 * Builds the achievement list popup: opening it resets the panel, creates one row per eligible
 * achievement under the grid, then redraws every row. An achievement gets a row only when it is
 * shown, has no row yet, and either has no previous achievement or that one's reward is complete.
 * Rows call RemoveAchieve when their achievement stops showing, which deletes the row and reruns
 * creation so a successor can appear.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_Achievement : BasePopup
{
	public UIPanel _uiPanel;
	public UIGrid _uiGridAchieve;
	public GameObject _goAchievement;
	/// <summary>
	/// Rows keyed by achievement id; used to skip achievements that already have a row and to find
	/// the row to delete.
	/// </summary>
	protected Dictionary<int, UIAchievement> _uiAchievements = new Dictionary<int, UIAchievement>();

	public override void OnWindow()
	{
		base.OnWindow();

		Help.ResetPanel(_uiPanel);
		CreateAchieve();
		UpdateAchieve();
	}

	public override void OnClose()
	{
		InstanceAvatar.Get<RenviliaDof>().OffDof();
		base.OnClose();

		Destroy(gameObject);
	}

	public void RemoveAchieve(int id)
	{
		if(_uiAchievements.ContainsKey(id))
		{
			var uiAchievement = _uiAchievements[id];
			_uiAchievements.Remove(id);
			Help.Destroy(uiAchievement.gameObject);
		}

		// Runs even when the id had no row, so any newly unlocked achievement still gets added.
		CreateAchieve();
	}

	protected void CreateAchieve()
	{
		Dictionary<int, Achievement>.Enumerator it = Singleton<AchievementManager>.Instance.AchievementEnumerator;
		while(it.MoveNext())
		{
			Achievement achievement = it.Current.Value;
			if(achievement.IsShow == false)
				continue;

			if(_uiAchievements.ContainsKey(achievement._id)) // 이미 있음.
				continue;
			if(achievement._prevAchievement != 0)
			{
				Achievement prevAchievement = Singleton<AchievementManager>.Instance.GetAchievement(achievement._prevAchievement);
				if(prevAchievement.IsRewardComplete == false)
					continue;
			}

			GameObject goAchievement = Instantiate(_goAchievement) as GameObject;
			Help.SetParent(goAchievement.transform, _uiGridAchieve.transform, Help.eSetAttachType.INIT);
			var uiAchievement = goAchievement.GetComponent<UIAchievement>();
			uiAchievement.Set(it.Current.Key);
			_uiAchievements.Add(it.Current.Key, uiAchievement);
		}

		_uiGridAchieve.Reposition();
	}

	protected void UpdateAchieve()
	{
		var uiAchievements = _uiGridAchieve.GetComponentsInChildren<UIAchievement>();
		foreach (var uiAchievement in uiAchievements)
		{
			uiAchievement.UpdateUI();
		}

		_uiGridAchieve.Reposition();
	}
}

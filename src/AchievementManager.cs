using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every achievement of the Achievement table by id; a chain runs through Next (the head has no
/// previous one). Counting goes to the chain's first unclaimed step. Achievements counted or
/// claimed are kept in the player's list (User._achievement, which the save holds and
/// UserInfoManager.ApplyAchievement copies back).
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
	protected Dictionary<int, Achievement> _achievementLIST = new Dictionary<int, Achievement>();
	// Complete and not yet claimed.
	protected List<int> _completeLIST = new List<int>();

	public AchievementManager()
	{
		// Registered first: building an ACC_STAR_DUST achievement makes UserInfoManager, which reads this manager.
		_instance = this;

		XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("Achievement", string.Empty);
		foreach (int id in xml.GetIDInt())
		{
			Achievement achievement = new Achievement();
			achievement.ID = id;
			_achievementLIST[id] = achievement;
		}

		foreach (Achievement achievement in _achievementLIST.Values)
		{
			Achievement next = GetAchievement(achievement.Next);
			if (next != null)
			{
				next._prevAchievement = achievement._id;
			}
		}
	}

	public Dictionary<int, Achievement>.Enumerator AchievementEnumerator
	{
		get { return _achievementLIST.GetEnumerator(); }
	}

	public Achievement GetAchievement(int id)
	{
		Achievement achievement;
		return _achievementLIST.TryGetValue(id, out achievement) ? achievement : null;
	}

	/// <summary>A claimed achievement: no longer waiting, and kept with the player.</summary>
	public int RemoveCompleteAchievement
	{
		set
		{
			_completeLIST.Remove(value);
			Keep(GetAchievement(value));
		}
	}

	/// <summary>
	/// Adds count to the chain of id. True when an achievement took the count; false when the chain
	/// is done, its step is already complete, or the step counts by itself.
	/// </summary>
	public bool AchievementCount(int id, int count = 1)
	{
		return Count(id, count, false, 0);
	}

	/// <summary>As AchievementCount(id, count), only when the step's TargetID is targetID.</summary>
	public bool AchievementCount(int id, int count, int targetID)
	{
		return Count(id, count, true, targetID);
	}

	/// <summary>Counts the chain whose head id is the type's value.</summary>
	public bool AchievementCount(eAchievementType type, int count)
	{
		return Count((int)type, count, false, 0);
	}

	protected bool Count(int id, int count, bool checkTarget, int targetID)
	{
		Achievement achievement = GetAchievement(id);
		while (achievement != null && achievement.IsRewardComplete && achievement.Next != 0)
		{
			achievement = GetAchievement(achievement.Next);
		}

		if (achievement == null || achievement.IsRewardComplete || achievement.callBack != null) return false;
		if (checkTarget && achievement.TargetID != targetID) return false;
		if (achievement.IsComplete) return false;

		achievement.Progress = achievement.Progress + count;
		if (achievement.IsComplete && !_completeLIST.Contains(achievement._id))
		{
			_completeLIST.Add(achievement._id);
		}
		return true;
	}

	/// <summary>Keeps the changed achievements with the player and sends them to the server.</summary>
	public void AchieveUpload()
	{
		List<Achievement> changed = new List<Achievement>();
		foreach (Achievement achievement in _achievementLIST.Values)
		{
			if (achievement._isChanged)
			{
				achievement._isChanged = false;
				Keep(achievement);
				changed.Add(achievement);
			}
		}

		if (0 < changed.Count)
		{
			MCSendPacket.Instance.SendUpdateAchieve(changed.ToArray(), null);
		}
	}

	/// <summary>Puts this achievement (the live one) in the player's list, in place of a saved copy.</summary>
	protected void Keep(Achievement achievement)
	{
		if (achievement == null) return;

		List<Achievement> kept = Singleton<UserInfoManager>.Instance.MyUser._achievement;
		int index = kept.FindIndex(a => a._id == achievement._id);
		if (0 <= index)
		{
			kept[index] = achievement;
		}
		else
		{
			kept.Add(achievement);
		}
	}
}

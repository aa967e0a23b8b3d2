/*
 * Tracks the stage's missions and their progress. Count passes a cleared target to each mission of
 * the given type, tells CreateNewEmptyBlock to lower its remaining count for that target, and sets
 * MissionState to Success once every mission is clear. The other methods sum or test targets
 * across all missions.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
	/// <summary>
	/// Of these states, this class itself sets only Success; any other state is set through the
	/// MissionState setter.
	/// </summary>
	public enum eMissionState
	{
		Progress,
		Fail,
		Fail_NoTry,
		Success,
	}

	protected eMissionState _missionState;
	protected List<StageMission> _stageMissionLIST = new List<StageMission>();

	public List<StageMission> StageMissionLIST
	{
		get
		{
			return _stageMissionLIST;
		}
	}

	public eMissionState MissionState
	{
		get
		{
			return _missionState;
		}
		set
		{
			_missionState = value;
		}
	}

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		Clear();
		InstanceAvatar.Remove<MissionManager>();
	}

	public void Clear()
	{
		_stageMissionLIST.Clear();
	}

	public void AddMission(StageMission mission)
	{
		if (false == _stageMissionLIST.Contains(mission))
		{
			_stageMissionLIST.Add(mission);
		}
	}

	public bool Count(StageMission.eMissionType missionType, int target, int clearCount = 1)
	{
		bool updateState = false;
		foreach (var data in _stageMissionLIST)
		{
			if (missionType == data.MissionType)
			{
				if (data.SetClearCount(target, clearCount) == true)
				{
					// The amount is negated to decrement the count, so clearCount 3 sends -3 for
					// that target.
					CreateNewEmptyBlock.Instance.AddMissionTargets(target.ToString(), -clearCount);
					updateState = true;
				}
			}
		}

		// When all missions are clear the state is set to Success.
		if (IsMissionAccomplish())
		{
			MissionState = eMissionState.Success;
		}

		return updateState;
	}

	public int GetTargetCount(int target)
	{
		int result = 0;
		foreach (var data in _stageMissionLIST)
		{
			if (data.hasTarget(target))
			{
				result += data.GetMissionTargetCount(target);
			}
		}

		return result;
	}

	public int GetCurrClearCount(int target)
	{
		int result = 0;
		foreach (var data in _stageMissionLIST)
		{
			if (data.hasTarget(target))
			{
				result += data.GetCurrClearCount(target);
			}
		}

		return result;
	}

	public int GetAllTargetCount()
	{
		int result = 0;
		foreach (var data in _stageMissionLIST)
		{
			result += data.GetTotalCount();
		}
		return result;
	}

	public bool hasTarget(int target)
	{
		foreach (var data in _stageMissionLIST)
		{
			if (data.hasTarget(target) == true)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsCompleteCount(int target)
	{
		foreach (var data in _stageMissionLIST)
		{
			if (data.hasTarget(target))
			{
				// Only the first mission holding the target decides the answer, even if later
				// missions also hold it.
				return data.GetMissionTargetCount(target) <= data.GetCurrClearCount(target);
			}
		}
		return false;
	}

	public bool IsMissionAccomplish()
	{
		int accomplishCount = 0;
		foreach (var data in _stageMissionLIST)
		{
			if (data.IsMissionClear())
			{
				++accomplishCount;
			}
		}

		// An empty list never counts as accomplished. Example: 2 clear missions out of 3 give
		// false.
		return 0 != accomplishCount && accomplishCount == _stageMissionLIST.Count;
	}
}

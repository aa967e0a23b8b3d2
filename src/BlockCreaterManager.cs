using System.Collections.Generic;

/// <summary>
/// Shared tally of the block creaters (BlockComponent_BlockCreater): how many of each block they
/// made this turn, and whether a mission block may still be made.
/// </summary>
public class BlockCreaterManager : Singleton<BlockCreaterManager>
{
	protected List<string> _missionTargets = new List<string>();
	protected Dictionary<string, int> _generateCounts = new Dictionary<string, int>();

	/// <summary>
	/// Registers a block a creater may make; only registered blocks are held to their mission.
	/// </summary>
	public void SetMissionTargets(string target)
	{
		if (false == _missionTargets.Contains(target))
			_missionTargets.Add(target);
	}

	/// <summary>
	/// A created block is on the board: the refill counts it as a mission block already present.
	/// </summary>
	public void AddMissionTargets(string target, int count)
	{
		CreateNewEmptyBlock.Instance.AddMissionTargets(target, count);
	}

	public void AddCount(string target, int count)
	{
		int curr;
		_generateCounts.TryGetValue(target, out curr);
		_generateCounts[target] = curr + count;
	}

	public int GetGenerateCount(string target)
	{
		int count;
		return _generateCounts.TryGetValue(target, out count) ? count : 0;
	}

	/// <summary>
	/// A registered block that is a mission target is no longer made once its count is complete.
	/// </summary>
	public bool IsEnableCreate(string target)
	{
		if (false == _missionTargets.Contains(target))
			return true;

		MissionManager missionMgr = InstanceAvatar.Get<MissionManager>();
		int index = int.Parse(Block.GetFirstBlock(target));
		if (null == missionMgr || false == missionMgr.hasTarget(index))
			return true;
		return false == missionMgr.IsCompleteCount(index);
	}

	/// <summary>
	/// Called when the player's turn starts (StepUserInput).
	/// </summary>
	public void ClearGenerateCount()
	{
		_generateCounts.Clear();
	}

	public void Clear()
	{
		_missionTargets.Clear();
		_generateCounts.Clear();
	}
}

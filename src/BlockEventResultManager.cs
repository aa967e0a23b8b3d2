/*
 * Groups reported through AddFindEvent wait, without duplicates, until Execute starts them all and
 * moves them to the pushed list. From then on, Update checks that list every frame, and each group
 * whose push is over is dropped, unlocked and matched.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The matched groups found by FindResultsProgress. Execute starts each one (StartEvent); each ends
/// with MatchAct once its push is over, and holds an EventCountManager lock until then.
/// </summary>
public class BlockEventResultManager : MonoBehaviour
{
	protected List<BlockEventResult> _findEvents = new List<BlockEventResult>();
	protected List<BlockEventResult> _pushedEvents = new List<BlockEventResult>();

	/// <summary>
	/// Returns the registered instance, or a new one on a new GameObject that registers itself in
	/// Awake.
	/// </summary>
	public static BlockEventResultManager Instance
	{
		get
		{
			BlockEventResultManager mgr = InstanceAvatar.Get<BlockEventResultManager>();
			if (null == mgr)
			{
				GameObject go = new GameObject(typeof(BlockEventResultManager).ToString());
				mgr = go.AddComponent<BlockEventResultManager>();
			}
			return mgr;
		}
	}

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<BlockEventResultManager>();
	}

	void Update()
	{
		CheckPushEnd();
	}

	public void AddFindEvent(BlockEventResult result)
	{
		if (false == _findEvents.Contains(result))
			_findEvents.Add(result);
	}

	public void Execute()
	{
		// Taking a copy and clearing first means a result added during StartEvent waits for the
		// next Execute.
		List<BlockEventResult> starts = new List<BlockEventResult>(_findEvents);
		_findEvents.Clear();
		foreach (BlockEventResult result in starts)
		{
			result.StartEvent();
			_pushedEvents.Add(result);
			EventCountManager.Instance.Lock(result);
		}
		// Checks right away, so a group whose push already ended finishes now instead of next
		// frame.
		CheckPushEnd();
	}

	protected void CheckPushEnd()
	{
		// Loops over a copy, because finished results are removed from the list inside the loop.
		foreach (BlockEventResult result in new List<BlockEventResult>(_pushedEvents))
		{
			if (false == result.IsPushEnd())
				continue;
			_pushedEvents.Remove(result);
			EventCountManager.Instance.RemoveLock(result);
			result.MatchAct();
		}
	}
}

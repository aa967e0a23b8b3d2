using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The slot blocks (slot events, slot links, block creaters) run once per turn by StepSlotEvent;
/// hasEvented tells whether one of them changed the board.
/// </summary>
public class SlotManager : MonoBehaviour
{
	protected List<Block> _slots = new List<Block>();

	public bool hasEvented { get; set; }

	public Block Add
	{
		set
		{
			if (_slots.Contains(value))
				return;
			_slots.Add(value);
		}
	}

	public Block Remove
	{
		set { _slots.Remove(value); }
	}

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<SlotManager>();
	}

	public void Clear()
	{
		_slots.Clear();
		hasEvented = false;
	}

	public void OnUpdate()
	{
		hasEvented = false;
		foreach (Block block in new List<Block>(_slots))
		{
			if (null == block || false == _slots.Contains(block))
				continue;
			block.OnUpdate();
		}
	}
}

/*
 * Keeps a singleton list of blocks flagged for event handling. Only blocks with the Match
 * attribute are added, each at most once, and the list is emptied when the instance is removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventBlocks : Singleton<EventBlocks> {
	protected List<Block> _eventBlocks = new List<Block>();

	public List<Block> GetEventBlocks {
		get { return _eventBlocks; }
	}

	protected override void RemoveInstance() {
		_eventBlocks.Clear();
		base.RemoveInstance();
	}

	// 들어오기 전에 체크하면 매치가 안되는 문제.
	public void AddPrevEventBlock(Block block) {
		if(block.hasAttribute(Block.eAttribute.Match) == false)
			return;

		if(_eventBlocks.Contains(block) == false)
			_eventBlocks.Add(block);
	}

	public void RemoveEventBlock(Block block) {
		if(_eventBlocks.Contains(block))
			_eventBlocks.Remove(block);
	}

	public bool IsEventBlock(Block block) {
		return _eventBlocks.Contains(block);
	}

	public void ClearEventBlocks() {
		_eventBlocks.Clear();
	}
}

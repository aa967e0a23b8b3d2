/*
 * Spawns new blocks to refill empty board cells and steers some spawns toward mission blocks.
 * CreateEmptyBlock visits, in random order, the columns whose top row has a pad. For each fillable
 * empty cell it creates a block above the grid, registers it and starts its fall. CreateNewBlock
 * picks the type through GetNextBlock, which may return a mission target, and then counts that
 * type in _missionTargets. The lazily created Instance holds this per-stage state.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateNewEmptyBlock : MonoBehaviour {
	protected static CreateNewEmptyBlock _inst = null;
	protected int _missionBlockTerm; // 몇번째 생성에서 미션 블럭이 생성 가능한지 기록할 변수.
	/// <summary>
	/// Counts are raised only in play (STAGE); a target with count 0 can be spawned as a mission
	/// block.
	/// </summary>
	protected Dictionary<string, int> _missionTargets = new Dictionary<string, int>(); // first block 이 key 값. value 0 이면 생성 가능.

	public static CreateNewEmptyBlock Instance {
		get {
			if(_inst == null) {
				GameObject go = new GameObject(typeof(CreateNewEmptyBlock).ToString());
				_inst = go.AddComponent<CreateNewEmptyBlock>();
			}

			return _inst;
		}
	}

	/// <summary>
	/// Adds a target with count 0; a target that already exists keeps its count.
	/// </summary>
	public void SetMissionTargets(string target) {
		if(_missionTargets.ContainsKey(target) == false)
			_missionTargets.Add(target, 0);
	}

	public void AddMissionTargets(string target, int count) {
		if(InstanceAvatar.Get<StageManager>()._playWork != ePlayWork.STAGE)
			return;

		if(_missionTargets.ContainsKey(target))
			_missionTargets[target] += count;
	}

	public int GetTargetCount(string target) {
		return _missionTargets.ContainsKey(target) ? _missionTargets[target] : 0;
	}

	void OnDestroy() {
		_inst = null;
	}

	public static Block CreateNewBlock(int x, int y) {
		Block block = InstanceAvatar.Get<BlockManager>().CreateBlock(x, y, Instance.GetNextBlock(true), true) as Block;
		Instance.AddMissionTargets(block.FirstBlock, 1);
		return block;
	}

	protected string GetNextBlock(bool includeMissionTarget) {
		BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		MissionManager missionMgr = InstanceAvatar.Get<MissionManager>();
		if(includeMissionTarget) {// 생성하는 블럭을 미션 대상으로.
			int ElapsedTurn = InstanceAvatar.Get<StageManager>().GameElapsedTurn;
			// Allows at most one mission block per elapsed turn: the term is raised before
			// searching, so later calls in the same turn fall through to a random block even if no
			// target qualified.
			if(_missionBlockTerm < ElapsedTurn) {
				_missionBlockTerm = ElapsedTurn;
				foreach(string first in _missionTargets.Keys) {
					// Parsed before the count check, so every key visited must have a numeric
					// first block or int.Parse throws.
					int firstNum = int.Parse(Block.GetFirstBlock(first));
					if(_missionTargets[first] != 0)
						continue;
					if(missionMgr.IsCompleteCount(firstNum))
						continue;

					// When several targets qualify, dictionary enumeration order decides which one
					// is returned.
					return first;
				}
			}
		}

		return InstanceAvatar.Get<BlockManager>().GetCreateRandomBlock();
	}

	public static void CreateEmptyBlock() {
		StageManager stageMgr = InstanceAvatar.Get<StageManager>();
		BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		BlockMoveManager moveMgr = InstanceAvatar.Get<BlockMoveManager>();

		// 랜덤 순서
		List<int> lineSlot = new List<int>();
		// Only columns with a pad in the top row get new blocks; inserting each at a random index
		// shuffles the fill order.
		for(int x = 0; x < InstanceAvatar.Get<BlockManager>()._widthCount; ++x) {
			if(InstanceAvatar.Get<StageManager>().PadMgr.GetPad(x, InstanceAvatar.Get<BlockManager>()._heightCount - 1) != null)
				lineSlot.Insert(Random.Range(0, lineSlot.Count + 1), x);
		}

		foreach(int x in lineSlot) {
			// create position
			int yStart = blockMgr._heightCount;

			// yStart begins just above the grid and rises by one per spawn in this column, so
			// blocks queued in one column stack upward instead of sharing a start cell.
			for(int y = 0; y < blockMgr._heightCount; ++y) {
				
				if(blockMgr.GetBlock(x, y, 1) != null)
					continue;
				if(stageMgr.PadMgr.GetPad(x, y) == null)
					continue;

				// Scans every padded cell above; an occupied one without the Move attribute sets
				// yPlus to -1 and stops the refill, while empty cells are skipped.
				int yPlus = y + 1;
				for(; yPlus < blockMgr._heightCount; ++yPlus) {
					if(stageMgr.PadMgr.GetPad(x, yPlus) == null)
						continue;

					Block upBlock = blockMgr.GetBlock(x, yPlus, 1);
					if(upBlock == null)
						continue;
					
					if(upBlock.hasAttribute(Block.eAttribute.Move) == false) {
						yPlus = -1;
						break;
					}
				}

				// yPlus ends at _heightCount when the path is clear, so only -1 skips the cell.
				if(0 <= yPlus) {
					Block newBlock = CreateNewBlock(x, yStart);
					// The block is registered at its spawn cell, moved with a fall of yStart - y
					// cells (e.g. heightCount 9 and y 6 give 3 for the first block), then set at
					// its target cell on layer 1.
					blockMgr.SetBlock(newBlock.X, newBlock.Y, newBlock, newBlock.Layer, true);
					moveMgr.Move(newBlock, new Vector3(x * blockMgr._blockSize, y * blockMgr._blockSize, 0.0f),
					             newBlock.gameObject, "EndEvent", (yStart - y));
					blockMgr.SetBlock(x, y, newBlock, 1, false);
					yStart++;
				}
			}
		}
	}
}

/*
 * Turns one neighboring normal block into lava after a countdown of active turns, but only while
 * no lava exists. OnUpdate resets the countdown whenever LavaManager reports lava; otherwise it
 * counts down. At zero it locks the volcano and plays the "fire" animation. That animation's
 * callback, CreateBlock, unlocks the volcano and tries the four orthogonal neighbors in random
 * order. It replaces the first eligible neighbor with a _lavaObjectIndex block, then rearms the
 * countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockComponent_Volcano : BlockComponent_BlockObstacle
{
	public int		_createTurn = 3;
	public int		_lavaObjectIndex = 1005;
	public int		_attackTargetLayer = 1;
	protected int	_currTurn;

	protected override void Start()
	{
		InstanceAvatar.Get<ObstacleManager>().Add = myBlock;
	}

	public override void Init()
	{
		base.Init();
		_currTurn = _createTurn;
	}

	public override void Reset()
	{
		_currTurn = _createTurn;
	}

	public override void OnUpdate()
	{
		if(false == this.enabled)
		{
			return;
		}
		
		if(false == IsAct())
		{
			return;
		}

		// Existing lava keeps the countdown full, so a new spill comes only _createTurn active
		// turns after all lava is gone.
		if(0 < LavaManager.Instance.Count)
		{
			_currTurn = _createTurn;
			return;
		}

		_currTurn--;

		if(0 < _currTurn)
		{
			return;
		}

		myBlock.addState(Block.eState.LOCK);
		myBlock.SetAni("fire", this, "CreateBlock", "fire");
	}

	public void CreateBlock(string aniName)
	{
		myBlock.ClearState();
		// Any other animation name ends the callback after unlocking, without rearming the
		// countdown.
		if(aniName.ToLower() != "fire")
		{
			return;
		}

		List<Point> targets = new List<Point>();
		
		targets.Add( new Point(myBlock.X, myBlock.Y + 1));
		targets.Add( new Point(myBlock.X + 1, myBlock.Y ));
		targets.Add( new Point(myBlock.X, myBlock.Y - 1));
		targets.Add( new Point(myBlock.X - 1, myBlock.Y ));

		BlockManager bmgr = InstanceAvatar.Get<BlockManager>();
		StageSlotManager smgr = InstanceAvatar.Get<StageManager>().PadMgr;

		while(0 < targets.Count)
		{
			int index = Random.Range(0, targets.Count);
			
			Point point = targets[index];
			targets.RemoveAt(index);

			if(null == smgr.GetPad(point.x, point.y) )
			{
				continue;
			}

			Block block = bmgr.GetBlock(point.x, point.y, _attackTargetLayer);

			// A neighbor needs a pad and a normal, damageable, unlocked block on
			// _attackTargetLayer; if none qualifies, nothing is created.
			if(null == block || false == block.IsNormalBlock() ||
				false == block.IsEnableDamage() || block.IsLockBlock())
			{
				continue;
			}
			
			block.BlockDestroy();
			bmgr.CreateBlock(point.x, point.y, _lavaObjectIndex);

			myBlock.SetAni("Idle");
			break;
		}

		_currTurn = _createTurn;
	}
}

/*
 * Rotates the 2×2 square anchored at this obstacle by one step each active turn, on the target and
 * top layers. When IsAct allows, OnUpdate calls GetTargets, which lifts every other block in the
 * square off the board and marks it MOVE. Each lifted block is animated one cell around the square
 * and written into its new slot at once. While any block is still moving, EventCountManager holds
 * a lock on this component. MoveEnd, the callback of each move, clears the block's MOVE state,
 * queues matchable blocks for events and releases the lock when the last one arrives. AddMgr and
 * RemoveMgr register the obstacle with ObstacleManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockComponent_RotaryObstacle : BlockComponent_BlockObstacle
{
	public enum eRotateDir
	{
		Right = 0,
		Left = 1,
	};

	/// <summary>
	/// Direction of the one-step rotation; the per-cell moves are in GetTargets.
	/// </summary>
	public eRotateDir _rotate;

	/// <summary>
	/// Blocks currently in motion; filled in GetTargets and drained by MoveEnd.
	/// </summary>
	protected List<Block> _targets = new List<Block>();

	/// <summary>
	/// Duration assigned to each block's move.
	/// </summary>
	public float _rotateSpeed = 0.4f;

	public override void AddMgr()
	{
		if (null != InstanceAvatar.Get<ObstacleManager>() )
		{
			InstanceAvatar.Get<ObstacleManager>().Add = myBlock;
		}
	}

	public override void RemoveMgr()
	{
		if (null != InstanceAvatar.Get<ObstacleManager>() )
		{
			InstanceAvatar.Get<ObstacleManager>().Remove = myBlock;
		}
	}


	/// <summary>
	/// Unregisters from ObstacleManager before the component goes away.
	/// </summary>
	protected override void OnDestroy()
	{
		RemoveMgr();
		base.OnDestroy();
	}

	public override void OnUpdate()
	{
		if(false == IsAct())
		{
			return;
		}
		
		GetTargets();
		
		// A lock is taken only when there is a block to move, because only MoveEnd releases it.
		if(0 < _targets.Count)
		{
			EventCountManager.Instance.Lock(this);
		}
	}

	private void GetTargets()
	{
		// Offsets of the square's cells from the anchor: the anchor, x + 1, and the two cells at y
		// - 1.
		Point[] starts = new Point[4]
		{
			new Point(0,0),
			new Point(1,0),
			new Point(0,-1),
			new Point(1,-1),
		};

		// The loops run from _targetLayer to _topLayer inclusive, so any layer number between them
		// is visited too.
		int[] layers = new int[2]{Static._targetLayer, Static._topLayer};

		BlockManager bmgr = InstanceAvatar.Get<BlockManager>();
		Point rotatePos = new Point(myBlock.X, myBlock.Y);
		// A block that cannot move stops the whole turn before any cell is emptied.
		for(int layer = layers[0]; layer <= layers[layers.Length - 1]; layer++)
		{
			foreach(Point s in starts)
			{
				Point p = rotatePos + s;
				Block block = bmgr.GetBlock(p.x, p.y, layer);
				if(null != block && block != myBlock && null == block.GetComponent<BlockMove>())
				{
					RenviliaLog.LogE("This block not have move script");
					return;
				}
			}
		}
		// All old slots are cleared before any new one is written, so clearing a block's old cell
		// can never wipe a block already moved into it.
		for(int layer = layers[0]; layer <= layers[layers.Length - 1]; layer++)
		{
			foreach(Point s in starts)
			{
				Point p = rotatePos + s;
				Block block = bmgr.GetBlock(p.x, p.y, layer);

				if(null == block || block == myBlock)
				{
					continue;
				}
				bmgr.SetBlock(p.x, p.y, null, layer, true);
				block.addState(Block.eState.MOVE);
				_targets.Add(block);
				// UpdateTurnAct is called on any obstacle or monster component of each lifted
				// block.
				if(block.hasAttribute(Block.eAttribute.Obstacle) )
				{
					BlockComponent_BlockObstacle target = block.GetBlockComponent(Block.eAttribute.Obstacle) as BlockComponent_BlockObstacle;
					if(null != target)
					{
						target.UpdateTurnAct();
					}
				}

				if(block.hasAttribute(Block.eAttribute.Monster) )
				{
					BlockComponent_BlockObstacle target = block.GetBlockComponent(Block.eAttribute.Monster) as BlockComponent_BlockObstacle;
					if(null != target)
					{
						target.UpdateTurnAct();
					}
				}
			}
		}

		foreach(Block block in _targets)
		{
			BlockMove bmove =  block.GetComponent<BlockMove>();
			
			if(null != bmove)
			{
				// Right cycles around anchor (X,Y): (X,Y) → (X+1,Y) → (X+1,Y-1) → (X,Y-1) → (X,Y);
				// for example, the block at (X,Y-1) matches the anchor's x but not its y, so it
				// moves to y + 1.
				if(eRotateDir.Right == _rotate)
				{
					if(rotatePos.x == block.X)
					{
						if(rotatePos.y == block.Y)
						{
							bmove.Move(BlockManager.GetLocalPosition(block.X, block.Y), BlockManager.GetLocalPosition(block.X + 1, block.Y),
							           gameObject, "MoveEnd", block, 1);
							bmove._moveTime = _rotateSpeed;
							// The board slot is written immediately while the animation is still
							// running; the MOVE state marks the block as in flight until MoveEnd.
							bmgr.SetBlock(block.X + 1, block.Y, block, block.Layer, false);
						}else
						{
							bmove.Move(BlockManager.GetLocalPosition(block.X, block.Y), BlockManager.GetLocalPosition(block.X, block.Y + 1),
							           gameObject, "MoveEnd", block, 1);
							bmove._moveTime = _rotateSpeed;
							bmgr.SetBlock(block.X, block.Y + 1, block, block.Layer, false);
						}
					}else if(rotatePos.y == block.Y)
					{
						bmove.Move(BlockManager.GetLocalPosition(block.X, block.Y), BlockManager.GetLocalPosition(block.X, block.Y - 1),
						           gameObject, "MoveEnd", block, 1);
						bmove._moveTime = _rotateSpeed;
						bmgr.SetBlock(block.X, block.Y - 1, block, block.Layer, false);
					}else
					{
						bmove.Move(BlockManager.GetLocalPosition(block.X, block.Y), BlockManager.GetLocalPosition(block.X - 1, block.Y),
						           gameObject, "MoveEnd", block, 1);
						bmove._moveTime = _rotateSpeed;
						bmgr.SetBlock(block.X - 1, block.Y, block, block.Layer, false);
					}
				}else
				{
					// Left runs the same cycle backwards: (X,Y) → (X,Y-1) → (X+1,Y-1) → (X+1,Y) →
					// (X,Y).
					if(rotatePos.x == block.X)
					{
						if(rotatePos.y == block.Y)
						{
							bmove.Move(BlockManager.GetLocalPosition(block.X, block.Y), BlockManager.GetLocalPosition(block.X, block.Y - 1),
							           gameObject, "MoveEnd", block, 1);
							bmove._moveTime = _rotateSpeed;
							bmgr.SetBlock(block.X, block.Y - 1, block, block.Layer, false);
						}else
						{
							bmove.Move(BlockManager.GetLocalPosition(block.X, block.Y), BlockManager.GetLocalPosition(block.X + 1, block.Y),
							           gameObject, "MoveEnd", block, 1);
							bmove._moveTime = _rotateSpeed;
							bmgr.SetBlock(block.X + 1, block.Y, block, block.Layer, false);
						}
					}else if(rotatePos.y == block.Y)
					{
						bmove.Move(BlockManager.GetLocalPosition(block.X, block.Y), BlockManager.GetLocalPosition(block.X - 1, block.Y),
						           gameObject, "MoveEnd", block, 1);
						bmove._moveTime = _rotateSpeed;
						bmgr.SetBlock(block.X - 1, block.Y, block, block.Layer, false);
					}else
					{
						bmove.Move(BlockManager.GetLocalPosition(block.X, block.Y), BlockManager.GetLocalPosition(block.X, block.Y + 1),
						           gameObject, "MoveEnd", block, 1);
						bmove._moveTime = _rotateSpeed;
						bmgr.SetBlock(block.X, block.Y + 1, block, block.Layer, false);
					}
				}
			}else
			{
				RenviliaLog.LogE("This block not have move script");
			}
		}

		// The rotate animation plays whenever the move-script check passed, even if no other block
		// was found.
		myBlock.SetAni("rotate");
	}

	public void MoveEnd(object o)
	{
		// o is the block passed to Move as its callback argument.
		Block block = o as Block;

		block.delState(Block.eState.MOVE);

		if(block.hasAttribute(Block.eAttribute.Match) )
		{
			Singleton<EventBlocks>.Instance.AddPrevEventBlock(block);
		}

		_targets.Remove(block);

		if(0 == _targets.Count)
		{
			// Releases the lock taken in OnUpdate once every moved block has arrived.
			EventCountManager.Instance.RemoveLock(this);
		}
	}
}

/*
 * Spawns blocks onto its own cell on a countdown of elapsed stage turns. Start registers each
 * configured kind as a mission target with BlockCreaterManager and arms the countdown. For each
 * slot it uses the extended index when that is positive, otherwise the base index. Init adds the
 * cell to BlockManager's move-limit list outside tool mode. OnUpdate moves the countdown once per
 * change of GameElapsedTurn and, at zero, rearms it and calls GenerateBlock. GenerateBlock picks
 * one kind at random and places it if the manager's per-kind count and IsEnableCreate allow it.
 */
using UnityEngine;

public class BlockComponent_BlockCreater : BlockComponent_SlotEvent
{
	/// <summary>
	/// _baseIndexes and _extendIndexes are parallel arrays read with the same index, so
	/// _extendIndexes must be at least as long as _baseIndexes; a positive entry in _extendIndexes
	/// selects the extended kind for that slot.
	/// </summary>
	public int[]	_baseIndexes;
	public int[]	_extendIndexes;
	public bool		_isMoveLimitLayer = true;
	public int		_maxGenInCurrTurn = 1;

	public int		_nextTurn = 1;
	/// <summary>
	/// Turns left before the next generation; counted down in OnUpdate and reset to _nextTurn by
	/// Set.
	/// </summary>
	protected int _currTurn = 1;

	public bool		_isShowCase = true;

	/// <summary>
	/// Last GameElapsedTurn seen, so the countdown moves once per stage turn however often OnUpdate
	/// runs.
	/// </summary>
	protected int	_currStageTurn;

	protected override void Start()
	{ 
		for(int i = 0; i < _baseIndexes.Length; i++)
		{
			if(0 < _extendIndexes[i])
			{
				BlockCreaterManager.Instance.SetMissionTargets(_extendIndexes[i].ToString());
			}else
			{
				BlockCreaterManager.Instance.SetMissionTargets(_baseIndexes[i].ToString());
			}
		}
		
		Set();

		base.Start();
	}

	public override void Init()
	{
		base.Init();

		if(ePlayWork.Tool != InstanceAvatar.Get<StageManager>()._playWork)
		{
			if(true == _isMoveLimitLayer)
			{
				InstanceAvatar.Get<BlockManager>().AddMoveLimit(new Point(myBlock.X, myBlock.Y));
			}
		}
	}

	public override void OnUpdate()
	{
		if(false == this.enabled)
		{
			return;
		}

		// Example: with _nextTurn 2, Start sets the countdown to 2; the first new turn makes it 1,
		// the second makes it 0, which rearms it to 2 and generates.
		if(_currStageTurn == InstanceAvatar.Get<StageManager>().GameElapsedTurn)
		{
			return;
		}

		_currStageTurn = InstanceAvatar.Get<StageManager>().GameElapsedTurn;

		_currTurn--;

		if(0 >= _currTurn)
		{
			Set();

			GenerateBlock();
		}
	}

	protected void Set()
	{
		_currTurn = _nextTurn;
	}
	
	protected void GenerateBlock()
	{
		// With no pad under the cell nothing can be placed there.
		if(null == InstanceAvatar.Get<StageSlotManager>().GetPad(myBlock.X, myBlock.Y))
		{
			return;
		}
		
		Block block = InstanceAvatar.Get<BlockManager>().GetBlock(myBlock.X, myBlock.Y, 1);
		
		// An existing layer-1 occupant is replaced only when it has no state and has both Swap and
		// DamageEnable; otherwise this turn generates nothing.
		if(null != block)
		{
			if(block.isState() )
			{
				return;
			}
			
			if(false == block.hasAttribute(Block.eAttribute.Swap) )
			{
				return;
			}
			
			
			if(false == block.hasAttribute(Block.eAttribute.DamageEnable) )
			{
				return;
			}
		}

		if(0 >= _baseIndexes.Length)
		{
			return;
		}

		BlockManager bmgr = InstanceAvatar.Get<BlockManager>();
		
		// Integer Random.Range excludes the upper bound, so index is a valid slot of both parallel
		// arrays.
		int index = Random.Range(0, _baseIndexes.Length);

		if(0 < _extendIndexes[index])
		{
			// Generation is refused once the manager's count for this kind has reached
			// _maxGenInCurrTurn.
			if( _maxGenInCurrTurn <= BlockCreaterManager.Instance.GetGenerateCount(_extendIndexes[index].ToString())
			   )
			{
				return;
			}
			
			if(true == BlockCreaterManager.Instance.IsEnableCreate(_extendIndexes[index].ToString()))
			{
				if(null != block)
				{
					block.BlockDestroy();
				}

				block = bmgr.CreateBlock(myBlock.X, myBlock.Y, _baseIndexes[index], _extendIndexes[index]);
				
				if(null != block)
				{
					// Only a successful creation raises the manager's mission target and generate
					// count for the kind.
					block.SetAni("appeargen", null, null);
					BlockCreaterManager.Instance.AddMissionTargets(_extendIndexes[index].ToString(), 1);
					BlockCreaterManager.Instance.AddCount(_extendIndexes[index].ToString(), 1);
				}
			}
		}else
		{
			if( _maxGenInCurrTurn <= BlockCreaterManager.Instance.GetGenerateCount(_baseIndexes[index].ToString())
			   )
			{
				return;
			}
			
			if(true == BlockCreaterManager.Instance.IsEnableCreate(_baseIndexes[index].ToString()))
			{
				if(null != block)
				{
					block.BlockDestroy();
				}
				block = bmgr.CreateBlock(myBlock.X, myBlock.Y, _baseIndexes[index]);
				if(null != block)
				{
					block.SetAni("appeargen", null, null);
					BlockCreaterManager.Instance.AddMissionTargets(_baseIndexes[index].ToString(), 1);
					BlockCreaterManager.Instance.AddCount(_baseIndexes[index].ToString(), 1);
				}
			}
		}
	}
}

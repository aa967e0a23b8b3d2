/*
 * Turns each hit into a shower of blocks that fly out from this obstacle, which itself never loses
 * HP. CallBackDamage restores the HP captured at Init or Reset and calls CreateRandomBlock. That
 * method collects every padded cell and draws one spawn entry. For up to _count random eligible
 * cells, it creates the new block, parents it to the production transform and sends it on a Bezier
 * flight from this obstacle. _targetBlocks pairs each flying block with the block it covers; the
 * pair and this obstacle stay LOCKed until EndEvent, run as each flight ends, unlocks them and
 * returns the new block to the board.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockComponent_RandomCreate : BlockComponent_BlockObstacle 
{
	public RandomCreateInfo[] _randomCreateInfos = new RandomCreateInfo[0];
	/// <summary>
	/// HP recorded at Init or Reset; every hit writes it back, so damage never wears this obstacle
	/// down.
	/// </summary>
	protected int _orgHP;

	/// <summary>
	/// Reused list of padded cells; cells are removed as they are tried, so none is picked twice in
	/// one call.
	/// </summary>
	protected List<Point> _randomPosition;
	protected Dictionary<Block, Block> _targetBlocks = new Dictionary<Block, Block>();

	public override void Init()
	{
		_orgHP = myBlock.HP;

		BlockComponent com = myBlock.GetBlockComponent(Block.eAttribute.DamageEnable);
		
		if(null != com)
		{
			((BlockDamage)com).CallBackAdd(new BlockDamage.OnFunc(CallBackDamage));
		}
	}

	public override void Reset()
	{
		_orgHP = myBlock.HP;
	}

	protected bool CallBackDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage )
	{
		myBlock.HP = _orgHP;
		CreateRandomBlock();

		return true;
	}

	protected void CreateRandomBlock()
	{
		BlockManager bmgr = InstanceAvatar.Get<BlockManager>();
		StageSlotManager pmgr = InstanceAvatar.Get<StageSlotManager>();
		if(null == _randomPosition)
		{
			_randomPosition = new List<Point>();
		}
		_randomPosition.Clear();

		for(int y = 0; y < bmgr._heightCount; y++)
		{
			for(int x = 0; x < bmgr._widthCount; x++)
			{
				if(null == pmgr.GetPad(x, y))
				{
					continue;
				}
				Point p = new Point(x, y);
				_randomPosition.Add(p);
			}
		}

		int createIndex = Random.Range(0, _randomCreateInfos.Length);
		RandomCreateInfo info = _randomCreateInfos[createIndex];

		// The layer rules below use the extended kind's info when one is set, otherwise the base
		// kind's.
		int requestIndex = info._extendIndex != 0 ? info._extendIndex : info._baseIndex;
		BlockInfo binfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(requestIndex);
		
		int loopCount = 0;
		int errCount = 0;

		int targetCount = info._count;
		RenviliaLog.Log("_randomPosition.Count " + _randomPosition.Count + " targetCount " + targetCount);
		// Each outer pass draws random cells until one passes the layer test, then breaks; once
		// cells run out later passes do nothing, so fewer than _count blocks can appear.
		for(; loopCount < targetCount; loopCount++)
		{
			
			while(0 < _randomPosition.Count)
			{
				int index = Random.Range(0, _randomPosition.Count);
				
				Point p = _randomPosition[index];
				_randomPosition.RemoveAt(index);
				
				Block block = bmgr.GetBlock(p.x, p.y, binfo._layer);
				
				// A target-layer spawn needs an eligible block already there; a top-layer spawn
				// needs an empty top cell over an eligible target block; any other layer needs an
				// empty cell whose target block, if present, is normal.
				if(binfo._layer == Static._targetLayer)
				{
					if(null == block || false == IsEnableTarget(block) )
					{
						continue;
					}
				}else if(binfo._layer == Static._topLayer)
				{
					if(null != block)
					{
						continue;
					}
					Block targetBlock = bmgr.GetBlock(p.x, p.y, Static._targetLayer);
					
					if(null == targetBlock || false == IsEnableTarget(targetBlock) )
					{
						continue;
					}
					block = targetBlock;
				}else// 없을 때 target이 블럭일때만
				{
					if(null != block)
					{
						continue;
					}
					
					Block targetBlock = bmgr.GetBlock(p.x, p.y, Static._targetLayer);
					if(null != targetBlock && false == targetBlock.IsNormalBlock() )
					{
						continue;
					}
					block = targetBlock;
				}
				
				if(0 < info._baseIndex)
				{
					if(null != block)
					{
						// The covered block is written back into its own slot when the spawn
						// targets the target layer or shares the covered block's layer, and is
						// then LOCKed for the flight.
						if(Static._targetLayer == binfo._layer || block.Layer == binfo._layer)
						{
							bmgr.SetBlock(block.X, block.Y, block, block.Layer, true);
						}
						block.addState(Block.eState.LOCK);
					}

					string requestStr = string.Empty;
					
					if(0 < info._extendIndex)
					{
						requestStr = bmgr.MakeStrBlock(info._baseIndex, info._extendIndex);
					}else
					{
						requestStr = info._baseIndex.ToString();
					}
					
					Block newBlock = bmgr.CreateBlock(p.x, p.y, requestStr, true) as Block;

					// The created block is the key, so EndEvent can look up the block it covers.
					_targetBlocks.Add(newBlock, block);

					Vector3 orgPos = newBlock.transform.position;

					Help.SetParent(newBlock.transform, 
						           InstanceAvatar.Get<BlockProductionPosition>().transform, 
					               Help.eSetAttachType.INIT);

					// The block starts at this obstacle's position and flies to its own cell
					// position, orgPos.
					newBlock.transform.position = myBlock.transform.position;
					NGUITools.MarkParentAsChanged(newBlock.gameObject);
					BlockMove mv = newBlock.GetComponent<BlockMove>();
					mv.IsLocal = false;


					newBlock.addState(Block.eState.LOCK);

					// The control direction is the offset from the cell to the obstacle with x
					// mirrored; for example, an offset of (2, -1) gives (-2, -1).
					Vector3	nor = newBlock.transform.position - orgPos;
					nor.x *= -1.0f;
					mv.BezierMove(myBlock.transform.position, orgPos, nor, gameObject, "EndEvent", newBlock);

					mv._moveTime = 2.0f;

					InstanceAvatar.Get<EffectManager>().CreateEffect(newBlock._effectTransform, "trail1");
				}else
				{
					++errCount;
				}
				break;
			}
		}

		// The obstacle stays locked while any flight is pending.
		if(0 != _targetBlocks.Count)
		{
			myBlock.addState(Block.eState.LOCK);
		}

		RenviliaLog.Log("Result : " + loopCount + ":" + errCount);
	}

	protected void EndEvent(object obj)
	{
		// obj is the new block passed to BezierMove as the callback argument.
		Block block = obj as Block;

		if ( _targetBlocks.ContainsKey(block) )
		{
			Block targetBlock = _targetBlocks[block];
			_targetBlocks.Remove(block);
			if(null != targetBlock)
			{
				targetBlock.delState(Block.eState.LOCK);

				// A covered block on the same layer as the new one is released, since the new
				// block takes its slot.
				if ( targetBlock.Layer == block.Layer )
				{
					targetBlock.Release();
				}
			}
		}
		else
		{
			RenviliaLog.LogE("None Contains Key");
		}

		BlockManager bmgr = InstanceAvatar.Get<BlockManager>();

		// The obstacle unlocks only after the last pending flight ends.
		if (0 == _targetBlocks.Count)
		{
			myBlock.delState(Block.eState.LOCK);
		}

		// Returns the landed block to BlockManager's transform, clears its state and trail effect,
		// and marks it placed before Reset.
		block.ClearState();
		Help.SetParent(block.transform, bmgr.transform, Help.eSetAttachType.RESTORE);
		NGUITools.MarkParentAsChanged(block.gameObject);
		block.RemoveEffect();
		block.IsSetBlock = true;
		block.Reset();

		if(block.hasAttribute(Block.eAttribute.Match) )
		{
			Singleton<EventBlocks>.Instance.AddPrevEventBlock(block);
		}
	}

	/// <summary>
	/// Null counts as eligible; a block is rejected if it has any state, a pending or instant bomb,
	/// a Bomb, Coverd or Capture attribute, or no Match attribute.
	/// </summary>
	protected bool IsEnableTarget(Block	block)
	{
		if (null != block)
		{
			if(block.isState())
			{
				return false;
			}
			
			if (EventCountManager.Instance.hasBomb(block))
			{
				return false;
			}
			if (EventCountManager.Instance.hasInstanceBomb(block))
			{
				return false;
			}
			if (block.hasAttribute(Block.eAttribute.Bomb))
			{
				return false;
			}
			if (block.hasAttribute(Block.eAttribute.Coverd))
			{
				return false;
			}
			if (block.hasAttribute(Block.eAttribute.Capture))
			{
				return false;
			}
			if (false == block.hasAttribute(Block.eAttribute.Match))
			{
				return false;
			}
		}
		return true;
	}
}

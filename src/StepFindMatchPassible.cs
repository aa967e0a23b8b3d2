/*
 * Reshuffles the board's movable blocks when no match is possible, and first plants three blocks
 * of one type in one of the layouts built in Awake. OnEnter either asks FindBlockMatchPassible
 * whether a match exists or starts shuffling at once. OnUpdate then drives a phase machine in
 * which each coroutine or move callback sets the next phase. The phases collect and lift the
 * blocks, plant the three-block layout, fly every block to the board center, refill the remaining
 * cells while avoiding ready-made matches, and fly the blocks back. The search then runs again
 * through the same CallBack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StepFindMatchPassible : TurnStep
{
	/// <summary>
	/// Phases read by OnUpdate; None means a phase is running or is waiting for move callbacks.
	/// </summary>
	protected enum eSuffleStep
	{
		None = 0,
		CollectBlock,
		MatchBlockInstall,
		ToCenter,
		NormalBlockInstall,
		ToLocal,
		Fail,
		Complete,
	}

	/// <summary>
	/// Lets a phase method be handed to SetCoroutine, which invokes it to get a fresh enumerator.
	/// </summary>
	protected delegate IEnumerator Coroutine();
	/// <summary>
	/// Four offsets relative to a candidate cell: the first three are the cells that receive the
	/// planted blocks, and the fourth must also be a shuffle slot but is not returned.
	/// </summary>
	protected class PositionData
	{
		public List<Point> _pos = new List<Point>();
	}
	/// <summary>
	/// One layout family; Find3ContinueSlot tries its entries starting one past a random index.
	/// </summary>
	protected class PositionGroup
	{
		public List<PositionData> _posData = new List<PositionData>();
	}
	/// <summary>
	/// Fetched lazily in OnEnter and dropped in OnLeave.
	/// </summary>
	protected BlockManager _blockMgr;

    /// <summary>
    /// Write-only alias for _step; every phase change goes through it.
    /// </summary>
    eSuffleStep CurrStep { set { _step = value; } }

	protected eSuffleStep _step;
	/// <summary>
	/// Number of move callbacks still expected; shared by ToCenter and ToLocal, which run one after
	/// the other.
	/// </summary>
	protected int _moveBlockCount;

	/// <summary>
	/// Shuffle candidates not yet given a cell, in random order; blocks leave this list as they are
	/// placed or handed back.
	/// </summary>
	protected List<Block> _targetBlocks = new List<Block>();
	/// <summary>
	/// Free cells to fill, in row-major scan order; on entering NormalBlockInstall it holds exactly
	/// as many cells as _targetBlocks holds blocks.
	/// </summary>
	protected List<Point> _blockPosLIST = new List<Point>();
	/// <summary>
	/// The three planted blocks; only filled here and cleared with the other lists.
	/// </summary>
	protected List<Block> _3matchBlocks = new List<Block>();
	/// <summary>
	/// Blocks that already have their final cell (the planted three, then the refilled ones);
	/// ToLocal flies these back.
	/// </summary>
	protected List<Block> _completeBlocks = new List<Block>();
	/// <summary>
	/// Six layout families, filled once in Awake.
	/// </summary>
	protected List<PositionGroup> _posGroup = new List<PositionGroup>();

    /// <summary>
    /// When true, OnEnter skips the match search and shuffles at once; OnLeave resets it.
    /// </summary>
    public bool FindPass { get; set; }
    /// <summary>
    /// Chooses the relocation message for the next StartProduction, which then clears it.
    /// </summary>
    public bool IsItemReloc { get; set; }

	/// <summary>
	/// Localization keys for the banner: one for the no-move case, one for item relocation.
	/// </summary>
	public int _productionNoPosMsgID = 10560;
    public int _productionItemRelocMsgID = 12203;
	public string _productionPrefabPath = "05. Prefabs/07. Object/Production/Production_BlockRelocation";

	void Awake()
	{
		// 블럭이 이동 가능한 위치 목록을 설정.
		// 3개의 블럭으로 매칭매칭 가능한 위치.
		_posGroup.Add(new PositionGroup());
		_posGroup.Add(new PositionGroup());
		_posGroup.Add(new PositionGroup());
		_posGroup.Add(new PositionGroup());
		_posGroup.Add(new PositionGroup());
		_posGroup.Add(new PositionGroup());
		// Horizontal
		_posGroup[0]._posData.Add(new PositionData());
		// Example: for this entry at cell (4,2), the blocks go to (3,2), (5,2) and (6,2), and
		// (4,2) must also be a free slot.
		_posGroup[0]._posData[0]._pos.Add(new Point(-1, 0));
		_posGroup[0]._posData[0]._pos.Add(new Point(+1, 0));
		_posGroup[0]._posData[0]._pos.Add(new Point(+2, 0));
		_posGroup[0]._posData[0]._pos.Add(new Point(0, 0));
		_posGroup[0]._posData.Add(new PositionData());
		_posGroup[0]._posData[1]._pos.Add(new Point(0, +1));
		_posGroup[0]._posData[1]._pos.Add(new Point(+1, 0));
		_posGroup[0]._posData[1]._pos.Add(new Point(+2, 0));
		_posGroup[0]._posData[1]._pos.Add(new Point(0, 0));
		_posGroup[0]._posData.Add(new PositionData());
		_posGroup[0]._posData[2]._pos.Add(new Point(0, -1));
		_posGroup[0]._posData[2]._pos.Add(new Point(+1, 0));
		_posGroup[0]._posData[2]._pos.Add(new Point(+2, 0));
		_posGroup[0]._posData[2]._pos.Add(new Point(0, 0));
		// Penetration
		_posGroup[1]._posData.Add(new PositionData());
		_posGroup[1]._posData[0]._pos.Add(new Point(0 , 0));
		_posGroup[1]._posData[0]._pos.Add(new Point(+1, +1));
		_posGroup[1]._posData[0]._pos.Add(new Point(+2, 0));
		_posGroup[1]._posData[0]._pos.Add(new Point(+1, 0));
		_posGroup[1]._posData.Add(new PositionData());
		_posGroup[1]._posData[1]._pos.Add(new Point(0 , 0));
		_posGroup[1]._posData[1]._pos.Add(new Point(+1, -1));
		_posGroup[1]._posData[1]._pos.Add(new Point(+2, 0));
		_posGroup[1]._posData[1]._pos.Add(new Point(+1, 0));
		// SplitHorizontal
		_posGroup[2]._posData.Add(new PositionData());
		_posGroup[2]._posData[0]._pos.Add(new Point(0, 0));
		_posGroup[2]._posData[0]._pos.Add(new Point(+1, 0));
		_posGroup[2]._posData[0]._pos.Add(new Point(+3, 0));
		_posGroup[2]._posData[0]._pos.Add(new Point(+2, 0));
		_posGroup[2]._posData.Add(new PositionData());
		_posGroup[2]._posData[1]._pos.Add(new Point(0, 0));
		_posGroup[2]._posData[1]._pos.Add(new Point(+1, 0));
		_posGroup[2]._posData[1]._pos.Add(new Point(+2, +1));
		_posGroup[2]._posData[1]._pos.Add(new Point(+2, 0));
		_posGroup[2]._posData.Add(new PositionData());
		_posGroup[2]._posData[2]._pos.Add(new Point(0, 0));
		_posGroup[2]._posData[2]._pos.Add(new Point(+1, 0));
		_posGroup[2]._posData[2]._pos.Add(new Point(+2, -1));
		_posGroup[2]._posData[2]._pos.Add(new Point(+2, 0));
		// Vertical
		_posGroup[3]._posData.Add(new PositionData());
		_posGroup[3]._posData[0]._pos.Add(new Point(-1, 0));
		_posGroup[3]._posData[0]._pos.Add(new Point(0, +1));
		_posGroup[3]._posData[0]._pos.Add(new Point(0, +2));
		_posGroup[3]._posData[0]._pos.Add(new Point(0, 0));
		_posGroup[3]._posData.Add(new PositionData());
		_posGroup[3]._posData[1]._pos.Add(new Point(+1, 0));
		_posGroup[3]._posData[1]._pos.Add(new Point(0, +1));
		_posGroup[3]._posData[1]._pos.Add(new Point(0, +2));
		_posGroup[3]._posData[1]._pos.Add(new Point(0, 0));
		_posGroup[3]._posData.Add(new PositionData());
		_posGroup[3]._posData[2]._pos.Add(new Point(0, -1));
		_posGroup[3]._posData[2]._pos.Add(new Point(0, +1));
		_posGroup[3]._posData[2]._pos.Add(new Point(0, +2));
		_posGroup[3]._posData[2]._pos.Add(new Point(0, 0));
		// Dislodged
		_posGroup[4]._posData.Add(new PositionData());
		_posGroup[4]._posData[0]._pos.Add(new Point(0 , 0));
		_posGroup[4]._posData[0]._pos.Add(new Point(+1, +1));
		_posGroup[4]._posData[0]._pos.Add(new Point(0 , +2));
		_posGroup[4]._posData[0]._pos.Add(new Point(0, +1));
		_posGroup[4]._posData.Add(new PositionData());
		_posGroup[4]._posData[1]._pos.Add(new Point(0 , 0));
		_posGroup[4]._posData[1]._pos.Add(new Point(-1, +1));
		_posGroup[4]._posData[1]._pos.Add(new Point(0 , +2));
		_posGroup[4]._posData[1]._pos.Add(new Point(0, +1));
		// SplitVertical
		_posGroup[5]._posData.Add(new PositionData());
		_posGroup[5]._posData[0]._pos.Add(new Point(0,  0));
		_posGroup[5]._posData[0]._pos.Add(new Point(0 , +1));
		_posGroup[5]._posData[0]._pos.Add(new Point(0 , +3));
		_posGroup[5]._posData[0]._pos.Add(new Point(0, +2));
		_posGroup[5]._posData.Add(new PositionData());
		_posGroup[5]._posData[1]._pos.Add(new Point(0,  0));
		_posGroup[5]._posData[1]._pos.Add(new Point(0 , +1));
		_posGroup[5]._posData[1]._pos.Add(new Point(-1, +2));
		_posGroup[5]._posData[1]._pos.Add(new Point(0, +2));
		_posGroup[5]._posData.Add(new PositionData());
		_posGroup[5]._posData[2]._pos.Add(new Point(0 , 0));
		_posGroup[5]._posData[2]._pos.Add(new Point(0 , +1));
		_posGroup[5]._posData[2]._pos.Add(new Point(+1, +2));
		_posGroup[5]._posData[2]._pos.Add(new Point(0, +2));
	}

    /// <summary>
    /// The phase is reset to None before branching, so a phase left over from an earlier run cannot
    /// start; the search result arrives later through CallBack.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

		if( null == _blockMgr )
		{
        	_blockMgr = InstanceAvatar.Get<BlockManager>();
		}

		CurrStep = eSuffleStep.None;

        if (!FindPass)
        {
            InstanceAvatar.Get<FindBlockMatchPassible>().Find(CallBack);
        }
        else
        {
            CurrStep = eSuffleStep.CollectBlock;
            StartProduction();
        }
    }
    
    /// <summary>
    /// Each coroutine case sets the step back to None before starting, so that phase starts only
    /// once and waits for its coroutine or callbacks to set the next step.
    /// </summary>
    public override void OnUpdate()
	{
		switch( _step )
		{
			case eSuffleStep.None:
					break;
			case eSuffleStep.CollectBlock:
					CurrStep = eSuffleStep.None;
					SetCoroutine( CollectBlockAnd3MatchTry );
					break;
			case eSuffleStep.ToCenter:
					CurrStep = eSuffleStep.None;
					SetCoroutine( ToCenter );
					break;
			case eSuffleStep.NormalBlockInstall:
					CurrStep = eSuffleStep.None;
					SetCoroutine( NormalBlockInstall );
					break;
			case eSuffleStep.ToLocal:
					CurrStep = eSuffleStep.None;
					SetCoroutine( ToLocal );
					break;
			case eSuffleStep.Fail:
					Fail();
					break;
			case eSuffleStep.Complete:
					Complete();
					break;
		}
	}
	
	/// <summary>
	/// Clears per-run state; _posGroup is kept because it is the fixed table built in Awake.
	/// </summary>
	public override void OnLeave()
	{
        FindPass = false;
		_blockMgr = null;
		_targetBlocks.Clear();
		_3matchBlocks.Clear();
		_blockPosLIST.Clear();
		_completeBlocks.Clear();
		base.OnLeave();
	}
    
    protected void SetCoroutine( Coroutine func )
    {
        this.StartCoroutine(func.Invoke());
    }

    /// <summary>
    /// Result of FindBlockMatchPassible.Find: a found match returns to user input; otherwise the
    /// lists are emptied so collection starts fresh, and the shuffle begins with its banner.
    /// </summary>
    protected void CallBack(bool isFind)
    {
        if (isFind)
        {
            InstanceAvatar.Get<StageManager>().NextStepName = "USER_INPUT";
        }
        else
        {
            _targetBlocks.Clear();
            _3matchBlocks.Clear();
            _blockPosLIST.Clear();
            _completeBlocks.Clear();
            CurrStep = eSuffleStep.CollectBlock;
            StartProduction();
        }
    }
    
    /// <summary>
    /// Collects every movable block, then tries to plant one three-block layout; success leads to
    /// ToCenter, while no fitting layout or no type with three blocks leads to Fail.
    /// </summary>
    protected IEnumerator CollectBlockAnd3MatchTry()
	{
        Dictionary<int, List<Block>> blockTypeLIST = new Dictionary<int, List<Block>>();
		for( int posY=0; posY < _blockMgr._heightCount; posY++ )
		{
			for( int posX=0; posX < _blockMgr._widthCount; posX++ )
			{
                StageSlotManager slotMgr = InstanceAvatar.Get<StageSlotManager>();
                // Cells without a pad are not part of the board and are skipped.
                if( null == slotMgr.GetPad(posX, posY) )
                {
                    continue;
                }

                Block block = _blockMgr.GetBlock(posX, posY, 1);
				
				// 이동불가 블록은 셔플대상에서 제외.
				if( null == block ||
					false == block.hasAttribute(Block.eAttribute.Match) )
				{
					continue;
				}

				// Covered and captured blocks stay where they are, and their cells never become
				// slots.
				if( true == block.hasAttribute(Block.eAttribute.Coverd) )
				{
					continue;
				}

				if( true == block.hasAttribute(Block.eAttribute.Capture) )
				{
					continue;
				}
				 
				// Inserting at a random index from 0 to Count shuffles the list as it grows; with
				// 2 blocks already collected, the third lands at index 0, 1 or 2.
				int index = UnityEngine.Random.Range(0, _targetBlocks.Count+1);
				_targetBlocks.Insert(index, block);
			
				Point pos = new Point( posX, posY );
				// 좌표 컨테이너에 좌표를 저장.
				_blockPosLIST.Add( pos );

                // 3매치 블록.
                if (2005 != block.Index)
                {
                    // Blocks with index 2005 are still shuffled but are never chosen for the
                    // planted match; all other blocks are grouped by BlockType.
                    if (false == blockTypeLIST.ContainsKey(block.BlockType))
                    {
                        blockTypeLIST.Add(block.BlockType, new List<Block>());
                    }

                    blockTypeLIST[block.BlockType].Add(block);
                }
			}
		}
	
		// 일정시간 동안 블록을 모은 후 셔플후 블록을 배치.
		yield return 0;
	
		// 이동가능 블록을 뺏으므로 이동 가능한 공간이 생길 수가 없음.
		int failCount = 0;
		// The list is either empty or holds exactly three points.
		List<Point> matchPos = Find3ContinueSlot();
		if( 3 <= matchPos.Count )
		{
            List<int> blockTypeToMatch = new List<int>();
            // Only a type with at least three blocks can fill all three slots.
            foreach (int blockType in blockTypeLIST.Keys)
            {
                if (3 <= blockTypeLIST[blockType].Count)
                {
                    blockTypeToMatch.Add(blockType);
                }
            }

            if (0 < blockTypeToMatch.Count)
            {
                // 타겟블록들 NULL.
                foreach (Block block in _targetBlocks)
                {
                    // Every collected block is lifted off the board first, so the refill can put
                    // any block in any slot.
                    _blockMgr.SetBlock(block.X, block.Y, null, block.Layer, true);
                }

                // match 블록을 설치.
                int rand = UnityEngine.Random.Range(0, blockTypeToMatch.Count);
                int blockType = blockTypeToMatch[rand];
                // The first three blocks of the chosen type take the slots. Their cells leave
                // _blockPosLIST, and the blocks move from _targetBlocks to _completeBlocks, which
                // keeps the cell and block counts equal.
                for (int j = 0; j < 3; j++)
                {
                    List<Block> blockLIST = blockTypeLIST[blockType];
                    Block block = blockLIST[j];
                    _3matchBlocks.Add(block);

                    // X and Y are updated so that ToLocal later flies the block to its new cell.
                    block.X = matchPos[j].x;
                    block.Y = matchPos[j].y;
                    _blockMgr.SetBlock(block.X, block.Y, block, block.Layer, false);
                    if (true == _blockPosLIST.Contains(matchPos[j]))
                    {
                        _blockPosLIST.Remove(matchPos[j]);
                    }

                    _targetBlocks.Remove(block);
                    _completeBlocks.Add(block);
                }
            }
            else
            {
                failCount++;
            }
		}
		else
		{
			failCount++;
		}
	
		// failCount is only ever 0 or 1.
		if( 0 != failCount )
		{
			CurrStep = eSuffleStep.Fail;
		}
		else
		{
			CurrStep = eSuffleStep.ToCenter;
            InstanceAvatar.Get<SoundManager>().PlayEffectSound("RePosition", 1f);
        }
	
		yield return 0;
	}
	
	/// <summary>
	/// Walks candidate cells in shuffled block order. For each cell it visits all six families and
	/// every entry in them, each loop starting one past a random index, and it returns the first
	/// entry whose four cells are all free slots. With rand 4, the families are visited in the
	/// order 5, 0, 1, 2, 3, 4.
	/// </summary>
	protected List<Point> Find3ContinueSlot()
	{
		List<Point> retList = new List<Point>();
		Point findPos = new Point(0, 0);
		foreach( Block block in _targetBlocks )
		{
			findPos.x = block.X;
			findPos.y = block.Y;
			if( false == _blockPosLIST.Contains(findPos) )
			{
				continue;
			}
			
			int group_count = _posGroup.Count;
			int rand = UnityEngine.Random.Range(0, group_count);
			for( int group=0; group < group_count; group++ )
			{
				rand++;
				rand %= group_count;
				int dataCount = _posGroup[rand]._posData.Count;
				int suffleRand = UnityEngine.Random.Range(0, dataCount);
				for( int data=0; data < dataCount; data++ )
				{
					suffleRand++;
					suffleRand %= dataCount;
					// The fourth offset is checked first; only the first three are returned.
					Point posEnd = findPos + _posGroup[rand]._posData[suffleRand]._pos[3];
					if( false == _blockPosLIST.Contains(posEnd) )
					{
						continue;
					}
					
					Point posA = findPos + _posGroup[rand]._posData[suffleRand]._pos[0];
					if( true != _blockPosLIST.Contains(posA) )
					{
						continue;
					}
						
					Point posB = findPos + _posGroup[rand]._posData[suffleRand]._pos[1];
					if( true != _blockPosLIST.Contains(posB) )
					{
						continue;
					}
					
					Point posC = findPos + _posGroup[rand]._posData[suffleRand]._pos[2];
					if( true != _blockPosLIST.Contains(posC) )
					{
						continue;
					}
					
					retList.Add( posA );
					retList.Add( posB );
					retList.Add( posC );
					
					// The list is empty before the three adds, so this returns on the first
					// fitting entry.
					if( 3 <= retList.Count )
					{
						return retList;
					}
				
				}
			}
		}
		
		// No layout fits at any candidate cell, so the list is empty.
		return retList;
	}
	
	/// <summary>
	/// Fills each remaining slot in scan order with the first target block that neither has two
	/// same-type neighbours among the earlier cells nor completes a match pattern. If no block
	/// qualifies, the first block goes back to the block manager and a new block takes the slot.
	/// Each slot removes exactly one target block, so the list is never empty when the fallback
	/// reads index 0 and ends empty.
	/// </summary>
	protected IEnumerator NormalBlockInstall()
	{
		// 캡처가 가능한 블록을 설치.
		yield return 0;
		Point[] ranges = { new Point( -1, 0 ), new Point( 0, -1 ), new Point( +1, 0 ), new Point( 0, +1 ) };
		foreach( Point pos in _blockPosLIST )
		{
			bool foundType = false;
			int tryTypeCount = _targetBlocks.Count;
			for( int i=0; i < tryTypeCount; i++ )
			{
				Block block = _targetBlocks[i];
				int arroundBlockCount = FindArroundType( pos.x, pos.y, block.BlockType );
				if( 2 <= arroundBlockCount )
				{
					continue;
				}
			
				if( true == IsHasMatch( pos.x, pos.y, block.BlockType ) )
				{
					continue;
				}
				
				_blockMgr.SetBlock( pos.x, pos.y, block, block.Layer, false );
				_completeBlocks.Add( block );
				// Removing at i is followed by break, so the loop never reads a shifted index.
				_targetBlocks.RemoveAt(i);
				foundType = true;
				break;
			}
				
			if( false == foundType )
			{
				Block block = _targetBlocks[0];
				_targetBlocks.RemoveAt(0);
				_blockMgr.AddBlockObject(block);
                string[] createIndexes = _blockMgr.CreateNewEmptyBlockIndexes;
				int tryIndexCount = createIndexes.Length;
				int indexRand = UnityEngine.Random.Range( 0, tryIndexCount );
				// The creation indexes are tried from a random start; for example, with 4 indexes
				// and a start of 2 the order is 2, 3, 0, 1. If every index would make a match, the
				// slot stays empty.
				for( int i=0; i < tryIndexCount; i++ )
				{
					string createIndex = createIndexes[indexRand];
					indexRand++;
					indexRand %= tryIndexCount;
					
					// 새 블록 생성.
					int createBlockIndex = int.Parse(Block.GetLastBlock(createIndex));
					BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(createBlockIndex);
					// Types of 0 or less skip the match test.
					if( 0 < blockInfo._type && true == IsHasMatch( pos.x, pos.y, blockInfo._type ) )
					{
						continue;
					}
					
					// 생성.
					block = _blockMgr.CreateBlock( pos.x, pos.y, createIndex, true ) as Block;
					// The new block starts at the board center like the others, so ToLocal flies
					// it in with them.
					block.transform.localPosition = BlockManager.GetLocalPosition(3, 3) + new Vector3(_blockMgr._blockSize/2, _blockMgr._blockSize/2, 0);
					_completeBlocks.Add( block );
					break;
				}
			}
		}
	
		CurrStep = eSuffleStep.ToLocal;
		yield return 0;
	}

	/// <summary>
	/// The counter covers _targetBlocks and _completeBlocks, which all send callbacks: the block
	/// install starts once every block has arrived.
	/// </summary>
	protected IEnumerator ToCenter()
	{
		_moveBlockCount = _targetBlocks.Count + _completeBlocks.Count;
		
		// Center of cell (3,3): its local position offset by half a block on x and y, for example
		// by 40 and 40 with a block size of 80.
		Vector3 centerPos = BlockManager.GetLocalPosition(3, 3) + new Vector3(_blockMgr._blockSize/2, _blockMgr._blockSize/2, 0);
		foreach( Block block in _targetBlocks )
		{	
			InstanceAvatar.Get<BlockMoveManager>().Move( block, centerPos, gameObject, "MoveCenterComplete", 1 );
		}
	
		foreach( Block block in _completeBlocks )
		{
			InstanceAvatar.Get<BlockMoveManager>().Move( block, centerPos, gameObject, "MoveCenterComplete", 1 );
		}
	
		yield return 0;
	}
	 
	/// <summary>
	/// Called by name from BlockMoveManager once per moved block; only the last call clears event
	/// state and moves on to NormalBlockInstall.
	/// </summary>
	protected void MoveCenterComplete()
	{
		_moveBlockCount--;
		if( 0 < _moveBlockCount )
		{
			return;
		}
	
		foreach( Block block in _targetBlocks )
		{
			Singleton<EventBlocks>.Instance.RemoveEventBlock(block);
			block.ClearState();
		}
	
		foreach( Block block in _completeBlocks )
		{
			Singleton<EventBlocks>.Instance.RemoveEventBlock(block);
			block.ClearState();
		}
		CurrStep = eSuffleStep.NormalBlockInstall;
    }

	/// <summary>
	/// Only _completeBlocks fly back; by now _targetBlocks is empty.
	/// </summary>
	protected IEnumerator ToLocal()
	{
		_moveBlockCount = _completeBlocks.Count;
		foreach( Block block in _completeBlocks )
		{
			InstanceAvatar.Get<BlockMoveManager>().Move( block, BlockManager.GetLocalPosition(block.X, block.Y), gameObject, "MoveLocalComplete", 1 );
		}
		
		yield return 0;
	}
	 
	/// <summary>
	/// The last callback clears event state and moves to Complete.
	/// </summary>
	protected void MoveLocalComplete()
	{
		_moveBlockCount--;
		if( 0 < _moveBlockCount )
		{
			return;
		}

		foreach( Block block in _completeBlocks )
		{
			Singleton<EventBlocks>.Instance.RemoveEventBlock(block);
			block.ClearState();
		}

		CurrStep = eSuffleStep.Complete;
	}

	protected void Fail()
	{
		InstanceAvatar.Get<StageManager>().NextStepName = "STAGE_MISSION_FAIL";
	}
	
	/// <summary>
	/// Runs the same search as OnEnter; CallBack then either returns to user input or shuffles
	/// again.
	/// </summary>
	protected void Complete()
	{
        InstanceAvatar.Get<FindBlockMatchPassible>().Find(CallBack);
	}
	
	/// <summary>
	/// Counts blocks of the type at offsets (-1,0), (0,-1) and (-1,-1), which are cells earlier in
	/// scan order and already filled. Counting stops at the first neighbour that is not a slot, and
	/// types of 0 or less return 0. For example, matches at both (-1,0) and (0,-1) give 2, and
	/// NormalBlockInstall rejects the block.
	/// </summary>
	protected int FindArroundType( int x, int y, int blockType )
	{
		Point[] ranges = {	new Point(-1,  0),
							new Point( 0, -1),
							new Point(-1, -1) };
		int retType = 0;
		if( 0 < blockType )
		{
			foreach( Point range in ranges )
			{
				if( false == _blockPosLIST.Contains(new Point(x+range.x, y+range.y)) )
				{
					break;
				}
				
				Block block = _blockMgr.GetBlock( x+range.x, y+range.y, 1 );
				if( null != block && block.BlockType == blockType )
				{
					retType++;
				}
			}
		}
		
		return retType;
	}
	
	/// <summary>
	/// True if the type at (x, y) would have two same-type blocks in any of ten offset patterns:
	/// two lines on each side, the centered horizontal and vertical pairs, and four L-shaped
	/// triples in which any two of three count.
	/// </summary>
	protected bool IsHasMatch( int x, int y, int blockType )
	{
		// Horizontal
       	if( 2 <= getMatchCount( x, y, blockType, new Point[]{new Point(-1,  0), new Point(-2,  0)} ) )
		{
			return true;
		}
		if( 2 <= getMatchCount( x, y, blockType, new Point[]{new Point(+1,  0), new Point(+2,  0)} ) )
		{
			return true;
		}
		
		// Vertical
       	if( 2 <= getMatchCount( x, y, blockType, new Point[]{new Point( 0, -1), new Point( 0, -2)} ) )
		{
			return true;
		}
		if( 2 <= getMatchCount( x, y, blockType, new Point[]{new Point( 0, +1), new Point( 0, +2)} ) )
		{
			return true;
		}
		
		// Horizontal Center
		if( 2 <= getMatchCount( x, y, blockType, new Point[]{new Point(-1,  0), new Point(+1,  0)} ) )
		{
			return true;
		}
		
		// Vertical Center
		if( 2 <= getMatchCount( x, y, blockType, new Point[]{new Point( 0, -1), new Point( 0, +1)} ) )
		{
			return true;
		}
		
		// L MATCH
		// _|
		if( 2 <= getMatchCount( x, y, blockType, new Point[]{new Point(-1,  0), new Point(-1, -1), new Point(0, -1)} ) )
		{
			return true;
		}
		// -|
       	if( 2 <= getMatchCount( x, y, blockType, new Point[]{new Point(-1,  0), new Point(-1, +1), new Point(0, +1)} ) )
		{
			return true;
		}
		// |-
		if( 2 <= getMatchCount( x, y, blockType, new Point[]{new Point(+1,  0), new Point(+1, -1), new Point(0, -1)} ) )
		{
			return true;
		}
		// |_
       	if( 2 <= getMatchCount( x, y, blockType, new Point[]{new Point(+1,  0), new Point(+1, +1), new Point(0, +1)} ) )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Counts type matches along the offsets in order and stops at the first empty cell or at a
	/// block without the Match attribute; a block of another type does not stop the count. For
	/// example, (-1,0) and (-2,0) with a match at x-1 and an empty x-2 give 1.
	/// </summary>
	protected int getMatchCount( int x, int y, int blockType, Point[] ranges )
	{
		int retMatched = 0;
		for( int i=0; i < ranges.Length; i++ )
		{	
			Block findBlock = _blockMgr.GetBlock( x+ranges[i].x, y+ranges[i].y, 1 );
			if( null == findBlock || true != findBlock.hasAttribute(Block.eAttribute.Match) )
			{
				break;
			}
			
			if( findBlock.BlockType == blockType )
			{
				retMatched++;
			}
		}
		
		return retMatched;
	}

	/// <summary>
	/// Loads the banner prefab, parents it under ProductionPosition, and hands it to
	/// DestroyManager.AddObject when its TimeDelay finishes. It then picks the message key and
	/// clears IsItemReloc so the relocation message is shown only once.
	/// </summary>
	protected void StartProduction()
	{
		GameObject obj = Singleton<ResourceLoader>.Instance.GetPrefab(_productionPrefabPath); 
		Help.SetParent(obj.transform, InstanceAvatar.Get<ProductionPosition>().transform, Help.eSetAttachType.RESTORE);
			
		TimeDelay delay = obj.GetComponent<TimeDelay>();
		EventDelegate foo = new EventDelegate(MonoSingleton<DestroyManager>.Instance, "AddObject");
		foo.parameters[0].obj = obj;
		delay.OnFinished = foo;
		
		SlLocalize text = obj.GetComponentInChildren<SlLocalize>();
        text.key = ( true == IsItemReloc ? _productionItemRelocMsgID : _productionNoPosMsgID );
        IsItemReloc = false;
    }
}

/*
 * Drops blocks into empty cells and refills the board from its top row in two passes: MoveDown
 * moves blocks straight down only, then Slide also lets them step diagonally. Each pass repeats
 * FindMove rounds until nothing moves, recording each block's path in its BlockMove.PosLIST, and
 * then hands blocks that travelled to BlockMoveManager for animation. OnUpdate first fires any
 * queued instant bombs and restarts at MoveDown, waits while EventCountManager holds a lock, and
 * names _nextStepNameNoEvent once both passes are done. Rounds share state through BlockManager's
 * grid and each block's Moved flag, which MoveReset clears before every scan.
 */
using KSUtil;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StepBlockMoveFindBlock : TurnStep
{
    protected enum eStep
    { 
        MoveDown,
        Slide,
        Complete,
    }

    public string _nextStepName = "BLOCK_CREATE_NEWBLOCK";

    public string _nextStepNameNoEvent = "BLOCK_MOVE_RESULT";

    protected bool _isComplete = false; // 코루틴 처리중 완료했는지에 대한 체크
    protected bool _isCoroutine = false; // 코루틴 처리중인지에 대한 체크
    protected bool _hasEvented = false;
    protected eStep _step;

    protected StageManager _stageMgr;
    protected BlockMoveManager _blockMoveMgr;
    protected BlockManager _blockMgr;

    /// <summary>
    /// Columns whose top row has a pad, in random order; only these columns spawn new blocks.
    /// </summary>
    protected List<int> _enableCreateX = new List<int>();
    /// <summary>
    /// Newly created blocks carried between FindMove rounds so they keep falling; an entry is
    /// removed once it moves in the grid scan or settles.
    /// </summary>
    protected List<Block> _activeBlocks = new List<Block>();
    /// <summary>
    /// Blocks moved during the current FindMove round; cleared at the end of that round.
    /// </summary>
    protected List<Block> _movedBlocks = new List<Block>();
    protected List<Block> _moveListBlocks = new List<Block>();
    /// <summary>
    /// Blocks that settled or cannot move; Move sends those with a path to BlockMoveManager, then
    /// clears the list.
    /// </summary>
    protected List<Block> _completeBlocks = new List<Block>();

    protected bool _findComplete = false;

    /// <summary>
    /// Spawn row passed to CreateNewEmptyBlock. It starts at 8 each pass and rises by one per
    /// productive round, so each round's new blocks get a larger y than the last.
    /// </summary>
    protected int _createY = 8;

    protected DateTime _dt;

    
    public override void OnUpdate()
    {
        // Queued instant bombs are removed from the queue before they are triggered, and the
        // movement pass restarts at MoveDown on the next frame.
        Block[] instanceBombList = EventCountManager.Instance.GetInstanceBombList();
        if (0 < instanceBombList.Length)
        {
            EventCountManager.Instance.ClearInstanceBomb();

            foreach(Block bombBlock in instanceBombList)
            {
                bombBlock.ClearState();

                // Blocks with index 2005 take the Bomb_Rainbow path fed with a random block type;
                // all other bombs call Bomb_Base.Bomb.
                if (bombBlock.Index == 2005)
                {
                    Bomb_Rainbow effect = bombBlock.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Rainbow;
                    
                    // Creat Potion Random
                    string color = InstanceAvatar.Get<BlockManager>().GetCreateRandomBlock();
                    // The random color's last block is parsed as a block index; a non-numeric
                    // value would make int.Parse throw.
                    int index = int.Parse(Block.GetLastBlock(color));
                    BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(index);
                    
                    if (blockInfo != null)
                    {
                        effect.OnBomb(blockInfo._index, blockInfo._type, Vector3.zero);
                    }
                    continue;
                }

                Bomb_Base baseEffect = bombBlock.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Base;
                baseEffect.Bomb();

            }

            _step = eStep.MoveDown;
            return;
        }

        // While EventCountManager reports a lock, the movement step is skipped and retried on the
        // next frame.
        if (EventCountManager.Instance.hasLock()) // 충전이 완료되지 않았으면 처리하지 않는다.
            return;

        Step();
    }

    /// <summary>
    /// Logs the current step with the milliseconds since the previous call, then restarts the
    /// timer.
    /// </summary>
    protected void LogDT() {
        Debug.LogWarning(string.Format("{0}:{1}", _step, (DateTime.Now - _dt).TotalMilliseconds));
        _dt = DateTime.Now;
    }

    protected void Step() {
        switch (_step) {
            case eStep.MoveDown:
            {
                Move(false);
            } break;
            case eStep.Slide:
            {
                Move(true);
            } break;
            case eStep.Complete:
            {
                // Reaching Complete writes the next step name on every frame until the state
                // machine leaves this step.
                InstanceAvatar.Get<StageManager>().NextStepName = _nextStepNameNoEvent;
            } break;
        }
    }

    public override void OnEnter() {
        base.OnEnter();
        _dt = DateTime.Now;

        _isComplete = false;
        _isCoroutine = false;
        _hasEvented = false;

        _step = eStep.MoveDown;
        _activeBlocks.Clear();
        _movedBlocks.Clear();

        if(_stageMgr == null) {
            _stageMgr = InstanceAvatar.Get<StageManager>();
        }

        if(_blockMgr == null) {
            _blockMgr = InstanceAvatar.Get<BlockManager>();
        }

        if(_blockMoveMgr == null)
        {
            _blockMoveMgr = InstanceAvatar.Get<BlockMoveManager>();
        }

        // The shuffled column order is computed once per entry and reused by every CreateNewBlock
        // call.
        FindEnableCreatePos();
    }

    protected void MoveReset()
    {
        for(int y = 0; y<_blockMgr._heightCount; y++) {
            for(int x = 0; x < _blockMgr._widthCount; x++) {
                Block block = _blockMgr.GetBlock(x, y, Static._targetLayer);
                if(block != null) {
                    block.Moved = false;
                }
            }
        }
    }

    protected void FindEnableCreatePos()
    {
        _enableCreateX.Clear();

        for(int x = 0; x < InstanceAvatar.Get<BlockManager>()._widthCount; x++)
        {
            if(InstanceAvatar.Get<StageManager>().PadMgr.GetPad(x, (InstanceAvatar.Get<BlockManager>()._heightCount - 1)) != null)
            {
                // Inserting each column at a random index from 0 to Count shuffles the list as it
                // is built; e.g. inserting 2 at index 0 into [1,0] gives [2,1,0].
                _enableCreateX.Insert(UnityEngine.Random.Range(0, (_enableCreateX.Count + 1)), x);
            }
        }
    }

    public override void OnLeave() {
        _enableCreateX.Clear();
        base.OnLeave();
    }

    protected void Move(bool slide) {
        // Rounds run until none moves a block, so by the loop below every PosLIST already holds
        // its full path.
        Corutine(slide);

        foreach(Block block in _completeBlocks)
        {
            BlockMove blockMove = block.GetComponent<BlockMove>();
            // A single entry is only the start position; more than one means the block actually
            // travelled.
            if (1 < blockMove.PosLIST.Count)
            {
                _hasEvented = true;

                // 블럭무브컴포넌트에서 자신의 함수를 정의한 경우에는 무브매니저에서 실행하지않는다.
                if (string.IsNullOrEmpty(blockMove.FunctionName)) {
                    // Runs only when FunctionName is empty; a block whose BlockMove names its own
                    // function is not sent to BlockMoveManager here.
                    _blockMoveMgr.Move(block, blockMove.PosLIST, block.gameObject, "MoveEnd");
                }
            }
        }
        _completeBlocks.Clear();

        _activeBlocks.Clear();
        _movedBlocks.Clear();

        _isComplete = false;
        _isCoroutine = false;

        // MoveDown advances to Slide and Slide to Complete; the OnUpdate call below runs the next
        // pass within the same frame.
        switch (_step) {
        case eStep.MoveDown:
            _step = eStep.Slide;
            break;
        case eStep.Slide:
            _step = eStep.Complete;
            break;
        }

        // 다음 스텝을 즉시 확인 및 실행한다
        OnUpdate();
    }

    protected void Corutine(bool slide) {
        _createY = 8;

        _completeBlocks.Clear();
        // Each round that moved or created something raises _createY; the first round with no
        // change ends the pass.
        while (FindMove(slide)) {
            _createY++;
        }

        _isComplete = true;
    }

    protected bool FindMove(bool slide) {
        // Clearing Moved lets every block move at most one cell per round.
        MoveReset();

        int cnt = 0;
        for(int y = 0; y < _blockMgr._heightCount; y++) {
            for(int x = 0; x < _blockMgr._widthCount; x++) {
                Block block = _blockMgr.GetBlock(x, y, Static._targetLayer);
                if(block == null) {
                    // For an empty cell the scan takes the block above it instead, so gaps are
                    // filled from above.
                    block = _blockMgr.GetBlock(x, (y + 1), Static._targetLayer);
                }
                if(block != null && !block.Moved) {
                    int tempX = block.X;
                    int tempY = (block.Y);
                    // After a block drops, the walk continues with the block directly above its
                    // old cell, so a whole column shifts down one row per round.
                    while (block != null && MoveBlock(block, slide)) {
                        cnt++;
                        tempY ++;
                        block = _blockMgr.GetBlock(tempX, tempY, 1);
                    }
                }
            }
        }

        // Blocks already moved by the grid scan leave _activeBlocks so they are not moved twice
        // this round.
        foreach(Block block in _movedBlocks) {
            if(_activeBlocks.Contains(block)) {
                _activeBlocks.Remove(block);
            }
        }

        // 위칸에서 낙하되어 움직인 블럭 처리
        for(int i = 0; i < _activeBlocks.Count; i++) {
            Block block = _activeBlocks[i];
            int tempX = block.X;
            int tempY = (block.Y);
            while(block != null && MoveBlock(block, slide)) {
                cnt++;
                tempY++;
                block = _blockMgr.GetBlock(tempX, tempY, 1);
            }
        }

        // Settled blocks leave _activeBlocks so later rounds stop retrying them.
        foreach(Block block in _completeBlocks) {
            if(_activeBlocks.Contains(block)) {
                _activeBlocks.Remove(block);
            }
        }

        if(CreateNewBlock()) {
            cnt++;
        }

        _movedBlocks.Clear();

        // cnt counts single-cell moves, plus one if any block was created; zero means the board is
        // settled.
        if(cnt == 0) {
            return false;
        }
        return true;
    }

    protected bool MoveBlock(Block block, bool slide) {
        if(block == null || block.Moved) {
            return false;
        }

        // Event blocks and blocks without the Move attribute are fixed: they are marked Moved and
        // listed as complete.
        if(block.isEvent() || block.hasAttribute(Block.eAttribute.Move) == false) {
            block.Moved = true;
            _completeBlocks.Add(block);
            return false;
        }

        int tempX = block.X;
        int tempY = (block.Y - 1);

        // Straight down is tried first; the diagonal cells, right then left, are tried only in the
        // Slide pass.
        if(CheckAndMove(tempX, tempY, block)) {
            return true;
        }

        if(slide) {
            tempX = (block.X + 1);
            if(CheckAndMove(tempX, tempY, block)) {
                return true;
            }

            tempX = (block.X - 1);
            if(CheckAndMove(tempX, tempY, block)) {
                return true;
            }
        }

        // The guard keeps a block that fails in several rounds listed only once.
        if(!_completeBlocks.Contains(block)) {
            _completeBlocks.Add(block);
        }
        block.Moved = true;
        return false;
    }

    protected bool CheckAndMove(int x, int y, Block block) {
        if(_blockMgr.IsValidPosIndex(x, y)) {
            // Inside the grid, a cell without a pad cannot hold a block; rows at or above
            // _heightCount skip the pad check.
            if((_blockMgr._heightCount > y) && (_stageMgr.PadMgr.GetPad(x, y) == null)) {
                return false;
            }

            if(_blockMgr.GetBlock(x, y, 1) == null) {
                BlockMove blockMove = block.GetComponent<BlockMove>();
                // The start position is added once, then every cell from one row below down to y
                // in column x; e.g. a block at (3,5) sliding to (4,4) records (3,5) then (4,4).
                Vector3 c = BlockManager.GetLocalPosition(block.X, block.Y);
                if(!blockMove.PosLIST.Contains(c)) {
                    blockMove.PosLIST.Add(c);
                }

                for (int yy = block.Y - 1; yy >= y; yy--)
                {                    
                    Vector3 temp = BlockManager.GetLocalPosition(x, yy);
                    if (!blockMove.PosLIST.Contains(temp))
                    {
                        blockMove.PosLIST.Add(temp);
                    }
                }

                // The grid is updated in two calls, old cell first and then the target, before the
                // block is marked moved for this round.
                _blockMgr.SetBlock(block.X, block.Y, block, block.Layer, true);
                _blockMgr.SetBlock(x, y, block, block.Layer, false);

                block.Moved = true;
                _movedBlocks.Add(block);
                _hasEvented = true;
                return true;
            }
        }
        return false;
    }

    protected bool CreateNewBlock() {
        bool createBlock = false;
        // Only the top row is checked: each listed column whose top cell is empty gets a block
        // created at row _createY, which is then moved into that cell at once.
        int y = _blockMgr._heightCount - 1;
        foreach(int x in _enableCreateX) {
            if(_blockMgr.GetBlock(x, y, 1) == null) {
                createBlock = true;

                Block newBlock = CreateNewEmptyBlock.CreateNewBlock(x, _createY);
                
                CheckAndMove(newBlock.X, y, newBlock);
                // Keeping the new block in _activeBlocks lets the next round continue its fall.
                _activeBlocks.Add(newBlock);
            }
        }
        return createBlock;
    }
}

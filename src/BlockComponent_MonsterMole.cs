/*
 * Mole monster that digs one cell per acted turn toward the last row, Y equal to _heightCount - 1.
 * Once it is on that row, its next move takes it off the board and fails the mission. OnUpdate
 * skips the turn after it appears and any remaining faint turns, then locks the block in
 * EventCountManager and starts PathFindCoroutine, which releases the lock on each exit where it
 * does not move. The coroutine reuses the cached path while it stays valid, or else searches from
 * every enabled last-row cell. It then swaps indexes with the target block and moves both blocks.
 * CallBackDamage handles kills by buff or bomb and faints on ordinary hits.
 */
using System.Collections.Generic;
using System.Collections;

public class BlockComponent_MonsterMole : BlockComponent_Monster
{
    protected int _hp;
    /// <summary>
    /// Turns the mole waits before moving; Start sets 1 and a nonlethal hit sets 2.
    /// </summary>
    protected int Faint { get; set; }
    protected BlockAni _moleAni;
    /// <summary>
    /// Cached path toward the last row; its first square is the next step and is removed once
    /// taken.
    /// </summary>
    protected List<PathSquare> pathList = new List<PathSquare>();

    /// <summary>
    /// Set by Reset, so the first acted turn after a reset is spent without moving.
    /// </summary>
    protected bool _isAppear = true;

    protected Dictionary<int, PathSquare> enabledEndLineList = new Dictionary<int, PathSquare>();

    
    protected override void Start()
    {
        Faint = 1;
        base.Start();
    }

    public override void OnUpdate()
    {
        if (false == enabled)
            return;
        if (false == IsAct())
            return;

        if (_isAppear)
        {
            _isAppear = false;
            return;
        }
        // Example: after a hit sets Faint to 2, the next acted turn lowers it to 1 and returns.
        // The turn after that lowers it to 0, restores idle and moves in that same turn.
        if (0 < Faint)
        {
            Faint--;
            if (Faint != 0)
                return;
            myBlock.SetAni("idle");
        }

        // The lock is taken before the coroutine starts, so the turn's event counting sees the
        // mole as busy while its path is worked out.
        EventCountManager.Instance.Lock(myBlock);
        StartCoroutine(PathFindCoroutine());
    }

    public IEnumerator PathFindCoroutine()
    {
        BlockManager bm = InstanceAvatar.Get<BlockManager>();
        BlockMoveManager bmm = UnityEngine.Object.FindObjectOfType<BlockMoveManager>();
        int Y = myBlock.Y + 1;
        // Already on the last row: the mole moves one block size past it, and the end of that move
        // calls MissionFail.
        if (bm._heightCount <= Y)
        {
            UnityEngine.Vector3 toP = new UnityEngine.Vector3(myBlock.X * bm._blockSize, Y * bm._blockSize, 0);
            bmm.Move(myBlock, toP, gameObject, "MissionFail", 1);
            EventCountManager.Instance.RemoveLock(myBlock);
            yield break;
        }

        BlockPathFinder pathFinder = InstanceAvatar.Get<BlockPathFinder>();
        // Path state is initialised before the cached path is checked or a new one is searched.
        pathFinder.PathInitSimple();

        PathSquare nearPath = null;
        if (0 < pathList.Count)
        {
            nearPath = pathList[0];

            PathSquare l = pathList[pathList.Count - 1];
            // The cached path is dropped when its next or final square is no longer enabled, or
            // when the next square is not adjacent to the mole.
            if (false == nearPath.IsPathEnable || false == l.IsPathEnable)
            {
                nearPath = null;
                pathList.Clear();
            }
            else if (false == pathFinder.IsNeighbor(new Point(myBlock.X, myBlock.Y), new Point(nearPath.X, nearPath.Y)))
            {
                nearPath = null;
                pathList.Clear();
            }
            else
            {
                // A valid cached path advances by one square.
                pathList.RemoveAt(0);
            }
        }

        if (nearPath == null)
        {
            // Each enabled cell of the last row is tried as a goal, with path state initialised
            // again before every search.
            int lastHeight = bm._heightCount - 1;
            for (int i = 0; i < bm._widthCount; ++i)
            {
                if (false == pathFinder.Path[i, lastHeight].IsPathEnable)
                    continue;
                pathFinder.PathInitSimple();

                List<PathSquare> finded = InstanceAvatar.Get<BlockPathFinder>().FindPathSimple(myBlock.X, myBlock.Y, i, bm._heightCount - 1);
                if (finded.Count == 0)
                    continue;

                if (null == pathList || 0 == pathList.Count)
                {
                    pathList = finded;
                }
                else
                {
                    PathSquare l = pathList[pathList.Count - 1];
                    PathSquare f = finded[finded.Count - 1];

                    // A later candidate replaces the kept path only if its end square has a
                    // strictly smaller Distance, so a tie keeps the earlier column.
                    if (f.Distance >= l.Distance)
                        continue;
                    pathList = finded;
                }

                if (null != pathList && 0 < pathList.Count)
                {
                    // A new path whose first square is not enabled does not update nearPath.
                    if (false == pathList[0].IsPathEnable)
                        continue;
                    nearPath = pathList[0];
                }
            }
            // The chosen step leaves the kept path once the search is over.
            if (null != nearPath && pathList[0] == nearPath)
                pathList.RemoveAt(0);
        }

        // Waits one frame before the chosen step is checked and taken.
        yield return 0;

        if (nearPath == null)
        {
            EventCountManager.Instance.RemoveLock(myBlock);
            yield break;
        }
        if (false == nearPath.IsPathEnable)
        {
            EventCountManager.Instance.RemoveLock(myBlock);
            yield break;
        }

        // The mole steps only into an existing block on layer 1 that is not locked.
        Block targetBlock = bm.GetBlock(nearPath.X, nearPath.Y, 1);
        if (targetBlock == null)
        {
            EventCountManager.Instance.RemoveLock(myBlock);
            yield break;
        }

        if (targetBlock.IsLockBlock())
        {
            EventCountManager.Instance.RemoveLock(myBlock);
            yield break;
        }

        // Positions are read before the index swap, so each block animates from its own spot to
        // the other's.
        UnityEngine.Vector3 molePos = myBlock.transform.localPosition;
        UnityEngine.Vector3 targetPos = targetBlock.transform.localPosition;

        myBlock.SetAni("move");

        // 인덱스를 스왑
        bm.SwapBlockIndex(myBlock, targetBlock, 1);

        bmm = UnityEngine.Object.FindObjectOfType<BlockMoveManager>();

        List<UnityEngine.Vector3> moleMoveLIST = new List<UnityEngine.Vector3>();
        List<UnityEngine.Vector3> targetMoveLIST = new List<UnityEngine.Vector3>();
        moleMoveLIST.Add(molePos);
        moleMoveLIST.Add(targetPos);
        targetMoveLIST.Add(targetPos);
        targetMoveLIST.Add(molePos);

        // Each move names its own block's game object to receive EndEvent when it ends.
        bmm.Move(myBlock, moleMoveLIST, gameObject, "EndEvent");
        bmm.Move(targetBlock, targetMoveLIST, targetBlock.gameObject, "EndEvent");
        yield return 0;
    }

    public void EndEvent()
    {
        myBlock.EndEvent();
    }

    public override void Init()
    {
        Reset();

        AddDamageAfterCallBack(CallBackDamage);
    }

    public override void Reset()
    {
        base.Reset();
        // Caches HP so that CallBackDamage can detect a drop.
        _hp = myBlock.HP;
        _isAppear = true;

        if (null == _moleAni)
            _moleAni =  myBlock.GetBlockComponent(Block.eAttribute.Ani) as BlockAni;

        // Reset shows the first animated component again, which a faint hides.
        if (null != _moleAni)
            _moleAni._goComponents[0].SetActive(true);
    }

    /// <summary>
    /// Called when the move off the board ends. It ends the mole's event, plays the fail
    /// production, sets the mission to fail and passes the block to BlockManager.AddBlockObject.
    /// </summary>
    protected void MissionFail()
    {
        EndEvent();
        InstanceAvatar.Get<Production_MoleDefenceFail>().SetAni("Ani_Diamond_Get");
        InstanceAvatar.Get<MissionManager>().MissionState = MissionManager.eMissionState.Fail_NoTry;
        InstanceAvatar.Get<BlockManager>().AddBlockObject(myBlock);
    }

    /// <summary>
    /// Searches outward from the mole's column, left then right at each offset, for the last-row
    /// column whose path ends with the smallest Distance, and returns -1 when none is reachable.
    /// Offset 0 tries the same column twice, and a tie keeps the column nearer the mole.
    /// </summary>
    protected int GetNearHorizon()
    {
        BlockManager bm = InstanceAvatar.Get<BlockManager>();
        StageSlotManager sm = InstanceAvatar.Get<StageSlotManager>();
        BlockPathFinder sp = InstanceAvatar.Get<BlockPathFinder>();

        int nearX = -1;
        int nearDis = int.MaxValue;

        int lastHeight = bm._heightCount - 1;
        for (int i = 0; i < bm._widthCount; ++i)
        {
            for (int s = -1; s < 2; s += 2)
            {
                int width = myBlock.X + i * s;
                if (width < 0 || width >= bm._widthCount)
                    continue;
                if (false == sp.Path[width, lastHeight].IsPathEnable)
                    continue;

                List<PathSquare> pathList = sp.FindPathSimple(myBlock.X, myBlock.Y, width, lastHeight);
                if (pathList.Count == 0)
                    continue;
                PathSquare ps = pathList[pathList.Count - 1];
                if (nearDis > ps.Distance)
                {
                    nearDis = ps.Distance;
                    nearX = ps.X;
                }
            }
        }

        return nearX;
    }

    /// <summary>
    /// Cases are checked in order. Buff 90011, when it applies to this index, kills the mole
    /// outright, and a bomb source does the same. A null source subtracts the damage from _hp with
    /// a floor of zero. Any other source is judged from the HP already lowered on the block. Every
    /// lethal or null-source case moves the block under BlockFocus with RESTORE.
    /// </summary>
    protected bool CallBackDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage)
    {
        BaseBuff b = BuffManager.Instance.GetBuff(90011);
        if(null != b && (bool)b.Apply(myBlock.Index))
        {
            b.OnEnter();
            _hp = 0;
            myBlock.HP = 0;
            Help.SetParent(myBlock.transform, InstanceAvatar.Get<BlockFocus>().transform, Help.eSetAttachType.RESTORE);
            NGUITools.MarkParentAsChanged(myBlock.gameObject);
            return true;
        }

        if (null != otherBlock && otherBlock.hasAttribute(Block.eAttribute.Bomb))
        {
            _hp = 0;
            myBlock.HP = 0;
            Help.SetParent(myBlock.transform, InstanceAvatar.Get<BlockFocus>().transform, Help.eSetAttachType.RESTORE);
            NGUITools.MarkParentAsChanged(myBlock.gameObject);
            return true;
        }

        if(null == otherBlock)
        {
            _hp -= damage;
            if (0 > _hp)
                _hp = 0;
            myBlock.HP = _hp;
            Help.SetParent(myBlock.transform, InstanceAvatar.Get<BlockFocus>().transform, Help.eSetAttachType.RESTORE);
            NGUITools.MarkParentAsChanged(myBlock.gameObject);
            return true;
        }

        // Example: cached _hp 3 and HP now 2 means the mole survived a hit, so it hides its first
        // animated component and faints for two turns.
        if (0 < myBlock.HP && _hp > myBlock.HP)
        {
            _moleAni._goComponents[0].SetActive(false);
            Faint = 2;
            return true;
        }
        // At zero HP the block is moved under BlockFocus, but false is returned.
        if (0 >= myBlock.HP)
        {
            Help.SetParent(myBlock.transform, InstanceAvatar.Get<BlockFocus>().transform, Help.eSetAttachType.RESTORE);
            NGUITools.MarkParentAsChanged(myBlock.gameObject);
        }
        _hp = myBlock.HP;
        return false;
    }
}

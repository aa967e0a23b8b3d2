/*
 * Checks whether a move exists that would make a match on the board, in two separate ways. Find
 * calls SortEnableBlocks to copy each cell's block type into _enableBlocks, then, for each cell
 * with a swappable neighbour, tests the offset patterns set up in _checkDirections. Every fitting
 * pattern is stored in FindMatchPoints, and the callback reports whether any were found.
 * FindMatchBlock instead swaps each normal block with each differing neighbour on the real board,
 * asks FindEvenManager for matches, swaps back, and returns a matching block. EnableMatch reads
 * _blockMgr and _enableBlocks, so it needs a prior SortEnableBlocks call, and Find sets _blockMgr
 * back to null when it ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// 움직여서 찾으려는 블록 매칭을 체크해줌.
/// 붙이고 왔다갔다 하면서 처리함...
/// </summary>
[System.Serializable]
public class FindBlockMatchPassible : MonoBehaviour
{
    /// <summary>
    /// Find passes true when at least one match point was recorded, and false when none was.
    /// </summary>
    public delegate void CallBack(bool isFind);

    /// <summary>
    /// An offset from the cell under test; Find and EnableMatch add it to that cell's x and y.
    /// </summary>
    [System.Serializable]
    public class BlockPos
    {
        public int x;
        public int y;
    }
    /// <summary>
    /// One pattern: it fits only when every offset in the list lands on the board on a cell holding
    /// the same type as the tested cell.
    /// </summary>
    [System.Serializable]
    public class CheckPosMember
    {
        public List<BlockPos> _posLIST = new List<BlockPos>();
    }
    /// <summary>
    /// The alternative patterns for one move direction; each pattern that fits is recorded on its
    /// own.
    /// </summary>
    [System.Serializable]
    public class CheckDirection
    {
        public List<CheckPosMember> _posLIST = new List<CheckPosMember>();
    }
    /// <summary>
    /// The cell where a pattern fitted, together with the pattern that fitted.
    /// </summary>
    public class MatchPoint
    {
        public Point _pt;
        public CheckPosMember cpm;
    }

    protected BlockManager _blockMgr = null;
    protected FindEvenManager _findMgr = null;

    /// <summary>
    /// Indexed [y, x], it holds 0 for a cell that can't take part and the block type for any other
    /// cell, so a block whose type is 0 reads as empty. The loops index it by _heightCount and
    /// _widthCount, so the board must be at most 8 by 8.
    /// </summary>
    protected int[,] _enableBlocks = new int[8, 8];
    protected List<MatchPoint> _findMatchPoints = new List<MatchPoint>();
    public List<MatchPoint> FindMatchPoints { get { return _findMatchPoints; } }

    //! 입력할 방향.
    public CheckDirection[] _checkDirections = new CheckDirection[4];

    // 0 위.
    // 1 오른쪽.
    // 2 아래.
    // 3 왼쪽.
    Point[] _ptLIST = new Point[] {    // ex) 지정한 위쪽에 비교함.
        new Point( 0,  1),    // 위랑.
        new Point( 1,  0),    //    오른쪽이랑.
        new Point( 0, -1),    //    아랫쪽이랑.
        new Point(-1,  0),    //    왼쪽이랑.
    };

    /// <summary>
    /// Awake fills this from _strDontIncludeAttributes, and Find(Block) rejects any block carrying
    /// one of these attributes.
    /// </summary>
    protected Block.eAttribute[] _dontIncludeAttributes = new Block.eAttribute[] { };
    // 찾지 않을 블록의 속성
    public string[] _strDontIncludeAttributes = new string[] { };

    /// <summary>
    /// Registers this component in InstanceAvatar, then turns each configured name into an
    /// eAttribute by comparing it with the ToString of the values 0 to 29. A name that matches none
    /// of those values is dropped without error.
    /// </summary>
    void Awake() {
        InstanceAvatar.Add(this);

        List<Block.eAttribute> list = new List<Block.eAttribute>();
        foreach (string s in _strDontIncludeAttributes) {
            for (int k = 0; k < 30; ++k) {
                Block.eAttribute a = (Block.eAttribute)k;
                if (a.ToString() == s) {
                    list.Add(a);
                    break;
                }
            }
        }
        _dontIncludeAttributes = list.ToArray();
    }

    /// <summary>
    /// Removes this component's registration from InstanceAvatar so later lookups don't return a
    /// destroyed component.
    /// </summary>
    void OnDestroy() {
        InstanceAvatar.Remove<FindBlockMatchPassible>();
    }

    /// <summary>
    /// Clears the earlier results, rebuilds the type snapshot, and scans every enabled cell against
    /// the four directions. A direction is tried only when the neighbour on that side can be
    /// swapped, and then each of that direction's patterns is tested from the cell's own position.
    /// </summary>
    public void Find(CallBack callBack) {
        _findMatchPoints.Clear();

        StageManager stageManager = InstanceAvatar.Get<StageManager>();
       
        // Must run before the scan: it fetches _blockMgr and fills _enableBlocks, and every check
        // below reads both.
        SortEnableBlocks();

        bool enable = true;

        for (int y = 0; y < _blockMgr._heightCount; ++y) {
            for (int x = 0; x < _blockMgr._widthCount; ++x) {
                // 스왑 불가능한 것은 패스....
                if (_enableBlocks[y, x] == 0) {
                    continue;
                }
                // 스왑 가능한놈들만.....

                // 블록들 4방향으로 비교
                for (int k = 0; k < 4; ++k) {
                    // k follows the same order as _ptLIST and _checkDirections: 0 is the cell
                    // above (y + 1), 1 right, 2 below (y - 1), 3 left.
                    switch (k) {
                        case 0:
                            enable = EnableSwap(x, y + 1);
                            break;
                        case 1:
                            enable = EnableSwap(x + 1, y);
                            break;
                        case 2:
                            enable = EnableSwap(x, y - 1);
                            break;
                        case 3:
                            enable = EnableSwap(x - 1, y);
                            break;
                    }
                    if (!enable) {
                        continue;
                    }
                    // 이동할 수 있는 블록이 있으면 체크를 시작.

                    foreach (CheckPosMember cpm in _checkDirections[k]._posLIST) {
                        // 체크할 방향들.
                        enable = true;
                        // 찾아야할 범위의 초기값부터 비교하기 시작함...
                        foreach (BlockPos bp in cpm._posLIST) {
                            // For example, cell (3, 2) with offset (0, 2) checks cell (3, 4), and
                            // an offset that leaves the board rejects the whole pattern.
                            int afterX = bp.x + x;
                            int afterY = bp.y + y;
                            if (0 > afterX || _blockMgr._widthCount <= afterX || 0 > afterY || _blockMgr._heightCount <= afterY) {
                                enable = false;
                                break;
                            }
                            // The pattern cells are compared with the tested cell's own type, not
                            // with the neighbour's type.
                            if (_enableBlocks[afterY, afterX] == 0 || _enableBlocks[afterY, afterX] != _enableBlocks[y, x]) {
                                enable = false;
                                break;
                            }
                        }
                        // Each fitting pattern adds its own MatchPoint, so one cell can appear
                        // several times, once for each direction and pattern that fits.
                        if (enable) {
                            MatchPoint mp = new MatchPoint();
                            mp._pt.x = x;
                            mp._pt.y = y;
                            mp.cpm = cpm;
                            _findMatchPoints.Add(mp);
                        }
                    }
                }
            }
        }

        // Once _blockMgr is null, EnableMatch can't be used until SortEnableBlocks fetches the
        // manager again.
        _blockMgr = null;

        if (0 < _findMatchPoints.Count) {
            if (null != callBack) {
                callBack(true);
            }
        }
        else {
            _blockMgr = null;
            if (null != callBack) {
                callBack(false);
            }
        }
    }

    //////
    // 가능한 블록을 확인...
    //////
    public void SortEnableBlocks() {
        // 블록매니저....
        _blockMgr = InstanceAvatar.Get<BlockManager>();
        // Fetches the managers, then stores the type of each normal block on Static._targetLayer.
        // A missing or non-normal block leaves 0 in its cell.
        _findMgr = InstanceAvatar.Get<FindEvenManager>();

        Block block = null;
        for (int y = 0; y < _blockMgr._heightCount; ++y) {
            for (int x = 0; x < _blockMgr._widthCount; ++x) {
                block = _blockMgr.GetBlock(x, y, Static._targetLayer);
                if (null == block || false == block.IsNormalBlock()) {
                    _enableBlocks[y, x] = 0;
                    continue;
                }

                _enableBlocks[y, x] = block.BlockType;
            }
        }
    }

    //////
    // 무브가 가능한지
    //////
    protected bool EnableSwap(int x, int y) {
        // Returns true only for a cell that is on the board, non-empty in the snapshot, and whose
        // live block has the Swap attribute.
        if (0 > x || _blockMgr._widthCount <= x || 0 > y || _blockMgr._heightCount <= y) {
            return false;
        }
        // 비어있는 블럭.
        if (_enableBlocks[y, x] == 0) {
            return false;
        }
        // 스왑이 되는놈인가????
        Block block = _blockMgr.GetBlock(x, y, Static._targetLayer);
        if (null == block || false == block.hasAttribute(Block.eAttribute.Swap)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the same pattern test as Find's inner loop for a single cell and direction. It compares
    /// against the snapshot type _enableBlocks[y, x] and returns true at the first pattern that
    /// fits.
    /// </summary>
    public bool EnableMatch(int blockType, int dir, int x, int y) {
        bool enable = true;

        foreach (CheckPosMember cpm in _checkDirections[dir]._posLIST) {
            // 찾아야할 범위의 초기값부터 비교하기 시작함...
            enable = true;
            foreach (BlockPos bp in cpm._posLIST) {
                int afterX = bp.x + x;
                int afterY = bp.y + y;
                if (0 > afterX || _blockMgr._widthCount <= afterX || 0 > afterY || _blockMgr._heightCount <= afterY) {
                    enable = false;
                    break;
                }
                if (_enableBlocks[afterY, afterX] == 0 || _enableBlocks[afterY, afterX] != _enableBlocks[y, x]) {
                    enable = false;
                    break;
                }
            }

            if (enable) {
                return true;
            }
        }

        return false;
    }

    //////
    /// 매칭한 블록을 찾아옴.... 블록의 종류에 관련한 함수...
    /// 일단 true면 매치가 되는 문제의 블록을 돌려줌....
    //////
    public Block FindMatchBlock() {
        // 매니저들.. 가져오고...
        StageManager stageManager = InstanceAvatar.Get<StageManager>();
        // Fetches the managers itself, so it needs neither SortEnableBlocks nor the snapshot.
        _blockMgr = InstanceAvatar.Get<BlockManager>();
        _findMgr = InstanceAvatar.Get<FindEvenManager>();

        Block findBlock = null;
        for (int y = 0; y < _blockMgr._heightCount; ++y) {
            for (int x = 0; x < _blockMgr._widthCount; ++x) {
                Block block = _blockMgr.GetBlock(x, y, Static._targetLayer);
                if (null == block) {
                    continue;
                }
                if (false == block.IsNormalBlock()) {
                    continue;
                }
                // The break leaves only the x loop, and the y loop goes on. A later row's match
                // replaces findBlock, so the result is the first matching block in the highest row
                // that has one.
                if (Find(block)) {
                    findBlock = block;
                    break;
                }
            }
        }
        // Set back to null, as in Find, so the next call fetches the manager again.
        _blockMgr = null;
        return findBlock;
    }

    //////
    // 가능한 블록을 체크
    //////
    protected void FindEnableBlocks() {
        // Builds the same snapshot as SortEnableBlocks, but relies on _blockMgr being set already
        // and resets each cell to 0 before reading it.
        Block block = null;
        for (int y = 0; y < _blockMgr._heightCount; ++y) {
            for (int x = 0; x < _blockMgr._widthCount; ++x) {
                _enableBlocks[y, x] = 0;
                block = _blockMgr.GetBlock(x, y, Static._targetLayer);
                if (null == block) {
                    continue;
                }
                if (false == block.IsNormalBlock()) {
                    continue;
                }
                _enableBlocks[y, x] = block.BlockType;
            }
        }
    }

    /// <summary>
    /// Rejects non-normal blocks and blocks with an excluded attribute, then tries a trial swap
    /// with each of the four neighbours in _ptLIST order and stops at the first one that yields a
    /// match.
    /// </summary>
    protected bool Find(Block block) {
        if (false == block.IsNormalBlock()) {
            return false;
        }
        foreach (Block.eAttribute a in _dontIncludeAttributes) {
            if (block.hasAttribute(a)) {
                return false;
            }
        }
        bool find = false;

        foreach (Point pt in _ptLIST) {
            Block targetBlock = _blockMgr.GetBlock(block.X + pt.x, block.Y + pt.y, Static._targetLayer);
            if (null == targetBlock) {
                continue;
            }
            // 같은 블록은 필요없당.
            if (targetBlock.BlockType == block.BlockType) {
                continue;
            }
            if ( false == targetBlock.IsNormalBlock()) {
                continue;
            }
            // Swaps, asks FindEvenManager for matches starting from both blocks, then swaps back,
            // so the board is restored before the next neighbour is tried or the method returns.
            Swap(block, targetBlock);
            find = (0 < _findMgr.Find(new Block[] { block, targetBlock }).Count);
            Swap(block, targetBlock);
            if (find) {
                break;
            }
        }

        return find;
    }

    /// <summary>
    /// Clears both cells first so that neither placement overwrites a block still registered there.
    /// B's coordinates are copied into pt before B is placed, so A goes to B's old cell. Find
    /// relies on the default layer 1 here.
    /// </summary>
    protected void Swap(Block A, Block B, int layer = 1) {
        _blockMgr.SetBlock(A.X, A.Y, null, layer, true);
        _blockMgr.SetBlock(B.X, B.Y, null, layer, true);

        Point pt = new Point(B.X, B.Y);
        _blockMgr.SetBlock(A.X, A.Y, B, layer);
        _blockMgr.SetBlock(pt.x, pt.y, A, layer);
    }
}

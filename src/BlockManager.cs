/*
 * Keeps a board of blocks in three layers, each a height-by-width grid of rows read as
 * [layer][y][x], and builds, places, pools, damages and swaps the blocks on it. Blocks are
 * described by strings such as "12[3,5]": CreateBlock first tries to reuse a pooled block with the
 * same string, and otherwise builds one from the first index and adds each bracketed index to it.
 * Released blocks pass through AddBlockObject into a reserved list. ChangeBlockFromReserved moves
 * them into the per-string pool only at the start of the next Update, so GetBlockObject can't hand
 * back a block released in the same frame. CreateBlockArray has to run before the board is used,
 * because the placement, lookup, drag and damage methods all read the layer lists it builds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class BlockManager : MonoBehaviour
{
    /// <summary>
    /// Serializable so Unity shows and saves these prefab references in the inspector as part of
    /// _blockPrefab.
    /// </summary>
    [Serializable]
    public class BlockPrefab
    {
        public GameObject _block;
        public GameObject[] _blockAnis;

        public GameObject _blockClick;

    }

    /// <summary>
    /// Built once by InitPath and indexed [x, y], the opposite order from the layer lists and
    /// validBlocks, which are [y, x].
    /// </summary>
    protected PathSquare[,] _paths;
    /// <summary>
    /// Sized in Awake from the inspector counts; CreateBlockArray resizes it when the size
    /// changes.
    /// </summary>
    public Block[,] validBlocks;
    /// <summary>
    /// Queue of block strings. Update builds one of them per frame and sends it straight to the
    /// pool through AddBlockObject, so the pool is warm before play needs it.
    /// </summary>
    protected List<string> _premadeTargetBlocks = new List<string>();
    /// <summary>
    /// Cell where the current drag began, recorded by StartBlockDrag and used by DragResult as the
    /// swap source.
    /// </summary>
    protected int _blockDragX;
    protected int _blockDragY;
    protected GameObject _hideObjects;
    /// <summary>
    /// Last drag direction. SetDragReverse replays it, and because the two blocks have already
    /// exchanged cells, the second swap puts them back.
    /// </summary>
    private BlockDrag.eDragDirection _dragDir;
    public BlockManager.BlockPrefab _blockPrefab;
    /// <summary>
    /// One-shot click callback target. CallBackAtClick sends to it once and then clears both this
    /// field and the function name.
    /// </summary>
    public GameObject _callBackObjectAtClick;
    public string _callBackFunctionNameAtClick;
    /// <summary>
    /// Three layers, each a list of rows holding one entry per column. A null entry is an empty
    /// cell.
    /// </summary>
    protected List<List<List<Block>>> _blockLayerLIST = new List<List<List<Block>>>();
    protected Dictionary<UnityEngine.Object, string> _logLIST = new Dictionary<UnityEngine.Object, string>();
    /// <summary>
    /// Blocks released since the last Update. They are not yet in _createdBlocks, so they can't be
    /// reused until ChangeBlockFromReserved runs.
    /// </summary>
    protected List<Block> _reservedBlocks = new List<Block>();
    /// <summary>
    /// Pool of inactive blocks keyed by StrBlock. GetBlockObject takes from the front of each list.
    /// </summary>
    protected Dictionary<string, List<Block>> _createdBlocks = new Dictionary<string, List<Block>>();
    /// <summary>
    /// Blocks built without being placed in the layer lists. They are tracked here so they can be
    /// found and released later.
    /// </summary>
    protected  List<Block> _actionObjects = new List<Block>();
    /// <summary>
    /// Cells that movement may not enter. IsValidPosIndex and IsValidPosIndexLimitY reject them.
    /// </summary>
    protected List<Point> _moveLimitPosLIST = new List<Point>();
    protected string[] _createNewEmptyBlockIndexes = new string[] { "1", "2", "3", "4", "5", "6" };
    /// <summary>
    /// Weight for the entry at the same position in _createNewEmptyBlockIndexes. The weights take
    /// effect only once the CreateNewEmptyBlockIndexRates setter runs.
    /// </summary>
    protected int[] _createNewEmptyBlockIndexRates = new int[] { 1, 1, 1, 1, 1, 1 };
    /// <summary>
    /// Weighted draw list: each index is repeated as many times as its rate, so a uniform pick from
    /// it follows the rates. It starts empty and only the rates setter fills it.
    /// </summary>
    protected List<string> _preNewEmptyBlockIndexes = new List<string>();
    protected Vector3 _blockDragStartPosition = Vector3.zero;
	/// <summary>
	/// Local units per cell. Cell (x, y) sits at (x * 95, y * 95) with the default size, with y
	/// growing upward.
	/// </summary>
	public int _blockSize = 95;
    public int _widthCount = 8;
    public int _heightCount = 8;
    /// <summary>
    /// These four settings shape the press effect: StartBlockDrag passes them to BlockPush.Push and
    /// to the pressed block's scale.
    /// </summary>
    public int _clickIncludeRange = 2;
    public float _clickPushDist = 10.0f;
    public float _clickScale = 0.1f;
    public float _clickTargetBlockScale = 1.2f;
    /// <summary>
    /// Write-only: each assignment queues one more string for Update to pre-build.
    /// </summary>
    public string AddPremade
    {
        set
        {
            this._premadeTargetBlocks.Add(value);
        }
    }
    
    /// <summary>
    /// True only for blocks already in the pool. A block still in _reservedBlocks is not counted.
    /// </summary>
    public bool IsContainCreatedBlocks(Block block)
    {
        if (this._createdBlocks.ContainsKey(block.StrBlock))
        {
            return this._createdBlocks[block.StrBlock].Contains(block);
        }
        return false;
    }

    public int leftX { get; set; }
    public int rightX { get; set; }
    public int bottomY { get; set; }

    /// <summary>
    /// Builds the block with isSet false, so it skips the creatable-position check and is not put
    /// into the layer lists. It returns null, after logging, for "0" or when no block is built.
    /// </summary>
    public Block CreateActionObject(int x, int y, string strData)
    {
        var obj = this.CreateBlock(x, y, strData, false) as Block;
        if (obj != null) this._actionObjects.Add(obj);
        else RenviliaLog.LogE(string.Format("invalid action object [{0}][{1}] [{2}]", x, y, strData));
        return obj;
    }

    /// <summary>
    /// Removes and releases the first action object at the cell. Returning right after Remove keeps
    /// the foreach from stepping over the changed list.
    /// </summary>
    public Block RemoveActionObject(int x, int y)
    {
        foreach (Block block in this._actionObjects)
        {
            if (block.X == x && block.Y == y)
            {
                this._actionObjects.Remove(block);
                block.Release();
                return block;
            }
        }

        return null;
    }

    public void ClearActionObject()
    {
        foreach (var block in this._actionObjects)
        {
            block.Release();
        }

        this._actionObjects.Clear();
    }

    /// <summary>
    /// Contains makes this idempotent: a point equal to one already listed is not added again.
    /// </summary>
    public void AddMoveLimit(Point pt)
    {
        if (this._moveLimitPosLIST.Contains(pt))
        {
            return;
        }
        this._moveLimitPosLIST.Add(pt);
    }

    /// <summary>
    /// Removes at most one matching point.
    /// </summary>
    public void RemoveMoveLimit(Point pt)
    {
        this._moveLimitPosLIST.Remove(pt);
    }

    public bool IsMoveLimitPos(int x, int y)
    {
        Point pt = new Point(x, y);
        return this._moveLimitPosLIST.Contains(pt);
    }

    public bool IsMoveLimitPos(Point pt)
    {
        return this._moveLimitPosLIST.Contains(pt);
    }

    public string[] CreateNewEmptyBlockIndexes
    {
        get
        {
            return this._createNewEmptyBlockIndexes;
        }
        set
        {
            this._createNewEmptyBlockIndexes = value;
        }
    }

    public int[] CreateNewEmptyBlockIndexRates
    {
        get
        {
            return this._createNewEmptyBlockIndexRates;
        }
        // With an empty rate array every index is appended once, giving all equal weight.
        // Otherwise the list is rebuilt: indexes {"1","2","3"} with rates {2,1,0} give
        // ["1","1","2"], so "1" is drawn two times in three and "3" never. The rates array must be
        // no longer than the index array, or the indexing throws.
        set
        {
            this._createNewEmptyBlockIndexRates = value;
            if (this._createNewEmptyBlockIndexRates.Length == 0)
            {
                for (int i = 0; i < this._createNewEmptyBlockIndexes.Length; i++)
                {
                    this._preNewEmptyBlockIndexes.Add(this._createNewEmptyBlockIndexes[i]);
                }
            }
            else
            {
                this._preNewEmptyBlockIndexes.Clear();
                for (int j = 0; j < this._createNewEmptyBlockIndexRates.Length; j++)
                {
                    for (int ii = 0; ii < this._createNewEmptyBlockIndexRates[j]; ii++)
                    {
                        this._preNewEmptyBlockIndexes.Add(this._createNewEmptyBlockIndexes[j]);
                    }
                }
            }
        }
    }

    // Use this for initialization
    private void Awake()
    {
        this.leftX = 0;
        this.rightX = 0;
        this.bottomY = 0;
        // Registration is what lets other code and GetLocalPosition reach this instance through
        // InstanceAvatar.Get<BlockManager>().
        InstanceAvatar.Add(this);
        // Inactive child object on the same layer as this manager.
        this._hideObjects = new GameObject("HideObjects");
        this._hideObjects.layer = base.gameObject.layer;
        Help.SetParent(this._hideObjects.transform, base.transform, Help.eSetAttachType.INIT);
        this._hideObjects.SetActive(false);
        
        // Sized here from the inspector width and height; CreateBlockArray resizes it when needed.
        validBlocks = new Block[this._heightCount, this._widthCount];
    }
    
    // Use this for initialization
    private void Start()
    {
        // Queues forty copies of "4001", which Update then pre-builds into the pool, one per
        // frame.
        string[] premades = new string[] { "4001" };
        int[] counts = new int[] { 40 };
        for (int i = 0; i < premades.Length; i++)
        {
            for (int j = 0; j < counts[i]; j++)
            {
                this._premadeTargetBlocks.Add(premades[i]);
            }
        }
    }

    private void OnDestroy()
    {
        // Empties the pool and unregisters, so InstanceAvatar no longer hands out this destroyed
        // instance.
        this._createdBlocks.Clear();
        InstanceAvatar.Remove<BlockManager>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Blocks released during the last frame become reusable here, before this frame builds a
        // premade block.
        this.ChangeBlockFromReserved();
        if (0 < this._premadeTargetBlocks.Count)
        {
            string key = this._premadeTargetBlocks[0];
            this._premadeTargetBlocks.RemoveAt(0);
            // Built at (0, 0) without placing and handed straight to AddBlockObject. It reaches
            // the pool at the next Update.
            Block block = this.CreateBlock(0, 0, key, false) as Block;
            this.AddBlockObject(block);
        }
    }



    /// <summary>
    /// The callback fields are cleared before SendMessage, so a receiver that registers a new
    /// callback during the call keeps it. Returns false and sends nothing when no target or name is
    /// set.
    /// </summary>
    public bool CallBackAtClick(object data)
    {
        if (this._callBackObjectAtClick != null && !string.IsNullOrEmpty(this._callBackFunctionNameAtClick))
        {
            GameObject targetObject = this._callBackObjectAtClick;
            var functionName = this._callBackFunctionNameAtClick;
            this._callBackObjectAtClick = null;
            this._callBackFunctionNameAtClick = string.Empty;
            targetObject.SendMessage(functionName, data, SendMessageOptions.DontRequireReceiver);
            return true;
        }
        return false;
    }

    public void Clear()
    {
        this.ClearActionObject();
        // GetComponentsInChildren without includeInactive finds only active blocks, so the
        // inactive pooled ones are not gathered here.
        Block[] blocks = base.GetComponentsInChildren<Block>();
        foreach (Block block in blocks)
        {
            if (block != null)
            {
                // Destroy takes effect at the end of the frame. Unparenting first takes the block
                // out of this hierarchy at once.
                block.transform.parent = null;
                UnityEngine.Object.Destroy(block.gameObject);
            }
        }
        if (this._blockLayerLIST != null)
        {
            foreach (List<List<Block>> blocksList in this._blockLayerLIST)
            {
                this.ClearLayer(blocksList);
            }

            // With the layer list empty, GetBlock and SetBlock return null until CreateBlockArray
            // runs again.
            this._blockLayerLIST.Clear();
        }
    }

    protected void ClearLayer(List<List<Block>> list)
    {
        if (list == null) return;
        foreach (var item in list)
        {
            item.Clear();
        }
        list.Clear();
    }

    /// <summary>
    /// validBlocks is reallocated only when its size differs, so a same-size call keeps its old
    /// entries. The three layers built here match the 0 to 2 range that SetBlock accepts.
    /// </summary>
    public void CreateBlockArray(int width, int height)
    {
        this._widthCount = width;
        this._heightCount = height;
        if (this.validBlocks == null || this.validBlocks.GetLength(0) != height || this.validBlocks.GetLength(1) != width)
        {
            this.validBlocks = new Block[height, width];
        }
        this._blockLayerLIST = new List<List<List<Block>>>();
        for (int z = 0; z < 3; z++)
        {
            List<List<Block>> layerList = new List<List<Block>>();
            for (int y = 0; y < height; y++)
            {
                List<Block> list = new List<Block>();
                for (int x = 0; x < width; x++)
                {
                    list.Add(null);
                }
                layerList.Add(list);
            }
            this._blockLayerLIST.Add(layerList);
        }
    }

    /// <summary>
    /// "0" means no block. For "12[3,5]", index 12 builds the base block, then CreateBlockObject
    /// runs again with 3 and then 5 on that same block. Each run adds components and overwrites
    /// Layer and Score, so the last bracketed index decides them. A part that isn't a number makes
    /// int.Parse throw.
    /// </summary>
    public UnityEngine.Object CreateBlock(int x, int y, string strBlock, bool isSet)
    {
        if (strBlock == "0")
        {
            return null;
        }

        Block block = this.GetBlockObject(strBlock);
        if (block == null)
        {
            int indexBlock = 0;
            if (strBlock.Contains("["))
            {
                int firstIndex = int.Parse(strBlock.Remove(strBlock.IndexOf("[")));
                if (0 < firstIndex)
                {
                    block = this.CreateBlockObject(x, y, firstIndex, null, isSet) as Block;
                    if (block == null)
                        return null;

                    string strValues = strBlock;
                    strValues = strValues.Remove(0, strBlock.IndexOf("[") + 1);
                    strValues = strValues.Replace("]", string.Empty);
                    string[] values = strValues.Split(',');
                    foreach (string s in values)
                    {
                        indexBlock = int.Parse(s);
                        block = this.CreateBlockObject(x, y, indexBlock, block, isSet) as Block;
                    }
                    block.IsSetBlock = isSet;
                }
            }
            else
            {
                indexBlock = int.Parse(strBlock);
                if (0 < indexBlock)
                {
                    block = this.CreateBlockObject(x, y, indexBlock, null, isSet) as Block;
                    if (block == null)
                        return null;
                    block.IsSetBlock = isSet;
                }
            }
        }
        else
        {
            // A pooled block already carries the components for this string, so it only needs
            // reparenting, moving to the cell and resetting its state.
            block.IsSetBlock = isSet;
            Help.SetParent(block.transform, base.transform, Help.eSetAttachType.INIT);
            block.transform.localPosition = new Vector3(x * this._blockSize, y * this._blockSize, 0.0f);
            block.X = x;
            block.Y = y;
            block.ResetState();
            block.Reset();
        }
        // The block is returned even if it was not placed. SetBlock leaves an occupied cell
        // unchanged, and any exception from placing it is swallowed here. Only layers 0 to 2 are
        // placed.
        block.enabled = false;
        try
        {
            if (isSet && 0 <= block.Layer && 2 >= block.Layer)
            {
                this.SetBlock(x, y, block, block.Layer);
            }
        }
        catch
        {
        }
        return block;
    }

    /// <summary>
    /// Builds a new block, or adds one more index to the given block, checking the position because
    /// isSet defaults to true. It does not place the block in the layer lists, and it counts a
    /// mission target for FirstBlock when a block results.
    /// </summary>
    public Block CreateBlock(int x, int y, int blockIndex, Block block)
    {
        block = this.CreateBlockObject(x, y, blockIndex, block) as Block;
        if (block != null)
        {
            CreateNewEmptyBlock.Instance.AddMissionTargets(block.FirstBlock, 1);
        }

        return block;
    }

    public Block CreateBlock(int x, int y, params int[] indexes)
    {
        // MakeStrBlock turns the indexes into the string format, for example (5, 7, 9) gives
        // "5[7,9]". The block is placed on the board.
        Block block = this.CreateBlock(x, y, this.MakeStrBlock(indexes), true) as Block;
        if (block != null)
        {
            CreateNewEmptyBlock.Instance.AddMissionTargets(block.FirstBlock, 1);
        }

        return block;
    }

    public Block CreateBlockNoSet(int x, int y, params int[] indexes)
    {
        // Same as the placing overload, except the block is not put into the layer lists.
        Block block = this.CreateBlock(x, y, this.MakeStrBlock(indexes), false) as Block;
        if (block != null)
        {
            CreateNewEmptyBlock.Instance.AddMissionTargets(block.FirstBlock, 1);
        }

        return block;
    }

    protected UnityEngine.Object CreateBlockObject(int x, int y, int blockIndex, Block block = null, bool isSet = true)
    {
        // The block info is looked up before the position check, so an unknown index is met even
        // when the position is rejected.
        BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(blockIndex);
        if (isSet && !this.IsCreatablePos(x, y))
        {
            return null;
        }

        if (block == null)
        {
            // Only a newly built block gets its type and HP from the info. A block passed in keeps
            // its own.
            GameObject obj = Singleton<ResourceLoader>.Instance.GetPrefab(blockInfo._baseBlockName);
            block = obj.GetComponent<Block>();

            Help.SetParent(obj.transform, base.transform, Help.eSetAttachType.RESTORE);
            block.BlockType = blockInfo._type;
            block.MaxHP = blockInfo._hp;
            block.HP = blockInfo._hp;
        }

        block.IsSetBlock = isSet;
        block.CreateBlockComponents(blockIndex);
        block.gameObject.transform.localPosition = new Vector3(x * this._blockSize, y * this._blockSize, 0.0f);
        block.Layer = blockInfo._layer;
        block.Score = blockInfo._score;
        block.X = x;
        block.Y = y;
        block.Init();
        return block;
    }

    /// <summary>
    /// Layer defaults to 1. The method returns null off the board, and also before CreateBlockArray
    /// or after Clear, when the layer list is empty.
    /// </summary>
    public Block GetBlock(int x, int y, int layer = 1)
    {
        if (0 > x || this._widthCount <= x || 0 > y || this._heightCount <= y)
        {
            return null;
        }

        if (0 > layer || this._blockLayerLIST.Count <= layer)
        {
            return null;
        }

        return this._blockLayerLIST[layer][y][x];
    }

    public List<List<Block>> GetLayer(int layer)
    {
        // Only the upper bound is checked here; SetBlock checks for a negative layer before it
        // calls this.
        return layer < this._blockLayerLIST.Count ? this._blockLayerLIST[layer] : null;
    }

    /// <summary>
    /// Row-major from y = 0, with "0" for empty cells. On an 8-wide board, entry y * 8 + x is cell
    /// (x, y), the same numbering GetArrayIndex uses, and "0" is the string CreateBlock treats as
    /// no block.
    /// </summary>
    public string[] GetLayerBlockStr(int layer)
    {
        List<string> blocks = new List<string>();
        List<List<Block>> depth = this._blockLayerLIST[layer];
        for (int y = 0; y < this._heightCount; y++)
        {
            foreach (Block block in depth[y])
            {
                blocks.Add((block != null ? block.StrBlock : "0"));
            }
        }

        return blocks.ToArray();
    }
    
    public void OnDamage(Point pt, Block attacker, eDamageType dmgType, int damage = 1)
    {
        this.OnDamage(pt.x, pt.y, attacker, dmgType, damage);
    }

    public void OnDamage(int x, int y, Block attacker, eDamageType dmgType, int damage = 1)
    {
        TransferDamage(Static._topLayer, x, y, attacker, dmgType, damage);
    }

    /// <summary>
    /// Walks down from startLayer to 0 and stops at the first layer whose block's OnDamage returns
    /// true. With a top layer of 2, an empty layer 2 and a layer-1 block that takes the hit, layer
    /// 0 is never touched.
    /// </summary>
    public void TransferDamage(int startLayer, int x, int y, Block attacker, eDamageType dmgType, int damage)
    {
        for (int layer = startLayer; layer >= 0; layer--)
        {
            if (this.OnOneDamage(x, y, attacker, dmgType, damage, layer))
                break;
        }
    }

    public void OnBombDamage(int x, int y, Block attacker, eDamageType dmgType, int damage = 1)
    {
        // Follows the same path as OnDamage, from the top layer down.
        TransferDamage(Static._topLayer, x, y, attacker, dmgType, damage);
    }

    public bool OnOneDamage(int x, int y, Block attacker, eDamageType dmgType, int damage, int layer)
    {
        Block block = this.GetBlock(x, y, layer);
        if (block != null)
        {
            return block.OnDamage(attacker, x, y, dmgType, damage);
        }
        return false;
    }

    public Block DeleteBlock(int x, int y, int layer)
    {
        // With a null block and release set, SetBlock empties the cell and returns whatever was
        // there. An empty cell gives null and nothing is pooled.
        Block block = this.SetBlock(x, y, null, layer, true);
        if (block != null)
        {
            block.GetComponentGroup().InvokeComponent("ComponentDestroy", null);
            this.AddBlockObject(block);
        }

        return block;
    }

    /// <summary>
    /// X and Y are set before the range checks, so a rejected block still has its coordinates
    /// changed. Releasing with a block clears the cell only if it holds that same block. Releasing
    /// with null takes the occupant. Placing fills only an empty cell.
    /// </summary>
    public Block SetBlock(int x, int y, Block block, int layer = 1, bool release = false)
    {
        if (block != null)
        {
            block.X = x;
            block.Y = y;
        }

        if (0 > layer || 2 < layer) return null;

        List<List<Block>> layerLIST = this.GetLayer(layer);
        if (layerLIST == null) return null;

        // layerLIST.Count is the height given to CreateBlockArray.
        if (0 > x || this._widthCount <= x || 0 > y || layerLIST.Count <= y) return null;

        if (release)
        {
            if (block != null && layerLIST[y][x] != null)
            {
                if (layerLIST[y][x] == block)
                {
                    layerLIST[y][x] = null;
                }
            }
            else
            {
                block = layerLIST[y][x];
                layerLIST[y][x] = null;
            }
        }
        else
        {
            if (block != null && layerLIST[y][x] == null)
            {
                layerLIST[y][x] = block;
                if (block.gameObject.transform.parent != base.transform)
                {
                    Help.SetParent(block.gameObject.transform, base.transform, Help.eSetAttachType.RESTORE);
                }
            }
        }

        return block;
    }
    
    /// <summary>
    /// Does nothing unless the current stage step is under control. The press effect applies only
    /// when a target-layer block exists, but the BlockDrag child is enabled and started either way.
    /// </summary>
    public void StartBlockDrag(int x, int y)
    {
        var stageManager = InstanceAvatar.Get<StageManager>();
        if (stageManager.GetCurrStep._isUnderControll == false) return;

        this._blockDragX = x;
        this._blockDragY = y;
        Block block = this.GetBlock(x, y, Static._targetLayer);
        if (block != null)
        {
            BlockPush.Push(this._clickIncludeRange, this._clickIncludeRange, this._clickPushDist, this._clickScale, block, null, "PushEnd");
            block.SetAni("click");
            block.BlockScale = this._clickTargetBlockScale;
        }
        BlockDrag blockDrag = base.gameObject.GetComponentInChildren<BlockDrag>();
        blockDrag.enabled = true;
        blockDrag.DragStart();
    }

    
    /// <summary>
    /// No upper bound on y, so rows above the board count as creatable, while x must lie within the
    /// board width.
    /// </summary>
    public bool IsCreatablePos(int x, int y)
    {
        if (0 > x || this._widthCount <= x || 0 > y)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Move-limit cells are rejected first. Like IsCreatablePos, this sets no upper bound on y.
    /// </summary>
    public bool IsValidPosIndex(int x, int y)
    {
        if (IsMoveLimitPos(x, y))
            return false;
        
        if (0 > x || this._widthCount <= x || 0 > y)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same as IsValidPosIndex but also requires y below the board height.
    /// </summary>
    public bool IsValidPosIndexLimitY(int x, int y)
    {
        if (IsMoveLimitPos(x, y))
            return false;

        if (0 > x || this._widthCount <= x || 0 > y || this._heightCount <= y)
        {
            return false;
        }
        return true;
    }

    public Vector3 BlockPosToVector(int x, int y)
    {
        return new Vector3(x * this._blockSize, y * this._blockSize, 0.0f);
    }
    
    /// <summary>
    /// UP adds 1 to y because rows grow upward in local space. Both the source and target cells
    /// must hold a block with the Swap attribute, or nothing happens.
    /// </summary>
    public void DragResult(BlockDrag.eDragDirection dir, string turnStepName, string soundName, int layer = 1)
    {
        this._dragDir = dir;
        int destX = 0;
        int destY = 0;
        switch (dir)
        {
            case BlockDrag.eDragDirection.LEFT:
                destX = this._blockDragX - 1;
                destY = this._blockDragY;
                break;
            case BlockDrag.eDragDirection.UP:
                destX = this._blockDragX;
                destY = this._blockDragY + 1;
                break;
            case BlockDrag.eDragDirection.RIGHT:
                destX = this._blockDragX + 1;
                destY = this._blockDragY;
                break;
            case BlockDrag.eDragDirection.DOWN:
                destX = this._blockDragX;
                destY = this._blockDragY - 1;
                break;
            default:
                return;
        }

        if (this.IsBlockSwapEnable(this._blockDragX, this._blockDragY) == false)
            return;

        if (this.IsBlockSwapEnable(destX, destY) == false)
            return;

        Block dragBlock = this._blockLayerLIST[layer][this._blockDragY][this._blockDragX];
        Block swapTargetBlock = this._blockLayerLIST[layer][destY][destX];
        dragBlock.SetAni(dragBlock.IdleAniName);
        swapTargetBlock.SetAni(dragBlock.IdleAniName);
        // Grid indexes are swapped first. The transforms have not moved yet, so each localPosition
        // read below is still the other block's old spot, which becomes its target.
        this.SwapBlockIndex(dragBlock, swapTargetBlock);

        
        BlockMoveManager blockMoveManager = UnityEngine.Object.FindObjectOfType<BlockMoveManager>();
        dragBlock.ClearState();
        swapTargetBlock.ClearState();
        blockMoveManager.Move(dragBlock, swapTargetBlock.transform.localPosition, dragBlock.gameObject, "EndEvent");
        blockMoveManager.Move(swapTargetBlock, dragBlock.transform.localPosition, swapTargetBlock.gameObject, "EndEvent");
        StageManager stageManager = UnityEngine.Object.FindObjectOfType<StageManager>();
        // The turn step name given here decides what StageManager runs after the move, for example
        // BLOCK_DRAG_REVERSE from SetDragReverse.
        stageManager.NextStepName = turnStepName;

        var soundManager = InstanceAvatar.Get<SoundManager>();
        soundManager.PlayEffectSound(soundName);
    }

    public void SetDragReverse()
    {
        // Repeats the last direction from the drag origin, which now holds the other block, so
        // both blocks move back. The swap-fail sound plays.
        this.DragResult(this._dragDir, "BLOCK_DRAG_REVERSE", "SwapFail");
    }
    
    protected void InitPath()
    {
        // Built only once; later calls return at once.
        if (this._paths != null) return;

        this._paths = new PathSquare[this._widthCount, this._heightCount];

        var slotManager = InstanceAvatar.Get<StageSlotManager>();
        for (int y = 0; y < this._heightCount; y++)
        {
            for (int x = 0; x < this._widthCount; x++)
            {
                if (this._paths[x, y] == null)
                {
                    this._paths[x, y] = new PathSquare();
                    this._paths[x, y].X = x;
                    this._paths[x, y].Y = y;

                    if (slotManager.GetPad(x, y) == null)
                    {
                        // Cells with no pad get State 2.
                        this._paths[x, y].State = 2;
                    }
                }
            }
        }


        Point[] dirs = 
        {
            new Point(-1, 0),
            new Point(1, 0),
            new Point(0, -1),
            new Point(0, 1)
        };

        // Links each square to its up to four orthogonal neighbours that lie on the board. Edge
        // squares get fewer links.
        for (int y = 0; y < this._heightCount; y++)
        {
            for (int x = 0; x < this._widthCount; x++)
            {
                foreach (var pathPos in dirs)
                {
                    int pathX = x + pathPos.x;
                    int pathY = y + pathPos.y;
                    if (0 <= pathX && this._widthCount > pathX && 0 <= pathY && this._heightCount > pathY)
                    {
                        this._paths[x, y].neighbors.Add(this._paths[pathX, pathY]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// With isInit, every square is re-initialised, and squares whose target-layer block is not a
    /// normal block get State 1. Without isInit, the grid comes back as it was last left.
    /// </summary>
    public PathSquare[,] GetPath(bool isInit = true)
    {
        this.InitPath();
        for (int y = 0; y < this._heightCount; y++)
        {
            for (int x = 0; x < this._widthCount; x++)
            {
                if (isInit)
                {
                    this._paths[x, y].Init();
                    Block block = this.GetBlock(x, y, Static._targetLayer);
                    if (block != null && block.IsNormalBlock() == false)
                    {
                        this._paths[x, y].State = 1;
                    }
                }
            }
        }
        return this._paths;
    }


    public string GetCreateRandomBlock()
    {
        // Random.Range with ints excludes the upper bound, so every list entry is equally likely.
        // An empty list makes the index throw.
        int num = UnityEngine.Random.Range(0, this._preNewEmptyBlockIndexes.Count);
        return this._preNewEmptyBlockIndexes[num].ToString();
    }

    /// <summary>
    /// Only X, Y and the layer lists change here. The blocks are moved on screen separately.
    /// </summary>
    public void SwapBlockIndex(Block blockA, Block blockB, int layer = 1)
    {
        int indexX = blockA.X;
        int indexY = blockA.Y;
        blockA.X = blockB.X;
        blockA.Y = blockB.Y;
        blockB.X = indexX;
        blockB.Y = indexY;

        this._blockLayerLIST[layer][blockA.Y][blockA.X] = blockA;
        this._blockLayerLIST[layer][blockB.Y][blockB.X] = blockB;
    }

    /// <summary>
    /// False off the board, for an empty cell, or for a block without the Swap attribute.
    /// </summary>
    protected bool IsBlockSwapEnable(int x, int y, int layer = 1)
    {
        if (0 > x || this._widthCount <= x || 0 > y || this._heightCount <= y)
        {
            return false;
        }

        Block block = this._blockLayerLIST[layer][y][x];
        if (block == null)
        {
            return false;
        }

        if (block.hasAttribute(Block.eAttribute.Swap) == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Takes the first pooled block for the string out of the pool and activates it. Returns null
    /// when there is none.
    /// </summary>
    protected Block GetBlockObject(string strBlock)
    {
        Block block = null;
        if (this._createdBlocks.ContainsKey(strBlock))
        {
            List<Block> list = this._createdBlocks[strBlock];
            if (0 < list.Count)
            {
                block = list[0];
                list.RemoveAt(0);
                block.gameObject.SetActive(true);
            }
        }

        return block;
    }

    public void AddBlockObject(Block block)
    {
        // Both guards stop a block from being queued twice, whether it is waiting in the reserved
        // list or already pooled.
        if (this._reservedBlocks.Contains(block))
        {
            return;
        }

        if (this._createdBlocks.ContainsKey(block.StrBlock) && this._createdBlocks[block.StrBlock].Contains(block))
        {
            return;
        }

        block.ClearState();
        block.InvokeComponent("AniStop", null, null);
        block.addState(Block.eState.RESERVE);
        block.enabled = false;
        block.RemoveEffect();
        // The cell is cleared only if the block still occupies its own cell, so a block that has
        // already been replaced there doesn't wipe its successor.
        if (this.GetBlock(block.X, block.Y, block.Layer) == block)
        {
            this.SetBlock(block.X, block.Y, block, block.Layer, true);
        }

        block.transform.localPosition = Vector3.zero;

        Production_Wagon_Flower productionWagonFlower = block.GetComponentInChildren<Production_Wagon_Flower>();
        if (productionWagonFlower != null)
        {
            // Any Production_Wagon_Flower child is detached and destroyed, so a reused block
            // doesn't carry it.
            productionWagonFlower.gameObject.transform.parent = null;
            productionWagonFlower.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(productionWagonFlower.gameObject);
        }

        Singleton<EventBlocks>.Instance.RemoveEventBlock(block);
        this._reservedBlocks.Add(block);
        block.gameObject.SetActive(false);
        if (block.transform.parent != base.transform)
        {
            Help.SetParent(block.gameObject.transform, base.transform, Help.eSetAttachType.RESTORE);
        }
    }

    /// <summary>
    /// Adds each reserved block to the pool list for its string, creating the list if needed. A
    /// block already pooled is logged and not added again.
    /// </summary>
    protected void ChangeBlockFromReserved()
    {
        foreach (Block block in this._reservedBlocks)
        {
            if (this._createdBlocks.ContainsKey(block.StrBlock) == false)
            {
                this._createdBlocks.Add(block.StrBlock, new List<Block>());
            }

            List<Block> list = this._createdBlocks[block.StrBlock];
            block.gameObject.SetActive(false);
            if (list.Contains(block) == false)
            {
                list.Add(block);
            }
            else
            {
                RenviliaLog.LogE(string.Format("Already contains block hashcode[{0}] Index[{1}] X[{2}]Y[{3}]", block.GetHashCode(), block.Index, block.X, block.Y));
            }
        }

        this._reservedBlocks.Clear();
    }

    /// <summary>
    /// The first non-zero value becomes the base and later non-zero values go in brackets. For (0,
    /// 5, 0, 7, 9), the scan stops at position 1 with "5", the bracket scan starts at 2 and gives
    /// "7,9", and the result is "5[7,9]". All zeros give "0".
    /// </summary>
    public string MakeStrBlock(params int[] data)
    {
        string strBlock = "0";
        int index = 0;
        for (; index < data.Length; index++)
        {
            if (data[index] != 0)
            {
                strBlock = data[index].ToString();
                break;
            }
        }

        index += 1;

        string attValues = string.Empty;
        if (index < data.Length)
        {
            for (int i = index; i < data.Length; i++)
            {
                if (data[i] != 0)
                {
                    // A comma goes only between non-zero values, so (5, 7, 0) gives "5[7]".
                    if (!string.IsNullOrEmpty(attValues))
                    {
                        attValues += ",";
                    }
                    attValues += data[i].ToString();
                }
            }
        }

        if (!string.IsNullOrEmpty(attValues))
        {
            strBlock += "[" + attValues + "]";
        }

        return strBlock;
    }

    /// <summary>
    /// A cell keeps its block only when a block is there and, if isEnableDamage is set, it can be
    /// damaged, and it has every listed attribute. Every other cell is set to null. An empty
    /// attributes array lets every block pass.
    /// </summary>
    public void SetValidBlocks(int layer, bool isEnableDamage, Block.eAttribute[] attributes)
    {
        for (int y = 0; y < this._heightCount; y++)
        {
            for (int x = 0; x < this._widthCount; x++)
            {
                Block block = this.GetBlock(x, y, 1);
                if (block == null)
                {
                    this.validBlocks[y, x] = null;
                }
                else if (isEnableDamage && block.IsEnableDamage() == false)
                {
                    this.validBlocks[y, x] = null;
                }
                else
                {

                    int i = 0;
                    for (; i < attributes.Length; i++)
                    {
                        if (block.hasAttribute(attributes[i]) == false)
                        {
                            this.validBlocks[y, x] = null;
                            break;
                        }
                    }

                    // i stops short of the array length only when an attribute was missing and the
                    // cell was already nulled.
                    if (i < attributes.Length) continue;

                    this.validBlocks[y, x] = block;
                }
            }
        }
    }

    public int GetArrayIndex(Block block)
    {
        // Row-major index: on an 8-wide board, (3, 2) gives 2 * 8 + 3 = 19.
        return block.Y * this._widthCount + block.X;
    }

    public int GetArrayIndex(int x, int y)
    {
        return y * this._widthCount + x;
    }

    public Point GetPointFromIndex(int index)
    {
        return new Point(index / this._widthCount, index % this._widthCount);
    }

    /// <summary>
    /// Static helper that uses the instance registered in Awake, so it needs a live BlockManager.
    /// </summary>
    public static Vector3 GetLocalPosition(int x, int y)
    {
        return new Vector3(x * InstanceAvatar.Get<BlockManager>()._blockSize, y * InstanceAvatar.Get<BlockManager>()._blockSize, 0.0f);
    }
}

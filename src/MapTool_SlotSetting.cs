/*
 * Runs the map tool's slot editing popup. A click on a board cell goes through
 * _mtBlockClicks.onClick to the install or delete handler that SetWork chose, and that handler
 * edits both the BlockManager board and the current StageXmlData. After an edit the handler calls
 * UpdateXmlBlockData, recounts the affected objects from the stage's layer strings with a Find
 * method, and lets UpdateInfo redraw the count labels. A slot link takes two clicks, and the
 * half-made link in _inSlotLink is undone by CancelSlotLink whenever the mode changes or the popup
 * closes.
 */
using UnityEngine;

public class MapTool_SlotSetting : BasePopup
{
    /// <summary>
    /// Click modes, each mapped to one handler in SetWork; NONE and MAX match no case, so a SetWork
    /// call with them leaves the previous handler attached.
    /// </summary>
    public enum eWork
    {
        NONE = -1,
        SLOT_ADD,
        SLOT_DEL,
        SLOT_LINK,
        SLOT_LINK_DEL,
        SLOT_MOLE_GEN,
        SLOT_MOLE_GEN_DEL,
        SLOT_DROP,
        SLOT_DROP_DEL,
        MAX,
    }
    /// <summary>
    /// Sub-popup choices: the value is the index into _popupSlotSettings and also picks the
    /// starting eWork in OpenSlotSettingPopup.
    /// </summary>
    public enum eSlotSettingWork
    {
        SLOT,
        LINK,
        MOLE,
        DROP,
        MAX,
    }
    protected eWork			_work			= eWork.NONE;
    /// <summary>
    /// Number of empty pads in the stage as reported by GetEmptyPad; DeleteSlot compares it with
    /// _maxSlotDelete before removing another pad.
    /// </summary>
    protected int			_currSlotDelete	= 0;
    /// <summary>
    /// IN end of a link whose OUT end has not been clicked yet; null when no link is pending.
    /// </summary>
    protected BlockComponent_SlotLink	_inSlotLink;
    /// <summary>
    /// Block string of what the pending IN end replaced, so CancelSlotLink can recreate it; empty
    /// when nothing was there.
    /// </summary>
    protected string		_prevStrBlock	= string.Empty;
    public UILabel			_uiSlotAdd;
    public UILabel			_uiSlotDelete;

    // 추가할 수 있는 pad 인덱스 리스트
    public	int[]			_padIndexes		= new int[] { 10001, 10003 };
    /// <summary>
    /// DeleteSlot refuses to empty another pad once _currSlotDelete reaches this cap.
    /// </summary>
    public	int				_maxSlotDelete	= 24;

    // 슬롯 연결기
    protected int			_currSlotLink	= 0;
    /// <summary>
    /// Cap on completed link pairs, not on single link blocks.
    /// </summary>
    public int				_maxSlotLink	= 8;
    /// <summary>
    /// Block index of both link ends; FindSlotLink also searches the layer strings for it as text.
    /// </summary>
    public	int				_slotLinkBlockIndex = 2014;
    public UILabel			_uiSlotLink;
    public UILabel			_uiSlotLinkDelete;

    // 두더지 생성기
    protected int			_currMolePoint	= 0;
    public int				_maxMolePoint	= 8;
    /// <summary>
    /// Block index of mole generators, also used as the search text in FindMoleGenCount.
    /// </summary>
    public int				_moleGenBlockIndex = 2012;
    public UILabel			_uiMolePoint;
    public UILabel			_uiMolePointDelete;
    public UIButton			_btnMolePoint;

    // 드랍 포인트
    protected int			_currDropPoint	= 0;
    public int				_maxDropPoint	= 8;
    /// <summary>
    /// Block index of drop points, also used as the search text in FindDropPoint.
    /// </summary>
    public int				_dropPointBlockIndex = 2010;
    public UILabel			_uiDropPoint;
    public UILabel			_uiDropPointDelete;
    public UIButton			_btnDropPoint;

    // 현재 설정 중인 슬롯 설정
    public UIToggle			_uiInitializeButton;

    // 슬롯 최소
    public int				_minimumCreateBlockPos	= 2;

    public MapTool_BlockClicks	_mtBlockClicks;
    public StageSlotManager _stagePadManager;
    /// <summary>
    /// Sub-popups indexed by eSlotSettingWork value; their order must follow that enum.
    /// </summary>
    public BasePopup[]			_popupSlotSettings;

    /// <summary>
    /// Opens in SLOT_ADD mode, enables the mole or drop button from the stage missions, and
    /// recounts everything before the labels are drawn.
    /// </summary>
    public override void OnWindow()
    {
        base.OnWindow();

        _prevStrBlock = string.Empty;
        _uiInitializeButton.value = true;
        SetWork((int)eWork.SLOT_ADD);

        // 두더지
        _btnMolePoint.isEnabled = false;
        _btnDropPoint.isEnabled = false;

        StageXmlData sd = InstanceAvatar.Get<StageManager>().SD;
        // The loop stops at the first DefenceMonster or BlockHitPos mission, so at most one of the
        // two buttons gets enabled; a stage with neither leaves both disabled.
        foreach (StageMission mission in sd.StageMissions)
        {
            if (mission.MissionType == StageMission.eMissionType.DefenceMonster)
            {
                _btnMolePoint.isEnabled = true;
                break;
            }
            else if (mission.MissionType == StageMission.eMissionType.BlockHitPos)
            {
                _btnDropPoint.isEnabled = true;
                break;
            }
        }

        // The counters must be refreshed before UpdateInfo, which only formats the cached values.
        FindDeleteSlot();
        FindSlotLink();
        FindMoleGenCount();
        FindDropPoint();

        UpdateInfo();

    }

    /// <summary>
    /// Detaches the click handler first so board clicks stop editing the stage, then drops any
    /// pending link and hides link lines.
    /// </summary>
    public override void OnClose()
    {
        _mtBlockClicks.onClick = null;
        CancelSlotLink();
        DrawSlotLinkLine(false);
        InstanceAvatar.Get<MapTool_Info>().ShowBody();
        base.OnClose();
    }

    /// <summary>
    /// Sets _work to SLOT_ADD but leaves _mtBlockClicks.onClick as it was, then pushes block data
    /// and recounts every counter.
    /// </summary>
    public void Init()
    {
        _work = eWork.SLOT_ADD;
        _currSlotDelete = 0;
        UpdateXmlBlockData();
        FindDeleteSlot();
        FindSlotLink();
        FindMoleGenCount();
        FindDropPoint();
        UpdateInfo();
    }

    /// <summary>
    /// Only shows UI text 16301; the handlers have already written their edits into the stage data.
    /// </summary>
    public void Save()
    {
        Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16301), string.Empty, string.Empty, "Alram");
    }

    /// <summary>
    /// Hides this popup through BasePopup.OnClose, bypassing this class's OnClose, so the body is
    /// not shown and link lines stay drawn. It then opens the sub-popup whose index is _num_data
    /// and sets the matching click mode; _num_data must be a valid index into _popupSlotSettings.
    /// </summary>
    public void OpenSlotSettingPopup(UIData uiData)
    {
        _mtBlockClicks.onClick = null;
        CancelSlotLink();
        DrawSlotLinkLine(true);
        base.OnClose();
        InstanceAvatar.Get<RenviliaDof>().OffDof();

        _popupSlotSettings[uiData._num_data].OnWindow();

        switch (uiData._num_data)
        {
        case (int)eSlotSettingWork.SLOT:
            SetWork((int)eWork.SLOT_ADD);
            break;

        case (int)eSlotSettingWork.LINK:
            SetWork((int)eWork.SLOT_LINK);
            break;

        case (int)eSlotSettingWork.MOLE:
            SetWork((int)eWork.SLOT_MOLE_GEN);
            break;

        case (int)eSlotSettingWork.DROP:
            SetWork((int)eWork.SLOT_DROP);
            break;
        }
    }

    /// <summary>
    /// The int is cast straight to eWork. Cancelling a pending link before the handler is swapped
    /// keeps an IN end from being left without its OUT end.
    /// </summary>
    public void SetWork(int work)
    {
        eWork inWork = (eWork)work;

        _work = inWork;
        CancelSlotLink();

        switch (_work)
        {
        case eWork.SLOT_ADD:
            _mtBlockClicks.onClick = InstallSlot;
            break;

        case eWork.SLOT_DEL:
            _mtBlockClicks.onClick = DeleteSlot;
            break;

        case eWork.SLOT_LINK:
            _mtBlockClicks.onClick = InstallSlotLink;
            break;

        case eWork.SLOT_LINK_DEL:
            _mtBlockClicks.onClick = DeleteSlotLink;
            break;

        case eWork.SLOT_MOLE_GEN:
            _mtBlockClicks.onClick = InstallMoleGen;
            break;

        case eWork.SLOT_MOLE_GEN_DEL:
            _mtBlockClicks.onClick = DeleteMoleGen;
            break;

        case eWork.SLOT_DROP:
            _mtBlockClicks.onClick = InstallSlotDrop;
            break;

        case eWork.SLOT_DROP_DEL:
            _mtBlockClicks.onClick = DeleteSlotDrop;
            break;
        }
    }

    /// <summary>
    /// Resets slots, links, mole generators and drop points in that order, each recounting and
    /// refreshing on its own.
    /// </summary>
    public void AllReset()
    {
        ResetSlot();
        ResetLink();
        ResetMole();
        ResetDrop();
    }

    /// <summary>
    /// Puts the default pad on every board cell that has none, then recounts empty pads.
    /// </summary>
    public void ResetSlot()
    {
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

        for (int y = 0; y < InstanceAvatar.Get<BlockManager>()._heightCount; y++)
        {
            for (int x = 0; x < InstanceAvatar.Get<BlockManager>()._widthCount; x++)
            {
                if (InstanceAvatar.Get<StageManager>().PadMgr.GetPad(x, y) == null)
                    InstallSlot(x, y);
            }
        }
        FindDeleteSlot();
    }

    /// <summary>
    /// Deleting each cell's link block also removes its partner. Afterwards any stage block entries
    /// with the link index are removed as well, before block data is updated and counts are redone.
    /// </summary>
    public void ResetLink()
    {
        BlockManager blockManager = InstanceAvatar.Get<BlockManager>();
        for (int y = 0; y < blockManager._heightCount; y++)
        {
            for (int x = 0; x < blockManager._widthCount; x++)
            {
                DeleteSlotLink(x, y);
            }
        }
        StageXmlData sd = InstanceAvatar.Get<StageManager>().SD;
        sd.DeleteBlocksByIndex(_slotLinkBlockIndex);

        UpdateXmlBlockData();
        FindSlotLink();
        UpdateInfo();
    }

    /// <summary>
    /// Clears mole generator blocks on the bottom layer cell by cell, then removes their index from
    /// the stage data before recounting.
    /// </summary>
    public void ResetMole()
    {
        BlockManager blockManager = InstanceAvatar.Get<BlockManager>();
        for (int y = 0; y < blockManager._heightCount; y++)
        {
            for (int x = 0; x < blockManager._widthCount; x++)
            {
                DeleteBlock(x, y, Static._bottomLayer, _moleGenBlockIndex);
            }
        }
        StageXmlData sd = InstanceAvatar.Get<StageManager>().SD;
        sd.DeleteBlocksByIndex(_moleGenBlockIndex);
        UpdateXmlBlockData();
        FindMoleGenCount();
        UpdateInfo();
    }

    /// <summary>
    /// Same sequence as ResetMole, applied to drop point blocks.
    /// </summary>
    public void ResetDrop()
    {
        BlockManager blockManager = InstanceAvatar.Get<BlockManager>();
        for (int y = 0; y < blockManager._heightCount; y++)
        {
            for (int x = 0; x < blockManager._widthCount; x++)
            {
                DeleteBlock(x, y, Static._bottomLayer, _dropPointBlockIndex);
            }
        }
        StageXmlData sd = InstanceAvatar.Get<StageManager>().SD;
        sd.DeleteBlocksByIndex(_dropPointBlockIndex);
        UpdateXmlBlockData();
        FindDropPoint();
        UpdateInfo();
    }

    /// <summary>
    /// Turns the cell into a pad with the two pad indexes; the true flag is the only difference
    /// from the removal call in DeleteSlot.
    /// </summary>
    protected void InstallSlot(int x, int y)
    {
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();
        stage.ChangePad(x, y, new int[] { 10001, 10003 }, 8, true);
        FindDeleteSlot();

        UpdateInfo();
    }

    protected void DeleteSlot(int x, int y)
    {
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

        int minBlockCount = stage.GetMinimumCreateBlackPos();
        if (y == InstanceAvatar.Get<BlockManager>()._heightCount - 1 && _minimumCreateBlockPos >= minBlockCount)
        {
            // The message reports the stage's minimum block count for the top row.
            Popup_MessageBox.Create(string.Format("최상단은 최소 {0}개가 필요합니다", minBlockCount), "UIErrorSnd", string.Empty, "Alram");
            return;
        }

        // Layers are tried from 2 down to 0, so one click removes only the topmost block. The pad
        // itself is removed only by a click on a cell with no block left.
        for (int deleteLayer = 2; deleteLayer >= 0; deleteLayer--)
        {
            if (DeleteBlock(x, y, deleteLayer))
            {
                UpdateXmlBlockData();
                UpdateInfo();

                return;
            }
        }

        // The pad limit is checked only after blocks are handled, so blocks can still be cleared
        // once the limit is reached.
        if (_maxSlotDelete <= _currSlotDelete)
        {
            Popup_MessageBox.Create("더 이상 삭제할 수 없습니다", string.Empty, string.Empty, "Alram");
            return;
        }

        // The false flag removes the pad; the empty pad count is then re-read from the stage.
        stage.ChangePad(x, y, new int[] { 10001, 10003 }, 8, false);
        FindDeleteSlot();
        UpdateInfo();
    }

    /// <summary>
    /// Returns true when a block was removed; deleteIndex 0 means any block. Removing a link end
    /// also removes its partner at LinkPoint on the same layer. Each removed cell is written back
    /// as "0" into the layer data so the board and the stage strings agree.
    /// </summary>
    protected bool DeleteBlock(int x, int y, int layer, int deleteIndex = 0)
    {
        // SetBlock with null removes the block from the board and returns the block that was
        // there. A block of another index than deleteIndex is put back and false is returned.
        Block block = InstanceAvatar.Get<BlockManager>().SetBlock(x, y, null, layer, true);
        if (block != null)
        {
            if ((deleteIndex != 0) && (block.Index != deleteIndex))
                return null == InstanceAvatar.Get<BlockManager>().SetBlock(x, y, block, layer);

            BlockComponent_SlotLink cp = block.GetBlockComponent(Block.eAttribute.SlotLink) as BlockComponent_SlotLink;
            if (cp != null)
            {
                Block outBlock = InstanceAvatar.Get<BlockManager>().SetBlock(cp.LinkPoint.x, cp.LinkPoint.y, null, layer, true);
                if (outBlock != null)
                {
                    SetBlockData(outBlock.X, outBlock.Y, "0", layer);
                    Destroy(outBlock.gameObject);
                }
            }
            SetBlockData(x, y, "0", layer);
            Destroy(block.gameObject);
            return true;
        }
        return false;
    }

    protected void InstallMoleGen(int x, int y)
    {
        // Mole generators may only go on the bottom row, y == 0.
        if (y != 0)
        {
            Popup_MessageBox.Create("두더지 생성기는 최하단에만 설치할 수 있습니다", "UIErrorSnd", string.Empty, "Alram");
            return;
        }
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();
        // PadBlocks is row-major: cell (x, y) is entry x + y * width, so (3, 0) on a 9-wide board
        // is entry 3. A value of 0 marks a cell without a pad.
        if (stage.PadBlocks[x + y * InstanceAvatar.Get<BlockManager>()._widthCount] == 0)
        {
            Popup_MessageBox.Create("여기에는 설치할 수 없습니다", "UIErrorSnd", string.Empty, "Alram");
            return;
        }

        if (_currMolePoint >= _maxMolePoint)
        {
            Popup_MessageBox.Create(string.Format("최고 {0}개까지 설정할 수 있습니다", _maxMolePoint), "UIErrorSnd", string.Empty, "Alram");
            return;
        }

        BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_moleGenBlockIndex);
        // Whatever sits on the generator's layer at this cell is cleared first, so the new block
        // does not stack on it.
        DeleteBlock(x, y, blockInfo._layer);

        InstanceAvatar.Get<BlockManager>().CreateBlock(x, y, new int[] { _moleGenBlockIndex });
        UpdateXmlBlockData();
        FindMoleGenCount();
        UpdateInfo();
    }

    /// <summary>
    /// Only a block with the mole generator index is removed; DeleteBlock puts any other block
    /// back, and then nothing is recounted.
    /// </summary>
    protected void DeleteMoleGen(int x, int y)
    {
        BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_moleGenBlockIndex);
        bool deleted = DeleteBlock(x, y, blockInfo._layer, _moleGenBlockIndex);
        if (deleted)
        {
            UpdateXmlBlockData();
            FindMoleGenCount();
            UpdateInfo();
        }
    }

    /// <summary>
    /// Two-click flow: the first click places an IN end and keeps it in _inSlotLink. The second
    /// click places the OUT end, points both ends at each other, and appends the pair to the
    /// stage's SlotFunctions.
    /// </summary>
    protected void InstallSlotLink(int x, int y)
    {
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();
        if (stage.PadBlocks[x + y * InstanceAvatar.Get<BlockManager>()._widthCount] == 0)
        {
            Popup_MessageBox.Create("여기에는 설치할 수 없습니다", "UIErrorSnd", string.Empty, "Alram");
            return;
        }

        // The limit counts finished pairs, so it is checked on both the first and the second
        // click.
        if (_currSlotLink >= _maxSlotLink)
        {
            Popup_MessageBox.Create(string.Format("최고 {0}개까지 설정할 수 있습니다", _maxSlotLink), "UIErrorSnd", string.Empty, "Alram");
            return;
        }

        if (_inSlotLink != null)
        {
            // The OUT end may not be placed on the IN end's own cell.
            if (_inSlotLink.myBlock.X == x && _inSlotLink.myBlock.Y == y)
            {
                Popup_MessageBox.Create("같은 곳에 설정할 수 없습니다", "UIErrorSnd", string.Empty, "Alram");
                return;
            }
            _inSlotLink.LinkPoint = new Point(x, y);
            BlockComponent_SlotLink cp = InstanceAvatar.Get<BlockManager>().CreateBlock(x, y, new int[1] { _slotLinkBlockIndex }).GetBlockComponent(Block.eAttribute.SlotLink) as BlockComponent_SlotLink;
            cp.LinkAttribute = BlockComponent_SlotLink.eLinkAttribute.OUT;
            cp.LinkPoint = new Point(_inSlotLink.myBlock.X, _inSlotLink.myBlock.Y);

            // Create XmlData
            StageXmlData.SlotFunction[] weldData = new StageXmlData.SlotFunction[2] { new StageXmlData.SlotFunction(), new StageXmlData.SlotFunction() };
            weldData[0].Index = _slotLinkBlockIndex;
            weldData[0].Position = new Point(_inSlotLink.myBlock.X, _inSlotLink.myBlock.Y);
            // Each entry stores its partner's position and its own attribute as "x;y;attr". An IN
            // end at (1,2) linked to (4,5) gets "4;5;" followed by the IN attribute name.
            weldData[0].AddData = string.Format("{0};{1};{2}", x, y, _inSlotLink._linkAttribute.ToString());
            weldData[1].Index = _slotLinkBlockIndex;
            weldData[1].Position = new Point(x, y);
            weldData[1].AddData = string.Format("{0};{1};{2}", _inSlotLink.myBlock.X, _inSlotLink.myBlock.Y, cp._linkAttribute.ToString());

            // SlotFunctions is an array, so it is copied to a list, extended by the pair and
            // stored back.
            System.Collections.Generic.List<StageXmlData.SlotFunction> slotFunc = new System.Collections.Generic.List<StageXmlData.SlotFunction>(stage.SlotFunctions);
            slotFunc.Add(weldData[0]);
            slotFunc.Add(weldData[1]);
            stage.SlotFunctions = slotFunc.ToArray();

            // Clearing the pending state means CancelSlotLink will no longer remove this finished
            // IN end.
            _inSlotLink = null;
            _prevStrBlock = string.Empty;
            _currSlotLink++;
        }
        else
        {
            // First click: the block on the link layer is remembered as a string for
            // CancelSlotLink, then layer 0 is cleared and the IN end is created.
            BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_slotLinkBlockIndex);

            Block oldBlock = InstanceAvatar.Get<BlockManager>().GetBlock(x, y, blockInfo._layer);
            if (oldBlock != null)
                _prevStrBlock = oldBlock.StrBlock;
            
            DeleteBlock(x, y, 0);

            Block myBlock = InstanceAvatar.Get<BlockManager>().CreateBlock(x, y, new int[1] { _slotLinkBlockIndex });
            _inSlotLink = myBlock.GetBlockComponent(Block.eAttribute.SlotLink) as BlockComponent_SlotLink;
            _inSlotLink.LinkAttribute = BlockComponent_SlotLink.eLinkAttribute.IN;
        }
        UpdateXmlBlockData();
        FindSlotLink();
        UpdateInfo();
    }

    /// <summary>
    /// Only a link block is removed, together with its partner; other blocks are put back and
    /// nothing is recounted.
    /// </summary>
    protected void DeleteSlotLink(int x, int y)
    {
        BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_slotLinkBlockIndex);
        
        bool deleted = DeleteBlock(x, y, blockInfo._layer, _slotLinkBlockIndex);
        if (deleted)
        {
            UpdateXmlBlockData();

            FindSlotLink();
            UpdateInfo();
        }
    }

    /// <summary>
    /// Removes the pending IN end from layer 0 and, if it displaced a block, recreates that block
    /// from the saved string.
    /// </summary>
    protected void CancelSlotLink()
    {
        if (_inSlotLink != null)
        {
            DeleteBlock(_inSlotLink.myBlock.X, _inSlotLink.myBlock.Y, 0);

            if (!string.IsNullOrEmpty(_prevStrBlock))
                InstanceAvatar.Get<BlockManager>().CreateBlock(_inSlotLink.myBlock.X, _inSlotLink.myBlock.Y, _prevStrBlock, true);
            
            _inSlotLink = null;
            _prevStrBlock = string.Empty;
        }
    }

    /// <summary>
    /// Same pad and limit checks as links, but places one drop point block; unlike mole generators,
    /// any row is allowed.
    /// </summary>
    protected void InstallSlotDrop(int x, int y)
    {
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();
        if (stage.PadBlocks[x + y * InstanceAvatar.Get<BlockManager>()._widthCount] == 0)
        {
            Popup_MessageBox.Create("여기에는 설치할 수 없습니다", "UIErrorSnd", string.Empty, "Alram");
            return;
        }

        if (_currDropPoint >= _maxDropPoint)
        {
            Popup_MessageBox.Create(string.Format("최고 {0}개까지 설정할 수 있습니다", _maxDropPoint), "UIErrorSnd", string.Empty, "Alram");
            return;
        }

        BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_dropPointBlockIndex);
        DeleteBlock(x, y, blockInfo._layer);

        InstanceAvatar.Get<BlockManager>().CreateBlock(x, y, new int[1] { _dropPointBlockIndex });
        UpdateXmlBlockData();
        FindDropPoint();
        UpdateInfo();
    }

    /// <summary>
    /// Only a drop point block is removed; other blocks are put back and nothing is recounted.
    /// </summary>
    protected void DeleteSlotDrop(int x, int y)
    {
        BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_dropPointBlockIndex);
        bool deleted = DeleteBlock(x, y, blockInfo._layer, _dropPointBlockIndex);
        if (deleted)
        {
            UpdateXmlBlockData();
            FindDropPoint();
            UpdateInfo();
        }
    }

    /// <summary>
    /// Writes strBlock into the array from GetLayerBlocks at y * width + x; (2, 3) on a 9-wide
    /// board is index 29. Nothing is written when there is no stage.
    /// </summary>
    protected void SetBlockData(int x, int y, string strBlock, int layer)
    {
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();
        if (stage != null)
        {
            int index = y * InstanceAvatar.Get<BlockManager>()._widthCount + x;
            string[] blocks = stage.GetLayerBlocks(layer);
            blocks[index] = strBlock;
        }
    }

    protected void FindDeleteSlot()
    {
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();
        _currSlotDelete = stage.GetEmptyPad();
    }

    /// <summary>
    /// Counts layer entries whose string contains the link index and halves the total, since each
    /// link is an IN and an OUT block. With a pending IN end, 5 matches give 5 / 2 = 2 pairs. It
    /// also redraws every link line.
    /// </summary>
    protected void FindSlotLink()
    {
        BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_slotLinkBlockIndex);
        _currSlotLink = 0;
        string findString = _slotLinkBlockIndex.ToString();
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

        foreach (string str in stage.GetLayerBlocks(blockInfo._layer))
        {
            if (str.Contains(findString))
                _currSlotLink++;
        }
        _currSlotLink /= 2;
        DrawSlotLinkLine(true);
    }

    /// <summary>
    /// Each layer entry containing the generator index counts as one generator.
    /// </summary>
    protected void FindMoleGenCount()
    {
        BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_moleGenBlockIndex);
        _currMolePoint = 0;
        string findString = _moleGenBlockIndex.ToString();
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

        foreach (string str in stage.GetLayerBlocks(blockInfo._layer))
        {
            if (str.Contains(findString))
                _currMolePoint++;
        }
    }

    /// <summary>
    /// Each layer entry containing the drop point index counts as one drop point.
    /// </summary>
    protected void FindDropPoint()
    {
        BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_dropPointBlockIndex);
        _currDropPoint = 0;
        string findString = _dropPointBlockIndex.ToString();
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

        foreach (string str in stage.GetLayerBlocks(blockInfo._layer))
        {
            if (str.Contains(findString))
                _currDropPoint++;
        }
    }

    /// <summary>
    /// Install labels show how many more can be placed and delete labels how many exist: 3 of 8
    /// links reads "X 5" and "X 3". Slot labels differ: add shows the empty pad count, delete shows
    /// _maxSlotDelete minus it, e.g. 24 - 5 = 19.
    /// </summary>
    protected void UpdateInfo()
    {
        _uiSlotAdd.text = string.Format("X {0}", _currSlotDelete);
        _uiSlotDelete.text = string.Format("X {0}", _maxSlotDelete - _currSlotDelete);

        _uiSlotLink.text = string.Format("X {0}", _maxSlotLink - _currSlotLink);
        _uiSlotLinkDelete.text = string.Format("X {0}", _currSlotLink);

        _uiMolePoint.text = string.Format("X {0}", _maxMolePoint - _currMolePoint);
        _uiMolePointDelete.text = string.Format("X {0}", _currMolePoint);

        _uiDropPoint.text = string.Format("X {0}", _maxDropPoint - _currDropPoint);
        _uiDropPointDelete.text = string.Format("X {0}", _currDropPoint);
    }

    /// <summary>
    /// Asks the stage to rebuild its block data after board edits; every handler calls it before
    /// recounting.
    /// </summary>
    protected void UpdateXmlBlockData()
    {
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();
        stage.UpdateBlockData();
    }

    /// <summary>
    /// Scans every cell on the link layer and turns the line of each link component on or off.
    /// </summary>
    protected void DrawSlotLinkLine(bool show)
    {
        BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_slotLinkBlockIndex);
        BlockManager blockManager = InstanceAvatar.Get<BlockManager>();

        for (int y = 0; y < blockManager._heightCount; y++)
        {
            for (int x = 0; x < blockManager._widthCount; x++)
            {
                Block block = blockManager.GetBlock(x, y, blockInfo._layer);
                if (block != null)
                {
                    BlockComponent_SlotLink comp = block.GetBlockComponent(Block.eAttribute.SlotLink) as BlockComponent_SlotLink;
                    if (comp != null)
                    {
                        comp.OnDrawLine(show);
                    }
                }
            }
        }
    }
}

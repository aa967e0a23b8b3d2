/*
 * Popup that edits the stage's blocks one cell at a time. While it is open, grid clicks go to
 * InstallBlock, which acts on `_blockIndex`. Mode values skip the cell, clear it, or rebuild its
 * blocks; any other value is a block index. A block index is checked against placement rules,
 * turned into a block string and created through BlockManager, and the stage records are updated.
 * After each change every MapTool_UsedBlock recounts its label. InstallAll and ExecuteDeleteAll
 * apply the same kind of work to the whole grid.
 */
using System.Linq;

public class MapTool_BlockSetting : BasePopup
{
	/// <summary>
	/// 배치하는 방식
	/// </summary>
	protected enum eBlockWork : int
	{
		/// <summary>
		/// 작업을 하지 않습니다
		/// </summary>
		DONOTWORK = -2,

		/// <summary>
		/// 옵션을 제외시킨 블럭을 생성합니다
		/// </summary>
		DELETE_OPTION = -1,

		/// <summary>
		/// 블럭을 삭제합니다
		/// </summary>
		DELETE,

		/// <summary>
		/// 블럭을 설치합니다
		/// </summary>
		INSTALL,
	}


	public UIPanel _panel;
	public UIGrid _uiGrid;
	public MapTool_BlockClicks _mtBlockClicks;
	public UIButton _uiInitialSelectBlock;
	public MapTool_UsedBlock[] _blockInfo;
	
	/// <summary>
	/// Shared by block indexes and eBlockWork modes. InstallBlock treats -2, -1 and 0 as modes and
	/// every other value as a block index to install.
	/// </summary>
	protected int _blockIndex;
	/// <summary>
	/// Maps each block index to its usage counter; when `_blockInfo` repeats an index, the first
	/// entry wins.
	/// </summary>
	protected System.Collections.Generic.Dictionary<int, MapTool_UsedBlock> _dicUseBlockLIST = new System.Collections.Generic.Dictionary<int, MapTool_UsedBlock>();

	/// <summary>
	/// Block index that InstallAll places on every empty cell that has a pad.
	/// </summary>
	public int _installAllBlockIndex = 2016;

	/// <summary>
	/// 덮개방해 장애물이 설치가능한 블럭들의 인덱스 리스트
	/// </summary> 
	public System.Collections.Generic.List<int> _coverObstacleTargetIndexes = new System.Collections.Generic.List<int>(){
		1,
		2,
		3,
		4,
		5,
		6,
		2001,
		2002,
		2004,
		2005,
		2008,
		2016,
	};

	private void Awake()
	{
		// Registering lets MapTool_SelectDynamite and MapTool_TransitionSetup reach this popup
		// through InstanceAvatar.
		InstanceAvatar.Add(this);

		foreach(var block in _blockInfo)
		{
			if(_dicUseBlockLIST.ContainsKey(block._blockIndex) == true)
			{
				continue;
			}

			_dicUseBlockLIST.Add(block._blockIndex, block);
		}
	}

	protected override void OnDestroy()
	{
		InstanceAvatar.Remove<MapTool_BlockSetting>();
	}

	public override void OnWindow()
	{
		base.OnWindow();

		Help.ResetPanel(_panel);
		// Grid clicks reach InstallBlock only while this popup is open; OnClose assigns null,
		// which MapTool_BlockClicks turns into a no-op.
		_mtBlockClicks.onClick = new MapTool_BlockClicks.CallBack(InstallBlock);

		// 시작시 블럭 픽킹
		_uiInitialSelectBlock.gameObject.SendMessage("OnClick", _uiInitialSelectBlock.gameObject, UnityEngine.SendMessageOptions.DontRequireReceiver);
		// Sets `_blockIndex` from the same button that just received OnClick, so the popup starts
		// with that block selected.
		SelectBlock(_uiInitialSelectBlock.gameObject.GetComponent<UIData>()._num_data);

		foreach(var block in _blockInfo)
		{
			block.Update();
		}

		InstanceAvatar.Get<RenviliaDof>().OffDof();

		// 오브젝트 온오프
		InstanceAvatar.Get<RenviliaDof>().OnOffObjects(true);
	}

	public override void OnClose()
	{
		_mtBlockClicks.onClick = null;

		InstanceAvatar.Get<RenviliaDof>().OnDof();

		Hide();
	}

	protected void Hide()
	{
		var mtInfo = InstanceAvatar.Get<MapTool_Info>();
		mtInfo.ShowBody();

		base.OnClose();
	}

	public void Init()
	{
	}

	public void Save()
	{
		// 저장 완료
		Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16301), string.Empty, string.Empty, "Alram");
	}

	public void InstallBlock(int x, int y)
	{
		var stage = InstanceAvatar.Get<MapTool_Info>().GetStage();
		var blockMgr = InstanceAvatar.Get<BlockManager>();

		// 작업X
		if(_blockIndex == (int)eBlockWork.DONOTWORK)
		{
			return;
		}

		if(_blockIndex == (int)eBlockWork.DELETE)
		{
			// Removes the cell's blocks and stage records on all three layers, then the action
			// object on that cell.
			for(int z = 0; z < 3; ++z)
			{
				blockMgr.DeleteBlock(x, y, z);
				stage.RemoveBlockData(z, blockMgr.GetArrayIndex(x, y));
			}

			foreach(var block in _blockInfo)
			{
				block.Update();
			}

			blockMgr.RemoveActionObject(x, y);
			stage.RemoveActionObject(x, y);
			stage.UpdateBlockData();

			return;
		}
		else if(_blockIndex == (int)eBlockWork.DELETE_OPTION)
		{
			// oldBlk is always -1 here. The recursive InstallBlock calls below overwrite
			// `_blockIndex`, so it is restored afterwards.
			int oldBlk = _blockIndex;

			for(int z = 0; z < 3; ++z)
			{
				Block block = blockMgr.GetBlock(x, y, z);

				if(block != null)
				{
					// Each layer's block is deleted and recreated from FirstBlock, which must
					// parse as an integer.
					string firstBlk = block.FirstBlock;

					blockMgr.DeleteBlock(x, y, z);

					_blockIndex = int.Parse(firstBlk);
					// The recursive call applies the full placement rules to the new index,
					// including its own counter refresh.
					InstallBlock(x, y);
				}
			}

			foreach(var block in _blockInfo)
			{
				block.Update();
			}

			_blockIndex = oldBlk;

			return;
		}

		// An index with no BlockInfo stops here with a message.
		BlockInfo info = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_blockIndex);

		if(info == null)
		{
			Popup_MessageBox.Create("블럭의 정보를 찾을 수 없습니다", "UIErrorSnd", string.Empty, "Alram");
			return;
		}

		// 설치하려는 블럭에 따라 강제 수정
		switch(info._index)
		{
			case 1041:
			case 1042:
				{
					// The object covers the start cell, its right neighbour and the two cells at y
					// - 1. Start (4, 7) checks (4, 7), (5, 7), (4, 6) and (5, 6). Each must be
					// inside the pad and below the grid width.
					Point[] check = new Point[]
					{
						new Point(0, 0), new Point(1, 0), new Point(0, -1), new Point(1, -1),
					};

					Point start = new Point(x, y);

					foreach(var point in check)
					{
						Point find = start + point;
						
						if(stage.isInPad(find.x, find.y) == false || InstanceAvatar.Get<BlockManager>()._widthCount <= find.x)
						{
							Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16302), "UIErrorSnd", string.Empty, "Alram");
							return;
						}
					}

					// 인접한 3X3 범위
					for(int searchY = start.y - 1; searchY <= start.y + 1; ++searchY)
					{
						// Refuses placement if the stage has an action object on any of the nine
						// cells from (x-1, y-1) to (x+1, y+1).
						for(int searchX = start.x - 1; searchX <= start.x + 1; ++searchX)
						{
							if(stage.GetActionObject(searchX, searchY) != null)
							{
								Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16302), "UIErrorSnd", string.Empty, "Alram");
								return;
							}
						}
					}
				}
				break;

			case 1043:
			case 1045:
			case 1046:
				if(BlockComponent_PrisonObstacle.enableInstall(x, y) == false)
				{
					return;
				}
				break;

			case 1044:
				if(BlockComponent_TransitionObstacle.enableInstall(x, y) == false)
				{
					return;
				}
				break;

			default:
				{
					// Other blocks need a pad on the cell; PadBlocks uses the row-major index x +
					// y * width.
					if(stage.PadBlocks[x + (y * blockMgr._widthCount)] == 0)
					{
						Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16302), "UIErrorSnd", string.Empty, "Alram");
						return;
					}
				}
				break;
		}



		// Blocks with the CombineNormal attribute cannot stand alone. They are combined with the
		// base block already on their layer.
		string strBlock = string.Empty;

		// 폭탄류일 경우
		if(info._attributeLIST.Contains(Block.eAttribute.CombineNormal) == true)
		{
			// 기본 블럭이 설치 되어 있는지 확인
			Block block = blockMgr.GetBlock(x, y, info._layer);

			if(block != null && block.hasAttribute(Block.eAttribute.BaseBlock) == true)
			{
				// Example: a base of "3" with `_blockIndex` 1012 gives "3[1012]". A base that is
				// already combined, such as "3[1012]", is first cut back to 3.
				int baseIndex = ExtractBaseBlockIndex(block.StrBlock);

				// 합체 폭탄으로
				strBlock = string.Format("{0}[{1}]", baseIndex, _blockIndex);
			}
			else
			{
				Popup_MessageBox.Create("폭탄 블럭은 기본 블럭이 먼저 설치되어 있어야 합니다", "UIErrorSnd", string.Empty, "Alram");
				return;
			}
		}
		else
		{
			strBlock = _blockIndex.ToString();
		}

		// 덮개방해 장애물 설치 체크
		switch(_blockIndex)
		{
			case 1004:
				// Before anything is created, index 1004 is checked against
				// `_coverObstacleTargetIndexes` at this cell.
				if(BlockComponent_CoverObstacleBlock.IsEnableInstall(x, y, 1, _coverObstacleTargetIndexes) == false)
				{
					Popup_MessageBox.Create("덮개 방해 블럭을 적용 가능한 블럭을 먼저 설치해 주십시오", "UIErrorSnd", string.Empty, "Alram");
					return;
				}
				break;
		}

		BlockData ins = null;

		switch(info._index)
		{
			case 1041:
			case 1042:
				// These become stage action objects, so no layer block is deleted or created.
				blockMgr.CreateActionObject(x, y, info._index.ToString());
				stage.AddActionObject(x, y, info._index, string.Empty);
				break;

			case 1044:
				ins = stage.AddBlockData(info._layer, blockMgr.GetArrayIndex(x, y), Block.eAttribute.Obstacle);
				// Stores a copy of MapTool_TransitionSetup's checked toggle data in the new
				// obstacle's data; ToList comes from System.Linq.
				ins.datas = InstanceAvatar.Get<MapTool_TransitionSetup>().Transition.ToList<string>();

				blockMgr.DeleteBlock(x, y, info._layer);
				blockMgr.CreateBlock(x, y, strBlock, true);
				break;

			default:
				// Replaces whatever block was on the new block's layer.
				blockMgr.DeleteBlock(x, y, info._layer);
				blockMgr.CreateBlock(x, y, strBlock, true);
				break;
		}

		stage.UpdateBlockData();

		foreach(var block in _blockInfo)
		{
			block.Update();
		}
	}

	public void InstallAll()
	{
		// Clicks do nothing after a bulk install until another block is selected.
		_blockIndex = (int)eBlockWork.DONOTWORK;

		var stageMgr = InstanceAvatar.Get<StageManager>();
		var blockMgr = InstanceAvatar.Get<BlockManager>();

		for(int heightIndex = 0; heightIndex < blockMgr._heightCount; ++heightIndex)
		{
			for(int widthIndex = 0; widthIndex < blockMgr._widthCount; ++widthIndex)
			{
				// 설치된 블럭이 존재할 경우
				Block block = blockMgr.GetBlock(widthIndex, heightIndex, Static._targetLayer);

				// Cells that already have a block on Static._targetLayer, or that have no pad, are
				// skipped.
				if(block != null)
				{
					continue;
				}

				// 장판이 없을 경우
				if(stageMgr.PadMgr.GetPad(widthIndex, heightIndex) == null)
				{
					continue;
				}

				blockMgr.CreateBlock(widthIndex, heightIndex, _installAllBlockIndex);
			}
		}
		InstanceAvatar.Get<MapTool_Info>().GetStage().UpdateBlockData();
	}

	public void SelectBlock(int blockIndex)
	{
		_blockIndex = blockIndex;
	}

	public void DeleteAll()
	{
		var msgBox = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16146), string.Empty, string.Empty, "Alram");
		// The deletion runs only after the message box's OK is pressed.
		msgBox.OnOK = new Popup_MessageBox.onButton(ExecuteDeleteAll);
	}

	protected void ExecuteDeleteAll()
	{
		var stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

		_blockIndex = (int)eBlockWork.DONOTWORK;

		var blockMgr = InstanceAvatar.Get<BlockManager>();

		blockMgr.ClearActionObject();

		for(int z = 0; z < 3; ++z)
		{
			for(int heightIndex = 0; heightIndex < blockMgr._heightCount; ++heightIndex)
			{
				for(int widthIndex = 0; widthIndex < blockMgr._widthCount; ++widthIndex)
				{
					blockMgr.DeleteBlock(widthIndex, heightIndex, z);
					// Stage action objects are removed cell by cell, while BlockManager's are
					// cleared in one call above.
					stage.RemoveActionObject(widthIndex, heightIndex);
				}
			}
		}

		foreach(var block in _blockInfo)
		{
			block.Update();
		}

		// Stage records are cleared after the scene blocks are gone, then the stage data is
		// refreshed.
		stage.ClearBlockData();
		stage.UpdateBlockData();
	}

	protected int ExtractBaseBlockIndex(string strBlock)
	{
		// 합체 블럭
		string baseBlk = strBlock;

		// Keeps the text before "[": "3[1012]" gives 3, and "5" gives 5.
		if(strBlock.Contains("[") == true)
		{
			baseBlk = strBlock.Remove(strBlock.IndexOf("["));
		}

		return int.Parse(baseBlk);
	}
}

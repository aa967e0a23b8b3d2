/// <summary>
/// Tab for placing and removing blocks by clicking grid cells. Start does three things. It routes
/// target-list selections into `_strBlock`. It loads the block IDs from `_xmlBlocks` into that
/// list. It registers ClickBlock with the map tool's click grid. ClickBlock forwards each cell to
/// whichever action InstallBlock or DeleteBlock last chose. Both actions update BlockManager and
/// the stage's per-layer string arrays.
/// </summary>
public class MapTool_Block : TabWindow
{
	protected delegate void CallBack(int x, int y);


	/// <summary>
	/// Start sets this to the install action, so clicks install until DeleteBlock is chosen.
	/// </summary>
	protected CallBack _onClick;

	public MapTool_TargetList _mtTargetList;
	public UnityEngine.TextAsset _xmlBlocks;

	/// <summary>
	/// 선택된 블럭 문자열
	/// </summary>
	protected string _strBlock;

	private void Start()
	{
		_mtTargetList.SelectBlock = new MapTool_TargetList.CallBack(SelectBlock);
		InstallBlock();
		LoadXml();

		var mtInfo = InstanceAvatar.Get<MapTool_Info>();
		mtInfo._mtBlockClicks.onClick = new MapTool_BlockClicks.CallBack(ClickBlock);
	}

	public void InstallBlock()
	{
		_onClick = new CallBack(SetInstallBlock);
	}

	public void DeleteBlock()
	{
		_onClick = new CallBack(SetDeleteBlock);
	}

	public void ClickBlock(int x, int y)
	{
		var mtInfo = InstanceAvatar.Get<MapTool_Info>();
		
		// Clicks that arrive before a stage is loaded are ignored.
		if(mtInfo.IsLoadedStage == false)
		{
			return;
		}

		if(_onClick != null)
		{
			_onClick(x, y);
		}
	}

	protected void LoadXml()
	{
		var xmlDoc = new System.Xml.XmlDocument();
		xmlDoc.LoadXml(_xmlBlocks.text);

		var blocks = new System.Collections.Generic.List<string>();

		// Expects a root Block element with ID children; each trimmed ID text becomes one list
		// entry.
		var infoNode = xmlDoc.SelectSingleNode("Block");
		var nodeList = infoNode.SelectNodes("ID");

		foreach(System.Xml.XmlNode node in nodeList)
		{
			blocks.Add(node.InnerText.Trim());
		}

		_mtTargetList.LoadTargetLIST(blocks.ToArray());
	}

	protected void SelectBlock(Block block)
	{
		_strBlock = block.StrBlock;
	}

	protected void SetInstallBlock(int x, int y)
	{
		// Clears the cell first, so an install replaces the topmost block already there.
		SetDeleteBlock(x, y);

		var block = InstanceAvatar.Get<BlockManager>().CreateBlock(x, y, _strBlock, true) as Block;
		SetBlockData(x, y, _strBlock, block.Layer);

		var sp = InstanceAvatar.Get<MapTool_Info>().GetStage();

		if(null != sp)
		{
			// Row-major index: on a grid 9 wide, cell (2, 3) maps to 3 * 9 + 2 = 29.
			int index = y * InstanceAvatar.Get<BlockManager>()._widthCount + x;

			string[] arStr = sp.GetLayerBlocks(block.Layer);
			arStr[index] = _strBlock;
		}
	}

	public void SetDeleteBlock(int x, int y)
	{
		// Scans layers 2 down to 0 and handles only the first layer whose SetBlock call returns a
		// block. That layer's stage entry becomes "0", so one click removes one layer.
		for(int i = 2; i >= 0; --i)
		{
			Block block = InstanceAvatar.Get<BlockManager>().SetBlock(x, y, null, i);
			if(null != block)
			{
				SetBlockData(x, y, "0", i);
				Destroy(block.gameObject);
				break;
			}
		}
	}

	protected void SetBlockData(int x, int y, string strBlock, int layer)
	{
		var sp = InstanceAvatar.Get<MapTool_Info>().GetStage();

		if(null != sp)
		{
			int index = y * InstanceAvatar.Get<BlockManager>()._widthCount + x;

			string[] arStr = sp.GetLayerBlocks(layer);
			arStr[index] = strBlock;
		}
	}
}

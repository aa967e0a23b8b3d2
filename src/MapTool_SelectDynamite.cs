/// <summary>
/// Popup that, on close, hands `_blockIndex` to MapTool_BlockSetting as the block to place; the
/// value is 1012 unless SelectBlock changed it.
/// </summary>
public class MapTool_SelectDynamite : BasePopup
{
	public int _blockIndex = 1012;

	public override void OnClose()
	{
		var blockSetting = InstanceAvatar.Get<MapTool_BlockSetting>();
		blockSetting.SelectBlock(_blockIndex);

		base.OnClose();
	}

	public void SelectBlock(int blockIndex)
	{
		_blockIndex = blockIndex;

		OnClose();
	}
}

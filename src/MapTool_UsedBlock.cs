/// <summary>
/// Counts how many cells use a block index or its packed indexes, and shows the remaining allowance
/// on `_uiCount`. Update resets `_used`, then calls FindUse for `_blockIndex` and for each pack.
/// FindUse adds matches from the stage's pad array and from all three BlockManager layers.
/// </summary>
[System.Serializable()]
public class MapTool_UsedBlock
{
	public int _blockIndex;
	public int _used;
	public int _max;

	public System.Collections.Generic.List<int> _blockIndexPacks = new System.Collections.Generic.List<int>(); // 함께 셀 블럭 인덱스

	public UILabel _uiCount;

	public bool IsEnable
	{
		get
		{
			// A `_max` of 0 means no limit for IsEnable.
			return (_max == 0) ? true : _used < _max;
		}
	}

	public int UseEnableCount
	{
		get
		{
			return (IsEnable == true) ? _max - _used : 0;
		}
	}

	public int FindUse(int findIndex)
	{
		var mtStage = InstanceAvatar.Get<MapTool_Info>().GetStage();

		if(mtStage == null)
		{
			return 0;
		}

		foreach(int index in mtStage.PadBlocks)
		{
			if(index == findIndex)
			{
				// FindUse adds to `_used` instead of resetting it, so several calls accumulate
				// into one total; Update zeroes it first.
				++_used;
			}
		}

		for(int layer = 0; layer < 3; ++layer)
		{
			var layers = InstanceAvatar.Get<BlockManager>().GetLayer(layer);

			foreach(var layerBlocks in layers)
			{
				foreach(Block block in layerBlocks)
				{
					if(null != block && block.Index == findIndex)
					{
						++_used;
					}
				}
			}
		}

		return _used;
	}

	public void Update()
	{
		if(null != _uiCount)
		{
			_used = 0;

			FindUse(_blockIndex);

			foreach(int pack in _blockIndexPacks)
			{
				FindUse(pack);
			}

			// Example: `_max` 10 with 4 in use shows 6.
			_uiCount.text = string.Format("X {0}", Help.NumLabel(UseEnableCount));
		}
	}
}

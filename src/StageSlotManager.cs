using UnityEngine;

/// <summary>
/// The pads (floor cells) of the board, from StageXmlData.PadBlocks: a cell without a pad is a hole
/// that no block enters and no path crosses. Pads are blocks kept off the layers (created unset).
/// </summary>
public class StageSlotManager : MonoBehaviour
{
	protected Block[,] _pads = new Block[0, 0];

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<StageSlotManager>();
	}

	/// <summary>
	/// The pad at (x, y), or null for a hole or a cell outside the board.
	/// </summary>
	public Block GetPad(int x, int y)
	{
		if (0 > x || _pads.GetLength(0) <= x || 0 > y || _pads.GetLength(1) <= y)
			return null;
		return _pads[x, y];
	}

	/// <summary>
	/// pads is row-major (x + y * width); 0 leaves a hole.
	/// </summary>
	public void CreatePads(int[] pads, int width, int height)
	{
		Clear();
		_pads = new Block[width, height];
		for (int y = 0; y < height; ++y)
		{
			for (int x = 0; x < width; ++x)
			{
				int i = x + y * width;
				SetPad(x, y, (i < pads.Length) ? pads[i] : 0);
			}
		}
	}

	/// <summary>
	/// Replaces the pad of one cell by the pad block padIndex, or removes it when padIndex is 0.
	/// </summary>
	public void SetPad(int x, int y, int padIndex)
	{
		if (0 > x || _pads.GetLength(0) <= x || 0 > y || _pads.GetLength(1) <= y)
			return;

		DestroyPad(_pads[x, y]);
		_pads[x, y] = null;
		if (0 < padIndex)
		{
			_pads[x, y] = InstanceAvatar.Get<BlockManager>().CreateBlock(x, y, padIndex.ToString(), false) as Block;
		}
	}

	public void Clear()
	{
		foreach (Block pad in _pads)
		{
			DestroyPad(pad);
		}
		_pads = new Block[0, 0];
	}

	protected void DestroyPad(Block pad)
	{
		if (null == pad)
			return;
		// Detached first, as BlockManager.Clear does, so a board clear in the same frame skips it.
		pad.transform.parent = null;
		Destroy(pad.gameObject);
	}
}

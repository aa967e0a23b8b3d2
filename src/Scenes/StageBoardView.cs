using System.Text;
using UnityEngine;

/// <summary>
/// The board as the text screen shows it (a stand-in for the drawn board): each block on the board is named
/// after its cell ("3,4"; "3,4 L0" / "3,4 L2" on the lower and upper layers), on its collider (BlockClick)
/// where it has one, so a player can press or drag it by name as a touch reaches it, and one label per row (top row first) lists the cells: the block string of layer 1 ("2",
/// "1[2001]"), "/" and the upper or lower layer's block where there is one, "." for an empty pad, "#" for a
/// hole. While the match hint shows, _hint names the move it found ("hint: drag 3,4 right").
/// </summary>
public class StageBoardView : MonoBehaviour
{
	public Transform _rows;
	public MatchHint _matchHint;
	public UILabel _hint;

	protected BlockManager _blockMgr;
	protected UILabel[] _labels = new UILabel[0];

	void LateUpdate()
	{
		if (null == _blockMgr)
			_blockMgr = GetComponent<BlockManager>();
		StageSlotManager pads = InstanceAvatar.Get<StageSlotManager>();
		int w = _blockMgr._widthCount, h = _blockMgr._heightCount;

		foreach (Block block in GetComponentsInChildren<Block>())
		{
			bool placed = 0 <= block.Layer && block == _blockMgr.GetBlock(block.X, block.Y, block.Layer);
			string name = placed ? block.X + "," + block.Y + (1 == block.Layer ? string.Empty : " L" + block.Layer) : "Click";
			// the name goes on the block's collider, which a touch reaches (as NGUI sends OnPress to it)
			BlockClick click = block.GetComponentInChildren<BlockClick>();
			Rename(null != click ? click.gameObject : block.gameObject, name);
			if (null != click)
				Rename(block.gameObject, "Block");
		}

		ShowHint();
		if (null == _rows)
			return;
		if (_labels.Length != h)
		{
			foreach (UILabel old in _labels)
				Destroy(old.gameObject);
			_labels = new UILabel[h];
			for (int i = 0; i < h; ++i)
				_labels[i] = SceneKit.Label(_rows, "Row " + (h - 1 - i));
		}

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < h; ++i)
		{
			int y = h - 1 - i;
			sb.Length = 0;
			for (int x = 0; x < w; ++x)
			{
				if (0 < x)
					sb.Append(' ');
				Block b1 = _blockMgr.GetBlock(x, y, 1);
				if (null != pads && null == pads.GetPad(x, y) && null == b1)
				{
					sb.Append('#');
					continue;
				}
				sb.Append(null != b1 ? b1.StrBlock : ".");
				foreach (int layer in new int[] { 2, 0 })
				{
					Block other = _blockMgr.GetBlock(x, y, layer);
					if (null != other)
						sb.Append('/').Append(other.StrBlock);
				}
			}
			if (_labels[i].text != sb.ToString())
				_labels[i].text = sb.ToString();
		}
	}

	static void Rename(GameObject go, string name)
	{
		if (go.name != name)
			go.name = name;
	}

	static readonly string[] Directions = { "up 0 95", "right 95 0", "down 0 -95", "left -95 0" };

	protected void ShowHint()
	{
		if (null == _hint || null == _matchHint)
			return;
		string text = string.Empty;
		FindBlockMatchPassible finder = InstanceAvatar.Get<FindBlockMatchPassible>();
		if (null != finder && null != _matchHint._goHint && _matchHint._goHint.activeInHierarchy && 0 < finder.FindMatchPoints.Count)
		{
			FindBlockMatchPassible.MatchPoint mp = finder.FindMatchPoints[0];
			for (int k = 0; k < finder._checkDirections.Length; ++k)
			{
				if (finder._checkDirections[k]._posLIST.Contains(mp.cpm))
					text = "drag " + mp._pt.x + "," + mp._pt.y + " " + Directions[k];
			}
		}
		if (_hint.text != text)
			_hint.text = text;
	}
}

/*
 * Draws the outline of the stage's pad layout using four sets of pre-placed UISprite children, one
 * set per line kind, each keyed by grid cell. Init, run from Awake, indexes those sprites by their
 * local position. Set then reads which pads exist from StageSlotManager and the grid size from
 * BlockManager, both fetched through InstanceAvatar. Its first pass visits every grid corner,
 * toggling center, corner, horizontal and vertical pieces and storing a corner shape code in
 * crossIndexes. A second pass reads four neighbouring codes to choose each enabled center sprite
 * and its rotation, so it depends on codes written earlier in the same call.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageOutline : MonoBehaviour {
	public enum eLinepos
	{
		CENTER,
		CROSS,
		HORIZON,
		VERTICAL,

		MAX
	}

	/// <summary>
	/// Corner shape code per grid corner, indexed [x, y], with -1 when no corner sprite is shown;
	/// the fixed 9x9 size means Set works only while the grid width and height are at most 8.
	/// </summary>
	protected int[,] crossIndexes;

	public GameObject _goCenter;
	public GameObject _goCross;
	public GameObject _goHorizon;
	public GameObject _goVertical;
	/// <summary>
	/// Sprite name and z rotation in degrees for each corner shape code, paired by index; code 1,
	/// for example, selects line2 turned 90 degrees.
	/// </summary>
	protected List<string> _spriteNames = new List<string>() { "line2", "line2", "line2", "line2", "line1", "line1", "line3", "line3" };
	protected List<float> _spriteAgrees = new List<float>() { 180f, 90f, 270f, 0f, 0f, 90f, 90f, 0f };
	protected Dictionary<Point, UISprite> _centerLIST = new Dictionary<Point, UISprite>();
	protected Dictionary<Point, UISprite> _crossLIST = new Dictionary<Point, UISprite>();
	protected Dictionary<Point, UISprite> _horizonLIST = new Dictionary<Point, UISprite>();
	protected Dictionary<Point, UISprite> _verticalLIST = new Dictionary<Point, UISprite>();

	/// <summary>
	/// Spacing of the template sprites' local positions, used by CreateLine to turn a position into
	/// cell coordinates.
	/// </summary>
	public int _blockSize = 90;

	/// <summary>
	/// Registers this instance so other code can fetch it with InstanceAvatar.Get, then builds the
	/// sprite dictionaries.
	/// </summary>
	private void Awake()
	{
		InstanceAvatar.Add(this);
		Init();
	}

	private void OnDestroy()
	{
		InstanceAvatar.Remove<StageOutline>();
	}

	public void Init()
	{
		// 중앙은 항상 같다 생성되면 그대로 대입
		CreateLine(_goCenter, 8, _centerLIST);

		// 횡은 줄을 만들고 스위칭
		CreateLine(_goCross, 9, _crossLIST);
		// 인덱스 값을 저장해 둔다.
		crossIndexes = new int[9, 9];
		// Every corner starts with code 0 and keeps it until Set writes that cell.
		for (int y = 0; y < 9; y++)
		{
			for (int x = 0; x < 9; x++)
			{
				crossIndexes[x, y] = 0;
			}
		}

		// 공간 경계 가로줄
		CreateLine(_goHorizon, 9, _horizonLIST);

		// 공간 경계 세로줄
		CreateLine(_goVertical, 9, _verticalLIST);
	}

	/// <summary>
	/// Can be run again after the layout changes, since it only changes the enabled state, sprite
	/// names and rotations of sprites that already exist; BlockManager and StageSlotManager must
	/// already be registered with InstanceAvatar.
	/// </summary>
	public void Set()
	{
		BlockManager blockManager = InstanceAvatar.Get<BlockManager>();
		StageSlotManager stageManager = InstanceAvatar.Get<StageSlotManager>();
		int WIDTH = blockManager._widthCount;
		int HEIGHT = blockManager._heightCount;
		string _centerName = "base";

		// 라인을 모두 체크한다.
		Point index;
		index = new Point();
		List<int> indexs = new List<int>();
		for (int y = 0; y < HEIGHT + 1; y++)
		{
			// The loops run to WIDTH and HEIGHT inclusive, so the line grid is one larger than the pad
			// grid. GetPad is called with x-1 and y-1 down to -1 and must cope with out-of-range
			// coordinates.
			for (int x = 0; x < WIDTH + 1; x++)
			{
				// The list is reused for each corner: 1 is the pad at (x-1, y), 2 the pad at (x,
				// y), 3 the pad at (x-1, y-1) and 4 the pad at (x, y-1).
				indexs.Clear();
				index.x = x;
				index.y = y;

				// 0 - 왼쪽 0, 현재 2
				if (stageManager.GetPad(x - 1, y) != null) indexs.Add(1);
				// 1 - 현재 2
				if (stageManager.GetPad(x, y) != null) indexs.Add(2);
				// 0 대각 2
				if (stageManager.GetPad(x - 1, y - 1) != null) indexs.Add(3);
				// 1 대각 2
				if (stageManager.GetPad(x, y - 1) != null) indexs.Add(4);

				// 센터는 index값이 2인것만 생성
				if (_centerLIST.ContainsKey(index))
					_centerLIST[index].enabled = indexs.Contains(2);


				// 횡은 0 과 1이 있는 형태에서 다른 비교 대상을 찾고 0 또는 1 이 없을경우 차단.
				int crossIndex = -1;
				if (_crossLIST.ContainsKey(index))
				{
					// A corner with all four pads around it lies inside the stage and one with
					// none lies outside, so its sprite is hidden in both cases and its code stays
					// -1.
					if (4 <= indexs.Count)
						_crossLIST[index].enabled = false;
					else
					{
						_crossLIST[index].enabled = (0 < indexs.Count);
						// The set of present pads picks the code; for example, only the pad at (x,
						// y) gives {2}, which reaches the branch that sets code 1, so the corner
						// shows line2 rotated 90 degrees.
						if (_crossLIST[index].enabled)
						{
							// 0 - 1 - 2 - 3
							if (indexs.Contains(1))
							{ // 0 - 1
								crossIndex = 0;
								if (indexs.Contains(2))
								{
									crossIndex = 4; // 0 1 2
									if (indexs.Contains(3))
									{
										crossIndex = 3; // 0 1 2 3
									}
									else if (indexs.Contains(4))
									{
										crossIndex = 2; // 0 1 2 4
									}
								}
								else if (indexs.Contains(3))
								{
									crossIndex = 5; // 0 1 3
									if (indexs.Contains(4))
									{
										crossIndex = 1; // 0 1 3 4
									}
								}
								else if (indexs.Contains(4))
								{
									crossIndex = 6; // 0 1 4
								}

							}
							else if (indexs.Contains(2))
							{ // 1 - 2
								crossIndex = 1;
								if (indexs.Contains(3))
								{
									crossIndex = 7; // 1 2 3
									if (indexs.Contains(4))
									{
										crossIndex = 0; // 1 2 3 4
									}
								}
								else if (indexs.Contains(4))
								{
									crossIndex = 5; // 1 2 4
								}
							}
							else if (indexs.Contains(3))
							{ // 2 - 3
								crossIndex = 2; // 2 3
								if (indexs.Contains(4))
								{
									crossIndex = 4; // 2 3 4
								}
							}
							else if (indexs.Contains(4))
							{ // 3
								crossIndex = 3; // 3
							}

							_crossLIST[index].spriteName = _spriteNames[crossIndex];
							Vector3 rotation = _crossLIST[index].transform.localEulerAngles;
							rotation.z = _spriteAgrees[crossIndex];
							_crossLIST[index].transform.localEulerAngles = rotation;
						}
					}
				}

				// Written even when the corner has no sprite, so hidden corners hold -1 and never
				// match any test in the center pass.
				crossIndexes[index.x, index.y] = crossIndex;

				// 경계선 가로줄
				indexs.Clear();
				// A horizontal piece shows only when exactly one of the pads on either side of
				// this edge, (x, y) and (x, y-1), exists, which marks the stage border.
				if (_horizonLIST.ContainsKey(index))
				{
					if (stageManager.GetPad(x, y) != null) indexs.Add(1);
					if (stageManager.GetPad(x, y - 1) != null) indexs.Add(2);
					if (indexs.Count == 0 || 2 <= indexs.Count)
						_horizonLIST[index].enabled = false;
					else
						_horizonLIST[index].enabled = true;
				}

				// 경계선 세로줄
				indexs.Clear();
				// Same rule for the vertical edge between the pads at (x, y) and (x-1, y).
				if (_verticalLIST.ContainsKey(index))
				{
					if (stageManager.GetPad(x, y) != null) indexs.Add(1);
					if (stageManager.GetPad(x - 1, y) != null) indexs.Add(2);
					if (indexs.Count == 0 || 2 <= indexs.Count)
						_verticalLIST[index].enabled = false;
					else
						_verticalLIST[index].enabled = true;
				}
			}
		}

		// 센터 체크읽기
		float angle = 0;
		// Runs only after the first pass has recorded every corner code.
		List<int> centerIndexes = new List<int>();
		foreach (Point point in _centerLIST.Keys)
		{
			if (!_centerLIST[point].enabled)
				continue;

			angle = 0f;
			centerIndexes.Clear();
			// Each corner of the cell is tested for one specific code, and that code is what gets
			// stored, so 1, 0, 3 and 2 identify the corners (x, y), (x+1, y), (x, y+1) and (x+1,
			// y+1); the count then picks base1 to base4. Reading x+1 and y+1 requires center keys
			// below 8.
			if (crossIndexes[point.x, point.y] == 1) centerIndexes.Add(crossIndexes[point.x, point.y]);
			if (crossIndexes[point.x + 1, point.y] == 0) centerIndexes.Add(crossIndexes[point.x + 1, point.y]);
			if (crossIndexes[point.x, point.y + 1] == 3) centerIndexes.Add(crossIndexes[point.x, point.y + 1]);
			if (crossIndexes[point.x + 1, point.y + 1] == 2) centerIndexes.Add(crossIndexes[point.x + 1, point.y + 1]);

			// 한곳에 있는 경우 그 라인의 방향
			switch (centerIndexes.Count)
			{
				// With one match the rotation is 270 for code 2, 90 for code 1, 180 for code 0 and
				// 0 for code 3.
				case 1:
					_centerLIST[point].spriteName = _centerName + centerIndexes.Count.ToString();
					if (centerIndexes.Contains(2)) angle = 270;
					else if (centerIndexes.Contains(1)) angle = 90;
					if (centerIndexes.Contains(0)) angle = 180;
					{
						Vector3 rotation = _centerLIST[point].transform.localEulerAngles;
						rotation.z = angle;
						_centerLIST[point].transform.localEulerAngles = rotation;
					}
					break;

				case 2:
					// Codes 0 and 3 are diagonal corners, so they get the base22 sprite at 90
					// degrees; other pairs use base2 with an angle set by the pair, for example
					// {1, 0} gives 180.
					if (!centerIndexes.Contains(1) && !centerIndexes.Contains(2))
					{
						angle = 90f;
						_centerLIST[point].spriteName = _centerName + centerIndexes.Count.ToString() + centerIndexes.Count.ToString();
					}
					else
					{
						if (centerIndexes.Contains(3))
						{
							if (centerIndexes.Contains(2))
							{
								// 2 3
								// 0 X
								_centerLIST[point].spriteName = _centerName + centerIndexes.Count.ToString();
							}
							else if (centerIndexes.Contains(1))
							{
								// 1 3
								// X 0
								angle = 90f;
								_centerLIST[point].spriteName = _centerName + centerIndexes.Count.ToString();
							}
						}
						else if (centerIndexes.Contains(2))
						{
							if (centerIndexes.Contains(0))
							{
								// X 1
								// 2 0
								angle = 270f;
								_centerLIST[point].spriteName = _centerName + centerIndexes.Count.ToString();
							}
						}
						else if (centerIndexes.Contains(1) && centerIndexes.Contains(0))
						{
							// 0 1
							// 2 X
							angle = 180f;
							_centerLIST[point].spriteName = _centerName + centerIndexes.Count.ToString();
						}

						Vector3 rotation = _centerLIST[point].transform.localEulerAngles;
						rotation.z = angle;
						_centerLIST[point].transform.localEulerAngles = rotation;
					}
					break;

				case 3:
					// With three matches the angle follows the missing code: 270 without 1, 180
					// without 2, 90 without 3, and 0 when 0 is missing.
					if (!centerIndexes.Contains(1))
					{
						// 1 2
						// 1 3
						angle = 270f;
					}
					else if (!centerIndexes.Contains(2))
					{
						// 1 1
						// 2 3
						angle = 180f;
					}
					else if (!centerIndexes.Contains(3))
					{
						// 1 2
						// 3 1
						angle = 90f;
					}
					_centerLIST[point].spriteName = _centerName + centerIndexes.Count.ToString();
					{
						Vector3 rotation = _centerLIST[point].transform.localEulerAngles;
						rotation.z = angle;
						_centerLIST[point].transform.localEulerAngles = rotation;
					}
					break;

				// All four corners match; base4 keeps whatever rotation the sprite already has.
				case 4:
					_centerLIST[point].spriteName = _centerName + centerIndexes.Count.ToString();
					break;

				// No matching corner leaves the sprite name and rotation as they were.
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Activates the template and adds every UISprite found under it to the given dictionary, keyed
	/// by cell; two sprites in the same cell make Dictionary.Add throw.
	/// </summary>
	protected void CreateLine(GameObject go, int colum, Dictionary<Point, UISprite> list)
	{
		go.SetActive(true);
		UISprite[] list2 = go.GetComponentsInChildren<UISprite>();
		foreach (UISprite item in list2)
		{
			// The position is truncated to an integer and then divided by _blockSize; for example,
			// x = 185 with _blockSize 90 gives 185 / 90 = cell 2.
			Point index = new Point((int)item.transform.localPosition.x, (int)item.transform.localPosition.y);
			index.x /= _blockSize;
			index.y /= _blockSize;
			list.Add(index, item);
		}
	}
}

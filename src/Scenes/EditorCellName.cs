using UnityEngine;

/// <summary>
/// Names an editor board click (MapTool_BlockClicks' clone of its click prefab) after its cell, "Cell x,y",
/// from the "x;y" the clicks keep in UIData, so a player can click a cell by name.
/// </summary>
public class EditorCellName : MonoBehaviour
{
	void Start()
	{
		UIData data = GetComponent<UIData>();
		if (null != data && false == string.IsNullOrEmpty(data._str_data))
			name = "Cell " + data._str_data.Replace(';', ',');
	}
}

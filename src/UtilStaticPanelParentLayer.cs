using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks an object as the parent for UI of one layer number (e.g. 100000 for the loading indicator);
/// GetLayer finds the live ones of that number.
/// </summary>
public class UtilStaticPanelParentLayer : MonoBehaviour
{
	public int _layer;

	public static UtilStaticPanelParentLayer[] GetLayer(int layer)
	{
		List<UtilStaticPanelParentLayer> found = new List<UtilStaticPanelParentLayer>();
		foreach (UtilStaticPanelParentLayer l in FindObjectsOfType<UtilStaticPanelParentLayer>())
		{
			if (l._layer == layer)
				found.Add(l);
		}
		return found.ToArray();
	}
}

using UnityEngine;

/// <summary>
/// Gives access to the labels of a prefab by the name of their object (e.g. a buff effect's "Value" label).
/// </summary>
public class LabelControll : MonoBehaviour
{
	public UILabel GetLabel(string name)
	{
		foreach (UILabel label in GetComponentsInChildren<UILabel>())
		{
			if (label.gameObject.name == name)
				return label;
		}
		return null;
	}
}

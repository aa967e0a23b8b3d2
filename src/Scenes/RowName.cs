using UnityEngine;

/// <summary>
/// Names a list row (a clone of a template the friend windows copy) after the text its label was given,
/// e.g. "Friend Digger", so a player can click a given row's button by name.
/// </summary>
public class RowName : MonoBehaviour
{
	public UILabel _label;
	public string _prefix = string.Empty;

	void Start()
	{
		if (null != _label && false == string.IsNullOrEmpty(_label.text))
			name = _prefix + _label.text;
	}
}

using UnityEngine;

/// <summary>
/// A full-screen blocker that stops clicks on the map while something plays (the player marker moving);
/// Show switches _goBlock (or, without one, this object). Registered in InstanceAvatar.
/// </summary>
public class PopupClickBlock : MonoBehaviour
{
	public GameObject _goBlock;

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		if (InstanceAvatar.Get<PopupClickBlock>() == this)
			InstanceAvatar.Remove(this);
	}

	public void Show(bool show)
	{
		(_goBlock != null ? _goBlock : gameObject).SetActive(show);
	}
}

/*
 * Registers itself in InstanceAvatar as the parent that popups are attached to, and unregisters
 * when destroyed.
 */
using UnityEngine;

public class PopupPosition : MonoBehaviour {


	void Awake () {

		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<PopupPosition>();
	}
}

/*
 * Registers itself with InstanceAvatar while alive so others can find it.
 */
using UnityEngine;

public class BlockProductionPosition : MonoBehaviour {

	void Awake() {
		InstanceAvatar.Add(this);
	}

	void OnDestroy() {
		InstanceAvatar.Remove<BlockProductionPosition>();
	}
}

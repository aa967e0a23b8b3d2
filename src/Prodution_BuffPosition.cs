/*
 * Registers itself with InstanceAvatar on Awake and removes itself on destroy.
 */
using UnityEngine;

public class Prodution_BuffPosition : MonoBehaviour
{
	private void Awake()
	{
		InstanceAvatar.Add(this);
	}

	private void OnDestroy()
	{
		InstanceAvatar.Remove<Prodution_BuffPosition>();
	}
}

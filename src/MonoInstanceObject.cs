using System;
using UnityEngine;

/// <summary>
/// Base of the scene objects registered in InstanceAvatar by their type. ApplicationIsQuitting is set once the
/// kept managers go away (quit), after which nothing is made or unregistered any more.
/// </summary>
public class MonoInstanceObject : MonoBehaviour
{
	public static bool ApplicationIsQuitting = false;

	/// <summary>Unregisters the instance of that type from InstanceAvatar.</summary>
	public static void InstanceDestroy(Type type)
	{
		foreach (UnityEngine.Object o in FindObjectsOfType(type))
			InstanceAvatar.Remove(o);
	}
}

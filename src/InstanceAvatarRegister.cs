/*
 * Adds each listed component to InstanceAvatar on Awake and removes it on destroy; removal is by
 * type, dropping whatever is then stored for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstanceAvatarRegister : MonoBehaviour
{
	public	List<MonoBehaviour>	_regObjects		= new List<MonoBehaviour>();

	// Use this for initialization
	void Awake()
	{
		foreach( MonoBehaviour mono in _regObjects )
		{
			InstanceAvatar.Add(mono);
		}
	}

	void OnDestroy()
	{
		foreach( MonoBehaviour mono in _regObjects )
		{
			InstanceAvatar.Remove((object)mono);
		}
	}
}

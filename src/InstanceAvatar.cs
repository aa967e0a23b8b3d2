/*
 * Stores at most one object per exact runtime type in a dictionary held by a MonoSingleton. Add
 * replaces any object already stored for that type. Get<T> returns default when T has no entry, so
 * a derived instance is not found through its base type. Once the singleton is destroyed, a static
 * flag makes every call return early.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InstanceAvatar : MonoSingleton<InstanceAvatar>
{
	protected static bool _isDestroyed = false;
	protected Dictionary<Type, object> _dicInstanceLIST = new Dictionary<Type, object>();

	protected override void OnDestroy()
	{
		MonoInstanceObject.ApplicationIsQuitting = true;
		_isDestroyed = true;
		_dicInstanceLIST.Clear();
	}

	public static void		Add( object o )
	{
		if( _isDestroyed ) return;
		InstanceAvatar instance = InstanceAvatar.Instance;
		if( instance == null )
		{
			return;
		}

		Type type = o.GetType();
		if( instance._dicInstanceLIST.ContainsKey(type) )
		{
			instance._dicInstanceLIST[type] = o;
		}
		else
		{
			instance._dicInstanceLIST.Add (type, o);
		}
	}

	public static T			Get<T>()
	{
		if( _isDestroyed ) return default(T);
		InstanceAvatar instance = InstanceAvatar.Instance;
		if( instance == null )
		{
			return default(T);
		}

		Type t = typeof(T);
		return (T)(instance._dicInstanceLIST.ContainsKey(t) ? instance._dicInstanceLIST[t] : (object)default(T));
	}

	public static void 		Remove<T>()
	{
		if( _isDestroyed ) return;
		if( MonoInstanceObject.ApplicationIsQuitting ) return;
		InstanceAvatar.Instance._dicInstanceLIST.Remove( typeof(T) );
	}

	public static void 		Remove( object o )
	{
		if( _isDestroyed ) return;
		if( MonoInstanceObject.ApplicationIsQuitting ) return;
		InstanceAvatar.Instance._dicInstanceLIST.Remove( o.GetType() );
	}
}

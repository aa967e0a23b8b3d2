/*
 * Serializable, set-like list of Unity objects. AddReserve ignores objects already present, and
 * List returns the live backing list, so changes made through it affect the reserve directly.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectReserve {
	protected List<UnityEngine.Object> _reservedObjectLIST = new List<UnityEngine.Object>();
	public List<UnityEngine.Object> List{
		get{return _reservedObjectLIST;}
	}
	public int Count{
		get{return _reservedObjectLIST.Count;}
	}
	public void AddReserve( UnityEngine.Object obj ){
		if( _reservedObjectLIST.Contains(obj) == false ) _reservedObjectLIST.Add( obj );
	}
	public void RemoveReserve( UnityEngine.Object obj ){
		_reservedObjectLIST.Remove(obj);
	}
	public void Clear(){
		_reservedObjectLIST.Clear();
	}
}

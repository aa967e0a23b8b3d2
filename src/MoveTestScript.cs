/*
 * Test helper that, on its first Update, sends a copy of _posLIST to the target BlockMove and then
 * disables itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MoveTestScript : MonoBehaviour {
	public BlockMove _target;
	public List<Vector3> _posLIST = new List<Vector3>();

	void Update () {
		if( _target != null )
		{
			_target.Move( Enumerable.ToList<Vector3>(_posLIST.ToArray()) , null , string.Empty , null );
		}
		this.enabled = false;
	}
}

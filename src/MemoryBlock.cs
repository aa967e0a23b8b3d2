/*
 * Debug mirror of the Block on the same GameObject. Awake snapshots the block's hash code, HP and
 * grid coordinates. Each frame, Update refreshes HP and attributes and collects every distinct
 * position seen in the child BlockMove's position list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemoryBlock : MonoBehaviour {
	public int _hashCode;
	public int _hp;
	public List<string> _history;
	
	public List<Vector3> _pos = new List<Vector3>();
	public int _x = -1;
	public int _y = -1;

	public Block.eAttribute[] _attributes = new Block.eAttribute[0];
	public Block.eAttribute[] _inattributes = new Block.eAttribute[0];

	void Awake () {
		Block block = this.GetComponent<Block>();
		this._hashCode = block.GetHashCode();
		this._hp = block.HP;
		this._x = block.X;
		this._y = block.Y;
	}
	
	// Update is called once per frame
	void Update () {
		BlockMove bm = this.GetComponentInChildren<BlockMove>();
		
		foreach( Vector3 pos in bm.PosLIST )
		{
			// Contains keeps _pos free of duplicates, so it grows only when a new position
			// appears.
			if( !_pos.Contains(pos) )
			{
				_pos.Add(pos);
			}
		}
		
		this._hp = this.GetComponent<Block>().HP;
		Block block = this.GetComponent<Block>();
		_attributes = block.GetAllActiveAttribute();
		Block.eAttribute[] inattributes = block.GetAllInactiveAttribute();
		if( inattributes.Length != _inattributes.Length )
		{
			_inattributes = inattributes;
		}
	}
}

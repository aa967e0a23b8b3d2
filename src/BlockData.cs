/*
 * Holds one block's layer, position, owning attribute (Block by default) and its string data
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockData {
	public int layer;
	public int pos;
	public Block.eAttribute owner = Block.eAttribute.Block;
	public List<string> datas = new List<string>();

	public BlockData () {
	}
}

/*
 * Registers itself with InstanceAvatar for its lifetime and highlights board blocks by scanning
 * every layer, row and column of the BlockManager grid; SetFocusType applies a type-based rule to
 * all blocks, while SetFocusIndex changes only blocks of one index.
 */
using UnityEngine;

public class BlockFocus : MonoBehaviour
{ 
	void Awake()
	{
        InstanceAvatar.Add(this);
	}

    void OnDestroy()
    {
        InstanceAvatar.Remove<BlockFocus>();
    }
	
	/// <summary>
	/// A positive type focuses wagon blocks (skipping Capture/Coverd ones, which keep their focus),
	/// unfocuses other Capture/Coverd blocks, and focuses the rest only when BlockType matches;
	/// zero or below focuses every block.
	/// </summary>
	public void SetFocusType(int blockType)
	{
        BlockManager bm = InstanceAvatar.Get<BlockManager>();
		if(0 < blockType)
		{
			for(int z = 0; z < Static._maxLayer; z++)
			{
				for(int y = 0; y < bm._heightCount; y++)
				{
					for(int x = 0 ; x < bm._widthCount; x++)
					{
						Block block = bm.GetBlock(x, y, z);
						if(block != null)
						{
							if(block.GetBlockComponent(Block.eAttribute.Wagon))
							{
								if( block.hasAttribute(Block.eAttribute.Capture) || block.hasAttribute(Block.eAttribute.Coverd) )
									continue;
								block.Focus(true);
							}
							else if( block.hasAttribute(Block.eAttribute.Capture) || block.hasAttribute(Block.eAttribute.Coverd) )
							{
								block.Focus(false);
							}
							else
							{
								block.Focus(blockType == block.BlockType);
							}
						}
					}
				}
			}			
		}
		else
		{
			for(int z = 0; z < Static._maxLayer; z++)
			{
				for(int y = 0; y < bm._heightCount; y++)
				{
					for(int x = 0 ; x < bm._widthCount; x++)
					{
						Block block = bm.GetBlock(x, y, z);
						if(block != null)
						{
							block.Focus(true);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Only blocks whose Index equals blockIndex are changed; a zero or negative index does
	/// nothing.
	/// </summary>
	public void SetFocusIndex(int blockIndex, bool focus)
	{
        BlockManager bm = InstanceAvatar.Get<BlockManager>();
		if(0 < blockIndex)
		{
			for(int z = 0; z < Static._maxLayer; z++)
			{
				for(int y = 0; y < bm._heightCount; y++)
				{
					for(int x = 0 ; x < bm._widthCount; x++)
					{
						Block block = bm.GetBlock(x, y, z);
						if(block != null)
						{
							if(blockIndex == block.Index)
							{
								block.Focus(focus);
							}
						}
					}
				}
			}
		}
	}
}

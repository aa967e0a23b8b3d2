/*
 * Pushes blocks around a center block. Within the (2*pushRangeX+1) by (2*pushRangeY+1) rectangle
 * on the center's layer, each eligible block with the Move attribute whose group sits at its rest
 * position is moved outward and back. Push returns the moved blocks, and each one's callbackName
 * is sent to notyObject, or to the block itself when notyObject is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockPush
{
    public BlockPush() 
    {
    }

    public static Block[] Push(int pushRangeX, int pushRangeY, float pushDist, float blockScaling, Block centerBlock, GameObject notyObject, string callbackName)
    {
        List<Block> activeblockList = new List<Block>();

        BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
        for (int x = centerBlock.X - pushRangeX; x < centerBlock.X + pushRangeX + 1; ++x)
        {
            for (int y = centerBlock.Y - pushRangeY; y < centerBlock.Y + pushRangeY + 1; ++y)
            {
				Block activeBlock = blockMgr.GetBlock(x, y, centerBlock.Layer);
                if (null == activeBlock || activeBlock == centerBlock)
                    continue;

                // Skipped: blocks for which isState() holds, non-normal blocks, zero HP, blocks
                // without DamageEnable, and Capture or Coverd blocks.
                if (activeBlock.isState() || false == activeBlock.IsNormalBlock() || 0 == activeBlock.HP || 
                    false == activeBlock.hasAttribute(Block.eAttribute.DamageEnable) ||
                    activeBlock.hasAttribute(Block.eAttribute.Capture) || activeBlock.hasAttribute(Block.eAttribute.Coverd))
                {
                    continue;
                }

                int xAbs = Mathf.Abs(centerBlock.X - x);
                int yAbs = Mathf.Abs(centerBlock.Y - y);
                if (0 < xAbs + yAbs && activeBlock.hasAttribute(Block.eAttribute.Move))
				{
					BlockComponentGroup activeBlockGroup = activeBlock.GetComponentGroup();
					// A group already away from local zero is skipped, so its current offset is
					// never taken as the rest position the move returns to.
					if (activeBlockGroup.transform.localPosition != Vector3.zero)
						continue;

					activeblockList.Add(activeBlock);

					Vector3 dir = new Vector3(activeBlock.X - centerBlock.X, activeBlock.Y - centerBlock.Y, 0).normalized;

					List<Vector3> moveList = new List<Vector3>();
					moveList.Add(activeBlockGroup.transform.localPosition);
					// The displacement shrinks with Manhattan distance: with pushDist 0.75, an
					// orthogonal neighbour moves 0.75 and a diagonal neighbour (distance 2) moves
					// 0.375 along the normalized direction.
					moveList.Add(activeBlockGroup.transform.localPosition + dir * pushDist / (xAbs + yAbs));
					moveList.Add(activeBlockGroup.transform.localPosition);

					BlockMove blockMove = activeBlockGroup.GetComponent<BlockMove>();

					if (null != notyObject)
					{
						blockMove.Move(moveList, notyObject, callbackName, activeBlock);
					}
                    else
                    {
						blockMove.Move(moveList, activeBlock.gameObject, callbackName, activeBlock);
					}
				}
            }
        }

        return activeblockList.ToArray();
    }
}

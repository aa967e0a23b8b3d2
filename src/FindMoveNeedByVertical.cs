/*
 * Moves blocks that can fall or slide. It scans the board from row 0 upward, and whenever a block
 * at (x, y) starts a move, it tries each block above it in the same column in turn until one can't
 * move. For each move it gets a path from BlockMoveManager, starts the movement, and registers the
 * block at the cell where the path ends.
 */
using UnityEngine;

public class FindMoveNeedByVertical
{
    public static void MoveBlock(bool isSlide = false)
    {
        BlockManager blockMgr = GameObject.FindObjectOfType<BlockManager>();
        BlockMoveManager blockMoveMgr = GameObject.FindObjectOfType<BlockMoveManager>();

        for (int y = 0; y < blockMgr._heightCount; ++y) {
            for (int x = 0; x < blockMgr._widthCount; ++x) {
                if (MoveBlock(blockMgr, blockMoveMgr, x, y, isSlide)) {
                    // The blocks above the first mover are moved with isSlide false, so only the
                    // first block of the run can slide.
                    for (int i = y + 1; i < blockMgr._heightCount; ++i) {
                        if (!MoveBlock(blockMgr, blockMoveMgr, x, i, false)) {
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when a move was started. A missing block, a block in a state, a block
    /// without the Move attribute, or a path of fewer than two points leaves the block where it is.
    /// </summary>
    protected static bool MoveBlock(BlockManager blockMgr, BlockMoveManager blockMoveMgr, int x, int y, bool isSlide)
    {
        Block block = blockMgr.GetBlock(x, y, Static._targetLayer);
        if (null != block) {
            if (block.isState()) {
                return false;
            }
            if (false == block.hasAttribute(Block.eAttribute.Move)) {
                return false;
            }
            System.Collections.Generic.List<Vector3> posList = blockMoveMgr.FindMovePos( block, isSlide );
            if (1 < posList.Count) {
                int endIndex = posList.Count - 1;
                // Releasing with the block itself clears its current cell, as Swap does when it
                // clears cells, before the move starts.
                blockMgr.SetBlock(block.X, block.Y, block, block.Layer, true);
                blockMoveMgr.Move(block, posList, block.gameObject, "MoveEndEvent");
                // The end cell comes from the last path point divided by _blockSize. For example,
                // an end point of (96, 192) with a size of 48 gives cell (2, 4). The new cell is
                // set on Static._targetLayer.
                blockMgr.SetBlock((int)posList[endIndex].x / blockMgr._blockSize,
                                (int)posList[endIndex].y / blockMgr._blockSize,
                                block,
                                Static._targetLayer);
                return true;
            }
        }
        return false;
    }
}

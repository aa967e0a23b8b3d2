/*
 * Moves blocks on screen and works out where a block can fall. Each Move variant reuses the
 * block's BlockMove component, or adds one if missing, starts it with a callback target and name,
 * and marks the block MOVE. The variants differ in whether the block goes to local or world
 * coordinates, follows one target or a path, and is registered with EventBlocks. FindMovePos
 * produces the path that the list overload of Move accepts.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockMoveManager : MonoBehaviour
{
    // Use this for initialization
    private void Awake()
    {
        InstanceAvatar.Add(this);
    }

    private void OnDestroy()
    {
        InstanceAvatar.Remove<BlockMoveManager>();
    }

    /// <summary>
    /// Starting from a padded cell, it records the start and steps down one row at a time into
    /// empty, padded, valid cells on layer 1. An occupied cell below ends the fall, unless isSlide
    /// is set; then the method tries down-right and then down-left. A result of one entry means no
    /// move, and Move with a list ignores paths shorter than two points.
    /// </summary>
    public List<Vector3> FindMovePos(Block block, bool isSlide = false)
    {
        StageManager stageManager = InstanceAvatar.Get<StageManager>();
        BlockManager blockManager = UnityEngine.Object.FindObjectOfType<BlockManager>();
        List<Vector3> list = new List<Vector3>();
        int x = block.X;
        int y = block.Y;
        if (stageManager.PadMgr.GetPad(x, y) != null)
        {
            list.Add(blockManager.BlockPosToVector(x, y));
            for (; y >= 0; y--)
            {
                int nextX = x;
                int nextY = y - 1;
                if (blockManager.IsValidPosIndex(nextX, nextY) && stageManager.PadMgr.GetPad(nextX, nextY) != null)
                {
                    Block belowBlock = blockManager.GetBlock(nextX, nextY);
                    if (belowBlock == null)
                    {
                        x = nextX;
                        list.Add(blockManager.BlockPosToVector(nextX, nextY));
                        continue;
                    }

                    if (!belowBlock.hasAttribute(Block.eAttribute.Move) && !isSlide)
                    {
                        break;
                    }
                }

                if (!isSlide)
                {
                    break;
                }

                nextX = x + 1;
                if (blockManager.IsValidPosIndex(nextX, nextY) && stageManager.PadMgr.GetPad(nextX, nextY) != null)
                {
                    Block rightBlock = blockManager.GetBlock(nextX, nextY);
                    if (rightBlock == null)
                    {
                        x = nextX;
                        list.Add(blockManager.BlockPosToVector(nextX, nextY));
                        continue;
                    }
                }

                nextX = x - 1;
                if (blockManager.IsValidPosIndex(nextX, nextY) && stageManager.PadMgr.GetPad(nextX, nextY) != null)
                {
                    Block leftBlock = blockManager.GetBlock(nextX, nextY);
                    if (leftBlock == null)
                    {
                        x = nextX;
                        list.Add(blockManager.BlockPosToVector(nextX, nextY));
                        continue;
                    }
                }

                break;
            }
        }

        return list;
    }

    public BlockMove Move(Block block, Vector3 targetPos, GameObject functionTarget, string functionName, int moveCount = 1)
    {
        BlockMove blockMove = block.gameObject.GetComponent<BlockMove>();
        if (blockMove == null)
        {
            blockMove = block.gameObject.AddComponent<BlockMove>();
        }

        // The move starts from the block's current local position. The callback name goes to
        // BlockMove together with its target.
        blockMove.Move(block.transform.localPosition, targetPos, functionTarget, functionName, block, moveCount);
        block.addState(Block.eState.MOVE);
        Singleton<EventBlocks>.Instance.AddPrevEventBlock(block);
        return blockMove;
    }

    public BlockMove MoveInWorld(Block block, Vector3 targetPos, GameObject functionTarget, string functionName, int moveCount = 1)
    {
        BlockMove blockMove = block.gameObject.GetComponent<BlockMove>();
        if (blockMove == null)
        {
            blockMove = block.gameObject.AddComponent<BlockMove>();
        }

        blockMove.Move(block.transform.position, targetPos, functionTarget, functionName, block, moveCount);
        // Set after Move starts, so the move runs in world space, matching the world start
        // position.
        blockMove.IsLocal = false;
        block.addState(Block.eState.MOVE);
        Singleton<EventBlocks>.Instance.AddPrevEventBlock(block);
        return blockMove;
    }

    public BlockMove Move(Block block, List<Vector3> targetPos, GameObject functionTarget, string functionName)
    {
        if (2 > targetPos.Count)
        {
            return null;
        }

        BlockMove blockMove = block.gameObject.GetComponent<BlockMove>();
        if (blockMove == null)
        {
            blockMove = block.gameObject.AddComponent<BlockMove>();
        }

        blockMove.Move(targetPos, functionTarget, functionName, block);
        block.addState(Block.eState.MOVE);
        // Unlike the single-target overloads, only blocks with the Match attribute are registered
        // with EventBlocks.
        if (block.hasAttribute(Block.eAttribute.Match))
        {
            Singleton<EventBlocks>.Instance.AddPrevEventBlock(block);
        }

        return blockMove;
    }
}

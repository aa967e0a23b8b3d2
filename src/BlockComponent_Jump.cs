/*
 * Moves this component's block onto a random block on the same layer whose Index appears in
 * _jumpTargets, skipping blocks for which isState() is true or that are Coverd or Capture.
 * OnAction rewrites the grid first, locks both blocks and starts a Bezier move under the
 * production-position parent. EndEvent runs when the move finishes: it releases the replaced
 * block, unlocks this one, re-parents it under the BlockManager and fires callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockComponent_Jump : BlockComponent_Func
{
    public int[] _jumpTargets = new int[0];

    public BlockComponent_Jump() {
    }

    public override eFunc FuncType {
		get
        {
            return BlockComponent_Func.eFunc.jump;
        }
    }

    public override bool OnAction()
    {
        List<Block> jumpList = new List<Block>();
        BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		List<List<Block>> layerList = blockMgr.GetLayer(myBlock.Layer);
        foreach (var iter1 in layerList)
        {
            foreach(Block activeBlock in iter1)
            {
                if (null == activeBlock)
                    continue;
                foreach (int targetIndex in _jumpTargets)
                {
                    if(targetIndex == activeBlock.Index)
                    {
                        if (activeBlock.isState())
                            continue;
                        if (activeBlock.hasAttribute(Block.eAttribute.Coverd))
                            continue;
                        if (activeBlock.hasAttribute(Block.eAttribute.Capture))
                            continue;

                        // Inserting at a random position in 0..Count shuffles the list as it
                        // grows, so jumpList[0] is a uniformly random candidate; an index listed
                        // twice in _jumpTargets adds the block twice and doubles its chance.
                        jumpList.Insert(Random.Range(0, jumpList.Count + 1), activeBlock);
                    }
                }
            }
        }
        // No eligible target means nothing moves and false is returned.
        if (0 == jumpList.Count)
            return false;

        Block jumpBlock = jumpList[0];

        jumpList.Clear();

        Vector3 start = myBlock.transform.position;
        Vector3 goal = jumpBlock.transform.position;

        // Both cells are cleared before this block is written into the target cell, so the target
        // block leaves the grid and this block's old cell is left empty.
        blockMgr.SetBlock(jumpBlock.X, jumpBlock.Y, null, jumpBlock.Layer, true);
        blockMgr.SetBlock(myBlock.X, myBlock.Y, null, myBlock.Layer, true);
        blockMgr.SetBlock(jumpBlock.X, jumpBlock.Y, myBlock, jumpBlock.Layer);

        MoveBlockDirect moveBlockDirect = InstanceAvatar.Get<MoveBlockDirect>();
        // The world position is restored right after re-parenting, and NGUI is told the parent
        // changed.
        Help.SetParent(myBlock.transform, InstanceAvatar.Get<BlockProductionPosition>().transform, Help.eSetAttachType.INIT);
        myBlock.transform.position = start;
        NGUITools.MarkParentAsChanged(myBlock.gameObject);
        jumpBlock.addState(Block.eState.LOCK);
        myBlock.addState(Block.eState.LOCK);

        BlockMove blockMove = myBlock.GetComponent<BlockMove>();
		blockMove.IsLocal = false;

		// The Bezier offset is start minus goal, mirrored in x: start (0,0) and goal (2,1) give
		// (-2,-1), then (2,-1).
		Vector3 offset = myBlock.transform.position - goal;
        offset.x *= -1;
        blockMove.BezierMove(start, goal, offset, this.gameObject, "EndEvent", jumpBlock);
        blockMove._moveTime = 2f;

        return true;
    }

    protected void EndEvent(object obj)
    {
        // obj is the jumpBlock passed to BezierMove.
        Block block = obj as Block;
        block.Release();
        myBlock.delState(Block.eState.LOCK);
        Vector3 pos = myBlock.transform.position;
        Help.SetParent(myBlock.transform, InstanceAvatar.Get<BlockManager>().transform, Help.eSetAttachType.INIT);
        myBlock.transform.position = pos;
        NGUITools.MarkParentAsChanged(myBlock.gameObject);
        if (null != callback)
        {
            callback(null);
        }
    }
}

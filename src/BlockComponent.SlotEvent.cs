/*
 * Keeps its block registered with the SlotManager from Start until death; each enabled OnUpdate
 * breaks the unlocked layer-1 block on the same cell when the MissionManager still counts that
 * block's index as a target.
 */
using System;
using UnityEngine;

public class BlockComponent_SlotEvent : BlockComponent
{
    public string _nextStepName = string.Empty;

	public override Block.eAttribute Attribute
	{
		get { return Block.eAttribute.SlotEvent; }
	}

    protected override void Start()
    {
        InstanceAvatar.Get<SlotManager>().Add = myBlock;
    }

    public override void OnDeath()
    {
        InstanceAvatar.Get<SlotManager>().Remove = myBlock;
        base.OnDeath();
    }

    public virtual void OnUpdate()
    {
        if (enabled == false)
            return;

        Block block = InstanceAvatar.Get<BlockManager>().GetBlock(myBlock.X, myBlock.Y, 1);
        if (block == null || block.IsLockBlock())
            return;

        // 다음 스테이 이벤트, 타겟 블럭을 깬다.
        if (InstanceAvatar.Get<MissionManager>().GetTargetCount(block.Index) != 0)
        {
            block.HP = 0;
            block.BlockDestroy();
            // The step name is handed to the stage only when a target block was broken here, and
            // hasEvented records that the slot event fired.
            InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName;
            InstanceAvatar.Get<SlotManager>().hasEvented = true;
        }
    }
}

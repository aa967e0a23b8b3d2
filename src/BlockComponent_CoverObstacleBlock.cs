/*
 * Cover that sits over the block on _targetLayer in the same cell. Reset turns off whichever of
 * that block's swap, move, match and damage attributes it has, records them, and marks the block
 * Coverd. The cover's own HP comes from block info and falls with each after-damage callback, and
 * its idle animation follows the remaining HP. When HP reaches zero, Destroy turns the recorded
 * attributes back on, clears Coverd and queues the freed block as a previous event block.
 */
using System.Collections.Generic;

public class BlockComponent_CoverObstacleBlock : BlockComponent
{
    /// <summary>
    /// Only attributes that the covered block actually had are stored here, so Destroy turns back
    /// on exactly those.
    /// </summary>
    protected List<Block.eAttribute> _lockAttributes = new List<Block.eAttribute>();

    public string[] _aniNameByHP = { "Idle_C", "Idle_B", "Idle_A"};
    public int _targetLayer = 1;

    public override Block.eAttribute Attribute
    {
        get { return Block.eAttribute.Obstacle; }
    }

    protected bool Remove { get; set; }
    public int HP { get; set; }

    public override void Init()
    {
        base.Init();
        AddDamageAfterCallBack(OnDamage);
        Reset();
    }

    public override void Reset()
    {
        Remove = false;
        BlockInfo bi = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(myBlock.Index);
        // With no block info, Reset returns before it sets HP or covers anything.
        if (null == bi)
            return;
        HP = bi._hp;
        if (false == myBlock.IsSetBlock)
            return;

        Block b = InstanceAvatar.Get<BlockManager>().GetBlock(myBlock.X, myBlock.Y, _targetLayer);
        if (null == b)
            return;
        // Only a normal block under the cover gets locked.
        if (false == b.IsNormalBlock())
            return;
        Block.eAttribute[] aLIST = { Block.eAttribute.Swap, Block.eAttribute.Move, Block.eAttribute.Match, Block.eAttribute.DamageEnable };
        foreach (Block.eAttribute a in aLIST)
        {
            if (b.hasAttribute(a))
            {
                b.GetComponentGroup().OnOffAttribute(a, false);
                _lockAttributes.Add(a);
            }
        }

        b.AddAttribute(b.Index, Block.eAttribute.Coverd);
    }

    public override void Release()
    {
        RemoveDamageAfterCallBack(OnDamage);
    }

    /// <summary>
    /// True when the block at the given cell and layer has an index in targetIndexes; an empty cell
    /// gives false.
    /// </summary>
    public static bool IsEnableInstall(int x, int y, int layer, List<int> targetIndexes)
    {
        Block b = InstanceAvatar.Get<BlockManager>().GetBlock(x, y, layer);
        if (null == b)
            return false;
        return targetIndexes.Contains(b.Index);
    }

    public override bool OnDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
    {
        if (false == enabled)
            return false;
        // At zero HP or below, further damage is ignored and reported as not handled.
        if (0 >= HP)
        {
            return false;
        }
        else
        {
            HP -= damage;
            if (0 < HP)
            {
                // Example: HP 3 hit for 1 leaves 2, so index 1 gives Idle_B, lowercased to idle_b.
                myBlock.IdleAniName = _aniNameByHP[HP - 1].ToLower();
                return true;
            }
            else
            {
                // Damage that brings HP to zero or below frees the covered block and still counts
                // as handled.
                Destroy();
                return true;
            }
        }
    }

    public void Destroy()
    {
        Block b = InstanceAvatar.Get<BlockManager>().GetBlock(myBlock.X, myBlock.Y, _targetLayer);
        if (null == b)
            return;
        foreach (Block.eAttribute a in _lockAttributes)
        {
            b.GetComponentGroup().OnOffAttribute(a, true);
        }
        b.RemoveAttribute(b.Index, Block.eAttribute.Coverd);
        Singleton<EventBlocks>.Instance.AddPrevEventBlock(b);
    }
}

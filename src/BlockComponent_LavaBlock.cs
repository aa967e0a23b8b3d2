/*
 * Lava that spreads. Reset registers it with LavaManager. It skips its first acted turn, and on
 * each later acted turn it tries the four neighbouring cells on layer 1 in random order. The first
 * neighbour that is a damageable normal block, not captured, not covered and with no state set is
 * destroyed. A block with the lava's own index is created in its place, and LavaManager is told
 * that lava was created. OnDeath and ComponentDestroy unregister it from LavaManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockComponent_LavaBlock : BlockComponent_BlockObstacle
{
    /// <summary>
    /// Number of acted turns to skip before spreading; Reset sets it to 1, so new lava waits one
    /// turn.
    /// </summary>
    protected int _nowBorn = 1;

    public override void Reset()
    {
        _nowBorn = 1;

        if (false == myBlock.IsSetBlock)
            return;
        if (InstanceAvatar.Get<StageManager>() != null)
            LavaManager.Instance.Add = myBlock;
    }

    public override void ComponentDestroy()
    {
        OnDeath();
    }

    public override bool OnDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
    {
        return base.OnDamage(otherBlock, x, y, dmgType, damage);
    }

    public override void OnDeath()
    {
        LavaManager.Instance.FaintCount = 1;
        LavaManager.Instance.Remove = myBlock;
    }

    public override void OnUpdate()
    {
        if (false == enabled)
            return;
        if (false == IsAct())
            return;

        if(0 < _nowBorn)
        {
            _nowBorn--;
            return;
        }

        List<Point> pLIST = new List<Point>();
        pLIST.Add(new Point(myBlock.X, myBlock.Y + 1));
        pLIST.Add(new Point(myBlock.X + 1, myBlock.Y));
        pLIST.Add(new Point(myBlock.X, myBlock.Y - 1));
        pLIST.Add(new Point(myBlock.X - 1, myBlock.Y));

        BlockManager bm = InstanceAvatar.Get<BlockManager>();

        while (0 < pLIST.Count)
        {
            // Taking a random index and removing it visits each of the four neighbours at most
            // once, in random order.
            int i = Random.Range(0, pLIST.Count);
            Point p = pLIST[i];
            pLIST.RemoveAt(i);

            Block target = bm.GetBlock(p.x, p.y, 1);
            if (null == target)
                continue;

            if (false == target.hasAttribute(Block.eAttribute.DamageEnable))
                continue;
            if (target.hasAttribute(Block.eAttribute.Capture))
                continue;
            if (target.hasAttribute(Block.eAttribute.Coverd))
                continue;
            if (false == target.IsNormalBlock())
                continue;
            if (target.isState())
                continue;

            // The neighbour is destroyed before a lava block is created in the same cell.
            target.BlockDestroy();
            InstanceAvatar.Get<SoundManager>().PlayEffectSound("MagmaAdd");
            bm.CreateBlock(p.x, p.y, myBlock.Index);
            LavaManager.Instance.CreatedLava = true;
            // At most one neighbour turns into lava each turn.
            break;
        }
    }
}

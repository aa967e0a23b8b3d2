/*
 * Monster that eats a neighbouring block each turn it acts and leaves a new block behind. Reset
 * shows the idle for MaxHP and marks the current turn as used, so the monster does not move on
 * that turn. OnUpdate, after any faint turns, tries the four neighbours on its own layer in random
 * order. The first eligible normal block that BlockDestroy succeeds on is taken. SetBlock updates
 * the old cell and then the target cell, the monster moves there, and a block named at random from
 * _createBlocks is created in the cell it left. OnDamage picks the idle by current HP.
 */
using System.Collections.Generic;

public class BlockComponent_MonsterPackman : BlockComponent_Monster
{
    public string[] _aniNameByHP = { "idle_c", "idle_b", "idle_a"};
    public string[] _createBlocks = { };
    protected int Faint { get; set; }

    public override void Init()
    {
        base.Init();
    }

    public override void Reset()
    {
        base.Reset();

        // MaxHP must be 1 to 3 to index this table.
        myBlock.IdleAniName = _aniNameByHP[myBlock.MaxHP - 1];
        myBlock.SetAni(myBlock.IdleAniName);

        UpdateTurnAct();
    }

    public override void OnUpdate()
    {
        if (false == enabled)
            return;
        if (false == IsAct())
            return;

        if (0 < Faint)
        {
            Faint--;
            if (Faint != 0)
                return;
            myBlock.SetAni("idle");
        }
        
        List<Point> pLIST = new List<Point>();
        pLIST.Add(new Point(myBlock.X, myBlock.Y + 1));
        pLIST.Add(new Point(myBlock.X + 1, myBlock.Y));
        pLIST.Add(new Point(myBlock.X, myBlock.Y - 1));
        pLIST.Add(new Point(myBlock.X - 1, myBlock.Y));

        Point curP = new Point(myBlock.X, myBlock.Y);
        BlockManager bm = InstanceAvatar.Get<BlockManager>();

        while(0 < pLIST.Count)
        {
            // Random index then removal visits each neighbour at most once.
            int i = UnityEngine.Random.Range(0, pLIST.Count);
            Point p = pLIST[i];
            pLIST.RemoveAt(i);

            Block target = bm.GetBlock(p.x, p.y, myBlock.Layer);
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

            // The monster moves only when BlockDestroy reports success; otherwise the next
            // neighbour is tried.
            if (target.BlockDestroy())
            {
                List<UnityEngine.Vector3> moveLIST = new List<UnityEngine.Vector3>();
                // The path runs from the current local position to the target cell's position.
                moveLIST.Add(myBlock.transform.localPosition);
                moveLIST.Add(BlockManager.GetLocalPosition(p.x, p.y));

                bm.SetBlock(curP.x, curP.y, myBlock, myBlock.Layer, true);
                bm.SetBlock(p.x, p.y, myBlock, myBlock.Layer, false);

                InstanceAvatar.Get<BlockMoveManager>().Move(myBlock, moveLIST, myBlock.gameObject, "EndEvent");

                // _createBlocks must hold at least one name here; Range(0, Length) picks from 0 to
                // Length - 1.
                string s = _createBlocks[UnityEngine.Random.Range(0, _createBlocks.Length)];
                bm.CreateBlock(curP.x, curP.y, s, true);
                break;
            }
        }
    }

    public override bool OnDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
    {
        if (false == enabled)
            return false;
        if (0 < myBlock.HP)
        {
            // Example: HP 2 gives index 1, idle_b.
            myBlock.IdleAniName = _aniNameByHP[myBlock.HP - 1];
            return true;
        }
        return false;
    }
}

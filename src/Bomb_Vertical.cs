/*
 * Vertical rocket bomb: _range.x is the column width, 1 by default, widened by swaps or ore.
 * StartBomb fires an upward and a downward Missile from each column in that width at the bomb's
 * row, then destroys the bomb. SwapEvent consumes a partner rocket. A line partner turns this bomb
 * into a cross rocket created in place, and Rocket_X widens it to 3 and queues it. AddBombRange
 * and ShowRange report the affected columns over the whole board height.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bomb_Vertical : Bomb_Base
{
	public Bomb_Vertical() {}

	protected override void Awake()
	{
        // 초기화
        base.Awake();

		_range = new Vector3(0, 1, 0);
    }

    public override void Reset()
    {
        // 초기화
        base.Reset();

		_range = new Vector3(0, 1, 0);
    }

    public override bool SwapEvent(Block otherBlock)
    {
        if(!base.SwapEvent(otherBlock))
        {
            return false;
        }
        // The partner rocket is destroyed before the switch, whichever of the three kinds it is.
        if ((int)eBombType.Rocket_H == otherBlock.Index || (int)eBombType.Rocket_V == otherBlock.Index || (int)eBombType.Rocket_X == otherBlock.Index)
        {
            otherBlock.HP = 0;
            otherBlock.BlockDestroy();
        }
        switch (otherBlock.Index)
        {
            case (int)eBombType.Rocket_H:
            case (int)eBombType.Rocket_V:
                {
                    int x = myBlock.X;
                    int y = myBlock.Y;
                    myBlock.HP = 0;
                    myBlock.BlockDestroy();

                    // The replacement keeps this bomb's first block number and adds Rocket_C, so
                    // two line rockets become one cross rocket in place.
                    Block newBlock = InstanceAvatar.Get<BlockManager>().CreateBlock(x, y, new int[] { int.Parse(myBlock.FirstBlock), (int)eBombType.Rocket_C });
                    newBlock.addState(Block.eState.IGNORE);
                    EventCountManager.Instance.instanceBomb(newBlock);
                }
                break;

            case (int)eBombType.Rocket_X:
                {
                    // Width 3 gives half width 1 in StartBomb, so columns x-1 to x+1 fire
                    // missiles.
                    _range.x = 3;
                    myBlock.addState(Block.eState.IGNORE);
                    EventCountManager.Instance.instanceBomb(myBlock);
                }
                break;
            default:
                // Any other partner is left untouched and false is returned.
                return false;
        }
        return true;
    }

	public override bool Bomb()
	{
        StartBomb();
        
		return true;
	}

    protected void OreBombUpgrade()
    {
        // FirstBlock must parse as an int; numbers 7 and above skip the upgrade.
        int oreNumber = int.Parse(myBlock.FirstBlock);
        if (7 <= oreNumber)
        {
            return;
        }
        Ore ore = OreManager.Instance.GetOre((eOreName)oreNumber);
        if (null == ore)
        {
            return;
        }
        if (false == ore.IsEnable())
        {
            return;
        }

        // The roll is out of 0..100, so an Explosion_Reinforcement of 30 adds two columns 30% of
        // the time, e.g. width 1 becomes 3.
        float value = UnityEngine.Random.Range(0f, 100f);
        if (value < ore.Explosion_Reinforcement)
        {
            _range.x += 2;
        }
    }

    public override void AddBombRange()
    {
        BlockManager blockMgr = GameObject.FindObjectOfType<BlockManager>();

        // Integer half width: width 1 gives 0 (only this column), width 3 gives 1.
        int range = (int)_range.x / 2;
        for (int x = myBlock.X - range; x < myBlock.X + range + 1; ++x)
        {
            for (int y = 0; y < blockMgr._heightCount; ++y)
            {
                BombRange.AddRange(new Vector2(x, y));
            }
        }
    }

    protected void StartBomb()
    {
        myBlock.addState(Block.eState.IGNORE);

        OreBombUpgrade();

        // OreBombUpgrade runs before the half width is taken, so a successful roll widens this
        // blast.
        int range = (int)_range.x / 2;

        BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
        // The right edge is clamped to _widthCount; each column is also checked with
        // IsValidPosIndexLimitY before its missiles are created.
        int afterX = Mathf.Min((myBlock.X + range + 1), blockMgr._widthCount);
        for (int x = myBlock.X - range; x < afterX; ++x)
        {
            if(true == blockMgr.IsValidPosIndexLimitY(x, myBlock.Y))
                Missile.Create(x, myBlock.Y, Missile.eDir.Up, myBlock);

            if (true == blockMgr.IsValidPosIndexLimitY(x, myBlock.Y))
                Missile.Create(x, myBlock.Y, Missile.eDir.Down, myBlock);
        }

        myBlock.HP = 0;
        myBlock.BlockDestroy();
    }

    public static List<Vector2> ShowRange(Vector3 range, int start)
    {
        List<Vector2> collisionList = new List<Vector2>();
        BlockManager blockMgr = GameObject.FindObjectOfType<BlockManager>();

        // Used for preview: lists every valid cell in columns start-fRange..start+fRange, over all
        // rows, that holds a block on Static._targetLayer.
        int fRange = (int)range.x / 2;
        for (int y = 0; y < blockMgr._heightCount; ++y)
        {
            for (int x = start - fRange; x < start + fRange + 1; ++x)
            {
                if (false == blockMgr.IsValidPosIndexLimitY(x, y))
                    continue;
                if (null == blockMgr.GetBlock(x, y, Static._targetLayer))
                    continue;

                collisionList.Add(new Vector2(x, y));
            }
        }

        return collisionList;
    }
}

/*
 * Cross bomb: Bomb fires Left and Right missiles from cells of its column within half the vertical
 * range, and Up and Down missiles from cells of its row within half the horizontal range. It then
 * destroys its block and starts the stage earthquake. ShowRange lists every cell of the affected
 * rows and columns.
 */
using UnityEngine;
using System.Collections.Generic;


public class Bomb_Cross : Bomb_Base
{
    protected override void Awake()
    {
        base.Awake();

        // A 1×1 range halves to 0 in both directions, so by default only the bomb's own cell
        // fires, sending four missiles in a plus shape.
        _range = new Vector3(1, 1, 0);
    }
    
    public override bool Bomb()
    {
		myBlock.addState(Block.eState.IGNORE);

        // Integer halving: a range of 3 gives 1, covering three rows, and a range of 2 gives 1 as
        // well.
        int h = (int)_range.y / 2;
        int w = (int)_range.x / 2;
        int myXIndex = myBlock.X;
        int myYIndex = myBlock.Y;
        BlockManager bm = InstanceAvatar.Get<BlockManager>();

		// Only the upper bound is clamped to the board; rows below zero are filtered by
		// IsValidPosIndexLimitY.
		int height_limit = Mathf.Min(myBlock.Y + h+1, bm._heightCount);
        for (int y = myBlock.Y - h; y < height_limit; y++)
        {
            if (bm.IsValidPosIndexLimitY(myXIndex, y))
            {
                Missile.Create(myXIndex, y, Missile.eDir.Right, myBlock);
            }
            if (bm.IsValidPosIndexLimitY(myXIndex, y))
            {
                Missile.Create(myXIndex, y, Missile.eDir.Left, myBlock);
            }
        }
        
		int width_limit = Mathf.Min(myBlock.X + w+1, bm._widthCount);
        for (int x = myBlock.X - w; x < width_limit; x++)
        {
            if (bm.IsValidPosIndexLimitY(x, myYIndex))
            {
                Missile.Create(x, myYIndex, Missile.eDir.Up, myBlock);
            }
            if (bm.IsValidPosIndexLimitY(x, myYIndex))
            {
                Missile.Create(x, myYIndex, Missile.eDir.Down, myBlock);
            }
        }

        // Unlike the base Bomb, this adds IGNORE instead of LOCK, never sets State to BOMB, and
        // always returns true after destroying the block.
        myBlock.HP = 0;
        myBlock.BlockDestroy();

		StageManager sm = InstanceAvatar.Get<StageManager>();
		sm._earthQuake.IsEarthQuake = true;
        return true;
    }

    public override void AddBombRange()
    {
        BlockManager bm = (BlockManager)GameObject.FindObjectOfType(typeof(BlockManager));

        int ySide = (int)_range.y / 2;
        for (int y = myBlock.Y - ySide; y < myBlock.Y + ySide + 1; y++)
        {
            for (int x = 0; x < bm._widthCount; x++)
            {
                BombRange.AddRange(new Vector2(x, myBlock.Y));
            }
        }

        int xSide = (int)_range.x / 2;
        for (int x = myBlock.X - xSide; x < myBlock.X + xSide + 1; x++)
        {
            for (int y = 0; y < bm._heightCount; y++)
            {
                BombRange.AddRange(new Vector2(myBlock.X, y));
            }
        }
    }

    /// <summary>
    /// Builds a preview list without removing duplicates. For range (1,1) at (2,4) on a 7-wide,
    /// 9-high board, it holds row 4's 7 cells and column 2's 9 cells, 16 entries in all, with (2,4)
    /// listed twice.
    /// </summary>
    public static List<Vector2> ShowRange(Vector3 range, int startX, int startY)
    {
        List<Vector2> range_list = new List<Vector2>();

        BlockManager bm = (BlockManager)GameObject.FindObjectOfType(typeof(BlockManager));

        int ySide = (int)range.y / 2;
        for (int y = startY - ySide; y < startY + ySide + 1; y++)
        {
            for (int x = 0; x < bm._widthCount; x++)
            {
                if (bm.IsValidPosIndexLimitY(x, y))
                {
                    range_list.Add(new Vector2(x, y));
                }
            }
        }

        int xSide = (int)range.x / 2;
        for (int x = startX - xSide; x < startX + xSide + 1; x++)
        {
            for (int y = 0; y < bm._heightCount; y++)
            {
                if (bm.IsValidPosIndexLimitY(x, y))
                {
                    range_list.Add(new Vector2(x, y));
                }
            }
        }

        return range_list;
    }
}

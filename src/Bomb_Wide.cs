/*
 * Area bomb that goes off in two stages by default. Each Bomb call decrements _bombCount, pushes
 * nearby blocks, locks itself and plays pre_explode or explode. ExplodeEnd then damages every
 * valid cell in the _range rectangle around it. While detonations remain it is queued again
 * through EventCountManager.Bomb; otherwise it is destroyed. SwapEvent with a rocket makes it a
 * single 5x5 blast, or replaces it with the partner line rocket set to a range of 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bomb_Wide : Bomb_Base
{
    /// <summary>
    /// Remaining detonations: 2 means a pre-explosion followed by the final one.
    /// </summary>
    protected int _bombCount = 2;
    /// <summary>
    /// Blocks pushed during the current Bomb, kept so StartBoomb can clear their state before
    /// dealing damage.
    /// </summary>
    protected List<Block> _targetBlocks = new List<Block>();

    public float _pushDist = 0.75f;
    public float _blockScaling = 0.5f;

    public Bomb_Wide() {            
    }

    protected override void Awake()
	{
        _range = new Vector3(3f, 3f, 0);
        _bombCount = 2;
    }

    public override void Reset()
    {
        // 초기화
        base.Reset();

        _bombCount = 2;
        _range = new Vector3(3f, 3f, 0);

        State = eBombState.NORMAL;
    }

    public override bool SwapEvent(Block otherBlock)
    {
        if(!base.SwapEvent(otherBlock))
        {
            return false;
        }
        if ((int)eBombType.Rocket_H == otherBlock.Index || (int)eBombType.Rocket_V == otherBlock.Index || (int)eBombType.Rocket_X == otherBlock.Index)
        {
            otherBlock.HP = 0;
            otherBlock.BlockDestroy();
        }
        switch (otherBlock.Index)
        {
            // With count 0 the single blast is the final one; 5x5 gives half range 2 in each
            // direction.
            case (int)eBombType.Rocket_X:
                // wide 폭발 5x5 x 1회
                _bombCount = 0;
                _range = new Vector3(5f, 5f, 0);
                myBlock.addState(Block.eState.IGNORE);
                EventCountManager.Instance.instanceBomb(myBlock);
                break;

            case (int)eBombType.Rocket_H:
                {
                    int x = myBlock.X;
                    int y = myBlock.Y;
                    _bombCount = 0;
                    myBlock.HP = 0;
                    myBlock.BlockDestroy();

                    // The partner's block string is recreated in this cell and its Range.y set to
                    // 3; X and Y are read from myBlock after BlockDestroy.
                    Block newBlock = InstanceAvatar.Get<BlockManager>().CreateBlock(myBlock.X, myBlock.Y, otherBlock.StrBlock, true) as Block;
                    Bomb_Base bombBase = newBlock.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Base;
                    Vector3 range = bombBase.Range;
                    range.y = 3;
                    bombBase.Range = range;

                    newBlock.addState(Block.eState.IGNORE);
                    EventCountManager.Instance.instanceBomb(newBlock);
                }
                break;

            case (int)eBombType.Rocket_V:
                {
                    int x = myBlock.X;
                    int y = myBlock.Y;
                    _bombCount = 0;
                    myBlock.HP = 0;
                    myBlock.BlockDestroy();

                    // Same as Rocket_H, but Range.x is set to 3.
                    Block newBlock = InstanceAvatar.Get<BlockManager>().CreateBlock(myBlock.X, myBlock.Y, otherBlock.StrBlock, true) as Block;
                    Bomb_Base bombBase = newBlock.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Base;
                    Vector3 range = bombBase.Range;
                    range.x = 3;
                    bombBase.Range = range;

                    newBlock.addState(Block.eState.IGNORE);
                    EventCountManager.Instance.instanceBomb(newBlock);
                }
                break;
        }
        // Unlike Bomb_Vertical, any other partner still returns true.
        return true;
    }

    public override bool Bomb()
    {
        --_bombCount;

        myBlock.ClearEvent();
        myBlock.addState(Block.eState.IGNORE);

        // The inner push uses half range, so 3x3 gives 1: eligible neighbours within one cell are
        // pushed, marked IGNORE and remembered for the blast.
        Block[] targets = BlockPush.Push((int)_range.x / 2, (int)_range.y / 2, _pushDist, _blockScaling, myBlock, this.gameObject, "ExplodeMoveEnd");
        foreach (Block target in targets)
        {
            target.addState(Block.eState.IGNORE);
            _targetBlocks.Add(target);
        }

        // A second push over the full range, e.g. three cells each way for 3x3, shoves blocks 60
        // divided by their distance; these blocks are not tracked.
        BlockPush.Push((int)_range.x, (int)_range.y, 60f, 0.1f, myBlock, null, "PushEnd");

        myBlock.addState(Block.eState.LOCK);
        if (0 < _bombCount)
        {
            myBlock.IdleAniName = "shake";
        }
        // If a detonation remains after the decrement, the idle animation becomes shake and
        // pre_explode plays; at 0, explode plays. Both end in ExplodeEnd.
        myBlock.SetAni(0 < _bombCount ? "pre_explode" : "explode", this, "ExplodeEnd");

        return true;
    }

    protected void OreBombUpgrade()
    {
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
        if(false == ore.IsEnable())
        {
            return;
        }

        // A roll below Explosion_Reinforcement out of 0..100 adds 2 to each side, capped at 5, so
        // 3x3 becomes 5x5.
        float value = Random.Range(0f, 100f);
        if(value < ore.Explosion_Reinforcement)
        {
            _range.x += 2;
            _range.y += 2;

            if(5 < _range.x)
            {
                _range.x = 5;
            }
            if(5 < _range.y)
            {
                _range.y = 5;
            }
        }
    }

    public void ExplodeMoveEnd(Block block)
    {
    }

    public void ExplodeEnd()
    {
        StartBoomb();
    }

    protected void StartBoomb()
    {
        int rangeX = (int)_range.x / 2;
        int rangeY = (int)_range.y / 2;

        BlockManager blockMgr = GameObject.FindObjectOfType<BlockManager>();

        foreach (Block target in _targetBlocks)
        {
            // Only blocks that are still normal get their state cleared, which undoes the IGNORE
            // set in Bomb.
            if(true == target.IsNormalBlock())
                target.ClearState();
        }

        // Damage covers the whole rectangle: 3x3 hits x-1..x+1 by y-1..y+1, skipping invalid
        // cells.
        for (int x = myBlock.X - rangeX; x < myBlock.X + rangeX + 1; ++x)
        {
            for (int y = myBlock.Y - rangeY; y < myBlock.Y + rangeY + 1; ++y)
            {
                if (false == blockMgr.IsValidPosIndexLimitY(x, y))
                    continue;

                blockMgr.OnBombDamage(x, y, myBlock, eDamageType.Normal);
            }
        }

        myBlock.ClearState();
        _targetBlocks.Clear();

        InstanceAvatar.Get<StageManager>()._earthQuake.IsEarthQuake = true;

        // After the first of two stages _bombCount is 1, so the block is queued for its second
        // Bomb; 0 or less destroys it.
        if (0 >= _bombCount)
        {
            myBlock.BlockDestroy();
        }
        else
        {
            myBlock.addState(Block.eState.IGNORE);
            EventCountManager.Instance.Bomb(myBlock);
        }
    }

    public override void AddBombRange()
    {
        int rangeX = (int)_range.x / 2;
        int rangeY = (int)_range.y / 2;
        for (int x = myBlock.X - rangeX; x < myBlock.X + rangeX + 1; ++x)
        {
            for (int y = myBlock.Y - rangeY; y < myBlock.Y + rangeY + 1; ++y)
            {
                BombRange.AddRange(new Vector2(x, y));
            }
        }
    }

    protected void EndEvent()
    {
        Singleton<EventBlocks>.Instance.AddPrevEventBlock(myBlock);
    }

    public static List<Vector2> ShowRange(Vector3 range, int startX, int startY)
    {
        List<Vector2> collisionList = new List<Vector2>();
        BlockManager blockMgr = GameObject.FindObjectOfType<BlockManager>();

        // Used for preview: lists every valid cell in the rectangle around startX,startY that
        // holds a block on Static._targetLayer.
        int fRangeX = (int)range.x / 2;
        int fRangeY = (int)range.y / 2;
        for (int y = startY - fRangeY; y < startY + fRangeY + 1; ++y)
        {
            for (int x = startX - fRangeX; x < startX + fRangeX + 1; ++x)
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

/*
 * Monster that walks sideways one column per acted turn while its HP is above zero, reversing at
 * the board edges. Reset picks a random starting direction and turns the model to face it.
 * OnDamage runs as an after-damage callback. It counts the HP lost since the last call toward the
 * bomb land-monster-hunt mission and enters buff 90013.
 */
using UnityEngine;

public class BlockComponent_MonsterRobe : BlockComponent_Monster
{
    protected int _hp = 0;
    protected int _addX = 1;

    /// <summary>
    /// Unlike the base version, this registers without checking whether the block is placed on the
    /// board.
    /// </summary>
    public override void AddMgr()
    {
        MonsterManager m = InstanceAvatar.Get<MonsterManager>();
        if (m != null)
            m.Add = myBlock;
    }

    public override void OnUpdate()
    {
        if (false == enabled)
            return;
        if (false == IsAct())
            return;
        if (0 >= myBlock.HP)
            return;

        BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
        // The direction is chosen before the step: at the rightmost column it turns to -1, at
        // column 0 it turns to +1.
        if(myBlock.X + 1 >= blockMgr._widthCount)
        {
            _addX = -1;
            SetDir();
        }
        else if(myBlock.X - 1 < 0)
        {
            _addX = 1;
            SetDir();
        }
        
        myBlock.X += _addX;
        // Only X changes; the current local Y is kept.
        Vector3 moveTo = new Vector3(myBlock.X * blockMgr._blockSize, transform.localPosition.y, 0);
        InstanceAvatar.Get<BlockMoveManager>().Move(myBlock, moveTo, gameObject, "EndEvent", 1);
    }

    // Use this for initialization
    public override void Init()
    {
        base.Init();
        AddDamageAfterCallBack(OnDamage);
        Reset();
    }

    public override void Reset()
    {
        base.Reset();
        _hp = myBlock.MaxHP;

        int addX = UnityEngine.Random.Range(0, 2);
        // Random 0 or 1 maps to +1 or -1.
        _addX = 1 + (addX * -2);
        SetDir();
    }

    public override bool OnDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
    {
        if(_hp > myBlock.HP)
        {
            BaseBuff b = BuffManager.Instance.GetBuff(90013);
            if (null != b)
                b.OnEnter();

            // Example: _hp 3 and HP now 1 counts 2 toward the mission, then _hp becomes 1.
            int destroyNum = _hp - myBlock.HP;
            InstanceAvatar.Get<MissionManager>().Count(StageMission.eMissionType.LandMonsterHuntByBomb, myBlock.Index, destroyNum);
            _hp = myBlock.HP;
            return true;
        }
        return false;
    }

    protected void EndEvent()
    {
        myBlock.EndEvent();
    }

    protected void SetDir()
    {
        Vector3 ea = myBlock.transform.localEulerAngles;

        if(0 < _addX)
        {
            // Moving toward higher X rotates the model 180 degrees about Y; moving toward lower X
            // uses 0.
            ea.y = 180;
        }
        else
            ea.y = 0;
        myBlock.transform.localEulerAngles = ea;
    }
}

/*
 * Countdown obstacle. Reset draws a random count and shows it on a label, and each turn the block
 * acts, the count drops by one. At zero the mission fails, the block is locked and an explosion
 * animation plays. DynamiteExplodeEnd runs when that animation ends; it unregisters the block and
 * destroys it. Init registers a damage check on the block's DamageEnable component so that only a
 * null source or a bomb or missile block passes it.
 */
using UnityEngine;

public class BlockComponent_Dynamite : BlockComponent_BlockObstacle
{
    protected int _currCount = 0;

    public UILabel _uiCount;

    public int _countMin = 4;
    public int _countMax = 8;

    public override void Init()
    {
        Reset();

        BlockDamage bd = myBlock.GetBlockComponent(Block.eAttribute.DamageEnable) as BlockDamage;
        if (null != bd)
        {
            bd.SetDamageCheckFunc(OnDamageCallBack);
        }
    }

    public override void Reset()
    {
        base.Reset();

        // Integer Random.Range excludes its upper bound, hence the +1: the defaults 4 and 8 give 4
        // to 8 inclusive.
        _currCount = UnityEngine.Random.Range(_countMin, _countMax + 1);
        _uiCount.enabled = true;
        _uiCount.text = _currCount.ToString();
    }

    public override void ComponentDestroy()
    {

        OnDeath();
    }

    public override void OnUpdate()
    {
        if (false == enabled)
            return;
        if (false == IsAct())
            return;

        _currCount--;
        _uiCount.text = _currCount.ToString();
        // The explosion starts on the turn the count reaches zero, after the label shows 0.
        if (0 >= _currCount)
        {
            InstanceAvatar.Get<MissionManager>().MissionState = MissionManager.eMissionState.Fail_NoTry;
            //설치물 제거
            _uiCount.enabled = false;
            myBlock.addState(Block.eState.LOCK);
            myBlock.SetAni("explode_dynamite", this, "DynamiteExplodeEnd");
        }
    }

    public void DynamiteExplodeEnd()
    {
        OnDeath();
        myBlock.BlockDestroy();
    }

    public bool OnDamageCallBack(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
    {
        // True for a null source or a bomb or missile source, false for any other block.
        if (null == otherBlock )
            return true;
        if (null != otherBlock.GetBlockComponent(Block.eAttribute.Bomb) || null != otherBlock.GetBlockComponent(Block.eAttribute.Missile))
            return true;
        return false;
    }
}

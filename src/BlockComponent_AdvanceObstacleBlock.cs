/// <summary>
/// Chooses the idle animation from a three-name table indexed by HP. Reset uses MaxHP, and each
/// after-damage callback uses the current HP while it stays above zero.
/// </summary>
public class BlockComponent_AdvanceObstacleBlock : BlockComponent_NormalObstacleBlock
{
    public string[] _aniNameByHP = { "idle_c", "idle_b", "idle_a" };

    public override void Init()
    {
        base.Init();
    }

    public override void Reset()
    {
        // MaxHP must be 1 to 3 for this table: MaxHP 3 gives index 2, idle_a.
        myBlock.IdleAniName = _aniNameByHP[myBlock.MaxHP - 1];
        myBlock.SetAni(myBlock.IdleAniName);

        base.Reset();
    }

    public override bool OnDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
    {
        if (false == enabled)
            return false;
        if (0 < myBlock.HP)
        {
            myBlock.IdleAniName = _aniNameByHP[myBlock.HP - 1];
            return true;
        }
        return false;
    }
}

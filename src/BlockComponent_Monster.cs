/// <summary>
/// Base for monster blocks. It reports the Monster attribute and registers with MonsterManager
/// instead of ObstacleManager. Registration and unregistration happen only while the block is
/// placed on the board.
/// </summary>
public class BlockComponent_Monster : BlockComponent_BlockObstacle
{
    public override Block.eAttribute Attribute
    {
        get { return Block.eAttribute.Monster; }
    }

    public override void Reset()
    {
        base.Reset();
        AddMgr();
    }

    public override void ComponentDestroy()
    {
        RemoveMgr();
        base.ComponentDestroy();
    }

    public override void AddMgr()
    {
        if (false == myBlock.IsSetBlock)
            return;
        MonsterManager m = InstanceAvatar.Get<MonsterManager>();
        if (m != null)
            m.Add = myBlock;
    }

    public override void RemoveMgr()
    {
        if (false == myBlock.IsSetBlock)
            return;
        MonsterManager m = InstanceAvatar.Get<MonsterManager>();
        if (m != null)
            m.Remove = myBlock;
    }

    public override void OnDeath()
    {
        RemoveMgr();
        base.OnDeath();
    }
}

/// <summary>
/// Base for obstacle blocks that act at most once per elapsed game turn and register with
/// ObstacleManager while placed on the board. IsAct compares the stage's elapsed turn with the last
/// turn that acted and records the new one, so a subclass that calls it from OnUpdate acts once per
/// turn. UpdateTurnAct marks the current turn as already used. Init registers OnDamage as an
/// after-damage callback and then calls Reset, which registers the block.
/// </summary>
public class BlockComponent_BlockObstacle : BlockComponent
{
    public override Block.eAttribute Attribute
    {
        get { return Block.eAttribute.Obstacle; }
    }

    protected int _actTurn;
    public int _sortOrder;

    public virtual void OnUpdate()
    {
        // The base OnUpdate only uses up the turn.
        if (false == IsAct())
            return;
    }

    public virtual bool IsAct()
    {
        int turn = InstanceAvatar.Get<StageManager>().GameElapsedTurn;
        if (turn <= _actTurn)
            return false;
        _actTurn = turn;
        return true;
    }

    public void UpdateTurnAct()
    {
        _actTurn = InstanceAvatar.Get<StageManager>().GameElapsedTurn;
    }

    public override void Init()
    {
        AddDamageAfterCallBack(OnDamage);
        Reset();
    }

    public override void Reset()
    {
        AddMgr();
    }

    public override void Release()
    {
        RemoveDamageAfterCallBack(OnDamage);
    }

    public override void OnDeath()
    {
        RemoveMgr();
    }

    public override void ComponentDestroy()
    {
        // A block that is not placed on the board skips both unregistering and the base cleanup.
        if (false == myBlock.IsSetBlock)
            return;
        RemoveMgr();
        base.ComponentDestroy();
    }

    public override void AddMgr()
    {
        if (false == myBlock.IsSetBlock)
            return;
        if (InstanceAvatar.Get<ObstacleManager>() != null)
            InstanceAvatar.Get<ObstacleManager>().Add = myBlock;
    }

    public override void RemoveMgr()
    {
        if (false == myBlock.IsSetBlock)
            return;
        if (InstanceAvatar.Get<ObstacleManager>() != null)
            InstanceAvatar.Get<ObstacleManager>().Remove = myBlock;
    }
}

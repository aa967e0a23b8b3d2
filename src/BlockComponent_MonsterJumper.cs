/// <summary>
/// Monster that, on each turn it acts, triggers OnAction on every child BlockComponent_Func whose
/// type is jump.
/// </summary>
public class BlockComponent_MonsterJumper : BlockComponent_Monster
{
    public override void OnUpdate()
    {
        if (false == enabled)
            return;
        if (false == IsAct())
            return;
        foreach (BlockComponent_Func func in myBlock.GetComponentsInChildren<BlockComponent_Func>())
        {
            if (func.FuncType == BlockComponent_Func.eFunc.jump)
                func.OnAction();
        }
    }
}

/*
 * Base for block components that perform an action: subclasses override FuncType and OnAction,
 * which here report none and do nothing, and may invoke callback.
 */
using UnityEngine;

public class BlockComponent_Func : BlockComponent
{
    public enum eFunc
    {
        none = 0,
        create = 1,
        guage = 2,
        navi = 3,
        jump = 4,
        max = 5,
    }

    public BlockComponent_Func() {
	}

	public virtual eFunc FuncType
    {
        get
        {
            return eFunc.none;
        }
    }

	public Static.functionParam1 callback { get; set; }

	public virtual bool OnAction()
    {
        return false;
    }
}

/*
 * Base bomb component. Init registers OnDamage as a damage-after callback and Release removes it.
 * OnDeath, when enabled, passes the block to EventCountManager.instanceBomb. Subclasses override
 * the empty hooks and Bomb.
 */
using UnityEngine;

/// <summary>
/// 폭탄의 기본 항목
/// 폭발 등
/// </summary>
public class Bomb_Base : BlockComponent
{
    public enum eBombState
    {
        NORMAL,
        BOMB
    }
    public int _index;
    protected eBombState _state;
    protected Vector3 _range = Vector3.zero;

	public override Block.eAttribute Attribute { get { return Block.eAttribute.Bomb; } }


    public virtual eBombState State
    {
        get { return _state; }

        set { _state = value; }
    }
    public Vector3 Range
    {
        get { return _range; }
        set { _range = value; }
    }
    public override void Init()
    {
        AddDamageAfterCallBack(OnDamage);
    }
	public override void Release()
	{
		RemoveDamageAfterCallBack(OnDamage);
	}
    public override void OnDeath()
    {
		if( !enabled )
			return ;

        EventCountManager.Instance.instanceBomb(myBlock);
    }

    public virtual void AddBombRange()
    {
    }
    public virtual void BombAction()
    {
    }
    public virtual bool OnBombEffect()
    {
        return false;
    }
    /// <summary>
    /// Sets BOMB and locks the block. Since OnBombEffect is false here, the block is destroyed at
    /// once and true is returned; false means an override reported that an effect takes over.
    /// </summary>
    public virtual bool Bomb()
    {
        State = eBombState.BOMB;
        myBlock.addState(Block.eState.LOCK);
        if (!OnBombEffect())
        {
            BombDestroy();
            return true;
        }
        return false;
    }
    /// <summary>
    /// A disabled component refuses the swap. Otherwise the block's Swap flag is cleared and the
    /// result is true only when the other block is also a bomb.
    /// </summary>
    public override bool SwapEvent(Block otherBlock)
    {
        if(!enabled)
            return false;
        
        myBlock.Swap = false;
        return otherBlock.hasAttribute(Block.eAttribute.Bomb);
    }
    public virtual void BombDestroy()
    {
        myBlock.BlockDestroy();
    }

}

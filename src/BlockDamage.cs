/*
 * Applies damage to the owning block's HP. An optional check delegate can veto the hit, and an
 * optional notify delegate runs after HP drops. The block then either plays its "damage" clip or
 * has OnDeath called.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockDamage : BlockComponent 
{
	public enum eDamageAttribute
	{
		NORMAL,
		MAX_HP_MISSILE,
		MAX_HP_BOMB,
	}
	public delegate bool OnFunc(Block otherBlock, int x, int y, eDamageType dmgType, int damage);

	/// <summary>
	/// MAX_HP entries make a full-HP block ignore hits unless the hitting block has a Bomb or
	/// Missile component.
	/// </summary>
	public List<eDamageAttribute> _damageAttributes = new List<eDamageAttribute>(){eDamageAttribute.NORMAL};
	
	protected OnFunc _damageBeforeCallBack;
	protected OnFunc _damageAfterCallBack;
	
	public override Block.eAttribute Attribute { get { return Block.eAttribute.DamageEnable; } }
	public override bool EnableDuplicate { get { return false; } }
	
	public void SetDamageCheckFunc(OnFunc func)
	{
		RemoveDamageCheckFunc(func);
		_damageBeforeCallBack += func;
	}
	
	public void RemoveDamageCheckFunc(OnFunc func)
	{
		_damageBeforeCallBack -= func;
	}

	public void CallBackAdd( OnFunc func)
	{
		CallBackRemove(func);
		_damageAfterCallBack += func;
	}
	
	public void CallBackRemove( OnFunc func)
	{
		_damageAfterCallBack -= func;
	}

	public override bool OnDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
	{
		if(false == enabled)	return false;
		
		if(0 >= myBlock.HP)		return false;
		
		if(_damageAttributes.Contains(eDamageAttribute.MAX_HP_BOMB) || _damageAttributes.Contains(eDamageAttribute.MAX_HP_MISSILE))
		{
			// With MaxHP 3 and HP 3, a hit from a plain block returns false. A null otherBlock
			// passes this check.
			if(myBlock.MaxHP <= myBlock.HP && null != otherBlock )
			{
				if(null == otherBlock.GetBlockComponent(Block.eAttribute.Bomb) && null == otherBlock.GetBlockComponent(Block.eAttribute.Missile))
				{
					return false;
				}
			}
		}
		
		// Invoking a multicast delegate returns only the last handler's result, so the last
		// registered check decides the veto.
		if((null != _damageBeforeCallBack) && false == _damageBeforeCallBack(otherBlock, x, y, dmgType, damage))
		{
			return false;
		}
		
		// If damage is 5 and HP is 2, HP is clamped to 0 and OnDeath runs. The method returns true
		// in that case too.
		myBlock.HP -= damage;
		if(0 > myBlock.HP)		myBlock.HP = 0;

		if(null != _damageAfterCallBack)
		{
			_damageAfterCallBack(otherBlock, x, y, dmgType, damage);
		}
		
		if(0 < myBlock.HP)
		{
			myBlock.SetAni("damage", null, string.Empty);
			return true;
		}
		
		myBlock.OnDeath();
		return true;
	}
}

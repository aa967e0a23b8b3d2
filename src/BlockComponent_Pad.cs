/*
 * Marks a cell as a mission pad whose idle animation follows its remaining HP. Init registers
 * IsEnableDamage as the damage check and OnDamage as the after-damage callback, and Release
 * unregisters both. Damage is accepted only while enabled, only for non-splash hits, and only when
 * aimed exactly at this cell.
 */
using UnityEngine;

public class BlockComponent_Pad : BlockComponent {

	public string[]	_aniNameByHP = new string[]{"idle_c", "idle_b", "idle_a" };

	public override Block.eAttribute Attribute { get { return Block.eAttribute.Mission; } }
	
	protected override void Start()
	{
	}

	public override void Init()
	{
		AddDamageCheckCallBack(new BlockDamage.OnFunc(IsEnableDamage));	
		AddDamageAfterCallBack(new BlockDamage.OnFunc(OnDamage));
	}

	public override void Release()
	{
		RemoveDamageCheckCallBack(new BlockDamage.OnFunc(IsEnableDamage));	
		RemoveDamageAfterCallBack(new BlockDamage.OnFunc(OnDamage));	
	}

	public override void OnDeath()
	{
		// Removal from ObstacleManager is skipped when no StageManager is present.
		if (null != InstanceAvatar.Get<StageManager>())
		{
			InstanceAvatar.Get<ObstacleManager>().Remove = myBlock;
		}
	}

	protected bool IsEnableDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
	{
		if (false == this.enabled)
		{
			return false;
		}

		if( dmgType == eDamageType.Splash)
		{
			return false;
		}

		if(x != myBlock.X || y != myBlock.Y )
		{
			return false;
		}

		return true;
	}

	public override bool OnDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
	{
		if(false == IsEnableDamage(otherBlock, x, y, dmgType, damage) )
		{
			return false;
		}

		if( 0 < myBlock.HP ) 
		{
			// HP indexes the array from 1 and must not exceed its length: with the defaults, HP 1
			// gives "idle_c" and HP 3 gives "idle_a".
			myBlock.IdleAniName = _aniNameByHP[myBlock.HP - 1];
			return true;
		}

		return false;
	}
}

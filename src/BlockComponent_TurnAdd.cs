/*
 * Grants extra stage turns when this obstacle is destroyed. Reset rolls an amount between
 * _addTurnMin and _addTurnMax inclusive and shows it on _uiTurn. The damage callback adds that
 * amount to StageTurn once HP reaches zero.
 */
using UnityEngine;

public class BlockComponent_TurnAdd : BlockComponent_BlockObstacle 
{
	public UILabel	_uiTurn;

	public int _addTurnMin = 3;
	public int _addTurnMax = 3;

	protected int _addTurn;

	public override void Init()
	{
		BlockComponent com = myBlock.GetBlockComponent(Block.eAttribute.DamageEnable);

		if(null != com)
		{
			((BlockDamage)com).CallBackAdd(new BlockDamage.OnFunc(CallBackDamage));
		}

		Reset();
	}

	public override void Reset()
	{
		// Integer Random.Range excludes the upper bound, hence the + 1; the defaults 3 and 3
		// always give 3.
		_addTurn = UnityEngine.Random.Range( _addTurnMin, _addTurnMax + 1 );
		_uiTurn.text = _addTurn.ToString();
	}

	protected bool CallBackDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage )
	{
		if ( 0 >= myBlock.HP ) {
			// Fires on every callback while HP is zero or below, not only on the first.
			InstanceAvatar.Get<StageManager>().StageTurn += _addTurn;
		}
		return true;
	}
}

/*
 * Defines the spawn entries used by the random obstacles, and a box that is replaced by one
 * randomly chosen entry once damage destroys it. Init hooks CallBackDamage onto the block's
 * DamageEnable component.
 */
using UnityEngine;

[System.Serializable]
public class RandomCreateInfo
{
	public int _baseIndex;
	public int _extendIndex;
	/// <summary>
	/// BlockComponent_RandomCreate reads _count as the number of blocks one hit spawns.
	/// </summary>
	public int _count = 1;
}

public class BlockComponent_RandomBox : BlockComponent_BlockObstacle 
{
	public RandomCreateInfo[] _randomCreateInfos = new RandomCreateInfo[0];

	public override void Init()
	{
		BlockComponent com = myBlock.GetBlockComponent(Block.eAttribute.DamageEnable);

		if(null != com)
		{
			((BlockDamage)com).CallBackAdd(new BlockDamage.OnFunc(CallBackDamage));
		}
	}

	protected bool CallBackDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage )
	{
		// Acts only once HP has dropped to zero or below; a surviving box returns false.
		if(0 < myBlock.HP)
		{
			return false;
		}

		int createIndex = Random.Range(0, _randomCreateInfos.Length);

		RandomCreateInfo info = _randomCreateInfos[createIndex];

		Block block = null;

		BlockManager bmgr = InstanceAvatar.Get<BlockManager>();
		
		int baseX = myBlock.X;
		int baseY = myBlock.Y;
		
		// The box's own slot on its layer is cleared before the replacement is created; a
		// _baseIndex of zero or less leaves the cell empty.
		bmgr.SetBlock(baseX, baseY, null, myBlock.Layer, true);
		
		if(0 < info._baseIndex)
		{
			if(0 < info._extendIndex)
			{
				block = bmgr.CreateBlock(myBlock.X, myBlock.Y, new int[]{info._baseIndex, info._extendIndex});
			}else
			{
				block = bmgr.CreateBlock(myBlock.X, myBlock.Y, new int[]{info._baseIndex});
			}
		}

		Singleton<EventBlocks>.Instance.AddPrevEventBlock(block);
		
		return true;
	}
}

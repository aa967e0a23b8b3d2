/*
 * Locks the block beneath a prison obstacle until the prison's own HP is used up. Reset reads HP
 * from the block info table. Once the prison is placed, it switches off whichever of Swap, Move
 * and DamageEnable the target-layer block has, remembers them, and marks that block Captured.
 * Damaged runs after DamageCheck accepts a hit, lowers HP and updates the idle animation. At zero,
 * Destroy turns the remembered attributes back on, clears Capture and queues the freed block as an
 * event block. enableInstall tests whether a cell can take a prison and shows an error message box
 * when it cannot.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockComponent_PrisonObstacle : BlockComponent_BlockObstacle
{
	protected bool Remove { get; set; }
	public int HP { get; set; }
	
	/// <summary>
	/// Attributes Reset switched off on the locked block; Destroy switches exactly these back on.
	/// </summary>
	protected List<Block.eAttribute> _lockAttributes = new List<Block.eAttribute>();
	public string[]	_aniNameByHP = new string[]{"idle_c", "idle_b", "idle_a" };
	public int	_targetLayer = 1;

	public override void Init()
	{
		base.Init();

		AddDamageCheckCallBack(new BlockDamage.OnFunc(DamageCheck));
		AddDamageAfterCallBack(new BlockDamage.OnFunc(Damaged));
		Reset();
			
	}

	public override void Reset()
	{
		BlockInfo info = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(myBlock.Index);
		
		if (null == info )
		{
			return;
		}
		
		HP = info._hp;
		
		// Before the block is placed on the board only HP is set, because the lock step needs a
		// board position.
		if (false == myBlock.IsSetBlock)
		{
			return;
		}
		
		Block lockBlock = InstanceAvatar.Get<BlockManager>().GetBlock(myBlock.X, myBlock.Y, _targetLayer);
		
		if (null == lockBlock)
		{
			return;
		}

		// Blocks that are not normal are left unlocked.
		if(false == lockBlock.IsNormalBlock() )
		{
			return;
		}

		Block.eAttribute[] ig = new Block.eAttribute[ 3 ]
		{
			Block.eAttribute.Swap,
			Block.eAttribute.Move,
			Block.eAttribute.DamageEnable,
		};

		foreach(Block.eAttribute att in ig)
		{
			if (lockBlock.hasAttribute(att) )
			{
				lockBlock.GetComponentGroup().OnOffAttribute(att, false);
				_lockAttributes.Add(att);
			}
		}

		lockBlock.AddAttribute(lockBlock.Index, Block.eAttribute.Capture);
	}
	
	public override void Release()
	{
		RemoveDamageAfterCallBack(new BlockDamage.OnFunc(Damaged));
	}
	
	public bool DamageCheck(Block otherBlock, int x, int y, eDamageType dmgType, int damage)
	{
		// Match damage counts only on this exact cell, while Normal damage counts from any
		// coordinates.
		if((eDamageType.Match == dmgType && myBlock.X == x && myBlock.Y == y) || eDamageType.Normal == dmgType)
		{
			return true;
		}
		
		return false;
	}
	
	public bool Damaged(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
	{
		if (false == this.enabled)
		{
			return false;
		}
		
		if (HP <= 0)
		{
			return false;
		}
		
		// Example: HP 3 hit for 1 becomes 2 and shows "idle_b"; HP 1 hit for 1 becomes 0 and
		// releases the lock.
		HP -= damage;
			
		if (0 < HP)
		{
			myBlock.IdleAniName = _aniNameByHP[HP - 1].ToLower();
			return true;
		}
		
		Destroy();
		return true;
	}
	
	public void Destroy()
	{
		Block block = InstanceAvatar.Get<BlockManager>().GetBlock(myBlock.X, myBlock.Y, _targetLayer);
		
		if (null == block)
		{
			return;
		}


		foreach(Block.eAttribute att in _lockAttributes )
		{
			block.GetComponentGroup().OnOffAttribute(att, true);
		}

		block.RemoveAttribute(block.Index, Block.eAttribute.Capture);
		Singleton<EventBlocks>.Instance.AddPrevEventBlock(block);
	}

	public static bool enableInstall(int x, int y)
	{
		// Placement is refused with the same message when the target cell is empty, holds a bomb,
		// or holds a non-normal block other than index 2016.
		Block block = InstanceAvatar.Get<BlockManager>().GetBlock(x, y, Static._targetLayer);
		if (null == block)
		{
			Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16302),
									"UIErrorSnd",
									string.Empty,
									"Alram");
			return false;
		}
		
		if (block.hasAttribute(Block.eAttribute.Bomb))
		{
			Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16302),
									"UIErrorSnd",
									string.Empty,
									"Alram");
			return false;
		}
		
		if (block.Index != 2016 && false == block.IsNormalBlock())
		{
			Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16302),
									"UIErrorSnd",
									string.Empty,
									"Alram");
			return false;
		}
		return true;
	}
}

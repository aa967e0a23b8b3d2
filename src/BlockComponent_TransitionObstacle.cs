/*
 * Keeps a captured block under this obstacle that becomes the next entry of a configured sequence
 * on each active turn. Reset loads the obstacle's BlockData for its layer, cell and attribute,
 * restarts at the first entry and calls TransitionBlock. OnUpdate calls TransitionBlock again
 * whenever IsAct allows. TransitionBlock releases the previous captured block and creates the next
 * one from the stored index string. It then switches off the new block's Swap, Move and
 * DamageEnable, marks it Captured and queues it as an event block.
 */
using UnityEngine;

public class BlockComponent_TransitionObstacle : BlockComponent_BlockObstacle
{
	/// <summary>
	/// Position in blockData.datas of the next entry to create; wrapped with modulo before each
	/// use.
	/// </summary>
	protected int _transitionIndex;
	protected BlockData blockData;
	
	protected Block _targetBlock;

	protected override void OnDestroy()
	{
		RemoveMgr();
		base.OnDestroy();
	}

	public override void Init()
	{
		Reset();
	}

	public override void Reset()
	{
		base.Reset();

		blockData = Singleton<GameInfo>.Instance.SD.GetBlockData(myBlock.Layer, InstanceAvatar.Get<BlockManager>().GetArrayIndex(myBlock.X, myBlock.Y), Attribute);

		_transitionIndex = 0;
		TransitionBlock();
	}

	public override void OnUpdate()
	{
		if(false == IsAct() )
		{
			return;
		}
		
		TransitionBlock();
	}

	private void TransitionBlock()
	{
		BlockManager bmgr = InstanceAvatar.Get<BlockManager>();

		if(null == _targetBlock)
		{
			// On the first call no block has been created yet, so the block already on the target
			// layer is taken and replaced.
			_targetBlock = bmgr.GetBlock(myBlock.X, myBlock.Y, Static._targetLayer);
		}

		if(null != _targetBlock)
		{
			_targetBlock.RemoveAttribute(_targetBlock.Index, Block.eAttribute.Capture);
			_targetBlock.Release();
			_targetBlock = null;
		}

		if(null == blockData)
		{
			RenviliaLog.LogE(string.Format("Invalid block data : [{0}][{1}] layer[{2}] att[{3}]",
				myBlock.X, myBlock.Y, myBlock.Layer, Attribute));
			return;
		}

		// Example: with three entries the positions used are 0, 1, 2, 0, and so on.
		_transitionIndex = _transitionIndex % blockData.datas.Count;
		string indexs = blockData.datas[_transitionIndex++];


		Block.eAttribute[] ig = new Block.eAttribute[3]
		{
			Block.eAttribute.Swap,
			Block.eAttribute.Move,
			Block.eAttribute.DamageEnable,
		};
		
		// The entry string is passed to CreateBlock as stored in the data.
		_targetBlock = bmgr.CreateBlock(myBlock.X, myBlock.Y, indexs, true) as Block;
		
		foreach(Block.eAttribute att in ig)
		{
			_targetBlock.GetComponentGroup().OnOffAttribute(att, false);
		}
		
		_targetBlock.AddAttribute(_targetBlock.Index, Block.eAttribute.Capture);

		Singleton<EventBlocks>.Instance.AddPrevEventBlock(_targetBlock);
	}

	public static bool enableInstall(int x, int y)
	{
		// Placement is refused with an error message box when the target cell is empty or holds a
		// bomb; unlike the prison, non-normal blocks are allowed.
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
		return true;
	}
}

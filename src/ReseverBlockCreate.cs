/*
 * A placeholder block that holds an EventCountManager lock from Awake until CallBack runs.
 * CallBack releases whatever occupies its cell and layer and creates a block of BaseIndex, plus
 * ExtIndex when that is non-zero, then releases the lock and destroys itself.
 */
using UnityEngine;

public class ReseverBlockCreate : Block
{
	public int BaseIndex{get; set;}
	public int ExtIndex{get; set;}

	protected override void Awake()
	{
		EventCountManager.Instance.Lock(this);
	}

	public void CallBack()
	{
		BlockManager bmgr = InstanceAvatar.Get<BlockManager>();
		Block block = bmgr.GetBlock(X, Y, Layer);

		if(null != block)
		{
			block.Release();
		}
		
		if(0 != ExtIndex)
		{
			Block newBlock = bmgr.CreateBlock(X, Y, BaseIndex, ExtIndex);

			// A new block with extension index 2004 is also handed to BlockPush, with "PushEnd" as
			// the callback name.
			if(2004 == ExtIndex)
			{
				BlockPush.Push( 2
				               ,2
				               , 20.0f
				               , 0.1f
				               , newBlock
				               , null
				               , "PushEnd" );
			}
		}else
		{
			bmgr.CreateBlock(X, Y, BaseIndex);
		}

		// Releases the lock taken in Awake before the placeholder's GameObject is destroyed.
		EventCountManager.Instance.RemoveLock(this);

		Destroy(gameObject);
	}

}

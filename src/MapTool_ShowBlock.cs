/*
 * Shows a preview of one block: clears _blockParent, creates a block for index (passed as its
 * string form) through BlockManager, and attaches it under that parent.
 */
using UnityEngine;
using Fm;

using CodeStage.AntiCheat.ObscuredTypes;

public class MapTool_ShowBlock : MonoBehaviour
{
	public Transform	_blockParent;

	#region Block Show
	public void	LoadBlock( int index )
	{
		// Removing the children first keeps only one preview at a time.
		Help.RemoveAllChild (_blockParent);

		Block	bl = InstanceAvatar.Get<BlockManager>().CreateBlock((ObscuredInt)0, (ObscuredInt)0, index.ToString(), false) as Block;
		Help.SetParent(bl.transform, _blockParent, Help.eSetAttachType.RESTORE);
	}
	#endregion
}

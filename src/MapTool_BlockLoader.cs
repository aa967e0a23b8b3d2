/// <summary>
/// Creates Block objects from block strings through BlockManager at cell (0, 0) with the last flag
/// false, dropping strings that yield no Block.
/// </summary>
public class MapTool_BlockLoader : UnityEngine.MonoBehaviour
{
	public Block[] LoadBlock(params string[] parameters)
	{
		var blocks = new System.Collections.Generic.List<Block>();

		foreach(string param in parameters)
		{
			var block = LoadBlock(param);

			if(null != block)
			{
				blocks.Add(block);
			}
		}

		return blocks.ToArray();
	}

	public Block LoadBlock(string strBlocks)
	{
		return InstanceAvatar.Get<BlockManager>().CreateBlock(0, 0, strBlocks, false) as Block;
	}
}

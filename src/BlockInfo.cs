/*
 * Loads block definitions from the "06. Xml/BlockInfo" text asset into a dictionary keyed by
 * Index. GetBlockInfo loads it lazily: outside play mode it clears and reloads on every lookup,
 * and in play mode it loads once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

[System.Serializable]
public class BlockInfo
{
	public int _index;
	public string _toolName;
	public int _type;
	/// <summary>
	/// Kept when a Block has no Layer node. XML layers are 1-based and stored minus one, so "3"
	/// becomes 2.
	/// </summary>
	public int _layer = 2;
	public int _hp;
	public int _score;
	public string _baseBlockName = string.Empty;
	public string[] _components;
	public List<Block.eAttribute> _attributeLIST = new List<Block.eAttribute>();
}

[System.Serializable]
public class BlockInfoLIST : Singleton<BlockInfoLIST>
{
    protected Dictionary<int, BlockInfo> _blockInfoLIST = new Dictionary<int, BlockInfo>();

	public void Load()
	{
        // Returns early once filled, so a second call adds nothing and cannot hit a duplicate key.
        if (0 < _blockInfoLIST.Count)
            return;

        XmlDocument doc = new XmlDocument();
        // With a null XmlResolver, XmlDocument does not resolve external DTDs or entities while
        // parsing.
        doc.XmlResolver = null;
        string str = Singleton<ResourceLoader>.Instance.GetAsset<TextAsset>("06. Xml/BlockInfo", true).text;
        doc.LoadXml(str);
        XmlNode node = doc.SelectSingleNode("Blocks");
        XmlNodeList nodeList = node.SelectNodes("Block");
        foreach (XmlNode tn in nodeList)
        {
            XmlNode indexNode = tn.SelectSingleNode("Index");
            XmlNode toolNameNode = tn.SelectSingleNode("ToolName");
            XmlNode typeNode = tn.SelectSingleNode("Type");
            XmlNode layerNode = tn.SelectSingleNode("Layer");
            XmlNode hpNode = tn.SelectSingleNode("HP");
            XmlNode baseBlockNode = tn.SelectSingleNode("BaseBlock");
            XmlNode componentNode = tn.SelectSingleNode("Components");
            XmlNode attrNode = tn.SelectSingleNode("Attributes");
            XmlNode scoreNode = tn.SelectSingleNode("Score");

            BlockInfo newBlockInfo = new BlockInfo();

            if (null != indexNode)
            {
                // A Block without an Index node is stored under key 0.
                newBlockInfo._index = int.Parse(indexNode.InnerText.Trim());
            }
            if (null != toolNameNode)
            {
                newBlockInfo._toolName = toolNameNode.InnerText.Trim();
            }
            if (null != typeNode)
            {
                newBlockInfo._type = int.Parse(typeNode.InnerText.Trim());
            }
            if (null != layerNode)
            {
                newBlockInfo._layer = int.Parse(layerNode.InnerText.Trim()) - 1;
            }
            if (null != hpNode)
            {
                newBlockInfo._hp = int.Parse(hpNode.InnerText.Trim());
            }
            if (null != scoreNode)
            {
            	newBlockInfo._score = int.Parse(scoreNode.InnerText.Trim());
			}
            if (null != baseBlockNode)
            {
                newBlockInfo._baseBlockName = baseBlockNode.InnerText.Trim();
            }
            if (null != componentNode)
            {
                // Entries are separated by ';', so text with two names yields two entries; an
                // empty node yields one empty string.
                newBlockInfo._components = componentNode.InnerText.Trim().Split(new char[] { ';' });
            }
            string[] attributeType = new string[] { };
            if (null != attrNode)
            {
                attributeType = attrNode.InnerText.Trim().Split(new char[] { ';' });
            }
            foreach (string type in attributeType)
            {
                // Each name is compared with the ToString of enum values 0 to 29, and the first
                // match is kept; names matching none of these are dropped without error.
                for (int a = 0; a < 30; ++a)
                {
                    Block.eAttribute attr = (Block.eAttribute)a;
                    if (attr.ToString() == type)
                    {
                        newBlockInfo._attributeLIST.Add(attr);
                        break;
                    }
                }
            }
            // Index values must be unique: Dictionary.Add throws on a repeat, which ends the load
            // part way through.
            _blockInfoLIST.Add(newBlockInfo._index, newBlockInfo);
        }

	}

    /// <summary>
    /// Returns null for an index that is not in the loaded data.
    /// </summary>
    public BlockInfo GetBlockInfo(int index)
    {
        BlockInfo retVal = null;
        if (!Application.isPlaying)
        {
            _blockInfoLIST.Clear();
            Load();
        }
        else if (0 == _blockInfoLIST.Count)
        {
            Load();
        }
        if (_blockInfoLIST.ContainsKey(index))
        {
            retVal = _blockInfoLIST[index];
        }
        return retVal;
    }
    public static Dictionary<int, BlockInfo> GetStaticList()
    {
        Dictionary<int, BlockInfo> retVal = new Dictionary<int, BlockInfo>();

        return retVal;
    }
}

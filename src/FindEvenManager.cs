/*
 * Finds groups of same-type blocks on the board and picks the rule each group satisfies. Rules
 * come from the BlockImageMatch XML: IDs below 1000 are line-count conditions, and IDs of 1000 and
 * up are shape pictures, a few of which start active. Find sorts the given blocks and grows a
 * group from each through FindBlocksA, FindBlocks and FindEven. It picks the best rule through
 * FindResultCondition, SetCondition and ImageMatchingBlock, then settles overlapping groups by
 * weight. FindBlocks reads _minEvenCount, which Find resets to 3 before each group.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class FindEvenManager : MonoBehaviour 
{
    /// <summary>
    /// LoadXml matches Result text against these names, and MAX only bounds that scan.
    /// </summary>
    public enum eResult
    {
        NONE = 0,
        REMOVE,
        CREATEMIX,
        CREATE,
        MAX,
    }
    /// <summary>
    /// One group: countX and countY are the longest horizontal and vertical runs seen while growing
    /// it. _eventCondition is a copy of the winning rule, and _blocks holds the group including the
    /// seed block.
    /// </summary>
    [Serializable]
    public class FindResult
    {
        public int countX;
        public int countY;
        public EvenCondition _eventCondition;

        public bool _isUseEnable = true;
        public List<Block> _blocks = new List<Block>();
    }


    [Serializable]
    public class EvenCondition
    {
        public int _index;
        public int _xCount;
        public int _yCount;
        public eResult _result;
        public int _weight;
        public int _createBlockIndex;
        public string _prefabPath;
        public int _score;

        public bool _isOn = true;
        public Vector2[] _blockPictures = new Vector2[]{};

        /// <summary>
        /// Copies every field, but _blockPictures is an array, so both objects then share one
        /// array.
        /// </summary>
        public void CopyTo(EvenCondition ec)
        {
            ec._isOn = _isOn;
            ec._index = _index;
            ec._xCount = _xCount;
            ec._yCount = _yCount;
            ec._blockPictures = _blockPictures;
            ec._result = _result;
            ec._weight = _weight;
            ec._createBlockIndex = _createBlockIndex;
            ec._prefabPath = _prefabPath;
            ec._score = _score;
        }
    }
    protected Dictionary<int, Block> _checkedBlocks = new Dictionary<int, Block>();
    protected List<EvenCondition> _activeEventBlockPictures = new List<EvenCondition>();
    protected Dictionary<int, EvenCondition> _eventImageMatchs = new Dictionary<int, EvenCondition>();
    public int _minEvenCount = 3;

    public TextAsset _xmlImageMatch;

    public EvenCondition[] _evenConditions = new EvenCondition[]{};
    public EvenCondition[] _evenBlockPictures = new EvenCondition[] { };

    /// <summary>
    /// Switches a picture rule on and makes it a candidate in ImageMatchingBlock. A rule already in
    /// the list is left as it is.
    /// </summary>
    public void SetActiveEventBlockPictures( EvenCondition ec )
    {
        if (false == _activeEventBlockPictures.Contains(ec))
        {
            ec._isOn = true;
            _activeEventBlockPictures.Add(ec);
        }
    }

    public EvenCondition GetImageMatch(int index)
    {
        return _eventImageMatchs.ContainsKey(index) ? _eventImageMatchs[index] : null;
    }


    void Awake()
    {
        InstanceAvatar.Add(this);

        LoadXml();
    }
    void OnDestroy()
    {
        InstanceAvatar.Remove<FindEvenManager>();
    }


    protected void LoadXml()
    {
        XmlDocument doc = new XmlDocument();
        TextAsset textAsset = Singleton<ResourceLoader>.Instance.GetAsset<TextAsset>("06. Xml/BlockImageMatch", true);

        doc.LoadXml(textAsset.text);

        List<EvenCondition> conditionList = new List<EvenCondition>();
        List<EvenCondition> evenBlockList = new List<EvenCondition>();

        XmlNode info = doc.SelectSingleNode("Info");
        XmlNodeList datas = info.SelectNodes("Data");

        foreach (XmlNode data in datas)
        {
            var ec = new EvenCondition();
            // Rules start off; only the IDs tested further down are switched on and activated at
            // load.
            ec._isOn = false;
            ec._index = int.Parse(data.SelectSingleNode("ID").InnerText.Trim());
            ec._xCount = int.Parse(data.SelectSingleNode("XCount").InnerText.Trim());
            ec._yCount = int.Parse(data.SelectSingleNode("YCount").InnerText.Trim());
            // The ID alone decides the kind: 1000 and above become pictures, found later by
            // GetImageMatch.
            if (1000 <= ec._index)
            {
                evenBlockList.Add(ec);
            }
            else
            {
                conditionList.Add(ec);
            }
            XmlNode images = data.SelectSingleNode("Images");
            List<Vector2> vectorList = new List<Vector2>();

            XmlNodeList nodes = images.SelectNodes("Img");
            foreach (XmlNode node in nodes)
            {
                // Each Img holds two integers separated by ';', used as one cell's x, y offset
                // within the shape. A malformed value makes int.Parse throw.
                var values = node.InnerText.Trim().Split(new char[] { ';' });
                vectorList.Add(new Vector2(int.Parse(values[0]), int.Parse(values[1])));
            }
            ec._blockPictures = vectorList.ToArray();

            XmlNode result = data.SelectSingleNode("Result");
            var str = result.InnerText.Trim();
            
            // Result text that matches no name leaves _result at its default, NONE.
            for (int i = 0; i < (int)eResult.MAX; i++)
            {
                if (((eResult)i).ToString() == str)
                {
                    ec._result = (eResult)i;
                    break;
                }
            }

            XmlNode weight = data.SelectSingleNode("Weight");
            ec._weight = int.Parse(weight.InnerText.Trim());

            XmlNode createBlockIndex = data.SelectSingleNode("CreateBlockIndex");
            ec._createBlockIndex = int.Parse(createBlockIndex.InnerText.Trim());

            XmlNode prefab = data.SelectSingleNode("Prefab");
            ec._prefabPath = prefab.InnerText.Trim();

            ec._score = int.Parse(data.SelectSingleNode("Score").InnerText.Trim());

            if (1010 == ec._index || 1019 == ec._index || 1020 == ec._index || 1021 == ec._index )
            {
                ec._isOn = true;
                _activeEventBlockPictures.Add(ec);
            }
        }

        _evenConditions = conditionList.ToArray();
        _evenBlockPictures = evenBlockList.ToArray();

        // Dictionary.Add throws if two picture rules share an ID.
        foreach (EvenCondition ec in evenBlockList)
        {
            _eventImageMatchs.Add(ec._index, ec);
        }
    }


    public List<FindResult> Find( Block[] eventBlocks )
    {
        BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
        List<FindResult> findResults = new List<FindResult>();

        // Sorts eventBlocks in place with the largest linear index Y * width + X first, which also
        // reorders the caller's array. With width 9, (0,2) has index 18 and (2,1) has 11, so (0,2)
        // comes first.
        for (int i = 0; i < eventBlocks.Length; i++)
        {
            Block b = eventBlocks[i];
            int xyindex = b.Y * blockMgr._widthCount + b.X;

            for (int j = i+1; j < eventBlocks.Length; j++)
            {
                Block b2 = eventBlocks[j];
                int xyindex2 = b2.Y * blockMgr._widthCount + b2.X;

                if (xyindex2 > xyindex)
                {
                    xyindex = xyindex2;
                    eventBlocks[i] = b2;
                    eventBlocks[j] = b;
                    b = b2;
                }
            }
        }

        List<FindResult> removeResults = new List<FindResult>();

        foreach (Block eventBlock in eventBlocks)
        {
            if (false == eventBlock.hasAttribute(Block.eAttribute.Match))
            {
                continue;
            }
            FindResult result = new FindResult();
            _minEvenCount = 3;

            FindBlocksA(blockMgr, result, eventBlock, true);
            
            // A group with no rule is dropped. Against each accepted group sharing a block, the
            // strictly heavier weight wins. A lighter earlier group is marked for removal, while
            // an equal or heavier one discards the new group, so ties keep the earlier group.
            if (result._isUseEnable && result._eventCondition != null)
            {
                foreach (FindResult frAlready in findResults)
                {
                    if (null == result)
                    {
                        break;
                    }
                    foreach ( Block block in result._blocks )
                    {
                        if (frAlready._blocks.Contains(block))
                        {
                            if (frAlready._eventCondition._weight < result._eventCondition._weight)
                            {
                                // 승리. 지는거 임시 리스트에 담기
                                removeResults.Add(frAlready);
                               
                            }
                            else
                            {
                                // 패배
                                result = null;
                             }
                            break;
                        }
                    }
                }


                // 이건 루프 다 돌렸는데, 승리하면 넣는거고,
                if (null != result)
                {
                    foreach (FindResult fr in removeResults)
                    {
                        findResults.Remove(fr);
                    }
                }
                // 임시 리스트 비우기
                removeResults.Clear();

                // 패배 했으면 haveBlock에 추가 안되게 처리했으니 그냥 걸러짐
                if (null != result)
                {
                    findResults.Add(result);
                    foreach (Block b in result._blocks)
                    {
                        if (false == _checkedBlocks.ContainsKey(b.GetHashCode()))
                        {
                            _checkedBlocks.Add(b.GetHashCode(), b);
                        }
                    }
                }
            }
        }


        // Emptied before returning, so nothing carries over between calls.
        _checkedBlocks.Clear();

        return findResults;
    }


    /// <summary>
    /// FindBlocks runs on the seed, then on each block added so far. n is re-read after each pass,
    /// so blocks added during the loop are scanned too. The seed goes first when no qualifying run
    /// included it.
    /// </summary>
    protected void FindBlocksA(BlockManager blockMgr, FindResult fr, Block eventBlock, bool picture = false )
    {
        FindBlocks(blockMgr, fr, eventBlock);

        for (int i = 0, n = fr._blocks.Count; i < n; i++)
        {
            FindBlocks(blockMgr, fr, fr._blocks[i]);
            n = fr._blocks.Count;
        }

        if (false == fr._blocks.Contains(eventBlock))
        {
            fr._blocks.Insert(0, eventBlock);
        }

        FindResultCondition( fr, picture);
    }

    protected void FindBlocks(BlockManager blockMgr, FindResult fr, Block eventBlock)
    {
        List<Block> resultFinedBlocks = new List<Block>();

        // Counts the block itself plus same-type neighbours to the left and right. The run joins
        // the group only if the total reaches _minEvenCount, but countX keeps the largest total
        // either way. Example: one match left and two right give 4, so the three neighbours join
        // and countX becomes at least 4. The vertical pass does the same with countY.
        int leftCount = 1;
        leftCount += FindEven(blockMgr, ref resultFinedBlocks, eventBlock.BlockType, eventBlock.X - 1, eventBlock.Y, -1, 0);
        leftCount += FindEven(blockMgr, ref resultFinedBlocks, eventBlock.BlockType, eventBlock.X + 1, eventBlock.Y, 1, 0);

        if (_minEvenCount <= leftCount)
        {
            foreach (Block b in resultFinedBlocks)
            {
                if (false == fr._blocks.Contains(b))
                {
                    fr._blocks.Add(b);
                }
            }

            if (fr.countX < leftCount)
            {
                fr.countX = leftCount;
            }
        }

        if (fr.countX < leftCount)
        {
            fr.countX = leftCount;
        }
        resultFinedBlocks.Clear();

        int upperCount = 1;
        upperCount += FindEven(blockMgr, ref resultFinedBlocks, eventBlock.BlockType, eventBlock.X, eventBlock.Y - 1, 0, -1);
        upperCount += FindEven(blockMgr, ref resultFinedBlocks, eventBlock.BlockType, eventBlock.X, eventBlock.Y + 1, 0, 1);
        if (_minEvenCount <= upperCount)
        {
            foreach (Block b in resultFinedBlocks)
            {
                if (false == fr._blocks.Contains(b))
                {
                    fr._blocks.Add(b);
                }
            }
            if (fr.countY < upperCount)
            {
                fr.countY = upperCount;
            }
        }

        if (fr.countY < upperCount)
        {
            fr.countY = upperCount;
        }
    }

    /// <summary>
    /// Walks from (x, y) by (addX, addY), counting consecutive blocks on Static._targetLayer that
    /// are unlocked, have Match, are not Coverd and share blockType. The first null or failing
    /// block ends the walk. The caller passes a neighbour's position, so its own block is not
    /// counted here.
    /// </summary>
    public int FindEven(BlockManager blockMgr, ref List<Block> findedBlocks, int blockType, int x, int y, int addX, int addY)
    {
        int count = 0;
        while(true)
        {
                Block targetBlock = blockMgr.GetBlock(x, y, Static._targetLayer);
            if (null == targetBlock)
            {
                break;
            }
            if (targetBlock.IsLockBlock() || false == targetBlock.hasAttribute(Block.eAttribute.Match) || targetBlock.hasAttribute(Block.eAttribute.Coverd))
            {
                break;
            }
            if (targetBlock.BlockType == blockType)
            {
                count++;
                if( false == findedBlocks.Contains(targetBlock) )
                {
                    findedBlocks.Add(targetBlock);
                }
            }
            else
            {
                break;
            }
            x += addX;
            y += addY;
        }

        return count;
    }

    /// <summary>
    /// Line-count rules are tried first; picture rules follow only when picture is true, as Find
    /// passes.
    /// </summary>
    protected void FindResultCondition(FindResult fr, bool picture = false)
    {
        foreach (EvenCondition ec in _evenConditions)
        {
            SetCondition(fr, ec, false);
        }
        if (picture)
        {
            ImageMatchingBlock(fr);
        }
    }

    /// <summary>
    /// A rule qualifies when it meets both xCount and yCount, or always when countNoCheck is set. A
    /// heavier weight replaces the current rule, and an equal weight replaces it only with a larger
    /// xCount + yCount. Example: a weight-2 rule needing 3 and 1 (sum 4) gives way to a weight-2
    /// rule needing 5 and 1 (sum 6). Returns true when the result's rule changed.
    /// </summary>
    protected bool SetCondition(FindResult fr, EvenCondition ec, bool countNoCheck)
    {
        bool returnTF = false;

        if (countNoCheck || (ec._xCount <= fr.countX && ec._yCount <= fr.countY))
        {
            if (fr._eventCondition == null)
            {
                fr._eventCondition = new EvenCondition();
                ec.CopyTo(fr._eventCondition);
                returnTF = true;
            }
            else if (fr._eventCondition._weight == ec._weight)
            {
                int check1 = fr._eventCondition._xCount + fr._eventCondition._yCount;
                int check2 = ec._xCount + ec._yCount;

                if (check1 < check2)
                {
                    ec.CopyTo(fr._eventCondition);
                    returnTF = true;
                }
            }
            else if (ec._weight > fr._eventCondition._weight)
            {

                ec.CopyTo(fr._eventCondition);
                returnTF = true;
            }
        }
        return returnTF;
    }
    protected void ImageMatchingBlock( FindResult fr)
    {
        // Groups with no run of 2 or more in either direction skip shape matching.
        if (2 > fr.countX && 2 > fr.countY)
        {
            return;
        }

        List<Block> realBlocks = new List<Block>();
        BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();

        List<Block> checkBlockLIST = new List<Block>();

        bool isSubject = true;

        foreach (Block checkBlock in fr._blocks)
        {
            foreach (EvenCondition ec in _activeEventBlockPictures)
            {
                // Pictures lighter than the current rule are skipped. The current rule can change
                // inside this loop, so an accepted picture raises the bar for the later ones.
                if (fr._eventCondition != null && fr._eventCondition._weight > ec._weight)
                {
                    continue;
                }

                // Each cell i is tried as checkBlock's place in the shape. Example: cells (0,0),
                // (1,0), (0,1) with checkBlock at (4,5) and i = 1 give dx = 3 and dy = 5, so
                // (3,5), (4,5) and (3,6) are tested.
                for (int i = 0; i < ec._blockPictures.Length; i++)
                {
                    isSubject = true;

                    int dx = checkBlock.X + (int)-ec._blockPictures[i].x;
                    int dy = checkBlock.Y + (int)-ec._blockPictures[i].y;

                    foreach (Vector2 v in ec._blockPictures)
                    {
                        // Shape cells are read from layer 1 and need the same type as checkBlock,
                        // no lock and no cover; Match is not checked here.
                        Block block = blockMgr.GetBlock((int)v.x + dx, (int)v.y + dy, 1);
                        if (null == block 
                            || checkBlock.BlockType != block.BlockType 
                            || block.IsLockBlock()
                            || block.hasAttribute(Block.eAttribute.Coverd)
                            )
                        {
                            isSubject = false;
                            break;
                        }
                        checkBlockLIST.Add(block);
                    }

                    if (isSubject)
                    {
                        // The shape, not run lengths, qualifies the rule. Only a placement that
                        // changes the rule replaces realBlocks, and the first fitting placement
                        // ends the search for that picture.
                        if (SetCondition(fr, ec, true))
                        {
                            realBlocks.Clear();

                            foreach (Block checkedBlock in checkBlockLIST)
                            {
                                realBlocks.Add(checkedBlock);
                            }
                        }

                        checkBlockLIST.Clear();
                        break;
                    }
                    checkBlockLIST.Clear();
                }
            }
        }
        // Shape cells not yet in the group are added, so a shape can bring in blocks outside the
        // line runs.
        if (null != realBlocks)
        {
            foreach (Block checkedBlock in realBlocks)
            {
                if (false == fr._blocks.Contains(checkedBlock))
                {
                    fr._blocks.Add(checkedBlock);
                }
            }
        }
    }

}

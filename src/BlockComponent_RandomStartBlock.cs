/*
 * Replaces a random-start placeholder block with one of BlockManager's CreateNewEmptyBlockIndexes
 * entries. Random starts at a random offset and walks the list circularly. It takes the first
 * candidate whose type would not complete three in a row horizontally or vertically, or a 2x2
 * square with the blocks left, down and down-left. If none qualifies, the random start entry is
 * used. Any option part of the placeholder's string is carried onto the new block before the cell
 * is deleted and recreated.
 */
using UnityEngine;

public class BlockComponent_RandomStartBlock : BlockComponent
{
    public BlockComponent_RandomStartBlock() {
        
    }

    public override Block.eAttribute Attribute
    {
        get
        {
            return Block.eAttribute.RandomStart;
        }
    }

    public void Random()
    {
        BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
        string[] emptySlotBlocks = blockMgr.CreateNewEmptyBlockIndexes;

        // Default original option
        string originalOption = Block.GetOptionBlock(myBlock.StrBlock);

        int bestRandIndex = -1;
        int optionRandomIndex;
        int count = emptySlotBlocks.Length;
        // The int overload of Random.Range excludes the upper bound, so randIndex is 0..count-1;
        // the list must not be empty, as emptySlotBlocks[bestIndex] is read below.
        int randIndex = UnityEngine.Random.Range(0, emptySlotBlocks.Length);
        for (int i = 0; i < count; ++i)
        {
            // The modulo wraps the scan: with count 5 and randIndex 3, candidates 3, 4, 0, 1, 2
            // are checked.
            optionRandomIndex = randIndex + i;
            optionRandomIndex %= count;
            int blockIndex = int.Parse(Block.GetLastBlock(emptySlotBlocks[optionRandomIndex]));
            BlockInfo info = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(blockIndex);    // 시작 블럭은 옵션이 없기 때문에 lastblock 이 첫번째 번호
            // A candidate without BlockInfo deletes the placeholder's cell and the scan continues;
            // the final DeleteBlock and CreateBlock still run.
            if (null == info)
            {
                blockMgr.DeleteBlock(myBlock.X, myBlock.Y, myBlock.Layer);
                continue;
            }

            if (IsMatchHorizon(blockMgr, myBlock.X, myBlock.Y, info._type))
            {
                continue;
            }

            if (IsMatchVertical(blockMgr, myBlock.X, myBlock.Y, info._type))
            {
                continue;
            }

            if (IsMatchWagon(blockMgr, myBlock.X, myBlock.Y, info._type))
            {
                continue;
            }

            bestRandIndex = optionRandomIndex;
            break;
        }

        // If every candidate was rejected, the random start entry is used anyway.
        int bestIndex = (-1 != bestRandIndex) ? bestRandIndex : randIndex;

        string newBlock = emptySlotBlocks[bestIndex];
        // The placeholder's option replaces the candidate's: only the candidate's first block part
        // is kept and the original option is appended.
        if(false == string.IsNullOrEmpty(originalOption))
        {
            newBlock = Block.GetFirstBlock(newBlock) + originalOption;
        }

        blockMgr.DeleteBlock(myBlock.X, myBlock.Y, myBlock.Layer);
        blockMgr.CreateBlock(myBlock.X, myBlock.Y, newBlock, true);
    }

    protected bool IsMatchHorizon(BlockManager blockMgr, int x, int y, int blockType)
    {
        // The offsets surround x, and window i covers xValue[i] and xValue[i+1], i.e. (-2,-1),
        // (-1,+1) and (+1,+2): every way the new block could end up in the middle or at either end
        // of a line of three.
        int[] xValue = { -2, -1, 1, 2 };

        for (int i = 0; i < 3; ++i)
        {
            int count = 0;
            for (int j = i; j < i + 2; ++j)
            {
                Block activeBlock = blockMgr.GetBlock(x + xValue[j], y, 1);
                if (null == activeBlock)
                {
                    break;
                }
                if (false == activeBlock.hasAttribute(Block.eAttribute.Match))
                {
                    break;
                }
                if (activeBlock.BlockType != blockType)
                {
                    break;
                }
                ++count;
            }
            // count reaches 2 only when both cells of the window qualify, since the inner loop
            // breaks at the first empty, non-Match or different-type cell.
            if (2 <= count)
            {
                return true;
            }
        }

        return false;
    }

    protected bool IsMatchVertical(BlockManager blockMgr, int x, int y, int blockType)
    {
        // Same windows as IsMatchHorizon, but along y, and cells must pass IsNormalBlock instead
        // of having the Match attribute.
        int[] yValue = { -2, -1, 1, 2 };

        for (int i = 0; i < 3; ++i)
        {
            int count = 0;
            for (int j = i; j < i + 2; ++j)
            {
                Block activeBlock = blockMgr.GetBlock(x, y + yValue[j], 1);
                if (null == activeBlock)
                {
                    break;
                }
                if (false == activeBlock.IsNormalBlock())
                {
                    break;
                }
                if (activeBlock.BlockType != blockType)
                {
                    break;
                }
                ++count;
            }
            if (2 <= count)
            {
                return true;
            }
        }

        return false;
    }

    protected bool IsMatchWagon(BlockManager blockMgr, int x, int y, int blockType)
    {
        // Left, down and down-left: all three holding normal blocks of this type would form a
        // square with the new block, and any miss returns false at once.
        int[,] value = { { -1, 0 }, { -1, -1 }, { 0, -1 } };

        for (int i = 0; i < 3; ++i)
        {
            Block activeBlock = blockMgr.GetBlock(x + value[i, 0], y + value[i, 1], 1);
            if (null == activeBlock)
            {
                return false;
            }
            if (false == activeBlock.IsNormalBlock())
            {
                return false;
            }
            if (activeBlock.BlockType != blockType)
            {
                return false;
            }
        }

        return true;
    }
}

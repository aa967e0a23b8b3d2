/*
 * Turns match results into block events. For each result that has an event condition and is marked
 * usable, it picks one main block from the result's blocks and queues a BlockEventResult with
 * BlockEventResultManager. It returns how many results passed those two checks, and BombRange is
 * cleared before and after the pass.
 */
using UnityEngine;

public class FindResultsProgress
{
    public static int OnProgress(FindEvenManager.FindResult[] findResults, Block[] eventBlocks)
    {
        int checkedCount = 0;

        BlockManager blockMgr = GameObject.FindObjectOfType<BlockManager>();
        BombRange.Clear();
        
        // 생성된 이벤트 처리...
        foreach (FindEvenManager.FindResult findResult in findResults) {
            // 조건이 없어서 체크할 수 없는 경우 패스....
            if (null == findResult._eventCondition) {
                continue;
            }
            // 써치한 블록을 쓸 수 없는 상황은 패스.
            if (false == findResult._isUseEnable) {
                continue;
            }
            // 이벤트를 생성할 대표 이벤트 블록을 찾아보자!
            int maxIndex = -1;
            Block mainBlock = null;
            foreach (Block block in findResult._blocks) {
                if (false == block.hasAttribute(Block.eAttribute.DamageEnable)) {
                    continue;
                }
                // The index is row-major. With a width of 8, block (3, 2) gets 2 * 8 + 3 = 19.
                int index = (block.Y * blockMgr._widthCount) + block.X;
                // 비교하지 않았거나 index 번호가 높은 경우 체크를 한다.
                if (null == mainBlock) {
                    if (maxIndex <= index) {
                        maxIndex = index;
                        mainBlock = block;
                    }
                }
                else {
                    if (Singleton<EventBlocks>.Instance.IsEventBlock(block)) {
                        if (false == Singleton<EventBlocks>.Instance.IsEventBlock(mainBlock)) {
                            maxIndex = index;
                            mainBlock = block;
                        }
                        else if (maxIndex <= index) {
                            maxIndex = index;
                            mainBlock = block;
                        }
                    }
                }
            }
            if (null != mainBlock && null != findResult._eventCondition) {
                BlockEventResult result = new BlockEventResult();
                result.findResult = findResult;
                result._mainBlock = mainBlock;

                BlockEventResultManager.Instance.AddFindEvent(result);
            }
            // Counted even when no block qualified as main and no event was queued.
            ++checkedCount;
        }
        BombRange.Clear();
        return checkedCount;
    }
}

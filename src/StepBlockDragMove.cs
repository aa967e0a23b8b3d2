/*
 * Resolves a player's two-block drag as a small per-frame state machine. OnEnter resets it to
 * SWAP_CHECK. OnUpdate waits until EventCountManager reports no pending event, then tries
 * BlockSwap.Swap on the two blocks held in EventBlocks. If the swap fails, FindEvenManager and
 * FindResultsProgress check it for matches. A match counts a turn, adds to StageManager.MatchCount
 * and waits _matchTime in MATCH_ANI, then executes the results, applies buffs and names
 * _swapMatchToStep. Every other outcome ends in COMPLETE after SetDragReverse.
 */
using System.Collections.Generic;
using UnityEngine;

public class StepBlockDragMove : TurnStep
{
    protected enum eStep
    {
        SWAP_CHECK,
        MATCH_ANI,
        MATCH_PROGRESS,
        COMPLETE,
    }

    /// <summary>
    /// COMPLETE has no case in OnUpdate, so the step idles there until StageManager moves to the
    /// named next step.
    /// </summary>
    protected eStep _step;
    protected float _elapsedTime; 
    /// <summary>
    /// After the match delay, each index is passed to BuffManager.OnBuff once, in array order.
    /// </summary>
    protected int[] _buffIndexes = new int[] { 90016, 90017, 90018, 90019, 90020, 90021, 90022, 90023 };

    public float _matchTime = 0.25f;
    public string _swapMatchToStep = "BLOCK_MOVEFIND_BLOCK";
    public string _swapBlockCreateToStep = "BLOCK_DRAG_RESULT";

    public override void OnEnter() {
        base.OnEnter();

        _step = eStep.SWAP_CHECK;

        _elapsedTime = 0f;
    }

    public override void OnUpdate() {
        switch (_step)
        {
            case eStep.SWAP_CHECK:
            {
                // 충전 중 일 때는 스왑 불가
                if(EventCountManager.Instance.hasEvent())
                    return;

                // 블럭을 스왑한다.
                bool isSwapMatchSuccess = false;
                StageManager stageManager = InstanceAvatar.Get<StageManager>();

                Block[] eventBlocks = Singleton<EventBlocks>.Instance.GetEventBlocks.ToArray();
                // Any count other than exactly two only logs; isSwapMatchSuccess stays false and
                // the match search still runs on that array.
                if (eventBlocks.Length == 2)
                    isSwapMatchSuccess = BlockSwap.Swap(eventBlocks[0], eventBlocks[1]);
                else
                    RenviliaLog.LogE("Error Swap");

                // 매칭시키지 않고 바로 원복 시키는 경우
                if (isSwapMatchSuccess) {
					// _step is still SWAP_CHECK here, so the check below also sets COMPLETE and
					// calls SetDragReverse.
					stageManager.TurnCount();
                    stageManager.NextStepName = _swapBlockCreateToStep;
                }
                else
                {
                    // 매칭되는 결과가 있는지 찾는다.
                    FindEvenManager findManager = InstanceAvatar.Get<FindEvenManager>();
                    List<FindEvenManager.FindResult> findResult = findManager.Find(eventBlocks);

                    // 매칭되는 결과가 있으엇을때
                    int matchCount = FindResultsProgress.OnProgress(findResult.ToArray(), eventBlocks);
                    // Only a positive count leads to MATCH_ANI; zero falls through to the revert
                    // below.
                    if (0< matchCount) {

                        // 매칭 성공 시 턴수를 증가시킨다.
                        stageManager.TurnCount();

                        _step = eStep.MATCH_ANI;

                        // 매치 개수를 저장한다.
						stageManager.MatchCount += matchCount;

                        EventCountManager eventCountManager = InstanceAvatar.Get<EventCountManager>();
                    }
                }

                // 매칭되는 결과가 없을때
                if (_step != eStep.MATCH_ANI)
                {    
                    // 매칭되는 결과가 없을 때는 원복동작하고 완료함
                    _step = eStep.COMPLETE;
                    InstanceAvatar.Get<BlockManager>().SetDragReverse();
                }

            }break;
            case eStep.MATCH_ANI:
            {
                _elapsedTime += Time.deltaTime;
                // Example: with _matchTime 0.25 and frames of about 0.016 s, the results run on
                // roughly the sixteenth frame after the match.
                if (_matchTime <= _elapsedTime)
                {
                    BlockEventResultManager.Instance.Execute();
                     
                    StageManager stageManager = InstanceAvatar.Get<StageManager>();
                    stageManager.NextStepName = _swapMatchToStep;

                    // 버프 체크
                    foreach (int index in _buffIndexes) {
                        BuffManager.Instance.OnBuff(index);
                    }

                    _step = eStep.COMPLETE;
                }
            } break;
        }//switch
    }
}

using System.Collections.Generic;

/// <summary>
/// Decides what follows a settled board: fire pending bombs, match again, bonus turn, or monster
/// action.
/// </summary>
public class StepBlockMoveResult : TurnStep
{
    /// <summary>
    /// 결과가 있으면 다시 블록매칭을 처리함
    /// </summary>
    public string _hasResultToStep = "BLOCK_MOVEFIND_BLOCK";

    /// <summary>
    /// 매칭결과가 없으면 몬스터 액션으로 넘어감
    /// </summary>
    public string _noResultToStep = "BLOCK_MONSTER_ACTION";

    /// <summary>
    /// 미션 타임아웃인 경우 퇴각처리
    /// </summary>
    public string _misionFailToStep = "STAGE_MISSION_FAIL";

    public string _ifStageCompleteToStep = "BONUS_TURN";

    public override void OnUpdate() {

        EventCountManager eventCountManager = EventCountManager.Instance;
        if(eventCountManager.hasEvent())
            return;

        StageManager stageMgr = InstanceAvatar.Get<StageManager>();

        // 폭발 이벤트 확인
        Block[] bombBlocks = eventCountManager.GetBombList();

        // The bomb list is cleared before checking it, so each bomb is queued as an instant bomb
        // only once.
        eventCountManager.ClearBomb();

        if(0 < bombBlocks.Length) {
            foreach(Block block in bombBlocks) {
                eventCountManager.instanceBomb(block);
            }
            // Any bomb sends control back to the move step, which fires the instant bombs.
            stageMgr.NextStepName = _hasResultToStep;
            return;
        }
        //  현재 진행된 매칭 이벤트가 있는지 확인한다
        Block[] eventBlocks = Singleton<EventBlocks>.Instance.GetEventBlocks.ToArray();
        FindEvenManager findEvenManager = InstanceAvatar.Get<FindEvenManager>();
        List<FindEvenManager.FindResult> findResult = findEvenManager.Find(eventBlocks);
        int matchCount = FindResultsProgress.OnProgress(findResult.ToArray(), eventBlocks);
        // Event blocks are cleared after this check, so a match is checked only once.
        Singleton<EventBlocks>.Instance.GetEventBlocks.Clear();

        // 매칭진행
        BlockEventResultManager.Instance.Execute();

        // 매치 개수를 저장한다.
        if (0 < matchCount)
        {
            InstanceAvatar.Get<StageManager>().MatchCount += matchCount;
        }

        // 매칭결과가 없거나, 매칭에 성공하지 않았으면 몬스터 액션으로 넘어감    
        if (0 == findResult.Count || 0 == matchCount) {
            stageMgr.NextStepName = stageMgr.StageComplete ? _ifStageCompleteToStep : _noResultToStep;
        } else {
            stageMgr.NextStepName = _hasResultToStep;
        }


    }
}

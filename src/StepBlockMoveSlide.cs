public class StepBlockMoveSlide : TurnStep
{
    /// <summary>
    /// 매칭이벤트가 없으면 결과처리로 넘어감
    /// </summary>
    public string _noEventCountToStep = "BLOCK_MOVE_RESULT";

    /// <summary>
    /// 매칭이벤트가 있으면 블록무브부터 다시 진행
    /// </summary>
    public string _hasEventCountToStep = "BLOCK_MOVEFIND_BLOCK";

    /// <summary>
    /// Waits for running events to finish, applies vertical moves, then picks the next step by
    /// whether that move raised new events.
    /// </summary>
    public override void OnUpdate() {

        if(EventCountManager.Instance.hasEvent())
            return;

        FindMoveNeedByVertical.MoveBlock(true);

        // 매칭이벤트가 있으면 블록무브부터 다시 진행
        // 매칭이벤트가 없으면 결과처리로 넘어감
        InstanceAvatar.Get<StageManager>().NextStepName = EventCountManager.Instance.hasEvent() ? _hasEventCountToStep : _noEventCountToStep;
    }
}

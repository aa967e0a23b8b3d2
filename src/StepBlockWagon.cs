/*
 * Runs a wagon drag as a turn step. Entering and leaving both reset the scene's WagonDrag to DRAG.
 * Each frame, OnUpdate reads the drag's state: it advances the drag, waits, takes the cancel step
 * for CANCEL, or takes _nextStepName otherwise.
 */
using UnityEngine;

/// <summary>
/// 와곤 드래그
/// </summary>
public class StepBlockWagon : TurnStep
{
    /// <summary>
    ///  다음 스탭네임
    /// </summary>
    public string _nextStepName = string.Empty;

    /// <summary>
    /// 취소인 경우 다음 스탭네임
    /// </summary>
    public string _nextStepCancelName = string.Empty;

    public override void OnEnter() {
        base.OnEnter();

        WagonDrag wagonDrag = FindObjectOfType<WagonDrag>();
        wagonDrag.State = WagonDrag.eWagonDragState.DRAG;
    }

    public override void OnUpdate() {
        WagonDrag wagonDrag = FindObjectOfType<WagonDrag>();

        switch (wagonDrag.State) {
            case WagonDrag.eWagonDragState.DRAG: wagonDrag.WagonDragUpdate(); break;
            case WagonDrag.eWagonDragState.CANCEL: InstanceAvatar.Get<StageManager>().NextStepName = _nextStepCancelName; break;
            case WagonDrag.eWagonDragState.WAIT: break;
            // Any state other than DRAG, CANCEL and WAIT counts as a finished drag.
            default: InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName; break;
        }
    }

    public override void OnLeave() {
        WagonDrag wagonDrag = FindObjectOfType<WagonDrag>();
        wagonDrag.State = WagonDrag.eWagonDragState.DRAG;
        base.OnLeave();
    }
}

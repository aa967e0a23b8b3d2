/*
 * Shows the combined current and total count of a stage mission, updating only on change, and
 * hides itself for good once the stage is complete.
 */
using UnityEngine;

public class MissionIntergrationCountUI : MissionCountUI
{
    public UIPlayTween _playTween;

    protected override void Update()
    {
        base.Update();

        // Setting enabled to false as well keeps Update off even if the object is activated again
        // later.
        if (InstanceAvatar.Get<StageManager>().StageComplete)
        {
            gameObject.SetActive(false);
            enabled = false;
        }
    }

    public override void UpdateMissionCount(StageMission mission)
    {
        int targetTotalCurrCount;


        // Whatever the sign of TargetID, the label refreshes only when the mission's total current
        // count differs from the last one shown, so SetCount is not called on every update.
        if ( 0 <= TargetID)
        {
            targetTotalCurrCount = mission.GetTotalCurrCount();
            if (targetTotalCurrCount != TargetCurrCount)
            {
                TargetCurrCount = targetTotalCurrCount;
                TargetCount = mission.GetTotalCount();
                SetCount(targetTotalCurrCount, TargetCount);
            }
        }
        else
        {
            targetTotalCurrCount = mission.GetTotalCurrCount();
            if (targetTotalCurrCount != TargetCurrCount)
            {
                TargetCurrCount = targetTotalCurrCount;
                TargetCount = mission.GetTotalCount();
                SetCount(targetTotalCurrCount, TargetCount);
            }
        }
    }
}

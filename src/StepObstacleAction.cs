/*
 * Once no events are pending, runs obstacle and lava updates at most once per elapsed turn and
 * routes the turn onward.
 */
using UnityEngine;

public class StepObstacleAction : TurnStep
{
	public string _nextStepName = "BLOCK_MOVE_RESULT";
	public string _noneObstacleToStep = "STAGE_CONDITION_CHECK";

	public override void OnUpdate()
    {
        if (EventCountManager.Instance.hasEvent())
        {
            return;
        }

        // Lava alone is enough to count as having an obstacle.
        bool hasObstacle = InstanceAvatar.Get<ObstacleManager>().hasObstacle
            || LavaManager.Instance.hasLava;
        if (InstanceAvatar.Get<StageManager>().StageComplete
				|| false == hasObstacle
				|| InstanceAvatar.Get<StageManager>().GameElapsedTurn == ActionPoint)
		{
			InstanceAvatar.Get<StageManager>().NextStepName = _noneObstacleToStep;
		}
        else if (InstanceAvatar.Get<StageManager>().GameElapsedTurn != ActionPoint)
        {
            // Recording the turn in ActionPoint stops a second run in the same turn; the obstacle
            // update runs before the lava update.
            ActionPoint = InstanceAvatar.Get<StageManager>().GameElapsedTurn;
			InstanceAvatar.Get<ObstacleManager>().OnUpdate();
            LavaManager.Instance.OnUpdate();
            InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName;
        }
        else
        {
			InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName;
        }
    }
}

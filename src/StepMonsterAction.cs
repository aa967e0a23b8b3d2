/*
 * Once no events are pending, lets the monsters act at most once per elapsed turn and routes the
 * turn onward.
 */
using UnityEngine;

public class StepMonsterAction : TurnStep
{
	public string _nextStepName = "BLOCK_MOVE_RESULT";
    public string _noneMonsterToStep = "BLOCK_OBSTACLE_ACTION";

	public override void OnUpdate()
    {
        if (EventCountManager.Instance.hasEvent())
        {
            return;
        }

        // The routing skips to _noneMonsterToStep when the stage is complete, no monsters exist,
        // or ActionPoint already equals this turn.
        if (InstanceAvatar.Get<StageManager>().StageComplete ||
				false == InstanceAvatar.Get<MonsterManager>().hasMonsters ||
				InstanceAvatar.Get<StageManager>().GameElapsedTurn == ActionPoint)
		{
			InstanceAvatar.Get<StageManager>().NextStepName = _noneMonsterToStep;
		}
        else if (InstanceAvatar.Get<StageManager>().GameElapsedTurn != ActionPoint)
        {
            // Recording the turn in ActionPoint stops the monsters from acting twice in the same
            // turn; path data is reset before the monsters update.
            ActionPoint = InstanceAvatar.Get<StageManager>().GameElapsedTurn;
			InstanceAvatar.Get<BlockPathFinder>().PathInit();
			InstanceAvatar.Get<MonsterManager>().OnUpdate();
            InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName;
        }
        else
        {
			InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName;
        }
    }
}

/*
 * Applies to ItemCompleteInTurn missions, with the same check as Buff_AddMissionBlock. It expects
 * objects[0] to be the mission type and objects[1] to be the block. When the block's index is an
 * unfinished mission target and IsEnable passes, it plays the effect, counts one more hit through
 * MissionManager and shows the mission block effect. It returns true only when that extra count
 * was made.
 */
using UnityEngine;

public class Buff_AddItemMake : Buff_AddMissionBlock {
	public override object Apply(params object[] objects) {
		StageMission.eMissionType eMission = (StageMission.eMissionType)objects[0];

		if (eMission != StageMission.eMissionType.ItemCompleteInTurn) {
			return false;
		}

		Block targetBlock = (Block)objects[1];

		int index = targetBlock.Index;
		MissionManager mm = InstanceAvatar.Get<MissionManager>();
		//미션 대상인지여부 && 미션 클리어여부
		if (mm.hasTarget(index) && !mm.IsCompleteCount(index) && IsEnable()) {
			OnEnter();
			mm.Count(eMission, targetBlock.Index);
			MissionCountDirector mcd = InstanceAvatar.Get<MissionCountDirector>();
			if (mcd != null)
				mcd.ShowDirectMissionBlock(targetBlock);
			return true;
		}

		return false;
	}
	
	public override GameObject OnEnter() {
		return ExecBuff();
	}
}

/*
 * Adds ValueToInt to the stage's turns when the effect fires. Remove runs whether or not it fired,
 * so each instance gets one attempt.
 */
using UnityEngine;

public class Buff_AddTurn : BaseBuff {
	public override GameObject OnEnter() {
		GameObject dirObj = base.OnEnter();
		if (dirObj != null)
		{
			StageManager sm = InstanceAvatar.Get<StageManager>();
			if (sm != null)
			{
				sm.StageTurn += ValueToInt;
			}
		}

		Remove();
		return dirObj;
	}
	
	/// <summary>
	/// Turn-based games only. The roll passes when Rate is at least a random value from 1 to 100,
	/// so a Rate of 30 passes for 30 of the 100 values.
	/// </summary>
	public override bool IsEnable() {
		if (Singleton<GameInfo>.Instance.SD != null)
		{
			if (Singleton<GameInfo>.Instance.SD.GameTimeType == eGameTimeType.TURN)
			{
				int target = Rate;
				return target >= Random.Range(1, 101);
			}
		}
		return false;
	}
}

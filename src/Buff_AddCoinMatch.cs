/*
 * Plays the effect and returns SkillValue as the bonus when IsEnable passes, and returns 0
 * otherwise. OnEnter goes straight to ExecBuff.
 */
using UnityEngine;

public class Buff_AddCoinMatch : Buff_AddInt {
	public override object Apply(params object[] objects) {
		if (IsEnable()) {
			OnEnter();
			return SkillValue;
		}
		return 0;
	}
	
	public override GameObject OnEnter() {
		return ExecBuff();
	}
}

/*
 * When the base effect fires, it subtracts ValueToInt from the stage boss's HP and clamps at zero:
 * HP 5 with a value of 8 becomes -3, then 0.
 */
using UnityEngine;

public class Buff_MonsterAddDamage : BaseBuff {
	public override GameObject OnEnter() {
		GameObject dirObj = null;

		// FX - dirObj
		//공통으로 가질 것 체크해서 처리해준다
		dirObj = base.OnEnter();
		if (dirObj != null)
		{
			Block boss = InstanceAvatar.Get<StageManager>().StageBossMonster;
			if (boss != null) {
				boss.HP -= ValueToInt;
				if (0 > boss.HP) {
					boss.HP = 0;
				}
			}
		}

		return dirObj;
	}
}

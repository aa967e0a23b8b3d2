/*
 * Grants ValueToInt pickaxes only when the base OnEnter produced an effect object; that object is
 * the sign that the buff fired.
 */
using UnityEngine;

public class Buff_AddPickaxe : BaseBuff {
	public override GameObject OnEnter() {
		GameObject dirObj = base.OnEnter();
		if (dirObj != null) {
			Singleton<UserInfoManager>.Instance.PickAxe += ValueToInt;
		}
		return dirObj;
	}
}

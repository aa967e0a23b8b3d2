/*
 * Works like the bomb buff, but holds an EventCountManager lock from the moment the trail starts
 * until Arrive has created the bomb. The lock is taken only when an effect object was actually
 * made.
 */
using UnityEngine;

public class Buff_AddBombMatch : Buff_AddBomb {
	public override GameObject ExecBuff() {
		GameObject go = base.ExecBuff();
		if (go != null)
		{
			EventCountManager.Instance.Lock(this);
		}
		return go;
	}
	
	protected override void Arrive (Block targetBlock) {
		if (targetBlock != null) {
			targetBlock.ClearEvent();
			CreateBomb(targetBlock);
			EventCountManager.Instance.RemoveLock(this);
		}
	}
}

/*
 * Picks a random normal, unlocked, non-bomb block on the target layer. It flies a trail effect to
 * that block along a curve, and on arrival turns the block into a bomb whose kind comes from
 * ValueToInt. No effect is created when no block qualifies.
 */
using UnityEngine;
using System.Collections.Generic;

public class Buff_AddBomb : BaseBuff {
	public override GameObject OnEnter() {
		if (IsEnable()) {
			return ExecBuff();
		}

		return null;
	}

	public override GameObject ExecBuff() {
		BlockManager bm = InstanceAvatar.Get<BlockManager>();
		List<Block> rlist = new List<Block>();
		List<List<Block>> listOfLayers = bm.GetLayer(Static._targetLayer);
		foreach (List<Block> lb in listOfLayers) {
			foreach (Block eachBlock in lb) {
				if (eachBlock == null) {
					continue;
				}
				//블럭 상태체크하는 함수가 있답니다. 랜덤픽할때 상태도 체크해야 안될텐데..
				if (eachBlock.isState()) {
					continue;
				}

				if (eachBlock.IsNormalBlock() && !eachBlock.IsLockBlock() && !eachBlock.hasAttribute(Block.eAttribute.Bomb)) {
					// Inserting at a random index from 0 to Count shuffles the list as it is
					// built, so rlist[0] is a uniformly random candidate.
					rlist.Insert(Random.Range(0, rlist.Count+1), eachBlock);
				}
			}
		}

		if (0 >= rlist.Count) {
			return null;
		}

		GameObject dirObj = base.ExecBuff();

		Block randBlock = rlist[0];
		// Effect 위치 이상 수정
		GameObject baseEffect = InstanceAvatar.Get<EffectManager>().CreateEffect(dirObj.transform, "Tail01");
		BlockMove bm2 = baseEffect.GetComponent<BlockMove>();
		bm2.IsLocal = false;
		bm2.SelfDestroy = true;

		Vector3 _distanceVector = dirObj.transform.position - randBlock.gameObject.transform.position;
		// The cross product with the view axis gives a vector perpendicular to the flight line in
		// the screen plane. Scaled by 0.3, it bends the Bezier path into an arc.
		Vector3 vWidth = Vector3.Cross(_distanceVector, Vector3.forward);
		// Locking the block makes later random picks skip it via isState while the trail is in
		// flight.
		randBlock.addState(Block.eState.LOCK);
		// On arrival, BlockMove calls "Arrive" by name on this buff's GameObject, passing the
		// chosen block.
		bm2.BezierMove(dirObj.transform.position, randBlock.gameObject.transform.position, vWidth * 0.3f, gameObject, "Arrive", randBlock);

		return dirObj;
	}

	protected virtual void Arrive (Block targetBlock) {
		if (targetBlock != null) {
			targetBlock.ClearEvent();
			CreateBomb(targetBlock);
		}
	}

	protected void CreateBomb(Block block) {
		// Value 2005 registers the block with BlockManager and creates the new block from an id
		// array. Every other value passes the old block to the other CreateBlock overload.
		switch (ValueToInt) {
		case 2005: // None
			{
				int x = block.X;
				int y = block.Y;
				//blockmanager에 추가(find용)
				InstanceAvatar.Get<BlockManager>().AddBlockObject(block);
				InstanceAvatar.Get<BlockManager>().CreateBlock(block.X, block.Y, new int[] { ValueToInt });

				break;
			}

		default: {
				//Up,Down,Left,Right, None 으로
				InstanceAvatar.Get<BlockManager>().CreateBlock(block.X, block.Y, ValueToInt, block);
				break;
			}
		}
	}
}

/*
 * Deals one point of normal damage to a random unlocked block whose Index is among the
 * adventurer's listed values for this skill. It flies a trail effect to the block, locking it on
 * the way. Arrive unlocks the block and then applies the damage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Buff_MatchDealToObject : BaseBuff {
	// 이 값들 리스트 가져오기
	public List<int> TargetValues {
		get {
			List<int> listReturn = new List<int>();

			string strValues = string.Empty;

			// When this ID sits in several skill slots, the later checks overwrite the earlier
			// ones, so slot 3's values win.
			Adventurer adv = getAdventure();
			if (adv != null)
			{
				if (adv.Skill1 != 0 && adv.Skill1 == ID)
				{
					strValues = adv.GetData("State01value");
				}
				if (adv.Skill2 != 0 && adv.Skill2 == ID)
				{
					strValues = adv.GetData("State02value");
				}
				if (adv.Skill3 != 0 && adv.Skill3 == ID)
				{
					strValues = adv.GetData("State03value");
				}
			}

			// Values are separated by semicolons: "3001;3002" gives [3001, 3002].
			string [] split = strValues.Split(';');
			foreach (string val in split)
			{
				listReturn.Add(int.Parse(val));
			}
			return listReturn;
		}
	}

	public override GameObject ExecBuff ()
	{
		BlockManager blockManager = InstanceAvatar.Get<BlockManager>();
		List<int> targetBlockValues = TargetValues;
		List<Block> targetBlocks = new List<Block>();

		// 이 값들의 리스트 블럭가져오기
		foreach (int blockValue in targetBlockValues) {
			// Each value's layer comes from its BlockInfo, so values living on different layers
			// are each searched on their own layer.
			BlockInfo bi = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(blockValue);
			List<List<Block>> listOfLayers = blockManager.GetLayer(bi._layer);
			foreach (List<Block> lb in listOfLayers) {
				foreach (Block eachBlock in lb) {
					if (eachBlock == null) {
						continue;
					}
					//블럭 상태체크하는 함수가 있답니다. 랜덤픽할때 상태도 체크해야 안될텐데..
					if (eachBlock.isState()) {
						continue;
					}

					if (eachBlock.Index == blockValue) {
						// A random-position insert shuffles the candidates, so targetBlocks[0] is
						// a uniformly random pick.
						targetBlocks.Insert(Random.Range(0, targetBlocks.Count+1), eachBlock);
					}
				}
			}
		}

		if (0 >= targetBlocks.Count) {
			return null;
		}

		GameObject dirObj = base.ExecBuff();

		Block randomBlock = targetBlocks[0];
		targetBlocks.Clear();
		// Effect 위치 이상 수정
		GameObject baseEffect = InstanceAvatar.Get<EffectManager>().CreateEffect(dirObj.transform, "Tail01");
		BlockMove bm2 = baseEffect.GetComponent<BlockMove>();
		bm2.IsLocal = false;
		bm2.SelfDestroy = true;
		
		Vector3 _distanceVector = dirObj.transform.position - randomBlock.gameObject.transform.position;
		Vector3 vWidth = Vector3.Cross (_distanceVector, Vector3.forward);
		// The lock keeps other random picks off this block until Arrive removes it.
		randomBlock.addState(Block.eState.LOCK);
		bm2.BezierMove(dirObj.transform.position, randomBlock.gameObject.transform.position, vWidth * 0.3f, gameObject, "Arrive", randomBlock);

		return dirObj;
	}

	protected void Arrive(Object obj) {
		Block block = obj as Block;
		// The lock is removed before damage is applied, so the block takes the hit in its normal
		// state.
		block.delState(Block.eState.LOCK);
		block.OnDamage(null, block.X, block.Y, eDamageType.Normal, 1);
	}
}

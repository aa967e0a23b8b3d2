using UnityEngine;

public class ContinueMatch : MonoBehaviour {

	[System.Serializable]
	public class MatchCountInfo {
		public int _count; // N 번 연속 매치가 일어나면.
		public int _score; // 어느 정도 score 를 주고
		public string _productionPrefabPath; // Effect 를 출력하고.
	}

	public MatchCountInfo _lastMatch; // 마지막 매칭 정보.
	public MatchCountInfo[] _continueMatchs = new MatchCountInfo[0]; // 연속 match 시 발생시키고자 하는 정보.
	
	public void Init() {
		_lastMatch = null;
	}

	/// <summary>
	/// Picks the highest threshold reached that is also above the last one played, so each combo
	/// tier is produced once until Init resets it.
	/// </summary>
	public void Production() {
		int currCount = InstanceAvatar.Get<StageManager>().MatchCount;
		MatchCountInfo match = null;
		foreach(var info in _continueMatchs) {
			if(info._count <= currCount) {
				if(_lastMatch == null || _lastMatch._count < info._count) {
					match = info;
				}
			}
		}

		if(match != null) {
			// The setter adds the tier value to the score.
			InstanceAvatar.Get<StageManager>().GameScore = match._score;
			GameObject prod = Singleton<ResourceLoader>.Instance.GetPrefab(match._productionPrefabPath);
			Help.SetParent(prod.transform, InstanceAvatar.Get<ProductionPosition>().transform, Help.eSetAttachType.RESTORE);

			EventDelegate del = new EventDelegate(this, "ProductionEnd");
			prod.GetComponent<TimeDelay>().OnFinished = del;
			// The spawned effect is passed to ProductionEnd so it destroys itself when TimeDelay
			// finishes.
			del.parameters[0].obj = prod;

			_lastMatch = match; // 정보 갱신.
		}
	}

	protected void ProductionEnd(GameObject obj) {
		if(obj != null)
			Destroy(obj);
	}
}

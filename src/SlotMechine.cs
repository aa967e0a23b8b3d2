/*
 * Drives a slot-machine display with several reels. Init reads the reel count and the icon list
 * from the SlotMechine XML, builds one SlotMechineLine of icon objects per reel, and lays the
 * icons out on positions from CreatePositions. StartSlot picks a target item for each reel, gives
 * it speeds, a stop time and the shared callback, and starts it. Update then advances every reel
 * each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotMechine : MonoBehaviour {
	public enum eRotateDirection {
		VERTICAL,
		HORIZON,
	}

	/// <summary>
	/// Item indexes parsed from ItemIcons, used as the pool for random outcomes.
	/// </summary>
	protected List<int> _rewardIndexLIST = new List<int>();
	protected List<Vector3> _slotPositions = new List<Vector3>();
	protected List<SlotMechineLine> _slotMechineLineLIST = new List<SlotMechineLine>();
	protected float _elapsedTime;
	protected int _line;
	public eRotateDirection _direction;

	public int lineCount {
		get { return _slotMechineLineLIST.Count; }
	}

	public GameObject _goSlotIcon;
	public Transform[] _slotParents;
	public float _slotFitsSize = 128.0f;
	public float _slotMechineSpeed = 3.0f; // 1칸을 돌리는 속도
	public float _slotMechineMinSpeed = 1.0f; // 최저 속력
	public float[] _stopTimes = new float[]{3.0f, 3.5f, 4.0f}; // 여러줄일 경우 멈추는 시간이 다름.

	public Static.function callBack;

	// Update is called once per frame
	void Update () {
		foreach(SlotMechineLine line in _slotMechineLineLIST)
			line.Update();
	}

	public void Init() {
		Clear();

		var xml = Singleton<XmlManager>.Instance.GetXml("Item", string.Empty);
		XmlBaseDoc slotXML = new XmlBaseDoc();
		slotXML.LoadXml("06. Xml/SlotMechine", true);

		// Only the record with index 1 is read for the reel count and icons.
		int index = 1;
		int lineCount = slotXML.GetInt(index, "LineCount");

		string[] allIndex = slotXML.GetIDString();
		string[] slotStrings = slotXML.GetString(index, "ItemIcons").Split(';');
		foreach(string slotString in slotStrings)
			_rewardIndexLIST.Add(int.Parse(slotString));

		// One position more than icons, so an icon in the last slot still has a point to slide to
		// before wrapping back to slot 0.
		Vector3[] positions = CreatePositions(slotStrings.Length + 1);
		// Each reel i needs _slotParents[i], so LineCount must not exceed the number of parents.
		for(int i = 0; i < lineCount; ++i) {
			SlotMechineLine line = new SlotMechineLine();
			_slotMechineLineLIST.Add(line);

			foreach(string s in slotStrings) {
				GameObject go = (GameObject)Instantiate(_goSlotIcon);
				Help.SetParent(go.transform, _slotParents[i], Help.eSetAttachType.INIT);
				SlotMechineIcon icon = go.GetComponent<SlotMechineIcon>();
				icon._uiSpriteIcon.spriteName = xml.GetString(s, "SpriteName");
				icon.ItemIndex = int.Parse(s);

				line.AddIcon(icon);
			}

			line.SetPosition(positions);
		}
	}

	public int StartSlot(int rewardIndex) {
		List<int> targetIndex = new List<int>();
		int count = _slotMechineLineLIST.Count;
		for(int i = 0; i < count; ++i)
			_slotMechineLineLIST[i].callBack = callBack;

		// Values from 10000000 up give each reel a random item, with repeats capped at count - 2
		// so the reels never all match; for 3 reels one repeat is allowed (2 > 0 + 1), giving
		// A,A,B but never A,A,A. Lower values put rewardIndex on every reel.
		if(10000000 <= rewardIndex) {
			int num = 0;
			while(targetIndex.Count < count) {
				int index = _rewardIndexLIST[Random.Range(0, _rewardIndexLIST.Count)];
				if(targetIndex.Contains(index)) {
					if(count - 1 > num + 1) {
						targetIndex.Add(index);
						++num;
					}
				} else {
					targetIndex.Add(index);
				}
			}
		} else {
			for(int i = 0; i < _slotMechineLineLIST.Count; ++i)
				targetIndex.Add(rewardIndex);
		}

		// _stopTimes[i] lets later reels stop later, so it needs at least as many entries as there
		// are reels.
		for(int i = 0; i < targetIndex.Count; ++i) {
			_slotMechineLineLIST[i].TargetIndex = targetIndex[i];
			_slotMechineLineLIST[i].RotateSpeed = _slotMechineSpeed;
			_slotMechineLineLIST[i].RotateMinSpeed = _slotMechineMinSpeed;
			_slotMechineLineLIST[i].ApprochTime = _stopTimes[i];
			_slotMechineLineLIST[i].StartSlot();
		}

		_elapsedTime = 0.0f;
		_line = 0;

		return rewardIndex;
	}

	/// <summary>
	/// Empties each reel and removes the icon children under every parent before Init rebuilds
	/// them.
	/// </summary>
	protected void Clear() {
		foreach(SlotMechineLine line in _slotMechineLineLIST)
			line.Clear();
		_slotMechineLineLIST.Clear();

		for(int i = 0; i < _slotParents.Length; ++i)
			Help.RemoveAllChild(_slotParents[i]);
	}

	/// <summary>
	/// Positions run from (count / 2) * _slotFitsSize down or left in steps of one icon size; 5
	/// positions of 128 give 256, 128, 0, -128, -256.
	/// </summary>
	protected Vector3[] CreatePositions(int count) {
		List<Vector3> positions = new List<Vector3>();
		float x = 0.0f;
		float y = 0.0f;
		Vector3 newPos = Vector3.zero;
		switch(_direction) {
			case eRotateDirection.VERTICAL:
				newPos.y = (count / 2) * _slotFitsSize; // start position
				y = _slotFitsSize;
				break;
			case eRotateDirection.HORIZON:
				newPos.x = (count / 2) * _slotFitsSize; // start position
				x = _slotFitsSize;
				break;
		}
		Vector3 gap = new Vector3(x, y, 0.0f);
		for(int i = 0; i < count; ++i) {
			Vector3 pos = newPos - gap * i;
			positions.Add(pos);
		}

		return positions.ToArray();
	}
}

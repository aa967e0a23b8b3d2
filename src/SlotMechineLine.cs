/*
 * Animates one reel as a small state machine: Func points to Empty, Rotate or Approch, and Update
 * calls it each frame. StartSlot finds the icon whose item matches TargetIndex and starts
 * rotating. After ApprochTime, Rotate switches to Approch once the target sits past the middle
 * slot. Approch slows the reel to RotateMinSpeed, stops it and fires callBack.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SlotMechineLine {
	protected int _startCount;
	protected int _endCount;
	protected SlotMechineIcon _targetIcon;
	protected Static.function Func;
	protected List<SlotMechineIcon> _slotIcons = new List<SlotMechineIcon>();
	protected float _elapsedTime;
	protected Vector3[] _positions;
	public Static.function callBack;

	public int TargetIndex { get; set; }
	public float RotateSpeed { get; set; }
	public float RotateMinSpeed { get; set; }
	public float ApprochTime { get; set; }

	public void Clear() {
		_slotIcons.Clear();
		this.Func = Empty;
	}

	public void AddIcon(SlotMechineIcon icon) {
		// The index is drawn below the current count, so the order is shuffled, but a newly added
		// icon never lands at the end.
		_slotIcons.Insert(UnityEngine.Random.Range(0, _slotIcons.Count), icon);
	}

	public void SetPosition(Vector3[] positions) {
		_positions = positions;
		for(int i = 0; i < _slotIcons.Count; ++i) {
			_slotIcons[i].gameObject.transform.localPosition = positions[i];
			// Index is the icon's home slot; Rotate and Approch offset it by the number of steps
			// moved.
			_slotIcons[i].Index = i;
		}

		this.Func = Empty;
	}

	public void StartSlot() {
		_elapsedTime = 00f;

		foreach(SlotMechineIcon icon in _slotIcons) {
			if(icon.ItemIndex == TargetIndex) {
				_targetIcon = icon;
				break;
			}
		}

		this.Func = Rotate;
	}

	// Update is called once per frame
	public void Update () {
		this.Func();
	}

	protected void Empty() {
	}

	protected void Rotate() {
		_elapsedTime += Time.deltaTime * RotateSpeed;
		// The whole part of _elapsedTime counts steps and the fraction is progress between two
		// slots. Example: 5 icons (6 positions), Index 2, elapsed 3.4 gives startIndex 6 and
		// tarIndex 5 % 5 = 0, so the icon lerps from position 0 toward position 1 at 0.4.
		int moveCount = (int)_elapsedTime + 1;
		float apprValue = _elapsedTime - (int)_elapsedTime;
		foreach(SlotMechineIcon icon in _slotIcons) {
			int startIndex = icon.Index + moveCount;
			int tarIndex = (startIndex - 1) % (_positions.Length - 1);
			startIndex = tarIndex + 1;

			icon.transform.localPosition = Vector3.Lerp(_positions[tarIndex], _positions[startIndex], apprValue);
		}

		// ApprochTime is in seconds, and multiplying by RotateSpeed turns it into elapsed steps.
		// After that, the switch waits for a frame where the target's slot is past mid.
		if(ApprochTime * RotateSpeed <= _elapsedTime) {// 일정시간 돌아갔으면.
			int startIndex = _targetIcon.Index + moveCount;
			int tarIndex = (startIndex - 1) % (_positions.Length - 1);
			startIndex = tarIndex + 1;

			int mid = (_positions.Length - 1) / 2;
			if(mid < tarIndex) {
				_startCount = (int)_elapsedTime;
				// Example with 6 positions: mid is 2, and a target at slot 4 needs (2 + 6) - 4 = 4
				// more steps, after which it rests at slot 3, which CreatePositions puts at the
				// origin.
				_endCount = _startCount + ((mid + _positions.Length) - tarIndex);

				this.Func = Approch;
			}
		}
	}

	protected void Approch() {
		int gap = _endCount - _startCount;
		// Speed falls linearly from RotateSpeed at _startCount to RotateMinSpeed at _endCount.
		float speed = RotateSpeed - ((RotateSpeed - RotateMinSpeed) * (_elapsedTime - _startCount) / gap);
		_elapsedTime += Time.deltaTime * speed;

		if((int)_elapsedTime >= _endCount) {
			// Clamping to _endCount makes the final layout below land exactly on slot positions
			// with fraction 0.
			_elapsedTime = _endCount;
			this.Func = Empty;

			// SlotMechine gives every reel the same callBack, so it fires once per reel as each
			// one stops.
			if(callBack != null)
				callBack();
		}

		int moveCount = (int)_elapsedTime + 1;
		float apprValue = _elapsedTime - (int)_elapsedTime;
		foreach(SlotMechineIcon icon in _slotIcons) {
			int startIndex = icon.Index + moveCount;
			int tarIndex = (startIndex - 1) % (_positions.Length - 1);
			startIndex = tarIndex + 1;
			icon.transform.localPosition = Vector3.Lerp(_positions[tarIndex], _positions[startIndex], apprValue);
		}
	}
}

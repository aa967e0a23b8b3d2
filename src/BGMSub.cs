using UnityEngine;

/// <summary>
/// Not created on demand: Instance is null unless a BGMSub is already in the scene.
/// </summary>
public class BGMSub : BGM {
	static BGMSub _inst = null;

	public static BGMSub Instance {
		get {
			if(_inst == null) {
				_inst = FindObjectOfType<BGMSub>();
				if(_inst != null)
					_inst.Init();
			}

			return _inst;
		}
	}

	void Awake() {
		Init();
	}

	void OnDestroy() {
		_inst = null;
	}

	// sub bgm 은 manager 에 있지 않고 sub 에 Attach 해 줌.
	void Init() {
		// Starts at full volume each time it is set up.
		_currVolume = _maxVolume;

		if(_audioSource == null)
			_audioSource = GetComponent<AudioSource>();

		if(_audioSource == null)
			_audioSource = gameObject.AddComponent<AudioSource>();

		_inst = this;

		_audioSource.loop = true;
	}
}

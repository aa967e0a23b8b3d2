/*
 * Keeps one looping music player that survives scene loads and is created on demand by Instance.
 * Init reuses or adds an AudioSource and loads the intro clip if none is set.
 */
using UnityEngine;

public class BGMMain : BGM {
	static BGMMain _inst = null;

	public static BGMMain Instance {
		get {
			if(_inst == null) {
				GameObject go = new GameObject(typeof(BGMMain).ToString());
				_inst = go.AddComponent<BGMMain>();
				// AddComponent has already run Awake and so Init; calling it again is harmless
				// because its null checks skip fields that are already set.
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

	void Init() {
		if(_audioSource == null)
			_audioSource = GetComponent<AudioSource>();

		if(_audioSource == null)
			_audioSource = gameObject.AddComponent<AudioSource>();

		_inst = this;
		DontDestroyOnLoad(gameObject);

		_audioSource.loop = true;
		if(_bgmClip == null)
			_bgmClip = Singleton<ResourceLoader>.Instance.LoadFromResource<AudioClip>("BGM_Intro");
	}
}

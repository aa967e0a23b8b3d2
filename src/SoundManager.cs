using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays effect sounds and hands out clips by name. A name is the path below _soundPath (e.g. "UIItemBuy"
/// -> "04. Sound/UIItemBuy"), loaded once through the ResourceLoader and kept. Effects are off while the
/// player has switched them off (GamePrefManager.OnOffEffectSound). Registered in InstanceAvatar.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public string _soundPath = "04. Sound/";

	protected Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
	protected AudioSource _effectSource;

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		if (InstanceAvatar.Get<SoundManager>() == this)
			InstanceAvatar.Remove(this);
	}

	/// <summary>Calls back with the clip of that name (null if there is none), at once when it is loaded.</summary>
	public void GetClip(string name, Static.functionParam1 callback)
	{
		AudioClip clip;
		if (_clips.TryGetValue(name, out clip) && clip != null)
		{
			if (callback != null)
				callback(clip);
			return;
		}

		// A sound the bundles do not hold is answered with null at once (the loader would fail on it).
		string path = _soundPath + name;
		if (Singleton<NetConfig>.Instance.IsLoadAssetBundle && Singleton<ResourceLoader>.Instance.GetAssetInfo(path.ToLower()) == null)
		{
			if (callback != null)
				callback(null);
			return;
		}

		Singleton<ResourceLoader>.Instance.GetAsset<AudioClip>(path, (object o) =>
		{
			AudioClip loaded = o as AudioClip;
			if (loaded != null)
				_clips[name] = loaded;
			if (callback != null)
				callback(loaded);
		}, false);
	}

	public void PlayEffectSound(string name, float volume = 1f)
	{
		if (string.IsNullOrEmpty(name) || !Singleton<GamePrefManager>.Instance.OnOffEffectSound)
			return;

		GetClip(name, (object o) =>
		{
			AudioClip clip = o as AudioClip;
			if (clip == null || this == null)
				return;
			if (_effectSource == null)
				_effectSource = gameObject.AddComponent<AudioSource>();
			_effectSource.clip = clip;
			_effectSource.volume = volume;
			_effectSource.Play();
		});
	}
}

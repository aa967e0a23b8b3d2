/*
 * Keeps the game's settings in Unity PlayerPrefs. Three on/off flags (effect sound, background
 * music, push) are read into properties when the singleton is constructed. They are written back
 * only when SavePlayerPref is called, so callers change the properties and then save. The typed
 * SetKey/Get helpers, DeleteKey and the review flag read and write PlayerPrefs directly. The flags
 * are stored as strings, not ints.
 */
using UnityEngine;

public class GamePrefManager : Singleton<GamePrefManager>
{
	protected readonly string _prefKeyOnOffEffectSound = "onoffeffectsound";
	protected readonly string _prefKeyOnOffBGM = "onoffbgm";
	protected readonly string _prefKeyOnOffPush = "onoffpush";
	public readonly string _prefKeyReview = "hasPreview";

	public bool OnOffEffectSound { get; set; }
	public bool OnOffBGM { get; set; }
	public bool OnOffPush { get; set; }

	public static GamePrefManager Create()
	{
		return Singleton<GamePrefManager>.Instance;
	}

	public GamePrefManager()
	{
		LoadPlayerPref();
	}

	public void LoadPlayerPref()
	{
		// A flag that was never saved defaults to on. A saved flag is on only when its string
		// equals true.ToString() ("True"), so any other stored text reads as off.
		OnOffEffectSound = PlayerPrefs.HasKey(_prefKeyOnOffEffectSound) ? PlayerPrefs.GetString(_prefKeyOnOffEffectSound) == true.ToString() : true;
		OnOffBGM = PlayerPrefs.HasKey(_prefKeyOnOffBGM) ? PlayerPrefs.GetString(_prefKeyOnOffBGM) == true.ToString() : true;
		OnOffPush = PlayerPrefs.HasKey(_prefKeyOnOffPush) ? PlayerPrefs.GetString(_prefKeyOnOffPush) == true.ToString() : true;
		// The push state goes to the native layer on every load as well as on every save, so the
		// native side matches the stored value from startup.
		SlBaseNative.Inst.SetPushOn(OnOffPush);
	}
	
	public void SavePlayerPref()
	{
		PlayerPrefs.SetString(_prefKeyOnOffEffectSound, OnOffEffectSound.ToString());
		PlayerPrefs.SetString(_prefKeyOnOffBGM, OnOffBGM.ToString());
		PlayerPrefs.SetString(_prefKeyOnOffPush, OnOffPush.ToString());
		SlBaseNative.Inst.SetPushOn(OnOffPush);
	}

	public void SetKey(string key, int val)
	{
		PlayerPrefs.SetInt(key, val);
	}

	public void SetKey(string key, float val)
	{
		PlayerPrefs.SetFloat(key, val);
	}

	public void SetKey(string key, string val)
	{
		PlayerPrefs.SetString(key, val);
	}

	/// <summary>
	/// A missing key reads as 0 here and in GetFloat, and as an empty string in GetString.
	/// </summary>
	public int GetInt(string key)
	{
		int nVal = 0;

		if (PlayerPrefs.HasKey(key))
		{
			nVal = PlayerPrefs.GetInt(key, nVal);
		}

		return nVal;
	}

	public float GetFloat(string key)
	{
		float nVal = 0;
		if (PlayerPrefs.HasKey(key))
		{
			nVal = PlayerPrefs.GetFloat(key, nVal);
		}

		return nVal;
	}

	public string GetString(string key)
	{
		string nVal = string.Empty;
		if (PlayerPrefs.HasKey(key))
		{
			nVal = PlayerPrefs.GetString(key, nVal);
		}

		return nVal;
	}
	 
	public void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public void SetPreview()
	{
		PlayerPrefs.SetInt(_prefKeyReview, 1);
	}

	/// <summary>
	/// Returns 1 once SetPreview has run, otherwise 0.
	/// </summary>
	public int hasPreview()
	{
		int nVal = 0;
		if (PlayerPrefs.HasKey(_prefKeyReview))
		{
			nVal = PlayerPrefs.GetInt(_prefKeyReview);
		}

		return nVal;
	}
}

using UnityEngine;

/// <summary>
/// The intro screen: the patch progress (OnProgress, filled by PatchLoadScene), then the title
/// background (OnBackground) and the welcome with the player's nick once logged in (OnWelcome).
/// Found through InstanceAvatar.
/// </summary>
public class MainIntroScene : MonoBehaviour
{
	public GameObject _goProgress;
	public GameObject _goBackground;
	public GameObject _goWelcome;
	public UILabel _uiLabelProgress;
	public UISlider _uiSliderProgress;
	public UILabel _uiLabelWelcome;

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<MainIntroScene>();
	}

	public void OnProgress()
	{
		Show(_goProgress, true);
		Show(_goBackground, false);
		Show(_goWelcome, false);
		SetProgress(string.Empty, 0.0f);
	}

	public void SetProgress(string text, float value)
	{
		if (_uiLabelProgress != null)
		{
			_uiLabelProgress.text = text;
		}
		if (_uiSliderProgress != null)
		{
			_uiSliderProgress.value = value;
		}
	}

	public void OnBackground()
	{
		Show(_goProgress, false);
		Show(_goBackground, true);
	}

	public void OnWelcome()
	{
		Show(_goWelcome, true);
		if (_uiLabelWelcome != null)
		{
			_uiLabelWelcome.text = Singleton<UserInfoManager>.Instance.MyUser.NickName;
		}
	}

	protected static void Show(GameObject go, bool show)
	{
		if (go != null)
		{
			go.SetActive(show);
		}
	}
}

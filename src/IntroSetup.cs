/*
 * Boots the intro from the xml_IntroSetup resource and inspector values. Awake registers the
 * component and reads the play mode, version code, online flag, folder and URLs from the XML. It
 * then copies these and the inspector flags into GameInfo, NetConfig and ResourceLoader. It also
 * creates the preference and window managers, points the pause callback at an exit prompt, and
 * keeps a generated Google ID and nick in PlayerPrefs.
 */
using UnityEngine;

public class IntroSetup : LoadInfo {

	public bool _isEnableFacebookLoginInTool = false;
	public string _googleID = string.Empty;
	public string _nick = string.Empty;

	protected override void Awake()
	{
		InstanceAvatar.Add(this);
		LoadSetupFromXml();
		IsLoaded = true;
		GamePrefManager.Create();
		WindowManager.Create();
		// Pause opens the exit prompt until IntroNextScene clears this callback before changing
		// scene.
		MonoSingleton<WindowManager>.Instance.callbackPause = ExecuteGameExit;
		// The map mode from the inspector applies only while the mode is still None, so another
		// mode set earlier is kept.
		if(Singleton<GameInfo>.Instance.MapWork == eMapWork.None)
			Singleton<GameInfo>.Instance.MapWork = _mapWork;
		// _playWork holds the XML mode if its name matched, otherwise whatever value it already
		// had.
		Singleton<GameInfo>.Instance.PlayWork = _playWork;
		Singleton<GameInfo>.Instance.IsGameSave = true;
		Singleton<NetConfig>.Instance.IsOnline = _isOnline;
		Singleton<NetConfig>.Instance.IsOnlineFile = _isOnlineFile;
		Singleton<NetConfig>.Instance.IsEnableFacebookLoginInTool = _isEnableFacebookLoginInTool;
		NetConfig.ApprochFolder = _approchFolder;
		Singleton<NetConfig>.Instance.IsLoadAssetBundle = _isLoadAssetBundle;
		ResourceLoader.Instance.IsLoadAssetBundle = _isLoadAssetBundle;

		// Each ID is generated from Help.HashID only once and then reused on later launches until
		// the preferences are cleared.
		if(!PlayerPrefs.HasKey(Static.eReserveString.FakeGoogleID.ToString()))
			PlayerPrefs.SetString(Static.eReserveString.FakeGoogleID.ToString(), Help.HashID.ToString());
		_googleID = PlayerPrefs.GetString(Static.eReserveString.FakeGoogleID.ToString());

		if(!PlayerPrefs.HasKey(Static.eReserveString.FakeNick.ToString()))
			PlayerPrefs.SetString(Static.eReserveString.FakeNick.ToString(), Help.HashID.ToString());
		_nick = PlayerPrefs.GetString(Static.eReserveString.FakeNick.ToString());
		
		// Onestore
		SlBaseNative.Inst.Init(null);

		Help.NeverDontSleep();
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<IntroSetup>();
	}

	/// <summary>
	/// Reads the Data node. The patch and server URLs are looked up in two steps: one key names the
	/// node that holds the URL, so switching servers changes only that name. The playwork text is
	/// compared with ePlayWork names ignoring case.
	/// </summary>
	protected void LoadSetupFromXml()
	{
		TextAsset asset = Singleton<ResourceLoader>.Instance.LoadFromResource<TextAsset>("Xml/xml_IntroSetup");
		XmlBaseDoc doc = new XmlBaseDoc();
		doc.LoadXmlFromText(asset.text);
		string dt = "Data";
		string pt = doc.GetString("playwork", dt).ToLower();
		for(int i = 0; i < (int)ePlayWork.MAX; ++i)
		{
			if(pt == ((ePlayWork)i).ToString().ToLower())
			{
				_playWork = (ePlayWork)i;
				break;
			}
		}
		
		Singleton<GameInfo>.Instance.bundleVersionCode = doc.GetInt("bundleVersionCode", dt);
		// True only when the text is "true" in any case; anything else, including empty, gives
		// false.
		_isOnline = doc.GetString("isonline" , dt).ToLower() == System.Boolean.TrueString.ToLower();
		_approchFolder = doc.GetString("approchfolder" , dt);
		string apn = doc.GetString("active patch node name" , dt);
		NetConfig.patchUrl = doc.GetString(apn, dt );
		string asun = doc.GetString("active server url node name" , dt);
		NetConfig.ServerUrl = doc.GetString(asun, dt);
		RenviliaLog.ShowLog = doc.GetString("log", dt).ToLower() == System.Boolean.TrueString.ToLower();
	}

	protected void ExecuteGameExit()
	{
		Popup_MessageBox pop = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10573), string.Empty, string.Empty, "Alram");
		pop.OnOK = Quit;
	}

	protected void Quit()
	{
		Application.Quit();
	}
}

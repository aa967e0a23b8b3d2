/*
 * Builds the "Intro" scene in code and the parentless prefabs its startup loads, each marked by an
 * attribute naming the scene or prefab path. Build makes the setup object first, then a text
 * loader fed two bundled XML assets, the UI root with the intro screen under it, and the step
 * objects. Each step's _next points at the step that follows, which fixes the order the intro runs
 * in. The prefab builders return bare GameObjects: the terms popup, the one- and two-button
 * message boxes, the process indicator and the loading panel.
 */
using UnityEngine;

/// <summary>
/// The scene "Intro", the program's start: IntroSetup first (its Awake reads xml_IntroSetup before any step
/// runs), the text tables, the screen (MainIntroScene, PatchLoadScene, PopupPosition) and the chain of intro
/// steps, Start -> Policy -> Patch -> VersionCheck -> Notice -> Google -> Login -> NextScene (the lobby).
/// Only IntroStart is active: its Awake starts the chain.
/// </summary>
public static class IntroScene
{
	public const string LobbyScene = "MineCrush";

	[SceneBuilder("Intro")]
	static void Build()
	{
		new GameObject("IntroSetup").AddComponent<IntroSetup>();

		SlLoadXml xml = new GameObject("SlLoadXml").AddComponent<SlLoadXml>();
		// An empty array, not null, so the loader has no URLs to fetch and only the two assets
		// below to read.
		xml.urlList = new string[0];
		xml.xmlList = new TextAsset[] { Resources.Load<TextAsset>("Xml/UIText"), Resources.Load<TextAsset>("Xml/ErrorMessage") };

		Transform root = UIRoot().transform;

		MainIntroScene main = SceneKit.Child<MainIntroScene>(root, "MainIntroScene");
		main._goBackground = SceneKit.Child(main.transform, "Title");
		SceneKit.Label(main._goBackground.transform, "Label", "Title");
		// Progress and Welcome start inactive, so only the title shows at first; MainIntroScene
		// keeps references to show them later.
		main._goProgress = SceneKit.Child(main.transform, "Progress", false);
		main._uiSliderProgress = SceneKit.Child<UISlider>(main._goProgress.transform, "Slider");
		main._uiLabelProgress = SceneKit.Label(main._goProgress.transform, "Label");
		main._goWelcome = SceneKit.Child(main.transform, "Welcome", false);
		main._uiLabelWelcome = SceneKit.Label(main._goWelcome.transform, "Label");

		// The component is present but disabled until something enables it.
		SceneKit.Child<PatchLoadScene>(root, "PatchLoadScene").enabled = false;

		// The step chain sits outside the UI root, as a separate top-level object.
		Transform chain = new GameObject("Intro").transform;
		Intro start = SceneKit.Child<IntroStart>(chain, "Start");
		// Every step after Start is created inactive.
		Intro policy = SceneKit.Child<IntroPolicy>(chain, "Policy", false);
		Intro patch = SceneKit.Child<IntroPatch>(chain, "Patch", false);
		Intro version = SceneKit.Child<IntroVersionCheck>(chain, "VersionCheck", false);
		Intro notice = SceneKit.Child<IntroNotice>(chain, "Notice", false);
		Intro google = SceneKit.Child<IntroGoogle>(chain, "Google", false);
		Intro login = SceneKit.Child<IntroLogin>(chain, "Login", false);
		IntroNextScene next = SceneKit.Child<IntroNextScene>(chain, "NextScene", false);
		next._nextScene = LobbyScene;
		// The lobby name is only the default. AfterIntro receives it, and whatever it returns is
		// stored as the next scene.
		next._nextScene = SelectStageScene.AfterIntro(next._nextScene);
		// The sign-in button sits on the Google step's inactive object and calls that step's Next
		// when clicked.
		SceneKit.Button(google.transform, "Google Sign In", google, "Next", "Sign in with Google");
		// Each assignment links one step to the one after it. A step left out here would end the
		// chain at its predecessor.
		start._next = policy;
		policy._next = patch;
		patch._next = version;
		version._next = notice;
		notice._next = google;
		google._next = login;
		login._next = next;
	}

	/// <summary>The UI root every scene has: the camera, PopupPosition (the message boxes' parent) and the
	/// layer the process indicator goes under.</summary>
	public static GameObject UIRoot()
	{
		GameObject root = new GameObject("UI Root");
		GameObject cam = SceneKit.Child(root.transform, "Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		SceneKit.Child<UtilStaticPanelParentLayer>(root.transform, "Indicator Layer")._layer = 100000;
		SceneKit.Child<PopupPosition>(root.transform, "PopupPosition");
		return root;
	}

	// ---- the prefabs the boot loads ----

	[PrefabBuilder("Policy UI")]
	static GameObject PolicyUI()
	{
		GameObject go = new GameObject("Policy UI");
		IntroPolicyUI ui = go.AddComponent<IntroPolicyUI>();
		SceneKit.Label(go.transform, "Title", "Terms and privacy");
		string[] names = { "Terms", "Privacy" };
		ui._toggles = new UIToggle[names.Length];
		for (int i = 0; i < names.Length; ++i)
		{
			GameObject t = SceneKit.Child(go.transform, "Toggle " + names[i]);
			t.AddComponent<BoxCollider>();
			ui._toggles[i] = t.AddComponent<UIToggle>();
			ui._toggles[i].onChange.Add(new EventDelegate(ui, "OnChangeToggles"));
			SceneKit.Label(t.transform, "Label", "I agree to the " + names[i].ToLower());
		}
		ui._btnOK = SceneKit.Button(go.transform, "OK", ui, "OnOK", "OK", false);
		SceneKit.Button(go.transform, "Close", ui, "OnClose", "Close");
		return go;
	}

	[PrefabBuilder("MessageBox")]
	static GameObject MessageBox()
	{
		return MessageBox("MessageBox", false);
	}

	[PrefabBuilder("MessageBox2")]
	static GameObject MessageBox2()
	{
		return MessageBox("MessageBox2", true);
	}

	/// <summary>
	/// The two-button form adds OK2, wired to OnBtn2OK. The one-button form leaves _uiBtn2OK unset.
	/// </summary>
	static GameObject MessageBox(string name, bool twoButtons)
	{
		GameObject go = new GameObject(name);
		Popup_MessageBox box = go.AddComponent<Popup_MessageBox>();
		box._uiTitle = SceneKit.Label(go.transform, "Title");
		box._uiComment = SceneKit.Label(go.transform, "Comment");
		box._uiBtnOK = SceneKit.Button(go.transform, "OK", box, "OnClickOK", "OK");
		if (twoButtons)
			box._uiBtn2OK = SceneKit.Button(go.transform, "OK2", box, "OnBtn2OK", "OK");
		SceneKit.Button(go.transform, "Close", box, "OnClose", "Close");
		return go;
	}

	[PrefabBuilder("process_indicator_panel_15")]
	static GameObject ProcessIndicator()
	{
		GameObject go = new GameObject("process_indicator_panel_15");
		go.AddComponent<UIPanel>();
		go.AddComponent<Popup_Process_Indicator>()._uiIndicator = SceneKit.Sprite(go.transform, "Indicator", "indicator");
		return go;
	}

	[PrefabBuilder("05. Prefabs/14. Loading/loading_panel_15")]
	static GameObject LoadingPanel()
	{
		// The attribute's path carries folders, but the object takes only the last part as its
		// name.
		GameObject go = new GameObject("loading_panel_15");
		go.AddComponent<UIPanel>();
		Popup_LoadingScene loading = go.AddComponent<Popup_LoadingScene>();
		SceneKit.Label(go.transform, "Title", "LOADING");
		loading._uiSlider = SceneKit.Child<UISlider>(go.transform, "Slider");
		loading._uiLabelTip = SceneKit.Label(go.transform, "Tip");
		string[] tips = { "Match three blocks of a kind to dig.", "Pickaxes refill over time.", "Clear stages to open new episodes." };
		loading._goTips = new GameObject[tips.Length];
		for (int i = 0; i < tips.Length; ++i)
		{
			// Each tip gets its own inactive child, numbered from 1. The third tip (i = 2) becomes
			// "Tip 3".
			loading._goTips[i] = SceneKit.Child(go.transform, "Tip " + (i + 1), false);
			SceneKit.Label(loading._goTips[i].transform, "Label", tips[i]);
		}
		return go;
	}
}

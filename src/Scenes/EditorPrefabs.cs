using UnityEngine;

/// <summary>
/// The prefabs of the player's own stages and the editor: in the map editor prefab (UIMgr.GetMapEditorUI)
/// my map editor with its stage slots and the slot purchase; the lobby's "My maps" menu; the dirt gain direction, the pop-up list (the mission choice), the stage backgrounds; and the helpers
/// the editor's scene builders share (buttons that pass an argument, toggles, inputs).
/// </summary>
public static class EditorPrefabs
{
	public const string BackgroundPath = "05. Prefabs/02. Stage/Background/Bg0";
	public const int BackgroundCount = 3;

	// ---- helpers ----

	/// <summary>A button whose onClick calls target.method(arg), as an inspector parameter sets it.</summary>
	public static UIButton Call(Transform parent, string name, MonoBehaviour target, string method, object arg, string caption = null, bool active = true)
	{
		UIButton button = SceneKit.Button(parent, name, null, null, caption ?? name, active);
		EventDelegate del = new EventDelegate(target, method);
		if (arg is Object)
			del.parameters[0].obj = (Object)arg;
		else
			del.parameters[0].value = arg;
		button.onClick.Add(del);
		return button;
	}

	/// <summary>A button that is also a toggle (group 0 = on its own), with an active sprite; onClick calls target.method when given.</summary>
	public static UIToggle Toggle(Transform parent, string name, int group, MonoBehaviour target = null, string method = null, string caption = null)
	{
		UIButton button = SceneKit.Button(parent, name, target, method, caption ?? name);
		UIToggle toggle = button.gameObject.AddComponent<UIToggle>();
		toggle.group = group;
		toggle.activeSprite = SceneKit.Sprite(button.transform, "Check", "check");
		return toggle;
	}

	/// <summary>A text field (its label shows the value); submitting it (the host's "type") calls target.method.</summary>
	public static UIInput Input(Transform parent, string name, MonoBehaviour target = null, string method = null)
	{
		GameObject go = SceneKit.Child(parent, name);
		go.AddComponent<BoxCollider>();
		UIInput input = go.AddComponent<UIInput>();
		input.label = SceneKit.Label(go.transform, "Label");
		if (target != null)
			input.onSubmit.Add(new EventDelegate(target, method));
		return input;
	}

	public static UIData Data(GameObject go, int num, string str = null)
	{
		UIData data = go.AddComponent<UIData>();
		data._num_data = num;
		data._str_data = str;
		return data;
	}

	/// <summary>An inactive holder of templates that the code clones (the clones are made active).</summary>
	public static Transform Templates(Transform parent)
	{
		return SceneKit.Child(parent, "Templates", false).transform;
	}

	/// <summary>A template list entry: a button with a label.</summary>
	public static GameObject Entry(Transform parent, string name)
	{
		GameObject go = SceneKit.Child(parent, name);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>();
		SceneKit.Label(go.transform, "Label");
		return go;
	}

	// ---- the map editor window set ----

	/// <summary>The player's stage slots and the slot purchase in the map editor prefab (MapEditorPrefab calls this).</summary>
	public static void AddToMapEditor(MapEditorUI ui)
	{
		ui._popupBuyStage = BuyStage(ui.transform);
		ui._popupMyMapEditor = MyMapEditor(ui.transform, ui._popupBuyStage);
	}

	/// <summary>The lobby's "My maps" menu (UIMgr.OnMyMapEditor; LobbyScene calls this).</summary>
	public static void AddToLobby(UIMgr ui, LowerMenus menus)
	{
		SceneKit.Button(menus.transform, "MyMaps", ui, "OnMyMapEditor", "My maps");
	}

	static Popup_MyMapEditor MyMapEditor(Transform parent, Popup_BuyStage buy)
	{
		Popup_MyMapEditor pop = SceneKit.Child<Popup_MyMapEditor>(parent, "Popup_MyMapEditor", false);
		Transform t = pop.transform;
		SceneKit.Label(t, "Title", "My maps");
		pop._uiLabelStageCount = SceneKit.Label(t, "StageCount");
		pop._uiLabelTotalLike = SceneKit.Label(t, "TotalLike");
		pop._uiLabelTotalPlay = SceneKit.Label(t, "TotalPlay");
		pop._uiLabelGainDirt = SceneKit.Label(t, "GainDirt");
		SceneKit.Button(t, "Collect", pop, "SendGetGainDirt", "Collect dirt");
		SceneKit.Button(t, "BuySlot", pop, "BuyMyStageCountExtend", "Buy a slot");
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		pop._uiPanelStageSlot = SceneKit.Child<UIPanel>(t, "Slots");
		pop._uiGridStageSlot = SceneKit.Child<UIGrid>(pop._uiPanelStageSlot.transform, "Grid");
		pop._goStageSlot = StageSlot(Templates(t));
		pop._popup_buyStage = buy;
		return pop;
	}

	/// <summary>One stage slot: the info side (title, likes, plays, public or not; "Open" shows the
	/// commands) and the command side (publish, create, edit, play, delete; "Back").</summary>
	static GameObject StageSlot(Transform parent)
	{
		UIStageSlot slot = SceneKit.Child<UIStageSlot>(parent, "StageSlot");
		Transform t = slot.transform;
		slot._goShowInfo = SceneKit.Child(t, "Info");
		Transform info = slot._goShowInfo.transform;
		slot._goMaked = SceneKit.Child(info, "Made");
		slot._goNoMaked = SceneKit.Child(info, "Empty");
		SceneKit.Label(slot._goNoMaked.transform, "Label", "Empty slot");
		Transform made = slot._goMaked.transform;
		slot._uiStageTitle = SceneKit.Label(made, "Title");
		slot._uiLabelPublic = SceneKit.Label(made, "Public");
		slot._uiLabelLikeCount = SceneKit.Label(made, "Likes");
		slot._uiLabelLikeTenThousand = SceneKit.Label(slot._uiLabelLikeCount.transform, "x10000", "0000");
		slot._uiLabelPlayCount = SceneKit.Label(made, "Plays");
		slot._uiLabelPlayTenThousand = SceneKit.Label(slot._uiLabelPlayCount.transform, "x10000", "0000");
		SceneKit.Button(info, "Open", slot, "ShowRight", "Open");
		slot._goShowCommands = SceneKit.Child(t, "Commands", false);
		Transform cmd = slot._goShowCommands.transform;
		string[] names = { "Publish", "Create", "Edit", "Play", "Delete" };
		string[] methods = { "SetPublic", "Create", "Edit", "Play", "Delete" };
		slot._uiBtnList = new UIButton[names.Length];
		for (int i = 0; i < names.Length; ++i)
		{
			UIButton button = SceneKit.Button(cmd, names[i], slot, methods[i], names[i]);
			button.gameObject.AddComponent<UIToggle>().activeSprite = SceneKit.Sprite(button.transform, "On", "btn_on");
			slot._uiBtnList[i] = button;
		}
		slot._playButton = slot._uiBtnList[(int)UIStageSlot.eBtn.TEST];
		SceneKit.Button(cmd, "Back", slot, "ShowLeft", "Back");
		return slot.gameObject;
	}

	static Popup_BuyStage BuyStage(Transform parent)
	{
		Popup_BuyStage pop = SceneKit.Child<Popup_BuyStage>(parent, "Popup_BuyStage", false);
		SceneKit.Label(pop.transform, "Title", "Buy a stage slot?");
		pop._uiLabelHaveStageSlotCount = SceneKit.Label(pop.transform, "HaveSlots");
		pop._uiLabelDiaCount = SceneKit.Label(pop.transform, "Cost");
		SceneKit.Button(pop.transform, "Buy", pop, "BuyMyStageCountExtend", "Buy");
		SceneKit.Button(pop.transform, "Close", pop, "OnClose", "Close");
		return pop;
	}

	/// <summary>The dirt collected from the stage slots (Popup_MyMapEditor.RecvGetGainDirt).</summary>
	[PrefabBuilder("05. Prefabs/01. Map/Get Item direction")]
	static GameObject GetItemDirection()
	{
		GameObject go = new GameObject("Get Item direction");
		UIGetCoinDirection pop = go.AddComponent<UIGetCoinDirection>();
		SceneKit.Sprite(go.transform, "Icon", "icon_dirt");
		pop._uiGetCoinCount = SceneKit.Label(go.transform, "Count");
		SceneKit.Button(go.transform, "OK", pop, "OnClose", "OK");
		return go;
	}

	/// <summary>A list that pops up under a widget (the editor's mission choice); entries are made from _prefObj.</summary>
	[PrefabBuilder("05. Prefabs/11. Popup/PopList")]
	static GameObject PopList()
	{
		GameObject go = new GameObject("PopList");
		PopListUI list = go.AddComponent<PopListUI>();
		list._panel = go.AddComponent<UIPanel>();
		list._scrollView = go.AddComponent<UIScrollView>();
		list._uiGrid = SceneKit.Child<UIGrid>(go.transform, "Grid");
		list._prefObj = Entry(Templates(go.transform), "Entry");
		return go;
	}

	// ---- the stage backgrounds (MapTool_BackgroundSetting; StageManager.LoadStageBackground) ----

	[PrefabBuilder("05. Prefabs/02. Stage/Background/Bg01")]
	static GameObject Background1() { return Background(1); }

	[PrefabBuilder("05. Prefabs/02. Stage/Background/Bg02")]
	static GameObject Background2() { return Background(2); }

	[PrefabBuilder("05. Prefabs/02. Stage/Background/Bg03")]
	static GameObject Background3() { return Background(3); }

	static GameObject Background(int n)
	{
		GameObject go = new GameObject("Bg0" + n);
		SceneKit.Sprite(go.transform, "Image", "stage_bg_0" + n);
		return go;
	}
}

/*
 * Builds the stage editor scene in one pass. Build decides the play mode once and reuses it for
 * LoadInfo, the exit scene and PlayWork's choice of start object. It makes the board, then builds
 * the popups through the helpers below and wires them to MapTool_StageEditor and MapTool_Info. A
 * single MapTool_BlockClicks object is shared by MapTool_Info, the slot setting and the block
 * setting. Order matters: the error check popup, the item popup and MapTool_Info must exist before
 * Menu adds the buttons that call them, and the transition popup comes out of Blocks before it is
 * registered.
 */
using UnityEngine;

/// <summary>
/// The stage editor, scene "MapTool" (UIStageSlot.Create / Edit, LowerMenus' Edit, the tool's SelectStage,
/// the return from a test play): LoadInfo (the player's own stage, USER_MY_STAGE, or the developers' Tool
/// mode when the scene is entered in it), PlayWork opening MapTool_UserStageStart (own stage) or the stage
/// load popup (Tool), the board as in play (BlockManager, StageManager and the managers the blocks look up)
/// with one click object per cell (MapTool_BlockClicks, named "Cell x,y"), MapTool_Info with the editor's
/// menu, MapTool_StageEditor and its popups; leaving goes to the lobby (own stage) or SelectStage (Tool). Widgets are blank; buttons call what the inspector wired.
/// </summary>
public static class MapToolScene
{
	public const string SceneName = "MapTool";
	/// <summary>
	/// Cell size in board units; it is also the block size handed to BlockManager and the unit of
	/// the board offset.
	/// </summary>
	public const float Cell = 95f;

	[SceneBuilder(SceneName)]
	static void Build()
	{
		// Only Tool mode is kept as it is; every other value in GameInfo becomes USER_MY_STAGE.
		ePlayWork work = (ePlayWork.Tool == Singleton<GameInfo>.Instance.PlayWork) ? ePlayWork.Tool : ePlayWork.USER_MY_STAGE;
		new GameObject("LoadInfo").AddComponent<LoadInfo>()._playWork = work;
		Transform root = IntroScene.UIRoot().transform;
		SceneKit.SoundAndBlur();

		// the board
		GameObject window = SceneKit.Child(root, "MapTool");
		window.AddComponent<UIPanel>();
		Transform w = window.transform;
		// These managers are made as children of the editor window, next to the board.
		SceneKit.Child<EffectManager>(w, "EffectManager");
		SceneKit.Child<FindEvenManager>(w, "FindEvenManager");
		SceneKit.Child<FindBlockMatchPassible>(w, "FindBlockMatchPassible");
		SceneKit.Child<MissionManager>(w, "MissionManager");
		SceneKit.Child<MonsterManager>(w, "MonsterManager");
		SceneKit.Child<MissionCountDirector>(w, "MissionCountDirector");
		SceneKit.Child<BuffManager>(w, "BuffManager");
		SceneKit.Child<ProductionPosition>(w, "ProductionPosition");
		SceneKit.Child<BlockProductionPosition>(w, "BlockProductionPosition");
		GameObject board = SceneKit.Child(w, "Board");
		// The board is shifted 3.5 cells left and down: -3.5 * 95 = -332.5 on both x and y.
		board.transform.localPosition = new Vector3(-3.5f * Cell, -3.5f * Cell, 0f);
		BlockManager blockMgr = board.AddComponent<BlockManager>();
		// The cast is exact, since Cell is 95.
		blockMgr._blockSize = (int)Cell;
		// The rows object sits under the window, not under the board, so the board's offset does
		// not apply to it.
		board.AddComponent<StageBoardView>()._rows = SceneKit.Child(w, "Rows").transform;
		GameObject stage = SceneKit.Child(w, "StageManager");
		StageManager stageMgr = stage.AddComponent<StageManager>();
		stageMgr._backgroundParent = SceneKit.Child(w, "StageBackground").transform;
		// The mission bar starts inactive with an empty slot list of zero entries.
		MissionTopUI missionTop = SceneKit.Child<MissionTopUI>(w, "Missions", false);
		missionTop.gameObject.AddComponent<UIPanel>();
		missionTop._uiGrid = SceneKit.Child<UIGrid>(missionTop.transform, "Grid");
		missionTop._missionSlotInfos = new MissionTopUI.MissionSlotInfo[0];

		MapTool_BlockClicks clicks = SceneKit.Child<MapTool_BlockClicks>(w, "BlockClicks");
		// Click cells go under the board, so they share its offset and line up with the blocks.
		clicks._blockParent = SceneKit.Child(board.transform, "Clicks").transform;
		// A single "Cell" template under a Templates object; the collider and button make it
		// clickable, and EditorCellName is put on the template so every copy carries it.
		GameObject click = SceneKit.Child(EditorPrefabs.Templates(clicks.transform), "Cell");
		click.AddComponent<BoxCollider>();
		click.AddComponent<UIButton>();
		click.AddComponent<EditorCellName>();
		clicks._prefClick = click;
		clicks.onClick = null;

		// the editor
		MapTool_StageEditor editor = SceneKit.Child<MapTool_StageEditor>(root, "MapTool_StageEditor");
		editor._quitToolMsgID = 16171;
		editor._saveCompleteToolMsgID = 16172;
		// Uses the mode chosen above rather than a fresh read of GameInfo: Tool returns to
		// SelectStageScene.SceneName, anything else to the lobby.
		editor._mainSceneName = (ePlayWork.Tool == work) ? SelectStageScene.SceneName : IntroScene.LobbyScene;
		Transform popups = SceneKit.Child(root, "Popups").transform;
		// One panel holds all the editor popups.
		popups.gameObject.AddComponent<UIPanel>();
		MapTool_Info info = Info(root, editor, clicks);
		editor._newStagePopup = NewStage(popups);
		editor._popupStageLoad = Load(popups);
		editor._popupMissionSetting = MapToolMissionPanels.Mission(popups);
		// The slot setting gets the StageSlotManager read from the StageManager's object.
		editor._popupSlotSetting = Slots(popups, clicks, stageMgr);
		MapTool_TransitionSetup transition;
		// Blocks also builds the transition popup and hands it back through the out parameter, for
		// registration below.
		editor._popupBlockSetting = Blocks(popups, clicks, out transition);
		editor._popupUsingBlockSetting = UsingBlocks(popups);
		editor._popupBackgroundSetting = Backgrounds(popups);
		editor._popupErrorCheck = ErrorCheck(popups);
		// The item popup is not stored on the editor; only the Items menu button reaches it.
		MapTool_ItemUseSetting items = Items(popups);
		InstanceAvatarRegister register = SceneKit.Child<InstanceAvatarRegister>(root, "InstanceAvatarRegister");
		// Both the transition popup and MapTool_Info start inactive, and both are registered with
		// InstanceAvatarRegister.
		register._regObjects.Add(transition);
		register._regObjects.Add(info);
		// Menu runs last because its buttons reference the error check popup, the item popup and
		// MapTool_Info made above.
		Menu(info, editor, items);

		MapTool_UserStageStart start = SceneKit.Child<MapTool_UserStageStart>(root, "MapTool_UserStageStart", false);
		PlayWork playWork = new GameObject("PlayWork").AddComponent<PlayWork>();
		// The entries are set by index, so each mode must be paired with its own start object;
		// both start objects are created inactive.
		playWork._startObjects = new PlayWork.StartObjects[] { new PlayWork.StartObjects(), new PlayWork.StartObjects() };
		playWork._startObjects[0]._playWork = ePlayWork.USER_MY_STAGE;
		playWork._startObjects[0]._startObject = start.gameObject;
		playWork._startObjects[1]._playWork = ePlayWork.Tool;
		playWork._startObjects[1]._startObject = editor._popupStageLoad.gameObject;
	}

	/// <summary>MapTool_Info, shown by OnWindow (its OnEnable shows the stage's title); InstanceAvatarRegister
	/// makes it known before that.</summary>
	static MapTool_Info Info(Transform root, MapTool_StageEditor editor, MapTool_BlockClicks clicks)
	{
		// MapTool_Info and its body both start inactive; the title field calls OnChangeTitle on
		// the info.
		MapTool_Info info = SceneKit.Child<MapTool_Info>(root, "MapTool_Info", false);
		info._mtBlockClicks = clicks;
		info._goBody = SceneKit.Child(info.transform, "Body", false);
		info._uiLabelEditMent = SceneKit.Label(info._goBody.transform, "EditMent");
		info._uiInputStageTitle = EditorPrefabs.Input(info._goBody.transform, "Title", info, "OnChangeTitle");
		return info;
	}

	/// <summary>The editor's menu (MapTool_Info's body): each setting hides the menu while it is open.</summary>
	static void Menu(MapTool_Info info, MapTool_StageEditor editor, MapTool_ItemUseSetting items)
	{
		// Each of the five settings buttons gets two delegates, run in list order: CloseBody on
		// MapTool_Info first, then the editor's open method. Clicking Blocks, for example, closes
		// the body and then calls Open_BlockSetting.
		Transform t = info._goBody.transform;
		// names and opens are paired by index, so both arrays must keep the same length and order.
		string[] names = { "Mission", "Slots", "Blocks", "UsingBlocks", "Background" };
		string[] opens = { "Open_MissionSetting", "Open_SlotSetting", "Open_BlockSetting", "Open_UsingBlock", "Open_SelectBackground" };
		for (int i = 0; i < names.Length; ++i)
		{
			UIButton button = SceneKit.Button(t, names[i], info, "CloseBody", names[i]);
			button.onClick.Add(new EventDelegate(editor, opens[i]));
		}
		// Items follows the same two-step pattern with the item popup's OnWindow; the buttons
		// after it do not call CloseBody.
		SceneKit.Button(t, "Items", info, "CloseBody", "Items").onClick.Add(new EventDelegate(items, "OnWindow"));
		SceneKit.Button(t, "ErrorCheck", editor._popupErrorCheck, "OnWindow", "Error check");
		SceneKit.Button(t, "Reset", editor, "Reset", "Reset");
		SceneKit.Button(t, "Save", editor, "SaveAndQuit", "Save");
		// Test play calls TestStage on MapTool_Info, not on the editor.
		SceneKit.Button(t, "Test", info, "TestStage", "Test play");
		SceneKit.Button(t, "Load", editor, "Open_LoadStage", "Load");
		SceneKit.Button(t, "Close", info, "OnClose", "Quit");
	}

	static MapTool_NewStagePopup NewStage(Transform parent)
	{
		MapTool_NewStagePopup pop = SceneKit.Child<MapTool_NewStagePopup>(parent, "MapTool_NewStagePopup", false);
		SceneKit.Label(pop.transform, "Title", "Stage file name");
		pop._uiFileName = EditorPrefabs.Input(pop.transform, "FileName");
		SceneKit.Button(pop.transform, "Create", pop, "Create", "OK");
		SceneKit.Button(pop.transform, "Close", pop, "OnClose", "Close");
		return pop;
	}

	/// <summary>The stage files of the editor folder: folders ("[0]..." entries) and stages ("[1]...").</summary>
	static MapTool_StageLoadPopup Load(Transform parent)
	{
		MapTool_StageLoadPopup pop = SceneKit.Child<MapTool_StageLoadPopup>(parent, "MapTool_StageLoadPopup", false);
		SceneKit.Label(pop.transform, "Title", "Load a stage");
		pop._panel = SceneKit.Child<UIPanel>(pop.transform, "Files");
		pop._uiStageGrid = SceneKit.Child<UIGrid>(pop._panel.transform, "Grid");
		Transform templates = EditorPrefabs.Templates(pop.transform);
		// Folder and stage entries are templates under a Templates object, apart from the grid
		// they are listed in.
		pop._prefFolderObj = EditorPrefabs.Entry(templates, "Folder");
		pop._prefStageObj = EditorPrefabs.Entry(templates, "Stage");
		SceneKit.Button(pop.transform, "New", pop, "NewStage", "New stage");
		SceneKit.Button(pop.transform, "Close", pop, "OnClose", "Close");
		return pop;
	}

	/// <summary>Pads (add / delete), slot links, mole generators and drop points: the panel opens one of
	/// four work popups, whose Add / Delete toggles choose what a board click does.</summary>
	static MapTool_SlotSetting Slots(Transform parent, MapTool_BlockClicks clicks, StageManager stageMgr)
	{
		MapTool_SlotSetting pop = SceneKit.Child<MapTool_SlotSetting>(parent, "MapTool_SlotSetting", false);
		Transform t = pop.transform;
		pop._mtBlockClicks = clicks;
		pop._stagePadManager = stageMgr.GetComponent<StageSlotManager>();
		// Add pads is a toggle outside the four work popups, with group number 0, and it passes
		// eWork.SLOT_ADD to SetWork as an int.
		pop._uiInitializeButton = EditorPrefabs.Toggle(t, "AddPads", 0, pop, "SetWork", "Add pads");
		pop._uiInitializeButton.GetComponent<UIButton>().onClick[0].parameters[0].value = (int)MapTool_SlotSetting.eWork.SLOT_ADD;
		string[] names = { "Pads", "Links", "Moles", "Drops" };
		string[] resets = { "ResetSlot", "ResetLink", "ResetMole", "ResetDrop" };
		pop._popupSlotSettings = new BasePopup[names.Length];
		UIButton[] opens = new UIButton[names.Length];
		UILabel[] adds = new UILabel[names.Length], dels = new UILabel[names.Length];
		for (int i = 0; i < names.Length; ++i)
		{
			// The open button is made with no target, then given OpenSlotSettingPopup with its
			// data object tagged with the index i.
			opens[i] = SceneKit.Button(t, names[i], null, null, names[i]);
			EventDelegate open = new EventDelegate(pop, "OpenSlotSettingPopup");
			open.parameters[0].obj = EditorPrefabs.Data(opens[i].gameObject, i);
			opens[i].onClick.Add(open);

			// Work popups are children of the shared popup parent, not of the slot setting.
			MapTool_SlotWork_Popup work = SceneKit.Child<MapTool_SlotWork_Popup>(parent, "SlotWork " + names[i], false);
			work._slotSetting = pop;
			SceneKit.Label(work.transform, "Title", names[i]);
			// The Add and Delete toggles of one work popup get the same group number, 10 + i, and
			// each popup gets its own, from 10 to 13.
			work._startToggle = EditorPrefabs.Toggle(work.transform, "Add", 10 + i, pop, "SetWork", "Add");
			// SetWork receives 2i for Add and 2i + 1 for Delete: Pads 0 and 1, Links 2 and 3,
			// Moles 4 and 5, Drops 6 and 7.
			work._startToggle.GetComponent<UIButton>().onClick[0].parameters[0].value = 2 * i;
			adds[i] = SceneKit.Label(work._startToggle.transform, "Count");
			UIToggle del = EditorPrefabs.Toggle(work.transform, "Delete", 10 + i, pop, "SetWork", "Delete");
			del.GetComponent<UIButton>().onClick[0].parameters[0].value = 2 * i + 1;
			dels[i] = SceneKit.Label(del.transform, "Count");
			SceneKit.Button(work.transform, "Reset", pop, resets[i], "Reset");
			SceneKit.Button(work.transform, "Close", work, "OnClose", "Close");
			pop._popupSlotSettings[i] = work;
		}
		// The labels are handed out by index in the order of names: 0 pads, 1 links, 2 moles, 3
		// drops. Only the mole and drop open buttons are kept on the setting.
		pop._uiSlotAdd = adds[0];
		pop._uiSlotDelete = dels[0];
		pop._uiSlotLink = adds[1];
		pop._uiSlotLinkDelete = dels[1];
		pop._uiMolePoint = adds[2];
		pop._uiMolePointDelete = dels[2];
		pop._btnMolePoint = opens[2];
		pop._uiDropPoint = adds[3];
		pop._uiDropPointDelete = dels[3];
		pop._btnDropPoint = opens[3];
		SceneKit.Button(t, "ResetAll", pop, "AllReset", "Reset all");
		SceneKit.Button(t, "Save", pop, "Save", "Save");
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop;
	}

	/// <summary>The blocks a board click places (the selected one), delete / delete options, install all,
	/// delete all, the transition setup of block 1044; each entry counts what is placed.</summary>
	static MapTool_BlockSetting Blocks(Transform parent, MapTool_BlockClicks clicks, out MapTool_TransitionSetup transition)
	{
		MapTool_BlockSetting pop = SceneKit.Child<MapTool_BlockSetting>(parent, "MapTool_BlockSetting", false);
		Transform t = pop.transform;
		pop._panel = SceneKit.Child<UIPanel>(t, "Blocks");
		pop._uiGrid = SceneKit.Child<UIGrid>(pop._panel.transform, "Grid");
		pop._mtBlockClicks = clicks;
		// Nineteen placeable block ids; 1044 is not among them and is added last, once the
		// transition popup exists.
		int[] blocks = { 1, 2, 3, 4, 5, 6, 2001, 2002, 2003, 2004, 2005, 2008, 2016, 1004, 1041, 1042, 1043, 1045, 1046 };
		pop._blockInfo = new MapTool_UsedBlock[blocks.Length];
		for (int i = 0; i < blocks.Length; ++i)
		{
			// Every block toggle gets group number 1 and passes its block id to SelectBlock;
			// Delete, Delete options and the 1044 toggle get group 1 as well.
			UIToggle toggle = EditorPrefabs.Toggle(pop._uiGrid.transform, "Block " + blocks[i], 1, pop, "SelectBlock");
			toggle.GetComponent<UIButton>().onClick[0].parameters[0].value = blocks[i];
			EditorPrefabs.Data(toggle.gameObject, blocks[i]);
			pop._blockInfo[i] = new MapTool_UsedBlock();
			pop._blockInfo[i]._blockIndex = blocks[i];
			pop._blockInfo[i]._uiCount = SceneKit.Label(toggle.transform, "Count");
			// The first entry, block 1, is stored as the initial selection button.
			if (0 == i)
				pop._uiInitialSelectBlock = toggle.GetComponent<UIButton>();
		}
		UIToggle delete = EditorPrefabs.Toggle(pop._uiGrid.transform, "Delete", 1, pop, "SelectBlock", "Delete");
		// SelectBlock gets 0 for delete and -1 for delete options, values no block id in the list
		// uses.
		delete.GetComponent<UIButton>().onClick[0].parameters[0].value = 0;
		UIToggle option = EditorPrefabs.Toggle(pop._uiGrid.transform, "DeleteOption", 1, pop, "SelectBlock", "Delete options");
		option.GetComponent<UIButton>().onClick[0].parameters[0].value = -1;

		transition = SceneKit.Child<MapTool_TransitionSetup>(parent, "MapTool_TransitionSetup", false);
		string[] kinds = { "1", "2", "3", "4", "5", "6" };
		transition._uiToggles = new UIToggle[kinds.Length];
		for (int i = 0; i < kinds.Length; ++i)
		{
			// The six transition toggles use group 0 and report through onChange rather than a
			// button; each is tagged with 0 and its kind name.
			transition._uiToggles[i] = EditorPrefabs.Toggle(transition.transform, "Block " + kinds[i], 0);
			transition._uiToggles[i].onChange.Add(new EventDelegate(transition, "SelectTransition"));
			EditorPrefabs.Data(transition._uiToggles[i].gameObject, 0, kinds[i]);
		}
		SceneKit.Button(transition.transform, "Close", transition, "OnClose", "OK");
		// The 1044 toggle opens the transition popup instead of calling SelectBlock, but it still
		// gets a count label.
		UIToggle transitionBlock = EditorPrefabs.Toggle(pop._uiGrid.transform, "Block 1044", 1, transition, "OnWindow", "Transition 1044");
		// The count entry for 1044 is appended, making _blockInfo 20 entries with 1044 last.
		pop._blockInfo = Append(pop._blockInfo, 1044, SceneKit.Label(transitionBlock.transform, "Count"));

		SceneKit.Button(t, "InstallAll", pop, "InstallAll", "Install all");
		SceneKit.Button(t, "DeleteAll", pop, "DeleteAll", "Delete all");
		SceneKit.Button(t, "Save", pop, "Save", "Save");
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop;
	}

	/// <summary>
	/// Returns a new array one longer than the given one; the given array is left as it is.
	/// </summary>
	static MapTool_UsedBlock[] Append(MapTool_UsedBlock[] list, int index, UILabel count)
	{
		MapTool_UsedBlock[] result = new MapTool_UsedBlock[list.Length + 1];
		list.CopyTo(result, 0);
		result[list.Length] = new MapTool_UsedBlock();
		result[list.Length]._blockIndex = index;
		result[list.Length]._uiCount = count;
		return result;
	}

	/// <summary>The refill colours (at least three) and their rates (sliders of five steps).</summary>
	static MapTool_UsingBlockSetting UsingBlocks(Transform parent)
	{
		MapTool_UsingBlockSetting pop = SceneKit.Child<MapTool_UsingBlockSetting>(parent, "MapTool_UsingBlockSetting", false);
		Transform t = pop.transform;
		// Six colour toggles with group 0, each tagged with its colour from 1 to 6.
		pop._uiUsingBlocks = new UIToggle[6];
		for (int i = 0; i < 6; ++i)
		{
			pop._uiUsingBlocks[i] = EditorPrefabs.Toggle(t, "Block " + (i + 1), 0);
			EditorPrefabs.Data(pop._uiUsingBlocks[i].gameObject, i + 1);
			UISlider rate = SceneKit.Child<UISlider>(pop._uiUsingBlocks[i].transform, "Rate");
			// Five steps snap the slider to 0, 0.25, 0.5, 0.75 and 1.
			rate.numberOfSteps = 5;
			EditorPrefabs.Data(rate.gameObject, i + 1);
			SceneKit.Label(rate.transform, "Value");
			EventDelegate change = new EventDelegate(pop, "OnSliderValueChange");
			// Each slider passes its own object, tagged with its colour, to OnSliderValueChange,
			// so one handler serves all six.
			change.parameters[0].obj = rate.gameObject;
			rate.onChange.Add(change);
		}
		SceneKit.Button(t, "Save", pop, "Save", "Save");
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop;
	}

	static MapTool_BackgroundSetting Backgrounds(Transform parent)
	{
		MapTool_BackgroundSetting pop = SceneKit.Child<MapTool_BackgroundSetting>(parent, "MapTool_BackgroundSetting", false);
		Transform t = pop.transform;
		pop._objPreview = SceneKit.Child(t, "Preview");
		// The path for index i is BackgroundPath followed by i + 1: index 0 gives BackgroundPath +
		// "1".
		pop._backgroundPaths = new string[EditorPrefabs.BackgroundCount];
		for (int i = 0; i < pop._backgroundPaths.Length; ++i)
			pop._backgroundPaths[i] = EditorPrefabs.BackgroundPath + (i + 1);
		SceneKit.Button(t, "Prev", pop, "Prev", "<");
		SceneKit.Button(t, "Next", pop, "Next", ">");
		SceneKit.Button(t, "Complete", pop, "Complete", "Choose");
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop;
	}

	static MapTool_ErrorCheck ErrorCheck(Transform parent)
	{
		MapTool_ErrorCheck pop = SceneKit.Child<MapTool_ErrorCheck>(parent, "MapTool_ErrorCheck", false);
		pop._panel = SceneKit.Child<UIPanel>(pop.transform, "Report");
		// The report text sits inside its own panel.
		pop._errorText = SceneKit.Label(pop._panel.transform, "Text");
		SceneKit.Button(pop.transform, "Close", pop, "OnClose", "OK");
		return pop;
	}

	/// <summary>The start power-ups (1001-1005) and in-stage items (1006-1010) a stage allows.</summary>
	static MapTool_ItemUseSetting Items(Transform parent)
	{
		MapTool_ItemUseSetting pop = SceneKit.Child<MapTool_ItemUseSetting>(parent, "MapTool_ItemUseSetting", false);
		Transform t = pop.transform;
		pop._uiLabelPowerupInstallCount = SceneKit.Label(t, "PowerUpsLeft");
		pop._uiLabelIngameInstallCount = SceneKit.Label(t, "ItemsLeft");
		// Two sets of five toggles, one starting at 1001 and one at 1006.
		pop._useOutGameItems = ItemToggles(t, pop, 1001);
		pop._useInGameItems = ItemToggles(t, pop, 1006);
		SceneKit.Button(t, "ResetPowerUps", pop, "ResetOutGameItem", "Reset power-ups");
		SceneKit.Button(t, "ResetItems", pop, "ResetInGameItem", "Reset items");
		SceneKit.Button(t, "Save", pop, "Save", "Save");
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop;
	}

	static MapTool_ItemUseSetting.ItemToggle[] ItemToggles(Transform parent, MapTool_ItemUseSetting pop, int first)
	{
		// Always five entries, with ids from first to first + 4.
		MapTool_ItemUseSetting.ItemToggle[] toggles = new MapTool_ItemUseSetting.ItemToggle[5];
		for (int i = 0; i < toggles.Length; ++i)
		{
			toggles[i] = new MapTool_ItemUseSetting.ItemToggle();
			// The id is cast straight to eItemName: first 1006 and i 2 give 1008.
			toggles[i]._name = (eItemName)(first + i);
			toggles[i]._uiToggle = EditorPrefabs.Toggle(parent, "Item " + (first + i), 0, pop, "OnItem");
			// The toggle's data object, tagged with the id, becomes OnItem's parameter.
			toggles[i]._uiToggle.GetComponent<UIButton>().onClick[0].parameters[0].obj = EditorPrefabs.Data(toggles[i]._uiToggle.gameObject, first + i);
		}
		return toggles;
	}
}

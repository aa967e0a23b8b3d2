/*
 * Builds the StageTest scene wholly in code from one entry point, Build, which its SceneBuilder
 * attribute registers under SceneName. Build makes the play settings, the stage window under the
 * UI camera, the managers, the board and StageManager, and hands each helper the transform to
 * build under; the helpers return the component that StageManager or a step keeps. Order matters
 * where one part looks another up: InStageItems finds ItemManager by its name under the window,
 * and Build's last line searches the steps for StepBonusTurn after Steps has made them. Steps are
 * tied together by name only: each next-step string must equal a step object's name, and
 * StepManager starts at START_TUTORIAL.
 */
using UnityEngine;

/// <summary>
/// The stage play scene "StageTest" (Popup_StageStart and StageManager.Restart go to it): LoadInfo in the
/// STAGE play work, the UI root, PlayWork opening WindowStagePlay, which holds the board (BlockManager with
/// BlockDrag and WagonDrag), StageManager with its step objects (one per step, named as the steps call each
/// other), the managers the play code looks up, the top panels (missions, turns or time, score, in-stage
/// items, options) and the in-game popups. StageBoardView names the blocks by cell and shows the board as
/// rows of block indexes, so a player can type "drag 3,4 95 0".
/// </summary>
public static class StageTestScene
{
	public const string SceneName = "StageTest";
	/// <summary>
	/// One cell is 95 units, which with the window's one unit a pixel is 95 pixels; the board's
	/// block size and offset use it.
	/// </summary>
	public const float Cell = 95f;

	[SceneBuilder(SceneName)]
	static void Build()
	{
		// LoadInfo comes first and is set to STAGE, the same play work PlayWork opens the window
		// for below.
		new GameObject("LoadInfo").AddComponent<LoadInfo>()._playWork = ePlayWork.STAGE;
		Transform root = IntroScene.UIRoot().transform;
		new GameObject("SoundManager").AddComponent<SoundManager>();
		new GameObject("BGMSub").AddComponent<BGMSub>();

		// under the camera, as NGUI lays out a UI root: the wagon drag takes its camera from its parents
		GameObject window = SceneKit.Child(root.Find("Camera"), "WindowStagePlay", false);
		// one unit a pixel, as NGUI's UI root scales its content (1280 pixels high): a drag of 95 pixels is one cell
		window.transform.localScale = Vector3.one * (2f / Screen.height);
		// The window carries a UIPanel and WindowStagePlay; everything built after it is parented
		// under w.
		window.AddComponent<UIPanel>();
		window.AddComponent<WindowStagePlay>();
		PlayWork playWork = new GameObject("PlayWork").AddComponent<PlayWork>();
		// PlayWork gets one start entry: for ePlayWork.STAGE it opens the stage window.
		PlayWork.StartObjects start = new PlayWork.StartObjects();
		start._playWork = ePlayWork.STAGE;
		start._startObject = window;
		playWork._startObjects = new PlayWork.StartObjects[] { start };
		Transform w = window.transform;

		// managers
		SceneKit.Child<EffectManager>(w, "EffectManager");
		SceneKit.Child<FindEvenManager>(w, "FindEvenManager");
		// Gets the four direction patterns MatchPatterns builds, one list per way a block can
		// move.
		SceneKit.Child<FindBlockMatchPassible>(w, "FindBlockMatchPassible")._checkDirections = MatchPatterns();
		SceneKit.Child<BlockMoveManager>(w, "BlockMoveManager");
		SceneKit.Child<MissionManager>(w, "MissionManager");
		SceneKit.Child<MonsterManager>(w, "MonsterManager");
		SceneKit.Child<LavaManager>(w, "LavaManager");
		SceneKit.Child<MissionCountDirector>(w, "MissionCountDirector");
		SceneKit.Child<BuffManager>(w, "BuffManager");
		SceneKit.Child<ItemManager>(w, "ItemManager");
		SceneKit.Child<ProductionPosition>(w, "ProductionPosition");
		SceneKit.Child<BlockProductionPosition>(w, "BlockProductionPosition");
		SceneKit.Child<Prodution_BuffPosition>(w, "BuffPosition");
		// The mole defence-fail production is made under the window beside the managers.
		StageMonsterPrefabs.AddToScene(w);

		// the board
		GameObject board = SceneKit.Child(w, "Board");
		// Moves the board origin 3.5 cells left and down, to (-332.5, -332.5); with cells at whole
		// multiples of Cell from it, a board eight cells wide is centred on the window.
		board.transform.localPosition = new Vector3(-3.5f * Cell, -3.5f * Cell, 0f);
		BlockManager blockMgr = board.AddComponent<BlockManager>();
		// Block size as an int: (int)95f is 95.
		blockMgr._blockSize = (int)Cell;
		// Drag length 20 is in the window's units, which the scale above makes pixels.
		board.AddComponent<BlockDrag>()._isDragLength = 20f;
		WagonDrag wagon = board.AddComponent<WagonDrag>();
		// BlockFocus sits under the window, not the board, and the wagon drag holds it.
		wagon._blockFocus = SceneKit.Child<BlockFocus>(w, "BlockFocus");
		StageBoardView view = board.AddComponent<StageBoardView>();
		// The board view writes into Rows, a sibling of the board under the window; the hint label
		// also sits under Rows, and the MatchHint's mark under the MatchHint.
		view._rows = SceneKit.Child(w, "Rows").transform;
		MatchHint hint = SceneKit.Child<MatchHint>(w, "MatchHint");
		hint._goHint = SceneKit.Sprite(hint.transform, "Mark", "hint", false).gameObject;
		view._matchHint = hint;
		view._hint = SceneKit.Label(view._rows, "Hint");

		// the stage
		GameObject stage = SceneKit.Child(w, "StageManager");
		StageManager stageMgr = stage.AddComponent<StageManager>();
		stageMgr._earthQuake = SceneKit.Child<EarthQuake>(w, "EarthQuake");
		// StageShake is a 0.3 s one-shot with no event, added to the earthquake object's
		// Animation.
		Anim(stageMgr._earthQuake.gameObject, "StageShake", 0.3f, null);
		stageMgr._backgroundParent = SceneKit.Child(w, "Background").transform;
		stageMgr._continueMatch = SceneKit.Child<ContinueMatch>(w, "ContinueMatch");
		Transform top = SceneKit.Child(w, "Top").transform;
		// MissionTop gets the window so its slot templates go under the window rather than the top
		// bar.
		stageMgr._missionTopUI = MissionTop(top, window.transform);
		stageMgr._timeUI = TimeUI(top, stage);
		stageMgr._gameScoreUI = ScoreBar(top);
		Transform popups = SceneKit.Child(w, "Popups").transform;
		// The item bar goes in the top bar and its use window with the popups; nothing is returned
		// because each part is wired to the bar or to ItemManager.
		InStageItems(top, w, popups);
		stageMgr._popupMissionClearWait = ClearWait(popups);
		stageMgr._popupMissionClear = ClearPopup(popups);
		stageMgr._popupMissionFailWait = FailWait(popups);
		Popup_IngameMissionFailOK failOK = FailOK(popups);
		Popup_IngameOption option = Option(popups);
		SceneKit.Button(top, "Option", option, "OnWindow", "II");
		// Steps come last among the stage parts: they take the fail OK popup and the start
		// power-up popup, which StartPowerUp makes inside this call.
		stageMgr._stepManager = Steps(stage.transform, w, failOK, StartPowerUp(popups));
		// the bonus turn's tails fly from the turn counter
		stage.GetComponentInChildren<StepBonusTurn>(true)._startBonusTurnTransform = stageMgr._timeUI._showGameTime.transform;
	}

	/// <summary>
	/// For each way a block can move (0 up, 1 right, 2 down, 3 left), the pairs of cells (from the block's
	/// cell) that make a line of three with it at its new cell; pairs using its old cell do not count.
	/// </summary>
	static FindBlockMatchPassible.CheckDirection[] MatchPatterns()
	{
		// dirs[k] is the block's new cell relative to its old one: (0,1) up, (1,0) right, (0,-1)
		// down, (-1,0) left; pairs are the offsets of the other two cells along a line: both
		// before, one each side, both after.
		int[,] dirs = { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 } };
		int[,] pairs = { { -2, -1 }, { -1, 1 }, { 1, 2 } };
		FindBlockMatchPassible.CheckDirection[] result = new FindBlockMatchPassible.CheckDirection[4];
		for (int k = 0; k < 4; ++k)
		{
			result[k] = new FindBlockMatchPassible.CheckDirection();
			// Each pair is laid along x (axis 0), then along y (axis 1), around the new cell,
			// giving six candidates per direction.
			for (int axis = 0; axis < 2; ++axis)
			{
				for (int p = 0; p < 3; ++p)
				{
					FindBlockMatchPassible.CheckPosMember member = new FindBlockMatchPassible.CheckPosMember();
					bool usesOldCell = false;
					for (int i = 0; i < 2; ++i)
					{
						FindBlockMatchPassible.BlockPos pos = new FindBlockMatchPassible.BlockPos();
						pos.x = dirs[k, 0] + (0 == axis ? pairs[p, i] : 0);
						pos.y = dirs[k, 1] + (1 == axis ? pairs[p, i] : 0);
						// Example, right (1,0): along x, (-2,-1) gives (-1,0),(0,0) and (-1,1)
						// gives (0,0),(2,0), both dropped; (1,2) gives (2,0),(3,0), kept; along y
						// all three pairs are kept. Each direction ends with four patterns.
						usesOldCell |= 0 == pos.x && 0 == pos.y;
						member._posLIST.Add(pos);
					}
					if (false == usesOldCell)
						result[k]._posLIST.Add(member);
				}
			}
		}
		return result;
	}

	// ---- steps ----

	static T Step<T>(Transform steps, string name) where T : TurnStep
	{
		// A step is a named child of the Steps object; that name is what other steps' next-step
		// strings must match.
		return SceneKit.Child<T>(steps, name);
	}

	static StepManager Steps(Transform stage, Transform w, Popup_IngameMissionFailOK failOK, Popup_IngameStartPowerUse powerUp)
	{
		GameObject go = SceneKit.Child(stage, "Steps");
		Transform s = go.transform;

		// START_TUTORIAL is where StepManager starts; from it the start chain runs
		// START_SHOW_MISSION, START_ITEM, GAME_START and TURN_START, each naming the next.
		StepTutorial tutorial = Step<StepTutorial>(s, "START_TUTORIAL");
		tutorial._nextStepName = "START_SHOW_MISSION";
		StepStartShowMission show = Step<StepStartShowMission>(s, "START_SHOW_MISSION");
		show._nextStepName = "START_ITEM";
		// The mission show panel sits under the window, not under its step; its first label reads
		// MISSION.
		show._objShowMission = SceneKit.Child(w, "ShowMission", false);
		SceneKit.Label(show._objShowMission.transform, "Label", "MISSION");
		// the mission guide: what the mission asks, the turns or seconds, and a slot per target, whose counters it
		// registers with the director (the targets the cleared blocks fly for, also when the top slot is integrated)
		ShowStartMissionUI guide = show._objShowMission.AddComponent<ShowStartMissionUI>();
		// The MISSION label is the first UILabel among the show object's children, made before
		// Limit and Goals, so this lookup finds it.
		guide._uiMissionLabel = show._objShowMission.GetComponentInChildren<UILabel>(true);
		guide._showGameTime = SceneKit.GameTime(show._objShowMission.transform, "Limit", "Icon", "Value", "Unit");
		MissionTopUI goals = SceneKit.Child<MissionTopUI>(show._objShowMission.transform, "Goals");
		goals.gameObject.AddComponent<UIPanel>();
		goals._uiGrid = SceneKit.Child<UIGrid>(goals.transform, "Grid");
		LobbyPrefabs.MissionSlots(goals);
		// Two tweens on one object: the first becomes tween group 1 and calls ShowEnd after 1 s,
		// the second group 2 and calls DirectEnd after 0.3 s; distinct groups keep each
		// UIPlayTween on its own TweenScale.
		show._startPlayTween = Tween(show._objShowMission, show, "ShowEnd", 1f);
		show._endPlayTween = Tween(show._objShowMission, show, "DirectEnd", 0.3f);
		StepStartingItem item = Step<StepStartingItem>(s, "START_ITEM");
		item._nextStepName = "GAME_START";
		// The start item step gets the power-up popup StartPowerUp built.
		item._popupPowerUp = powerUp;
		Step<StepGameStart>(s, "GAME_START")._nextStepName = "TURN_START";
		StepTurnStart turnStart = Step<StepTurnStart>(s, "TURN_START");
		GameObject banner = SceneKit.Child(turnStart.transform, "Banner", false);
		turnStart._uiTurnCount = SceneKit.Label(banner.transform, "Label");
		// The turn banner's 0.5 s tween calls GoNext on the TURN_START step when it ends.
		turnStart._playTween = Tween(banner, turnStart, "GoNext", 0.5f);

		StepUserInput input = Step<StepUserInput>(s, "USER_INPUT");
		input._isUnderControll = true;
		input._isItemUse = true;
		input._isClearEventBlocks = true;
		Step<StepBlockDragMove>(s, "BLOCK_DRAG_MOVE");
		// A finished drag goes on to BLOCK_MOVEFIND_BLOCK; a reversed drag returns to USER_INPUT.
		Step<StepWaitToNextStep>(s, "BLOCK_DRAG_RESULT")._nextStepName = "BLOCK_MOVEFIND_BLOCK";
		Step<StepWaitToNextStep>(s, "BLOCK_DRAG_REVERSE")._nextStepName = "USER_INPUT";
		Step<StepBlockMoveFindBlock>(s, "BLOCK_MOVEFIND_BLOCK");
		// With no result the move step goes to BLOCK_SLOT_EVENT; steps given no name here, such as
		// BLOCK_DRAG_MOVE or BLOCK_SLOT_EVENT, keep whatever next step their own code holds.
		Step<StepBlockMoveResult>(s, "BLOCK_MOVE_RESULT")._noResultToStep = "BLOCK_SLOT_EVENT";
		Step<StepSlotEvent>(s, "BLOCK_SLOT_EVENT");
		Step<StepMonsterAction>(s, "BLOCK_MONSTER_ACTION");
		Step<StepObstacleAction>(s, "BLOCK_OBSTACLE_ACTION");
		// The condition check branches three ways: FIND_MATCH_PASSIBLE to play on,
		// MISSION_SUCCESS, or STAGE_MISSION_FAIL.
		StepStageConditionCheck check = Step<StepStageConditionCheck>(s, "STAGE_CONDITION_CHECK");
		check._nextStepName = "FIND_MATCH_PASSIBLE";
		check._missionAccomplish = "MISSION_SUCCESS";
		check._missionFail = "STAGE_MISSION_FAIL";
		Step<StepFindMatchPassible>(s, "FIND_MATCH_PASSIBLE");
		Step<StepMissionSuccess>(s, "MISSION_SUCCESS");
		Step<StepBonusTurn>(s, "BONUS_TURN");
		Step<StepStageComplete>(s, "STAGE_COMPLETE");
		Step<StepMissionFail>(s, "STAGE_MISSION_FAIL");
		// The fail OK step holds the same popup FailOK built.
		Step<StepMissionFailOK>(s, "STAGE_MISSION_FAIL_OK")._missionFailOK = failOK;
		// The wagon step goes on to BLOCK_DRAG_RESULT, as a drag does, or back to USER_INPUT when
		// cancelled.
		StepBlockWagon wagon = Step<StepBlockWagon>(s, "BLOCK_WAGON");
		wagon._nextStepName = "BLOCK_DRAG_RESULT";
		wagon._nextStepCancelName = "USER_INPUT";
		wagon._isUnderControll = true;
		// NONE_BLOCK_CONTROLL is the name UseItemUI._nextStepName points to.
		Step<StepStageItemUse>(s, "NONE_BLOCK_CONTROLL");

		// StepManager is added only after every step exists as a child of the same object.
		StepManager mgr = go.AddComponent<StepManager>();
		mgr._startStepName = "START_TUTORIAL";
		return mgr;
	}

	/// <summary>A tween on target (a short scale) that calls target.method when it ends, as UIPlayTween's
	/// onFinished is wired in the inspector.</summary>
	static UIPlayTween Tween(GameObject target, MonoBehaviour receiver, string method, float duration)
	{
		TweenScale scale = target.AddComponent<TweenScale>();
		scale.duration = duration;
		// Disabled so the scale does not run on its own until the UIPlayTween plays it.
		scale.enabled = false;
		// The group is the count of TweenScale components once this one is added: 1 for the first
		// tween on an object, 2 for the second, so play.tweenGroup picks only this TweenScale.
		scale.tweenGroup = target.GetComponents<TweenScale>().Length;
		UIPlayTween play = target.AddComponent<UIPlayTween>();
		play.tweenTarget = target;
		play.tweenGroup = scale.tweenGroup;
		play.onFinished.Add(new EventDelegate(receiver, method));
		return play;
	}

	// ---- top panels ----

	static MissionTopUI MissionTop(Transform top, Transform w)
	{
		// Every mission type first gets one shared template slot; then the hunt by blocks gets its
		// own integrated slot, and the boss and score types share an auto-count slot.
		MissionTopUI ui = SceneKit.Child<MissionTopUI>(top, "Missions", false);
		ui.gameObject.AddComponent<UIPanel>();
		ui._uiGrid = SceneKit.Child<UIGrid>(ui.transform, "Grid");
		Transform templates = SceneKit.Child(w, "Templates", false).transform;
		// Indexing _missionSlotInfos by a mission type cast to int, as below, relies on the enum's
		// values running 0, 1, 2 in GetValues order.
		System.Array types = System.Enum.GetValues(typeof(StageMission.eMissionType));
		ui._missionSlotInfos = new MissionTopUI.MissionSlotInfo[types.Length];
		// Each MissionSlot call adds another MissionSlot object under Templates, three in all
		// here.
		GameObject slot = MissionSlot(templates);
		for (int i = 0; i < types.Length; ++i)
		{
			ui._missionSlotInfos[i] = new MissionTopUI.MissionSlotInfo();
			ui._missionSlotInfos[i]._missionType = (StageMission.eMissionType)types.GetValue(i);
			ui._missionSlotInfos[i]._missionSlot = slot;
		}
		// the hunt by blocks: one integrated slot showing the monster (AddData), the director's integrated counter;
		// the blocks fly to it and its count calls the stand's hit (BlockComponent_MonsterStand.ConnectCallBack)
		MissionTopUI.MissionSlotInfo hunt = ui._missionSlotInfos[(int)StageMission.eMissionType.CollectBlockMonsterHunt];
		hunt._isIntegration = true;
		hunt._missionSlot = MissionSlot(templates);
		hunt._missionSlot.GetComponent<MissionCounter>()._intergration = MissionCounter.eMissionIntergration.INTERGRATION;
		// the boss's hits and the score fly no block: their counter follows the mission's count itself (auto count)
		MissionCounter boss = MissionSlot(templates).GetComponent<MissionCounter>();
		boss._isAutoCount = true;
		boss._isSliderAnimation = true;
		ui._missionSlotInfos[(int)StageMission.eMissionType.LandMonsterHuntByBomb]._missionSlot = boss.gameObject;
		ui._missionSlotInfos[(int)StageMission.eMissionType.GetScore]._missionSlot = boss.gameObject;
		return ui;
	}

	static GameObject MissionSlot(Transform parent)
	{
		// A slot counts with one Left label in {0} format and no slider animation; its Done sprite
		// starts disabled and its target is loaded under Target.
		GameObject go = SceneKit.Child(parent, "MissionSlot");
		MissionCounter counter = go.AddComponent<MissionCounter>();
		counter._isSliderAnimation = false;
		counter._format = "{0}";
		counter._uiLabelMissionCounters = new UILabel[] { SceneKit.Label(go.transform, "Left") };
		counter._uiSpriteMissionCompletes = new UISprite[] { SceneKit.Sprite(go.transform, "Done", "mission_complete") };
		counter._uiSpriteMissionCompletes[0].enabled = false;
		counter._isLoadTarget = true;
		counter._parentLoadedTarget = SceneKit.Child(go.transform, "Target").transform;
		return go;
	}

	static StageTimeUI TimeUI(Transform top, GameObject stage)
	{
		// StageTimeUI lives on the stage object but shows in the top bar through its Turns
		// display, which Build also uses as the bonus turn's start point.
		StageTimeUI time = stage.AddComponent<StageTimeUI>();
		time._showGameTime = SceneKit.GameTime(top, "Turns", "Icon", "Value", "Unit");
		return time;
	}

	static GameScoreUI ScoreBar(Transform top)
	{
		GameScoreUI score = SceneKit.Child<GameScoreUI>(top, "Score");
		// Starts disabled; it has three sections, each with a star that starts hidden, matched by
		// index to the clips star1 to star3.
		score.enabled = false;
		score._uiScore = SceneKit.Label(score.transform, "Value", "0");
		score._uiScoreSlider = SceneKit.Child<UISlider>(score.transform, "Bar");
		score._uiScoreSections = new UISprite[3];
		score._uiScoreComplete = new UISprite[3];
		score._animationNames = new string[] { "star1", "star2", "star3" };
		for (int i = 0; i < 3; ++i)
		{
			score._uiScoreSections[i] = SceneKit.Sprite(score.transform, "Section " + (i + 1), "score_section");
			score._uiScoreComplete[i] = SceneKit.Sprite(score._uiScoreSections[i].transform, "Star", "star");
			score._uiScoreComplete[i].enabled = false;
		}
		return score;
	}

	/// <summary>
	/// The in-stage item bar (UseItemInStageUI: a button per item, UIData._num_data its slot), the item use
	/// window (UseItemUI: Use or Cancel) and the items ItemManager runs (the black hole 1010; the start
	/// power-ups 1001-1005, used up when they have played).
	/// </summary>
	static void InStageItems(Transform top, Transform w, Transform popups)
	{
		UseItemInStageUI bar = SceneKit.Child<UseItemInStageUI>(top, "Items");
		// One button per entry of the bar's _itemIndexes, named "Item " plus the item index.
		for (int i = 0; i < bar._itemIndexes.Length; ++i)
		{
			// Made with no target or method; the click is wired below with a parameter.
			UIButton button = SceneKit.Button(bar.transform, "Item " + bar._itemIndexes[i], null, null);
			// StageItemSlotUI: the count and price, locked (collider off) when the stage does not allow it
			StageItemSlotUI slot = button.gameObject.AddComponent<StageItemSlotUI>();
			slot._itemIndex = bar._itemIndexes[i];
			SceneKit.Sprite(button.transform, "Icon", "item_" + slot._itemIndex);
			slot._uiSpriteItemLock = SceneKit.Sprite(button.transform, "Lock", "item_lock");
			slot._hasCountObj = SceneKit.Child(button.transform, "Count");
			slot._uiItemCount = SceneKit.Label(slot._hasCountObj.transform, "Label");
			slot._uiItemCount.gameObject.AddComponent<TweenScale>().enabled = false;
			slot._uiItemPrice = SceneKit.Label(button.transform, "Price");
			slot._uiItemPriceSprite = SceneKit.Sprite(slot._uiItemPrice.transform, "Currency");
			UIData data = button.gameObject.AddComponent<UIData>();
			// The UIData carries the button's position i, not its item index: the second button
			// passes 1 to UseItem.
			data._num_data = i;
			EventDelegate use = new EventDelegate(bar, "UseItem");
			// The delegate's first parameter is pointed at that UIData object.
			use.parameters[0].obj = data;
			button.onClick.Add(use);
		}

		UseItemUI ui = SceneKit.Child<UseItemUI>(popups, "UseItemUI", false);
		ui._objItemMenu = bar.gameObject;
		// After Use the item window goes to NONE_BLOCK_CONTROLL, the StepStageItemUse step.
		ui._nextStepName = "NONE_BLOCK_CONTROLL";
		ui._uiItemSprite = SceneKit.Sprite(ui.transform, "Item");
		ui._uiItemCount = SceneKit.Label(ui.transform, "Count");
		ui._uiItemDesc = SceneKit.Label(ui.transform, "Desc");
		SceneKit.Button(ui.transform, "Use", ui, "Use", "Use");
		SceneKit.Button(ui.transform, "Cancel", ui, "OnClose", "Cancel");
		// Bar and window point at each other: the bar holds the window, and the window holds the
		// bar as its item menu.
		bar._itemUse = ui.gameObject;

		// Finds ItemManager by the name Build gave it under the window, so it must be built before
		// InStageItems runs and keep that name.
		ItemManager items = w.Find("ItemManager").GetComponent<ItemManager>();
		StageItem_BlackHole blackHole = SceneKit.Child<StageItem_BlackHole>(items.transform, "BlackHole");
		blackHole._itemIndex = 1010;
		blackHole._nextStepName = "BLOCK_DRAG_RESULT";
		// One power-up object for each id from 1001 to 1005, five in all.
		for (int id = 1001; id <= 1005; ++id)
			SceneKit.Child<StageItem_StartPowerUp>(items.transform, "PowerUp " + id)._itemIndex = id;
	}

	// ---- popups ----

	static Animation Anim(GameObject go, string clip, float length, string eventName, bool loop = false)
	{
		// Reuses an Animation already on the object, so several calls put their clips on one
		// component.
		Animation ani = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		StagePrefabs.AddClip(ani, clip, length, eventName, loop);
		return ani;
	}

	static Popup_IngameMissionClearWait ClearWait(Transform parent)
	{
		Popup_IngameMissionClearWait popup = SceneKit.Child<Popup_IngameMissionClearWait>(parent, "Popup_IngameMissionClearWait", false);
		SceneKit.Label(popup.transform, "Title", "MISSION CLEAR!");
		// Also makes mission_clear the Animation's default clip.
		Anim(popup.gameObject, "mission_clear", 1.5f, "EndDirect").clip = popup.GetComponent<Animation>().GetClip("mission_clear");
		return popup;
	}

	static Popup_IngameMissionClear ClearPopup(Transform parent)
	{
		Popup_IngameMissionClear popup = SceneKit.Child<Popup_IngameMissionClear>(parent, "Popup_IngameMissionClear", false);
		Transform t = popup.transform;
		popup._uiTitle = SceneKit.Label(t, "Title");
		popup._uiScore = SceneKit.Label(t, "Score");
		popup._uiScoreSprites = new UISprite[0];
		popup._uiGrid = SceneKit.Child<UIGrid>(t, "Rewards");
		popup._uiRewardDirt = SceneKit.Label(popup._uiGrid.transform, "Coins");
		popup._goPickaxeGet = SceneKit.Child(popup._uiGrid.transform, "Pickaxe", false);
		popup._uiRewardPickaxe = SceneKit.Label(popup._goPickaxeGet.transform, "Count");
		popup._parentBuffGetScore = SceneKit.Child(t, "BuffScore").transform;
		popup._parentBuffGetCoin = SceneKit.Child(t, "BuffCoin").transform;
		GameObject stars = SceneKit.Child(t, "Stars");
		popup._aniClearStar = stars.AddComponent<Animation>();
		// i runs 0 to 3: four clips stage_clear_star0 to stage_clear_star3 and four sprites Star 1
		// to Star 4; Anim finds the Animation added just above.
		for (int i = 0; i <= 3; ++i)
		{
			Anim(stars, "stage_clear_star" + i, 0.5f, null);
			SceneKit.Sprite(stars.transform, "Star " + (i + 1), "star", false);
		}
		stars.AddComponent<ClearStarsView>();
		SceneKit.Button(t, "Next", popup, "Next", "Next");
		SceneKit.Button(t, "Restart", popup, "ShowRestart", "Restart");
		SceneKit.Button(t, "Close", popup, "OnClose", "Close");
		return popup;
	}

	static Popup_IngameMissionFailWait FailWait(Transform parent)
	{
		Popup_IngameMissionFailWait popup = SceneKit.Child<Popup_IngameMissionFailWait>(parent, "Popup_IngameMissionFailWait", false);
		Transform t = popup.transform;
		SceneKit.Label(t, "Title", "Stage over! Continue?");
		popup._uiHaveDiamond = SceneKit.Label(t, "Gems");
		popup._uiTurnSprite = SceneKit.Sprite(t, "TurnIcon", "icon_turn_plus");
		popup._uiTimeSprite = SceneKit.Sprite(t, "TimeIcon", "icon_time_plus");
		GameObject count = SceneKit.Child(t, "ClosingCount");
		popup._uiClosingCountLabel = SceneKit.Label(count.transform, "Count");
		popup._uiClosingCountShadowLabel = SceneKit.Label(count.transform, "Shadow");
		// A one-second looping clip whose ClosingCount event sits at the end of each loop.
		popup._aniClosingCount = Anim(popup.gameObject, "stage_closing_count", 1f, "ClosingCount", true);
		UIButton cont = SceneKit.Button(t, "Continue", popup, "ShowContinue", "Continue");
		popup._uiContinueNeedDia = SceneKit.Label(cont.transform, "Need");
		popup._diaBuyMsgID = 10563;
		popup._giveupMsgID = 10562;
		// The ads button holds three labels, two of them with text.
		UIButton ads = SceneKit.Button(t, "Re Start Ads", popup, "ShowAds", "Watch an ad");
		popup._uiBtnAdsContinue = ads;
		SceneKit.Label(ads.transform, "Can ment", "Watch an ad to continue");
		SceneKit.Label(ads.transform, "Can not Re Time");
		SceneKit.Label(ads.transform, "Can not See ADS ment", "No ad to watch now");
		SceneKit.Button(t, "GiveUp", popup, "ShowGiveUp", "Give up");
		return popup;
	}

	static Popup_IngameMissionFailOK FailOK(Transform parent)
	{
		Popup_IngameMissionFailOK popup = SceneKit.Child<Popup_IngameMissionFailOK>(parent, "Popup_IngameMissionFailOK", false);
		SceneKit.Label(popup.transform, "Title", "Stage failed");
		SceneKit.Button(popup.transform, "Restart", popup, "ShowRestart", "Restart");
		SceneKit.Button(popup.transform, "Exit", popup, "Exit", "Exit");
		return popup;
	}

	static Popup_IngameOption Option(Transform parent)
	{
		Popup_IngameOption popup = SceneKit.Child<Popup_IngameOption>(parent, "Popup_IngameOption", false);
		Transform t = popup.transform;
		popup._uiLabelTitle = SceneKit.Label(t, "Title");
		popup._uiOnOffEffectSound = Toggle(t, "Sound", popup, "OnOffEffectSound");
		popup._uiOnOffBGM = Toggle(t, "Music", popup, "OnOffBGM");
		SceneKit.Button(t, "Restart", popup, "ShowRestart", "Restart");
		SceneKit.Button(t, "GiveUp", popup, "ShowGiveUp", "Give up");
		SceneKit.Button(t, "Resume", popup, "OnClose", "Resume");
		return popup;
	}

	/// <summary>A button whose click calls target.method, with a toggle that shows the state (the popup sets it).</summary>
	static UIToggle Toggle(Transform parent, string name, MonoBehaviour target, string method)
	{
		// The button's text is the toggle's name, Sound or Music.
		UIButton button = SceneKit.Button(parent, name, target, method, name);
		return SceneKit.Child<UIToggle>(button.transform, "State");
	}

	static Popup_IngameStartPowerUse StartPowerUp(Transform parent)
	{
		Popup_IngameStartPowerUse popup = SceneKit.Child<Popup_IngameStartPowerUse>(parent, "Popup_IngameStartPowerUse", false);
		popup._uiGrid = SceneKit.Child<UIGrid>(popup.transform, "Grid");
		// Events pair with ids in order: 1001 PowerupAddturn, 1002 PowerupScoreup, 1003
		// PowerupBomb, 1004 PowerupWideBomb, 1005 PowerupRainbow.
		string[] events = { "PowerupAddturn", "PowerupScoreup", "PowerupBomb", "PowerupWideBomb", "PowerupRainbow" };
		for (int i = 0; i < events.Length; ++i)
		{
			Popup_IngameStartPowerUse.PowerUpLink link = new Popup_IngameStartPowerUse.PowerUpLink();
			// The cast relies on ePowerupOutItem values being the item ids 1001 to 1005.
			link._itemID = (ePowerupOutItem)(1001 + i);
			link._goItem = SceneKit.Sprite(popup._uiGrid.transform, "Item " + (1001 + i), "item_" + (1001 + i)).gameObject;
			// The item's sprite is also its target.
			link._goTarget = link._goItem;
			link._event = new EventDelegate(popup, events[i]);
			popup._powerUpLinks.Add(link);
		}
		// Clip names come from the popup's own name fields; the 0.5 s start clip fires OnEvent and
		// the 0.3 s end clip fires OnClose.
		Animation ani = Anim(popup.gameObject, popup._startAnimationName, 0.5f, "OnEvent");
		Anim(popup.gameObject, popup._endAnimationName, 0.3f, "OnClose");
		return popup;
	}
}

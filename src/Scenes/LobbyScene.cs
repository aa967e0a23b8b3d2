/*
 * Builds the lobby scene's object tree in one pass, along with the map sector prefabs it loads.
 * Build first creates the shared parents: the UI root, the map, the top bar, the lower menus, and
 * UIMgr with its popup and notice parents. It then fills each component's fields with the children
 * made under them. The area builders called at its end receive those same objects, so they must
 * run after them. StageStartPopup is internal so other builders can make the same popup with a
 * derived type, and Sector lays out each sector's stages from StagesPerSector and SectorLength.
 */
using UnityEngine;

/// <summary>
/// The lobby map, scene "MineCrush" (the scene IntroNextScene and StageManager.GoToLobby go to): the map
/// (MapScroll on a clipped scroll view, MapSectorManager loading the episode sectors, the player marker),
/// the currency counters, the lower menus, UIMgr with its popup parents, and the lobby's helpers (sound,
/// click block, blur, tutorial check, the MainSceneMsg check).
/// </summary>
public static class LobbyScene
{
	/// <summary>
	/// MapPath followed by a four-digit sector id gives the paths the sector builders below are
	/// registered at: id 2 gives "05. Prefabs/01. Map/Episode/map 0002".
	/// </summary>
	public const string MapPath = "05. Prefabs/01. Map/Episode/map ";
	/// <summary>
	/// Sets how many stages one sector holds, and so the stage numbering: sector 3 holds stages 11
	/// to 15.
	/// </summary>
	public const int StagesPerSector = 5;
	/// <summary>
	/// Height of one sector in map units; it is both the sector widget's height and the span the
	/// stages are spread over.
	/// </summary>
	public const float SectorLength = 1000f;

	[SceneBuilder(IntroScene.LobbyScene)]
	static void Build()
	{
		// LoadInfo sits on its own object at the scene top, outside the UI root.
		new GameObject("LoadInfo").AddComponent<LoadInfo>();

		Transform root = IntroScene.UIRoot().transform;
		SceneKit.SoundAndBlur();

		// the map
		GameObject map = SceneKit.Child(root, "Map");
		UIPanel panel = map.AddComponent<UIPanel>();
		// Soft clipping hides the map outside a 720 by 1280 region centred on the map object, with
		// faded edges.
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.baseClipRegion = new Vector4(0f, 0f, 720f, 1280f);
		// The scroll view moves the panel on the same object, and only vertical drags scroll the
		// map.
		UIScrollView scrollView = map.AddComponent<UIScrollView>();
		scrollView.movement = UIScrollView.Movement.Vertical;
		MapScroll scroll = map.AddComponent<MapScroll>();
		scroll._uiPanel = panel;
		scroll._uiScrollView = scrollView;
		scroll._episodeParent = SceneKit.Child(map.transform, "Episodes");
		// The user slot is built under the map, inactive, as the template the stages copy.
		scroll._goUserSlot = UserSlot(map.transform);

		StagePlayerPoint player = SceneKit.Child<StagePlayerPoint>(map.transform, "StagePlayerPoint");
		player._uiSpriteBody = SceneKit.Sprite(player.transform, "Body");
		// A legacy Animation component; the three clips are made in code by Clip and registered
		// under their own names, so they can be played by name.
		player._animation = player.gameObject.AddComponent<Animation>();
		foreach (string clip in new string[] { "idle", "move1", "move2" })
			player._animation.AddClip(Clip(clip), clip);

		// The sector manager lives outside the UI root and only gets the player marker here.
		MapSectorManager sectors = new GameObject("MapSectorManager").AddComponent<MapSectorManager>();
		sectors._stagePlayerPoint = player;

		// the counters and menus
		Transform top = SceneKit.Child(root, "Top").transform;
		PickAxeCount pick = SceneKit.Child<PickAxeCount>(top, "PickAxe");
		pick._uiLabel = SceneKit.Label(pick.transform, "Count");
		pick._uiTime = SceneKit.Label(pick.transform, "Time");
		// Each counter's "+" button calls OnShop on that same counter.
		SceneKit.Button(pick.transform, "Shop", pick, "OnShop", "+");
		DirtCoinCount dirt = SceneKit.Child<DirtCoinCount>(top, "DirtCoin");
		dirt._uiLabel = SceneKit.Label(dirt.transform, "Count");
		SceneKit.Button(dirt.transform, "Shop", dirt, "OnShop", "+");
		DiaCoinCount dia = SceneKit.Child<DiaCoinCount>(top, "DiaCoin");
		dia._uiLabel = SceneKit.Label(dia.transform, "Count");
		SceneKit.Button(dia.transform, "Shop", dia, "OnShop", "+");

		LowerMenus menus = SceneKit.Child<LowerMenus>(root, "LowerMenus");
		SceneKit.Button(menus.transform, "StageEdit", menus, "OpenStageEdit", "Edit");

		// the windows
		UIMgr ui = SceneKit.Child<UIMgr>(root, "UIMgr");
		// The popup and notice parents are made before any popup, since every popup below is
		// created as their child.
		ui._popParent = SceneKit.Child(root, "Popups").transform;
		ui._noticeParent = SceneKit.Child(root, "Notices").transform;
		ui._main_stageStart_pop = StageStartPopup<Popup_StageStart>(ui._popParent, "Popup_StageStart", "StageNumber");
		// Created inactive, like the other popups here, so it shows only once opened.
		Popup_NotEnoughPickAxe need = SceneKit.Child<Popup_NotEnoughPickAxe>(ui._popParent, "Popup_NotEnoughPickAxe", false);
		need._uiRechargePickAxeTime = SceneKit.Label(need.transform, "Time");
		SceneKit.Button(need.transform, "Shop", need, "GoShop", "Shop");
		SceneKit.Button(need.transform, "Close", need, "OnClose", "Close");
		ui._main_pickaxe_need_pop = need;
		Popup_Review review = SceneKit.Child<Popup_Review>(ui._popParent, "Popup_Review", false);
		SceneKit.Label(review.transform, "Comment", "Do you like the game? Please leave a review!");
		SceneKit.Button(review.transform, "Review", review, "Review", "Review");
		SceneKit.Button(review.transform, "Close", review, "OnClose", "Close");

		PopupClickBlock block = SceneKit.Child<PopupClickBlock>(root, "PopupClickBlock");
		// The Block child starts inactive; its collider takes clicks only while the object is
		// active, keeping them from the map below.
		block._goBlock = SceneKit.Child(block.transform, "Block", false);
		block._goBlock.AddComponent<BoxCollider>();

		// These builders take the menus and UIMgr made above, so they must stay after them;
		// MainSceneMsgCheck likewise gets the review popup built earlier.
		LobbyPrefabs.Build(root, menus, ui);
		ShopPrefabs.Lobby(root, ui);
		OnlinePrefabs.AddToLobby(root, ui);
		SceneKit.Child<TutorialIndexCheck>(root, "TutorialIndexCheck");
		SceneKit.Child<MainSceneMsgCheck>(root, "MainSceneMsgCheck")._reviewPopup = review;
		AdventurerPrefabs.AddToLobby(ui, menus.transform);
		FriendPrefabs.AddToLobby(ui, menus);
		EditorPrefabs.AddToLobby(ui, menus);
	}

	/// <summary>The stage start popup (StageObject.SelectStage opens it; FriendPrefabs builds the player-stage one,
	/// which also names the stage's owner): the stage's mission and time, the player's stars, the power-ups,
	/// Start (StageStart) and Close.</summary>
	internal static T StageStartPopup<T>(Transform parent, string name, string numberName) where T : Popup_StageStart
	{
		T pop = SceneKit.Child<T>(parent, name, false);
		Transform t = pop.transform;
		pop._uiLevel = SceneKit.Label(t, "Level");
		pop._uiStageNumber = SceneKit.Label(t, numberName);
		// The as-cast is null for the plain popup, so only the friend-stage type gets the Owner
		// label. It is created right after the stage number, which places it before the mission
		// description among the children.
		Popup_FriendStageStartPop friendPop = pop as Popup_FriendStageStartPop;
		if (friendPop != null)
			friendPop._uiLabelUserName = SceneKit.Label(t, "Owner");
		pop._uiMissionDesc = SceneKit.Label(t, "MissionDesc");
		pop._showGameTime = SceneKit.GameTime(t, "GameTime", "Background", "Time", "Comment");
		// Three star sprites, Stars1 to Stars3 showing star1 to star3, all inactive at first.
		pop._uiScoreSprites = new UISprite[3];
		for (int i = 0; i < pop._uiScoreSprites.Length; ++i)
			pop._uiScoreSprites[i] = SceneKit.Sprite(t, "Stars" + (i + 1), "star" + (i + 1), false);
		pop._goInvite = SceneKit.Child(t, "Invite", false);
		pop._myRank = SceneKit.Child(t, "MyRank", false);
		// The player's own row is built active under MyRank, while MyRank itself starts inactive.
		StageMyRank myRank = RankSlot<StageMyRank>(pop._myRank.transform, "StageMyRank", true);
		myRank._uiLabelRank = SceneKit.Label(myRank.transform, "Rank");
		pop._uiGridFriendRank = SceneKit.Child<UIGrid>(t, "FriendRank");
		// the rows SetRank fills: the player and the friends who played the stage, best score first
		pop._goRanks = new GameObject[5];
		// Five rows named "Rank 1" to "Rank 5", all inactive, under the FriendRank grid.
		for (int i = 0; i < pop._goRanks.Length; ++i)
			pop._goRanks[i] = RankSlot<FriendInfoSlot>(pop._uiGridFriendRank.transform, "Rank " + (i + 1), false).gameObject;
		pop._goFriendGrade = SceneKit.Child(t, "FriendGrade", false);
		pop._goFacebookConnect = SceneKit.Child(t, "FacebookConnect");
		UIPowerUpItemBuy powerUp = SceneKit.Child<UIPowerUpItemBuy>(t, "PowerUp");
		powerUp._needBuyDia = SceneKit.Child(powerUp.transform, "NeedBuyDia", false);
		powerUp._needBuyCoin = SceneKit.Child(powerUp.transform, "NeedBuyCoin", false);
		// ShopPrefabs and then LobbyPrefabs fill the same power-up panel, after its two inactive
		// price objects exist.
		ShopPrefabs.PowerUpBuy(powerUp);
		LobbyPrefabs.PowerUps(powerUp);
		MissionTopUI mission = SceneKit.Child<MissionTopUI>(t, "Mission");
		// The mission grid gets a panel of its own.
		mission.gameObject.AddComponent<UIPanel>();
		mission._uiGrid = SceneKit.Child<UIGrid>(mission.transform, "Grid");
		LobbyPrefabs.MissionSlots(mission);
		// Start calls StageStart and Close calls OnClose on the popup itself, whatever its derived
		// type.
		SceneKit.Button(t, "Start", pop, "StageStart", "Start");
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop;
	}

	/// <summary>A row of the stage's ranking: photo, name and best score.</summary>
	static T RankSlot<T>(Transform parent, string name, bool active) where T : FriendInfoSlot
	{
		// Used for both the MyRank row and the five friend rows; the photo is added before the
		// name and score labels.
		T slot = SceneKit.Child<T>(parent, name, active);
		FriendPrefabs.Photo(slot.transform);
		slot._uiLabelFriendName = SceneKit.Label(slot.transform, "Name");
		slot._uiLabelScore = SceneKit.Label(slot.transform, "Score");
		return slot;
	}

	/// <summary>
	/// Builds a 0.5 second clip with no curves. The idle clip loops; move1 and move2 play once and
	/// fire an event at their end, 0.5 s. That event makes Unity call EndEvent on the marker
	/// object's scripts with the clip name as its string, so those scripts can tell which move
	/// finished.
	/// </summary>
	static AnimationClip Clip(string name)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = 0.5f;
		if (name == "idle")
		{
			clip.wrapMode = WrapMode.Loop;
		}
		else
		{
			AnimationEvent end = new AnimationEvent();
			end.functionName = "EndEvent";
			end.stringParameter = name;
			end.time = clip.length;
			clip.AddEvent(end);
		}
		return clip;
	}

	/// <summary>The friend slot the stages copy (StageObject.ShowFriend); kept inactive.</summary>
	static GameObject UserSlot(Transform parent)
	{
		// Unlike RankSlot it has no score label, and its name label is made before the photo.
		FriendInfoSlot slot = SceneKit.Child<FriendInfoSlot>(parent, "UserSlot", false);
		slot._uiLabelFriendName = SceneKit.Label(slot.transform, "Name");
		FriendPrefabs.Photo(slot.transform);
		return slot.gameObject;
	}

	// ---- the map sectors: one prefab per base episode, and the sector after the last episode ----

	[PrefabBuilder("05. Prefabs/01. Map/Episode/map 0001")]
	static GameObject Sector1() { return Sector(1); }

	[PrefabBuilder("05. Prefabs/01. Map/Episode/map 0002")]
	static GameObject Sector2() { return Sector(2); }

	[PrefabBuilder("05. Prefabs/01. Map/Episode/map 0003")]
	static GameObject Sector3() { return Sector(3); }

	static GameObject Sector(int id)
	{
		// The name uses four digits: id 1 gives "map 0001".
		GameObject go = new GameObject(string.Format("map {0:0000}", id));
		MapSector sector = go.AddComponent<MapSector>();
		sector._sectorID = id;
		sector._widget = go.AddComponent<UIWidget>();
		// With the pivot at the bottom, the 720 by 1000 widget grows upward from the sector's
		// origin, which is where the stages below are placed.
		sector._widget.pivot = UIWidget.Pivot.Bottom;
		sector._widget.width = 720;
		sector._widget.height = (int)SectorLength;
		sector._uilabelEpisode = SceneKit.Label(go.transform, "Episode");
		sector._goClouds = SceneKit.Child(go.transform, "Clouds");
		sector._goLock = SceneKit.Child(go.transform, "Lock");
		SceneKit.Sprite(sector._goLock.transform, "Icon", "lock");
		// Stages are made under Objects, which starts inactive.
		sector._objects = SceneKit.Child(go.transform, "Objects", false);
		LobbyPrefabs.Sector(sector);
		sector._stages = new StageObject[StagesPerSector];
		for (int i = 0; i < StagesPerSector; ++i)
		{
			// Stage object names are global stage numbers: sector 2, index 0 gives (2 - 1) * 5 + 0
			// + 1 = 6.
			StageObject stage = SceneKit.Child<StageObject>(sector._objects.transform, ((id - 1) * StagesPerSector + i + 1).ToString());
			// Stages zigzag: even indices sit at x -150 and odd ones at 150. The y value is (i +
			// 0.5) * 1000 / 5, giving 100, 300, 500, 700 and 900, each centred in a fifth of the
			// sector.
			stage.transform.localPosition = new Vector3(i % 2 == 0 ? -150f : 150f, (i + 0.5f) * SectorLength / StagesPerSector, 0f);
			SceneKit.Label(stage.transform, "Number");
			stage._charPos = SceneKit.Child(stage.transform, "CharPos").transform;
			stage._friendPicPos = SceneKit.Child(stage.transform, "FriendPos").transform;
			// The star count follows the array StageObject already holds; each star sprite starts
			// inactive.
			for (int s = 0; s < stage._uiSpriteStars.Length; ++s)
				stage._uiSpriteStars[s] = SceneKit.Sprite(stage.transform, "Star" + (s + 1), "star" + (s + 1), false);
			stage.gameObject.AddComponent<BoxCollider>();
			// The collider lets the click reach the button, which calls SelectStage on that stage.
			stage.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(stage, "SelectStage"));
			sector._stages[i] = stage;
		}
		// Each sector gets three named anchor objects, Adventurer1 to Adventurer3.
		sector._goAdventurerPositions = new GameObject[3];
		for (int i = 0; i < sector._goAdventurerPositions.Length; ++i)
			sector._goAdventurerPositions[i] = SceneKit.Child(go.transform, "Adventurer" + (i + 1));
		return go;
	}

	[PrefabBuilder("05. Prefabs/01. Map/Episode/map Coming Soon")]
	static GameObject ComingSoon()
	{
		// The sector after the last episode holds only a label, with no MapSector and no stages.
		GameObject go = new GameObject("map Coming Soon");
		SceneKit.Label(go.transform, "Label", "Coming soon");
		return go;
	}
}

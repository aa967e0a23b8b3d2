/*
 * Builds the adventurer screens' object trees in code with SceneKit, assigns the child widgets to
 * the fields of the view components, and wires NGUI buttons to handler methods named by string.
 * Each method marked PrefabBuilder returns one new root object for its path. The builders are
 * layered: Adventurer makes the picture, name and stars; Info adds the skill rows; State and
 * Explore add the list-item and slot parts on top, so a change to Adventurer reaches every view.
 * AddToLobby runs on an existing UIMgr rather than building a prefab. Objects created with a false
 * last argument start inactive and are shown by the view code.
 */
using UnityEngine;

/// <summary>
/// The adventurer prefabs (05. Prefabs/02. Adventurer/...): the adventurer window (main list with the equipped
/// one, the explore slots and the collections; the combine popup; the shop of three), the adventurer popup
/// (explore, finish now, reward, equip), the combine / get / reward / time-warp directions and the field
/// adventurer on the map; and the lobby's buttons that open the adventurer, ore and lucky slot screens.
/// Templates the code copies (list items, cards, slots) sit active under an inactive "Templates" object.
/// </summary>
public static class AdventurerPrefabs
{
	/// <summary>The lobby's menu buttons for these screens, and the not-enough-coins / gems mini popups they use
	/// (unless the lobby already has them).</summary>
	public static void AddToLobby(UIMgr ui, Transform menus)
	{
		// Handlers are found by method name on the target, so renaming a UIMgr method without
		// updating these strings is not caught at compile time.
		SceneKit.Button(menus, "Adventurers", ui, "OnAdventurerMain", "Adventurers");
		SceneKit.Button(menus, "Ores", ui, "OnMenuOreUpgrade", "Ores");
		SceneKit.Button(menus, "LuckySlot", ui, "OnSlotMechine", "Lucky slot");
		// Each mini popup is built only when the field is still null, so a popup the lobby already
		// assigned is kept and not duplicated.
		if (ui._minipop_dirt_less == null)
			ui._minipop_dirt_less = GoShop(ui._popParent, "Popup_NotEnoughCoins", "You need more coins.");
		if (ui._minipop_diamond_less == null)
			ui._minipop_diamond_less = GoShop(ui._popParent, "Popup_NotEnoughGems", "You need more gems.");
	}

	/// <summary>
	/// Builds an inactive Popup_GoShop under the popup parent, with a message label, a shop button
	/// and a close button, and returns its object for the UIMgr field.
	/// </summary>
	static GameObject GoShop(Transform parent, string name, string text)
	{
		Popup_GoShop pop = SceneKit.Child<Popup_GoShop>(parent, name, false);
		SceneKit.Label(pop.transform, "Message", text);
		SceneKit.Button(pop.transform, "GoShop", pop, "GoShop", "Shop");
		SceneKit.Button(pop.transform, "CloseGoShop", pop, "OnClose", "Close");
		return pop.gameObject;
	}

	// ---- shared widgets ----

	/// <summary>An adventurer view's picture, name and grade stars.</summary>
	public static T Adventurer<T>(T view) where T : UIAdventurerBase
	{
		view._uiSpriteAdventurer = SceneKit.Sprite(view.transform, "Picture");
		view._uiAdventurerName = SceneKit.Label(view.transform, "Name");
		view._uiGridGrade = SceneKit.Child<UIGrid>(view.transform, "Grade");
		// Always three stars, Star1 to Star3, created inactive under the Grade grid; the view
		// turns on as many as the grade needs.
		view._goGrades = new GameObject[3];
		for (int i = 0; i < view._goGrades.Length; ++i)
			view._goGrades[i] = SceneKit.Sprite(view._uiGridGrade.transform, "Star" + (i + 1), "grade_star", false).gameObject;
		return view;
	}

	/// <summary>
	/// Adds three skill rows, Skill1 to Skill3, each with its own Name and Value label, on top of
	/// the Adventurer parts of the same view.
	/// </summary>
	static T Info<T>(T view) where T : UIAdventurerInfo
	{
		Adventurer(view);
		view._uiSkillNames = new UILabel[3];
		view._uiSkillValues = new UILabel[3];
		for (int i = 0; i < 3; ++i)
		{
			Transform skill = SceneKit.Child(view.transform, "Skill" + (i + 1)).transform;
			view._uiSkillNames[i] = SceneKit.Label(skill, "Name");
			view._uiSkillValues[i] = SceneKit.Label(skill, "Value");
		}
		return view;
	}

	/// <summary>A clipped list: Panel (UIPanel, UIScrollView) / Grid.</summary>
	public static UIGrid List(Transform parent, string name, out UIPanel panel)
	{
		panel = SceneKit.Child<UIPanel>(parent, name);
		// The scroll view sits on the clipping panel's own object, and the grid is the panel's
		// child, so the grid's items scroll inside the clip.
		panel.gameObject.AddComponent<UIScrollView>();
		return SceneKit.Child<UIGrid>(panel.transform, "Grid");
	}

	/// <summary>A button whose handler takes a GameObject: the button's own object (a copy passes its own).</summary>
	public static UIButton ButtonSelf(Transform parent, string name, MonoBehaviour target, string method, GameObject self)
	{
		UIButton button = SceneKit.Button(parent, name, target, method);
		// This relies on SceneKit.Button having added exactly one delegate whose first parameter
		// is the handler's GameObject argument, so it must run after the button is made. If the
		// object is a template, Unity's Instantiate remaps the reference, so each copy passes
		// itself.
		button.onClick[0].parameters[0].obj = self;
		return button;
	}

	/// <summary>Makes the view itself a button (a list item is clicked by its name); self: the handler gets the item.</summary>
	public static void RootButton(MonoBehaviour view, MonoBehaviour target, string method, bool self)
	{
		// NGUI takes clicks only on objects with a collider, so without the BoxCollider the view
		// could not be clicked.
		view.gameObject.AddComponent<BoxCollider>();
		UIButton button = view.gameObject.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, method));
		// Without self, the handler's parameter is left unset; with it, the view's own object is
		// passed, as in ButtonSelf.
		if (self)
			button.onClick[0].parameters[0].obj = view.gameObject;
	}

	/// <summary>
	/// The holder is created inactive, so the active templates under it stay hidden until the view
	/// code clones them elsewhere.
	/// </summary>
	public static Transform Templates(Transform parent)
	{
		return SceneKit.Child(parent, "Templates", false).transform;
	}

	// ---- the adventurer window ----

	[PrefabBuilder("05. Prefabs/02. Adventurer/AdventurerUI")]
	static GameObject AdventurerWindow()
	{
		AdventurerUI ui = new GameObject("AdventurerUI").AddComponent<AdventurerUI>();
		// Main, Combine and Shop become three inactive children of the one AdventurerUI root, and
		// their components are stored in its fields.
		ui._adventurerMain = Main(ui.transform);
		ui._adventurerCombine = Combine(ui.transform);
		ui._adventurerShop = Shop(ui.transform);
		return ui.gameObject;
	}

	static Popup_AdventurerMain Main(Transform parent)
	{
		Popup_AdventurerMain main = SceneKit.Child<Popup_AdventurerMain>(parent, "Popup_AdventurerMain", false);
		Transform t = main.transform;
		main._mainEquipAdventurer = Info(SceneKit.Child<UIAdventurerInfo>(t, "EquippedAdventurer", false));
		main._uiMyAdventurerCount = SceneKit.Label(t, "Count");
		main._uiNewCardRefreshTime = SceneKit.Label(t, "ShopTime");

		// Only the first tab's toggle is kept in a field; the collections tab is still a member of
		// the same toggle group.
		main._uiToggleFirstTab = Tab(t, "TabMyAdventurers", main, "SelectAdventurer", "My adventurers");
		Tab(t, "TabCollections", main, "SelectCollection", "Collections");

		Transform my = SceneKit.Child(t, "MyAdventurers").transform;
		main._uiGridMyAdventurer = List(my, "Panel", out main._panelMyAdventurer);
		UIAdventurerState item = State(SceneKit.Child<UIAdventurerState>(Templates(t), "MyAdventurer"));
		// The template item is its own click target, so each clone calls ShowAdventurerInfo on
		// itself.
		RootButton(item, item, "ShowAdventurerInfo", false);
		main._goMyAdventurer = item.gameObject;

		// Three explore slots, Explore1 to Explore3; _pos holds the slot's index, 0 to 2.
		main._exploreAdventurers = new UIExploreAdventurer[3];
		for (int i = 0; i < main._exploreAdventurers.Length; ++i)
		{
			UIExploreAdventurer slot = Explore(SceneKit.Child<UIExploreAdventurer>(t, "Explore" + (i + 1), false));
			slot._pos = i;
			main._exploreAdventurers[i] = slot;
		}

		UIAdventurerCollectionPanel collection = SceneKit.Child<UIAdventurerCollectionPanel>(t, "Collections", false);
		collection._uiGrid = List(collection.transform, "Panel", out collection._uiPanel);
		collection._goCollectionSlot = Collection(Templates(collection.transform));
		main._adventurerCollectionPanel = collection;
		// The collection panel's object and grid are also stored on the main popup, so both
		// components point at the same objects.
		main._goCollectionAdventurer = collection.gameObject;
		main._uiGridCollectionAdventurer = collection._uiGrid;

		SceneKit.Button(t, "OpenShop", main, "OpenAdventurerShop", "Shop");
		SceneKit.Button(t, "OpenCombine", main, "Combine", "Combine");
		SceneKit.Button(t, "CloseAdventurers", main, "OnClose", "Close");
		return main;
	}

	static UIToggle Tab(Transform parent, string name, MonoBehaviour target, string method, string caption)
	{
		UIButton button = SceneKit.Button(parent, name, target, method, caption);
		UIToggle toggle = button.gameObject.AddComponent<UIToggle>();
		// Both tabs share this group number, so selecting one tab clears the other.
		toggle.group = 21;
		return toggle;
	}

	/// <summary>A list item: the adventurer and its state marks (idle, exploring with the time, back, equipped).</summary>
	static UIAdventurerState State(UIAdventurerState item)
	{
		Adventurer(item);
		item._goStates = new GameObject[4];
		// The order of this array sets the _goStates indexes: 0 idle, 1 exploring, 2 back, 3
		// equipped; sprite names are "state_" plus the lower-case name.
		string[] states = { "Idle", "Exploring", "Back", "Equipped" };
		for (int i = 0; i < states.Length; ++i)
			item._goStates[i] = SceneKit.Sprite(item.transform, states[i], "state_" + states[i].ToLower(), false).gameObject;
		// The time label is a child of the Exploring mark (index 1), so it shows and hides with
		// that mark.
		item._uiExploreTime = SceneKit.Label(item._goStates[1].transform, "Time");
		return item;
	}

	static T Explore<T>(T slot) where T : UIExploreAdventurer
	{
		Adventurer(slot);
		slot._uiLabelRemainTime = SceneKit.Label(slot.transform, "RemainTime");
		slot._uiSpriteExploreComplete = SceneKit.Sprite(slot.transform, "Complete", "explore_complete", false);
		RootButton(slot, slot, "ShowAdventurerInfo", false);
		return slot;
	}

	static GameObject Collection(Transform parent)
	{
		UIAdventureCollection slot = SceneKit.Child<UIAdventureCollection>(parent, "Collection");
		Transform t = slot.transform;
		slot._collectionAdventurers = new UIAdventurerBase[3];
		for (int i = 0; i < slot._collectionAdventurers.Length; ++i)
			slot._collectionAdventurers[i] = Adventurer(SceneKit.Child<UIAdventurerBase>(t, "Member" + (i + 1)));
		slot._uiSpriteItemIcon = SceneKit.Sprite(t, "RewardIcon");
		slot._uilabelReceiveCount = SceneKit.Label(t, "RewardCount");
		slot._uiSpriteReceived = SceneKit.Sprite(t, "Received", "received");
		slot._goReceiveReward = SceneKit.Button(t, "GetReward", slot, "GetReceiveReward", "Get reward").gameObject;
		return slot.gameObject;
	}

	static Popup_AdventurerCombine Combine(Transform parent)
	{
		Popup_AdventurerCombine pop = SceneKit.Child<Popup_AdventurerCombine>(parent, "Popup_AdventurerCombine", false);
		Transform t = pop.transform;
		// Two targets, Main then Sub; each Remove button passes its own target's object, so
		// DiselectAdventurer can tell which side to clear.
		pop._combineTargetAdventurer = new UIAdventurerBase[2];
		string[] names = { "Main", "Sub" };
		for (int i = 0; i < names.Length; ++i)
		{
			UIAdventurerBase target = Adventurer(SceneKit.Child<UIAdventurerBase>(t, names[i], false));
			ButtonSelf(target.transform, "Remove", pop, "DiselectAdventurer", target.gameObject);
			pop._combineTargetAdventurer[i] = target;
		}
		pop._uiGridMyAdventurer = List(t, "Panel", out pop._panelMyAdventurer);
		UIAdventurerState item = State(SceneKit.Child<UIAdventurerState>(Templates(t), "MyAdventurer"));
		// Here the popup is the click target and self is true, so SelectAdventurer receives the
		// clicked clone's object.
		RootButton(item, pop, "SelectAdventurer", true);
		pop._goMyAdventurer = item.gameObject;
		pop._uiMyAdventurerCount = SceneKit.Label(t, "Count");
		pop._uiLabelCoin = SceneKit.Label(t, "Coin");
		pop._goCombineBtn = SceneKit.Button(t, "StartCombine", pop, "Combine", "Combine", false).gameObject;
		// The cost label is a child of the inactive combine button, so it appears only when the
		// button is shown.
		pop._uiLabelCombineCost = SceneKit.Label(pop._goCombineBtn.transform, "Cost");
		SceneKit.Button(t, "CloseCombine", pop, "OnClose", "Close");
		return pop;
	}

	static Popup_AdventurerShop Shop(Transform parent)
	{
		Popup_AdventurerShop pop = SceneKit.Child<Popup_AdventurerShop>(parent, "Popup_AdventurerShop", false);
		Transform t = pop.transform;
		pop._uiLabelDirtCoin = SceneKit.Label(t, "DirtCoin");
		pop._uiLabelDiaCoin = SceneKit.Label(t, "DiaCoin");
		SceneKit.Button(pop._uiLabelDirtCoin.transform, "BuyCoins", pop, "BuyDirtCoin", "+");
		SceneKit.Button(pop._uiLabelDiaCoin.transform, "BuyGems", pop, "BuyDiaCoin", "+");
		pop._uiNewCardRefreshTime = SceneKit.Label(t, "RefreshTime");
		SceneKit.Button(t, "NewCards", pop, "BuyNewCardRefresh", "New cards");
		pop._uiGridBuyAdventurer = SceneKit.Child<UIGrid>(t, "Cards");

		// The card template has two price groups, coins and gems, each with its own Buy button
		// that calls the card's Buy; both groups start inactive, as does the state child.
		UIBuyAdventurer card = Adventurer(SceneKit.Child<UIBuyAdventurer>(Templates(t), "Card"));
		card._goBuyCoinObject = SceneKit.Child(card.transform, "PriceCoins", false);
		SceneKit.Label(card._goBuyCoinObject.transform, "Price");
		SceneKit.Button(card._goBuyCoinObject.transform, "Buy", card, "Buy", "Buy");
		card._goBuyDiaObject = SceneKit.Child(card.transform, "PriceGems", false);
		SceneKit.Label(card._goBuyDiaObject.transform, "Price");
		SceneKit.Button(card._goBuyDiaObject.transform, "Buy", card, "Buy", "Buy");
		card._goBuyState = SceneKit.Child(card.transform, "State", false);
		SceneKit.Label(card._goBuyState.transform, "Text");
		SceneKit.Button(card.transform, "Show", card, "ShowAdventurerInfo", "Show");
		pop._goBuyAdventurer = card.gameObject;

		SceneKit.Button(t, "CloseShop", pop, "OnClose", "Close");
		return pop;
	}

	// ---- the adventurer popup and the directions ----

	/// <summary>One adventurer: its skills, and by its state Explore (with the coin cost), Finish now (with
	/// the gem cost), Get reward, and Equip; the equipped one shows Equipped.</summary>
	[PrefabBuilder("05. Prefabs/02. Adventurer/Mini_Pop_Slt_Adventure")]
	static GameObject SelectPopup()
	{
		UIAdventurerSelect pop = Info(new GameObject("Mini_Pop_Slt_Adventure").AddComponent<UIAdventurerSelect>());
		pop._isPopup = true;
		Transform t = pop.transform;
		pop._goEquiped = SceneKit.Sprite(t, "Equipped", "equipped", false).gameObject;
		pop._uiGridButton = SceneKit.Child<UIGrid>(t, "Buttons");
		Transform b = pop._uiGridButton.transform;
		// The order of this array matters: the cost labels below are taken from index 0 (Explore)
		// and index 1 (Finish now). All four buttons start inactive.
		pop._goButtonCommands = new GameObject[]
		{
			SceneKit.Button(b, "Explore", pop, "GoExplore", "Explore", false).gameObject,
			SceneKit.Button(b, "FinishNow", pop, "SetExploreComplete", "Finish now", false).gameObject,
			SceneKit.Button(b, "GetReward", pop, "SetReward", "Get reward", false).gameObject,
			SceneKit.Button(b, "Equip", pop, "Equip", "Equip", false).gameObject,
		};
		pop._uiLabelGoExploreCost = SceneKit.Label(pop._goButtonCommands[0].transform, "Cost");
		pop._uiLabelInstanceCost = SceneKit.Label(pop._goButtonCommands[1].transform, "Cost");
		SceneKit.Button(t, "CloseAdventurer", pop, "OnClose", "Close");
		return pop.gameObject;
	}

	[PrefabBuilder("05. Prefabs/02. Adventurer/01. Combine direction")]
	static GameObject CombineDirection()
	{
		UIADventurerCombineDirection pop = new GameObject("01. Combine direction").AddComponent<UIADventurerCombineDirection>();
		pop._mainAdventurer = Adventurer(SceneKit.Child<UIAdventurerBase>(pop.transform, "Main"));
		pop._subAdventurer = Adventurer(SceneKit.Child<UIAdventurerBase>(pop.transform, "Sub"));
		SceneKit.Button(pop.transform, "Next", pop, "Next", "Next");
		return pop.gameObject;
	}

	[PrefabBuilder("05. Prefabs/02. Adventurer/02. Get Adventure direction")]
	static GameObject GetDirection()
	{
		GameObject go = new GameObject("02. Get Adventure direction");
		UIAdventurerGet pop = go.AddComponent<UIAdventurerGet>();
		// The info component shares the root object with UIAdventurerGet, so its picture, name,
		// stars and skills are direct children of the root.
		pop._adventurerInfo = Info(go.AddComponent<UIAdventurerInfo>());
		SceneKit.Label(go.transform, "Title", "New adventurer!");
		SceneKit.Button(go.transform, "OK", pop, "OnClose", "OK");
		return go;
	}

	[PrefabBuilder("05. Prefabs/02. Adventurer/03. Get Collection Item direction")]
	static GameObject RewardDirection()
	{
		UIAdventurerExploreReward pop = new GameObject("03. Get Collection Item direction").AddComponent<UIAdventurerExploreReward>();
		pop._uiGrid = SceneKit.Child<UIGrid>(pop.transform, "Rewards");
		// The reward template's icon and count are not stored in fields; only the template object
		// is assigned to _goRewardResult.
		GameObject item = SceneKit.Child(Templates(pop.transform), "Reward");
		SceneKit.Sprite(item.transform, "01. Item icon");
		SceneKit.Label(item.transform, "Count");
		pop._goRewardResult = item;
		SceneKit.Button(pop.transform, "OK", pop, "OnClose", "OK");
		return pop.gameObject;
	}

	[PrefabBuilder("05. Prefabs/02. Adventurer/04. Time Warp direction")]
	static GameObject TimeWarp()
	{
		// The whole popup, a title with "Time warp!" and an OK button, comes from SceneKit's
		// shared title-and-OK builder.
		return SceneKit.TitleOkPopup<UITimeWarp>("04. Time Warp direction", "Time warp!");
	}

	/// <summary>An exploring adventurer on the map (MapSectorManager.SetFieldAdventurer): its time or the
	/// back mark, and what it says now and then.</summary>
	[PrefabBuilder("05. Prefabs/02. Adventurer/FieldAdventurer")]
	static GameObject FieldAdventurer()
	{
		// Explore gives the field adventurer the picture, remaining time, complete mark and a
		// click on itself; the speech object starts inactive.
		UIFieldAdventurer field = Explore(new GameObject("FieldAdventurer").AddComponent<UIFieldAdventurer>());
		field._goMent = SceneKit.Child(field.transform, "Ment", false);
		SceneKit.Label(field._goMent.transform, "Text");
		return field.gameObject;
	}
}

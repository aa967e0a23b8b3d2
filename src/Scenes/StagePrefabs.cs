/*
 * Builds in code each prefab that stage play loads by path: the base block, one Ani view per block
 * index, one object per block component and bomb, timed effects, and the in-game popups and
 * productions. Each builder is a parameterless static method whose PrefabBuilder attribute carries
 * the path it is stored under, so that path string is the only link to whatever loads it. The
 * builders share only the two clip-name tables. Helpers hold the repeated shapes: Ani gives every
 * view the same clip set, AddClip makes one clip with an optional event at its end, Component and
 * Bomb add a single component, and Effect sets a BaseEffect's life time.
 */
using UnityEngine;

/// <summary>
/// The prefabs stage play loads by path (BlockInfo's BaseBlock and Components, Effect's paths, the productions
/// and the in-game popups loaded at run time). Blocks: the base "Block" (Block, BlockMove, the component group,
/// the effect parent) and one prefab per component; "Ani N" shows block N as a sprite named "block_N" and plays
/// the clips the code asks for (each non-looping clip ends with the EndAnimation event, which runs the
/// callback given to SetAni). Effects end after a short life time (BaseEffect), which calls their callback.
/// </summary>
public static class StagePrefabs
{
	/// <summary>
	/// Folder prefixes of the block, component and effect prefabs; the attribute paths below write
	/// the same folders out in full rather than through these constants.
	/// </summary>
	public const string BlockPath = "05. Prefabs/03. Block/";
	public const string ComponentPath = "05. Prefabs/04. Component/";
	public const string EffectPath = "05. Prefabs/09. Effect/";

	/// <summary>
	/// 24 names; each becomes a 0.2-second clip that plays once and fires EndAnimation at 0.2 s, so
	/// a one-shot reports its end 0.2 s after it starts.
	/// </summary>
	static readonly string[] OneShotClips = { "click", "match", "destroy", "damage", "movearrive2", "bonus_turn", "fire", "explode_dynamite", "appeargen", "move", "move1", "move2", "rotate", "ani_diamond_get", "ani_molevictory_start", "ani_molevictory_end", "pre_explode", "explode", "death", "hit", "get", "start", "end", "first" };
	/// <summary>
	/// Nine looping clip names, one second each and with no event, so they call nothing when they
	/// repeat.
	/// </summary>
	static readonly string[] LoopClips = { "idle", "idle2", "idle3", "idle_a", "idle_b", "idle_c", "in", "out", "shake" };

	[PrefabBuilder("05. Prefabs/03. Block/Block")]
	static GameObject Block()
	{
		// The root carries Block and a BlockMove; the component group child gets a BlockMove of
		// its own, separate from the root's.
		GameObject go = new GameObject("Block");
		Block block = go.AddComponent<Block>();
		go.AddComponent<BlockMove>();
		SceneKit.Child<BlockComponentGroup>(go.transform, "BlockComponentGroup").gameObject.AddComponent<BlockMove>();
		// The "Effect" child's transform is kept in Block._effectTransform, the parent the summary
		// names for block effects.
		block._effectTransform = SceneKit.Child(go.transform, "Effect").transform;
		return go;
	}

	static GameObject Ani(int index)
	{
		// Every view is named "Ani" whatever its index; the index shows only in the sprite name.
		GameObject go = new GameObject("Ani");
		Animation ani = go.AddComponent<Animation>();
		// Adds 33 clips in all: the 24 one-shots with their end event, then the 9 loops without
		// one.
		foreach (string clip in OneShotClips)
			AddClip(ani, clip, 0.2f, "EndAnimation", false);
		foreach (string clip in LoopClips)
			AddClip(ani, clip, 1f, null, true);
		// BlockAni gets the Animation built above, and NGUIWidgetDepth gets the sprite; for index
		// 1001 the sprite is "block_1001".
		BlockAni blockAni = go.AddComponent<BlockAni>();
		blockAni._ani = ani;
		NGUIWidgetDepth depth = go.AddComponent<NGUIWidgetDepth>();
		depth._widget = SceneKit.Sprite(go.transform, "Sprite", "block_" + index);
		return go;
	}

	/// <summary>The Ani prefab of block N, for other prefab files (StageMonsterPrefabs).</summary>
	public static GameObject AniOf(int index) { return Ani(index); }

	/// <summary>
	/// Builds one clip of the given length and adds it to ani under its own name. Looping clips use
	/// WrapMode.Loop, the rest WrapMode.Once; a non-null eventName adds one event at time = length,
	/// the clip's last moment. Example: AddClip(ani, "hit", 0.2f, "EndAnimation", false) gives a
	/// play-once 0.2 s clip that calls EndAnimation at 0.2 s; with eventName null no event is
	/// added.
	/// </summary>
	public static void AddClip(Animation ani, string name, float length, string eventName, bool loop)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		clip.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
		if (null != eventName)
		{
			AnimationEvent e = new AnimationEvent();
			e.functionName = eventName;
			e.time = length;
			clip.AddEvent(e);
		}
		ani.AddClip(clip, name);
	}

	/// <summary>
	/// One object holding a single component T, named as given; StageMonsterPrefabs has the same
	/// helper of its own.
	/// </summary>
	static GameObject Component<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<T>();
		return go;
	}

	/// <summary>
	/// One Ani prefab per block index; the path number, the argument and the block_N sprite name
	/// all carry the same N, so a new block index needs a line of its own here.
	/// </summary>
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1")] static GameObject Ani1() { return Ani(1); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2")] static GameObject Ani2() { return Ani(2); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 3")] static GameObject Ani3() { return Ani(3); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 4")] static GameObject Ani4() { return Ani(4); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 5")] static GameObject Ani5() { return Ani(5); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 6")] static GameObject Ani6() { return Ani(6); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 7")] static GameObject Ani7() { return Ani(7); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1001")] static GameObject Ani1001() { return Ani(1001); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1004")] static GameObject Ani1004() { return Ani(1004); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2001")] static GameObject Ani2001() { return Ani(2001); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2002")] static GameObject Ani2002() { return Ani(2002); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2003")] static GameObject Ani2003() { return Ani(2003); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2004")] static GameObject Ani2004() { return Ani(2004); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2005")] static GameObject Ani2005() { return Ani(2005); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2008")] static GameObject Ani2008() { return Ani(2008); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2009")] static GameObject Ani2009() { return Ani(2009); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 4001")] static GameObject Ani4001() { return Ani(4001); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 3001")] static GameObject Ani3001() { return Ani(3001); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 10001")] static GameObject Ani10001() { return Ani(10001); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 10003")] static GameObject Ani10003() { return Ani(10003); }

	[PrefabBuilder("05. Prefabs/04. Component/Click")]
	static GameObject Click()
	{
		// The 95 x 95 collider matches one board cell, the 95 of StageTestScene.Cell.
		GameObject go = Component<BlockClick>("Click");
		go.AddComponent<BoxCollider>().size = new Vector3(95f, 95f, 1f);
		return go;
	}

	[PrefabBuilder("05. Prefabs/04. Component/Damage")] static GameObject Damage() { return Component<BlockDamage>("Damage"); }
	[PrefabBuilder("05. Prefabs/04. Component/Obstacle")] static GameObject Obstacle() { return Component<BlockComponent_NormalObstacleBlock>("Obstacle"); }
	/// <summary>Dynamite on a block (e.g. "3[1010]"): it counts the turns down and blows the stage at zero.</summary>
	[PrefabBuilder("05. Prefabs/04. Component/Dynamite")]
	static GameObject Dynamite()
	{
		GameObject go = Component<BlockComponent_Dynamite>("Dynamite");
		BlockComponent_Dynamite dynamite = go.GetComponent<BlockComponent_Dynamite>();
		// Min and max are both 3; "Count" is the label it gets for the number.
		dynamite._countMin = dynamite._countMax = 3;
		dynamite._uiCount = SceneKit.Label(go.transform, "Count");
		return go;
	}

	/// <summary>The packman eats a block beside it each turn and leaves gravel where it was.</summary>
	[PrefabBuilder("05. Prefabs/04. Component/Packman")]
	static GameObject Packman()
	{
		GameObject go = Component<BlockComponent_MonsterPackman>("Packman");
		// The block it leaves is named by index as a string; "7" is the index of the Ani 7 view
		// built above.
		go.GetComponent<BlockComponent_MonsterPackman>()._createBlocks = new string[] { "7" };
		return go;
	}
	[PrefabBuilder("05. Prefabs/04. Component/Cover")] static GameObject Cover() { return Component<BlockComponent_CoverObstacleBlock>("Cover"); }
	/// <summary>
	/// Each bomb carries the index of its Ani view: Bomb_Horizon 2001 up to Bomb_Function 2009,
	/// with no 2006 or 2007.
	/// </summary>
	[PrefabBuilder("05. Prefabs/04. Component/Bomb_Horizon")] static GameObject BombH() { return Bomb<Bomb_Horizon>(2001); }
	[PrefabBuilder("05. Prefabs/04. Component/Bomb_Vertical")] static GameObject BombV() { return Bomb<Bomb_Vertical>(2002); }
	[PrefabBuilder("05. Prefabs/04. Component/Bomb_Cross")] static GameObject BombC() { return Bomb<Bomb_Cross>(2003); }
	[PrefabBuilder("05. Prefabs/04. Component/Bomb_Wide")] static GameObject BombW() { return Bomb<Bomb_Wide>(2004); }
	[PrefabBuilder("05. Prefabs/04. Component/Bomb_Rainbow")] static GameObject BombR() { return Bomb<Bomb_Rainbow>(2005); }
	[PrefabBuilder("05. Prefabs/04. Component/Bomb_Wagon")] static GameObject BombWagon() { return Bomb<Bomb_Wagon>(2008); }
	[PrefabBuilder("05. Prefabs/04. Component/Bomb_Function")] static GameObject BombF() { return Bomb<Bomb_Function>(2009); }
	[PrefabBuilder("05. Prefabs/04. Component/Missile")] static GameObject Missile() { return Component<Missile>("Missile"); }

	/// <summary>
	/// Names the object after the bomb type and sets the Bomb_Base index; e.g.
	/// Bomb&lt;Bomb_Cross&gt;(2003) gives "Bomb_Cross" with _index 2003.
	/// </summary>
	static GameObject Bomb<T>(int index) where T : Bomb_Base
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.AddComponent<T>()._index = index;
		return go;
	}

	// ---- effects ----

	static GameObject Effect(string name, float life)
	{
		// An effect is a named object with a BaseEffect whose _lifeTime is life; the builders
		// below pass -1 for Tail01 and SelectBlock, which their summaries say end on arrival or
		// when the item takes them away.
		GameObject go = new GameObject(name);
		go.AddComponent<BaseEffect>()._lifeTime = life;
		return go;
	}

	/// <summary>
	/// The 0.3-second creation and power-up effects.
	/// </summary>
	[PrefabBuilder("05. Prefabs/09. Effect/createboomb")] static GameObject CreateBoomb() { return Effect("createboomb", 0.3f); }
	[PrefabBuilder("05. Prefabs/09. Effect/createwide")] static GameObject CreateWide() { return Effect("createwide", 0.3f); }
	[PrefabBuilder("05. Prefabs/09. Effect/createrainbow")] static GameObject CreateRainbow() { return Effect("createrainbow", 0.3f); }
	[PrefabBuilder("05. Prefabs/09. Effect/block_powerup")] static GameObject PowerUp() { return Effect("block_powerup", 0.3f); }
	/// <summary>A trail that flies (BlockMove.BezierMove) and is gone on arrival; it holds no event lock.</summary>
	[PrefabBuilder("05. Prefabs/09. Effect/Tail01")]
	static GameObject Tail01()
	{
		GameObject go = Effect("Tail01", -1f);
		go.GetComponent<BaseEffect>()._isEventObject = false;
		go.AddComponent<BlockMove>();
		return go;
	}
	[PrefabBuilder("05. Prefabs/09. Effect/trail1")] static GameObject Trail1() { return Effect("trail1", 0.3f); }
	/// <summary>The mark on a picked block: it stays until the item takes it away and holds no event lock.</summary>
	[PrefabBuilder("05. Prefabs/09. Effect/SelectBlock")]
	static GameObject SelectBlock()
	{
		GameObject go = Effect("SelectBlock", -1f);
		go.GetComponent<BaseEffect>()._isEventObject = false;
		return go;
	}
	[PrefabBuilder("05. Prefabs/09. Effect/fx_flowerboomb")] static GameObject FlowerBoomb() { return Effect("fx_flowerboomb", 0.3f); }
	/// <summary>
	/// The line and wide bomb effects live 0.2 s, shorter than the creation effects' 0.3 s.
	/// </summary>
	[PrefabBuilder("05. Prefabs/09. Effect/bomb_line")] static GameObject BombLine() { return Effect("bomb_line", 0.2f); }
	[PrefabBuilder("05. Prefabs/09. Effect/bomb_wide")] static GameObject BombWide() { return Effect("bomb_wide", 0.2f); }

	[PrefabBuilder("05. Prefabs/09. Effect/lightningbolt")]
	static GameObject LightningBolt()
	{
		GameObject go = new GameObject("lightningbolt");
		DigitalRuby.LightningBolt.LightningBoltScript bolt = go.AddComponent<DigitalRuby.LightningBolt.LightningBoltScript>();
		// Start and End are the bolt's two end objects; EffectLightningBolt is added after the
		// bolt script has them.
		bolt.StartObject = SceneKit.Child(go.transform, "Start");
		bolt.EndObject = SceneKit.Child(go.transform, "End");
		go.AddComponent<EffectLightningBolt>();
		return go;
	}

	// ---- in-game popups loaded by path ----

	[PrefabBuilder("05. Prefabs/15. UI/99. Tutorial Pop Up")]
	static GameObject TutorialPopup()
	{
		GameObject go = new GameObject("Tutorial Pop Up");
		Popup_Tutorial popup = go.AddComponent<Popup_Tutorial>();
		// Two pages, given _index 1 and 2, each its own child "Page 1" or "Page 2" holding one
		// label with its text.
		string[] pages = { "Drag a block onto its neighbour to line up three of a kind.", "Line up four for a rocket, five for a rainbow, an L for a wide bomb, a square for a wagon." };
		popup._tutorialIndexes = new Popup_Tutorial.TutorialIndex[pages.Length];
		for (int i = 0; i < pages.Length; ++i)
		{
			popup._tutorialIndexes[i] = new Popup_Tutorial.TutorialIndex();
			popup._tutorialIndexes[i]._index = i + 1;
			popup._tutorialIndexes[i]._go = SceneKit.Child(go.transform, "Page " + (i + 1), false);
			SceneKit.Label(popup._tutorialIndexes[i]._go.transform, "Label", pages[i]);
		}
		SceneKit.Button(go.transform, "OK", popup, "OnClose", "OK");
		return go;
	}

	[PrefabBuilder("05. Prefabs/08. Ingame/06. Buy Start Item")]
	static GameObject BuyItem()
	{
		GameObject go = new GameObject("Buy Start Item");
		Popup_BuyItem popup = go.AddComponent<Popup_BuyItem>();
		Transform t = go.transform;
		popup._uiItemName = SceneKit.Label(t, "Name");
		popup._uiItemSprites = new UISprite[] { SceneKit.Sprite(t, "Item"), SceneKit.Sprite(t, "Item 5") };
		popup._uiGetCoinSprite = SceneKit.Sprite(t, "Have");
		popup._uiGetCoinCount = SceneKit.Label(popup._uiGetCoinSprite.transform, "Count");
		// Both buttons call Buy; Count then gives each its own argument, 1 or 5, so the one method
		// tells the two apart.
		UIButton one = SceneKit.Button(t, "Buy 1", popup, "Buy");
		Count(one, 1);
		popup._uiPriceSprite = SceneKit.Sprite(one.transform, "Coin");
		popup._uiPrice = SceneKit.Label(one.transform, "Price");
		UIButton five = SceneKit.Button(t, "Buy 5", popup, "Buy");
		Count(five, 5);
		popup._uiPrice5EASprite = SceneKit.Sprite(five.transform, "Coin");
		popup._uiPrice5EA = SceneKit.Label(five.transform, "Price");
		SceneKit.Button(t, "Close", popup, "OnClose", "Close");
		return go;
	}

	/// <summary>The button's Buy(count) takes its count from the button's UIData, as the inspector links it.</summary>
	static void Count(UIButton button, int count)
	{
		UIData data = button.gameObject.AddComponent<UIData>();
		data._num_data = count;
		// Replaces the first parameter of the first click delegate with a reference to
		// data._num_data; that delegate must already exist, so Count runs only after a button made
		// with a method, as Buy 1 and Buy 5 are.
		button.onClick[0].parameters[0] = new EventDelegate.Parameter(data, "_num_data");
	}

	[PrefabBuilder("05. Prefabs/07. Object/Production/TimeDelay")]
	static GameObject TimeDelay()
	{
		GameObject go = new GameObject("TimeDelay");
		go.AddComponent<TimeDelay>();
		return go;
	}

	/// <summary>A message that shows for a moment over the board.</summary>
	[PrefabBuilder("05. Prefabs/07. Object/Production/Production_ShowMessage")]
	static GameObject ShowMessage()
	{
		// Lives 1.5 s and holds no event lock; its single label carries the text.
		GameObject go = Effect("Production_ShowMessage", 1.5f);
		go.GetComponent<BaseEffect>()._isEventObject = false;
		SceneKit.Label(go.transform, "Message");
		return go;
	}

	/// <summary>The "no moves left, shuffling" message: its TimeDelay hands it to the DestroyManager.</summary>
	[PrefabBuilder("05. Prefabs/07. Object/Production/Production_BlockRelocation")]
	static GameObject BlockRelocation()
	{
		GameObject go = new GameObject("Production_BlockRelocation");
		// Its TimeDelay lasts 1.5 s, as long as the plain message lives, and its label is
		// localized by SlLocalize instead of taking text here.
		go.AddComponent<TimeDelay>()._duration = 1.5f;
		SceneKit.Label(go.transform, "Message").gameObject.AddComponent<SlLocalize>();
		return go;
	}

	/// <summary>The flower a wagon leaves on each picked block (three clips to pick from).</summary>
	[PrefabBuilder("05. Prefabs/07. Object/Production/Production_Wagon_Flower")]
	static GameObject WagonFlower()
	{
		GameObject go = new GameObject("Production_Wagon_Flower");
		Animation ani = go.AddComponent<Animation>();
		// Three 0.3 s clips, wagon_flower1 to wagon_flower3, with no end event.
		for (int i = 1; i <= 3; ++i)
			AddClip(ani, "wagon_flower" + i, 0.3f, null, false);
		go.AddComponent<Production_Wagon_Flower>()._ani = ani;
		return go;
	}

	/// <summary>A segment of the wagon's path between two picks.</summary>
	[PrefabBuilder("05. Prefabs/07. Object/100. Etc/PickUpLine")]
	static GameObject PickUpLine()
	{
		GameObject go = new GameObject("PickUpLine");
		// Only a "pickup_line" sprite under the root; the object has no script of its own.
		SceneKit.Sprite(go.transform, "Line", "pickup_line");
		return go;
	}

	/// <summary>The cells the wagon's bomb will take.</summary>
	[PrefabBuilder("05. Prefabs/07. Object/100. Etc/IncludeBlockRange")]
	static GameObject IncludeBlockRange()
	{
		GameObject go = new GameObject("IncludeBlockRange");
		// Only an "include_range" sprite, like PickUpLine.
		SceneKit.Sprite(go.transform, "Range", "include_range");
		return go;
	}
}

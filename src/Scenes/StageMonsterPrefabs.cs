using UnityEngine;

/// <summary>
/// Prefabs of the monsters (BlockInfo 3002-3005), obstacles (1002-1009, 1011, 1041/1042, 2011, 2013), the item
/// maker (2017), the slot link's passage, the adventurer buff direction, and the mole's defence-fail production of
/// the "StageTest" scene. Blank art: each "Ani N" shows a sprite "block_N" (StagePrefabs.Ani); the mole's Ani
/// holds the child it hides while stunned (BlockAni._goComponents[0]).
/// 3002 stand (monster hunt by block: the hunt counter's hits play its hit and death), 3003 jumper
/// (jumps onto a random ore each turn), 3004 mole (walks by path finding toward the last row; escaping
/// fails the stage), 3005 robe boss (walks above the top row; missiles of line bombs hit it).
/// </summary>
public static class StageMonsterPrefabs
{
	[PrefabBuilder("05. Prefabs/04. Component/Ani 3002")] static GameObject Ani3002() { return StagePrefabs.AniOf(3002); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 3003")] static GameObject Ani3003() { return StagePrefabs.AniOf(3003); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 3005")] static GameObject Ani3005() { return StagePrefabs.AniOf(3005); }

	[PrefabBuilder("05. Prefabs/04. Component/Ani 3004")]
	static GameObject Ani3004()
	{
		GameObject go = StagePrefabs.AniOf(3004);
		go.GetComponent<BlockAni>()._goComponents = new GameObject[] { SceneKit.Sprite(go.transform, "Awake", "mole_eyes").gameObject };
		return go;
	}

	static GameObject Component<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<T>();
		return go;
	}

	[PrefabBuilder("05. Prefabs/04. Component/Stand")] static GameObject Stand() { return Component<BlockComponent_MonsterStand>("Stand"); }
	[PrefabBuilder("05. Prefabs/04. Component/Mole")] static GameObject Mole() { return Component<BlockComponent_MonsterMole>("Mole"); }
	[PrefabBuilder("05. Prefabs/04. Component/Robe")] static GameObject Robe() { return Component<BlockComponent_MonsterRobe>("Robe"); }

	/// <summary>The jumper and its jump function (targets: the ores 1-6).</summary>
	[PrefabBuilder("05. Prefabs/04. Component/Jumper")]
	static GameObject Jumper()
	{
		GameObject go = Component<BlockComponent_MonsterJumper>("Jumper");
		SceneKit.Child<BlockComponent_Jump>(go.transform, "Jump")._jumpTargets = new int[] { 1, 2, 3, 4, 5, 6 };
		return go;
	}

	// ---- obstacles: 1002 advance rock (three hits), 1003 prison (over a block), 1005 lava, 1006 volcano,
	// 1007 turn add, 1008 random box ----
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1002")] static GameObject Ani1002() { return StagePrefabs.AniOf(1002); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1003")] static GameObject Ani1003() { return StagePrefabs.AniOf(1003); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1005")] static GameObject Ani1005() { return StagePrefabs.AniOf(1005); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1006")] static GameObject Ani1006() { return StagePrefabs.AniOf(1006); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1007")] static GameObject Ani1007() { return StagePrefabs.AniOf(1007); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1008")] static GameObject Ani1008() { return StagePrefabs.AniOf(1008); }

	[PrefabBuilder("05. Prefabs/04. Component/Advance")] static GameObject Advance() { return Component<BlockComponent_AdvanceObstacleBlock>("Advance"); }
	[PrefabBuilder("05. Prefabs/04. Component/Prison")] static GameObject Prison() { return Component<BlockComponent_PrisonObstacle>("Prison"); }
	[PrefabBuilder("05. Prefabs/04. Component/Lava")] static GameObject Lava() { return Component<BlockComponent_LavaBlock>("Lava"); }

	/// <summary>Every second turn without lava on the board it sets lava (1005) on a block beside it.</summary>
	[PrefabBuilder("05. Prefabs/04. Component/Volcano")]
	static GameObject Volcano()
	{
		GameObject go = Component<BlockComponent_Volcano>("Volcano");
		go.GetComponent<BlockComponent_Volcano>()._createTurn = 2;
		return go;
	}

	/// <summary>Three more turns when it breaks; the label shows how many.</summary>
	[PrefabBuilder("05. Prefabs/04. Component/TurnAdd")]
	static GameObject TurnAdd()
	{
		GameObject go = Component<BlockComponent_TurnAdd>("TurnAdd");
		go.GetComponent<BlockComponent_TurnAdd>()._uiTurn = SceneKit.Label(go.transform, "Turn");
		return go;
	}

	/// <summary>Broken, it leaves an ore with a rocket (1 with 2001, or 2 with 2002).</summary>
	[PrefabBuilder("05. Prefabs/04. Component/RandomBox")]
	static GameObject RandomBox()
	{
		GameObject go = Component<BlockComponent_RandomBox>("RandomBox");
		RandomCreateInfo a = new RandomCreateInfo();
		a._baseIndex = 1;
		a._extendIndex = 2001;
		RandomCreateInfo b = new RandomCreateInfo();
		b._baseIndex = 2;
		b._extendIndex = 2002;
		go.GetComponent<BlockComponent_RandomBox>()._randomCreateInfos = new RandomCreateInfo[] { a, b };
		return go;
	}

	/// <summary>2013 exit (pad layer): a block still wanted by a mission that reaches it is taken and counted.</summary>
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2013")] static GameObject Ani2013() { return StagePrefabs.AniOf(2013); }
	[PrefabBuilder("05. Prefabs/04. Component/SlotEvent")]
	static GameObject SlotEvent()
	{
		GameObject go = Component<BlockComponent_SlotEvent>("SlotEvent");
		go.GetComponent<BlockComponent_SlotEvent>()._nextStepName = "BLOCK_MOVEFIND_BLOCK";
		return go;
	}

	/// <summary>1011 transition (cover layer): holds the block under it and changes it each turn through its
	/// cell's BlockData list.</summary>
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1011")] static GameObject Ani1011() { return StagePrefabs.AniOf(1011); }
	[PrefabBuilder("05. Prefabs/04. Component/Transition")] static GameObject Transition() { return Component<BlockComponent_TransitionObstacle>("Transition"); }

	/// <summary>1041 / 1042 rotary (a 2x2 action object anchored at its top-left cell): each turn it turns the four
	/// blocks under it a quarter, right (1041) or left (1042).</summary>
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1041")] static GameObject Ani1041() { return StagePrefabs.AniOf(1041); }
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1042")] static GameObject Ani1042() { return StagePrefabs.AniOf(1042); }
	[PrefabBuilder("05. Prefabs/04. Component/Rotary Right")] static GameObject RotaryRight() { return Rotary(BlockComponent_RotaryObstacle.eRotateDir.Right); }
	[PrefabBuilder("05. Prefabs/04. Component/Rotary Left")] static GameObject RotaryLeft() { return Rotary(BlockComponent_RotaryObstacle.eRotateDir.Left); }

	static GameObject Rotary(BlockComponent_RotaryObstacle.eRotateDir dir)
	{
		GameObject go = Component<BlockComponent_RotaryObstacle>("Rotary");
		go.GetComponent<BlockComponent_RotaryObstacle>()._rotate = dir;
		return go;
	}

	/// <summary>1009 random create: it cannot be broken; each hit throws two covers (1004) onto random blocks.</summary>
	[PrefabBuilder("05. Prefabs/04. Component/Ani 1009")] static GameObject Ani1009() { return StagePrefabs.AniOf(1009); }
	[PrefabBuilder("05. Prefabs/04. Component/RandomCreate")]
	static GameObject RandomCreate()
	{
		GameObject go = Component<BlockComponent_RandomCreate>("RandomCreate");
		RandomCreateInfo cover = new RandomCreateInfo();
		cover._baseIndex = 1004;
		cover._count = 2;
		go.GetComponent<BlockComponent_RandomCreate>()._randomCreateInfos = new RandomCreateInfo[] { cover };
		return go;
	}

	/// <summary>2011 block creater (pad layer): each turn it makes a diamond (6) on its cell while the mission still
	/// wants diamonds, one a turn.</summary>
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2011")] static GameObject Ani2011() { return StagePrefabs.AniOf(2011); }
	[PrefabBuilder("05. Prefabs/04. Component/BlockCreater")]
	static GameObject BlockCreater()
	{
		GameObject go = Component<BlockComponent_BlockCreater>("BlockCreater");
		BlockComponent_BlockCreater creater = go.GetComponent<BlockComponent_BlockCreater>();
		creater._baseIndexes = new int[] { 6 };
		creater._extendIndexes = new int[] { 0 };
		creater._nextStepName = "BLOCK_MOVEFIND_BLOCK";
		return go;
	}

	/// <summary>2017 item maker (item-make mission): its own counter is the integrated one; every mission block
	/// that flies to it is a hit (the item's picture fills), MaxHP hits make the item.</summary>
	[PrefabBuilder("05. Prefabs/04. Component/Ani 2017")] static GameObject Ani2017() { return StagePrefabs.AniOf(2017); }
	[PrefabBuilder("05. Prefabs/04. Component/ItemMake")]
	static GameObject ItemMake()
	{
		GameObject go = Component<BlockComponent_MissionItemMake>("ItemMake");
		UIShowItemMake show = SceneKit.Child<UIShowItemMake>(go.transform, "Item");
		show._uiBackLine = SceneKit.Sprite(show.transform, "Line");
		show._uiBackItem = SceneKit.Sprite(show.transform, "Back");
		show._uiFrontItem = SceneKit.Sprite(show.transform, "Front");
		MissionCounter counter = show.gameObject.AddComponent<MissionCounter>();
		counter._intergration = MissionCounter.eMissionIntergration.INTERGRATION;
		counter._isSliderAnimation = false;
		counter._format = "{0}";
		counter._uiLabelMissionCounters = new UILabel[] { SceneKit.Label(show.transform, "Left") };
		return go;
	}

	/// <summary>A block passing through a slot link: it sinks into the IN end and rises out of the OUT end.</summary>
	[PrefabBuilder("05. Prefabs/07. Object/100. Etc/DirectSlotLink")]
	static GameObject DirectSlotLink()
	{
		GameObject go = new GameObject("DirectSlotLink");
		go.AddComponent<UIPanel>();
		go.AddComponent<DirectSlotLink>()._timeSpeed = 0.25f;
		return go;
	}

	/// <summary>An adventurer's buff in play (AdventurerSkill's Prefab): the adventurer's icon and the skill's
	/// name rise over the board for a second (BuffManager stacks them).</summary>
	[PrefabBuilder("05. Prefabs/08. Ingame/Buff Direction")]
	static GameObject BuffDirection()
	{
		GameObject go = new GameObject("Buff Direction");
		BuffDirection direction = go.AddComponent<BuffDirection>();
		direction._uiSpriteAdventurer = SceneKit.Sprite(go.transform, "Adventurer");
		direction._uiLabelEffect = SceneKit.Label(go.transform, "Effect");
		go.AddComponent<BlockMove>();
		return go;
	}

	/// <summary>The scene's mole production (escape: get, start, end; the end releases the stage).</summary>
	public static void AddToScene(Transform w)
	{
		Production_MoleDefenceFail fail = SceneKit.Child<Production_MoleDefenceFail>(w, "Production_MoleDefenceFail");
		Animation ani = fail.gameObject.AddComponent<Animation>();
		fail._ani = ani;
		string[] clips = { "Ani_Diamond_Get", "Ani_MoleVictory_Start", "Ani_MoleVictory_End" };
		string[] ends = { "get", "start", "end" };
		for (int i = 0; i < clips.Length; ++i)
		{
			StagePrefabs.AddClip(ani, clips[i], 0.3f, "EndEvent", false);
			ani.GetClip(clips[i]).events[0].stringParameter = ends[i];
		}
	}
}

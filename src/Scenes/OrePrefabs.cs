using UnityEngine;

/// <summary>
/// The ore prefabs (05. Prefabs/13. OreStudy/...): the ore window with its research tab (six ore cubes, the
/// scientists, hire), its combine tab (the ore inventory, main + sub, the result, buy a slot) and the ore
/// popup (research, finish now, result); the hired-scientist and research-complete popups.
/// </summary>
public static class OrePrefabs
{
	[PrefabBuilder("05. Prefabs/13. OreStudy/OreStudy")]
	static GameObject OreWindow()
	{
		Window_Ore win = new GameObject("OreStudy").AddComponent<Window_Ore>();
		// The prefab is saved inactive, so it stays hidden until opened.
		win.gameObject.SetActive(false);
		Transform t = win.transform;
		SceneKit.Button(t, "TabResearch", win, "ShowResearch", "Research");
		SceneKit.Button(t, "TabCombine", win, "ShowCombine", "Combine");
		SceneKit.Button(t, "CloseOres", win, "OnClose", "Close");
		win._tabOreResearch = Research(t);
		win._tabOreCombine = Combine(t);
		// true adds the research buttons; the research-complete popup reuses Select without them.
		win._oreSelect = Select(SceneKit.Child<UIOreSelect>(t, "Popup_OreSelect", false), true);
		return win.gameObject;
	}

	static Tab_OreResearch Research(Transform parent)
	{
		Tab_OreResearch tab = SceneKit.Child<Tab_OreResearch>(parent, "Tab_OreResearch", false);
		Transform t = tab.transform;
		tab._uiLabelCurrScientist = SceneKit.Label(t, "Scientists");
		tab._uiLabelDirtCoin = SceneKit.Label(t, "DirtCoin");
		tab._uiLabelDiaCoin = SceneKit.Label(t, "DiaCoin");
		SceneKit.Button(t, "HireScientist", tab, "BuyScientist", "Hire");
		tab._oreCubes = new UIOreCube[6];
		for (int i = 0; i < tab._oreCubes.Length; ++i)
		{
			UIOreCube cube = SceneKit.Child<UIOreCube>(t, "Ore" + (i + 1));
			// Cube i is ore i + 1, so Ore1 to Ore6 hold eOreName 1 to 6.
			cube._ore = (eOreName)(i + 1);
			cube._uiCubeName = SceneKit.Label(cube.transform, "Name");
			cube._uiSpriteScientist = SceneKit.Sprite(cube.transform, "Scientist");
			// The research icon, Researching and Complete all start hidden.
			cube._uiSpriteResearchIcon = SceneKit.Sprite(cube.transform, "ResearchIcon", "ore_research", false);
			cube._goResearching = SceneKit.Child(cube.transform, "Researching", false);
			cube._uiLabelRemainTime = SceneKit.Label(cube._goResearching.transform, "RemainTime");
			cube._goResearchComplete = SceneKit.Sprite(cube.transform, "Complete", "ore_complete", false).gameObject;
			// The collider lets NGUI deliver the click to SelectOre.
			cube.gameObject.AddComponent<BoxCollider>();
			cube.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(cube, "SelectOre"));
			tab._oreCubes[i] = cube;
		}

		UIBuyScientist hire = SceneKit.Child<UIBuyScientist>(t, "Popup_BuyScientist", false);
		hire._uiLabelScientistCount = SceneKit.Label(hire.transform, "Scientists");
		hire._uiLabelNeedDiaCount = SceneKit.Label(hire.transform, "Cost");
		SceneKit.Button(hire.transform, "BuyScientist", hire, "BuyScientist", "Hire");
		SceneKit.Button(hire.transform, "CloseBuyScientist", hire, "OnClose", "Close");
		tab._popBuyScientist = hire;
		return tab;
	}

	static Tab_OreCombine Combine(Transform parent)
	{
		Tab_OreCombine tab = SceneKit.Child<Tab_OreCombine>(parent, "Tab_OreCombine", false);
		Transform t = tab.transform;
		tab._uiSpriteMainOre = SceneKit.Sprite(t, "MainOre");
		SceneKit.Button(tab._uiSpriteMainOre.transform, "RemoveMain", tab, "RemoveMainOre", "x");
		tab._uiSpriteSubOre = SceneKit.Sprite(t, "SubOre");
		SceneKit.Button(tab._uiSpriteSubOre.transform, "RemoveSub", tab, "RemoveSubOre", "x");
		tab._uiSpriteResult = SceneKit.Sprite(t, "Result");
		Animation ani = tab._uiSpriteResult.gameObject.AddComponent<Animation>();
		// Clips are found by name, so these three names must match what the result sprite is asked
		// to play. Each clip is an empty 0.5 s clip with no event.
		foreach (string name in new string[] { "none_orecombine_result", "idle_orecombine_result", "action_orecombine_result" })
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.length = 0.5f;
			ani.AddClip(clip, name);
		}
		tab._uiLabelGetedCount = SceneKit.Label(t, "ResultCount");
		tab._uiLabelSlotCount = SceneKit.Label(t, "Slots");
		SceneKit.Button(t, "BuySlot", tab, "BuyInventorySlot", "+");
		UIButton start = SceneKit.Button(t, "StartCombine", tab, "StartCombine", "Combine");
		tab._uiLabelCombineCost = SceneKit.Label(start.transform, "Cost");
		tab._uiGrid = AdventurerPrefabs.List(t, "Inventory", out tab._uiPanel);

		UIOreInventorySlot slot = SceneKit.Child<UIOreInventorySlot>(AdventurerPrefabs.Templates(t), "OreSlot");
		slot._uiSpriteOre = SceneKit.Sprite(slot.transform, "Icon");
		slot._uiLabelcount = SceneKit.Label(slot.transform, "Count");
		slot._uidata = slot.gameObject.AddComponent<UIData>();
		// The slot passes its own object to SelectOre, so the tab knows which slot was chosen.
		AdventurerPrefabs.ButtonSelf(slot.transform, "Choose", tab, "SelectOre", slot.gameObject);
		tab._goOreSlot = slot.gameObject;

		UIBuyOreInventorySlot buy = SceneKit.Child<UIBuyOreInventorySlot>(t, "Popup_BuySlot", false);
		buy._uiLabelCount = SceneKit.Label(buy.transform, "Slots");
		buy._uiLabelCost = SceneKit.Label(buy.transform, "Cost");
		SceneKit.Button(buy.transform, "BuyInventorySlot", buy, "BuyOreInventorySlot", "Buy");
		SceneKit.Button(buy.transform, "CloseBuySlot", buy, "OnClose", "Close");
		tab._popBuyOreInventorySlot = buy;
		return tab;
	}

	/// <summary>The ore popup: picture, name, costs, this and the next level's attributes, and (when asked) the
	/// buttons by research state: Research (none), Finish now (researching), Result (complete).</summary>
	static UIOreSelect Select(UIOreSelect pop, bool buttons)
	{
		Transform t = pop.transform;
		pop._uiSpriteOre = SceneKit.Sprite(t, "Picture");
		pop._uiLabelOreName = SceneKit.Label(t, "Name");
		pop._uiLabelCurrAttributes = new UILabel[4];
		pop._uiLabelUpgradedAttributes = new UILabel[4];
		string[] attributes = { "Score", "Match3", "Match4", "Explosion" };
		for (int i = 0; i < attributes.Length; ++i)
		{
			Transform row = SceneKit.Child(t, attributes[i]).transform;
			pop._uiLabelCurrAttributes[i] = SceneKit.Label(row, "Now");
			pop._uiLabelUpgradedAttributes[i] = SceneKit.Label(row, "Next");
		}
		if (buttons)
		{
			// The order matters: index 0 is Research, 1 is Finish now, 2 is Result. The two cost
			// labels below hang on 0 and 1.
			pop._goBtnResearchs = new GameObject[]
			{
				SceneKit.Button(t, "Research", pop, "StartResearch", "Research", false).gameObject,
				SceneKit.Button(t, "FinishNow", pop, "ResearchInstanceComplete", "Finish now", false).gameObject,
				SceneKit.Button(t, "GetResult", pop, "GetResearchResult", "Result", false).gameObject,
			};
			pop._uiLabelResearchCost = SceneKit.Label(pop._goBtnResearchs[0].transform, "Cost");
			pop._uiLabelInstanceCompleteCost = SceneKit.Label(pop._goBtnResearchs[1].transform, "Cost");
		}
		// Without buttons, the single closing button is named "OK" instead of "CloseOre".
		SceneKit.Button(t, buttons ? "CloseOre" : "OK", pop, "OnClose", buttons ? "Close" : "OK");
		return pop;
	}

	[PrefabBuilder("05. Prefabs/13. OreStudy/05. Ore study Get Scientist")]
	static GameObject GetScientist()
	{
		return SceneKit.TitleOkPopup<BasePopup>("05. Ore study Get Scientist", "A new scientist joins the lab!");
	}

	[PrefabBuilder("05. Prefabs/13. OreStudy/07. Ore study complete")]
	static GameObject ResearchComplete()
	{
		// Built without buttons, this popup has no research buttons or cost labels.
		UIOreSelect pop = Select(new GameObject("07. Ore study complete").AddComponent<UIOreSelect>(), false);
		SceneKit.Label(pop.transform, "Title", "Research complete!");
		return pop.gameObject;
	}
}

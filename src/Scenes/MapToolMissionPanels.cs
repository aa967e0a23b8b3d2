using UnityEngine;

/// <summary>
/// The editor's mission setting popup (MapTool_MissionSetting): the mission choice (a pop-up list of the
/// eight mission names), turns or time and its value, the three star scores, and one panel per mission
/// kind that edits a copy of the mission: the blocks to collect with their counts (CollectBlock, BlockHitPos,
/// ItemCompleteInTurn), the moles to hold off (DefenceMonster), the score to reach (GetScore). The kinds
/// that need monster blocks or match images (2, 5, 8) get no panel here: their blocks are not in the tables.
/// </summary>
public static class MapToolMissionPanels
{
	public static readonly int[] CollectBlocks = { 1, 2, 3, 4, 5, 6 };

	public static MapTool_MissionSetting Mission(Transform parent)
	{
		MapTool_MissionSetting pop = SceneKit.Child<MapTool_MissionSetting>(parent, "MapTool_MissionSetting", false);
		Transform t = pop.transform;
		pop.gameObject.AddComponent<UIPanel>();
		UIButton choose = SceneKit.Button(t, "MissionType", pop, "ShowMissioinPopList", "Choose mission");
		pop._popLocalPositioin = SceneKit.Child(choose.transform, "ListPosition").transform;
		pop._uiMissionTitle = SceneKit.Label(t, "MissionTitle");
		pop._uiMissionHelpments = new UILabel[] { SceneKit.Label(t, "Help 1"), SceneKit.Label(t, "Help 2") };
		string[] times = { "Turns", "Time" };
		pop._uiToggleGameTypes = new UIToggle[times.Length];
		for (int i = 0; i < times.Length; ++i)
		{
			pop._uiToggleGameTypes[i] = EditorPrefabs.Toggle(t, times[i], 20, pop, "SelectGameTimeType");
			pop._uiToggleGameTypes[i].GetComponent<UIButton>().onClick[0].parameters[0].obj = EditorPrefabs.Data(pop._uiToggleGameTypes[i].gameObject, i);
		}
		pop._uiGameTime = EditorPrefabs.Input(t, "GameTime", pop, "ChangeGameTime");
		pop._uiScores = new UIInput[3];
		for (int i = 0; i < pop._uiScores.Length; ++i)
			pop._uiScores[i] = EditorPrefabs.Input(t, "Score " + (i + 1), pop, "ChangeScore");

		Transform panels = SceneKit.Child(t, "Panels").transform;
		pop._localMissions = new MapTool_MissionSetting.LocalMission[]
		{
			Local(StageMission.eMissionType.CollectBlock, Blocks<MapTool_MS_GetMaterial>(panels, "GetMaterial")),
			Local(StageMission.eMissionType.DefenceMonster, Mole(panels)),
			Local(StageMission.eMissionType.BlockHitPos, Blocks<MapTool_MS_ItemDrop>(panels, "ItemDrop")),
			Local(StageMission.eMissionType.GetScore, Score(panels)),
			Local(StageMission.eMissionType.ItemCompleteInTurn, Blocks<MapTool_MS_ItemMake>(panels, "ItemMake")),
		};
		SceneKit.Button(t, "Complete", pop, "Complete", "Apply");
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop;
	}

	static MapTool_MissionSetting.LocalMission Local(StageMission.eMissionType type, MapTool_BaseLocalMission panel)
	{
		MapTool_MissionSetting.LocalMission local = new MapTool_MissionSetting.LocalMission();
		local._missionType = type;
		local._activeMissionObj = panel;
		return local;
	}

	/// <summary>A panel of block buttons (toggles), each with its count field ("Count", submitted when typed).</summary>
	static T Blocks<T>(Transform parent, string name) where T : MapTool_MS_GetMaterial
	{
		T panel = SceneKit.Child<T>(parent, name, false);
		panel._uiMaxBlockSelect = SceneKit.Label(panel.transform, "Left");
		panel._uiCounts = new UIInput[CollectBlocks.Length];
		for (int i = 0; i < CollectBlocks.Length; ++i)
		{
			UIToggle block = EditorPrefabs.Toggle(panel.transform, "Block " + CollectBlocks[i], 0);
			panel._uiCounts[i] = EditorPrefabs.Input(block.transform, "Count");
			EditorPrefabs.Data(panel._uiCounts[i].gameObject, CollectBlocks[i]);
		}
		return panel;
	}

	static MapTool_MS_Mole Mole(Transform parent)
	{
		MapTool_MS_Mole panel = SceneKit.Child<MapTool_MS_Mole>(parent, "Mole", false);
		UIInput count = EditorPrefabs.Input(panel.transform, "Count", panel, "ChangeCount");
		panel._uiHP = count.label;
		return panel;
	}

	static MapTool_MS_Score Score(Transform parent)
	{
		MapTool_MS_Score panel = SceneKit.Child<MapTool_MS_Score>(parent, "Score", false);
		UIInput score = EditorPrefabs.Input(panel.transform, "Target", panel, "ChangeScore");
		panel._uiScore = score.label;
		return panel;
	}
}

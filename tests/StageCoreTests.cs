/*
 * Checks the stage play core: StageXmlData's save and load, its change tracking and block edits,
 * step switching by StageManager and StepManager, BlockPathFinder on a hand-built grid, and a
 * board built from the story stage file. The stage data tests use StageXmlData alone. The others
 * first call StartEngine, which restarts the game host in a new data folder and sets PlayWork to
 * Tool. The board test also builds a WindowStagePlay hierarchy of managers, and loads the Patch
 * bundles and the block table through LoadGameData before CreateStageFromData runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// Stage play core: the stage file format, the step machine, the path search and the board build.
/// The engine is one process-wide state, so these tests run in the "Engine" collection.
/// </summary>
[Collection("Engine")]
public class StageCoreTests
{
	/// <summary>
	/// The story stage in the checkout's assets; the tests read it as text and assert its width of
	/// 8, its first mission and its 62 cells of block indexes 1 to 5.
	/// </summary>
	static string StoryStageFile
	{
		get { return Path.Combine(CheckoutRoot, "Assets", "06. Xml", "Stage", "Stage_0001.xml"); }
	}

	static void StartEngine()
	{
		GameHost.Start(null, true, NewDataDir("stagecore"));
		Singleton<GameInfo>.Instance.PlayWork = ePlayWork.Tool;
	}

	// ---- stage file ----

	[Fact]
	public void SavedStageReadsBackTheSame()
	{
		// An empty string gives a blank stage; given a file path instead, the constructor reads
		// that file, as the file test shows.
		StageXmlData sd = new StageXmlData(string.Empty);
		// The & and < in the title check that XML special characters survive the round trip.
		sd.Title = "Round & trip <1>";
		sd.Background = "05. Prefabs/Background/Bg01";
		sd.GameTimeType = eGameTimeType.TIME;
		sd.GameTimeValue = 90;
		sd.Scores = new int[] { 100, 200, 300 };
		sd.StageMissions[0].MissionType = StageMission.eMissionType.CollectBlockMonsterHunt;
		sd.StageMissions[0].SetTargetCount(1, 10);
		sd.StageMissions[0].SetTargetCount(3, 5);
		sd.StageMissions[0].AddData = "3002";
		sd.UsingBlocks = new string[] { "1", "2", "3" };
		sd.UsingBlockRates = new string[] { "3", "1", "2" };
		sd.UseInGameItem.Add(1006);
		sd.UseOutGameItem.Add(1001);
		sd.PadBlocks[0] = 0;
		// Cell 9 of layer 1 keeps its bracketed form "2[2001]" unchanged through the round trip.
		sd.GetLayerBlocks(1)[9] = "2[2001]";
		sd.GetLayerBlocks(2)[10] = "1004";
		BlockData data = sd.AddBlockData(1, 12, Block.eAttribute.Obstacle);
		data.datas.Add("1;2");
		data.datas.Add("3");
		sd.AddActionObject(2, 5, 1041, string.Empty);
		StageXmlData.SlotFunction inEnd = new StageXmlData.SlotFunction();
		inEnd.Index = 2014;
		inEnd.Position = new Point(1, 0);
		inEnd.AddData = "4;0;IN";
		sd.SlotFunctions = new StageXmlData.SlotFunction[] { inEnd };

		string text = sd.Save();
		StageXmlData back = new StageXmlData(text);

		// Saving the loaded data gives the same text, so the written form is stable across a load.
		Assert.Equal(text, back.Save());
		Assert.Equal("Round & trip <1>", back.Title);
		Assert.Equal(eGameTimeType.TIME, back.GameTimeType);
		Assert.Equal(90, back.GameTimeValue);
		Assert.Equal(new int[] { 100, 200, 300 }, back.Scores);
		Assert.Equal(StageMission.eMissionType.CollectBlockMonsterHunt, back.StageMissions[0].MissionType);
		Assert.Equal(5, back.StageMissions[0].GetMissionTargetCount(3));
		Assert.Equal("3002", back.StageMissions[0].AddData);
		Assert.Equal(new string[] { "3", "1", "2" }, back.UsingBlockRates);
		Assert.Equal(new List<int> { 1006 }, back.UseInGameItem);
		Assert.Equal(0, back.PadBlocks[0]);
		Assert.Equal("2[2001]", back.GetLayerBlocks(1)[9]);
		Assert.Equal(new List<string> { "1;2", "3" }, back.GetBlockData(1, 12, Block.eAttribute.Obstacle).datas);
		Assert.Equal(1041, back.GetActionObject(2, 5).Index);
		// Only (2, 5) was given an action object, so (3, 5) reads back as null.
		Assert.Null(back.GetActionObject(3, 5));
		Assert.Equal(new Point(1, 0), back.SlotFunctions[0].Position);
		Assert.Equal("4;0;IN", back.SlotFunctions[0].AddData);
	}

	[Fact]
	public void ImageMatchMissionKeepsItsOrder()
	{
		StageXmlData sd = new StageXmlData(string.Empty);
		sd.StageMissions[0].MissionType = StageMission.eMissionType.ImageMatch;
		// 1012 is set twice, around 1010, and the list keeps both copies in the order they were
		// set.
		sd.StageMissions[0].SetOrderedTarget(1012);
		sd.StageMissions[0].SetOrderedTarget(1010);
		sd.StageMissions[0].SetOrderedTarget(1012);

		StageXmlData back = new StageXmlData(sd.Save());

		Assert.Equal(new List<int> { 1012, 1010, 1012 }, back.StageMissions[0].GetOrderedTargetList());
	}

	[Fact]
	public void LoadedStageReadsUnchangedUntilEdited()
	{
		StageXmlData sd = new StageXmlData(File.ReadAllText(StoryStageFile));
		Assert.False(sd.IsChangedData());

		// Changing one cell marks the data as changed; ChangeComplete clears the mark, and setting
		// isUpdated raises it again.
		sd.GetLayerBlocks(1)[3] = "6";
		Assert.True(sd.IsChangedData());

		sd.ChangeComplete();
		Assert.False(sd.IsChangedData());
		sd.isUpdated = true;
		Assert.True(sd.IsChangedData());
	}

	[Fact]
	public void StageFileIsWrittenToItsPathAndReadFromIt()
	{
		string path = Path.Combine(NewDataDir("stagecore"), "MyStage", "first.usr");
		StageXmlData sd = new StageXmlData(string.Empty);
		// With fileName set, Save also writes the text to that path, and a StageXmlData built from
		// the path reads it back; Name is the file name without its extension.
		sd.fileName = path;
		sd.Title = "Mine";
		string text = sd.Save();

		StageXmlData back = new StageXmlData(path);

		Assert.Equal(text, File.ReadAllText(path));
		Assert.Equal(text, back.Save());
		Assert.Equal("first", back.Name);
	}

	[Fact]
	public void StoryStageHasItsBoardAndMission()
	{
		StageXmlData sd = new StageXmlData(File.ReadAllText(StoryStageFile));

		Assert.Equal(8, sd.Width);
		Assert.Equal(0, sd.PadBlocks[0]);
		// Pads are looked up by column and row: (1, 0) is a pad, (7, 0) is not, and (8, 0) lies
		// past the width of 8.
		Assert.False(sd.isInPad(7, 0));
		Assert.True(sd.isInPad(1, 0));
		Assert.False(sd.isInPad(8, 0));
		Assert.Equal(2, sd.GetEmptyPad());
		Assert.Equal(8, sd.GetMinimumCreateBlackPos());
		Assert.Equal(StageMission.eMissionType.CollectBlock, sd.StageMissions[0].MissionType);
		Assert.Equal(10, sd.StageMissions[0].GetMissionTargetCount(2));
		Assert.Equal(62, sd.GetCountBlock(1) + sd.GetCountBlock(2) + sd.GetCountBlock(3) + sd.GetCountBlock(4) + sd.GetCountBlock(5));
	}

	[Fact]
	public void DeletingABlockIndexDropsItsCellsAndLinks()
	{
		StartEngine();
		StageXmlData sd = new StageXmlData(string.Empty);
		sd.GetLayerBlocks(1)[1] = "2014";
		sd.GetLayerBlocks(1)[4] = "2014";
		// 2014 is counted three times: the plain cells 1 and 4, and the bracketed part of cell 5.
		sd.GetLayerBlocks(1)[5] = "3[2014]";
		StageXmlData.SlotFunction link = new StageXmlData.SlotFunction();
		link.Index = 2014;
		sd.SlotFunctions = new StageXmlData.SlotFunction[] { link };
		Assert.Equal(3, sd.GetCountBlock(2014));

		// Deleting the index empties cell 5 as a whole, not just its bracket, and drops the slot
		// function linked to 2014.
		sd.DeleteBlocksByIndex(2014);

		Assert.Equal(0, sd.GetCountBlock(2014));
		Assert.Equal("0", sd.GetLayerBlocks(1)[5]);
		Assert.Empty(sd.SlotFunctions);
	}

	// ---- steps ----

	class EndingStep : TurnStep
	{
		/// <summary>
		/// Asks for a switch on every update, with an empty name.
		/// </summary>
		public override void OnUpdate()
		{
			NextStep(string.Empty);
		}
	}

	/// <summary>
	/// Steps are switched to by the name of their GameObject, so each one is created as a child of
	/// Steps under that name.
	/// </summary>
	static T AddStep<T>(Transform parent, string name) where T : TurnStep
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	[Fact]
	public void StepsSwitchAsTheirNamesSay()
	{
		StartEngine();
		GameObject root = new GameObject("StageManager");
		GameObject steps = new GameObject("Steps");
		steps.transform.parent = root.transform;
		StepWaitToNextStep first = AddStep<StepWaitToNextStep>(steps.transform, "FIRST");
		first._nextStepName = "SECOND";
		StepWaitToNextStep second = AddStep<StepWaitToNextStep>(steps.transform, "SECOND");
		second._nextStepName = "FIRST";
		EndingStep ending = AddStep<EndingStep>(steps.transform, "ENDING");
		StepManager stepMgr = steps.AddComponent<StepManager>();
		StageManager stageMgr = root.AddComponent<StageManager>();

		// After one frame the first child step is current and active and is linked to the
		// StepManager; the other steps start inactive.
		Engine.Frame();
		Assert.Same(first, stageMgr.GetCurrStep);
		Assert.Same(stepMgr, first.stepManager);
		Assert.True(first.gameObject.activeSelf);
		Assert.False(second.gameObject.activeSelf);

		// The next frame follows FIRST's _nextStepName to SECOND and deactivates FIRST.
		Engine.Frame();
		Assert.Same(second, stageMgr.GetCurrStep);
		Assert.False(first.gameObject.activeSelf);

		// The latest name set before the switch wins.
		stageMgr.NextStepName = "FIRST";
		stageMgr.NextStepName = "ENDING";
		Engine.Frame();
		Assert.Same(ending, stageMgr.GetCurrStep);
		Assert.True(stepMgr.IsEnd);

		// Once the ENDING step is reached, IsEnd is set and later names no longer switch the step.
		stageMgr.NextStepName = "FIRST";
		Engine.Frame();
		Assert.Same(ending, stageMgr.GetCurrStep);
	}

	// ---- path search ----

	static PathSquare[,] Grid(int width, int height)
	{
		PathSquare[,] grid = new PathSquare[width, height];
		for (int y = 0; y < height; ++y)
			for (int x = 0; x < width; ++x)
			{
				grid[x, y] = new PathSquare();
				grid[x, y].X = x;
				grid[x, y].Y = y;
			}
		// Left, right, up and down; neighbours outside the grid are skipped, so a corner square
		// gets 2 neighbours and an inner square 4.
		int[,] dirs = { { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, 1 } };
		for (int y = 0; y < height; ++y)
			for (int x = 0; x < width; ++x)
				for (int d = 0; d < 4; ++d)
				{
					int nx = x + dirs[d, 0], ny = y + dirs[d, 1];
					if (0 <= nx && nx < width && 0 <= ny && ny < height)
						grid[x, y].neighbors.Add(grid[nx, ny]);
				}
		return grid;
	}

	[Fact]
	public void PathGoesAroundAWallAndIsNotFoundWhenClosed()
	{
		StartEngine();
		BlockPathFinder finder = new GameObject("PathFinder").AddComponent<BlockPathFinder>();
		PathSquare[,] grid = Grid(4, 4);
		// Column 2 is closed for rows 0 to 2 (states 1 and 2), leaving (2, 3) as the only way
		// across.
		grid[2, 0].State = 1;
		grid[2, 1].State = 1;
		grid[2, 2].State = 2;
		finder.Path = grid;

		List<PathSquare> path = finder.FindPathSimple(0, 0, 3, 0);

		// The shortest route runs down column 1, through (2, 3) and up column 3, which is nine
		// moves; a count of 9 therefore leaves the start square out of the list, and the goal's
		// Distance is also 9.
		Assert.Equal(9, path.Count);
		Assert.Same(grid[3, 0], path[path.Count - 1]);
		Assert.Equal(9, path[path.Count - 1].Distance);
		Assert.Contains(grid[2, 3], path);
		for (int i = 1; i < path.Count; ++i)
			Assert.True(finder.IsNeighbor(new Point(path[i - 1].X, path[i - 1].Y), new Point(path[i].X, path[i].Y)));

		grid[2, 3].State = 1;
		// With (2, 3) closed as well, the search state is reset before searching again; the far
		// side and the state-2 square (2, 2) are unreachable, while (1, 3) on the near side is
		// still found.
		finder.PathInitSimple();
		Assert.Empty(finder.FindPathSimple(0, 0, 3, 0));
		Assert.Empty(finder.FindPathSimple(0, 0, 2, 2));
		Assert.NotEmpty(finder.FindPathSimple(0, 0, 1, 3));
	}

	// ---- board build ----

	/// <summary>
	/// What the game's start leaves loaded before a stage scene: the asset bundle list and bundles
	/// (Patch/, read as file URLs: Patch/{bundle}_Android.unity3d) and the block table.
	/// </summary>
	static void LoadGameData(MonoBehaviour host)
	{
		ResourceLoader loader = Singleton<ResourceLoader>.Instance;
		// The Patch folder as a file URL, with forward slashes and a trailing slash so that bundle
		// names can be appended to it.
		NetConfig.patchUrl = "file://" + Path.Combine(CheckoutRoot, "Patch").Replace('\\', '/') + "/";
		NetConfig.ApprochFolder = string.Empty;
		Singleton<NetConfig>.Instance.IsOnlineFile = true;
		Singleton<NetConfig>.Instance.IsLoadAssetBundle = true;
		loader.IsLoadAssetBundle = true;
		loader.LoadAssetBundleInfo();
		// An iterator cannot take a ref parameter, so the flag travels in a one-element array
		// shared with the RunUntil lambda.
		bool[] done = new bool[1];
		// StartCoroutine needs a MonoBehaviour, so the caller passes one in.
		host.StartCoroutine(Until(loader.LoadAssetBundle(null, string.Empty), done));
		RunUntil(() => done[0], 3000, "the bundles");	// written to the data folder in real time
		// The block table is loaded only after the bundles have finished loading.
		Singleton<BlockInfoLIST>.Instance.Load();
	}

	static IEnumerator Until(IEnumerator work, bool[] done)
	{
		// Yielding the inner enumerator runs it to its end before the flag is set.
		yield return work;
		done[0] = true;
	}

	[Fact]
	public void StageManagerBuildsTheBoardOfTheData()
	{
		StartEngine();
		GameObject window = new GameObject("WindowStagePlay");
		window.AddComponent<WindowStagePlay>();
		GameObject board = new GameObject("BlockManager");
		board.transform.parent = window.transform;
		BlockManager blockMgr = board.AddComponent<BlockManager>();
		new GameObject("MissionManager").AddComponent<MissionManager>().transform.parent = window.transform;
		new GameObject("MonsterManager").AddComponent<MonsterManager>().transform.parent = window.transform;
		GameObject stage = new GameObject("StageManager");
		stage.transform.parent = window.transform;
		StageManager stageMgr = stage.AddComponent<StageManager>();
		LoadGameData(stageMgr);

		StageXmlData sd = new StageXmlData(File.ReadAllText(StoryStageFile));
		stageMgr.CreateStageFromData(sd);

		Assert.Same(sd, stageMgr.SD);
		Assert.Same(sd, Singleton<GameInfo>.Instance.SD);
		// The turn budget starts at the stage's GameTimeValue.
		Assert.Equal(sd.GameTimeValue, stageMgr.StageTurn);
		for (int y = 0; y < sd.Height; ++y)
			for (int x = 0; x < sd.Width; ++x)
			{
				// Cells are stored row by row: on the 8-wide story board, (3, 2) is cell 3 + 2 * 8
				// = 19.
				int i = x + y * sd.Width;
				// A pad exists just where PadBlocks is nonzero, and an empty layer-1 cell reads as
				// "0".
				Assert.Equal(0 != sd.PadBlocks[i], null != stageMgr.PadMgr.GetPad(x, y));
				Block block = blockMgr.GetBlock(x, y, 1);
				Assert.Equal(sd.GetLayerBlocks(1)[i], (null != block) ? block.StrBlock : "0");
			}
		List<StageMission> missions = InstanceAvatar.Get<MissionManager>().StageMissionLIST;
		Assert.Single(missions);
		Assert.Same(sd.StageMissions[0], missions[0]);
		Assert.Equal(new string[] { "1", "2", "3", "4", "5" }, blockMgr.CreateNewEmptyBlockIndexes);

		// Each move uses a turn; running out fails the stage at the turn check.
		stageMgr.TurnCount();
		Assert.Equal(1, stageMgr.GameElapsedTurn);
		Assert.Equal(sd.GameTimeValue - 1, stageMgr.StageTurn);
		stageMgr.StageTurn = 0;
		stageMgr.TurnCheck();
		Assert.Equal(MissionManager.eMissionState.Fail, InstanceAvatar.Get<MissionManager>().MissionState);

		// The score setter adds what it is given.
		stageMgr.GameScore = 30;
		stageMgr.GameScore = 12;
		Assert.Equal(42, stageMgr.GameScore);
	}
}

using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Monsters, obstacles and missions of stage play (scene "StageTest"), each on its own stage file
/// (Assets/06. Xml/Stage/Stage_0010 ...), played straight from the lobby as Popup_StageStart's reply does.
/// Runs repeat exactly (fixed time step, seeded Random).
/// </summary>
[Collection("Engine")]
public class StageKindsTests : IDisposable
{
	public void Dispose()
	{
		if (GameHost.DataPath != null) GameHost.DeleteDir(GameHost.DataPath);
	}

	static void ToStageFile(int file, bool lobby = true)
	{
		if (lobby)
			GameHost.StartToLobby(GameHost.NewDataDir("kinds"));
		GameInfo info = Singleton<GameInfo>.Instance;
		info.PlayStageID = file + 6;
		info.PlayStagePath = string.Format("06. Xml/Stage/Stage_{0:0000}", file);
		info.StageType = eStageType.STORY;
		SceneChanger.Scene("StageTest", true);
		GameHost.RunUntil(() => null != InstanceAvatar.Get<StageManager>() && null != InstanceAvatar.Get<StageManager>().GetCurrStep
			&& "USER_INPUT" == Step(), 600, () => "USER_INPUT (in " + (null == InstanceAvatar.Get<StageManager>() ? "no stage" : Step()) + ")");
	}

	static string Step() { TurnStep s = InstanceAvatar.Get<StageManager>().GetCurrStep; return null == s ? "none" : s.name; }
	static BlockManager Board { get { return InstanceAvatar.Get<BlockManager>(); } }
	static Block At(int x, int y) { return Board.GetBlock(x, y, 1); }

	/// <summary>GameHost.Drag with time for the board to settle after the move.</summary>
	static void Drag(string cell, int dx, int dy, int frames = 150) { GameHost.Drag(cell, dx, dy, frames); }

	/// <summary>Waits for the match hint and makes the move it shows.</summary>
	static void FollowHint()
	{
		GameHost.RunUntil(() => "USER_INPUT" == Step() && GameHost.Text("Rows/Hint").StartsWith("drag "), 400, "a hint");
		string[] w = GameHost.Text("Rows/Hint").Split(' ');
		Drag(w[1], Math.Sign(int.Parse(w[3])), Math.Sign(int.Parse(w[4])));
	}

	static Block Find(int index)
	{
		for (int y = 0; y < Board._heightCount; ++y)
			for (int x = 0; x < Board._widthCount; ++x)
				if (null != At(x, y) && At(x, y).Index == index)
					return At(x, y);
		return null;
	}

	// ---- monsters ----

	[Fact]
	public void AJumperJumpsOntoAnOreEachTurn()
	{
		ToStageFile(10);
		Block jumper = At(5, 3);
		Assert.Equal(3003, jumper.Index);
		Assert.True(InstanceAvatar.Get<MonsterManager>().hasMonsters);

		Drag("2,2", 1, 0);
		Assert.Equal("USER_INPUT", Step());
		Assert.Same(jumper, Find(3003));
		// it took the ore it landed on; the cell it left fills on the next move
		Assert.False(5 == jumper.X && 3 == jumper.Y);
		Assert.Equal(3003, At(jumper.X, jumper.Y).Index);
		Assert.Null(At(5, 3));
		FollowHint();
		GameHost.RunUntil(() => "USER_INPUT" == Step(), 600, "USER_INPUT");
		Assert.NotNull(At(5, 3));
	}

	[Fact]
	public void AMoleWalksTowardTheLastRow_EscapingFailsTheStage()
	{
		ToStageFile(11);
		Block mole = At(5, 6);
		Assert.Equal(3004, mole.Index);
		Drag("2,2", 1, 0);
		Assert.Equal(6, mole.Y);
		FollowHint();
		Assert.Equal(7, mole.Y);
		FollowHint();
		GameHost.RunUntil(() => null != GameHost.Find("Popup_IngameMissionFailOK"), 600, "the fail popup");
		Assert.Equal(MissionManager.eMissionState.Fail_NoTry, InstanceAvatar.Get<MissionManager>().MissionState);
	}

	[Fact]
	public void TheRobeBossIsHitByALineRocketsMissile()
	{
		ToStageFile(12);
		Block boss = InstanceAvatar.Get<StageManager>().StageBossMonster;
		Assert.Equal(3005, boss.Index);
		Assert.Equal(4, boss.X);
		StageMission mission = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];

		Drag("5,2", -1, 0, 200);
		Assert.Equal(2, boss.HP);
		Assert.Equal(1, mission.GetCurrClearCount(3005));
		Assert.NotEqual(4, boss.X);
		// no block flies for a hit: the boss's top counter follows the mission (3 to 2)
		GameHost.RunUntil(() => "2" == GameHost.Text("Missions/Grid/0_000/Left"), 100, "the boss counter at 2");
	}

	static int Field(object o, string name)
	{
		return (int)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
	}

	[Fact]
	public void TheStandIsHitByTheHuntCounter()
	{
		ToStageFile(13);
		Assert.Equal(3002, At(7, 7).Index);
		StageMission mission = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
		// one integrated top slot, showing the stand, counts all the blocks (5, the stand's HP)
		MissionCounter hunt = InstanceAvatar.Get<MissionCountDirector>().IntergrationCounter;
		Assert.Equal("0_000", hunt.name);
		Assert.Equal(3002, hunt.GetComponentInChildren<Block>().Index);
		Assert.Equal("5", GameHost.Text("Missions/Grid/0_000/Left"));
		BlockComponent_MonsterStand stand = At(7, 7).GetComponentInChildren<BlockComponent_MonsterStand>();
		Drag("2,2", 1, 0);
		Assert.Equal(3, mission.GetCurrClearCount(2));
		// the three 2s fly to it: it counts them, and each count is a hit of the stand (HP 5 to 2)
		Assert.Equal("2", GameHost.Text("Missions/Grid/0_000/Left"));
		Assert.Equal(2, Field(stand, "_hpCount"));
		// the stand is not a walking monster: the monster manager does not hold it, matches do not move it
		Assert.False(InstanceAvatar.Get<MonsterManager>().hasMonsters);
		Assert.Equal(3002, At(7, 7).Index);
	}

	// ---- obstacles ----

	static int Count(int index)
	{
		int n = 0;
		for (int y = 0; y < Board._heightCount; ++y)
			for (int x = 0; x < Board._widthCount; ++x)
				if (null != At(x, y) && At(x, y).Index == index)
					n++;
		return n;
	}

	[Fact]
	public void APrisonHoldsItsBlockTillMatched_AdvanceRockTurnAddAndRandomBoxTakeHitsBeside_TheMissionClears()
	{
		ToStageFile(14);
		Assert.Equal("2/1003 2 1 2 4 5 1 3", GameHost.Text("Rows/Row 2"));
		Assert.Equal("1002 1007 1008 3 4 5 1 3", GameHost.Text("Rows/Row 3"));
		Assert.False(At(0, 2).hasAttribute(Block.eAttribute.Swap));
		Assert.Equal(3, At(0, 3).HP);
		Assert.Equal("20", GameHost.Text("Turns/Value"));

		// the line of 2s takes the prisoner's cell (the prison breaks, its block stays and is free);
		// the three obstacles above it are hit: the rock (3 hits) keeps two, the turn add gives 3
		// turns, the random box leaves an ore with a rocket
		Drag("2,2", 1, 0);
		Assert.Null(Board.GetBlock(0, 2, 2));
		Assert.True(At(0, 2).hasAttribute(Block.eAttribute.Swap));
		Assert.Equal(1002, At(0, 3).Index);
		Assert.Equal(1, At(0, 3).HP); // the line, then the chain the random box's ore set off beside it
		Assert.Equal(0, Count(1007));
		Assert.Equal(0, Count(1008));
		Assert.Equal("22", GameHost.Text("Turns/Value"));

		// the mission wants the rock and the turn add: a line of 5s beside the rock takes its last HP
		Assert.Equal("5 5 3 5 2 1 2 2", GameHost.Text("Rows/Row 4"));
		Drag("3,4", -1, 0);
		GameHost.RunUntil(() => null != GameHost.Find("Popup_IngameMissionClear"), 1500, "the clear");
	}

	[Fact]
	public void AVolcanoSetsLavaBesideIt_LavaSpreads()
	{
		ToStageFile(15);
		Assert.Equal(1006, At(7, 0).Index);
		Drag("2,2", 1, 0);
		Assert.Equal(0, Count(1005));
		FollowHint();
		// the second turn without lava: lava on a block beside the volcano
		Assert.Equal(1, Count(1005));
		FollowHint();
		Assert.Equal(1, Count(1005));
		FollowHint();
		// lava spreads onto a block beside it from its second turn
		Assert.Equal(2, Count(1005));
	}

	// ---- adventurer buffs ----

	[Fact]
	public void TheEquippedAdventurersBuffActsInPlay_ProspectorsExtraTurns()
	{
		GameHost.StartToLobby(GameHost.NewDataDir("kinds"));
		// bought in the adventurer shop (5 gems) and equipped, as a player does
		GameHost.Click("Adventurers");
		Engine.Run(20);
		GameHost.Click("OpenShop");
		Engine.Run(20);
		GameHost.Click("UI Root/Popups/AdventurerUI(Clone)/Popup_AdventurerShop/Cards/2/PriceGems/Buy");
		Engine.Run(20);
		GameHost.Click("OK");
		GameHost.Click("CloseShop");
		GameHost.Click("19740619991003");
		Engine.Run(10);
		GameHost.Click("Equip");
		Assert.Equal(1003, AdventurerManager.Instance.EquipAdventurer);

		ToStageFile(13, false);
		// Prospector's skill 90001: two more turns at the start (its chance came up in this run)
		Assert.Equal("22", GameHost.Text("Turns/Value"));
	}

	[Fact]
	public void AnExitTakesAWantedBlockThatFallsOntoIt()
	{
		ToStageFile(18);
		Assert.Equal(2013, Board.GetBlock(5, 0, 0).Index);
		Assert.Equal(6, At(5, 1).Index);
		// the line on the bottom row takes the block over the exit; the diamond falls onto it and is taken
		Drag("6,0", 1, 0);
		Assert.Equal(0, Count(6));
		Assert.True(InstanceAvatar.Get<MissionManager>().StageMissionLIST[0].IsMissionClear());
	}

	[Fact]
	public void ASlotLinkSendsTheBlockOnItsInEndToItsEmptyOutEnd()
	{
		ToStageFile(24);
		// 7,0 is walled in by holes: only the link (IN at 5,0, OUT at 7,0) can fill it
		Assert.Equal("1 3 4 5 1 3/2014 # ./2014", GameHost.Text("Rows/Row 0"));
		Block onIn = At(5, 0);
		Drag("2,2", 1, 0, 250);
		Assert.Same(onIn, At(7, 0));
		Assert.NotNull(At(5, 0));
		Assert.NotSame(onIn, At(5, 0));
	}

	[Fact]
	public void ATransitionChangesTheBlockItHoldsEachTurn()
	{
		ToStageFile(19);
		// its cell's BlockData lists 1, 4, 5: it holds a 1 at the start, then a 4, then a 5
		Assert.Equal("4 5 1 1/1011 4 5 1 3", GameHost.Text("Rows/Row 3"));
		Assert.False(At(3, 3).hasAttribute(Block.eAttribute.Swap));
		Drag("2,2", 1, 0);
		Assert.Equal(4, At(3, 3).Index);
		FollowHint();
		Assert.Equal(5, At(3, 3).Index);
		Assert.Equal(1011, Board.GetBlock(3, 3, 2).Index);
	}

	[Fact]
	public void ARotaryTurnsTheFourBlocksUnderItEachTurn()
	{
		ToStageFile(20);
		// anchored at 3,5 it holds 3,5 4,5 over 3,4 4,4: 5 2 over 4 5
		Assert.Equal(new[] { 5, 2, 4, 5 }, new[] { At(3, 5).Index, At(4, 5).Index, At(3, 4).Index, At(4, 4).Index });
		Drag("2,2", 1, 0);
		// a quarter turn right: 4 5 over 5 2
		Assert.Equal(new[] { 4, 5, 5, 2 }, new[] { At(3, 5).Index, At(4, 5).Index, At(3, 4).Index, At(4, 4).Index });
	}

	[Fact]
	public void ARandomCreateThrowsCoversOnEachHit_AndStays()
	{
		ToStageFile(21);
		Assert.DoesNotContain("1004", Rows());
		Drag("2,2", 1, 0);
		// the line beside it hits it: covers land on random blocks; it keeps its HP
		int covers = 0;
		for (int y = 0; y < 8; ++y)
			for (int x = 0; x < 8; ++x)
				if (null != Board.GetBlock(x, y, 2) && 1004 == Board.GetBlock(x, y, 2).Index)
					covers++;
		Assert.True(covers >= 2, covers + " covers");
		Assert.Equal(1009, At(0, 3).Index);
		Assert.Equal(1, At(0, 3).HP);
	}

	[Fact]
	public void ABlockCreaterMakesAWantedDiamondOnItsCellEachTurn()
	{
		ToStageFile(22);
		Assert.Equal("4 5 1 3 4 5/2011 1 3", GameHost.Text("Rows/Row 7"));
		Drag("2,2", 1, 0);
		Assert.Equal(6, At(5, 7).Index);
		Assert.Equal(1, Count(6));
	}

	static string Rows()
	{
		string rows = string.Empty;
		for (int y = 7; y >= 0; --y)
			rows += GameHost.Text("Rows/Row " + y) + "\n";
		return rows;
	}

	// ---- missions ----

	[Fact]
	public void HitPositionsCountTheCoversBroken_TheTopCounterCountsDown()
	{
		ToStageFile(16);
		StageMission mission = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
		Assert.Equal(StageMission.eMissionType.BlockHitPos, mission.MissionType);
		Assert.Equal("3/1004 4/1004 5 1 3 4 5 1", GameHost.Text("Rows/Row 1"));
		Assert.Equal("2", GameHost.Text("Missions/Grid/0_000/Left"));

		Drag("2,2", 1, 0);
		Assert.True(mission.IsMissionClear());
		GameHost.RunUntil(() => "0" == GameHost.Text("Missions/Grid/0_000/Left"), 300, "the counter at 0");
		GameHost.RunUntil(() => null != GameHost.Find("Popup_IngameMissionClear"), 1500, "the clear popup");
	}

	[Fact]
	public void ABombKillsAMoleOutright_TheDefenceMissionCountsIt()
	{
		ToStageFile(23);
		StageMission mission = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
		Assert.Equal(StageMission.eMissionType.DefenceMonster, mission.MissionType);
		Assert.Equal(3004, At(3, 3).Index);
		Assert.Equal(2, At(3, 3).HP);
		// the line of 2s sets off the wide bomb beside the mole: a bomb kills it at once (HP 2)
		Drag("2,2", 1, 0);
		Assert.Equal(0, Count(3004));
		Assert.True(mission.IsMissionClear());
		GameHost.RunUntil(() => null != GameHost.Find("Popup_IngameMissionClear"), 1500, "the clear popup");
	}

	[Fact]
	public void TheItemMakeMissionCountsItsBlocks_TheTopCounterCountsDown()
	{
		ToStageFile(25);
		StageMission mission = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
		Assert.Equal(StageMission.eMissionType.ItemCompleteInTurn, mission.MissionType);
		Assert.Equal(2017, At(7, 7).Index);
		Assert.Equal("5", GameHost.Text("Missions/Grid/0_000/Left"));
		// the item maker's own counter is the integrated one (MaxHP 5): the blocks fly to it
		BlockComponent_MissionItemMake maker = At(7, 7).GetComponentInChildren<BlockComponent_MissionItemMake>();
		MissionCounter counter = InstanceAvatar.Get<MissionCountDirector>().IntergrationCounter;
		Assert.Same(At(7, 7), NGUITools.FindInParents<Block>(counter.gameObject));
		Drag("2,2", 1, 0, 250);
		Assert.Equal(3, mission.GetCurrClearCount(2));
		Assert.Equal("2", GameHost.Text("Missions/Grid/0_000/Left"));
		Assert.Equal("2", counter._uiLabelMissionCounters[0].text);
		Assert.Equal(3, Field(maker, "_hitCount"));
	}

	[Fact]
	public void AScoreMissionCountsTheStageScore_TheStageClearsAtItsTarget()
	{
		ToStageFile(26);
		Assert.Equal(StageMission.eMissionType.GetScore, InstanceAvatar.Get<MissionManager>().StageMissionLIST[0].MissionType);
		Assert.Equal("100", GameHost.Text("Missions/Grid/0_000/Left"));
		// 60 points a line of three: 40 left, then the target is reached
		Drag("2,2", 1, 0);
		Assert.Equal("40", GameHost.Text("Missions/Grid/0_000/Left"));
		Drag("4,5", 1, 0);
		Assert.True(GameHost.Active("Missions/Grid/0_000/Done"));
		GameHost.RunUntil(() => null != GameHost.Find("Popup_IngameMissionClear"), 1500, "the clear popup");
	}

	// ---- no move left and nothing to shuffle ----

	[Fact]
	public void NoMoveLeftAndNoShufflePossibleFailsTheStage()
	{
		ToStageFile(17);
		// the only move; gravel (7) falls in, and one ore is left: no shuffle can make a line
		Drag("2,1", 0, -1);
		GameHost.RunUntil(() => null != GameHost.Find("Popup_IngameMissionFailWait"), 600, "the fail-wait popup");
		Assert.Equal("STAGE_MISSION_FAIL", Step());
	}
}

using System;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// Stage play (scene "StageTest") as the program runs it: from the intro and the lobby map (stage 3 is the
/// test player's current stage), driven as a player does (a touch drag on a block, clicks on buttons).
/// Runs repeat exactly (fixed time step, seeded Random), so the boards below are the ones a start shows.
/// </summary>
[Collection("Engine")]
public class StagePlayTests : IDisposable
{
	readonly string _data = NewDataDir("play");

	public void Dispose() { DeleteDir(_data); }

	// ---- the program ----

	/// <summary>A start of the program on this test's data folder (static state reset, as a new process).</summary>
	void Start() { Boot(_data); }

	/// <summary>From a start to the stage's play: policy (on a first start), sign-in, the lobby, the stage's start popup.</summary>
	void ToStage(int stage)
	{
		Start();
		ToLobby();
		Click(stage.ToString());
		Click("Start");
		Engine.Run(200);
		if (null != Find("Tutorial Pop Up(Clone)"))
		{
			Click("OK");
			Engine.Run(120);
		}
		Assert.Equal("USER_INPUT", Step());
	}

	/// <summary>Waits for the match hint (shown after a few idle seconds) and makes the move it shows.</summary>
	static void FollowHint()
	{
		RunUntil(() => Text("Rows/Hint").StartsWith("drag "), 240);
		string[] w = Text("Rows/Hint").Split(' ');
		Drag(w[1], Math.Sign(int.Parse(w[3])), Math.Sign(int.Parse(w[4])));
	}

	static string Step()
	{
		return InstanceAvatar.Get<StageManager>().GetCurrStep.name;
	}

	static string Rows()
	{
		string rows = string.Empty;
		for (int y = 7; y >= 0; --y)
			rows += Text("Rows/Row " + y) + "\n";
		return rows;
	}

	static void RunUntil(Func<bool> done, int max)
	{
		GameHost.RunUntil(done, max, () => "not reached in " + max + " frames; " + (null != InstanceAvatar.Get<StageManager>() ? "step " + Step() + ", turns " + Text("Turns/Value") + "\n" + Rows() : "scene " + Scene));
	}

	// ---- jobs ----

	[Fact]
	public void BombsAreMadeByLinesShapesAndSquares_AndFired_TwoRocketsSwappedMakeACross()
	{
		ToStage(2);
		Drag("2,6", 0, 1);
		Assert.Equal("4 5 1[2002] 3 5 2 4 5[2002]", Text("Rows/Row 7"));
		Drag("2,4", -1, 0);
		Assert.Equal("2 2008 5 4 1 4 5 2", Text("Rows/Row 3"));
		// the wagon, dragged over the block below it, takes it (the 5 under that is another colour)
		Drag("1,3", 0, -2);
		Assert.Equal("USER_INPUT", Step());
		Assert.DoesNotContain("2008", Rows());
		Assert.Equal("2 3 5 4 1 4 5 2", Text("Rows/Row 3"));
		Drag("7,3", 0, -1);
		Assert.Equal("4 4 1 4 4 3 1 2[2004]", Text("Rows/Row 0"));

		// two rockets swapped together make a cross that takes its row and column; the wide bomb in that
		// column goes off too
		Assert.EndsWith(" 5[2002]", Text("Rows/Row 5"));
		Assert.EndsWith(" 3[2001]", Text("Rows/Row 4"));
		Drag("7,4", 0, 1, 200);
		Assert.Equal("USER_INPUT", Step());
		Assert.DoesNotContain("[2001]", Rows());
		Assert.DoesNotContain("[2004]", Rows());
		Assert.Contains("1[2002]", Rows());

		Drag("2,1", 0, -1);
		RunUntil(() => "USER_INPUT" == Step(), 300);
		Assert.StartsWith("1 2 2005 ", Text("Rows/Row 0"));

		// the rainbow swapped with a 1 takes every 1; the rocket among them fires its column
		int score = int.Parse(Text("Score/Value").Replace(",", ""));
		Drag("2,0", 0, 1, 300);
		Assert.Equal("USER_INPUT", Step());
		Assert.DoesNotContain("2005", Rows());
		Assert.DoesNotContain("[2002]", Rows());
		Assert.DoesNotContain(".", Rows());
		Assert.True(int.Parse(Text("Score/Value").Replace(",", "")) > score + 200);
	}

	[Fact]
	public void SwapIntoAMatchClearsFallsAndRefills_ASwapWithoutMatchGoesBack()
	{
		ToStage(3);
		Assert.Equal("2 2 1 2 4 5 1 3", Text("Rows/Row 2"));
		Assert.Equal("10", Text("Turns/Value"));
		Assert.Equal("6", Text("Missions/Grid/0_000/Left"));

		Drag("2,2", 1, 0);

		Assert.Equal("USER_INPUT", Step());
		Assert.NotEqual("2 2 1 2 4 5 1 3", Text("Rows/Row 2"));
		Assert.DoesNotContain(".", Rows());
		Assert.Equal("9", Text("Turns/Value"));
		// the cleared blocks fly to the mission counter, which counts down as they arrive
		RunUntil(() => "3" == Text("Missions/Grid/0_000/Left"), 90);
		Assert.NotEqual("0", Text("Score/Value"));

		// Swapping two blocks that make no line: they go back and the turn is not used.
		string before = Rows();
		string score = Text("Score/Value");
		Drag("0,0", 1, 0);
		Assert.Equal("USER_INPUT", Step());
		Assert.Equal(before, Rows());
		Assert.Equal("9", Text("Turns/Value"));
		Assert.Equal(score, Text("Score/Value"));
	}

	[Fact]
	public void ClearShowsClearWaitBonusTurnAndTheClearPopup_TheNextStageOpensAndIsSaved()
	{
		ToStage(3);
		Drag("2,2", 1, 0);
		Drag("4,5", 1, 0, 30);

		RunUntil(() => null != Find("Popup_IngameMissionClearWait"), 120);
		RunUntil(() => "BONUS_TURN" == Step(), 120);
		RunUntil(() => null != Find("Popup_IngameMissionClear"), 1500);
		Engine.Run(90);
		Assert.Equal("Stage 3", Text("Popup_IngameMissionClear/Title"));
		Assert.True(int.Parse(Text("Popup_IngameMissionClear/Score").Replace(",", "")) >= 300);
		Assert.NotNull(Find("Star 3"));
		Assert.Equal("0", Text("Popup_IngameMissionClear/Rewards/Coins"));
		Assert.Equal("1", Text("Pickaxe/Count"));
		Assert.Equal(4, Singleton<UserInfoManager>.Instance.StageIndex);

		Click("Next");
		Engine.Run(150);
		Assert.Equal("STAGE 4", Text("Popup_StageStart/StageNumber"));

		// A new start reads the save: stage 3 is cleared and stage 4 is the current one.
		ToStage(4);
		Assert.NotNull(Singleton<UserInfoManager>.Instance.GetStageClearInfo(3));
		Assert.Equal("Stage 4", InstanceAvatar.Get<StageManager>().SD.Title);
	}

	/// <summary>Clears stage 3 (the test player's current stage) and opens stage 4 from the clear popup.</summary>
	void ClearStage3()
	{
		ToStage(3);
		Drag("2,2", 1, 0);
		Drag("4,5", 1, 0, 30);
		RunUntil(() => null != Find("Popup_IngameMissionClear"), 1500);
		Click("Next");
		Engine.Run(150);
		Click("Start");
		Engine.Run(200);
		Assert.Equal("Stage 4", InstanceAvatar.Get<StageManager>().SD.Title);
	}

	[Fact]
	public void OutOfTimeShowsFailWait_ContinueWithGems_AdRefused_ThenFailOKRestartsAndExits()
	{
		ClearStage3();
		Assert.Equal("sec", Text("Turns/Unit"));
		int seconds = int.Parse(Text("Turns/Value"));
		Engine.Run(60);
		Assert.Equal((seconds - 2).ToString(), Text("Turns/Value"));
		RunUntil(() => null != Find("Popup_IngameMissionFailWait"), 200);
		Assert.Equal("STAGE_MISSION_FAIL", Step());
		Assert.Equal("30", Text("Popup_IngameMissionFailWait/Gems"));
		Assert.Equal("No ad to watch now", Text("Re Start Ads/Can not See ADS ment"));

		// no ad is ready: the ad button does nothing
		Click("Re Start Ads");
		Assert.NotNull(Find("Popup_IngameMissionFailWait"));

		// too few gems: the shortage message, nothing spent
		Singleton<UserInfoManager>.Instance.Cash = 5;
		Click("Continue");
		Click("OK");
		Assert.Equal("You need more gems.", Text("MessageBox(Clone)/Comment"));
		Assert.Equal(5, Singleton<UserInfoManager>.Instance.Cash);
		Click("MessageBox(Clone)/OK");
		Assert.NotNull(Find("Popup_IngameMissionFailWait"));
		Singleton<UserInfoManager>.Instance.Cash = 30;

		Click("Continue");
		Assert.Equal("Use 10 gems to keep playing?", Text("MessageBox(Clone)/Comment"));
		Click("OK");
		Assert.Equal("USER_INPUT", Step());
		Assert.Equal(20, Singleton<UserInfoManager>.Instance.Cash);
		Assert.Equal("15", Text("Turns/Value"));

		// out of time again; the countdown runs out: fail OK
		RunUntil(() => null != Find("Popup_IngameMissionFailWait"), 600);
		RunUntil(() => null != Find("Popup_IngameMissionFailOK"), 240);
		Assert.Equal("STAGE_MISSION_FAIL_OK", Step());

		int picks = Singleton<UserInfoManager>.Instance.PickAxe;
		Click("Restart");
		RunUntil(() => null != InstanceAvatar.Get<StageManager>() && "USER_INPUT" == Step(), 300);
		Assert.Equal(picks - 1, Singleton<UserInfoManager>.Instance.PickAxe);

		// out of time again: give up, then exit to the map
		RunUntil(() => null != Find("Popup_IngameMissionFailWait"), 400);
		Click("GiveUp");
		Assert.Equal("Give up this stage?", Text("MessageBox(Clone)/Comment"));
		Click("OK");
		Click("Exit");
		Engine.Run(150);
		Assert.Equal(IntroScene.LobbyScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TimeRunningOutWhileTheItemWindowIsOpenFailsTheStageWhenItCloses()
	{
		ClearStage3();
		Click("Item 1010");
		Engine.Run(400);
		Assert.Equal("0", Text("Turns/Value"));
		Click("Cancel");
		RunUntil(() => null != Find("Popup_IngameMissionFailWait"), 30);
		Assert.Equal("STAGE_MISSION_FAIL", Step());
	}

	[Fact]
	public void OptionsPauseTheStage_SoundSwitchesOff_RestartAndGiveUp()
	{
		ToStage(3);
		Click("Option");
		Assert.Equal("STAGE 3", Text("Popup_IngameOption/Title"));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Find("Sound").transform.Find("State").GetComponent<UIToggle>().value);

		Click("Sound");
		Assert.False(Singleton<GamePrefManager>.Instance.OnOffEffectSound);
		Assert.False(Find("Sound").transform.Find("State").GetComponent<UIToggle>().value);
		Click("Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Find("Popup_IngameOption"));

		int picks = Singleton<UserInfoManager>.Instance.PickAxe;
		Drag("2,2", 1, 0);
		Click("Option");
		Click("Restart");
		Engine.Run(200);
		Assert.Equal("USER_INPUT", Step());
		Assert.Equal("10", Text("Turns/Value"));
		Assert.Equal(picks - 1, Singleton<UserInfoManager>.Instance.PickAxe);

		Click("Option");
		Click("GiveUp");
		Engine.Run(150);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(IntroScene.LobbyScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	static void Press(string cell)
	{
		GameObject go = Find(cell);
		Assert.True(go != null, "no block at " + cell);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Engine.Frame();
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Engine.Run(5);
	}

	[Fact]
	public void TheBlackHoleItemTakesEveryBlockOfAKind_WithNoneLeftItIsBought()
	{
		ToStage(3);
		Click("Item 1010");
		Assert.Equal("NONE_BLOCK_CONTROLL", Step());
		Assert.Equal("1", Text("UseItemUI/Count"));

		// Use before picking a block: the item asks for a block first
		Click("Use");
		Assert.Equal("Pick a block first.", Text("Production_ShowMessage(Clone)/Message"));
		int threes = Rows().Split('3').Length;
		Press("3,3");
		Click("Use");
		Engine.Run(150);
		Assert.Equal("USER_INPUT", Step());
		Assert.True(Rows().Split('3').Length < threes - 5);
		Assert.NotEqual("0", Text("Score/Value"));
		Assert.Equal(0, Singleton<UserInfoManager>.Instance.MyUser.GetItem(1010));

		// none left: the buy popup, paid in gems
		Click("Item 1010");
		Assert.Equal("Black hole", Text("Buy Start Item(Clone)/Name"));
		Click("Buy 1");
		Assert.Equal(20, Singleton<UserInfoManager>.Instance.Cash);
		Assert.Equal(1, Singleton<UserInfoManager>.Instance.MyUser.GetItem(1010));
		Click("Item 1010");
		Assert.Equal("1", Text("UseItemUI/Count"));
		Click("Cancel");
		Assert.Equal("USER_INPUT", Step());
	}

	[Fact]
	public void ItemsTheStageDoesNotAllowShowLocked_AndCannotBeBought()
	{
		ToStage(3);
		Assert.Equal("1", Text("Item 1010/Count/Label"));
		Assert.Equal("10", Text("Item 1010/Price"));
		Assert.Equal("icon_dia_01", Find("Item 1010/Price/Currency").GetComponent<UISprite>().spriteName);
		Assert.Null(Find("Item 1010/Lock"));
		Assert.Equal("150", Text("Item 1006/Price"));
		Assert.NotNull(Find("Item 1006/Lock"));
		Assert.Null(Find("Item 1006/Count"));

		int coins = Singleton<UserInfoManager>.Instance.Coin;
		Click("Item 1006");
		Assert.Null(Find("Buy Start Item(Clone)"));
		Assert.Equal(coins, Singleton<UserInfoManager>.Instance.Coin);
	}

	/// <summary>Plays a story stage file straight from the lobby (as Popup_StageStart's reply does), for
	/// the stages a new player has not opened yet.</summary>
	void ToStageFile(int stage)
	{
		Start();
		ToLobby();
		GameInfo info = Singleton<GameInfo>.Instance;
		info.PlayStageID = stage;
		info.PlayStagePath = Singleton<XmlManager>.Instance.GetXml("StageMapInfo").GetString(stage, "Path");
		info.StageType = eStageType.STORY;
		SceneChanger.Scene("StageTest", true);
		Engine.Run(200);
		Assert.Equal("USER_INPUT", Step());
	}

	[Fact]
	public void ImageMatchMissionCountsTheShapesInOrder()
	{
		ToStageFile(5);
		Assert.Equal("Stage 5", InstanceAvatar.Get<StageManager>().SD.Title);
		StageMission mission = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
		Assert.Equal(StageMission.eMissionType.ImageMatch, mission.MissionType);

		// a line of three across, then (following the hints) one up and down
		Drag("2,2", 1, 0);
		Assert.Equal(1, mission.GetCurrClearCount(1));
		for (int i = 0; i < 8 && false == mission.IsMissionClear(); ++i)
			FollowHint();
		Assert.True(mission.IsMissionClear());
		RunUntil(() => null != Find("Popup_IngameMissionClear"), 1500);
	}

	[Fact]
	public void NoMoveLeftShufflesTheBoard()
	{
		ToStageFile(7);
		// the only move; the gravel that falls in cannot match, so no move is left after it
		Drag("5,0", 0, 1, 10);
		RunUntil(() => null != Find("Production_BlockRelocation(Clone)"), 200);
		Engine.Frame();
		Assert.Equal("No moves left! The blocks are shuffled.", Text("Production_BlockRelocation(Clone)/Message"));
		RunUntil(() => "USER_INPUT" == Step(), 300);
		Assert.Contains("7", Rows());
		RunUntil(() => Text("Rows/Hint").StartsWith("drag "), 240);
	}

	[Fact]
	public void Stage7IsClearedAfterTheShuffle_Stage8FollowsOnTheMap()
	{
		Start();
		ToLobby();
		Singleton<UserInfoManager>.Instance.MyUser.Episode = 2;
		Singleton<UserInfoManager>.Instance.StageIndex = 7;
		ReloadLobby();
		Click("7");
		Click("Start");
		Engine.Run(200);
		Drag("5,0", 0, 1, 10);
		RunUntil(() => null != Find("Production_BlockRelocation(Clone)"), 200);
		StageMission mission = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
		for (int i = 0; i < 9 && false == mission.IsMissionClear(); ++i)
			FollowHint();
		RunUntil(() => null != Find("Popup_IngameMissionClear"), 1500);
		Click("Next");
		Engine.Run(150);
		Assert.Equal("STAGE 8", Text("Popup_StageStart/StageNumber"));
	}

	[Fact]
	public void ObstaclesTakeHitsFromMatchesBesideThem_ACoverFreesItsBlock()
	{
		ToStageFile(6);
		Assert.Equal("3/1004 1001 5 1 3 4 5 1", Text("Rows/Row 1"));
		BlockManager board = InstanceAvatar.Get<BlockManager>();
		Block rock = board.GetBlock(1, 1, 1);
		Assert.Equal(2, rock.HP);
		Assert.False(board.GetBlock(0, 1, 1).hasAttribute(Block.eAttribute.Swap));

		// the line of 2s between the two rocks: each rock is hit once, the cover beside it goes
		Drag("2,2", 1, 0);
		Assert.Equal(1, rock.HP);
		Assert.Equal(1, board.GetBlock(1, 3, 1).HP);
		Assert.DoesNotContain("1004", Rows());
		Assert.True(board.GetBlock(0, 1, 1).hasAttribute(Block.eAttribute.Swap));
	}

	[Fact]
	public void StartPowerUpsChosenInTheStartPopupArePlayedAndSpent()
	{
		Start();
		ToLobby();
		Click("3");
		int extraTurns = Singleton<UserInfoManager>.Instance.MyUser.GetItem(1001);
		Click("Item1001");
		Click("Item1003");
		Click("Start");
		RunUntil(() => null != InstanceAvatar.Get<StageManager>() && "USER_INPUT" == Step(), 400);

		Assert.Equal("13", Text("Turns/Value"));
		Assert.Contains("[200", Rows());
		Assert.Equal(extraTurns - 1, Singleton<UserInfoManager>.Instance.MyUser.GetItem(1001));
	}

	[Fact]
	public void TheScoreUpPowerUpMultipliesTheClearScore()
	{
		Start();
		ToLobby();
		Click("3");
		Click("Item1002");
		Click("Buy1");
		Click("Item1002");
		Click("Start");
		RunUntil(() => null != InstanceAvatar.Get<StageManager>() && "USER_INPUT" == Step(), 400);
		Drag("2,2", 1, 0);
		Drag("4,5", 1, 0, 30);
		RunUntil(() => null != Find("Popup_IngameMissionClear"), 1500);
		Engine.Run(90);
		// 1,850 without it; Item.xml 1002 EffectValue 150 (%)
		Assert.Equal("2,775", Text("Popup_IngameMissionClear/Score"));
	}

	[Fact]
	public void APackmanEatsABlockBesideItEachTurnAndLeavesGravel()
	{
		ToStageFile(8);
		Assert.Equal("4 5 1 3 4 3001 1 3", Text("Rows/Row 3"));
		Assert.Equal(1, InstanceAvatar.Get<MonsterManager>().hasMonsters ? 1 : 0);

		Drag("2,2", 1, 0, 120);
		Assert.Equal("USER_INPUT", Step());
		Assert.NotEqual("3001", InstanceAvatar.Get<BlockManager>().GetBlock(5, 3, 1).StrBlock);
		Assert.Equal("7", InstanceAvatar.Get<BlockManager>().GetBlock(5, 3, 1).StrBlock);
		Assert.Contains("3001", Rows());
	}

	[Fact]
	public void DynamiteCountsTheTurnsDownAndFailsTheStageAtZero()
	{
		ToStageFile(9);
		Assert.EndsWith(" 3[1010]", Text("Rows/Row 7"));
		UILabel count = InstanceAvatar.Get<BlockManager>().GetBlock(7, 7, 1).GetComponentInChildren<BlockComponent_Dynamite>()._uiCount;
		Assert.Equal("3", count.text);

		Drag("2,2", 1, 0, 120);
		Assert.Equal("2", count.text);
		Drag("4,5", 1, 0, 120);
		FollowHint();
		// at zero it goes off: no continue is offered
		RunUntil(() => null != Find("Popup_IngameMissionFailOK"), 300);
		Assert.Null(Find("Popup_IngameMissionFailWait"));
	}
}

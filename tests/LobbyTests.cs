using System;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The lobby map's jobs as the program runs them: from the start (policy, sign-in, offline login) to the map
/// "MineCrush", then taps on the map, its menus and popups. Where a job needs progress the local test player
/// does not have (a cleared episode, friends' help), the test gives it to the player and reloads the map, as
/// a later start on that save would show it.
/// </summary>
[Collection("Engine")]
public class LobbyTests : IDisposable
{
	readonly string _data = NewDataDir("lobby");

	public void Dispose() { DeleteDir(_data); }

	// ---- a start of the program (GameHost), the day's reward closed ----

	void ToLobby() { StartToLobby(_data); }

	static void ReloadLobby()
	{
		GameHost.ReloadLobby();
		CloseDailyReward();
	}

	/// <summary>Stages 1..last cleared with this score each (100000: three stars), the player at stage last.</summary>
	static void Cleared(long last, int score)
	{
		for (long id = 1; id <= last; ++id)
		{
			StageClearInfo clear = new StageClearInfo();
			clear.ID = id;
			clear.BestScore = score;
			clear.UpdateStar();
			Info.AddStageClear(clear);
		}
		Info.StageIndex = last;
	}

	// ---- tap a stage, start it ----

	[Fact]
	public void TappingAStageShowsItsStartPopup_StartTakesAPickaxeAndPlays()
	{
		ToLobby();
		Click("1");
		Assert.Equal("STAGE 1", Text("Popup_StageStart", "StageNumber"));
		Assert.Equal(SlXmlMgr.Instance.GetUIText(100001), Text("Popup_StageStart", "MissionDesc"));
		Assert.Equal("turn", Text("GameTime", "Comment"));
		Assert.NotNull(Find("Stars1"));
		Assert.NotNull(Find("Item1001"));
		Click("Popup_StageStart", "Close");

		// a stage not cleared shows no stars (the last popup's do not stay), and a locked stage does not open
		Click("3");
		Assert.Equal("STAGE 3", Text("Popup_StageStart", "StageNumber"));
		Assert.Null(Find("Stars1"));
		Click("Popup_StageStart", "Close");
		Click("4");
		Assert.Null(Find("Popup_StageStart"));

		Assert.Equal(5, Info.PickAxe);
		Click("3");
		Click("Popup_StageStart", "Start");
		RunUntil(() => Scene == "StageTest");
		Assert.Equal(4, Info.PickAxe);
		Assert.Equal(3, Singleton<GameInfo>.Instance.PlayStageID);
		Assert.Equal("StageTest", Scene);
	}

	[Fact]
	public void StartWithNoPickaxeShowsTheRefillTime_ItsShopButtonOpensTheShopThenTheStageAgain()
	{
		ToLobby();
		Info.PickAxe = 0;
		Click("3");
		Click("Popup_StageStart", "Start");
		Assert.Equal(IntroScene.LobbyScene, Scene);
		Assert.NotNull(Find("Popup_NotEnoughPickAxe"));
		Assert.Matches("^(29:59|30:00)$", Text("Popup_NotEnoughPickAxe", "Time"));

		Click("Popup_NotEnoughPickAxe", "Shop");
		Engine.Run(10);
		Assert.Null(Find("Popup_NotEnoughPickAxe"));
		Assert.Null(Find("Popup_StageStart"));
		Assert.NotNull(Find("ShopUI(Clone)"));
		Click("ShopUI(Clone)", "Close");
		Assert.Equal("STAGE 3", Text("Popup_StageStart", "StageNumber"));
	}

	// ---- pickaxes refill ----

	[Fact]
	public void PickaxesRefillWhenTheTimeComes_NotAboveTheMaximum()
	{
		ToLobby();
		Info.PickAxe = 3;
		Engine.Run(2);
		Assert.Equal("3", Text("PickAxe", "Count"));
		Assert.Matches("^(29:59|30:00)$", Text("PickAxe", "Time"));

		// the refill time comes: one pickaxe, and the next one 30 minutes on
		PickAxeTimer.Instance.TargetDT = DateTime.UtcNow.AddSeconds(-1);
		Engine.Run(2);
		Assert.Equal(4, Info.PickAxe);
		Assert.Equal("4", Text("PickAxe", "Count"));
		Assert.Matches("^(29:5[89]|30:00)$", Text("PickAxe", "Time"));

		// pickaxes due while the game was off come at the next start (the saved refill time)
		Info.PickAxe = 2;
		Info.MyUser.PrivateData.nextPickaxeTime = DateTime.UtcNow.AddSeconds(-1900).Ticks;
		Info.MyUser.SaveToLocal();
		ToLobby();
		Assert.Equal(4, Info.PickAxe);
		Assert.Equal("4", Text("PickAxe", "Count"));

		// full: no more, and the time reads 00:00
		Info.PickAxe = 5;
		PickAxeTimer.Instance.TargetDT = DateTime.UtcNow.AddSeconds(-1);
		Engine.Run(2);
		Assert.Equal(5, Info.PickAxe);
		Assert.Equal("00:00", Text("PickAxe", "Time"));
	}

	// ---- episodes ----

	[Fact]
	public void EpisodeListShowsTheOpenEpisodes_ASlotMovesTheMapThere()
	{
		ToLobby();
		Click("EpisodeList");
		Assert.Equal("Ep 1", Text("00000", "Episode"));
		Assert.Equal("02/15", Text("00000", "Stars"));
		Assert.Null(Find("00001"));
		Click("Popup_EpisodeList(Clone)", "Close");

		// with episode 2 open, the list holds both; Ep 1 moves the map down to stage 1
		User me = Info.MyUser;
		me.Episode = 2;
		Cleared(5, 100000);
		Info.StageIndex = 6;
		ReloadLobby();
		Transform map = Find("Map").transform;
		float atStage6 = map.localPosition.y;
		Click("EpisodeList");
		Assert.NotNull(Find("00001"));
		Click("00000");
		Engine.Run(10);
		Assert.Null(Find("Popup_EpisodeList(Clone)"));
		Assert.True(map.localPosition.y > atStage6 + 500f, "the map did not move down to episode 1: " + map.localPosition.y + " from " + atStage6);
	}

	[Fact]
	public void LockAtTheEndOfAClearedEpisodeOpensTheNextForStars()
	{
		ToLobby();
		Cleared(5, 100000);
		ReloadLobby();
		int gems = Info.Cash;
		Click("map 0001", "Lock");
		Assert.Equal("15/10", Text("StarDust", "StarCount"));
		Assert.Null(Find("OpenDia"));
		Click("PopUp_Epidode_Open(Clone)", "Open");
		Assert.Null(Find("PopUp_Epidode_Open(Clone)"));
		Assert.Equal(2, Info.MyUser.Episode);
		Assert.Equal(6, Info.StageIndex);
		Assert.Equal(gems, Info.Cash);
		Engine.Run(40);
		Assert.Equal(SlXmlMgr.Instance.GetUIText(16605), Message());
		Click("OK");
		Click("6");
		Assert.Equal("STAGE 6", Text("Popup_StageStart", "StageNumber"));
	}

	[Fact]
	public void NextEpisodeOpensForGems_NotWithTooFew()
	{
		ToLobby();
		Cleared(5, 0);
		Info.Cash = 10;
		ReloadLobby();
		Click("map 0001", "Lock");
		Assert.Equal("5/10", Text("StarDust", "StarCount"));
		Assert.Equal("X 20", Text("OpenDia", "NeedDia"));
		Click("PopUp_Epidode_Open(Clone)", "Open");
		Assert.Equal(1, Info.MyUser.Episode);
		Click("BuyOpen");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(16608), Message());
		Click("MessageBox(Clone)", "OK");
		Assert.Equal(1, Info.MyUser.Episode);

		Info.Cash = 25;
		Click("BuyOpen");
		Assert.Equal(2, Info.MyUser.Episode);
		Assert.Equal(5, Info.Cash);
	}

	[Fact]
	public void NextEpisodeOpensWithThreeFriendsHelp()
	{
		ToLobby();
		Cleared(5, 0);
		Info.MyUser._episodeHelps.AddRange(new[] { "FakeUser01", "FakeUser02", "FakeUser03" });
		ReloadLobby();
		int gems = Info.Cash;
		Click("map 0001", "Lock");
		Assert.True(Find("FriendHelp").transform.Find("Complete").GetComponent<UIToggle>().value);
		Assert.Null(Find("StarDust"));
		Click("PopUp_Epidode_Open(Clone)", "Open");
		Assert.Equal(2, Info.MyUser.Episode);
		Assert.Equal(gems, Info.Cash);
		Assert.Empty(Info.MyUser._episodeHelps);
	}

	[Fact]
	public void LockOfAnEpisodeNotClearedOpensNothing()
	{
		ToLobby();
		Click("map 0001", "Lock");
		Assert.Null(Find("PopUp_Epidode_Open(Clone)"));
	}

	// ---- stage slots ----

	[Fact]
	public void StageSlotIsBoughtWithGems_TooFewGemsGoToTheShop_TheMaximumSaysSo()
	{
		ToLobby();
		Info.Cash = 30;
		Click("MyMaps");
		Click("OK");
		Engine.Run(60);
		Click("BuySlot");
		Assert.Equal("1", Text("Popup_BuyStage", "HaveSlots"));
		Click("Popup_BuyStage", "Buy");
		Assert.Equal(2, Info.MyUser.MaxStageSlot);
		Assert.Equal(20, Info.Cash);

		Info.Cash = 5;
		Click("BuySlot");
		Click("Popup_BuyStage", "Buy");
		Assert.Equal(2, Info.MyUser.MaxStageSlot);
		Assert.NotNull(Find("04. N_Not enough Diamond(Clone)"));
		Click("04. N_Not enough Diamond(Clone)", "Close");

		Info.MyUser.MaxStageSlot = Singleton<StringData>.Instance.GetInt("MaxUserStageSlot");
		Info.Cash = 30;
		Click("BuySlot");
		Click("Popup_BuyStage", "Buy");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(10575), Message());
		Assert.Null(Find("Popup_BuyStage"));
		Assert.Equal(30, Info.Cash);
	}

	// ---- options and the back key ----

	[Fact]
	public void OptionsSwitchTheSound_BackKeyClosesTheNewestFirst()
	{
		ToLobby();
		Click("Option");
		Click("EffectSound");
		Assert.False(Singleton<GamePrefManager>.Instance.OnOffEffectSound);
		Assert.Equal("False", PlayerPrefs.GetString("onoffeffectsound"));
		Click("EffectSound");
		Assert.True(Singleton<GamePrefManager>.Instance.OnOffEffectSound);

		// a message box over two popups: the back key takes the box, then the newest popup, then the next
		Click("3");
		Popup_MessageBox.Create("test");
		Engine.Run(2);
		Input.PressKey(KeyCode.Escape);
		Engine.Run(2);
		Assert.Null(Find("MessageBox(Clone)"));
		Assert.NotNull(Find("Popup_StageStart"));
		Input.PressKey(KeyCode.Escape);
		Engine.Run(2);
		Assert.Null(Find("Popup_StageStart"));
		Assert.NotNull(Find("Popup_Option"));
		Input.PressKey(KeyCode.Escape);
		Engine.Run(2);
		Assert.Null(Find("Popup_Option"));
		Assert.Equal(1f, Time.timeScale);
		Input.PressKey(KeyCode.Escape);
		Engine.Run(2);
		Assert.Equal(SlXmlMgr.Instance.GetUIText(10573), Message());
	}

	// ---- after a clear ----

	[Fact]
	public void AfterAClearThePlayerWalksToTheNextStage()
	{
		ToLobby();
		Cleared(3, 100000);
		Info.StageIndex = 4;
		Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.UpdateStagePos;
		Engine.LoadScene(IntroScene.LobbyScene);
		Engine.Run(2);
		GameObject player = null;
		for (int i = 0; i < 150 && (player = Find("StagePlayerPoint")) != null && player.transform.parent.parent.name != "3"; i++)
			Engine.Run(1);
		Assert.Equal("3", player.transform.parent.parent.name);
		Assert.NotNull(Find("Block"));
		Engine.Run(60);
		Assert.Equal("4", Find("StagePlayerPoint").transform.parent.parent.name);
		Assert.Null(Find("Block"));
	}

	[Fact]
	public void ReviewPromptAtTheStageStringDataNames_ReviewingMailsTheGift()
	{
		ToLobby();
		Assert.Equal(5, Singleton<StringData>.Instance.GetInt("ActReview"));
		Cleared(4, 100000);
		Info.StageIndex = 5;
		Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.UpdateStagePos;
		Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.Review;
		ReloadLobby();
		Assert.NotNull(Find("Popup_Review"));
		Click("Popup_Review", "Review");
		Engine.Run(5);
		Assert.Null(Find("Popup_Review"));
		Assert.Equal(SlXmlMgr.Instance.GetUIText(10022), Message());
		Assert.Equal(1, Singleton<GamePrefManager>.Instance.hasPreview());

		// once reviewed, the prompt does not come again
		Click("OK");
		Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.Review;
		ReloadLobby();
		Assert.Null(Find("Popup_Review"));
	}

	[Fact]
	public void MainTutorialsOpenPastTheStagesTheCodeNames()
	{
		ToLobby();
		Engine.Run(10);
		Assert.Null(Find("Tutorial System Pop Up(Clone)"));

		Info.MyUser.Episode = 2;
		Cleared(5, 100000);
		Info.StageIndex = 6;
		ReloadLobby();
		Assert.True(Find("Tutorial System Pop Up(Clone)").transform.Find("Page1").gameObject.activeSelf);
		Click("Tutorial System Pop Up(Clone)", "Close");
		Assert.Equal(1, Info.MyUser.mainTutorial);
		Engine.Run(10);
		Assert.Null(Find("Tutorial System Pop Up(Clone)"));
	}
}

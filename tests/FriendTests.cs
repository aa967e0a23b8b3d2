/*
 * Drives the game through GameHost on this test's own data directory, clicks UI object paths, and
 * asserts on the popups, scene and player state that result. Each test boots with Start, SignedIn
 * or OpenGoldiesStage, and each of these builds on the previous one. The FacebookSdk switches
 * CancelLogIn and FailProfile are static and shared by every test, so Dispose clears both and
 * deletes the data directory. The "Engine" collection keeps xUnit from running these tests in
 * parallel with the other tests that share the engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The friend features as the program runs them from the start: the Facebook gate and sign-in (the SDK
/// stand-in's test account, whose friends are the local test players), the friend list with pickaxe
/// gifts, refresh, invite and pictures, the friends on the map, the episode help requests and their
/// answers, the friends' stages (shovels, StageTest and back) and the friendship reward.
/// </summary>
[Collection("Engine")]
public class FriendTests : IDisposable
{
	/// <summary>
	/// Paths are joined by concatenation, so each prefix ends in a slash and callers append only
	/// the child's name.
	/// </summary>
	const string Lobby = "UI Root/Popups/";
	const string Maps = Lobby + "MapEditor(Clone)/Popup_FriendMapList/";
	const string StartPop = Lobby + "MapEditor(Clone)/Popup_FriendStageStartPop/";
	/// <summary>
	/// xUnit builds a new instance for each test, so each test boots on a fresh directory of its
	/// own.
	/// </summary>
	readonly string _data = NewDataDir("friends");

	public void Dispose()
	{
		// These flags are static, so a test that set one and then failed an assertion would
		// otherwise leave it set for the next test.
		FacebookSdk.CancelLogIn = false;
		FacebookSdk.FailProfile = false;
		DeleteDir(_data);
	}

	// ---- a start of the program (GameHost) ----

	void Start() { Boot(_data); }

	/// <summary>The lobby, signed in to Facebook through a friend gate (menu, prompt, OK).</summary>
	void SignedIn(string menu = "Friends")
	{
		// The menu button raises the Facebook prompt, and its OK signs in and opens what that menu
		// leads to: the friend list, the help request popup or the friend map list.
		Start();
		ToLobby();
		Click(menu);
		Click("UI Root/PopupPosition/MessageBox(Clone)/OK");
	}

	static string Message { get { return Text("UI Root/PopupPosition/MessageBox(Clone)/Comment"); } }
	/// <summary>
	/// One child per listed row, so the child count is the row count.
	/// </summary>
	static int Rows(string grid) { return Find(grid).transform.childCount; }

	// ---- the gate and the sign-in ----

	[Fact]
	public void FriendGateAsksForFacebook_SignInOpensTheFriendList()
	{
		Start();
		ToLobby();
		Click("Friends");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(13032), Message);
		Assert.Null(Find(Lobby + "Popup_FriendList"));
		Click("UI Root/PopupPosition/MessageBox(Clone)/OK");
		Assert.True(MonoSingleton<MCFacebook>.Instance.IsAuthentication);
		// Four rows, one per friend of the signed-in account.
		Assert.Equal(4, Rows(Lobby + "Popup_FriendList/Scroll/Grid"));
		Assert.Equal("Digger", Text(Lobby + "Popup_FriendList/Scroll/Grid/Friend Digger/Name"));
		Assert.Equal("2", Text(Lobby + "Popup_FriendList/Scroll/Grid/Friend Digger/Stage"));
	}

	[Fact]
	public void ClosedFriendContentsAreNotOpenYet()
	{
		Start();
		ToLobby();
		string table = File.ReadAllText(Path.Combine(GameHost.CheckoutRoot, "Assets/06. Xml/StringData.xml"));
		// Reloads StringData with the IsOpenContentsFacebook switch set to false. Replace changes
		// nothing when the exact attribute text is not found, so a change in the file's spacing
		// would leave the content open and fail the test.
		Singleton<XmlManager>.Instance.GetXml(StringData.Table).LoadXmlFromText(table.Replace("\"IsOpenContentsFacebook\" Data=\"true\"", "\"IsOpenContentsFacebook\" Data=\"false\""));
		Click("Friends");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(10037), Message);
		// No action was kept to run after a sign-in.
		Assert.Null(MonoSingleton<MCFacebook>.Instance.reserveCallBack);
	}

	[Fact]
	public void ClosingTheLoginDialogOrAFailedProfileOpensNothing()
	{
		Start();
		ToLobby();
		FacebookSdk.CancelLogIn = true;
		Click("Friends");
		Click("UI Root/PopupPosition/MessageBox(Clone)/OK");
		Assert.False(MonoSingleton<MCFacebook>.Instance.IsAuthentication);
		Assert.Null(MonoSingleton<MCFacebook>.Instance.reserveCallBack);
		Assert.Null(Find(Lobby + "Popup_FriendList"));

		// FacebookLoginStep.cs:91 logged out without an answer: the waiting indicator stayed up
		FacebookSdk.CancelLogIn = false;
		// This time the login goes through, but the profile request fails.
		FacebookSdk.FailProfile = true;
		Click("Friends");
		Click("UI Root/PopupPosition/MessageBox(Clone)/OK");
		Assert.False(Popup_Process_Indicator.Instance.gameObject.activeSelf);
		Assert.False(MonoSingleton<MCFacebook>.Instance.IsAuthentication);
		Assert.Null(MonoSingleton<MCFacebook>.Instance.reserveCallBack);
		Assert.Null(Find(Lobby + "Popup_FriendList"));
	}

	[Fact]
	public void NextStartSignsInAgain_AFailedLoginReportsFalse()
	{
		SignedIn();
		// The second start on the same save signs in without the gate and loads the friend list.
		Start();
		ToLobby();
		Assert.True(MonoSingleton<MCFacebook>.Instance.IsReqFriendList);
		Assert.NotNull(Singleton<UserInfoManager>.Instance.GetFBUser("fbFakeUser01"));

		// FacebookLoginStep.cs:17 went on as signed in when the login failed
		FacebookSdk.CancelLogIn = true;
		// With the login now cancelled, the third start's sign-in fails, so no friend list is
		// requested and no friend users are kept.
		Start();
		ToLobby();
		Assert.False(MonoSingleton<MCFacebook>.Instance.IsReqFriendList);
		Assert.Null(Singleton<UserInfoManager>.Instance.GetFBUser("fbFakeUser01"));
	}

	// ---- the friend list, gifts, pictures, the map ----

	[Fact]
	public void RefreshListsTheFriendsAgain_InviteSendsAnInvite()
	{
		SignedIn();
		Click(Lobby + "Popup_FriendList/Refresh");
		// Still four rows after a refresh, so the list is rebuilt rather than appended to.
		Assert.Equal(4, Rows(Lobby + "Popup_FriendList/Scroll/Grid"));
		Click(Lobby + "Popup_FriendList/Invite");
		Assert.Single(FacebookSdk.Invites);
	}

	[Fact]
	public void APickaxeGoesToAFriendOnceAnHour()
	{
		SignedIn();
		string row = Lobby + "Popup_FriendList/Scroll/Grid/Friend Rocky/";
		Click(row + "Send");
		// Ticks of the next allowed send to this friend.
		long next = Me.GetSendFriendPickaxeTime("FakeUser02");
		Assert.False(Me.IsEnableSendPickaxe("FakeUser02"));
		// The window allows for the moment between the click and this check. For example, a send
		// at time T sets next to T+60 min, and a few milliseconds later the difference is just
		// under 60 minutes.
		Assert.InRange(next - DateTime.UtcNow.Ticks, TimeSpan.FromMinutes(59).Ticks, TimeSpan.FromMinutes(60).Ticks);
		Assert.StartsWith("59:", Text(row + "SendTime"));
		Assert.False(Find(row + "Send").GetComponent<UIButton>().isEnabled);

		// again too soon: the button is off and the code sends nothing
		MCSendPacket.Instance.SendUserPickaxe("FakeUser02", null);
		// The direct call is refused as well: the next send time is unchanged.
		Assert.Equal(next, Me.GetSendFriendPickaxeTime("FakeUser02"));
		// The limit applies to one friend at a time, so other friends can still be sent a pickaxe.
		Assert.True(Me.IsEnableSendPickaxe("FakeUser01"));
	}

	[Fact]
	public void FriendsPicturesArriveAndFriendsStandOnTheirStages()
	{
		SignedIn();
		// Gives the picture downloads time to finish before anything is checked.
		Engine.Run(100);
		Assert.NotNull(FacebookPhotoManager.Instance.Get("fbFakeUser01"));
		Assert.True(Find(Lobby + "Popup_FriendList/Scroll/Grid/Friend Digger/Photo/Picture").GetComponent<UITexture>().enabled);
		// Friend slots sit under the stage object of the friend's stage: Digger under stage 3 in
		// map 0001, Rocky under stage 6 in map 0002.
		Assert.Equal("Digger", Text("UI Root/Map/Episodes/map 0001/Objects/3/FriendPos/UserSlot(Clone)/Name"));
		Assert.Equal("Rocky", Text("UI Root/Map/Episodes/map 0002/Objects/6/FriendPos/UserSlot(Clone)/Name"));
	}

	[Fact]
	public void TheStageStartPopupRanksThePlayerAmongTheFriends()
	{
		SignedIn();
		// The list is closed first, so the stage tap reaches the map.
		Click(Lobby + "Popup_FriendList/Close");
		Click("1");
		Engine.Run(30);
		string pop = Lobby + "Popup_StageStart/";
		// Friends are ranked by score: Pebble is first with 1,750 and Digger is fourth, so the
		// player's rank of 5 puts them behind all four.
		Assert.Equal("Pebble", Text(pop + "FriendRank/Rank 1/Name"));
		Assert.Equal("1,750", Text(pop + "FriendRank/Rank 1/Score"));
		Assert.Equal("Digger", Text(pop + "FriendRank/Rank 4/Name"));
		Assert.Equal("5", Text(pop + "MyRank/StageMyRank/Rank"));
	}

	// ---- episode help ----

	[Fact]
	public void FriendsAskedForHelpAnswer_TheirAnswersAreCounted()
	{
		SignedIn("AskFriends");
		// Clearing these first means the count below holds only answers to this test's own
		// requests.
		Me._mailLIST.RemoveAll(m => m.mailType == eMailType.EPISODE_RESP);	// answers the test mailbox holds already
		string grid = Lobby + "Popup_ReqEpisodeFriend/Scroll/Grid/";
		foreach (string friend in new[] { "Digger", "Rocky", "Goldie" })
			Click(grid + "Friend " + friend + "/Ask");
		// Three requests use up the limit of three, so none are left.
		Assert.Equal("0", Text(Lobby + "Popup_ReqEpisodeFriend/EnableCount"));
		Assert.True(Find(grid + "Friend Digger/Ask").GetComponent<UIToggle>().value);

		// a fourth one is over the limit
		Click(grid + "Friend Pebble/Ask");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(10036), Message);
		// The refused fourth request is not recorded as sent.
		Assert.DoesNotContain("FakeUser04", Me._sendedEpisodeReqUserLIST);

		Engine.Run(100);
		Assert.Equal(3, Me._mailLIST.FindAll(m => m.mailType == eMailType.EPISODE_RESP && m.itemID == 2).Count);
		Click("UI Root/PopupPosition/MessageBox(Clone)/OK");
		Click(Lobby + "Popup_ReqEpisodeFriend/Close");
		Click("Post");
		Click("ReceiveAll");
		Assert.Subset(new HashSet<string>(Me._episodeHelps), new HashSet<string> { "FakeUser01", "FakeUser02", "FakeUser03" });
		// A subset of three names plus a count of three means exactly these friends, with no
		// duplicates.
		Assert.Equal(3, Me._episodeHelps.Count);
	}

	[Fact]
	public void ARefusedHelpIsNotAnsweredAgainOnTheNextStart()
	{
		SignedIn("AskFriends");
		foreach (string friend in new[] { "Digger", "Rocky", "Goldie" })
			Click(Lobby + "Popup_ReqEpisodeFriend/Scroll/Grid/Friend " + friend + "/Ask");
		Click(Lobby + "Popup_ReqEpisodeFriend/Close");
		Engine.Run(100);
		Click("Post");
		Click("ReceiveAll");	// with the test mailbox's answer from Pebble, one is refused (15062)
		// The refused answer adds nothing, so the count stays at three.
		Assert.Equal(3, Me._episodeHelps.Count);
		Click(Lobby + "PostUI(Clone)/Close");	// the save is written

		Start();
		ToLobby();
		Engine.Run(100);
		// The next start on the saved game brings no help answers again.
		Assert.Empty(Me._mailLIST.FindAll(m => m.mailType == eMailType.EPISODE_RESP));
	}

	// ---- the friends' stages ----

	void OpenGoldiesStage()
	{
		// Shared by the three stage tests. It ends on the start popup of Goldie's stage 3, with
		// Goldie shown as its owner.
		SignedIn("FriendMaps");
		Click(Maps + "Tab_FriendList/Scroll/Grid/User Goldie/Stages");
		Assert.Equal("Goldie", Text(Maps + "Tab_FriendMapList/User/Name"));
		Click(Maps + "Tab_FriendMapList/Scroll/Grid/Stage 3/Play");
		Assert.Equal("Goldie", Text(StartPop + "Owner"));
	}

	[Fact]
	public void AFriendsStageCostsAShovel_PlaysInStageTest_AndComesBack()
	{
		OpenGoldiesStage();
		Click(StartPop + "Start");
		Engine.Run(200);
		Assert.Equal("StageTest", Scene);
		GameInfo info = Singleton<GameInfo>.Instance;
		Assert.Equal(900031, info.PlayUserStageID);
		Assert.Equal(eStageType.FACEBOOK, info.StageType);
		Assert.Equal(IntroScene.LobbyScene, info.ReturnScene);
		// One shovel is spent (5 becomes 4) and one friendship point is earned.
		Assert.Equal(4, Singleton<UserInfoManager>.Instance.Shovel);
		Assert.Equal(1, Me.FriendshipPoint);
		// The owner's ID and the stage ID are joined by a comma.
		Assert.Contains("FakeUser03,900031", Me._userStagePlayLIST);	// Popup_FriendStageStartPop.cs:105-108

		Click("Option");
		Click("GiveUp");
		Engine.Run(150);
		// Giving up goes back to the lobby because ReturnScene was set to LobbyScene.
		Assert.Equal(IntroScene.LobbyScene, Scene);
	}

	[Fact]
	public void WithoutShovelsTheShovelPopupShowsTheRefill()
	{
		OpenGoldiesStage();
		Singleton<UserInfoManager>.Instance.Shovel = 0;
		Click(StartPop + "Start");
		// With no shovels the stage does not start, and the popup shows the refill countdown as
		// mm:ss.
		Assert.Equal(IntroScene.LobbyScene, Scene);
		Assert.Matches("^[0-9]{2}:[0-9]{2}$", Text(Lobby + "MapEditor(Clone)/Popup_NotEnoughFriendShovel/Time"));
	}

	[Fact]
	public void AStageGoneFromTheServerIsNotStarted()
	{
		OpenGoldiesStage();
		MCFakeData.Instance.RemoveUserStage(900031);
		Click(StartPop + "Start");	// Popup_FriendStageStartPop.cs:76-84 went on to StageTest
		Assert.Equal(IntroScene.LobbyScene, Scene);
		Assert.Equal(SlXmlMgr.Instance.GetUIText(12523), Message);
		// The missing stage is refused with message 12523 and no shovel is spent.
		Assert.Equal(5, Singleton<UserInfoManager>.Instance.Shovel);
	}

	[Fact]
	public void TheTabsListRecommendedFriendsAndRandomPlayers()
	{
		SignedIn("FriendMaps");
		string grid = Maps + "Tab_FriendList/Scroll/Grid";
		// The recommended tab lists these two users in this order.
		Assert.Equal(new[] { "User Goldie", "User Digger" }, Names(grid));
		Click(Maps + "Top/Left");
		Engine.Run(20);
		Assert.Equal(4, Rows(grid));
		// Pressing Top/Left switches to random players, which fills the tab with four rows.
		// Pressing it a second time still gives four rows, so the rows are replaced rather than
		// added.
		Assert.Equal(4, Singleton<UserInfoManager>.Instance.FriendID().Length);
		Click(Maps + "Top/Left");
		Engine.Run(20);
		Assert.Equal(4, Rows(grid));
	}

	static string[] Names(string path)
	{
		Transform t = Find(path).transform;
		string[] names = new string[t.childCount];
		// Names are kept in sibling order, so comparing with an array checks the order too.
		for (int i = 0; i < names.Length; i++) names[i] = t.GetChild(i).name;
		return names;
	}

	// ---- the friendship reward ----

	[Fact]
	public void APackOfFriendshipPointsGivesItems_TooFewGiveAMessage()
	{
		SignedIn("FriendMaps");
		Me.FriendshipPoint = 2;
		Click("ReceiveReward");
		// Two points are too few for a pack, so message 13029 appears and no points are taken.
		Assert.Equal(SlXmlMgr.Instance.GetUIText(13029), Message);
		Assert.Equal(2, Me.FriendshipPoint);
		Click("UI Root/PopupPosition/MessageBox(Clone)/OK");

		Me.FriendshipPoint = 4;
		Click("ReceiveReward");
		// A pack costs three points, so four points leave one. The label then reads "1/3".
		Assert.Equal(1, Me.FriendshipPoint);
		Assert.NotNull(Find(Maps + "Get Item direction(Clone)"));
		Assert.Equal("1/3", Text(Maps + "FriendshipReward/Point"));
	}
}

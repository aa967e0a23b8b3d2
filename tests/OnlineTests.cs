using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The online mode as the program runs it: the game server's stand-in on a free loopback port, the game's own
/// settings switched to it after IntroSetup has read xml_IntroSetup (NetConfig.IsOnline, NetConfig.ServerUrl),
/// then the boot (version check, notices, account) to the lobby and its web features.
/// </summary>
[Collection("Engine")]
public class OnlineTests : IDisposable
{
	/// <summary>
	/// Each test instance gets its own data folder, and Dispose deletes it.
	/// </summary>
	readonly string _data = NewDataDir("online");
	readonly GameServerStandIn _server = new GameServerStandIn();

	public OnlineTests()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		_server.Start(port, Path.Combine(GameHost.CheckoutRoot, "stubs/Server/server-data.json"));
	}

	public void Dispose()
	{
		_server.Stop();
		DeleteDir(_data);
	}

	/// <summary>A start in the online mode on this test's data folder (policy agreed; storeSuffix picks the
	/// store id "g"+suffix, e.g. a seeded account of server-data.json); clientVersion as bundleVersionCode.</summary>
	void Start(string storeSuffix = null, int clientVersion = 1, string data = null)
	{
		data = data ?? _data;
		Directory.CreateDirectory(data);
		// Each prefs line is "s", key and value separated by tabs: the policy is always agreed, a
		// suffix picks the Google store id, and any folder other than _data also gets a Facebook
		// id of its own.
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "s\tpolicyAgree\tTrue\n" + (storeSuffix == null ? "" : "s\tFakeGoogleID\t" + storeSuffix + "\n")
			+ (data == _data ? "" : "s\tFakeFacebookID\tfb-other\n"));
		// A new boot on the same folder keeps that folder's prefs and save, which the owner and
		// version tests rely on.
		GameHost.Start("Intro", true, data);
		// the game's own switches, as isonline true and the server row of xml_IntroSetup would set them
		Singleton<NetConfig>.Instance.IsOnline = true;
		NetConfig.ServerUrl = _server.Url;
		// bundleVersionCode is set after boot and before the version check; the version test uses
		// 0 to be refused.
		Singleton<GameInfo>.Instance.bundleVersionCode = clientVersion;
		// the patch step writes and preloads the bundles; then the version check and the notices
		RunUntil(() => Engine.QuitRequested || Find("Google Sign In") != null || Find("MessageBox(Clone)") != null, 3000, "Google Sign In or a message");
		Engine.Run(5);
	}

	// a request straight to the server (paths and fields as src/SlWebApi.cs names them)
	string Server(string path, string field, string value)
	{
		return _server.Handle(path, new NameValueCollection { { field, value } });
	}

	[Fact]
	public void NewPlayer_GetsAnAccount_SavedAndLoadedOnTheServer()
	{
		Start();
		ToLobby();
		string userId = Singleton<GameInfo>.Instance.userId;
		Assert.StartsWith("u", userId);
		Assert.NotNull(Find("Map"));
		Assert.Contains("\"userId\":\"" + userId + "\"", Server("userdata/load", "userId", userId));
	}

	[Fact]
	public void WithdrawnAccount_IsRestoredOrDeleted()
	{
		Start("-seed-1002");
		Click("Google Sign In");
		Assert.Equal("This account was withdrawn.", Text("Comment", Find("MessageBox2(Clone)")));
		// On the withdrawn-account box, OK2 restores the account and OK deletes it.
		Click("OK2");	// Restore
		Assert.Equal("The account is restored.", Text("Comment", Find("MessageBox(Clone)")));
		Click("OK", Find("MessageBox(Clone)"));
		OnTheMap(150);
		Assert.Equal("u1002", Singleton<GameInfo>.Instance.userId);
		Assert.NotNull(Find("Map"));

		Assert.Contains("\"result\":8", _server.Handle("account/withdraw", new NameValueCollection { { "userId", "u1002" } }));
	}

	[Fact]
	public void WithdrawnAccount_DeleteQuits()
	{
		Start("-seed-1002");
		Click("Google Sign In");
		Click("OK", Find("MessageBox2(Clone)"));	// Delete
		Assert.Equal("The account is withdrawn.", Text("Comment", Find("MessageBox(Clone)")));
		Click("OK", Find("MessageBox(Clone)"));
		Assert.True(Engine.QuitRequested);
		Assert.Contains("\"result\":1", Server("account/checkStoreId", "storeId", "g-seed-1002"));
	}

	[Fact]
	public void VersionCheck_SameVersionGoesOn_OldVersionAsksForTheUpdateAndQuits()
	{
		Start();
		Assert.NotNull(Find("Google Sign In"));

		// The same folder is booted again with version 0, which gets the update message instead of
		// the sign-in button.
		Start(null, 0);
		Assert.Null(Find("Google Sign In"));
		Assert.Equal("A new version is out. Please update.", Text("Comment", Find("MessageBox(Clone)")));
		Click("OK", Find("MessageBox(Clone)"));
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void Notices_NextPrevious_DontShowAgain_ThenTheDailyReward()
	{
		Start();
		// The textures are added before the lobby, and their names n1 and n2 show which notice is
		// on screen.
		MonoSingleton<NoticeManager>.Instance.AddNoticeTexture("notice_01.png", new Texture2D(1, 1) { name = "n1" });
		MonoSingleton<NoticeManager>.Instance.AddNoticeTexture("notice_02.png", new Texture2D(1, 1) { name = "n2" });
		ToLobby();
		GameObject pop = Find("10. Notice pop(Clone)");
		Func<string> shown = () => pop.GetComponent<Popup_Notice>()._uiTexture.mainTexture.name;
		Assert.Equal("n1", shown());
		Assert.Null(Find("07. Daily Reward(Clone)"));
		Click("Next", pop);
		Assert.Equal("n2", shown());
		Click("Prev", pop);
		Assert.Equal("n1", shown());
		// NoMore saves the shown notice's file name in PlayerPrefs and moves on to the next
		// notice.
		Click("NoMore", pop);
		Assert.Equal("n2", shown());
		Assert.Equal("notice_01.png", PlayerPrefs.GetString(Static._noMoreViewNotice));
		Click("Close", pop);
		Assert.False(pop.activeSelf);
		// The daily reward appears only after the notices are closed.
		Engine.Run(5);
		Assert.NotNull(Find("07. Daily Reward(Clone)"));
	}

	[Fact]
	public void ANoticePictureThatFailsToLoad_TheNoticesStillShowAndClose()
	{
		Start();
		MonoSingleton<NoticeManager>.Instance.AddNoticeTexture("notice_01.png", new Texture2D(1, 1) { name = "n1" });
		// notice_02.png asked under a folder this test's server does not serve
		AddTable(StringData.Table, File.ReadAllText(Path.Combine(CheckoutRoot, "Assets/06. Xml/StringData.xml")).Replace("http://127.0.0.1:18080/notice/", _server.Url + "none/"));
		ToLobby();
		GameObject pop = Find("10. Notice pop(Clone)");
		Assert.True(MonoSingleton<WindowManager>.Instance.enableEsc);
		Assert.Equal("n1", pop.GetComponent<Popup_Notice>()._uiTexture.mainTexture.name);
		Click("Close", pop);
		// One Close for each notice that is shown.
		Click("Close", pop);
		Assert.False(pop.activeSelf);
	}

	[Fact]
	public void Promotion_ListedAndEntered_WhenTheGoalIsReached()
	{
		Start("-seed-1001");	// lastStage 12 of the promotion's 10
		ToLobby();
		Click("00", Find("Promotions"));
		GameObject pop = Find("07. Promotion(Clone)");
		Assert.Equal("Entries: 0", Text("EntryCount", pop));
		Click("Entry", pop);
		Assert.Equal("Entries: 1", Text("EntryCount", pop));
	}

	[Fact]
	public void Promotion_NotReached_HasNoEntry()
	{
		Start();
		ToLobby();
		Click("00", Find("Promotions"));
		GameObject pop = Find("07. Promotion(Clone)");
		Assert.Null(Find("Entry", pop));
		Assert.Equal("Not yet: keep playing to reach the goal.", Text("State", pop));
		Assert.Contains("\"result\":12", _server.Handle("promotion/entry", new NameValueCollection { { "userId", Singleton<GameInfo>.Instance.userId }, { "promotionId", "1" } }));
	}

	[Fact]
	public void AnotherAccountPlaysMyPublicStage_MyNextStartShowsTheDirtEarned_CollectPaysIt()
	{
		// The owner saves a public stage to the server and locally; the next account then plays it
		// from another data folder.
		Start("-owner");
		ToLobby();
		UserStage stage = new UserStage { _stageID = 77, _userID = Singleton<GameInfo>.Instance.userId, _stageSlot = 1, _isPublic = true,
			_stageText = File.ReadAllText(Path.Combine(GameHost.CheckoutRoot, "Assets/06. Xml/Stage/Stage_0001.xml")) };
		Singleton<UserStageManager>.Instance.SetUserStage(stage);
		MCSendPacket.Instance.OnSaveGameData(null);
		Engine.Run(5);
		Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal(string.Empty);

		string other = NewDataDir("online-other");
		Start("-other", 1, other);
		ToLobby();
		Click("FriendMaps");
		Click("OK", Find("MessageBox(Clone)"));
		Engine.Run(30);
		Click("Stages", Find("UIFriendSlot(Clone)"));
		Click("Play", Find("Stage 1"));
		Click("Start", Find("Popup_FriendStageStartPop"));
		MCSendPacket.Instance.OnSaveGameData(null);
		Engine.Run(5);
		DeleteDir(other);

		// Back on the owner's folder, the gain shown equals FriendPlayGainDirt, and Collect adds
		// that much to the coins.
		Start("-owner");
		ToLobby();
		int coins = Singleton<UserInfoManager>.Instance.Coin;
		Click("MyMaps");
		Click("OK", Find("MessageBox(Clone)"));
		Engine.Run(30);
		Assert.Equal(Singleton<StringData>.Instance.GetData("FriendPlayGainDirt"), Text("GainDirt"));
		Click("Collect");
		Assert.Equal(coins + Singleton<StringData>.Instance.GetInt("FriendPlayGainDirt"), Singleton<UserInfoManager>.Instance.Coin);
	}

	[Fact]
	public void WebMail_ListFromTheServer_GiftAndEpisodeRequestToAFriend()
	{
		Start();
		ToLobby();
		Click("Post", Find("LowerMenus"));
		Assert.Equal("1/50", Text("PostCount"));
		Assert.Equal("Welcome to the mine!", Text("Message", Find("Grid", Find("PostUI(Clone)"))));

		// A pickaxe gift and an episode request are sent to u1001; the mail list comes back as
		// JSON inside a string, hence the escaped quotes.
		MCSendPacket.Instance.SendUserPickaxe("u1001", null);
		User me = Singleton<UserInfoManager>.Instance.MyUser;
		MCSendPacket.Instance.SendCreateMail(Mail.CreateMail(me.UserID, me.NickName, "u1001", eMailType.EPISODE_REQ, string.Empty, 2, 0, "Episode", Mail.ExpiredTime(), Static._createMailIdenty), null);
		Engine.Run(5);
		string list = Server("mail/list", "userId", "u1001");
		Assert.Contains("\\\"itemID\\\":1000003", list);
		Assert.Contains("\\\"mailType\\\":" + (int)eMailType.EPISODE_REQ, list);

		MCSendPacket.Instance.SendCreateMail(Mail.CreateMail(me.UserID, me.NickName, "nobody", eMailType.ITEM, string.Empty, 1000003, 1, "x", Mail.ExpiredTime(), Static._createMailIdenty), null);
		Engine.Run(5);
		Assert.Equal("No account was found.", Text("Comment", Find("MessageBox(Clone)")));
	}

	[Fact]
	public void FacebookSignIn_TheFirstFriendListHoldsTheFriendsServerAccount()
	{
		Start();
		ToLobby();
		Click("Friends", Find("LowerMenus"));
		Click("OK", Find("MessageBox(Clone)"));
		RunUntil(() => Find("Popup_FriendList") != null, 300, "the friend list");
		Assert.Equal("Digger", Text("Name", Find("Friend Digger")));
	}

	[Fact]
	public void Payment_RealMoneyGood_IsUnpaid_NothingGranted()
	{
		Start();
		ToLobby();
		int gems = Singleton<UserInfoManager>.Instance.Cash;
		Click("Shop", Find("LowerMenus"));
		Click("Gem");
		Click("Goods1");
		Assert.Equal("The purchase was cancelled.", Text("Comment", Find("MessageBox(Clone)")));
		Assert.Equal(gems, Singleton<UserInfoManager>.Instance.Cash);
		Assert.False(Billing.BillingClient.History[Billing.BillingClient.History.Count - 1].paid);
		Assert.False(_server.IsPaid(Billing.BillingClient.History[Billing.BillingClient.History.Count - 1].payload));
	}
}

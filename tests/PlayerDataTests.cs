using System;
using System.IO;
using UnityEngine;
using Xunit;
using static GameHost;

// The player's save round-trips through the file; the offline server answers from the player's data and the tables.
public class PlayerDataTests : IDisposable
{
	/// <summary>
	/// StringData rows read as named numbers; the slot and first-clear tests rest on
	/// StartUserStageSlot 3, MaxUserStageSlot 4, BuyUserStageSlotCost 20 and FirstClearPick 1.
	/// </summary>
	const string StringDataXml =
		"<Table>" +
		"<Row ID=\"StartDirtCoin\" Data=\"1000\"/><Row ID=\"StartDiaCoin\" Data=\"10\"/>" +
		"<Row ID=\"StartPick\" Data=\"5\"/><Row ID=\"StartShovel\" Data=\"5\"/>" +
		"<Row ID=\"StartUserStageSlot\" Data=\"3\"/><Row ID=\"MaxUserStageSlot\" Data=\"4\"/>" +
		"<Row ID=\"BuyUserStageSlotCost\" Data=\"20\"/><Row ID=\"StartSlotMechine\" Data=\"3\"/>" +
		"<Row ID=\"StartInventorySlotCount\" Data=\"10\"/><Row ID=\"BaseMaxPickAxe\" Data=\"5\"/>" +
		"<Row ID=\"TestStartEpisode\" Data=\"1\"/><Row ID=\"TestStartStage\" Data=\"1\"/>" +
		"<Row ID=\"MaxEpisode\" Data=\"2\"/><Row ID=\"FirstClearPick\" Data=\"1\"/>" +
		"</Table>";
	/// <summary>
	/// Two episodes of three stages each: episode 1 covers stages 1 to 3, and episode 2 starts at
	/// 4, which is 1 + 3.
	/// </summary>
	const string EpisodeXml =
		"<Table><Row ID=\"1\" StartStageID=\"1\" StageCount=\"3\" Star=\"6\"/><Row ID=\"2\" StartStageID=\"4\" StageCount=\"3\" Star=\"6\"/></Table>";
	const string ItemXml = "<Table><Row ID=\"1000003\" Max=\"99\"/></Table>";

	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets a fresh folder in this field.
	/// </summary>
	readonly string _dir;

	public PlayerDataTests()
	{
		_dir = NewDataDir("playerdata");
		GameHost.Start(null, true, _dir);	// the game's singletons reset

		AddTable("StringData", StringDataXml);
		AddTable("Episode", EpisodeXml);
		AddTable("Item", ItemXml);
	}

	public void Dispose()
	{
		DeleteDir(_dir);
	}

	static T Send<T>(object packet) where T : class
	{
		object recv = null;
		// Send expects the reply to arrive through the callback before RecvPacket returns; a later
		// or missing reply leaves recv null, and Assert.IsType then fails, as it does for a reply
		// of another type.
		MCFakeServer.Instance.RecvPacket(packet, o => recv = o);
		return Assert.IsType<T>(recv);
	}

	[Fact]
	public void Save_WrittenToTheFileAndLoadedBack_IsTheSamePlayer()
	{
		User user = new User();
		user.Init(false);
		user.UserID = "player1";
		user.NickName = "Tester";
		user.LastStage = 7;
		user.Episode = 2;
		user.mainTutorial = 3;
		user.SetItem(1000003, 4);
		user.SetItem(1001, 2);
		user.AddMail(Mail.CreateMail("friend1", "Friend", "player1", eMailType.ITEM, "m1", 1000003, 1, "hi", 12345, Static._createMailIdenty));
		user._friendLIST.Add("friend1");
		user.AddSendFriendPickaxeTime("friend1", 42);
		user._removedMailLIST.Add("m0");
		user.SaveToLocal();

		string path = Path.Combine(Application.persistentDataPath, Static._newSaveFileName);
		Assert.True(File.Exists(path));
		// Checks that the nickname cannot be found when the file is read as UTF-8 text.
		Assert.DoesNotContain("Tester", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(path)));

		User loaded = new User();
		loaded.Init(false);
		// Loading takes two steps: LoadFromLocal returns the file's text and FromSave turns it
		// into a GameSave, whose parts are then applied one by one; the removed-mail list is
		// copied over by hand.
		GameSave save = loaded.FromSave(loaded.LoadFromLocal());
		loaded.AnalisysBaseData(save.baseData);
		loaded.AnalisysPrivateData(save.privateData);
		loaded.AnalisysMyStageData(save.userStages);
		loaded._removedMailLIST = save.removedMailLIST;

		Assert.Equal("player1", loaded.UserID);
		Assert.Equal("Tester", loaded.NickName);
		Assert.Equal(7, loaded.LastStage);
		Assert.Equal(2, loaded.Episode);
		Assert.Equal(3, loaded.mainTutorial);
		Assert.Equal(4, loaded.GetItem(1000003));
		Assert.Equal(2, loaded.GetItem(1001));
		// Item 1000001 was never set in this test, yet it loads as 1000, the table's StartDirtCoin
		// value.
		Assert.Equal(1000, loaded.GetItem(1000001));
		Mail mail = loaded.GetMail("m1");
		Assert.NotNull(mail);
		Assert.Equal(eMailType.ITEM, mail.mailType);
		Assert.Equal(12345, mail.expiredTime);
		Assert.Equal(new[] { "friend1" }, loaded._friendLIST);
		Assert.Equal(42, loaded.GetSendFriendPickaxeTime("friend1"));
		Assert.Equal(new[] { "m0" }, loaded._removedMailLIST);

		User.DeleteSave();
		// Once the save is deleted, LoadFromLocal returns an empty string.
		Assert.Equal(string.Empty, loaded.LoadFromLocal());
	}

	[Fact]
	public void StageStartAndClear_AnsweredFromThePlayersData()
	{
		UserInfoManager info = UserInfoManager.Create();
		info.MyUser.SetItem(1000003, 3);

		// With 3 pickaxes (item 1000003) and usePick 1, the server answers remainPick 2 while the
		// user's own count stays at 3.
		Recv_StageStart start = Send<Recv_StageStart>(new Packet_StageStart { stageID = 1, stageType = (int)eStageType.STORY, usePick = 1 });
		Assert.Equal((int)eError.NONE, start.error);
		Assert.Equal(1, start.stageID);
		Assert.Equal(2, start.remainPick);
		Assert.Equal(3, info.PickAxe);	// the client applies remainPick itself

		// Clearing stage 1 of episode 1 names stage 2 as next and echoes the score and coin;
		// firstClearPick is the table's FirstClearPick value of 1.
		Recv_StageClear clear = Send<Recv_StageClear>(new Packet_StageClear { stageType = (int)eStageType.STORY, episode = 1, stageID = 1, score = 1500, addCoin = 30 });
		Assert.Equal(1, clear.stageID);
		Assert.Equal(2, clear.nextStageID);
		Assert.Equal(1500, clear.score);
		Assert.Equal(30, clear.coin);
		Assert.Equal(1, clear.firstClearPick);
		Assert.True(1 <= clear.star);

		// the last stage of an episode leads nowhere until the next episode is opened
		Assert.Equal(3, Send<Recv_StageClear>(new Packet_StageClear { stageType = (int)eStageType.STORY, episode = 1, stageID = 3, score = 10 }).nextStageID);
	}

	[Fact]
	public void StageStart_WithoutPickaxes_IsRefusedWithNeedMorePickaxe()
	{
		UserInfoManager info = UserInfoManager.Create();
		info.MyUser.SetItem(1000003, 0);

		Recv_StageStart start = Send<Recv_StageStart>(new Packet_StageStart { stageID = 1, stageType = (int)eStageType.STORY, usePick = 1 });
		Assert.Equal((int)eError.NeedMorePickaxe, start.error);
	}

	[Fact]
	public void BuyUserStageSlot_CostsDiamondsUpToTheMaximum()
	{
		UserInfoManager info = UserInfoManager.Create();
		info.MyUser.SetItem(1000002, 5);
		// Five of item 1000002 does not meet the BuyUserStageSlotCost of 20.
		Assert.Equal((int)eError.NeedMoreDia, Send<Recv_BuyUserStageSlot>(new Packet_BuyUserStageSlot()).error);

		info.MyUser.SetItem(1000002, 50);
		Recv_BuyUserStageSlot bought = Send<Recv_BuyUserStageSlot>(new Packet_BuyUserStageSlot());
		Assert.Equal((int)eError.NONE, bought.error);
		// The slot count rises from StartUserStageSlot 3 to 4.
		Assert.Equal(4, bought.slotCount);
		Assert.Equal(20, bought.cost);

		// At 4 slots, equal to MaxUserStageSlot, another purchase is refused even though enough
		// diamonds remain.
		info.MyUser.MaxStageSlot = 4;
		Assert.Equal((int)eError.MaxUserStageSlot, Send<Recv_BuyUserStageSlot>(new Packet_BuyUserStageSlot()).error);
	}

	[Fact]
	public void SaveUserStage_NewStageGetsAnIdAndIsListedForItsOwner()
	{
		UserInfoManager info = UserInfoManager.Create();
		// The owner is given the fake data's local test user ID; an ID the server does not know,
		// such as "nobody", gets DontFindUser.
		info.MyUser.UserID = MCFakeData.Instance._myUser._localTestUserID;

		UserStage stage = new UserStage { _userID = info.MyUser.UserID, _stageSlot = 1, _stageText = "<Stage/>" };
		UserStage saved = Send<Recv_SaveUserStage>(new Packet_SaveUserStage { userStage = stage }).userStage;
		Assert.NotEqual(0, saved._stageID);

		Recv_StageList list = Send<Recv_StageList>(new Packet_StageListInfo { targetuserID = info.MyUser.UserID, stageLIST = new[] { saved._stageID } });
		Assert.Equal((int)eError.NONE, list.error);
		Assert.Single(list.stageInfos);
		Assert.Equal("<Stage/>", list.stageInfos[0]._stageText);

		Assert.Equal((int)eError.DontFindUser, Send<Recv_StageList>(new Packet_StageListInfo { targetuserID = "nobody" }).error);
	}
}

using System;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The lobby's shop, power-ups, mail, daily reward and achievements, run as a player does from a first
/// start (offline): clicks on the screens the program builds. Each test starts on a fresh data folder.
/// </summary>
[Collection("Engine")]
public class ShopMailTests : IDisposable
{
	readonly string _data = NewDataDir("shop");

	public void Dispose() { DeleteDir(_data); }

	/// <summary>A first start to the lobby map; the day's reward popup is left open (once granted) unless closed.</summary>
	void ToLobby(bool closeDaily = true)
	{
		StartToLobby(_data, closeDaily);
		if (!closeDaily)
			RunUntil("07. Daily Reward(Clone)/Close");
	}

	/// <summary>The newest message box's text; the box is closed.</summary>
	static string Message()
	{
		string text = Text("MessageBox(Clone)/Comment");
		Click("MessageBox(Clone)/OK");
		return text;
	}

	// ---- shop ----

	[Fact]
	public void ShopSellsForCoinsAndGems_RefusesTooFewCoinsRealMoneyAndAds()
	{
		ToLobby();
		Click("LowerMenus/Shop");
		Click("ShopUI(Clone)/PickaxeGoods/Goods3");	// 1 pickaxe for 300 coins
		Assert.Equal("Pickaxes +1", Message());
		Assert.Equal(6, Info.PickAxe);
		Assert.Equal(200, Info.Coin);
		Assert.Equal("6", Text("PickAxe/Count"));

		Click("ShopUI(Clone)/PickaxeGoods/Goods3");	// 200 coins left
		Assert.Equal(SlXmlMgr.Instance.GetUIText(10540), Message());
		Assert.Equal(6, Info.PickAxe);
		Assert.Equal(200, Info.Coin);

		Click("ShopUI(Clone)/Tabs/Coin");
		Click("ShopUI(Clone)/CoinGoods/Goods2");	// 1000 coins for 10 gems
		Assert.Equal("Coins +1,000", Message());
		Assert.Equal(1200, Info.Coin);
		Assert.Equal(20, Info.Cash);

		// real money: offline no receipt reaches the server; the store stand-in answers unpaid
		Click("ShopUI(Clone)/Tabs/Gem");
		Click("ShopUI(Clone)/GemGoods/Goods1");
		Assert.Null(Find("MessageBox(Clone)"));
		EmIAP.Create().BuyConsumable("gems_50", "payload");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(10104), Message());
		Click("ShopUI(Clone)/GemGoods/Ad");
		Assert.Equal(20, Info.Cash);
		Assert.Equal(1200, Info.Coin);
		Assert.Equal(6, Info.PickAxe);
	}

	// ---- power-ups ----

	[Fact]
	public void PowerUpWithNoneInStockIsBought_TooFewCoinsOffersTheShop()
	{
		ToLobby();
		Click("3");
		Assert.Equal("0", Text("Item1002/Count/Label"));
		Click("Item1002");
		Assert.Equal("Score up", Text("Popup_BuyItem/ItemName"));
		Click("Popup_BuyItem/Buy1");
		Assert.Equal(1, Info.MyUser.GetItem(1002));
		Assert.Equal(400, Info.Coin);
		Assert.Equal("1", Text("Item1002/Count/Label"));

		Click("Item1005");	// paid in gems
		Click("Popup_BuyItem/Buy5");
		Assert.Equal(5, Info.MyUser.GetItem(1005));
		Assert.Equal(5, Info.Cash);

		Info.MyUser.SetItem(1002, 0);
		Click("Item1002");
		Click("Popup_BuyItem/Buy5");	// 500 coins, 400 left
		Assert.Equal(0, Info.MyUser.GetItem(1002));
		Assert.Equal(400, Info.Coin);
		Assert.Equal(SlXmlMgr.Instance.GetUIText(10540), Text("NeedBuyCoin/Comment"));
		Click("NeedBuyCoin/Shop");
		Assert.NotNull(Find("ShopUI(Clone)/CoinGoods"));
		Assert.Null(Find("Popup_StageStart"));
	}

	// ---- mail ----

	[Fact]
	public void MailIsListedReceivedOneByOneAndAll_AnExpiredOneIsRefused()
	{
		ToLobby();
		Click("LowerMenus/Post");
		Assert.Equal("6/50", Text("PostUI(Clone)/PostCount"));
		GameObject gift = Find("Grid/0000001893801600000");	// the team's gift (SYSTEM): shown as an item mail
		Assert.Equal("Gem", Text("ItemName", gift));
		Assert.Equal("X3", Text("ItemCount", gift));
		Assert.Equal("icon_dia", Find("Icon", gift).GetComponent<UISprite>().spriteName);

		Click("Grid/0000001893456000000/Receive");	// a pickaxe from Digger
		Assert.Equal("1 pickaxes", Text("Get Item direction(Clone)/Grid/0/Count"));
		Click("Get Item direction(Clone)/OK");
		Assert.Equal(6, Info.PickAxe);
		Assert.Equal("5/50", Text("PostUI(Clone)/PostCount"));

		Click("Grid/0000001578355200000/Receive");	// expired
		Assert.Equal(SlXmlMgr.Instance.GetUIText((int)eError.ExpiredTimeMail), Message());
		Assert.Equal(30, Info.Cash);
		Assert.Null(Info.GetMail("testmail6"));

		Click("PostUI(Clone)/ReceiveAll");	// coins, an episode request, an episode help, the team's gems
		Assert.Equal(SlXmlMgr.Instance.GetUIText(13024), Message());
		Assert.Equal(700, Info.Coin);
		Assert.Equal(33, Info.Cash);
		Assert.Contains("FakeUser04", Info.MyUser._episodeHelps);
		Assert.Equal("0/50", Text("PostUI(Clone)/PostCount"));
		Assert.NotNull(Find("PostUI(Clone)/Empty"));
	}

	// ---- daily reward ----

	[Fact]
	public void DailyRewardIsGivenOnceADay()
	{
		ToLobby(false);
		Assert.NotNull(Find("07. Daily Reward(Clone)/Day1/Received"));
		Assert.Equal(2, Info.MyUser.GetItem(1001));	// day 1: one Extra turns
		Assert.Equal(1, Info.MyUser.Daily);
		Assert.Equal(Help.GetTimeString(Static._dayChecker), Info.MyUser.DayConnect);
		Click("07. Daily Reward(Clone)/Close");
		Assert.Null(Find("07. Daily Reward(Clone)"));

		// the same day the lobby shows none; the next day gives day 2
		Popup_DailyReward.Open();
		Engine.Run(100);
		Assert.Null(Find("07. Daily Reward(Clone)"));
		Info.MyUser.DayConnect = "20000101";
		Popup_DailyReward.Open();
		Engine.Run(100);
		Assert.NotNull(Find("07. Daily Reward(Clone)/Day2/Received"));
		Assert.Equal(6, Info.PickAxe);
		Assert.Equal(2, Info.MyUser.Daily);
	}

	// ---- achievements ----

	[Fact]
	public void AchievementCountedBySpendingIsClaimedOnce_AdventurerAndOreAchievementsNameWhatCountsThem()
	{
		ToLobby();
		AchievementManager achievements = Singleton<AchievementManager>.Instance;
		Info.Coin = 1500;
		Click("LowerMenus/Shop");
		Click("ShopUI(Clone)/PickaxeGoods/Goods3");
		Message();
		Click("ShopUI(Clone)/PickaxeGoods/Goods3");
		Message();
		Click("ShopUI(Clone)/PickaxeGoods/Goods3");
		Message();
		Click("ShopUI(Clone)/PickaxeGoods/Goods3");	// 1200 coins spent
		Message();
		Click("ShopUI(Clone)/Close");
		Assert.True(achievements.GetAchievement(2001).IsComplete);

		Click("LowerMenus/Achievement");
		Assert.Equal("1000 / 1000", Text("Grid/0_00002001/NotComplete/Progress"));
		Click("Grid/0_00002001/NotComplete/Receive");
		Click("Get Item direction(Clone)/OK");
		Assert.Equal(35, Info.Cash);
		Assert.Null(Find("Grid/0_00002001"));
		Assert.NotNull(Find("Grid/1_00002002"));
		Assert.StartsWith("Send adventurers exploring", Text("Grid/1_00031001/SubTitle"));	// UIAdventurerSelect.GoExplore counts it
		Assert.StartsWith("Combine adventurers", Text("Grid/1_00032001/SubTitle"));	// Popup_AdventurerCombine
		Assert.StartsWith("Start an ore research", Text("Grid/1_00033001/SubTitle"));	// UIOreSelect, the research started

		// claimed again (as a second request would): refused, nothing more given
		object answer = null;
		MCSendPacket.Instance.SendRecieveAchieveReward(achievements.GetAchievement(2001), o => answer = o);
		Assert.NotEqual(0, ((Recv_RecieveAchieveReward)answer).error);
		Assert.Equal(35, Info.Cash);
	}

	[Fact]
	public void AFriendsPickaxeMailNamesThePickaxe()
	{
		ToLobby();
		Mail sent = Mail.CreateMail("FakeUser01", "Digger", Info.MyUser.UserID, eMailType.ITEM, string.Empty, 1000003, 1, "[post] 1010", Mail.ExpiredTime(), Static._createMailIdenty);
		Mail.Parsing(new[] { new stMail { id = "gift1", sender = "FakeUser01", message = sent.ToJson() } });	// as the online mail list brings it
		Click("LowerMenus/Post");
		Assert.Equal("A pickaxe from your friend!", Text("Message", Find(string.Format("Grid/{0:0000000000000000000}", sent.expiredTime))));
	}

	[Fact]
	public void EpisodeHelpFromTheSameFriendCountsOnce()
	{
		ToLobby();
		Info.AddMail(Mail.CreateMail("FakeUser04", "Pebble", Info.MyUser.UserID, eMailType.EPISODE_RESP, "again", 2, 0, "Episode", Mail.ExpiredTime(), Static._createMailIdenty));
		Info.RemoveMail("testmail6");	// the expired one
		Click("LowerMenus/Post");
		Click("PostUI(Clone)/ReceiveAll");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(15065), Message());
		Assert.Null(Find("MessageBox(Clone)"));
		Assert.Single(Info.MyUser._episodeHelps, "FakeUser04");
	}
}

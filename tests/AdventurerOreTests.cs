/*
 * Drives the adventurer, ore and lucky slot screens through GameHost. Each test starts the program
 * on its own data folder and reaches the lobby with ToLobby. It then clicks objects by name and
 * checks both the game state (AdventurerManager, OreManager, Info) and the labels on screen. Where
 * a screen needs owned adventurers, ore items, coins or gems, the test sets them on the managers
 * before opening that screen. A data folder is made when the instance is built and deleted in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The adventurer, ore and lucky slot screens as the program runs them: from the start (policy, sign-in,
/// offline login) to the lobby map, then the lobby's Adventurers / Ores / Lucky slot buttons and the buttons of
/// the windows they open. Where a job needs what the local test player does not have yet (adventurers, ores,
/// coins), the test gives it to the player as the earlier jobs would.
/// </summary>
[Collection("Engine")]
public class AdventurerOreTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own save folder here, and
	/// Dispose removes it afterwards.
	/// </summary>
	readonly string _data = NewDataDir("advore");

	public void Dispose() { DeleteDir(_data); }

	// ---- a start of the program (GameHost), the day's reward closed ----

	void ToLobby() { StartToLobby(_data); }

	static AdventurerManager Adventurers { get { return AdventurerManager.Instance; } }

	/// <summary>
	/// Puts bare adventurers, with only an ID set, straight into the manager, at no cost. The tests
	/// call this before opening the adventurer window, or close and reopen the window afterwards.
	/// </summary>
	static void Give(params int[] ids)
	{
		foreach (int id in ids)
		{
			Adventurer adventurer = new Adventurer();
			adventurer.ID = id;
			Adventurers.AddAdventurer(adventurer);
		}
	}

	/// <summary>The adventurer popup of an owned adventurer, from the adventurer window's list.</summary>
	static void ShowAdventurer(int id)
	{
		// The list entry's object name is the prefix, then 10 minus the grade, then the id. For
		// example, an adventurer with Grade 1 and id 1001 gives 19740619991001.
		Click("197406199" + (10 - (int)Adventurers.GetAdventurer(id).Grade) + id);
		Assert.NotNull(Find("Mini_Pop_Slt_Adventure(Clone)"));
	}

	// ---- adventurers ----

	[Fact]
	public void ShopShowsThreeCardsThatRefreshOnTimeOrOnNewCards_BuyingTakesCoinsOrGemsOnce_TooFewCoinsOpensTheCoinPopup()
	{
		ToLobby();
		Click("Adventurers");
		Click("OpenShop");
		UIBuyAdventurer[] cards = Find("Cards").GetComponentsInChildren<UIBuyAdventurer>();
		Assert.Equal(3, cards.Length);
		Assert.Equal(3, new HashSet<int>(Array.ConvertAll(cards, c => c.ID)).Count);
		Assert.Equal(3, Adventurers.CurrShopAdventurers.Count);
		// A fresh shop has just under an hour until it redraws, so its timer label starts with
		// 00:59:.
		Assert.StartsWith("00:59:", Text("Popup_AdventurerShop", "RefreshTime"));

		// the refresh time passes: new cards are drawn
		Adventurers.AdventurerShopTime = DateTime.UtcNow.AddSeconds(-1).Ticks;
		// With the shop time a second in the past, three frames let the shop redraw its cards and
		// restart its timer, so the remaining time is back above 3500.
		Engine.Run(3);
		Assert.True(SetTimer.GetRemainTime(Adventurers.AdventurerShopTime) > 3500);
		Assert.Equal(3, Find("Cards").GetComponentsInChildren<UIBuyAdventurer>().Length);
		// Holding the old first card and comparing it after NewCards proves that the grid built
		// new card objects rather than relabelling the old ones.
		GameObject card0 = Find("Cards/0");
		Click("NewCards");
		Assert.NotSame(card0, Find("Cards/0"));
		Assert.Equal(Adventurers.CurrShopAdventurers, Find("Cards").GetComponentsInChildren<UIBuyAdventurer>().Select(c => c.ID));

		// a shop of the coin cards 1001 (500) and 1004 (800) and the gem card 1003 (5), as a save would hold
		Click("CloseShop");
		// SetShopAdventurers only changes the manager's list. The grid's old children are removed
		// so that reopening the shop builds cards for 1001, 1004 and 1003.
		Adventurers.SetShopAdventurers(new List<int> { 1001, 1004, 1003 });
		Help.RemoveAllChild(UIMgr.Instance._main_adventurerUI._adventurerShop._uiGridBuyAdventurer.transform);
		Click("OpenShop");
		Click(Card(1001));
		Assert.NotNull(Adventurers.GetAdventurer(1001));
		// The player starts with 500 coins (the lobby shows 500 in BootTests), so the 500-coin
		// Digger leaves 0.
		Assert.Equal(0, Info.Coin);
		Assert.Equal("Digger", Text("02. Get Adventure direction(Clone)", "Name"));
		Click("02. Get Adventure direction(Clone)", "OK");

		// With 0 coins the 800-coin card is not bought; the not-enough-coins popup opens instead.
		Click(Card(1004));
		Assert.Null(Adventurers.GetAdventurer(1004));
		Assert.NotNull(Find("Popup_NotEnoughCoins"));
		Click("CloseGoShop");

		Click(Card(1003));
		Assert.NotNull(Adventurers.GetAdventurer(1003));
		// Gems start at 30, so the 5-gem card leaves 25.
		Assert.Equal(30 - 5, Info.Cash);
		Assert.Null(Card(1003));	// owned: no Buy on its card
	}

	/// <summary>
	/// Returns the Buy button of the shop card with this id. It gives null both when no card has
	/// the id and when the card has no Buy child, as with an owned card.
	/// </summary>
	static GameObject Card(int id)
	{
		foreach (UIBuyAdventurer card in Find("Cards").GetComponentsInChildren<UIBuyAdventurer>())
			if (card.ID == id)
				return Find("Buy", card.gameObject);
		return null;
	}

	[Fact]
	public void EquippingShowsTheAdventurerOnTheMapAndItsBuffsApplyInPlay()
	{
		ToLobby();
		Give(1001);
		Click("Adventurers");
		ShowAdventurer(1001);
		Click("Equip");
		Assert.Equal(1001, Adventurers.EquipAdventurer);
		Assert.True(Find("Mini_Pop_Slt_Adventure(Clone)").transform.Find("Equipped").gameObject.activeSelf);
		Assert.Equal("Digger", Text("EquippedAdventurer", "Name"));
		// Equipping also changes the player marker's body sprite on the lobby map to adventurer_
		// followed by the id.
		Assert.Equal("adventurer_1001", Find("StagePlayerPoint").transform.Find("Body").GetComponent<UISprite>().spriteName);

		Click("CloseAdventurer");
		Click("CloseAdventurers");
		// Stage 3 and then Start load the play scene. The 100 frames let it load, after which the
		// equipped adventurer's buff 90002 must be active.
		Click("3");
		Click("Start");
		Engine.Run(100);
		Assert.Equal("StageTest", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.NotNull(BuffManager.Instance.GetBuff(90002));
	}

	[Fact]
	public void ExploringCostsCoins_FinishingNowCostsGems_TheRewardComesBack_TooFewCoinsOpensTheCoinPopup()
	{
		ToLobby();
		Give(1003);
		// 50 coins is below the cost of exploring; the later drop from 500 to 400 shows that the
		// cost is 100.
		Info.Coin = 50;
		Click("Adventurers");
		ShowAdventurer(1003);
		Click("Explore");
		Assert.NotNull(Find("Popup_NotEnoughCoins"));
		Assert.Equal(eAdventureState.IDLE, Adventurers.GetAdventurer(1003).State);
		Click("CloseGoShop");

		Info.Coin = 500;
		Click("Explore");
		Assert.Equal(eAdventureState.DO, Adventurers.GetAdventurer(1003).State);
		Assert.Equal(400, Info.Coin);
		Assert.NotNull(Find("FieldAdventurer(Clone)"));
		// The label is read just after the start, so one second of the 30-minute exploration is
		// already shown as gone.
		Assert.Equal("29:59", Text("Explore1", "RemainTime"));

		Click("FinishNow");
		Assert.Equal(eAdventureState.COMPLETE, Adventurers.GetAdventurer(1003).State);
		Assert.Equal(30 - 2, Info.Cash);	// 29:59 left: two whole ten-minute blocks at ExploreInstanceMinuteCost 1
		Click("04. Time Warp direction(Clone)", "OK");

		// Pickaxes are read just before the reward is taken, so the check only counts the one the
		// reward adds.
		int pickaxes = Info.PickAxe;
		Click("GetReward");
		Assert.Equal(eAdventureState.IDLE, Adventurers.GetAdventurer(1003).State);
		// The reward gives 300 coins (400 + 300 = 700), one pickaxe and four of ore item 1100001.
		Assert.Equal(700, Info.Coin);
		Assert.Equal(pickaxes + 1, Info.PickAxe);
		Assert.Equal(4, Info.MyUser.GetItem(1100001));
		Assert.NotNull(Find("03. Get Collection Item direction(Clone)"));
		Assert.Null(Find("FieldAdventurer(Clone)"));
		Assert.Null(Find("Explore1"));
	}

	[Fact]
	public void AnExploringAdventurerStandsOnTheMapAndTalks_OnceAfterTheMapLoadsAgain()
	{
		ToLobby();
		Give(1003);
		Click("Adventurers");
		ShowAdventurer(1003);
		Click("Explore");
		// Reloading the lobby and running 150 frames rebuilds the map. The exploring adventurer
		// must come back from the manager's state exactly once, under Adventurer1.
		Engine.LoadScene(IntroScene.LobbyScene);
		Engine.Run(150);
		UIFieldAdventurer[] field = Find("UI Root").GetComponentsInChildren<UIFieldAdventurer>();
		Assert.Single(field);
		Assert.Equal(1003, field[0].ID);
		Assert.Equal("Adventurer1", field[0].transform.parent.name);
		string ment = field[0].transform.Find("Ment/Text").GetComponent<UILabel>().text;
		// The speech bubble must show one of the UI texts 11401 to 11405, whichever one was
		// picked.
		Assert.Contains(ment, new[] { 11401, 11402, 11403, 11404, 11405 }.Select(id => SlXmlMgr.Instance.GetUIText(id)));
		Click(field[0].gameObject);
		Assert.NotNull(Find("FinishNow"));
	}

	[Fact]
	public void TwoOfOneGradeCombineIntoOneOfTheNext_TooFewCoinsOpensTheCoinPopup()
	{
		ToLobby();
		Give(1001, 1003);
		Info.Coin = 200;
		Click("Adventurers");
		Click("OpenCombine");
		// Both adventurers are picked in the combine list by their object names.
		Click("197406191001");
		Click("197406191003");
		Assert.Equal("300", Text("StartCombine", "Cost"));
		Click("StartCombine");
		Assert.NotNull(Find("Popup_NotEnoughCoins"));
		Assert.Equal(2, Adventurers.AdventurerCount);
		Click("CloseGoShop");

		Info.Coin = 500;
		Click("StartCombine");
		// The combine costs 300 coins, so 500 drops to 200. The result is adventurer 2001, and
		// 1001 is used up.
		Assert.Equal(200, Info.Coin);
		Assert.Null(Adventurers.GetAdventurer(1001));
		Assert.NotNull(Adventurers.GetAdventurer(2001));
		Click("01. Combine direction(Clone)", "Next");
		Assert.Equal("Master Miner", Text("02. Get Adventure direction(Clone)", "Name"));
	}

	[Fact]
	public void ACompleteCollectionsRewardIsTakenOnce()
	{
		ToLobby();
		Give(1001, 1003);
		Click("Adventurers");
		Click("TabCollections");
		// The row of collection 1 is renamed as its state changes. It is 1_1 while incomplete, 0_1
		// once 2001 completes it, and 2_1 with GetReward hidden after the reward is taken.
		Assert.Null(Find("0_1"));
		Assert.NotNull(Find("1_1"));
		Click("CloseAdventurers");

		Give(2001);
		Click("Adventurers");
		Click("TabCollections");
		Click("0_1", "GetReward");
		// The collection reward is 10 gems on top of the 30 the player starts with.
		Assert.Equal(30 + 10, Info.Cash);
		Assert.True(AdventurerCollectionManager.Instance.IsReceivedReward(1));
		Assert.NotNull(Find("2_1"));
		Assert.False(Find("2_1").transform.Find("GetReward").gameObject.activeSelf);
	}

	// ---- ores ----

	[Fact]
	public void AnOreIsResearched_FinishedNowAndItsResultTaken_NoFreeScientistIsRefused()
	{
		ToLobby();
		Click("Ores");
		Click("Ore1");
		Click("Research");
		Ore ore = OreManager.Instance.GetOre((eOreName)1);
		Assert.Equal(eOreResearchState.RESEARCH, ore.State);
		// Researching ore 1 takes all 500 starting coins. It also occupies the only scientist, so
		// the label reads 0 / 1.
		Assert.Equal(0, Info.Coin);
		Assert.Equal("0 / 1", Text("Tab_OreResearch", "Scientists"));
		Click("CloseOre");

		Info.Coin = 500;
		Click("Ore2");
		Assert.StartsWith("LV.1 ", Text("Popup_OreSelect", "Name"));
		Click("Research");
		// With the only scientist busy, ore 2 is refused with UI text 12030 even though there are
		// coins, and its state stays NONE.
		Assert.Equal(SlXmlMgr.Instance.GetUIText(12030), Message());
		Assert.Equal(eOreResearchState.NONE, OreManager.Instance.GetOre((eOreName)2).State);
		Click("MessageBox(Clone)", "OK");
		Click("CloseOre");

		Click("Ore1");
		Click("FinishNow");
		Assert.Equal(eOreResearchState.COMPLETE, ore.State);
		// FinishNow costs 1 gem here, and taking the result raises the ore to level 2 and frees
		// the scientist again.
		Assert.Equal(30 - 1, Info.Cash);
		Click("GetResult");
		Assert.Equal(2, ore._level);
		Assert.Equal("LV.2 Red ore", Text("07. Ore study complete(Clone)", "Name"));
		Assert.Equal("1 / 1", Text("Tab_OreResearch", "Scientists"));
	}

	[Fact]
	public void HiringAScientistCostsGems()
	{
		ToLobby();
		Click("Ores");
		Click("HireScientist");
		// A scientist costs 10 gems; hiring one brings the count to 2 and the player's gems from
		// 30 to 20.
		Assert.Equal("10", Text("Popup_BuyScientist", "Cost"));
		Click("BuyScientist");
		Assert.Equal(2, OreManager.Instance.ScientistCount);
		Assert.Equal(30 - 10, Info.Cash);
		Assert.NotNull(Find("05. Ore study Get Scientist(Clone)"));
		Assert.Equal("2 / 2", Text("Tab_OreResearch", "Scientists"));
	}

	[Fact]
	public void TwoOresCombine_AFoundRecipeIsMarked_OresWithNoRecipeAreRefused()
	{
		ToLobby();
		Info.MyUser.SetItem(1100001, 4);
		Info.MyUser.SetItem(1100002, 1);
		Click("Ores");
		Click("TabCombine");
		// The label counts 02 used slots out of 10 for the two kinds of ore item given, although
		// five pieces are given.
		Assert.Equal("02 / 10", Text("Tab_OreCombine", "Slots"));

		ChooseOre(1100001);
		ChooseOre(1100002);
		// The recipe for this pair is not yet found, so the result shows the generic beaker
		// sprite. Once the recipe is found, later in this test, the product's sprite appears.
		Assert.Equal("ore_beaker3", Find("Result").GetComponent<UISprite>().spriteName);
		Click("StartCombine");
		// The combine uses one of each ore item, gives one 1100003 and costs 100 coins (500 to
		// 400).
		Assert.Equal(1, Info.MyUser.GetItem(1100003));
		Assert.Equal(3, Info.MyUser.GetItem(1100001));
		Assert.Equal(0, Info.MyUser.GetItem(1100002));
		Assert.Equal(400, Info.Coin);

		ChooseOre(1100003);
		ChooseOre(1100001);
		Click("StartCombine");
		// 1100003 with 1100001 has no recipe. It is refused with UI text 12510 and nothing is used
		// up, so both slots are emptied before the next pair.
		Assert.Equal(SlXmlMgr.Instance.GetUIText(12510), Message());
		Assert.Equal(1, Info.MyUser.GetItem(1100003));
		Click("MessageBox(Clone)", "OK");
		Click("RemoveMain");
		Click("RemoveSub");

		// Two of 1100001 combine into 1100002, leaving 1 of 1100001 from the 3.
		ChooseOre(1100001);
		ChooseOre(1100001);
		Click("StartCombine");
		Assert.Equal(1, Info.MyUser.GetItem(1100002));
		ChooseOre(1100001);
		ChooseOre(1100002);
		Assert.Equal("ore_item_1100003", Find("Result").GetComponent<UISprite>().spriteName);
	}

	/// <summary>
	/// Clicks Choose on the first inventory slot whose instance maps, through OreManager, to this
	/// ore item id. The test fails if no slot holds that item.
	/// </summary>
	static void ChooseOre(int itemID)
	{
		foreach (UIOreInventorySlot slot in Find("Inventory").GetComponentsInChildren<UIOreInventorySlot>())
			if (OreManager.Instance.GetOreItem(slot.OreInstanceID).oreID == itemID)
			{
				Click(slot.transform.Find("Choose").gameObject);
				return;
			}
		Assert.Fail("no slot of " + itemID);
	}

	[Fact]
	public void AnInventorySlotIsBoughtWithGems()
	{
		ToLobby();
		Click("Ores");
		Click("TabCombine");
		Click("BuySlot");
		Click("BuyInventorySlot");
		// A slot costs 10 gems and raises the count from 10 to 11. No ore items are given here, so
		// the label reads 00 / 11.
		Assert.Equal(11, Info.OreInventorySlotCount);
		Assert.Equal(30 - 10, Info.Cash);
		Assert.Equal("00 / 11", Text("Tab_OreCombine", "Slots"));
	}

	// ---- the lucky slot ----

	[Fact]
	public void ASpinUsesAPlayAndGivesItsReward_PlaysRefillOverTime()
	{
		ToLobby();
		Click("LuckySlot");
		// The player starts with one free play, which the spin uses up.
		Assert.Equal("1", Text("DailyLuckySlot(Clone)", "Plays"));
		int coin = Info.Coin, cash = Info.Cash, pickaxes = Info.PickAxe, shovels = Info.Shovel;
		Click("Spin");
		Assert.Equal(0, Info.SlotMechine);
		Click("CloseLuckySlot");
		// Closing the slot window leaves the lobby's lucky slot button in place; the 400 frames
		// let the spin finish.
		Assert.NotNull(Find("DailyLuckySlot(Clone)"));
		Engine.Run(400);
		// a win shows the reward popup and grants it; a miss (row 5) grants nothing
		bool gained = Info.Coin > coin || Info.Cash > cash || Info.PickAxe > pickaxes || Info.Shovel > shovels;
		Assert.Equal(Find("Get Item direction(Clone)") != null, gained);
		// The test accepts a gem gain of 0 or 1. For example, with cash 30 and Info.Cash 31 the
		// check subtracts 1 and passes, but 32 would fail.
		Assert.Equal(cash, Info.Cash - (Info.Cash > cash ? 1 : 0));
		if (Find("Get Item direction(Clone)") != null)
			Click("Get Item direction(Clone)", "OK");

		// no play left: a spin costs DiaCost gems, and with too few gems the gem popup opens instead
		cash = Info.Cash;
		Click("Spin");
		// With no play left, a spin costs 5 gems.
		Assert.Equal(cash - 5, Info.Cash);
		Engine.Run(400);
		if (Find("Get Item direction(Clone)") != null)
			Click("Get Item direction(Clone)", "OK");
		// 4 gems is one short of the 5-gem spin, so nothing is taken and the gem popup opens.
		Info.Cash = 4;
		Click("Spin");
		Assert.NotNull(Find("Popup_NotEnoughGems"));
		Assert.Equal(4, Info.Cash);
		Click("CloseGoShop");

		// the refill time passes
		SlotMechineTimer.Instance.TargetDT = DateTime.UtcNow.AddSeconds(-1);
		// Two frames after the refill time passes, the play count is back to 1, in the manager and
		// on the label.
		Engine.Run(2);
		Assert.Equal(1, Info.SlotMechine);
		Assert.Equal("1", Text("DailyLuckySlot(Clone)", "Plays"));
	}
}

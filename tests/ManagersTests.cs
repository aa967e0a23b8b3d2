/*
 * Runs the game's managers through the calls its screens make and checks coins, slots, timers and
 * saved state after each step. The constructor resets the game's singletons, loads every table
 * under Assets/06. Xml and then adds the test's own Item and StringData tables. Dispose resets the
 * resource loader and net settings, which RunPatch changes, and deletes the data folder. Buy and
 * the inline callbacks update the managers the way the game's result handlers do, so each test
 * depends on the offline server answering inside the send call.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// Adventurers, ores, achievements, refill timers, the lucky slot, the patch step and the managers' part of
/// the save, driven through the game's own calls (the managers, MCSendPacket to the offline server, the UI
/// components where they need no prefab). Tables: the files under Assets/06. Xml, with a small Item and
/// StringData table of the test's own.
/// </summary>
public class ManagersTests : IDisposable
{
	/// <summary>
	/// The tests' arithmetic rests on these rows: 100 coins per expedition, two expedition slots,
	/// 600 s for a grade-1 expedition, 300 coins to combine, and a 60 s shovel and 600 s slot
	/// refill, each up to a maximum of 3.
	/// </summary>
	const string StringDataXml = @"<Table>
  <Row ID='MaxGoExploreCount' Data='2'/> <Row ID='SendCostExplore' Data='100'/>
  <Row ID='AdventurerExploreTimeG1' Data='600'/> <Row ID='AdventurerExploreTimeG2' Data='1200'/>
  <Row ID='NeedCoinAdventurerCombineG1' Data='300'/> <Row ID='OreCombineCost' Data='200'/>
  <Row ID='BaseMaxShovel' Data='3'/> <Row ID='RestoreShovelSeconds' Data='60'/> <Row ID='StartShovel' Data='3'/>
  <Row ID='BaseMaxSlotMechine' Data='3'/> <Row ID='RestoreSlotMechineSeconds' Data='600'/> <Row ID='StartSlotMechine' Data='3'/>
  <Row ID='StartInventorySlotCount' Data='5'/> <Row ID='MaxInventorySlotCount' Data='10'/> <Row ID='MaxScientistCount' Data='3'/>
  <Row ID='BaseMaxPickAxe' Data='5'/> <Row ID='RestorePickAxeSeconds' Data='1800'/> <Row ID='StartPick' Data='5'/>
  <Row ID='StartDirtCoin' Data='0'/> <Row ID='StartDiaCoin' Data='0'/> <Row ID='MaxUserStageSlot' Data='3'/>
  <Row ID='StartUserStageSlot' Data='1'/> <Row ID='MaxGameItemCount' Data='99'/> <Row ID='MaxDirtCoin' Data='9999999'/>
  <Row ID='MaxDiaCoin' Data='99999'/> <Row ID='TestStartEpisode' Data='1'/> <Row ID='TestStartStage' Data='1'/>
</Table>";

	/// <summary>
	/// Ids the tests read and write with SetItem and GetItem: 1000001 holds coins, 1000002 gems,
	/// 1000003 pickaxes, 1000005 shovels, and 1100001 to 1100004 are the combinable ores.
	/// </summary>
	const string ItemXml = @"<Table>
  <Row ID='1000001' GameItemType='DirtCoin' SpriteName='coin' Max='9999999'/>
  <Row ID='1000002' GameItemType='DiaCoin' SpriteName='dia' Max='99999'/>
  <Row ID='1000003' GameItemType='PickAxe' SpriteName='pickaxe' Max='99'/>
  <Row ID='1000005' GameItemType='Shovel' SpriteName='shovel' Max='99'/>
  <Row ID='1100001' GameItemType='Combine' SpriteName='ore_a' Max='99'/>
  <Row ID='1100002' GameItemType='Combine' SpriteName='ore_b' Max='99'/>
  <Row ID='1100003' GameItemType='Combine' SpriteName='ore_c' Max='99'/>
  <Row ID='1100004' GameItemType='Combine' SpriteName='ore_d' Max='99'/>
</Table>";

	public ManagersTests()
	{
		GameHost.Start();	// the game's singletons reset

		// The folder's tables are loaded first, and the test's Item and StringData tables are
		// added after the loop.
		foreach (string file in Directory.GetFiles(Path.Combine(GameHost.CheckoutRoot, "Assets", "06. Xml"), "*.xml"))
			AddTable(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file), new XmlBaseDoc());
		AddTable("Item", ItemXml, new XmlItem());
		AddTable("StringData", StringDataXml, new XmlBaseDoc());

		// effect sounds off (the player's option): the tests load no sound clips
		new GameObject("SoundManager").AddComponent<SoundManager>();
		// With the option off, no effect clip is looked up while buttons and timers run.
		Singleton<GamePrefManager>.Instance.OnOffEffectSound = false;

		// the player first, as IntroLogin makes it before any manager is used
		Assert.NotNull(Info.MyUser);
	}

	/// <summary>
	/// RunPatch sets IsLoadAssetBundle and the online-file switches on these two singletons, so
	/// they are reset before the next test starts.
	/// </summary>
	public void Dispose()
	{
		// the loaded bundles stay with this test
		ResetSingleton(typeof(ResourceLoader));
		ResetSingleton(typeof(NetConfig));
		// The save written by ManagersAreKeptInThePlayersSave lives here, and deleting it keeps it
		// out of later tests.
		DeleteDir(GameHost.DataPath);
	}

	/// <summary>The patch step as the intro runs it (IntroSetup's settings, then IntroPatch enabling PatchLoadScene).</summary>
	static PatchLoadScene RunPatch(MainIntroScene main)
	{
		// These match the settings IntroSetup leaves before the patch: online files, a relative
		// patch path, no extra folder and asset bundles on.
		Singleton<NetConfig>.Instance.IsOnlineFile = true;
		NetConfig.patchUrl = "Patch/";
		NetConfig.ApprochFolder = string.Empty;
		Singleton<ResourceLoader>.Instance.IsLoadAssetBundle = true;

		PatchLoadScene patch = new GameObject("PatchLoadScene").AddComponent<PatchLoadScene>();
		// The component starts disabled, and two frames show that nothing completes until the
		// intro enables it.
		patch.enabled = false;
		Engine.Run(2);
		Assert.False(patch.IsPatchComplete);

		// LuckySlotSpinUsesAPlayThenGems passes null because it has no intro scene, so the
		// progress bar is only shown when a scene exists.
		if (main != null) InstanceAvatar.Get<MainIntroScene>().OnProgress();
		InstanceAvatar.Get<PatchLoadScene>().enabled = true;
		// RunUntil keeps running frames until the patch reports complete or the limit of 3000 runs
		// out, and fails with the given message in that case.
		RunUntil(() => patch.IsPatchComplete, 3000, "the patch step");	// it writes the bundle files in real time
		return patch;
	}

	static UserInfoManager Info { get { return Singleton<UserInfoManager>.Instance; } }

	/// <summary>
	/// SendBuyAdventurer must call back before it returns, because the assert that follows needs
	/// answered to be set.
	/// </summary>
	static void Buy(int id)
	{
		bool answered = false;
		MCSendPacket.Instance.SendBuyAdventurer(id, (o) =>
		{
			// as UIBuyAdventurer.ResultBuyAdventurer
			Recv_BuyAdventurer recv = (Recv_BuyAdventurer)o;
			Info.Coin -= recv.coin;
			Info.Cash -= recv.dia;
			Adventurer get = new Adventurer();
			get.ID = recv.idAdventurer;
			AdventurerManager.Instance.AddAdventurer(get);
			answered = true;
		});
		Assert.True(answered);
	}

	[Fact]
	public void AdventurerIsBoughtSentExploringAndCombined()
	{
		// Coins go 5000, then 4000 after two buys at 500 each, then 3900 after the 100-coin
		// expedition, then 3600 after the 300-coin combine.
		Info.MyUser.SetItem(1000001, 5000);
		Buy(1001);
		Buy(1002);
		Assert.Equal(2, AdventurerManager.Instance.AdventurerCount);
		Assert.Equal(5000 - 500 - 500, Info.Coin);

		// explore (as UIAdventurerSelect.GoExplore)
		Adventurer adventurer = AdventurerManager.Instance.GetAdventurer(1001);
		// IsGoAdventure returns the index of a free expedition slot, or -1 when this adventurer
		// cannot go.
		int pos = AdventurerManager.Instance.IsGoAdventure(adventurer);
		Assert.Equal(0, pos);
		adventurer.State = eAdventureState.DO;
		// The end time is now plus the grade's explore time in ticks; grade 1 reads
		// "AdventurerExploreTimeG1", which is 600 s.
		adventurer._adventureTime = DateTime.UtcNow.AddSeconds(Singleton<StringData>.Instance.GetInt("AdventurerExploreTimeG" + (int)adventurer.Grade)).Ticks;
		MCSendPacket.Instance.SendAdventurerSendExplore(1001, adventurer._adventureTime, string.Empty, null);
		AdventurerManager.Instance.SetGoAdventurer(adventurer, pos);
		// The 100 coins of SendCostExplore are gone after the send and SetGoAdventurer.
		Assert.Equal(4000 - 100, Info.Coin);
		Assert.Equal(1, AdventurerManager.Instance.GoneAdventureCount());
		Assert.Same(adventurer, AdventurerManager.Instance.GoneAdventurers[0]);
		// The range allows for the time spent between setting the end time and reading it back.
		Assert.InRange(adventurer.GetRemainTime(), 590, 600);
		// An adventurer already out gets -1.
		Assert.Equal(-1, AdventurerManager.Instance.IsGoAdventure(adventurer));

		// back home: reward taken (as UIAdventurerSelect.SetReward)
		adventurer.State = eAdventureState.IDLE;
		// EndAdventure clears its slot, so the gone count drops back to 0.
		AdventurerManager.Instance.EndAdventure(adventurer);
		Assert.Equal(0, AdventurerManager.Instance.GoneAdventureCount());

		// combine (as Popup_AdventurerCombine.RecvCombineResult)
		int needCoin = Singleton<StringData>.Instance.GetInt("NeedCoinAdventurerCombineG1");
		// The final coin check of 3900 - needCoin only holds if the server's dirtCoin equals the
		// table's combine cost.
		MCSendPacket.Instance.SendAdventurerCombine(1001, 1002, needCoin, (o) =>
		{
			Recv_AdventurerCombine recv = (Recv_AdventurerCombine)o;
			Assert.Equal(0, recv.error);
			Info.Coin -= recv.dirtCoin;
			AdventurerManager.Instance.RemoveAdventurer(recv.idMainAdventurer);
			AdventurerManager.Instance.RemoveAdventurer(recv.idSubAdventurer);
			Adventurer made = new Adventurer();
			made.ID = recv.idNewAdventurer;
			AdventurerManager.Instance.AddAdventurer(made);
		});

		Assert.Equal(1, AdventurerManager.Instance.AdventurerCount);
		// Only the new adventurer is left, so the first id in the list is its id.
		Adventurer newAdventurer = AdventurerManager.Instance.GetAdventurer(AdventurerManager.Instance.GetAdventurerIDs()[0]);
		// Combining two grade-1 adventurers gives a grade-2 one.
		Assert.Equal(2, (int)newAdventurer.Grade);
		Assert.Null(AdventurerManager.Instance.GetAdventurer(1001));
		Assert.Equal(3900 - needCoin, Info.Coin);
		// the combined-away adventurers still count for the collections
		Assert.True(AdventurerCollectionManager.Instance.IsGetAdventurer(1001));
	}

	[Fact]
	public void ExploringNeedsAnIdleAdventurerAndAFreeSlot()
	{
		foreach (int id in new[] { 1001, 1002, 1003 })
		{
			Adventurer a = new Adventurer();
			a.ID = id;
			AdventurerManager.Instance.AddAdventurer(a);
		}

		// Setting EquipAdventurer puts that adventurer into EQUIP, and IsGoAdventure turns an
		// equipped adventurer away.
		AdventurerManager.Instance.EquipAdventurer = 1003;
		Assert.Equal(eAdventureState.EQUIP, AdventurerManager.Instance.GetAdventurer(1003).State);
		Assert.Equal(-1, AdventurerManager.Instance.IsGoAdventure(AdventurerManager.Instance.GetAdventurer(1003)));

		// MaxGoExploreCount is 2
		foreach (int id in new[] { 1001, 1002 })
		{
			Adventurer a = AdventurerManager.Instance.GetAdventurer(id);
			int pos = AdventurerManager.Instance.IsGoAdventure(a);
			Assert.True(0 <= pos);
			a.State = eAdventureState.DO;
			AdventurerManager.Instance.SetGoAdventurer(a, pos);
		}
		// After unequipping, 1003 is idle but still gets -1, because both expedition slots are
		// taken.
		AdventurerManager.Instance.EquipAdventurer = 0;
		Assert.Equal(eAdventureState.IDLE, AdventurerManager.Instance.GetAdventurer(1003).State);
		Assert.Equal(-1, AdventurerManager.Instance.IsGoAdventure(AdventurerManager.Instance.GetAdventurer(1003)));

		// kept through the save text: the exploring ones come back in their slots
		string saved = AdventurerManager.Instance.ToJson();
		// An empty save text clears the manager, so the second load has to rebuild everything from
		// saved.
		AdventurerManager.Instance.FromJson(string.Empty);
		Assert.Equal(0, AdventurerManager.Instance.AdventurerCount);
		AdventurerManager.Instance.FromJson(saved);
		Assert.Equal(3, AdventurerManager.Instance.AdventurerCount);
		// 1002 went into slot 1 and comes back at the same index.
		Assert.Equal(1002, AdventurerManager.Instance.GoneAdventurers[1].ID);
		Assert.Equal(eAdventureState.DO, AdventurerManager.Instance.GetAdventurer(1002).State);
	}

	[Fact]
	public void OreIsResearchedAndTwoOresCombined()
	{
		Info.MyUser.SetItem(1000001, 5000);
		eOreName oreName = (eOreName)1;

		// research (UIOreSelect, as its button does)
		UIOreSelect select = new GameObject("OreSelect").AddComponent<UIOreSelect>();
		// The select window needs SelectOre set before OnWindow, and OnWindow before
		// StartResearch, the same order as the screen's button.
		select.SelectOre = oreName;
		select.OnWindow();
		select.StartResearch();

		Ore ore = OreManager.Instance.GetOre(oreName);
		Assert.Equal(eOreResearchState.RESEARCH, ore.State);
		Assert.Equal(1, OreManager.Instance.ResearchingCount);
		// Starting research takes 500 coins from the 5000.
		Assert.Equal(5000 - 500, Info.Coin);

		// time passes: the ore cube on the research tab finishes it
		ore._researchCompleteTime = DateTime.UtcNow.AddSeconds(-1).Ticks;
		// The cube gets the objects and widgets it would otherwise get from its prefab.
		UIOreCube cube = new GameObject("OreCube").AddComponent<UIOreCube>();
		cube._ore = oreName;
		cube._goResearching = new GameObject("researching");
		cube._goResearchComplete = new GameObject("complete");
		cube._uiSpriteScientist = new GameObject("scientist").AddComponent<UISprite>();
		cube._uiSpriteResearchIcon = new GameObject("icon").AddComponent<UISprite>();
		cube._uiLabelRemainTime = new GameObject("time").AddComponent<UILabel>();
		Engine.Run(2);
		Assert.Equal(eOreResearchState.COMPLETE, ore.State);

		// the result (as UIOreSelect.RecvResearchResult)
		MCSendPacket.Instance.SendOreResearch(oreName, 0, eOreResearchState.RESULT, (o) =>
		{
			Recv_OreResearch recv = (Recv_OreResearch)o;
			ore.State = eOreResearchState.NONE;
			ore._level = recv.level;
			OreManager.Instance.SetResearchScientist(ore._oreName, eOreName.NONE);
		});
		Assert.Equal(2, ore._level);
		Assert.Equal(0, OreManager.Instance.ResearchingCount);

		// two ores combined (as Tab_OreCombine.StartCombine / RecvCombine)
		OreManager.Instance.AddOreItem(1100001, 1);
		OreManager.Instance.AddOreItem(1100002, 1);
		Assert.Equal(2, OreManager.Instance.OreInventorySlotCount);
		OreItem main = Array.Find(OreManager.Instance.GetOreItems(), i => i.oreID == 1100001);
		OreItem sub = Array.Find(OreManager.Instance.GetOreItems(), i => i.oreID == 1100002);
		// The tables give 1100003 as the result of 1100001 with 1100002, and GetMarkedCombine
		// stays 0 until a combine is marked.
		int result = OreManager.Instance.GetEnableCombine(main.oreID, sub.oreID);
		Assert.Equal(1100003, result);
		Assert.Equal(0, OreManager.Instance.GetMarkedCombine(main.oreID, sub.oreID));

		// The request sends the inventory entries' ids (id), while the lookups use the ore ids
		// (oreID).
		MCSendPacket.Instance.SendOreCombine(main.id, sub.id, result, (o) =>
		{
			Recv_OreCombine recv = (Recv_OreCombine)o;
			Info.Coin -= recv.dirtCoin;
			OreItem mainItem = OreManager.Instance.GetOreItem(recv.mainOre);
			OreItem subItem = OreManager.Instance.GetOreItem(recv.subOre);
			OreManager.Instance.AddMarkedCombine(mainItem.oreID, subItem.oreID, recv.result);
			OreManager.Instance.SetCountOreItem(recv.mainOre, recv.mainOreCount);
			OreManager.Instance.SetCountOreItem(recv.subOre, recv.subOreCount);
			ItemReceive.Receive(eLog.Item_Combine, recv.result, recv.resultCount);
			OreManager.Instance.Reset();
		});

		// Both inputs are used up and only the result remains, so one slot is in use.
		Assert.Equal(0, Info.MyUser.GetItem(1100001));
		Assert.Equal(0, Info.MyUser.GetItem(1100002));
		Assert.Equal(1, Info.MyUser.GetItem(1100003));
		Assert.Equal(1, OreManager.Instance.OreInventorySlotCount);
		Assert.Equal(1100003, OreManager.Instance.GetMarkedCombine(1100001, 1100002));
		Assert.Equal(0, OreManager.Instance.GetEnableCombine(1100002, 1100001));

		// kept through the save text
		string saved = OreManager.Instance.ToJson();
		// An empty save text puts ore levels back to 1, so the level of 2 after the next load has
		// to come from the saved text.
		OreManager.Instance.FromJson(string.Empty);
		Assert.Equal(1, OreManager.Instance.GetOre(oreName)._level);
		OreManager.Instance.FromJson(saved);
		// AddScientist takes the count from 1 to 2; ore 2 is then given a scientist and marked
		// RESEARCH so a running research goes through the save too.
		OreManager.Instance.AddScientist();
		OreManager.Instance.SetResearchScientist(eOreName.NONE, (eOreName)2);
		OreManager.Instance.GetOre((eOreName)2)._state = eOreResearchState.RESEARCH;
		saved = OreManager.Instance.ToJson();
		OreManager.Instance.FromJson(string.Empty);
		Assert.Equal(1, OreManager.Instance.ScientistCount);
		OreManager.Instance.FromJson(saved);
		Assert.Equal(2, OreManager.Instance.GetOre(oreName)._level);
		Assert.Equal(2, OreManager.Instance.ScientistCount);
		Assert.Equal(1, OreManager.Instance.ResearchingCount);
		Assert.Equal(eOreResearchState.RESEARCH, OreManager.Instance.GetOre((eOreName)2).State);
		Assert.Equal(1100003, OreManager.Instance.GetMarkedCombine(1100001, 1100002));
	}

	[Fact]
	public void OreInventoryRefusesANewKindWhenEverySlotIsUsed()
	{
		// With a single slot, more of a kind already held fits, but a new kind does not.
		Info.OreInventorySlotCount = 1;
		OreManager.Instance.AddOreItem(1100001, 2);
		Assert.True(OreManager.Instance.hasEnableSlot(1100001, 1));
		Assert.False(OreManager.Instance.hasEnableSlot(1100002, 1));
		// The receive check turns the new kind away with this code.
		Assert.Equal(9001106, ItemReceive.IsItemReceiveEnable(1100002, 1));
	}

	[Fact]
	public void AchievementIsCountedToCompleteThenGoesOnToTheNext()
	{
		// The coins are spent 400 and then 600 more: 400 alone leaves 2001 incomplete, and 1000 in
		// total completes it.
		Info.MyUser.SetItem(1000001, 3000);
		AchievementManager achievements = Singleton<AchievementManager>.Instance;

		// spending coins counts achievement 2001 (UserInfoManager.Coin)
		Info.Coin -= 400;
		Assert.Equal(400, achievements.GetAchievement(2001).Progress);
		Assert.False(achievements.GetAchievement(2001).IsComplete);
		Info.Coin -= 600;
		Assert.True(achievements.GetAchievement(2001).IsComplete);
		// A completed achievement is also added to the player's own _achievement list.
		Assert.Contains(Info.MyUser._achievement, a => a._id == 2001);

		// a complete one takes no more until claimed
		Assert.False(achievements.AchievementCount(2001, 5));

		// claimed (as UIAchievement.ReceiveReward / RecvReceiveReward)
		MCSendPacket.Instance.SendRecieveAchieveReward(achievements.GetAchievement(2001), (o) =>
		{
			Recv_RecieveAchieveReward pkt = (Recv_RecieveAchieveReward)o;
			Assert.Equal(0, pkt.error);
			Assert.Equal(1000002, pkt.itemID);
			// The callback takes 2001 off the complete list, copies the server's copy into the
			// local one, marks the reward taken and clears _isChanged.
			achievements.RemoveCompleteAchievement = pkt.achieve._id;
			Achievement serverAchieve = achievements.GetAchievement(pkt.achieve._id);
			pkt.achieve.CopyTo(serverAchieve);
			serverAchieve.IsRewardComplete = true;
			serverAchieve._isChanged = false;
		});
		Assert.True(achievements.GetAchievement(2001).IsRewardComplete);
		Assert.Equal(0, achievements.GetAchievement(2002).Progress);

		// the chain head now counts into the next step
		Assert.True(achievements.AchievementCount(2001, 700));
		Assert.Equal(700, achievements.GetAchievement(2002).Progress);
		Assert.False(achievements.GetAchievement(2001).IsShow);
		Assert.True(achievements.GetAchievement(2002).IsShow);
	}

	[Fact]
	public void TargetedAchievementCountsOnlyItsTarget()
	{
		AchievementManager achievements = Singleton<AchievementManager>.Instance;
		// The third argument is a target: only a count for target 1 is taken.
		Assert.False(achievements.AchievementCount(3001, 1, 2));
		Assert.True(achievements.AchievementCount(3001, 1, 1));
		Assert.Equal(1, achievements.GetAchievement(3001).Progress);
		// This overload counts by achievement type, and 31001 takes the count.
		Assert.True(achievements.AchievementCount(eAchievementType.ADVENTURE_COMBINATION_PROCESS, 1));
		Assert.Equal(1, achievements.GetAchievement(31001).Progress);
	}

	[Fact]
	public void ShovelTimerRefillsTheShovels()
	{
		// Three shovels is a full stock (BaseMaxShovel).
		Info.MyUser.SetItem(1000005, 3);
		// using one from a full stock starts the refill countdown
		Info.Shovel = 0;
		Engine.Run(1);
		Assert.Equal(0, Info.Shovel);
		Assert.InRange(ShovelTimer.Instance.GetRemainTime(), 50, 61);

		// 10 s past the first refill: one comes back, the next is 50 s away
		ShovelTimer.Instance.TargetDT = DateTime.UtcNow.AddSeconds(-10);
		Engine.Run(1);
		Assert.Equal(1, Info.Shovel);
		Assert.InRange(ShovelTimer.Instance.GetRemainTime(), 45, 51);

		// long away: filled up to the maximum and no further
		ShovelTimer.Instance.TargetDT = DateTime.UtcNow.AddSeconds(-1000);
		Engine.Run(1);
		Assert.Equal(3, Info.Shovel);
		Assert.Equal("00:00", ShovelTimer.Instance.GetRemainTimeStringA());
	}

	[Fact]
	public void SlotMechineTimerRefillsThePlays()
	{
		// A maximum of 3 with 2 left starts the 600 s refill, so the time left is between 590 and
		// 601 s.
		Info.MyUser.slotMechine = 3;
		Info.SlotMechine = 2;
		Assert.InRange(SlotMechineTimer.Instance.GetRemainTime(), 590, 601);
		SlotMechineTimer.Instance.TargetDT = DateTime.UtcNow.AddSeconds(-1);
		Engine.Run(1);
		Assert.Equal(3, Info.SlotMechine);
	}

	[Fact]
	public void PatchStepLoadsTheBundlesOnceEnabled()
	{
		// These are the widgets MainIntroScene shows and hides during the intro.
		MainIntroScene main = new GameObject("MainIntroScene").AddComponent<MainIntroScene>();
		main._goProgress = new GameObject("Progress");
		main._goBackground = new GameObject("Title");
		main._uiSliderProgress = new GameObject("Slider").AddComponent<UISlider>();

		PatchLoadScene patch = RunPatch(main);

		Assert.True(patch.IsPatchComplete);
		// After the patch, the progress view is shown and the slider is at 1.
		Assert.True(main._goProgress.activeSelf);
		Assert.Equal(1f, main._uiSliderProgress.value);
		// The SlotMechine table is read from a loaded bundle, which shows the bundles were written
		// and loaded.
		Assert.NotNull(Singleton<ResourceLoader>.Instance.GetAsset<TextAsset>("06. Xml/SlotMechine", false));

		// OnBackground swaps the progress view for the title background.
		main.OnBackground();
		Assert.False(main._goProgress.activeSelf);
		Assert.True(main._goBackground.activeSelf);
	}

	[Fact]
	public void LuckySlotSpinUsesAPlayThenGems()
	{
		// The slot machine's tables come from the bundles, so the patch step runs first.
		RunPatch(null);
		// only a miss to draw: no reward popup
		AddTable("SlotMechineReward", "<Table><Row ID='1' ItemID='10000000' Count='0' Rate='1'/></Table>", new XmlBaseDoc());
		// One free play and 20 gems: the first spin uses the play and the second costs gems.
		Info.MyUser.slotMechine = 1;
		Info.MyUser.SetItem(1000002, 20);

		GameObject icon = new GameObject("Icon");
		icon.AddComponent<SlotMechineIcon>()._uiSpriteIcon = icon.AddComponent<UISprite>();
		SlotMechine slot = new GameObject("Slot").AddComponent<SlotMechine>();
		slot._goSlotIcon = icon;
		// Three reel parents give lineCount 3 once the window opens.
		slot._slotParents = new[] { new GameObject("Line1").transform, new GameObject("Line2").transform, new GameObject("Line3").transform };
		Popup_SlotMechine popup = new GameObject("LuckySlot").AddComponent<Popup_SlotMechine>();
		popup._slotMechine = slot;
		popup.OnWindow();
		Assert.Equal(3, slot.lineCount);

		popup.StartSlot();
		Assert.Equal(0, Info.SlotMechine);
		// the popup stays while the reels turn
		popup.OnClose();
		Assert.True(popup.gameObject.activeSelf);
		// 400 frames let the reels stop before the next spin.
		Engine.Run(400);

		// no play left: a spin costs the table's DiaCost in gems
		popup.StartSlot();
		// With no play left, 5 gems are taken and the play count stays at 0.
		Assert.Equal(20 - 5, Info.Cash);
		Assert.Equal(0, Info.SlotMechine);
	}

	[Fact]
	public void ManagersAreKeptInThePlayersSave()
	{
		Adventurer adventurer = new Adventurer();
		adventurer.ID = 1001;
		AdventurerManager.Instance.AddAdventurer(adventurer);
		AdventurerManager.Instance.EquipAdventurer = 1001;
		// Each manager gets state that differs from a fresh start: an equipped adventurer, a
		// collection reward, a second scientist and a completed achievement.
		AdventurerCollectionManager.Instance.SetCollectionReward(1, true);
		OreManager.Instance.AddScientist();
		Singleton<AchievementManager>.Instance.AchievementCount(32001, 1, 0);
		// AchieveUpload runs before SaveToLocal, in the same order as the game's save.
		Singleton<AchievementManager>.Instance.AchieveUpload();
		Info.MyUser.SaveToLocal(string.Empty);

		// The managers are reset so every value checked afterwards has to come from the saved
		// file.
		foreach (Type t in new[] { typeof(AdventurerManager), typeof(AdventurerCollectionManager), typeof(OreManager), typeof(AchievementManager) })
			ResetSingleton(t);
		Assert.Equal(0, AdventurerManager.Instance.AdventurerCount);

		// loaded back as IntroLogin does
		GameSave save = Info.MyUser.FromSave(Info.MyUser.LoadFromLocal());
		// AnalisysPrivateData passes the loaded private data back to each manager.
		Info.MyUser.AnalisysPrivateData(save.privateData);

		Assert.Equal(1001, AdventurerManager.Instance.EquipAdventurer);
		Assert.Equal(eAdventureState.EQUIP, AdventurerManager.Instance.GetAdventurer(1001).State);
		Assert.True(AdventurerCollectionManager.Instance.IsReceivedReward(1));
		Assert.Equal(2, OreManager.Instance.ScientistCount);
		Assert.True(Singleton<AchievementManager>.Instance.GetAchievement(32001).IsComplete);
	}
}

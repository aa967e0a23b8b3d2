/*
 * Tests that run the game's stage editor and its slots the way a player does, through GameHost:
 * each test boots on its own data folder, reaches the lobby, taps named objects and then reads
 * labels, singletons and the fake server's copy of the stage. The helpers build on one another:
 * MyMaps gets past the gate message, NewStageInSlot1 creates a stage in slot 1 and waits for the
 * MapTool scene, MakeGoodStage fills in what the error check asks for, and Save confirms the saved
 * message. Stage reads the editor's live data, so a test can check an edit before anything is
 * saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The stage editor and the player's stage slots as the program runs them from the start: my map editor
/// (slots, buying one, the dirt earned), creating and editing a stage in a slot (scene MapTool: title,
/// mission, pads, blocks, links, spawn colours, background, items, error check, save), test play in
/// StageTest and back, quitting with and without unsaved changes, publishing, playing and deleting one's
/// stage, and the Tool play work (stage files, SelectStage).
/// </summary>
[Collection("Engine")]
public class EditorTests : IDisposable
{
	/// <summary>
	/// Paths for Find; a path that starts with "UI Root" begins at the root object of that name,
	/// and only active objects match at each step.
	/// </summary>
	const string Maps = "UI Root/Popups/MapEditor(Clone)/Popup_MyMapEditor/";
	const string Slot1 = Maps + "Slots/Grid/001/";
	const string Box = "UI Root/PopupPosition/MessageBox(Clone)/";
	const string Pop = "UI Root/Popups/";
	const string Panel = Pop + "MapTool_MissionSetting/Panels/GetMaterial/";
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own folder name; NewDataDir
	/// does not create the folder, Boot hands it to the engine, and Dispose deletes it.
	/// </summary>
	readonly string _data = NewDataDir("editor");

	public void Dispose() { DeleteDir(_data); }

	// ---- a start of the program (GameHost) ----

	void Start() { Boot(_data); }

	/// <summary>The lobby, signed in to Facebook through the "My maps" gate: my map editor is open.</summary>
	void MyMaps()
	{
		Start();
		ToLobby();
		Click("MyMaps");
		// The gate message must be showing before OK is tapped; Text fails if no such label
		// exists.
		Assert.Equal(Text(Box + "Comment"), SlXmlMgr.Instance.GetUIText(13031));
		Click(Box + "OK");
		// Frames for the editor popup to build before a caller reads its slots.
		Engine.Run(60);
	}

	/// <summary>My map editor, then Create in slot 1: the editor with a new stage.</summary>
	void NewStageInSlot1()
	{
		MyMaps();
		Click(Slot1 + "Info/Open");
		Click(Slot1 + "Commands/Create");
		// A scene change needs many frames; the assert fails fast if Create did not reach the
		// editor.
		Engine.Run(200);
		Assert.Equal(MapToolScene.SceneName, Scene);
	}

	/// <summary>A stage without errors: title, 12 dirt to collect, 20 random blocks, a background.</summary>
	void MakeGoodStage()
	{
		// Each popup ends with Complete or Save and then an OK on its message box; skipping that
		// OK leaves the box over the next tap's target.
		Type("Title", "My stage");
		Click("Mission");
		Click(Panel + "Block 1");
		Engine.Run(10);
		Type(Panel + "Block 1/Count", "12");
		Click(Pop + "MapTool_MissionSetting/Complete");
		Click(Box + "OK");
		Click(Pop + "MapTool_MissionSetting/Close");
		Click("Blocks");
		Click("InstallAll");
		Click(Pop + "MapTool_BlockSetting/Close");
		Click("UI Root/MapTool_Info/Body/Background");
		Click(Pop + "MapTool_BackgroundSetting/Complete");
		Click(Box + "OK");
		Click(Pop + "MapTool_BackgroundSetting/Close");
	}

	void Save()
	{
		// Save always ends with the error check popup open, which is why Save closes it after the
		// message.
		Click("UI Root/MapTool_Info/Body/Save");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(16172), Message);
		Click(Box + "OK");
		Click(Pop + "MapTool_ErrorCheck/Close");
	}

	/// <summary>
	/// Fetched again on each read, so it reflects the current editor state; it needs a MapTool_Info
	/// to exist, which holds only in the editor scene.
	/// </summary>
	static StageXmlData Stage { get { return InstanceAvatar.Get<MapTool_Info>().GetStage(); } }
	/// <summary>
	/// Hides GameHost.Message(): this one fails through Text when no message box is shown, where
	/// GameHost's returns null.
	/// </summary>
	static string Message { get { return Text(Box + "Comment"); } }

	// ---- my map editor ----

	[Fact]
	public void MyMapEditorShowsTheSlots_BuyingOneAddsASlot_TheLimitIsChecked()
	{
		MyMaps();
		// "0/1" is stages made over slots owned: a fresh player has one empty slot.
		Assert.Equal("0/1", Text(Maps + "StageCount"));
		Assert.Equal("Empty slot", Text(Slot1 + "Info/Empty/Label"));
		Click("BuySlot");
		Click(Pop + "MapEditor(Clone)/Popup_BuyStage/Buy");
		Assert.Equal("0/2", Text(Maps + "StageCount"));
		Assert.NotNull(Find(Maps + "Slots/Grid/002"));
		Assert.Equal(20, Singleton<UserInfoManager>.Instance.Cash);

		// Raising the player's slots to the StringData limit makes the next purchase hit the limit
		// check.
		Me.MaxStageSlot = Singleton<StringData>.Instance.GetInt("MaxUserStageSlot");
		Click("BuySlot");
		Click(Pop + "MapEditor(Clone)/Popup_BuyStage/Buy");
		// At the limit the purchase is refused with message 10575 and the gems stay at 20.
		Assert.Equal(SlXmlMgr.Instance.GetUIText(10575), Message);
		Assert.Equal(20, Singleton<UserInfoManager>.Instance.Cash);
	}

	[Fact]
	public void CollectingTheDirtEarnedAddsItToTheCoins_NothingIsSentWithNone()
	{
		MyMaps();
		int coins = Singleton<UserInfoManager>.Instance.Coin;
		// With nothing earned, Collect leaves the coins as they were.
		Click("Collect");
		Assert.Equal(coins, Singleton<UserInfoManager>.Instance.Coin);

		Me.PrivateData.userStageGainCoin = 30;
		// Two frames let the popup show the new amount before Collect is tapped.
		Engine.Run(2);
		Assert.Equal("30", Text(Maps + "GainDirt"));
		Click("Collect");
		Assert.Equal(coins + 30, Singleton<UserInfoManager>.Instance.Coin);
		// Collecting moves the 30 into the coins and zeroes the earned amount, so a second tap
		// would add nothing.
		Assert.Equal(0, Me.PrivateData.userStageGainCoin);
		Assert.Equal("x 30", UnityEngine.Object.FindObjectOfType<UIGetCoinDirection>()._uiGetCoinCount.text);
	}

	// ---- the editor ----

	[Fact]
	public void NewStageIsEditedAndSaved_OnTheServerAndInThePlayersData()
	{
		NewStageInSlot1();
		// The header text is UI text 16238 formatted with the slot number, 1 here.
		Assert.Equal(string.Format(SlXmlMgr.Instance.GetUIText(16238), 1), Text("EditMent"));
		MakeGoodStage();
		Click("Blocks");
		Click("Block 2");
		Click("Cell 2,3");
		Click(Pop + "MapTool_BlockSetting/Close");
		Save();

		// The id is only set by the save; it is then in the player's list of stages.
		long id = Singleton<GameInfo>.Instance.EditUserStageID;
		Assert.NotEqual(0, id);
		Assert.Contains(id, Me._myStageIDLIST);
		UserStage server = MCFakeData.Instance.GetUserStage(id);
		Assert.Equal(1, server._stageSlot);
		Assert.Equal(0, server._error);
		// The server's copy is parsed again, so these asserts check what was sent rather than the
		// editor's memory.
		StageXmlData saved = new StageXmlData(server._stageText);
		Assert.Equal("My stage", saved.Title);
		Assert.Equal(12, saved.StageMissions[0].GetMissionTargetCount(1));
		// Layer cells are row by row, eight to a row: cell 2,3 is 2 + 3 * 8 = 26, where block 2
		// was placed.
		Assert.Equal("2", saved.GetLayerBlocks(1)[2 + 3 * 8]);
		Assert.Equal("2016", saved.GetLayerBlocks(1)[0]);
		// The local stage manager must hold the same text as the server.
		Assert.Equal(server._stageText, Singleton<UserStageManager>.Instance.GetStage(id)._stageText);
	}

	[Fact]
	public void BlocksNeedAPad_BombsGoOnTheBoard_DeleteClearsTheCell()
	{
		NewStageInSlot1();
		Click("Slots");
		Click(Pop + "MapTool_SlotSetting/Pads");
		// With the Delete tool, a tap removes that cell's pad; the tool's counter then reads "X
		// 23".
		Click(Pop + "SlotWork Pads/Delete");
		Click("Cell 0,0");
		Assert.Equal(0, Stage.PadBlocks[0]);
		Assert.Equal("X 23", Text(Pop + "SlotWork Pads/Delete/Count"));
		Click(Pop + "SlotWork Pads/Close");
		Click(Pop + "MapTool_SlotSetting/Close");

		Click("Blocks");
		Click("Cell 0,0");
		// A block tapped onto a cell without a pad is refused with message 16302 and the cell
		// stays "0".
		Assert.Equal(SlXmlMgr.Instance.GetUIText(16302), Message);
		Click(Box + "OK");
		Assert.Equal("0", Stage.GetLayerBlocks(1)[0]);
		// No block was chosen yet, so cell 1,0 gets "1"; after choosing 2001, cell 2,0 gets that.
		Click("Cell 1,0");
		Click("Block 2001");
		Click("Cell 2,0");
		Assert.Equal("1", Stage.GetLayerBlocks(1)[1]);
		Assert.Equal("2001", Stage.GetLayerBlocks(1)[2]);
		// The Delete tool clears only the tapped cell, leaving 2,0 as it was.
		Click(Pop + "MapTool_BlockSetting/Blocks/Grid/Delete");
		Click("Cell 1,0");
		Assert.Equal("0", Stage.GetLayerBlocks(1)[1]);
	}

	[Fact]
	public void PrisonsAndTheTransitionArePlacedSavedAndPlayed()
	{
		NewStageInSlot1();
		Click("Blocks");
		// Block 2 goes on the four cells first; each listed block is then placed over it on the
		// same cell.
		Click("Block 2");
		int[] blocks = { 1043, 1045, 1046, 1044 };
		for (int i = 0; i < blocks.Length; ++i)
			Click("Cell " + (2 + i) + ",2");
		for (int i = 0; i < blocks.Length; ++i)
		{
			Click("Block " + blocks[i]);
			// Block 1044 opens the transition setup, where Block 4 is chosen before its cell is
			// tapped.
			if (1044 == blocks[i])
			{
				Click(Pop + "MapTool_TransitionSetup/Block 4");
				Click(Pop + "MapTool_TransitionSetup/Close");
			}
			Click("Cell " + (2 + i) + ",2");
		}
		Click(Pop + "MapTool_BlockSetting/Close");
		MakeGoodStage();
		Save();
		Click("Test");
		Engine.Run(200);
		Assert.Equal(StageTestScene.SceneName, Scene);
		// After save and test play, each cell of layer 2 must hold its block, in the same order as
		// placed.
		for (int i = 0; i < blocks.Length; ++i)
			Assert.Equal(blocks[i], InstanceAvatar.Get<BlockManager>().GetBlock(2 + i, 2, 2).Index);
	}

	[Fact]
	public void LinksArePairs_ResettingThemKeepsTheDropPoints()
	{
		NewStageInSlot1();
		// The mission type is set in code before the Drops tool is used.
		Stage.StageMissions[0].MissionType = StageMission.eMissionType.BlockHitPos;
		Click("Slots");
		Click(Pop + "MapTool_SlotSetting/Drops");
		Click("Cell 5,5");
		Assert.Equal(1, Stage.GetCountBlock(2010));
		Click(Pop + "SlotWork Drops/Close");
		Click(Pop + "MapTool_SlotSetting/Links");
		// Tapping the same cell twice as both ends of a link is refused; the second end must be
		// another cell.
		Click("Cell 1,1");
		Click("Cell 1,1");
		Assert.Equal("같은 곳에 설정할 수 없습니다", Message);
		Click(Box + "OK");
		Click("Cell 4,1");
		// One link makes two slot functions, one for each end, and the counter counts the pair as
		// one.
		Assert.Equal(2, Stage.SlotFunctions.Length);
		Assert.Equal("4;1;IN", Stage.SlotFunctions[0].AddData);
		Assert.Equal("X 1", Text(Pop + "SlotWork Links/Delete/Count"));
		// Reset removes every link and its blocks 2014, but the drop point (block 2010) stays.
		Click(Pop + "SlotWork Links/Reset");
		Assert.Empty(Stage.SlotFunctions);
		Assert.Equal(0, Stage.GetCountBlock(2014));
		Assert.Equal(1, Stage.GetCountBlock(2010));
	}

	[Fact]
	public void ErrorCheckListsWhatIsMissing_AStageWithErrorsIsNotTestPlayed()
	{
		NewStageInSlot1();
		Click("ErrorCheck");
		string report = Text(Pop + "MapTool_ErrorCheck/Report/Text");
		// A new stage reports these three texts, and errorCount is 3.
		Assert.Contains(SlXmlMgr.Instance.GetUIText(20101), report);
		Assert.Contains(SlXmlMgr.Instance.GetUIText(20109), report);
		Assert.Contains(SlXmlMgr.Instance.GetUIText(20110), report);
		Assert.Equal(3, Stage.errorCount);
		Click(Pop + "MapTool_ErrorCheck/Close");

		// A stage with errors is still saved, and the server records its error count.
		Click("UI Root/MapTool_Info/Body/Save");
		Click(Box + "OK");
		Click(Pop + "MapTool_ErrorCheck/Close");
		Assert.Equal(3, MCFakeData.Instance.GetUserStage(Singleton<GameInfo>.Instance.EditUserStageID)._error);
		Click("Test");
		Engine.Run(30);
		// Test refuses a stage with errors: the editor stays open with the error check shown.
		Assert.Equal(MapToolScene.SceneName, Scene);
		Assert.NotNull(Find(Pop + "MapTool_ErrorCheck"));

		Click(Pop + "MapTool_ErrorCheck/Close");
		MakeGoodStage();
		Click("ErrorCheck");
		// With no errors the report is just UI text 20100.
		Assert.Equal(SlXmlMgr.Instance.GetUIText(20100), Text(Pop + "MapTool_ErrorCheck/Report/Text"));
		Assert.Equal(0, Stage.errorCount);
	}

	[Fact]
	public void StarScoresRise_SpawnColoursNeedThree()
	{
		NewStageInSlot1();
		Click("Mission");
		Type("Score 1", "500");
		Type("Score 2", "400");
		Type("Score 3", "2");
		// Scores typed as 500, 400 and 2 are shown and stored as 1, 2 and 3.
		Assert.Equal("1", Text(Pop + "MapTool_MissionSetting/Score 1/Label"));
		Assert.Equal("2", Text(Pop + "MapTool_MissionSetting/Score 2/Label"));
		Assert.Equal("3", Text(Pop + "MapTool_MissionSetting/Score 3/Label"));
		Click(Pop + "MapTool_MissionSetting/Complete");
		Assert.Equal(new int[] { 1, 2, 3 }, Stage.Scores);
		Click(Box + "OK");
		Click(Pop + "MapTool_MissionSetting/Close");

		Click("UsingBlocks");
		foreach (int i in new int[] { 1, 2, 3, 4 })
			Click(Pop + "MapTool_UsingBlockSetting/Block " + i);
		Click(Pop + "MapTool_UsingBlockSetting/Save");
		// The first save keeps six colours; after three more taps only 4, 5 and 6 remain.
		Assert.Equal(6, Stage.UsingBlocks.Length);
		Click(Box + "OK");
		foreach (int i in new int[] { 1, 2, 3 })
			Click(Pop + "MapTool_UsingBlockSetting/Block " + i);
		Click(Pop + "MapTool_UsingBlockSetting/Save");
		Assert.Equal(new string[] { "4", "5", "6" }, Stage.UsingBlocks);
		Click(Box + "OK");
		Click(Pop + "MapTool_UsingBlockSetting/Close");

		Click("Items");
		Click("Item 1001");
		Click("Item 1007");
		Click(Pop + "MapTool_ItemUseSetting/Save");
		// Item 1001 goes to the items used before play and 1007 to those used in play.
		Assert.Equal(new List<int> { 1001 }, Stage.UseOutGameItem);
		Assert.Equal(new List<int> { 1007 }, Stage.UseInGameItem);
	}

	[Fact]
	public void TestPlayRunsTheStageInStageTestAndComesBack()
	{
		NewStageInSlot1();
		MakeGoodStage();
		Click("Test");
		// Test also plays an unsaved stage once its message box is closed; the played title is the
		// editor's.
		Click(Box + "Close");
		Engine.Run(200);
		Assert.Equal("My stage", Singleton<GameInfo>.Instance.SD.Title);
		Click("Option");
		// Giving up returns to the editor with the edits still there.
		Click("GiveUp");
		Engine.Run(200);
		Assert.Equal("My stage", Text("UI Root/MapTool_Info/Body/Title/Label"));
		Save();
		long id = Singleton<GameInfo>.Instance.EditUserStageID;
		Click("Test");
		Engine.Run(200);
		Assert.Equal(StageTestScene.SceneName, Scene);
		// After a save, test play runs as type MY with the saved stage's id.
		Assert.Equal(eStageType.MY, Singleton<GameInfo>.Instance.StageType);
		Assert.Equal(id, Singleton<GameInfo>.Instance.PlayUserStageID);
		Click("Option");
		Click("GiveUp");
		Engine.Run(200);
		Assert.Equal(MapToolScene.SceneName, Scene);
		Assert.Equal("My stage", Text("UI Root/MapTool_Info/Body/Title/Label"));
		Assert.Equal("2016", Stage.GetLayerBlocks(1)[0]);
	}

	[Fact]
	public void QuittingAsksAboutUnsavedChanges_DiscardingKeepsTheSavedStage()
	{
		NewStageInSlot1();
		MakeGoodStage();
		Save();
		long id = Singleton<GameInfo>.Instance.EditUserStageID;
		Type("Title", "Changed");
		Click("UI Root/MapTool_Info/Body/Close");
		// Close with unsaved changes asks with 16170; Close on that box gives a second question,
		// 16171, whose OK leaves without saving.
		Assert.Equal(SlXmlMgr.Instance.GetUIText(16170), Message);
		Click(Box + "Close");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(16171), Message);
		Click(Box + "OK");
		Engine.Run(200);
		Assert.Equal(IntroScene.LobbyScene, Scene);
		// The server still holds the title from the last save.
		Assert.Equal("My stage", new StageXmlData(MCFakeData.Instance.GetUserStage(id)._stageText).Title);
	}

	[Fact]
	public void PublishingPlayingAndDeletingOnesStage()
	{
		NewStageInSlot1();
		MakeGoodStage();
		Save();
		long id = Singleton<GameInfo>.Instance.EditUserStageID;
		Click("UI Root/MapTool_Info/Body/Close");
		Click(Box + "OK");
		Engine.Run(200);
		// The second visit reads the slots without tapping the gate's OK.
		Click("MyMaps");
		Engine.Run(5);
		Assert.Equal("1/1", Text(Maps + "StageCount"));
		Assert.Equal("My stage", Text(Slot1 + "Info/Made/Title"));
		Click(Slot1 + "Info/Open");
		Click("Publish");
		Assert.True(MCFakeData.Instance.GetUserStage(id)._isPublic);
		// Once published, the slot's Edit button is disabled.
		Assert.False(Find(Slot1 + "Commands/Edit").GetComponent<UIButton>().isEnabled);

		// The local copy is marked as having an error so Play is refused with 16152, then set
		// back.
		Singleton<UserStageManager>.Instance.GetStage(id)._error = 1;
		Click("Play");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(16152), Message);
		Click(Box + "OK");
		Singleton<UserStageManager>.Instance.GetStage(id)._error = 0;

		// Delete asks first (16234), then confirms with 16297; the stage is then gone locally, on
		// the server and from the player's list.
		Click("Delete");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(16234), Message);
		Click(Box + "OK");
		Assert.Equal(SlXmlMgr.Instance.GetUIText(16297), Message);
		Assert.Null(Singleton<UserStageManager>.Instance.GetStage(id));
		Assert.Null(MCFakeData.Instance.GetUserStage(id));
		Assert.DoesNotContain(id, Me._myStageIDLIST);
	}

	[Fact]
	public void PlayingOnesOwnStageStartsItFree()
	{
		NewStageInSlot1();
		MakeGoodStage();
		Save();
		Click("UI Root/MapTool_Info/Body/Close");
		Click(Box + "OK");
		Engine.Run(200);
		Click("MyMaps");
		Click(Slot1 + "Info/Open");
		Click("Play");
		Assert.Equal("My stage", Text(Pop + "MapEditor(Clone)/Popup_FriendStageStartPop/Title"));
		int shovels = Singleton<UserInfoManager>.Instance.Shovel;
		Click(Pop + "MapEditor(Clone)/Popup_FriendStageStartPop/Start");
		Engine.Run(200);
		Assert.Equal(StageTestScene.SceneName, Scene);
		// Playing one's own stage costs no shovels.
		Assert.Equal(shovels, Singleton<UserInfoManager>.Instance.Shovel);
	}

	// ---- the Tool play work ----

	[Fact]
	public void ToolModeSavesStageFiles_TheLoadPopupAndSelectStageListThem()
	{
		Start();
		ToLobby();
		// Tool mode is set before the scene change; the assert after MapTool checks that entering
		// the editor kept it.
		Singleton<GameInfo>.Instance.PlayWork = ePlayWork.Tool;
		SceneChanger.Scene(SelectStageScene.SceneName);
		Engine.Run(200);
		Click("MapTool");
		Engine.Run(200);
		Assert.Equal(ePlayWork.Tool, Singleton<GameInfo>.Instance.PlayWork);
		Click("New");
		Type("Title", "Tool stage");
		Click("Blocks");
		Click("Cell 2,2");
		Click(Pop + "MapTool_BlockSetting/Close");
		Click("UI Root/MapTool_Info/Body/Save");
		Type("FileName", "tool1");
		Click(Pop + "MapTool_NewStagePopup/Create");
		// In Tool mode Save writes a file under MyStage in the data folder, named by the file name
		// typed.
		string file = Path.Combine(_data, "MyStage", "tool1.usr");
		Assert.True(File.Exists(file));
		Assert.Equal("Tool stage", new StageXmlData(file).Title);
		Click(Box + "OK");
		Click(Pop + "MapTool_ErrorCheck/Close");

		Click("UI Root/MapTool_Info/Body/Close");
		// The first entry in the file list; this test saves only tool1.
		GameObject entry = Find(Pop + "MapTool_StageLoadPopup/Files/Grid").transform.GetChild(0).gameObject;
		Assert.Equal("tool1", entry.GetComponentInChildren<UILabel>().text);
		// The entry is tapped through its own object, as its path is not known.
		entry.SendMessage("OnClick");
		Engine.Run(5);
		Assert.Equal("Tool stage", Stage.Title);
		Assert.Equal("1", Stage.GetLayerBlocks(1)[2 + 2 * 8]);

		SceneChanger.Scene(SelectStageScene.SceneName);
		Engine.Run(200);
		Click("MyStages");
		// SelectStage lists the stage files as entries named by number, the first being "0000".
		Assert.Equal("tool1", Find("0000").GetComponentInChildren<UILabel>().text);
		Click("0000");
		Engine.Run(200);
		Assert.Equal(StageTestScene.SceneName, Scene);
		Assert.Equal("1", InstanceAvatar.Get<BlockManager>().GetBlock(2, 2, 1).StrBlock);
	}
}

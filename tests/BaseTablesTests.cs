/*
 * Checks the game's table, text and window classes without starting the program. XmlBaseDoc,
 * XmlItem and SlXmlMgr load XML text directly, and StringData reads a table registered in the
 * XmlManager singleton. GameInfo's MainSceneMsg is set and read back. WindowManager's back-key
 * lists are tried with bare window components made on new GameObjects.
 */
using UnityEngine;
using Xunit;

// The game's tables answer as the game reads them; the window lists answer the back key newest first.
public class BaseTablesTests
{
	/// <summary>
	/// The rows cover an integer id, a value held in a child element rather than an attribute
	/// (Comment), and an id that is not a number (ep1).
	/// </summary>
	const string ItemXml =
		"<Table>" +
		"<Row ID=\"1000003\" SpriteName=\"pickaxe\" Max=\"5\" EffectValue=\"150.5\" Name=\"Pickaxe\"/>" +
		"<Row ID=\"1002\" GameItemType=\"StageStartingItem\"><Comment>two\nlines</Comment></Row>" +
		"<Row ID=\"ep1\" Data=\"1,2,3\"/>" +
		"</Table>";

	[Fact]
	public void XmlBaseDoc_ReadsRowsByIdAndNamedColumns()
	{
		XmlBaseDoc doc = new XmlBaseDoc();
		doc.LoadXmlFromText(ItemXml);

		Assert.Equal(3, doc.Count);
		Assert.Equal("pickaxe", doc.GetString(1000003, "SpriteName"));
		Assert.Equal(5, doc.GetInt("1000003", "Max"));
		Assert.Equal(150.5f, doc.GetFloat(1000003L, "EffectValue"));
		// Reading 150.5 as an int gives 150.
		Assert.Equal(150, doc.GetInt(1000003, "EffectValue"));
		Assert.Equal("two\nlines", doc.GetString(1002, "Comment"));
		Assert.Equal("1,2,3", doc.GetString("ep1", "Data"));
	}

	[Fact]
	public void XmlBaseDoc_MissingRowOrColumnReadsEmptyOrZero()
	{
		XmlBaseDoc doc = new XmlBaseDoc();
		doc.LoadXmlFromText(ItemXml);

		Assert.Equal(string.Empty, doc.GetString(42, "SpriteName"));
		Assert.Equal(string.Empty, doc.GetString(1000003, "Nope"));
		Assert.Equal(0, doc.GetInt(1002, "Max"));
		Assert.Equal(0f, doc.GetFloat("ep2", "Data"));
	}

	[Fact]
	public void XmlBaseDoc_IdsKeepFileOrder_IntIdsSkipNames()
	{
		XmlBaseDoc doc = new XmlBaseDoc();
		doc.LoadXmlFromText(ItemXml);

		Assert.Equal(new[] { "1000003", "1002", "ep1" }, doc.GetIDString());
		// GetIDInt leaves out ep1, which is not a number, and keeps the file order for the rest.
		Assert.Equal(new[] { 1000003, 1002 }, doc.GetIDInt());
	}

	[Fact]
	public void XmlBaseDoc_IntroSetupRowsReadWithDataColumn()
	{
		XmlBaseDoc doc = new XmlBaseDoc();
		doc.LoadXmlFromText("<Setup><Row ID=\"playwork\" Data=\"STAGE\"/><Row ID=\"isonline\" Data=\"False\"/>" +
			"<Row ID=\"bundleVersionCode\" Data=\"12\"/></Setup>");

		// The values are compared in lower case, so STAGE matches stage, and False is not read as
		// true.
		Assert.Equal("stage", doc.GetString("playwork", "Data").ToLower());
		Assert.Equal(12, doc.GetInt("bundleVersionCode", "Data"));
		Assert.False(doc.GetString("isonline", "Data").ToLower() == bool.TrueString.ToLower());
	}

	[Fact]
	public void XmlItem_LanguageNameFallsBackToName()
	{
		XmlItem doc = new XmlItem();
		doc.LoadXmlFromText("<Table><Row ID=\"1\" Name=\"Pickaxe\" NameKr=\"곡괭이\"/></Table>");

		Assert.Equal("곡괭이", doc.GetString(1, "NameKr"));
		// The row has no NameEn column, so XmlItem falls back to the Name column.
		Assert.Equal("Pickaxe", doc.GetString(1, "NameEn"));
	}

	[Fact]
	public void SlXmlMgr_TextsAfterAddTable()
	{
		SlXmlMgr mgr = new SlXmlMgr();
		mgr.AddTable("UIText", "<Table><Row ID=\"10573\" msgEn_string=\"Quit?\" msgKr_string=\"종료?\"/></Table>");
		mgr.AddTable("ErrorMessage", "<Table><Row ID=\"3\" msgEn_string=\"Withdrawn account\"/></Table>");

		Assert.Equal("Quit?", mgr.GetUIText(10573));
		Assert.Equal("Withdrawn account",
			mgr.GetString("ErrorMessage", "msg" + mgr.Langshort + "_string", (int)eServerResult.IsWithdrawAccount));
		mgr.Langshort = "Kr";
		Assert.Equal("종료?", mgr.GetUIText(10573));
	}

	[Fact]
	public void SlXmlMgr_MissingTextShowsItsId()
	{
		SlXmlMgr mgr = new SlXmlMgr();
		// A missing UI text comes back as its id written out, while a missing GetString row gives
		// an empty string.
		Assert.Equal("10021", mgr.GetUIText(10021));
		Assert.Equal(string.Empty, mgr.GetString("ErrorMessage", "msgEn_string", 1));
	}

	[Fact]
	public void StringData_ReadsKeyedConstantsFromItsTable()
	{
		XmlBaseDoc table = new XmlBaseDoc();
		table.LoadXmlFromText("<Table><Row ID=\"StartPick\" Data=\"5\"/><Row ID=\"IsOpenContentsFacebook\" Data=\"false\"/>" +
			"<Row ID=\"RestorePickAxeSeconds\" Data=\"1800\"/></Table>");
		// StringData reads through the XmlManager singleton, so the table has to be registered
		// there before the StringData is made.
		Singleton<XmlManager>.Instance.AddXml(StringData.Table, table);

		StringData data = new StringData();
		Assert.Equal(5, data.GetInt("StartPick"));
		Assert.Equal("false", data.GetData("IsOpenContentsFacebook"));
		Assert.Equal(1800, int.Parse(data.GetData("RestorePickAxeSeconds")));
		Assert.Equal(0, data.GetInt("NoSuchKey"));
	}

	[Fact]
	public void MainSceneMsg_PendingRequestHoldsTutorial()
	{
		GameInfo info = new GameInfo();
		Assert.False(eMainSceneMsg.None > info.MainSceneMsg);

		// Messages stack: the newest one is read first, and setting None removes it, so the
		// earlier OpenShop shows again.
		info.MainSceneMsg = eMainSceneMsg.OpenShop;
		info.MainSceneMsg = eMainSceneMsg.UpdateStagePos;
		// UpdateStagePos orders below None, so None > MainSceneMsg is true while it is waiting.
		Assert.True(eMainSceneMsg.None > info.MainSceneMsg);
		Assert.Equal(eMainSceneMsg.UpdateStagePos, info.MainSceneMsg);

		info.MainSceneMsg = eMainSceneMsg.None;
		Assert.Equal(eMainSceneMsg.OpenShop, info.MainSceneMsg);
	}

	[Fact]
	public void BackKey_ClosesMessageBoxBeforePopupAndWindow()
	{
		WindowManager wm = MonoSingleton<WindowManager>.Instance;
		// The WindowManager singleton outlives earlier tests, so its lists are cleared first.
		wm.AllClear();
		BaseWindow window = new GameObject("window").AddComponent<BaseWindow>();
		BasePopup popup = new GameObject("popup").AddComponent<BasePopup>();
		BaseMsgBox box = new GameObject("box").AddComponent<BaseMsgBox>();
		window.OnWindow();
		popup.OnWindow();
		box.OnWindow();

		// The message box is closed first; a second call finds none and gives null. The popup goes
		// next, while the plain window stays open and still counts as opened.
		Assert.Same(box, wm.CloseMsgBox(true));
		Assert.False(box.gameObject.activeSelf);
		Assert.Null(wm.CloseMsgBox(true));
		Assert.Same(popup, wm.ClosePopupWindow(true));
		Assert.True(window.gameObject.activeSelf);
		Assert.True(wm.IsOpened);

		window.OnRemove();
		Assert.False(wm.IsOpened);
	}

	[Fact]
	public void TabWindow_IsNotInTheBackKeyLists()
	{
		WindowManager wm = MonoSingleton<WindowManager>.Instance;
		wm.AllClear();
		TabWindow tab = new GameObject("tab").AddComponent<TabWindow>();
		// A TabWindow shows itself but is not entered in the lists, so IsOpened stays false while
		// the tab is visible.
		tab.OnWindow();

		Assert.True(tab.gameObject.activeSelf);
		Assert.False(wm.IsOpened);
		tab.OnClose();
		Assert.False(tab.gameObject.activeSelf);
	}
}

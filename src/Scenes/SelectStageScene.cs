using UnityEngine;

/// <summary>
/// The developers' stage list, scene "SelectStage" (the map tool's main scene, MapTool_StageEditor._mainSceneName;
/// the boot goes to it in the Tool play work): LoadInfo in Tool, Popup_SelectStage listing the story stages
/// (StageMapInfo) or the stage files under the tool folder (/MyStage/), a chosen one playing in StageTest,
/// and the map tool (LowerMenus.OpenStageEdit).
/// </summary>
public static class SelectStageScene
{
	public const string SceneName = "SelectStage";

	[SceneBuilder(SceneName)]
	static void Build()
	{
		new GameObject("LoadInfo").AddComponent<LoadInfo>()._playWork = ePlayWork.Tool;
		Transform root = IntroScene.UIRoot().transform;
		SceneKit.SoundAndBlur();

		Popup_SelectStage pop = SceneKit.Child<Popup_SelectStage>(root, "Popup_SelectStage", false);
		pop._panel = SceneKit.Child<UIPanel>(pop.transform, "Stages");
		pop._uiGrid = SceneKit.Child<UIGrid>(pop._panel.transform, "Grid");
		pop._prefabStage = EditorPrefabs.Entry(EditorPrefabs.Templates(pop.transform), "Stage");
		pop._nextScene = StageTestScene.SceneName;
		SceneKit.Button(pop.transform, "Close", pop, "OnClose", "Close");

		Transform menu = SceneKit.Child(root, "Menu").transform;
		SceneKit.Label(menu, "Title", "Stage tool");
		SceneKit.Button(menu, "StoryStages", pop, "ShowStoryStage", "Story stages");
		SceneKit.Button(menu, "MyStages", pop, "ShowUserStage", "Stage files");
		LowerMenus tool = menu.gameObject.AddComponent<LowerMenus>();
		SceneKit.Button(menu, "MapTool", tool, "OpenStageEdit", "Map tool");
	}

	/// <summary>The scene after the boot (IntroScene): this one when xml_IntroSetup's playwork is Tool.</summary>
	public static string AfterIntro(string next)
	{
		TextAsset setup = Resources.Load<TextAsset>("Xml/xml_IntroSetup");
		if (null == setup)
			return next;
		XmlBaseDoc doc = new XmlBaseDoc();
		doc.LoadXmlFromText(setup.text);
		return string.Equals(doc.GetString("playwork", "Data"), ePlayWork.Tool.ToString(), System.StringComparison.OrdinalIgnoreCase) ? SceneName : next;
	}
}

using UnityEngine;

/// <summary>
/// The online mode's lobby parts as code: the notice popup ("10. Notice pop", opened by LobbyNoticeCheck),
/// the promotion buttons (PromotionButtons, one per running promotion from the server) and the promotion
/// popup ("07. Promotion"). Widgets are blank; buttons call the handlers the inspector would name.
/// </summary>
public static class OnlinePrefabs
{
	/// <summary>The notice check and the promotion buttons (LobbyScene calls this).</summary>
	public static void AddToLobby(Transform root, UIMgr ui)
	{
		SceneKit.Child<LobbyNoticeCheck>(root, "LobbyNoticeCheck");

		PromotionButtons promotions = SceneKit.Child<PromotionButtons>(root, "Promotions");
		promotions._uiGrid = SceneKit.Child<UIGrid>(promotions.transform, "Grid");
		promotions._popupParent = ui._popParent;
		// the button the grid copies: an active child of an inactive holder, as a prefab reference is
		GameObject holder = SceneKit.Child(promotions.transform, "Template", false);
		UIButton button = SceneKit.Button(holder.transform, "Promotion", promotions, "SelectPromotion", "Event");
		EventDelegate.Parameter id = button.onClick[0].parameters[0];
		id.obj = button.gameObject.AddComponent<UIData>();
		id.field = "_num_data";
		promotions._goPromotionBtn = button.gameObject;
	}

	[PrefabBuilder("05. Prefabs/11. Popup/10. Notice pop")]
	static GameObject NoticePopup()
	{
		GameObject go = new GameObject("10. Notice pop");
		Popup_Notice pop = go.AddComponent<Popup_Notice>();
		pop._uiTexture = SceneKit.Child<UITexture>(go.transform, "Notice");
		go.transform.Find("Notice").gameObject.AddComponent<BoxCollider>();
		pop._uiTexture.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(pop, "OnClickNotice"));
		SceneKit.Button(go.transform, "Prev", pop, "OnPrev", "<");
		SceneKit.Button(go.transform, "Next", pop, "OnNext", ">");
		SceneKit.Button(go.transform, "NoMore", pop, "NoMoreNotice", "Don't show again");
		SceneKit.Button(go.transform, "Close", pop, "OnClose", "Close");
		return go;
	}

	[PrefabBuilder("05. Prefabs/15. UI/07. Promotion")]
	static GameObject PromotionPopup()
	{
		GameObject go = new GameObject("07. Promotion");
		Popup_Promotion pop = go.AddComponent<Popup_Promotion>();
		pop._uiTexture = SceneKit.Child<UITexture>(go.transform, "Image");
		pop._uiLabelState = SceneKit.Label(go.transform, "State");
		pop._uiLabelEntryCount = SceneKit.Label(go.transform, "EntryCount");
		pop._uiSlider = SceneKit.Child<UISlider>(go.transform, "Progress");
		pop._goEntryButton = SceneKit.Button(go.transform, "Entry", pop, "Entry", "Enter").gameObject;
		SceneKit.Button(go.transform, "Close", pop, "OnClose", "Close");
		return go;
	}
}

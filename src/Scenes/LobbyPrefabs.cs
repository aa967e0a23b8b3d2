using UnityEngine;

/// <summary>
/// The lobby map's own screens beyond the map itself: the lower menu's episode list and option buttons,
/// the option popup, the stage start popup's power-up choices, each sector's lock (opens the next
/// episode) and clouds (blown away when it opens), and the prefabs the lobby loads: the episode list,
/// the open-episode popup, the main tutorial popup.
/// </summary>
public static class LobbyPrefabs
{
	/// <summary>The lower menu's buttons and the option popup (UIMgr._main_Option_win).</summary>
	public static void Build(Transform root, LowerMenus menus, UIMgr ui)
	{
		SceneKit.Button(menus.transform, "EpisodeList", ui, "OpenEpisodeList", "Episodes");
		SceneKit.Button(menus.transform, "Option", ui, "OnOption", "Option");

		Popup_IngameOption option = SceneKit.Child<Popup_IngameOption>(ui._popParent, "Popup_Option", false);
		// the popup is the in-play one (its sound switches); its stage title stays hidden on the map
		SceneKit.Label(option.transform, "Title", "Option");
		option._uiLabelTitle = SceneKit.Label(SceneKit.Child(option.transform, "StageTitle", false).transform, "Label");
		option._uiOnOffEffectSound = Toggle(option.transform, "EffectSound", option, "OnOffEffectSound");
		option._uiOnOffBGM = Toggle(option.transform, "BGM", option, "OnOffBGM");
		SceneKit.Button(option.transform, "Close", option, "OnClose", "Close");
		ui._main_Option_win = option;
	}

	static UIToggle Toggle(Transform parent, string name, MonoBehaviour target, string method)
	{
		GameObject go = SceneKit.Child(parent, name);
		UIToggle toggle = go.AddComponent<UIToggle>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		SceneKit.Label(go.transform, "Label", name);
		return toggle;
	}

	/// <summary>The stage start popup's power-up choices (the start items): one toggle an item, locked when
	/// the stage does not allow it, with the player's count; a click selects it (UIPowerUpItemBuy.SelectItem).</summary>
	public static void PowerUps(UIPowerUpItemBuy powerUp)
	{
		int[] items = { 1001, 1002, 1003, 1004, 1005 };
		powerUp._objPowerUpItemObjects = new UIPowerUpItemBuy.PowerUpItemObject[items.Length];
		for (int i = 0; i < items.Length; ++i)
		{
			UIPowerUpItemBuy.PowerUpItemObject item = new UIPowerUpItemBuy.PowerUpItemObject();
			item._itemIndex = items[i];
			GameObject go = SceneKit.Child(powerUp.transform, "Item" + item._itemIndex);
			item._uiToggle = go.AddComponent<UIToggle>();
			go.AddComponent<UIData>()._num_data = item._itemIndex;
			go.AddComponent<BoxCollider>();
			EventDelegate select = new EventDelegate(powerUp, "SelectItem");
			select.parameters[0].obj = go;
			go.AddComponent<UIButton>().onClick.Add(select);
			item._goLock = SceneKit.Sprite(go.transform, "Lock", "item_lock").gameObject;
			item._goUnLock = SceneKit.Sprite(go.transform, "Icon", "item_" + item._itemIndex).gameObject;
			item._goCount = SceneKit.Child(go.transform, "Count");
			item._uiItemCount = SceneKit.Label(item._goCount.transform, "Label");
			item._goPrice = SceneKit.Child(go.transform, "Price", false);
			item._uiPrice = SceneKit.Label(item._goPrice.transform, "Label");
			item._uiCheck = SceneKit.Sprite(go.transform, "Check", "check");
			powerUp._objPowerUpItemObjects[i] = item;
		}
	}

	/// <summary>The stage start popup's mission goals (MissionTopUI.UpdateMission): a slot with the count of
	/// each target, copied from a template kept under an inactive holder, for every mission type.</summary>
	public static void MissionSlots(MissionTopUI mission)
	{
		Transform holder = SceneKit.Child(mission.transform, "Template", false).transform;
		MissionCounter counter = SceneKit.Child<MissionCounter>(holder, "MissionSlot");
		counter._isSliderAnimation = false;
		counter._format = "{0}";
		counter._uiLabelMissionCounters = new UILabel[] { SceneKit.Label(counter.transform, "Count") };
		System.Array types = System.Enum.GetValues(typeof(StageMission.eMissionType));
		mission._missionSlotInfos = new MissionTopUI.MissionSlotInfo[types.Length];
		for (int i = 0; i < types.Length; ++i)
		{
			mission._missionSlotInfos[i] = new MissionTopUI.MissionSlotInfo();
			mission._missionSlotInfos[i]._missionType = (StageMission.eMissionType)types.GetValue(i);
			mission._missionSlotInfos[i]._missionSlot = counter.gameObject;
		}
	}

	/// <summary>A sector's lock opens the next episode (MapSector.ShowPopupOpenEpisode); its clouds blow
	/// away when that episode opens (MapSector.OpenEpisode plays their tweens, the last calls EndOpenEpisode).</summary>
	public static void Sector(MapSector sector)
	{
		sector._goLock.transform.localPosition = new Vector3(0f, LobbyScene.SectorLength - 50f, 0f);
		sector._goLock.AddComponent<BoxCollider>();
		sector._goLock.AddComponent<UIButton>().onClick.Add(new EventDelegate(sector, "ShowPopupOpenEpisode"));
		for (int i = 0; i < 2; ++i)
		{
			UISprite cloud = SceneKit.Sprite(sector._goClouds.transform, "Cloud" + (i + 1), "cloud");
			TweenPosition tween = cloud.gameObject.AddComponent<TweenPosition>();
			tween.from = Vector3.zero;
			tween.to = new Vector3(i == 0 ? -720f : 720f, 0f, 0f);
			tween.duration = 1f;
			tween.enabled = false;
			if (i == 1)
				tween.onFinished.Add(new EventDelegate(sector, "EndOpenEpisode"));
		}
	}

	[PrefabBuilder("05. Prefabs/11. Popup/Popup_EpisodeList")]
	static GameObject EpisodeList()
	{
		Popup_EpisodeList pop = SceneKit.Child<Popup_EpisodeList>(null, "Popup_EpisodeList");
		SceneKit.Label(pop.transform, "Title", "Episodes");
		pop._uiPanel = SceneKit.Child<UIPanel>(pop.transform, "Scroll");
		pop._uiGrid = SceneKit.Child<UIGrid>(pop._uiPanel.transform, "Grid");
		SceneKit.Button(pop.transform, "Close", pop, "OnClose", "Close");

		// the slot the list copies, kept under an inactive holder
		Transform holder = SceneKit.Child(pop.transform, "Template", false).transform;
		UIEpisodeSlot slot = SceneKit.Child<UIEpisodeSlot>(holder, "EpisodeSlot");
		slot._uiLabelEpisode = SceneKit.Label(slot.transform, "Episode");
		slot._uiLabelCollectStarCount = SceneKit.Label(slot.transform, "Stars");
		slot._uiSpriteStar = SceneKit.Sprite(slot.transform, "Cube");
		slot.gameObject.AddComponent<BoxCollider>();
		UIButton button = slot.gameObject.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(slot, "SelectEpisode"));
		button.onClick.Add(new EventDelegate(pop, "OnClose"));
		pop._goSlotEpisode = slot.gameObject;
		return pop.gameObject;
	}

	[PrefabBuilder("05. Prefabs/01. Map/PopUp_Epidode_Open")]
	static GameObject OpenEpisode()
	{
		Popup_OpenEpisode pop = SceneKit.Child<Popup_OpenEpisode>(null, "PopUp_Epidode_Open");
		Transform t = pop.transform;
		SceneKit.Label(t, "Title", "Open the next episode");

		pop._goFriendHelp = SceneKit.Child(t, "FriendHelp");
		pop._uiToggleFriendHelpComplete = SceneKit.Child<UIToggle>(pop._goFriendHelp.transform, "Complete");
		pop._uiSpriteFriendHelps = new UISprite[3];
		for (int i = 0; i < pop._uiSpriteFriendHelps.Length; ++i)
		{
			FacebookPhotoDownload photo = SceneKit.Child<FacebookPhotoDownload>(pop._goFriendHelp.transform, "Friend" + (i + 1));
			pop._uiSpriteFriendHelps[i] = SceneKit.Sprite(photo.transform, "Photo", "friend_noimage");
			SceneKit.Child<UITexture>(photo.transform, "Picture").enabled = false;
			SceneKit.Button(photo.transform, "Invite", pop, "EpisodeInvite" + (i + 1), "Ask");
		}

		pop._goStarDust = SceneKit.Child(t, "StarDust");
		pop._uiLabelStarCount = SceneKit.Label(pop._goStarDust.transform, "StarCount");
		pop._uiToggleStarComplete = SceneKit.Child<UIToggle>(pop._goStarDust.transform, "Complete");

		pop._goOpenDIa = SceneKit.Child(t, "OpenDia");
		pop._uiLabelOpenNeedDia = SceneKit.Label(pop._goOpenDIa.transform, "NeedDia");
		SceneKit.Button(pop._goOpenDIa.transform, "BuyOpen", pop, "OpenDiaEpisode", "Open with gems");

		pop._uiButtonOpenEpisode = SceneKit.Button(t, "Open", pop, "OpenEpisode", "Open");
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop.gameObject;
	}

	/// <summary>The main tutorials TutorialIndexCheck opens (TutorialSystem rows): one page each.</summary>
	[PrefabBuilder("05. Prefabs/15. UI/99. Tutorial System Pop Up")]
	static GameObject TutorialSystem()
	{
		Popup_Tutorial pop = SceneKit.Child<Popup_Tutorial>(null, "Tutorial System Pop Up");
		string[] pages = { "Tap Episodes to jump to any episode you have opened.", "Build stages of your own in My maps." };
		pop._tutorialIndexes = new Popup_Tutorial.TutorialIndex[pages.Length];
		for (int i = 0; i < pages.Length; ++i)
		{
			Popup_Tutorial.TutorialIndex page = new Popup_Tutorial.TutorialIndex();
			page._index = i + 1;
			page._go = SceneKit.Child(pop.transform, "Page" + page._index, false);
			SceneKit.Label(page._go.transform, "Text", pages[i]);
			pop._tutorialIndexes[i] = page;
		}
		SceneKit.Button(pop.transform, "Close", pop, "OnClose", "OK");
		return pop.gameObject;
	}
}

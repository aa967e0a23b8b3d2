using UnityEngine;

/// <summary>
/// The friend screens: on the lobby map the Friends and FriendMaps menu buttons (UIMgr.OnFriend,
/// UIMgr.OnFriendMapList), the friend list (Popup_FriendList: refresh, invite, a pickaxe gift per
/// friend) and the episode help popup (Popup_ReqEpisodeFriend); in the map editor prefab the friends'
/// stages (Popup_FriendMapList with its tabs), their start popup (Popup_FriendStageStartPop) and the
/// shovel popup (Popup_NotEnoughFriendShovel). Slot templates sit under an inactive "Templates" child, as
/// prefabs the windows copy.
/// </summary>
public static class FriendPrefabs
{
	/// <summary>The lobby's friend menus and windows (LobbyScene calls this).</summary>
	public static void AddToLobby(UIMgr ui, LowerMenus menus)
	{
		SceneKit.Button(menus.transform, "Friends", ui, "OnFriend", "Friends");
		SceneKit.Button(menus.transform, "FriendMaps", ui, "OnFriendMapList", "Friends' maps");
		// the code opens the episode help from the episode lock's popup (Popup_OpenEpisode's invites),
		// once the episode's last stage is cleared; this menu opens it at any time
		SceneKit.Button(menus.transform, "AskFriends", ui, "OnEpisodeFriend", "Ask friends");
		ui._main_friend_win = FriendList(ui._popParent);
		ui._main_episode_friend_win = ReqEpisodeFriend(ui._popParent);
		if (!Singleton<NetConfig>.Instance.IsOnline)
			ui.gameObject.AddComponent<LocalTestFriends>();
	}

	/// <summary>The friend popups of the map editor prefab (MapEditorPrefab calls this).</summary>
	public static void AddToMapEditor(MapEditorUI ui)
	{
		ui._popupFriendMapList = FriendMapList(ui.transform);
		ui._popupFriendStageStartPop = LobbyScene.StageStartPopup<Popup_FriendStageStartPop>(ui.transform, "Popup_FriendStageStartPop", "Title");
		Popup_NotEnoughFriendShovel need = SceneKit.Child<Popup_NotEnoughFriendShovel>(ui.transform, "Popup_NotEnoughFriendShovel", false);
		SceneKit.Label(need.transform, "Comment", "You need more shovels. One comes back every 30 minutes.");
		need._uiRechargeShovelTime = SceneKit.Label(need.transform, "Time");
		SceneKit.Button(need.transform, "Close", need, "OnClose", "Close");
		ui._popupNotEnoughFriendShovel = need;
	}

	/// <summary>A friend's photo: the placeholder sprite, and the texture FacebookPhotoDownload fills.</summary>
	public static FacebookPhotoDownload Photo(Transform parent)
	{
		FacebookPhotoDownload photo = SceneKit.Child<FacebookPhotoDownload>(parent, "Photo");
		SceneKit.Sprite(photo.transform, "Placeholder", "friend_noimage");
		SceneKit.Child<UITexture>(photo.transform, "Picture").enabled = false;
		return photo;
	}

	static void RowNamed(Component row, UILabel label, string prefix)
	{
		RowName rowName = row.gameObject.AddComponent<RowName>();
		rowName._label = label;
		rowName._prefix = prefix;
	}

	static Transform Templates(Transform parent)
	{
		return SceneKit.Child(parent, "Templates", false).transform;
	}

	static UIGrid Scroll(Transform parent, out UIPanel panel)
	{
		panel = SceneKit.Child<UIPanel>(parent, "Scroll");
		panel.gameObject.AddComponent<UIScrollView>();
		return SceneKit.Child<UIGrid>(panel.transform, "Grid");
	}

	// ---- the lobby's windows ----

	static BaseWindow FriendList(Transform parent)
	{
		Popup_FriendList win = SceneKit.Child<Popup_FriendList>(parent, "Popup_FriendList", false);
		Transform t = win.transform;
		SceneKit.Label(t, "Title", "Friends");
		win._uiGrid = Scroll(t, out win._uiPanel);
		win._goFriendInfoSlot = FriendSlot<FriendInfoSlot>(Templates(t), "FriendInfoSlot", "Send").gameObject;
		SceneKit.Button(t, "Refresh", win, "FriendNewFresh", "Refresh");
		SceneKit.Button(t, "Invite", win, "ReqInvitableFriendList", "Invite");
		SceneKit.Button(t, "Close", win, "OnClose", "Close");
		return win;
	}

	static BaseWindow ReqEpisodeFriend(Transform parent)
	{
		Popup_ReqEpisodeFriend pop = SceneKit.Child<Popup_ReqEpisodeFriend>(parent, "Popup_ReqEpisodeFriend", false);
		Transform t = pop.transform;
		SceneKit.Label(t, "Title", "Ask friends to open the next episode");
		pop._uiLabelEnableFriendCount = SceneKit.Label(t, "EnableCount");
		pop._uiLabelRestoreTime = SceneKit.Label(t, "RestoreTime");
		pop._uiGrid = Scroll(t, out pop._uiPanel);
		ReqEpisodeFriendInfoSlot slot = FriendSlot<ReqEpisodeFriendInfoSlot>(Templates(t), "ReqEpisodeFriendInfoSlot", "Ask");
		slot._uiButtonSendPickaxe.gameObject.AddComponent<UIToggle>();
		pop._goFriendInfoSlot = slot.gameObject;
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop;
	}

	/// <summary>A friend row: photo, name, stage, stars, score, and the send button with its countdown.</summary>
	static T FriendSlot<T>(Transform parent, string name, string send) where T : FriendInfoSlot
	{
		T slot = SceneKit.Child<T>(parent, name);
		Transform t = slot.transform;
		Photo(t);
		slot._uiLabelFriendName = SceneKit.Label(t, "Name");
		slot._uiLabelStage = SceneKit.Label(t, "Stage");
		slot._uiStars = SceneKit.Label(t, "Stars");
		slot._uiLabelScore = SceneKit.Label(t, "Score");
		slot._uiLabelSendPickaxeTime = SceneKit.Label(t, "SendTime");
		slot._uiButtonSendPickaxe = SceneKit.Button(t, send, slot, "SendPickaxe", send);
		RowNamed(slot, slot._uiLabelFriendName, "Friend ");
		return slot;
	}

	// ---- the map editor's friend popups ----

	static Popup_FriendMapList FriendMapList(Transform parent)
	{
		Popup_FriendMapList pop = SceneKit.Child<Popup_FriendMapList>(parent, "Popup_FriendMapList", false);
		Transform t = pop.transform;
		pop._uiLabelCoin = SceneKit.Label(t, "Coin");
		pop._uiLabelShovel = SceneKit.Label(t, "Shovel");
		pop._uiLabelShovelTime = SceneKit.Label(t, "ShovelTime");
		Transform reward = SceneKit.Child(t, "FriendshipReward").transform;
		pop._uiLabelRewardPoint = SceneKit.Label(reward, "Point");
		pop._uiSliderRewardPoint = SceneKit.Child<UISlider>(reward, "Slider");
		pop._uiSpriteGiftLight = SceneKit.Sprite(reward, "GiftLight", "gift_light");
		pop._uiLabelHaveReward = SceneKit.Label(reward, "Count");
		SceneKit.Button(reward, "ReceiveReward", pop, "ReceiveFriendShipReward", "Receive");

		// the three tab buttons turn round three places (center, right, left); the center one's tab is shown
		string[] tabs = { "Recommend", "Friends", "Random" };
		float[] xs = { 0f, 200f, -200f };
		Transform top = SceneKit.Child(t, "Top").transform;
		pop._uiBtnTop = new Transform[tabs.Length];
		pop._btnTopPositions = new Transform[tabs.Length];
		for (int i = 0; i < tabs.Length; ++i)
		{
			pop._btnTopPositions[i] = SceneKit.Child(top, "Position" + i).transform;
			pop._btnTopPositions[i].localPosition = new Vector3(xs[i], 0f, 0f);
			pop._uiBtnTop[i] = SceneKit.Label(top, tabs[i], tabs[i]).transform;
			pop._uiBtnTop[i].gameObject.AddComponent<BlockMove>();
		}
		SceneKit.Button(top, "Left", pop, "OnClickLeft", "<");
		SceneKit.Button(top, "Center", pop, "OnClickCenter", "o");
		SceneKit.Button(top, "Right", pop, "OnClickRight", ">");

		Tab_FriendList users = SceneKit.Child<Tab_FriendList>(t, "Tab_FriendList", false);
		Tab_FriendMapList stages = SceneKit.Child<Tab_FriendMapList>(t, "Tab_FriendMapList", false);
		users._uiGrid = Scroll(users.transform, out users._uiPanel);
		users._tabFriendMapList = stages;
		users._goUserSlot = UserSlot(Templates(users.transform), "UIFriendSlot", stages).gameObject;
		stages._uiGrid = Scroll(stages.transform, out stages._uiPanel);
		stages._tabFriendList = users;
		stages._currUserSlot = UserSlot(stages.transform, "User", null);
		stages._goStageSlot = StageSlot(Templates(stages.transform)).gameObject;
		SceneKit.Button(stages.transform, "Back", stages, "OnClose", "Back");
		pop._tabFriendList = users;
		pop._tabFriendMapList = stages;
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop;
	}

	/// <summary>A player row of the tabs: name, used/max stage slots; Stages lists that player's stages.</summary>
	static UIFriendSlot UserSlot(Transform parent, string name, Tab_FriendMapList stages)
	{
		UIFriendSlot slot = SceneKit.Child<UIFriendSlot>(parent, name);
		Transform t = slot.transform;
		slot._uiSpriteCharacter = SceneKit.Sprite(t, "Character", "editor_character");
		slot._uiSpriteEditorGrade = SceneKit.Sprite(t, "Grade", "editor_grade");
		slot._uiLabelUserName = SceneKit.Label(t, "Name");
		slot._uiLabelStageSlot = SceneKit.Label(t, "Slots");
		if (stages != null)
		{
			slot._tabFriendMapList = stages;
			SceneKit.Button(t, "Stages", slot, "ShowStage", "Stages");
			RowNamed(slot, slot._uiLabelUserName, "User ");
		}
		return slot;
	}

	/// <summary>A player's stage: title, likes, plays, public or not; Play opens its start popup.</summary>
	static UIStageSlotBase StageSlot(Transform parent)
	{
		UIStageSlotBase slot = SceneKit.Child<UIStageSlotBase>(parent, "UIStageSlot");
		Transform t = slot.transform;
		slot._uiStageTitle = SceneKit.Label(t, "Title");
		slot._uiLabelLikeCount = SceneKit.Label(t, "Likes");
		slot._uiLabelLikeTenThousand = SceneKit.Label(t, "LikesTenThousand", "x10000");
		slot._uiLabelPlayCount = SceneKit.Label(t, "Plays");
		slot._uiLabelPlayTenThousand = SceneKit.Label(t, "PlaysTenThousand", "x10000");
		slot._uiLabelPublic = SceneKit.Label(t, "Public");
		slot._playButton = SceneKit.Button(t, "Play", slot, "Play", "Play");
		RowNamed(slot, slot._uiStageTitle, string.Empty);
		return slot;
	}
}

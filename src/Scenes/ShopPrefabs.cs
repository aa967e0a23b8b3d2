using UnityEngine;

/// <summary>
/// The lobby's shop and mail screens as code: the shop (three tabs of goods, the ads, the real-money goods),
/// the power-up slots of the stage start popup with their buy popup and not-enough popups, the mail box, the
/// reward popup, the daily reward, the achievements and the lobby buttons that open them. Widgets are blank;
/// buttons call the handlers the inspector would name. Row templates (a mail, an achievement, a reward)
/// are prefab-side objects the popups copy, as prefab references are in Unity.
/// </summary>
public static class ShopPrefabs
{
	public const string ShopPath = "05. Prefabs/05. shop/ShopUI";

	// ---- the lobby's parts (LobbyScene calls these) ----

	/// <summary>The menu buttons (shop, mail, achievements), the power-up buy popup and the daily reward check.</summary>
	public static void Lobby(Transform root, UIMgr ui)
	{
		Transform menus = root.Find("LowerMenus");
		SceneKit.Button(menus, "Shop", ui, "OnShop", "Shop");
		SceneKit.Button(menus, "Post", ui, "OnPost", "Post");
		SceneKit.Button(menus, "Achievement", ui, "OnAchievement", "Achievements");
		ui._main_powerup_item_buy_pop = BuyItemPopup(ui._popParent);
		SceneKit.Child<DailyRewardCheck>(root, "DailyRewardCheck");
	}

	/// <summary>The stage start popup's two go-to-shop popups (UIPowerUpItemBuy: an item the player can't pay for);
	/// the power-up slots themselves are the lobby's (LobbyPrefabs.PowerUps).</summary>
	public static void PowerUpBuy(UIPowerUpItemBuy powerUp)
	{
		GoShop(powerUp._needBuyDia, 10530);
		GoShop(powerUp._needBuyCoin, 10540);
	}

	/// <summary>Popup_BuyItem: the item, the player's coins or gems, the price of one and of five, Buy(1), Buy(5).</summary>
	static BasePopup BuyItemPopup(Transform parent)
	{
		Popup_BuyItem pop = SceneKit.Child<Popup_BuyItem>(parent, "Popup_BuyItem", false);
		Transform t = pop.transform;
		pop._uiItemName = SceneKit.Label(t, "ItemName");
		pop._uiItemSprites = new UISprite[] { SceneKit.Sprite(t, "Icon"), SceneKit.Sprite(t, "Icon5") };
		pop._uiGetCoinSprite = SceneKit.Sprite(t, "Have");
		pop._uiGetCoinCount = SceneKit.Label(pop._uiGetCoinSprite.transform, "Count");
		UIButton one = ParamButton(t, "Buy1", pop, "Buy", 1, null);
		pop._uiPriceSprite = SceneKit.Sprite(one.transform, "Coin");
		pop._uiPrice = SceneKit.Label(one.transform, "Price");
		UIButton five = ParamButton(t, "Buy5", pop, "Buy", 5, null);
		pop._uiPrice5EASprite = SceneKit.Sprite(five.transform, "Coin");
		pop._uiPrice5EA = SceneKit.Label(five.transform, "Price");
		SceneKit.Button(t, "Close", pop, "OnClose", "Close");
		return pop;
	}

	/// <summary>A not-enough popup that offers the shop (Popup_GoShop) on an existing object.</summary>
	static Popup_GoShop GoShop(GameObject go, int textID)
	{
		Popup_GoShop pop = go.AddComponent<Popup_GoShop>();
		SceneKit.Label(go.transform, "Comment", SlXmlMgr.Instance.GetUIText(textID));
		SceneKit.Button(go.transform, "Shop", pop, "GoShop", "Shop");
		SceneKit.Button(go.transform, "Close", pop, "OnClose", "Close");
		return pop;
	}

	/// <summary>A button whose handler takes one int, given by a UIData on the button (as the inspector wires it).</summary>
	static UIButton ParamButton(Transform parent, string name, MonoBehaviour target, string method, int value, string caption)
	{
		UIButton button = SceneKit.Button(parent, name, null, null, caption);
		UIData data = button.gameObject.AddComponent<UIData>();
		data._num_data = value;
		EventDelegate call = new EventDelegate(target, method);
		call.parameters[0] = new EventDelegate.Parameter(data, "_num_data");
		button.onClick.Add(call);
		return button;
	}

	// ---- the shop ----

	[PrefabBuilder("05. Prefabs/05. shop/ShopUI")]
	static GameObject Shop()
	{
		GameObject go = new GameObject("ShopUI");
		Popup_Shop pop = go.AddComponent<Popup_Shop>();
		string[] tabs = { "Pickaxe", "Gem", "Coin" };
		string[] shows = { "ShowGoodsPickaxe", "ShowGoodsCash", "ShowGoodsCoin" };
		string[] ads = { "ShowAdsForPickaxe", "ShowAdsForCash", "ShowAdsForCoin" };
		pop._uiToggleGoods = new UIToggle[tabs.Length];
		pop._goShopGoods = new GameObject[tabs.Length];
		Transform tabParent = SceneKit.Child(go.transform, "Tabs").transform;
		for (int i = 0; i < tabs.Length; ++i)
		{
			GameObject tab = SceneKit.Child(tabParent, tabs[i]);
			UIToggle toggle = tab.AddComponent<UIToggle>();
			toggle.group = 1;
			tab.AddComponent<BoxCollider>();
			tab.AddComponent<UIButton>().onClick.Add(new EventDelegate(pop, shows[i]));
			pop._uiToggleGoods[i] = toggle;
			pop._goShopGoods[i] = SceneKit.Child(go.transform, tabs[i] + "Goods", false);
			SceneKit.Button(pop._goShopGoods[i].transform, "Ad", pop, ads[i], "Watch an ad");
		}

		// one button per ShopGoods row, on the tab its Type names
		XmlBaseDoc goods = Singleton<XmlManager>.Instance.GetXml("ShopGoods");
		XmlBaseDoc items = Singleton<XmlManager>.Instance.GetXml("Item");
		foreach (int id in goods.GetIDInt())
		{
			int tab = goods.GetInt(id, "Type");
			if (tab < 0 || tab >= tabs.Length)
				continue;
			int item = goods.GetInt(id, "ItemID");
			string price = goods.GetString(id, "Inapp") != "0" ? "$" + Singleton<XmlManager>.Instance.GetXml("Inapp").GetString(goods.GetString(id, "Inapp"), "Price")
				: 0 < goods.GetInt(id, "NeedDia") ? goods.GetInt(id, "NeedDia") + " gems" : goods.GetInt(id, "NeedCoin") + " coins";
			UIButton buy = ParamButton(pop._goShopGoods[tab].transform, "Goods" + id, pop, "BuyGoods", id, null);
			SceneKit.Sprite(buy.transform, "Icon", items.GetString(item, "SpriteName"));
			SceneKit.Label(buy.transform, "Name", goods.GetInt(id, "Count") + " " + items.GetString(item, "Name"));
			SceneKit.Label(buy.transform, "Price", price);
		}
		SceneKit.Button(go.transform, "Close", pop, "OnClose", "Close");
		return go;
	}

	[PrefabBuilder("05. Prefabs/08. Ingame/04. N_Not enough Diamond")]
	static GameObject NotEnoughDiamond()
	{
		GameObject go = new GameObject("04. N_Not enough Diamond");
		GoShop(go, 10530);
		return go;
	}

	/// <summary>The reward popup (UIMgr.OnGetItem): one row per item under the grid.</summary>
	[PrefabBuilder("05. Prefabs/11. Popup/Get Item direction")]
	static GameObject GetItem()
	{
		GameObject go = new GameObject("Get Item direction");
		UIItemReward pop = go.AddComponent<UIItemReward>();
		pop._uiGrid = SceneKit.Child<UIGrid>(go.transform, "Grid");
		GameObject row = new GameObject("Reward");
		SceneKit.Sprite(row.transform, "01. Item icon");
		SceneKit.Label(row.transform, "Count");
		pop._goRewardResult = row;
		SceneKit.Button(go.transform, "OK", pop, "OnClose", "OK");
		return go;
	}

	// ---- mail ----

	[PrefabBuilder("05. Prefabs/17. Post/PostUI")]
	static GameObject Post()
	{
		GameObject go = new GameObject("PostUI");
		Popup_Post pop = go.AddComponent<Popup_Post>();
		pop._uiPostCount = SceneKit.Label(go.transform, "PostCount");
		GameObject list = SceneKit.Child(go.transform, "List");
		pop._uiPanel = list.AddComponent<UIPanel>();
		list.AddComponent<UIScrollView>();
		pop._uiGridMail = SceneKit.Child<UIGrid>(list.transform, "Grid");
		pop._uiGridMail.sorting = UIGrid.Sorting.Alphabetic;
		pop._goEmptyPost = SceneKit.Child(go.transform, "Empty", false);
		SceneKit.Label(pop._goEmptyPost.transform, "Label", "No mail.");
		SceneKit.Button(go.transform, "ReceiveAll", pop, "AllReceiveMail", "Receive all");
		SceneKit.Button(go.transform, "Close", pop, "OnClose", "Close");

		GameObject row = new GameObject("Mail");
		UIMail mail = row.AddComponent<UIMail>();
		mail._uiLabelSenderName = SceneKit.Label(row.transform, "Sender");
		mail._uiSpriteItem = SceneKit.Sprite(row.transform, "Icon");
		mail._uiLabelItemName = SceneKit.Label(row.transform, "ItemName");
		mail._uiLabelItemCount = SceneKit.Label(row.transform, "ItemCount");
		mail._uiLabelMessage = SceneKit.Label(row.transform, "Message");
		mail._uiLabelExpiredTime = SceneKit.Label(row.transform, "ExpiredTime");
		SceneKit.Button(row.transform, "Receive", mail, "MailReceive", "Receive");
		pop._goMail = row;
		return go;
	}

	// ---- daily reward ----

	[PrefabBuilder("05. Prefabs/11. Popup/07. Daily Reward")]
	static GameObject DailyReward()
	{
		GameObject go = new GameObject("07. Daily Reward");
		Popup_DailyReward pop = go.AddComponent<Popup_DailyReward>();
		XmlBaseDoc rewards = Singleton<XmlManager>.Instance.GetXml("DailyReward");
		int days = rewards.Count;
		pop._goReceived = new GameObject[days];
		for (int i = 0; i < days; ++i)
		{
			GameObject day = SceneKit.Child(go.transform, "Day" + (i + 1));
			SceneKit.Label(day.transform, "Items", Items(rewards.GetString(i + 1, "ItemID"), rewards.GetString(i + 1, "Count")));
			GameObject mark = SceneKit.Sprite(day.transform, "Received", "daily_check", false).gameObject;
			TweenScale tween = mark.AddComponent<TweenScale>();
			tween.from = Vector3.one * 2f;
			pop._goReceived[i] = mark;
		}
		pop._uiBtnClose = SceneKit.Button(go.transform, "Close", pop, "OnClose", "Close");
		return go;
	}

	/// <summary>"100 Dirt coin, 1 Gem" from a reward row's ';' lists.</summary>
	static string Items(string ids, string counts)
	{
		string[] id = ids.Split(';');
		string[] count = counts.Split(';');
		string text = string.Empty;
		for (int i = 0; i < id.Length && i < count.Length; ++i)
			text += (i > 0 ? ", " : "") + count[i] + " " + Singleton<XmlManager>.Instance.GetXml("Item").GetString(id[i], "Name");
		return text;
	}

	// ---- achievements ----

	[PrefabBuilder("05. Prefabs/03. Achieve/AchieveUI")]
	static GameObject Achieve()
	{
		GameObject go = new GameObject("AchieveUI");
		Popup_Achievement pop = go.AddComponent<Popup_Achievement>();
		GameObject list = SceneKit.Child(go.transform, "List");
		pop._uiPanel = list.AddComponent<UIPanel>();
		list.AddComponent<UIScrollView>();
		pop._uiGridAchieve = SceneKit.Child<UIGrid>(list.transform, "Grid");
		pop._uiGridAchieve.sorting = UIGrid.Sorting.Alphabetic;
		SceneKit.Button(go.transform, "Close", pop, "OnClose", "Close");

		GameObject row = new GameObject("Achievement");
		UIAchievement ui = row.AddComponent<UIAchievement>();
		ui._uiLabelTitles = new UILabel[] { SceneKit.Label(row.transform, "Title") };
		ui._uiLabelSubTitles = new UILabel[] { SceneKit.Label(row.transform, "SubTitle") };
		ui._uiSpriteRewards = new UISprite[] { SceneKit.Sprite(row.transform, "Reward") };
		ui._uiLabelRewardCounts = new UILabel[] { SceneKit.Label(ui._uiSpriteRewards[0].transform, "Count") };
		ui._goNotCompelete = SceneKit.Child(row.transform, "NotComplete");
		ui._uiLabelAchieveProgress = SceneKit.Label(ui._goNotCompelete.transform, "Progress");
		ui._uiSliderCount = SceneKit.Child<UISlider>(ui._goNotCompelete.transform, "Bar");
		ui._goDisableReceive = SceneKit.Child(ui._goNotCompelete.transform, "InProgress");
		SceneKit.Label(ui._goDisableReceive.transform, "Label", "Receive");
		ui._goEnableReceive = SceneKit.Button(ui._goNotCompelete.transform, "Receive", ui, "ReceiveReward", "Receive").gameObject;
		ui._goCompelete = SceneKit.Child(row.transform, "Complete", false);
		SceneKit.Label(ui._goCompelete.transform, "Label", "Done");
		pop._goAchievement = row;
		return go;
	}
}

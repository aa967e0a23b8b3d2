/*
 * Runs a purchase for a row of the ShopGoods table. BuyItem first checks that the item can be
 * received. It then either starts a store in-app purchase (when online and the row's Inapp id is
 * not "0") or checks the coin and diamond balances and sends the buy packet. The store outcome
 * comes back through BuyInappResult, which confirms it with the payment server when online, maps
 * the in-app id back to a shop id and sends the same buy packet. RecvBuyShopGoods applies the
 * server's answer locally and passes the shop id to the one-shot callback stored by BuyItem.
 */
using UnityEngine;

public class ItemBuyManager
{
	public delegate void CallBack(object o);

	/// <summary>
	/// Creates one instance on first access and registers it in InstanceAvatar, so later accesses
	/// return the same object along with any pending callBack.
	/// </summary>
	public static ItemBuyManager Instance
	{
		get
		{
			ItemBuyManager newInstance = InstanceAvatar.Get<ItemBuyManager>();
			if (newInstance == null)
			{
				newInstance = new ItemBuyManager();
				InstanceAvatar.Add(newInstance);
			}
			return newInstance;
		}
	}
	
	/// <summary>
	/// Set by BuyItem only after the receive check passes, and cleared in RecvBuyShopGoods before
	/// it is invoked. A second BuyItem replaces a callback that is still pending.
	/// </summary>
	protected CallBack callBack { get; set; }

	public void BuyItem(int shopID, CallBack c)
	{
		XmlBaseDoc shopGoods = Singleton<XmlManager>.Instance.GetXml("ShopGoods");
		int itemIndex = shopGoods.GetInt(shopID, "ItemID");
		int count = shopGoods.GetInt(shopID, "Count");

		// 구매 아이템 수량 체크
		int result = ItemReceive.IsItemReceiveEnable(itemIndex, count);
		// A nonzero result is a UI text id naming why the item can't be taken, and it is shown in
		// a popup.
		if (result != 0)
		{
			Popup_MessageBox created = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(result), "UIErrorSnd", string.Empty, "Alram");
			return;
		}

		callBack = c;

		if (Singleton<NetConfig>.Instance.IsOnline)
		{
			string inappID = shopGoods.GetString(shopID, "Inapp");
			// "0" marks goods with no store product; these fall through to the coin and diamond
			// path even when online.
			if (inappID != "0")
			{
				Indicator.Show(true, this);

				// 과금 처리
				SlWebPayment.Inst.RequestPayload(Singleton<GameInfo>.Instance.userId, shopID, inappID, recv =>
				{
					Indicator.Show(false, this);
					respPayload resp = JsonUtility.FromJson<respPayload>(recv);
					// Any result other than the enum's default value is treated as an error code
					// and shown.
					if (resp.result != default(CommonErrorCode))
					{
						Popup_MessageBox.ShowError((int)resp.result);
						return;
					}

					XmlBaseDoc xmlInapp = Singleton<XmlManager>.Instance.GetXml("Inapp");
					string inappType = xmlInapp.GetString(inappID, "Type");
					// The Inapp table's Type text is compared case-insensitively with the enum
					// names. A type that matches none starts no purchase and leaves the indicator
					// hidden.
					if (string.Equals(eInappBuyType.Consumable.ToString(), inappType, System.StringComparison.OrdinalIgnoreCase))
					{
						Indicator.Show(true, this);

						// 소모성입니다.
						EmIAP.Instance.BuyConsumable(inappID, resp.payloadId);
					}
					else if (string.Equals(eInappBuyType.NonConsumable.ToString(), inappType, System.StringComparison.OrdinalIgnoreCase))
					{
						Indicator.Show(true, this);

						// 중복 구매 불가입니다.
						EmIAP.Instance.BuyNonConsumable(inappID, resp.payloadId);
					}
					else if (string.Equals(eInappBuyType.Subscription.ToString(), inappType, System.StringComparison.OrdinalIgnoreCase))
					{
						Indicator.Show(true, this);

						// 기간형 상품입니다.
						EmIAP.Instance.BuySubscription(inappID, resp.payloadId);
					}
				});
				return;
			}
		}

		// Reached offline for every row, and online for rows without a store product. Both
		// balances must cover the row's costs before the packet is sent, but nothing is deducted
		// until the server replies.
		int needCash = shopGoods.GetInt(shopID, "NeedDia");
		int needCoin = shopGoods.GetInt(shopID, "NeedCoin");

		if (Singleton<UserInfoManager>.Instance.Coin < needCoin)
		{
			Popup_MessageBox created = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10540), "UIErrorSnd", string.Empty, "Alram"); // 코인 부족한 경우
			return;
		}

		if (Singleton<UserInfoManager>.Instance.Cash < needCash)
		{
			Popup_MessageBox created = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10530), "UIErrorSnd", string.Empty, "Alram"); // 다이아 부족한 경우
			return;
		}

		SendBuyShopGoods(shopID);
	}

	/// <summary>
	/// Receives the store's outcome: msgID 0 means success, and any other value is a UI text id
	/// shown to the player.
	/// </summary>
	public void BuyInappResult(int msgID, string productID, double cash, string orderID, string purchases, string currency, string payloadId)
	{
		Indicator.Show(false, this);
		if (msgID != 0)
		{
			// 결제 실패
			Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(msgID), string.Empty, string.Empty, "Alram");
			return;
		}

		if (Singleton<NetConfig>.Instance.IsOnline)
		{
			Indicator.Show(true, this);

			SlWebPayment.Inst.RequestPurchaseItem(payloadId, currency, cash, orderID, purchases, recvData =>
			{
				Indicator.Show(false, this);
				respPurchaseItem resp = JsonUtility.FromJson<respPurchaseItem>(recvData);
				if (resp.result != default(CommonErrorCode))
				{
					Popup_MessageBox.ShowError((int)resp.result);
					return;
				}
	
				BuyInappResult(productID);
			});
		}
		else
		{
			// When offline, the receipt is not sent to the payment server and the shop id is
			// resolved at once.
			BuyInappResult(productID);
		}
	}

	/// <summary>
	/// Takes an object to fit the callback shape. Only a non-empty string is acted on; it is looked
	/// up as an in-app id to find its ShopID.
	/// </summary>
	protected void BuyInappResult(object o)
	{
		if (o == null)
			return;

		if (typeof(string) == o.GetType())
		{
			string inappID = (string)o;
			if (!string.IsNullOrEmpty(inappID))
			{
				XmlBaseDoc xmlInapp = Singleton<XmlManager>.Instance.GetXml("Inapp");
				int shopID = xmlInapp.GetInt(inappID, "ShopID");
				SendBuyShopGoods(shopID);
			}
		}
	}

	protected void SendBuyShopGoods(int shopID)
	{
		MCSendPacket.Instance.SendBuyShopGoods(shopID, RecvBuyShopGoods);
	}

	/// <summary>
	/// A nonzero error in the reply stops here with no local change, and any stored callback stays
	/// set.
	/// </summary>
	protected void RecvBuyShopGoods(object o)
	{
		var data = o as Recv_BuyShopGoods;
		if (data.error != 0)
			return;

		XmlBaseDoc shopGoods = Singleton<XmlManager>.Instance.GetXml("ShopGoods");

		// Item id and count come from the goodsIndex in the reply, not from the id that was
		// requested.
		int itemIndex = shopGoods.GetInt(data.goodsIndex, "ItemID");
		int count = shopGoods.GetInt(data.goodsIndex, "Count");

		var user = Singleton<UserInfoManager>.Instance.MyUser;
		int priItemCount = user.GetItem(itemIndex);
		MonoSingleton<RenviliaLog>.Instance.LogCompare(eLog.Item_Buy.ToString(), itemIndex.ToString(), priItemCount.ToString(), (priItemCount + count).ToString());

		ItemReceive.Receive(eLog.Item_Buy, itemIndex, count);

		int needCash = shopGoods.GetInt(data.goodsIndex, "NeedDia");
		int priCash = Singleton<UserInfoManager>.Instance.Cash;
		if (needCash != 0)
		{
			MonoSingleton<RenviliaLog>.Instance.LogCompare(eLog.Item_Use.ToString(), ((int)eRewardType.Cash).ToString(), priCash.ToString(), (priCash + needCash).ToString());
			// Balances are deducted only after the server accepts the purchase.
			Singleton<UserInfoManager>.Instance.Cash -= needCash;
		}

		int needCoin = shopGoods.GetInt(data.goodsIndex, "NeedCoin");
		int priCoin = Singleton<UserInfoManager>.Instance.Coin;
		if (needCoin != 0)
		{
			MonoSingleton<RenviliaLog>.Instance.LogCompare(eLog.Item_Use.ToString(), ((int)eRewardType.Coin).ToString(), priCoin.ToString(), (priCoin + needCoin).ToString());
			Singleton<UserInfoManager>.Instance.Coin -= needCoin;

			// The purchase sound plays only for goods that cost coins.
			InstanceAvatar.Get<SoundManager>().PlayEffectSound("UIItemBuy");
		}

		if (callBack != null)
		{
			// The callback is copied and cleared before it runs, so a callback that starts another
			// BuyItem can store a new one without it being wiped.
			var tmpCallBack = callBack;
			callBack = null;
			tmpCallBack(data.goodsIndex);
		}
		else
		{
			// With no callback, the result is saved locally when IsGameSave is set, and the game
			// data is then sent to the server.
			if (Singleton<GameInfo>.Instance.IsGameSave)
			{
				// 로컬에 저장
				Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
			}
			MCSendPacket.Instance.OnSaveGameData(null);
		}
	}
}

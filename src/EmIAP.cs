using Billing;
using UnityEngine;

/// <summary>
/// The game's in-app purchase wrapper: buys a store product with the server's payload and hands
/// the store's answer to ItemBuyManager.BuyInappResult (msgID 0 = paid, else the failure text);
/// the receipt goes on to the server, which gives the goods only if it verifies.
/// </summary>
public class EmIAP
{
	public int _failTextID = 10104;	// UIText: the purchase was cancelled or failed

	public static EmIAP Instance { get; protected set; }

	public static EmIAP Create()
	{
		if(Instance == null)
			Instance = new EmIAP();
		if(!BillingClient.IsInitialized)
			BillingClient.Init();
		return Instance;
	}

	public void BuyConsumable(string productId, string payloadId)
	{
		Buy(productId, ProductKind.Consumable, payloadId);
	}

	public void BuyNonConsumable(string productId, string payloadId)
	{
		Buy(productId, ProductKind.NonConsumable, payloadId);
	}

	public void BuySubscription(string productId, string payloadId)
	{
		Buy(productId, ProductKind.Subscription, payloadId);
	}

	protected void Buy(string productId, ProductKind kind, string payloadId)
	{
		BillingClient.Purchase(productId, kind, payloadId, (result) =>
		{
			if(!result.paid)
				RenviliaLog.LogW("purchase " + productId + " : " + result.error);
			OnResult(result.paid ? 0 : _failTextID, result);
		});
	}

	protected virtual void OnResult(int msgID, PurchaseResult result)
	{
		ItemBuyManager.Instance.BuyInappResult(msgID, result.productId, 0, result.orderId, result.receipt, string.Empty, result.payload);
	}
}

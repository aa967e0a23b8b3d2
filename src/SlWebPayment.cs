using System.Globalization;
using UnityEngine;

/// <summary>
/// Real-money purchases: a payload for the store purchase (respPayload), then the store's receipt
/// for the server to verify (respPurchaseItem); goods are given only after it verifies.
/// </summary>
public class SlWebPayment : SlWebBase<SlWebPayment>
{
	public void RequestPayload(string userId, int shopId, string inappId, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FUserId, userId);
		form.AddField(SlWebApi.FShopId, shopId);
		form.AddField(SlWebApi.FInappId, inappId);
		Request(SlWebApi.Payload, form, callback);
	}

	public void RequestPurchaseItem(string payloadId, string currency, double cash, string orderId, string receipt, System.Action<string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField(SlWebApi.FPayloadId, payloadId);
		form.AddField(SlWebApi.FCurrency, currency ?? string.Empty);
		form.AddField(SlWebApi.FCash, cash.ToString(CultureInfo.InvariantCulture));
		form.AddField(SlWebApi.FOrderId, orderId ?? string.Empty);
		form.AddField(SlWebApi.FReceipt, receipt ?? string.Empty);
		Request(SlWebApi.PurchaseItem, form, callback);
	}
}

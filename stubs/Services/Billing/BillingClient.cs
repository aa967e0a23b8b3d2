// Stand-in for the store's billing service: every purchase answers unpaid ("cancelled"), unless
// a test's own call (SetTestPaid) lets the next purchases be paid. The receipt is a JSON text
// the game's server verifies: it says "state":"paid" only for a paid purchase.
using System;
using System.Collections.Generic;

namespace Billing
{
	public enum ProductKind { Consumable, NonConsumable, Subscription }

	public class PurchaseResult
	{
		public bool paid;
		public string productId;
		public string payload;
		public string orderId;
		public string receipt;
		public string error;
	}

	public static class BillingClient
	{
		static bool _testPaid;
		static int _orders;

		// Every purchase asked for, paid or not, in order.
		public static readonly List<PurchaseResult> History = new List<PurchaseResult>();

		public static bool IsInitialized { get; private set; }

		public static void Init() { IsInitialized = true; }

		// Test hook: only a test's own call may make purchases paid.
		public static void SetTestPaid(bool paid) { _testPaid = paid; }

		public static void Purchase(string productId, ProductKind kind, string payload, Action<PurchaseResult> done)
		{
			PurchaseResult r = new PurchaseResult();
			r.productId = productId;
			r.payload = payload;
			r.paid = IsInitialized && _testPaid;
			r.error = r.paid ? string.Empty : (IsInitialized ? "cancelled" : "billing not initialized");
			r.orderId = r.paid ? "TEST." + (++_orders) : string.Empty;
			r.receipt = "{\"productId\":\"" + Esc(productId) + "\",\"kind\":\"" + kind + "\",\"payload\":\"" + Esc(payload)
				+ "\",\"orderId\":\"" + r.orderId + "\",\"state\":\"" + (r.paid ? "paid" : "unpaid") + "\"}";
			History.Add(r);
			done(r);
		}

		static string Esc(string s) { return (s ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\""); }
	}
}

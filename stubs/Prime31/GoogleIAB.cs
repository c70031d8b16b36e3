// Stands in for Prime31's GoogleIAB: no store is here, so every purchase fails unpaid, unless a test's own
// code sets TestApprovePurchases; an approved product stays owned (cannot be bought again) until consumed.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public static class GoogleIAB {
		public const int BILLING_RESPONSE_RESULT_ERROR = 6;
		public const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;

		public static bool TestApprovePurchases;

		private static readonly HashSet<string> owned = new HashSet<string>();
		private static int orderCount;

		public static void init(string publicKey) {
			Debug.Log("GoogleIAB init");
		}

		public static void purchaseProduct(string sku) {
			Debug.Log("GoogleIAB purchaseProduct " + sku);
			if (!TestApprovePurchases) {
				Engine.Post(() => GoogleIABManager.purchaseFailedEvent?.Invoke("Purchase failed: unpaid (" + sku + ")", BILLING_RESPONSE_RESULT_ERROR));
				return;
			}
			if (!owned.Add(sku)) {
				Engine.Post(() => GoogleIABManager.purchaseFailedEvent?.Invoke("Item Already Owned (" + sku + ")", BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED));
				return;
			}
			orderCount++;
			GooglePurchase purchase = new GooglePurchase { orderId = "TEST." + orderCount, productId = sku, purchaseToken = "token." + sku + "." + orderCount };
			Engine.Post(() => GoogleIABManager.purchaseSucceededEvent?.Invoke(purchase));
		}

		public static void consumeProduct(string sku) {
			Debug.Log("GoogleIAB consumeProduct " + sku + " " + owned.Remove(sku));
		}
	}
}

using System;
using UnityEngine;
using Prime31;

/// <summary>
/// Google Play billing: a bought product goes to purchaseListener, which each scene points at its own
/// WbcManager; a failed or cancelled purchase closes the scene's loading overlay.
/// </summary>
public class GoogleIAP
{
	private const string PUBLIC_KEY = "GOOGLE_PLAY_LICENSE_KEY";

	public Action<GooglePurchase> purchaseListener;

	public GoogleIAP()
	{
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIAB.init(PUBLIC_KEY);
	}

	private void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		Debug.Log("purchaseSucceededEvent " + purchase.productId);
		// The billing events are static and outlive a wrapper that has been replaced; only the
		// current one answers.
		if (WbcManager.googleIAP == this && purchaseListener != null) {
			purchaseListener(purchase);
		}
	}

	private void OnPurchaseFailed(string error, int response)
	{
		Debug.Log("purchaseFailedEvent " + error + " " + response);
		if (WbcManager.googleIAP == this) {
			GameObject.Find("WbcManager").GetComponent<WbcManager>().CloseLoading();
		}
	}
}

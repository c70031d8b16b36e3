// Stands in for Prime31's GoogleIABManager: the purchase events, raised on the game loop thread.
using System;

namespace Prime31 {
	public static class GoogleIABManager {
		public static Action<GooglePurchase> purchaseSucceededEvent;
		public static Action<string, int> purchaseFailedEvent;
	}
}

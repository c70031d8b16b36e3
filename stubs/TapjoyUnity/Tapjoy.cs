// Stands in for the Tapjoy Unity plugin's Tapjoy: analytics events and the push setting are only logged.
using UnityEngine;

namespace TapjoyUnity {
	public static class Tapjoy {
		public static void TrackEvent(string category, string name, long value) {
			Debug.Log("Tapjoy.TrackEvent " + category + " " + name + " " + value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2 = null, long value = 0) {
			Debug.Log("Tapjoy.TrackEvent " + category + " " + name + " " + parameter1 + " " + parameter2 + " " + value);
		}

		public static void SetPushNotificationDisabled(bool disabled) {
			Debug.Log("Tapjoy.SetPushNotificationDisabled " + disabled);
		}
	}
}

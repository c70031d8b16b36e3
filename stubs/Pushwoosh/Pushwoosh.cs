// Stands in for the Pushwoosh Unity SDK's Pushwoosh: registering gives a local push token ("push-<device id>").
using UnityEngine;

public class Pushwoosh {
	public static readonly Pushwoosh Instance = new Pushwoosh();

	public string PushToken { get; private set; }

	public void RegisterForPushNotifications() {
		PushToken = "push-" + SystemInfo.deviceUniqueIdentifier;
		Debug.Log("Pushwoosh registered " + PushToken);
	}

	public void UnregisterForPushNotifications() {
		PushToken = null;
		Debug.Log("Pushwoosh unregistered");
	}
}

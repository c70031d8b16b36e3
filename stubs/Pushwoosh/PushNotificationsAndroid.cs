// Stands in for the Pushwoosh Unity SDK's PushNotificationsAndroid: a scheduled local notification is only logged.
using UnityEngine;

public class PushNotificationsAndroid {
	public void ScheduleLocalNotification(string message, int seconds) {
		Debug.Log("Local notification in " + seconds + " s: " + message);
	}
}

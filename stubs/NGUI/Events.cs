// Stands in for NGUI's EventDelegate, UICamera, UIEventTrigger and UISpriteAnimation.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback call;

	public EventDelegate(Callback call) {
		this.call = call;
	}

	// A delegate made from null does nothing.
	public void Execute() {
		if (call != null) call();
	}

	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

public class UICamera : MonoBehaviour
{
	public enum EventType { World_3D, UI_3D, World_2D, UI_2D }

	public EventType eventType = EventType.UI_3D;
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UISpriteAnimation : MonoBehaviour
{
	public void Play() {
	}
}

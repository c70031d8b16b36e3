// Stands in for NGUI's layout and scrolling: UIWidgetContainer, UIGrid, UIScrollView, SpringPanel, UIProgressBar, UISlider.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIGrid : UIWidgetContainer
{
	const float cellWidth = 200f;

	void Start() {
		Reposition();
	}

	// Child i goes to its cell of one line, keeping its z.
	public virtual void Reposition() {
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			t.localPosition = new Vector3(cellWidth * i, 0f, t.localPosition.z);
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public Vector2 customMovement = new Vector2(1f, 0f);

	public void ResetPosition() {
	}

	// Moves the panel and shifts its clip the other way, so what it clips stays put on screen.
	public void MoveRelative(Vector3 relative) {
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
	}
}

// Enabled by code after it sets target: moves the panel there and shifts its clip the other way, then stops.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public SpringPanel() {
		isOn = false;
	}

	void Update() {
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * (1f - (float)Math.Exp(-strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f) {
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	// Clamped to 0..1; with numberOfSteps > 1 it reads back snapped to the nearest notch. onChange runs when the
	// notch changes on a started, active and enabled bar.
	public float value {
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set {
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before != this.value && started && live) EventDelegate.Execute(onChange);
		}
	}

	public void ForceUpdate() {
	}
}

public class UISlider : UIProgressBar
{
}

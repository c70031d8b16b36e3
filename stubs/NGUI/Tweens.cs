// Stands in for NGUI's tweens (UITweener, TweenPosition/Scale/Rotation/Alpha), Once style, linear, in real time.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool mStarted;
	float mStartTime, mDuration, mFactor;
	float mAmountPerDelta = 1000f;

	// A tween waits for code to play it, as the scenes keep theirs disabled.
	protected UITweener() {
		isOn = false;
	}

	public float tweenFactor => mFactor;

	float amountPerDelta {
		get {
			if (duration == 0f) return 1000f;
			if (mDuration != duration) {
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(1f / duration) * (mAmountPerDelta < 0f ? -1f : 1f);
			}
			return mAmountPerDelta;
		}
	}

	void Start() {
		DoUpdate();
	}

	void Update() {
		DoUpdate();
	}

	void OnDisable() {
		mStarted = false;
	}

	// The delay counts from the first step; at the end the tween samples its end value, disables itself and
	// runs onFinished, whose handlers stay for the next time.
	void DoUpdate() {
		float delta = Time.deltaTime;
		if (!mStarted) {
			delta = 0f;
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime) return;
		mFactor += duration == 0f ? 1f : amountPerDelta * delta;
		if (duration == 0f || mFactor > 1f || mFactor < 0f) {
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
			List<EventDelegate> done = onFinished;
			onFinished = new List<EventDelegate>();
			EventDelegate.Execute(done);
			foreach (EventDelegate d in done) {
				if (!onFinished.Contains(d)) onFinished.Add(d);
			}
		} else {
			OnUpdate(mFactor);
		}
	}

	// Plays on from the current factor, enabling the tween; one step runs at once.
	public void Play(bool forward) {
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		if (!enabled) {
			enabled = true;
			mStarted = false;
		}
		DoUpdate();
	}

	public void Play() {
		Play(true);
	}

	public void PlayForward() {
		Play(true);
	}

	public void PlayReverse() {
		Play(false);
	}

	public void ResetToBeginning() {
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}

	public void SetOnFinished(EventDelegate.Callback del) {
		onFinished.Clear();
		onFinished.Add(new EventDelegate(del));
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float factor) {
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float factor) {
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float factor) {
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
	}
}

// Fades the widget or panel on its object, else the first one below it.
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void OnUpdate(float factor) {
		UIRect rect = (UIRect)gameObject.FindInChildren(typeof(UIRect));
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}
}

/*
 * Animates one mini-game card with its own TweenScale, TweenPosition and TweenAlpha. DealingCard
 * plays position and alpha forward after a delay, SetCard plays the scale tween and swaps in the
 * named face when it ends, and CollectCard plays position and alpha backward and restores
 * "card_back". Each step reports its end through an optional callback.
 */
using UnityEngine;

public class PrefabMiniGameCard : MonoBehaviour {


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void InitCard() {

	}

	public void SetCard(float duration, string cardName, EventDelegate.Callback cb) {
		GetComponent<TweenScale>().duration = duration;
		// NGUI's SetOnFinished replaces earlier handlers, so only the latest callback fires;
		// resetting the tween first lets the next SetCard replay it.
		GetComponent<TweenScale>().SetOnFinished(()=>{
			GetComponent<TweenScale>().ResetToBeginning();
			GetComponent<UISprite>().spriteName = cardName;

			if(cb != null) {
				cb();
			}
		});
		GetComponent<TweenScale>().PlayForward();
	}

	public void DealingCard(float delay, EventDelegate.Callback cb) {
		float duration = 0.2f;
		GetComponent<TweenPosition>().duration = duration;
		GetComponent<TweenAlpha>().duration = duration;
		GetComponent<TweenPosition>().delay = delay;
		GetComponent<TweenAlpha>().delay = delay;
		GetComponent<TweenPosition>().SetOnFinished(()=>{
			if(cb != null) {
				cb();
			}
		});
		GetComponent<TweenPosition>().PlayForward();
		GetComponent<TweenAlpha>().PlayForward();
	}

	public void CollectCard(EventDelegate.Callback cb) {
		float duration = 0.3f;
		GetComponent<TweenPosition>().duration = duration;
		GetComponent<TweenAlpha>().duration = duration;
		// Delays are zeroed here because the delay DealingCard set stays on the shared tweens.
		GetComponent<TweenPosition>().delay = 0f;
		GetComponent<TweenAlpha>().delay = 0f;
		GetComponent<TweenPosition>().SetOnFinished(()=>{
			GetComponent<UISprite>().spriteName = "card_back";
			if(cb != null) {
				cb();
			}
		});
		GetComponent<TweenPosition>().PlayReverse();
		GetComponent<TweenAlpha>().PlayReverse();
	}
}

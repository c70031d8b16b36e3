/*
 * Shows the blinds as "$min / $max", scales the popup in at once, runs the caller's callback when
 * fully shown, then plays the tween back after a 3 second delay.
 */
using UnityEngine;

public class PopupBlinds : MonoBehaviour {

	public TweenScale twScale;
	public UILabel labelBlinds;
		
	private EventDelegate.Callback cb;

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {	
	}

	public void OpenPopup(string blindsMin,string blindsMax,EventDelegate.Callback callBack) {
		labelBlinds.text = "$"+blindsMin+" / "+"$"+blindsMax;
		cb = callBack;
		twScale.delay = 0.0f;
		twScale.SetOnFinished(()=>{
			if(cb!=null) {
				cb();
			}
			ClosePopup();
		});
		twScale.PlayForward();
	}


	public void ClosePopup() {
		twScale.delay = 3.0f;
		twScale.SetOnFinished(()=>{
		});
		twScale.PlayReverse();
	}
}

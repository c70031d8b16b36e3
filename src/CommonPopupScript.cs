/*
 * Shows a popup by activating it and scaling it to 0.95 with its TweenScale, logging a Tapjoy view
 * event; hides it by reversing the tween and deactivating when it ends.
 */
using UnityEngine;
using TapjoyUnity;
using UnityEngine.SceneManagement;

public class CommonPopupScript : MonoBehaviour {

	public WbcManager WbcManager;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {	
	
	}

	public void OpenPopup() {
		gameObject.SetActive(true);
		GetComponent<TweenScale>().to = new Vector3(0.95f,0.95f,1f);
		// Replaces any pending deactivate callback left by ClosePopup.
		GetComponent<TweenScale>().SetOnFinished(()=>{
		});
		GetComponent<TweenScale>().PlayForward();

		Tapjoy.TrackEvent("ViewCount", "Popup", gameObject.name, SceneManager.GetActiveScene().name);
	}

	public void ClosePopup() {
		if(gameObject.activeSelf) {
			GetComponent<TweenScale>().SetOnFinished(()=>{
				gameObject.SetActive(false);
			});
			GetComponent<TweenScale>().PlayReverse();
		}
	}
}

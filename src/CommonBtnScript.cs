/*
 * Adds a click handler in Start that plays the button sound on every click.
 */
using UnityEngine;

public class CommonBtnScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		this.gameObject.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate() {
					GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioBtn();
				}));
	}
}

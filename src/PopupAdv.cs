/*
 * Opens the shared popup and fills its text, with %n in the localized message replaced by the
 * formatted amount; closing goes through the same CommonPopupScript.
 */
using UnityEngine;

public class PopupAdv : MonoBehaviour {

	CommonPopupScript comm;
	public UILabel labelContext;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {	
	
	}

	public void OpenPopup(string amt) {
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();

		labelContext.text = Localization.Get("Popup_Adv_Context2").Replace("%n","$"+Utils.ConvertChipsStringToString(amt,5));
	}

	public void ClosePopup() {
		comm = GetComponent<CommonPopupScript>();
		comm.ClosePopup();
	}
}

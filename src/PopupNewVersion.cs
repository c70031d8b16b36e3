/*
 * Update prompt that PopupNotice opens when the server reports a newer client version. The yes
 * button opens a fixed store page, and opening or closing goes through the shared
 * CommonPopupScript.
 */
using UnityEngine;
using AvoEx;

public class PopupNewVersion : MonoBehaviour 
{
	// CommonPopup
	private CommonPopupScript comm;

	void Start () {}
	void Update () {}

	// Open PopUp
	public void OpenPopup()
	{
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();
	}
	
	// Close PopUp
	public void ClosePopup()
	{
		comm = GetComponent<CommonPopupScript>();
		comm.ClosePopup();
	}

	public void OnClickYes()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
	}
}

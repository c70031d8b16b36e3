using UnityEngine;

/// <summary>
/// Plain popup with only open and close.
/// </summary>
public class PopupLevelSystem : MonoBehaviour {
	CommonPopupScript comm;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OpenPopup(){
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();
	}

	public void ClosePopup(){
		comm.ClosePopup();
	}
}

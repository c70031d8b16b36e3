using UnityEngine;

public class PrefabLogScript : MonoBehaviour {

	public UILabel labelWhiteLog;
	public UILabel labelYellowLog;

	private PopupSidePopup PopupSidePopup;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClickItem() {
		PopupSidePopup.CloseLog();
	}

	/// <summary>
	/// The side popup is stored so that a click on the entry can close the log.
	/// </summary>
	public void SetLog(string whiteLog, string yellowLog, PopupSidePopup sidePopup) {
		PopupSidePopup = sidePopup;
		labelWhiteLog.text = whiteLog;
		labelYellowLog.text = yellowLog;
	}
}

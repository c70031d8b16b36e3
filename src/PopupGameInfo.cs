using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Game rules page at the table.
/// </summary>
public class PopupGameInfo : MonoBehaviour
{
	// CommonPopup
	private CommonPopupScript comm;

	void Start () {}
	void Update () {}

	// Open PopUp
	public void OpenPopup()
	{
		comm = GetComponent<CommonPopupScript>();
		// The table camera is hidden while the popup is open and shown again in ClosePopup.
		if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable")) {
			comm.WbcManager.GameManager.SetCameraVisibility(false);
		}
		comm.OpenPopup();
	}

	// Close PopUp
	public void ClosePopup()
	{
		comm = GetComponent<CommonPopupScript>();
		if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable")) {
			comm.WbcManager.GameManager.SetCameraVisibility(true);
		}
		comm.ClosePopup();
	}
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Announces a jackpot won at the table: the city and the amount.
/// </summary>
public class PopupJackpotWin : MonoBehaviour
{
	// CommonPopup
	private CommonPopupScript comm;

	public UILabel labelCity;
	public UILabel labelAmt;

	void Start () {}
	void Update () {}

	// Open PopUp
	public void OpenPopup(string city, string amt)
	{
		comm = GetComponent<CommonPopupScript>();
		if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable")) {
			comm.WbcManager.GameManager.SetCameraVisibility(false);
		}
		comm.OpenPopup();

		labelCity.text = city.Replace("_", " ");
		labelAmt.text = "$" + Utils.ConvertChipsStringToString(amt, 12);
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

/*
 * Promo code popup. The player types a code on the touch keyboard, the code is shown in labelCode,
 * and confirming sends it to the server with ROUTE_RCV_PROMOCODE. CheckPromoCode handles the reply
 * in two modes. A manual call closes loading and switches the popup to its output view with a
 * success or error message. A non-manual call shows no message. Both modes open the reward popup
 * when the reply carries an amount other than empty or "0".
 */
using UnityEngine;
using AvoEx;
using System;
using SimpleJson;

public class PopupPromoCode : MonoBehaviour 
{
	public delegate void MyEventListener();
	public MyEventListener eventListener;

	// CommonPopup
	private CommonPopupScript comm;
	public GameObject objGroupInput;
	public GameObject objGroupOutput;
	public UILabel labelCode;
	public UILabel labelOutput;

	// input field keyboard.
	public TouchScreenKeyboard keyboard;

	public LobbyManager LobbyManager;

	void Start () {}
	void Update () 
	{
		if(keyboard != null && keyboard.done)
		{
			string enteredText = keyboard.text.Trim();
			if(enteredText != string.Empty)
			{
				// The label keeps the trimmed text; the placeholder set on open counts as
				// non-empty.
				labelCode.text = enteredText;
				keyboard = null;
			}
		}
	}

	// Open PopUp
	public void OpenPopup()
	{
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();
		// Each opening resets the label to the placeholder and shows the input group again, so a
		// previous result is not left showing.
		labelCode.text = Localization.Get("Translation_13");
		objGroupInput.SetActive(true);
		objGroupOutput.SetActive(false);
	}
	
	// Close PopUp
	public void ClosePopup()
	{
		comm.ClosePopup();
	}

	// 입장 버튼 클릭 시.
	public void OnClickEnterCode()
	{
		// The keyboard starts empty, and Update copies the finished text into labelCode.
		keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false);
	}

	public void OnClickPromoConfirm()
	{
		// The placeholder set on open is no code, so confirming without typing sends nothing.
		if(!labelCode.text.Equals(string.Empty) && !labelCode.text.Equals(Localization.Get("Translation_13")))
		{
			comm.WbcManager.OpenLoading();
			// Loading is opened here and is closed in the manual branch of the reply.
			CheckPromoCode(labelCode.text, true);
		}
	}

	public void CheckPromoCode(string promoCode, bool isManual)
	{
		JsonObject parameter = new JsonObject();
		parameter.Add("code", promoCode);

		WbcManager.socket.Request(Config.ROUTE_RCV_PROMOCODE, parameter, (obj) =>
		                          {
			Debug.Log("ROUTE_RCV_PROMOCODE " + obj);
			
			// Each key is read with TryGetValue, and a key missing from the reply leaves its
			// variable null.
			object result, amt, errorCode;
			
			JsonObject response = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
			
			response.TryGetValue("result", out result);
			response.TryGetValue("errorCode", out errorCode);
			response.TryGetValue("amt", out amt);
			
			if(isManual)
			{
				comm.WbcManager.CloseLoading();
				// On success the input view is swapped for a message and the lobby is refreshed.
				// If amt is neither empty nor "0", the reward popup opens with that amount.
				if((bool)result)
				{
					objGroupInput.SetActive(false);
					objGroupOutput.SetActive(true);
					labelOutput.text = Localization.Get("Translation_12");
					
					comm.WbcManager.LobbyManager.RefreshLobbyInfo(true, null);

					string amtValue = amt.ToString();
					if(amtValue != string.Empty && amtValue != "0")
					{
						LobbyManager.WbcManager.PopupSuccess.OpenPopup("C", string.Empty, string.Empty, string.Empty, amtValue, 0);
					}
					
					Debug.Log("Success PROMOCODE");
				}
				else
				{
					labelOutput.text = string.Empty;
					objGroupInput.SetActive(false);
					objGroupOutput.SetActive(true);
					
					// Codes 501, 502 and 503 each have their own localized message, and any other
					// code leaves the output blank.
					switch(errorCode.ToString())
					{
					case "501":
						labelOutput.text = Localization.Get("Translation_14");
						break;
					case "502":
						labelOutput.text = Localization.Get("Translation_15");
						break;
					case "503":
						labelOutput.text = Localization.Get("Translation_16");
						break;
					}
					
					Debug.Log("Fail PROMOCODE : result is false");
				}
			}
			else
			{
				// A non-manual check shows no message and closes no loading; it only opens the
				// reward popup for a non-zero amount.
				string amtValue = amt.ToString();
				if(amtValue != string.Empty && amtValue != "0")
				{
					LobbyManager.WbcManager.PopupSuccess.OpenPopup("C", string.Empty, string.Empty, string.Empty, amtValue, 0);
				}
			}
		});
	}
}

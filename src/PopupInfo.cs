using System;
using UnityEngine;

/// <summary>
/// Message box with a title and a text; OK closes it and runs the callback given on open.
/// </summary>
public class PopupInfo : MonoBehaviour
{
	// CommonPopup
	private CommonPopupScript comm;

	public UILabel labelTitle;
	public UILabel labelMsg;

	private Action onClose;

	void Start () {}
	void Update () {}

	// Open PopUp
	public void OpenPopup(string title, string message, Action cb)
	{
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();

		labelTitle.text = title;
		labelMsg.text = message;
		onClose = cb;
	}

	// Close PopUp
	public void ClosePopup()
	{
		comm = GetComponent<CommonPopupScript>();
		comm.ClosePopup();
	}

	public void OnClickOk()
	{
		ClosePopup();

		// Cleared first, so a callback that opens this popup again keeps its own callback.
		Action cb = onClose;
		onClose = null;
		if (cb != null) {
			cb();
		}
	}
}

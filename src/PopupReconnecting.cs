/*
 * Reconnect popup with two states: a loading view while a reconnect runs and a retry view after it
 * fails. OpenPopup stores the caller's callback, which the retry button runs; with no callback,
 * the button does nothing.
 */
using UnityEngine;
using AvoEx;
using System;

public class PopupReconnecting : MonoBehaviour
{
	// CommonPopup
	private CommonPopupScript comm;
	public WbcManager WbcManager;
	public GameObject objLoading;
	public GameObject objReconnect;
	
	private Action onReconnecting;

	void Start () {}
	void Update () {}
	
	// Open PopUp
	public void OpenPopup(bool isFail, Action cb = null)
	{
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();

		onReconnecting = cb;

		objLoading.SetActive(!isFail);
		objReconnect.SetActive(isFail);
	}
	
	// Close PopUp
	public void ClosePopup()
	{
		comm = GetComponent<CommonPopupScript>();
		comm.ClosePopup();
	}

	public void OnClickReconnect()
	{
		if(onReconnecting != null)
		{
			onReconnecting();
		}
	}
}

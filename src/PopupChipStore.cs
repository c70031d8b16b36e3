/*
 * Fills the chip store grid with one item per IAP entry and starts a Google IAB purchase when an
 * item is clicked, showing the loading screen first.
 */
using UnityEngine;
using System;
using EasyJSON;
using SimpleJson;

public class PopupChipStore : MonoBehaviour {

	public delegate void MyEventListener();
	public PopupChipStore.MyEventListener eventListener;

	private CommonPopupScript comm;
	public UIScrollView scrollViewChipStore;

	public UIGrid gridChipStore;
	public UISprite spriteVipLevel;

	public PrefabChipStoreScript prefabChipStoreItem;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {	
	}

	public void OpenPopup() {
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();
		// Resets the scroll position and grid layout each time the popup opens.
		scrollViewChipStore.ResetPosition();
		gridChipStore.Reposition();

	}

	public void ClosePopup() {
		comm.ClosePopup();
	}

	public void SetChipStore(JsonClass.IapInfo[] iapInfoList) {
		// The VIP badge sprite name is "vip_" plus the lowercased VIP level.
		spriteVipLevel.spriteName = "vip_"+Config.USER.vipLevel.ToLower();
		Utils.ClearGridList(gridChipStore.gameObject);
		if(iapInfoList!=null) {
			bool isAscending = false;

			// Order is judged from the first two entries only: a larger first vipPoint means
			// descending, so false; a list of zero or one entry stays false.
			if(iapInfoList.Length>1) {	
				if(iapInfoList[0].vipPoint > iapInfoList[1].vipPoint) {					
					isAscending = false;
				} else {					
					isAscending = true;
				}
			}

			for(int i=0; i<iapInfoList.Length; i++) {
				// 구매가능한 리스트
				GameObject item = NGUITools.AddChild(gridChipStore.gameObject,prefabChipStoreItem.gameObject);
				item.GetComponent<PrefabChipStoreScript>().SetChipStoreItem(isAscending,i,iapInfoList[i],gameObject.GetComponent<PopupChipStore>());

			}
			gridChipStore.Reposition();
		}

	}


	public void OnClickIAP(GameObject obj) {		
		comm.WbcManager.OpenLoading();		
		Debug.Log(obj.GetComponent<PrefabChipStoreScript>().iapInfo.productId);

		Prime31.GoogleIAB.purchaseProduct(obj.GetComponent<PrefabChipStoreScript>().iapInfo.productId);
	}
}

/*
 * Each open records the recipient and the balance passed in, then rebuilds one tile per gift from
 * the two parallel tables. Tiles report a choice through SelectItem. OnClickSend checks the
 * remembered balance against the chosen price, requests the gift and closes at once without
 * waiting for the reply. On a true result, the reply's balance goes into GameManager.myBalance and
 * onto my seat.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleJson;

/// <summary>
/// Gift shop opened from a seat's gift button. The bought gift reaches the table through
/// EVT_ON_GIFTITEM, which GameManager animates.
/// </summary>
public class PopupGiftShop : MonoBehaviour {

	static readonly string[] GIFT_NAMES = { "gift_01", "gift_02", "gift_03", "gift_04", "gift_05", "gift_06" };
	/// <summary>
	/// Prices pair by index with GIFT_NAMES, so both arrays must keep the same length and order.
	/// </summary>
	static readonly int[] GIFT_PRICES = { 1000, 5000, 10000, 50000, 100000, 500000 };

	public GameManager GameManager;
	public PopupDimmedChecker PopupDimmedChecker;

	public PrefabGiftItemScript prefabGiftItem;
	public UIGrid gridGiftItem;
	public UILabel labelBalance;

	private CommonPopupScript comm;
	private string targetUserId;
	private string myBalance;
	private PrefabGiftItemScript selectedItem;

	public void OpenPopup(string userId, string balance) {
		if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable")) {
			GameManager.SetCameraVisibility(false);
		}

		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();

		GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioBtn();

		targetUserId = userId;
		myBalance = balance;
		// Cleared so that a choice from an earlier open cannot be sent to the new recipient.
		selectedItem = null;

		// Reset to white, since a refused send on an earlier open leaves it red.
		labelBalance.color = new Color(1f, 1f, 1f);
		labelBalance.text = "$" + Utils.ConvertChipsStringToString(balance, 9);

		// Old tiles are destroyed first, so repeated opens never stack duplicates.
		NGUITools.DestroyChildren(gridGiftItem.transform);
		for (int i = 0; i < GIFT_NAMES.Length; i++) {
			GameObject obj = NGUITools.AddChild(gridGiftItem.gameObject, prefabGiftItem.gameObject);
			obj.GetComponent<PrefabGiftItemScript>().PopupGiftShop = this;
			obj.GetComponent<PrefabGiftItemScript>().SetGiftItem(i, GIFT_NAMES[i], GIFT_PRICES[i]);
		}
		gridGiftItem.Reposition();
	}

	/// <summary>
	/// The tile has already lit itself; only the one chosen before is turned off here.
	/// </summary>
	public void SelectItem(PrefabGiftItemScript item) {
		if (selectedItem != null && selectedItem != item)
			selectedItem.DeSelectItem();
		selectedItem = item;
	}

	public void OnClickSend() {
		if (selectedItem == null)
			return;

		// not enough chips: the balance turns red and nothing is sent
		if (Utils.ConvertChipsStringToUlong(myBalance) < (ulong)selectedItem.price) {
			labelBalance.color = new Color(1f, 0f, 0f);
			return;
		}

		JsonObject p = new JsonObject();
		p.Add("dst", targetUserId);
		p.Add("img", selectedItem.giftName);
		p.Add("price", selectedItem.price.ToString());

		WbcManager.socket.Request(Config.ROUTE_RCV_SENDGIFT, p,
			obj => {
				Debug.Log("ROUTE_RCV_SENDGIFT " + obj);

				object result = false;
				object balance = string.Empty;
				JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

				// A missing or false result changes nothing on screen, and a result without a
				// balance updates neither GameManager nor the seat.
				if (jsonObj.TryGetValue("result", out result) && (bool)result) {
					if (jsonObj.TryGetValue("balance", out balance)) {
						GameManager.myBalance = balance.ToString();

						// My seat may be absent from the table, hence the null check before
						// showing the new balance.
						PrefabUserScript me = GameManager.GetUserObject(Config.USER.userId);
						if (me != null)
							me.SetUserInfo(balance.ToString());
					}
				}
			});

		ClosePopup();
	}

	public void ClosePopup() {
		comm = GetComponent<CommonPopupScript>();
		comm.ClosePopup();

		if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable")) {
			// CheckCamera runs 0.3 s later rather than at once, and it shows the camera only if no
			// popup is open then.
			Invoke("CheckCamera", 0.3f);
		}
	}

	public void CheckCamera() {
		// the camera stays hidden while another popup is open
		if (!PopupDimmedChecker.IsOpenedPopup()) {
			GameManager.SetCameraVisibility(true);
		}
	}
}

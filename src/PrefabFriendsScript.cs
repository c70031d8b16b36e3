/*
 * Fills one row of a friends list from a friend record and handles that row's buttons.
 * SetFriendsItem must run before any click handler: it stores the manager, the parent popup and
 * the friend's ids, plus the room id that OnClickJoin sends when the friend sits at a table. Rows
 * built with the "more" or "prev" separator show only a paging group, which OnClickLeaderboardItem
 * checks to choose between paging the popup and opening a profile.
 */
using UnityEngine;
using SimpleJson;

public class PrefabFriendsScript : MonoBehaviour {

	public UITexture textureUserImage;
	public UISprite spriteEdge;
	public GameObject objEdgeStar1;
	public GameObject objEdgeStar2;
	public GameObject objEdgeStar3;
	public UILabel labelUserName;
	public UILabel labelUserLocation;
	public GameObject spriteJoin;
	public GameObject spriteSend;
	public GameObject groupLoadMore;
	public GameObject groupLoadPrev;
	public GameObject objOnlineBox;
	public string userId;
	public string fbId;
	/// <summary>
	/// Room id taken from the friend's location; it stays null unless the friend is at a table, and
	/// OnClickJoin sends nothing while it is null.
	/// </summary>
	public string currentLocation;

	public WbcManager WbcManager;
	private PopupFriends PopupFriends;

	void Start() {
	}
	
	void Update() {
	}

	/// <summary>
	/// friendItem is read before the separator is checked, so it must be non-null even for paging
	/// rows; any separator other than "more" or "prev" builds a friend row.
	/// </summary>
	public void SetFriendsItem(string separator, WbcManager WbcManager, PopupFriends parentPopup, JsonClass.FriendItem friendItem){
		this.WbcManager = WbcManager;
		this.PopupFriends = parentPopup;
		userId = friendItem.userId;
		fbId = friendItem.fbId;
		currentLocation = null;
		
		if(separator.Equals("more")){
			textureUserImage.gameObject.SetActive(false);
			labelUserName.gameObject.SetActive(false);
			labelUserLocation.gameObject.SetActive(false);
			spriteJoin.SetActive(false);
			spriteSend.SetActive(false);
			groupLoadMore.SetActive(true);
			groupLoadPrev.SetActive(false);
			objOnlineBox.SetActive(false);
		}else if(separator.Equals("prev")){
			textureUserImage.gameObject.SetActive(false);
			labelUserName.gameObject.SetActive(false);
			labelUserLocation.gameObject.SetActive(false);
			spriteJoin.SetActive(false);
			spriteSend.SetActive(false);
			groupLoadMore.SetActive(false);
			groupLoadPrev.SetActive(true);
			objOnlineBox.SetActive(false);
		}else{
			if (fbId != null) {
				StartCoroutine(Utils.SetFacebookImage(fbId, textureUserImage));
			}
			labelUserName.text = friendItem.nickName;
			Utils.SetLevelSystem(friendItem.level, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);

			// Three location cases: "lobby" shows the online marker with Join dimmed, an empty
			// string hides the marker and dims Join, and any other value is treated as a table the
			// player can join.
			if(friendItem.location.Equals("lobby")){
				// An alpha of 77/255, about 0.3, shows the button faded, and turning off its
				// collider stops it from taking clicks.
				spriteJoin.GetComponent<UISprite>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f, 77 / 255f);
				spriteJoin.GetComponent<BoxCollider2D>().enabled = false;
				labelUserLocation.text = "LOBBY";
				objOnlineBox.SetActive(true);
			}else if(friendItem.location.Equals(string.Empty)){
				spriteJoin.GetComponent<UISprite>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f, 77 / 255f);
				spriteJoin.GetComponent<BoxCollider2D>().enabled = false;
				labelUserLocation.text = string.Empty;
				objOnlineBox.SetActive(false);
			} else {
				// The part before the first ':' is shown as the place name, e.g. "new_york:12"
				// becomes "NEW YORK", while the whole string is kept as the room id.
				string[] locationParts = friendItem.location.Split(':');
				currentLocation = friendItem.location;
				spriteJoin.GetComponent<UISprite>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
				spriteJoin.GetComponent<BoxCollider2D>().enabled = true;
				labelUserLocation.text = locationParts[0].ToUpper().Replace("_", " ");
				objOnlineBox.SetActive(true);
			}
			
			if(!friendItem.canSendChips){
				spriteSend.GetComponent<UISprite>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f, 77 / 255f);
				spriteSend.GetComponent<BoxCollider2D>().enabled = false;
			} else {
				spriteSend.GetComponent<UISprite>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
				spriteSend.GetComponent<BoxCollider2D>().enabled = true;
			}
		}


	}

	
	public void OnClickJoin(){
		if(currentLocation != null){
			JsonObject parameter = new JsonObject();
			parameter.Add("roomId", currentLocation);
			
			WbcManager.socket.Request(Config.ROUTE_RCV_JOINROOM, parameter, delegate(string obj) {
				Debug.Log("ROUTE_RCV_JOINROOM " + obj);
				object result = false;
				object error = string.Empty;
				
				JsonObject rcv = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
				// A reply without "result" only logs. On a false result, a missing or null
				// "errorCode" becomes an empty string and matches no case; "601" and "603" show a
				// message whose close handler clears the socket's events and loads the lobby
				// scene, and "100" only shows a message.
				if (rcv.TryGetValue("result", out result)) {
					
					if ((bool)result) {
						UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Scene2_GameTable");
					} else {
						if (rcv.TryGetValue ("errorCode", out error)) {}
						if(error == null){
							error = string.Empty;
						}
						switch(error.ToString ()) {
							case "601":
								WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_4"), delegate() {
									WbcManager.socket.ClearEvent ();
									UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Scene1_Lobby");
								});
								break;
							case "602":
								break;
							case "603":
								WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_5"), delegate() {
									WbcManager.socket.ClearEvent ();
									UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Scene1_Lobby");
								});
								break;
							case "604":
								break;
							case "100":
								WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_9"), null);
								break;
						}
					}

				} else {
					Debug.Log("Fail PlayNow : Not result value");
				}
			});
		}
	}
	
	public void OnClickSend(){
		JsonObject parameter = new JsonObject();
		parameter.Add ("friendId", userId);
		
		WbcManager.socket.Request(Config.ROUTE_RCV_CHIPS, parameter, delegate(string obj) {
			// Runs when the server replies: the button is dimmed and its collider turned off so
			// this row cannot send again, then the parent popup is passed the friend's id.
			spriteSend.GetComponent<UISprite>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f, 77 / 255f);
			spriteSend.GetComponent<BoxCollider2D>().enabled = false;
			PopupFriends.SuccessSendChip(userId);
		});
	}

	public void OnClickLeaderboardItem(){
		// Whichever paging group is active decides the action; with neither active, the friend's
		// profile opens.
		if(groupLoadMore.activeSelf){
			WbcManager.PopupFriends.LoadMore();
		}else if(groupLoadPrev.activeSelf){
			WbcManager.PopupFriends.LoadPrev();
		}else{
			WbcManager.PopupPlayerInfo.OpenPopup(userId);
		}
	}
}

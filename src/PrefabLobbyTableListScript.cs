/*
 * Fills one entry of a table list with a room's city, chip limits, uncover mode and seat count,
 * and joins that room. OnClickPlay opens the city landing popup with this entry as its third
 * argument; StartPlay sends the join request and loads the game table scene on success, and on
 * some errors Refresh asks the choose-table popup to reload rooms for the entry's city index.
 */
using UnityEngine;
using System;
using SimpleJson;

public class PrefabLobbyTableListScript : MonoBehaviour {

	public UISprite spriteBg;
	public UILabel labelCity;
	public UILabel labelMinChips;
	public UILabel labelMaxChips;
	public UILabel labelSqueeze;
	public UILabel labelUserCnt;
	public UIProgressBar progressUserCnt;
	public GameObject objBtnJoin;

	public string roomId;
	public string city;
	/// <summary>
	/// Index of the room's city in Config.GROUP_LIST, kept as a string; Refresh passes it on, and
	/// it keeps its old value when the city matches no entry.
	/// </summary>
	public string cityNo = "0";

	private LobbyManager LobbyManager;
	private PopupChooseTable PopupChooseTable;
	private PopupCityLanding PopupCityLanding;
	
	void Start() {
	}
	
	void Update() {
	}
	
	public void InitTable() {
		roomId = string.Empty;
		labelCity.text = string.Empty;
		labelMinChips.text = string.Empty;
		labelMaxChips.text = string.Empty;
		labelSqueeze.text = string.Empty;
		labelUserCnt.text = "0/7";
	}
	
	public void SetTable(JsonClass.RoomInfo roomInfo, LobbyManager lobbyManager, PopupChooseTable popupChooseTable, PopupCityLanding popupCityLanding) {
		this.LobbyManager = lobbyManager;
		this.PopupChooseTable = popupChooseTable;
		this.PopupCityLanding = popupCityLanding;

		InitTable();
		
		roomId = roomInfo.roomId;
		city = roomInfo.city;
		
		labelMinChips.text = Utils.ConvertChipsStringToString(roomInfo.min, 3);
		labelMaxChips.text = Utils.ConvertChipsStringToString(roomInfo.max, 3);
		
		// uncoverMode 0 shows the squeeze text; any other value shows the auto text.
		if(roomInfo.uncoverMode.Equals(0)){
			labelSqueeze.text = Localization.Get("Text_Uncover_Squeeze");
		}else{
			labelSqueeze.text = Localization.Get("Text_Uncover_Auto");
		}

		labelCity.text = roomInfo.city.ToUpper().Replace ("_", " ");

		// Checks stop at the first match among entries 0 to 5, which sets both the background
		// colour and cityNo; with no match both stay as they were.
		if (roomInfo.city.Equals (Config.GROUP_LIST [0].city)) {
			spriteBg.color = new Color (7 / 255f, 147 / 255f, 16 / 255f);
			cityNo = "0";
		}else if (roomInfo.city.Equals (Config.GROUP_LIST [1].city)) {
			spriteBg.color = new Color (121 / 255f, 12 / 255f, 19 / 255f);
			cityNo = "1";
		} else if (roomInfo.city.Equals (Config.GROUP_LIST [2].city)) {
			spriteBg.color = new Color (0 / 255f, 94 / 255f, 188 / 255f);
			cityNo = "2";
		} else if (roomInfo.city.Equals (Config.GROUP_LIST [3].city)) {
			spriteBg.color = new Color (123 / 255f, 132 / 255f, 142 / 255f);
			cityNo = "3";
		} else if (roomInfo.city.Equals (Config.GROUP_LIST [4].city)) {
			spriteBg.color = new Color (77 / 255f, 18 / 255f, 86 / 255f);
			cityNo = "4";
		} else if (roomInfo.city.Equals (Config.GROUP_LIST [5].city)) {
			spriteBg.color = new Color (62 / 255f, 62 / 255f, 62 / 255f);
			cityNo = "5";
		}

		// A seat counts as taken only when it holds a user id; the bar and label assume seven
		// seats, e.g. 3 users give 3/7 ≈ 0.43 and "3/7".
		int joinCnt = 0;
		for (int i = 0; i < roomInfo.userList.Length; i++) {
			if(roomInfo.userList[i].userId != null){
				joinCnt++;
			}
		}

		progressUserCnt.value = joinCnt / 7f;
		labelUserCnt.text = joinCnt + "/7";
	}
	
	public void OnClickPlay(){
		this.PopupCityLanding.OpenPopup (city, null, gameObject.GetComponent<PrefabLobbyTableListScript> ());
	}

	public void StartPlay(){
		Utils.Vibrate();
		this.LobbyManager.WbcManager.OpenLoading();
		
		JsonObject parameter = new JsonObject();
		parameter.Add ("roomId", roomId);
		
		WbcManager.socket.Request(Config.ROUTE_RCV_JOINROOM, parameter, delegate(string obj) {
			Debug.Log("ROUTE_RCV_JOINROOM " + obj);
			object result = false;
			object error = string.Empty;
			
			JsonObject rcv = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
			if (rcv.TryGetValue("result", out result)) {
				
				if ((bool)result) {
					UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Scene2_GameTable");
				} else {
					// Loading is closed on every failed reply, whereas success leaves it open
					// while the scene loads.
					this.LobbyManager.WbcManager.CloseLoading();
					if (rcv.TryGetValue ("errorCode", out error)) {}
					if(error == null){
						error = string.Empty;
					}
					// A missing or null error code becomes an empty string and matches no case;
					// "601" and "603" show a message whose close handler calls Refresh, and "100"
					// only shows a message.
					switch(error.ToString ()) {
						case "601":
							this.LobbyManager.WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_4"), delegate() {
								Refresh();
							});
							break;
						case "602":
							break;
						case "603":
							this.LobbyManager.WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_5"), delegate() {
								Refresh();
							});
							break;
						case "604":
							break;
						case "100":
							this.LobbyManager.WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_9"), null);
							break;
					}
				}

			} else {
				this.LobbyManager.WbcManager.CloseLoading();
				Debug.Log("Fail PlayNow : Not result value");
			}
		});
	}
	
	public void Refresh(){
		this.PopupChooseTable.GetRoomInfo(cityNo);
	}
}

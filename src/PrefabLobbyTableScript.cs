/*
 * Drives one table in the lobby view: SetTable clears the table, then shows the room's stake,
 * uncover mode, city ring and city-specific table sprite, and seats each listed user. StartPlay
 * sends a join request and loads the game table scene on success; on some errors it asks the lobby
 * manager for room info again. The click handlers forward to the scoreboard, city landing and city
 * leaderboard popups and to the table manager's drag-end handler.
 */
using UnityEngine;
using SimpleJson;

public class PrefabLobbyTableScript : MonoBehaviour {
	
	public UISprite spriteTableL;
	public UISprite spriteTableR;

	public UILabel labelMinChips;
	public UILabel labelSqueeze;

	public string roomId;
	public string city;
	/// <summary>
	/// Seat views matched by index to the room's user list, so this array needs at least as many
	/// entries as that list.
	/// </summary>
	public PrefabLobbyUserScript[] lobbyUserList;

	public LobbyManager LobbyManager;
	public LobbyTableManager LobbyTableManager;
	public PopupScoreboard PopupScoreboard;
	public PopupCityLanding PopupCityLanding;

	public UISprite spriteRing;
	public UISprite spriteRingEffect;
	public UILabel labelCity;

	void Start() {
	}

	void Update() {
	}

	/// <summary>
	/// Reads LobbyTableManager to reset each seat, so that field must be set first, as SetTable
	/// does.
	/// </summary>
	public void InitTable() {
		roomId = string.Empty;
		labelMinChips.text = string.Empty;
		labelSqueeze.text = string.Empty;
		
		for (int i = 0; i < lobbyUserList.Length; i++) {
			lobbyUserList[i].InitUserInfo (LobbyTableManager.PopupPlayerInfo);
		}
	}

	public void SetTable(JsonClass.RoomInfo roomInfo, LobbyManager lobbyManager, LobbyTableManager lobbyTableManager, PopupScoreboard popupScoreboard, PopupCityLanding popupCityLanding) {
		this.LobbyManager = lobbyManager;
		this.LobbyTableManager = lobbyTableManager;
		this.PopupScoreboard = popupScoreboard;
		this.PopupCityLanding = popupCityLanding;

		InitTable();

		roomId = roomInfo.roomId;
		this.city = roomInfo.city;

		// The stake string is shown as received, without chip formatting.
		labelMinChips.text = roomInfo.stake;
		
		// uncoverMode 0 shows the squeeze text in cyan; any other value shows the auto text in
		// white.
		if(roomInfo.uncoverMode.Equals(0)){
			labelSqueeze.text = Localization.Get("Text_Uncover_Squeeze");
			labelSqueeze.color = new Color(0 / 255f, 253 / 255f, 254 / 255f);
		}else{
			labelSqueeze.text = Localization.Get("Text_Uncover_Auto");
			labelSqueeze.color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
		}

		labelCity.text = roomInfo.city.ToUpper().Replace ("_", " ");
		Utils.SetRingAnimation(spriteRing, spriteRingEffect, roomInfo.city);

		// The first matching GROUP_LIST entry among 0 to 5 picks the sprite "lobby_table" plus its
		// index for both halves; with no match the sprites stay unchanged.
		if (roomInfo.city.Equals (Config.GROUP_LIST [0].city)) {
			spriteTableL.spriteName = "lobby_table0";
			spriteTableR.spriteName = "lobby_table0";
		} else if (roomInfo.city.Equals (Config.GROUP_LIST [1].city)) {
			spriteTableL.spriteName = "lobby_table1";
			spriteTableR.spriteName = "lobby_table1";
		} else if (roomInfo.city.Equals (Config.GROUP_LIST [2].city)) {
			spriteTableL.spriteName = "lobby_table2";
			spriteTableR.spriteName = "lobby_table2";
		} else if (roomInfo.city.Equals (Config.GROUP_LIST [3].city)) {
			spriteTableL.spriteName = "lobby_table3";
			spriteTableR.spriteName = "lobby_table3";
		} else if (roomInfo.city.Equals (Config.GROUP_LIST [4].city)) {
			spriteTableL.spriteName = "lobby_table4";
			spriteTableR.spriteName = "lobby_table4";
		} else if (roomInfo.city.Equals (Config.GROUP_LIST [5].city)) {
			spriteTableL.spriteName = "lobby_table5";
			spriteTableR.spriteName = "lobby_table5";
		}
		
		// Seats whose user id is null keep the cleared state from InitTable.
		for (int i = 0; i < roomInfo.userList.Length; i++) {
			if(roomInfo.userList[i].userId != null){
				lobbyUserList[i].SetUserInfo(roomInfo.userList[i]);
			}
		}
	}
	
	public void OnClickScoreboard(){
		this.PopupScoreboard.OpenScoreboardInLobby (roomId);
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
					// Loading closes on any failed reply; "601" and "603" show a message whose
					// close handler reloads room info for Config.PREV_PLAYING_TABLE, "100" only
					// shows a message, and a null or missing code matches nothing.
					this.LobbyManager.WbcManager.CloseLoading();
					if (rcv.TryGetValue ("errorCode", out error)) {}
					if(error == null){
						error = string.Empty;
					}
					switch(error.ToString ()) {
						case "601":
							this.LobbyManager.WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_4"), delegate() {
								this.LobbyManager.GetRoomInfo(Config.PREV_PLAYING_TABLE, false);
							});
							break;
						case "602":
							break;
						case "603":
							this.LobbyManager.WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_5"), delegate() {
								this.LobbyManager.GetRoomInfo(Config.PREV_PLAYING_TABLE, false);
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

	public void OnClickPlay(){
		// Passes this table as the second argument, where the list entry passes itself as the
		// third.
		this.PopupCityLanding.OpenPopup (city, gameObject.GetComponent<PrefabLobbyTableScript> (), null);
	}

	/// <summary>
	/// A click and a drag end both hand off to the same table manager handler.
	/// </summary>
	public void OnClickTable(){
		this.LobbyTableManager.EvtDragEnd();
	}

	public void DragEnd(){
		this.LobbyTableManager.EvtDragEnd();
	}
	
	public void OnClickLeaderboard(){
		this.LobbyManager.PopupCityLeaderboard.OpenPopup (city);
	}
}

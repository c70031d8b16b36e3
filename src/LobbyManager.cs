using UnityEngine;
using System;
using EasyJSON;
using SimpleJson;

/// <summary>
/// Lobby scene: the table carousel of one stake group, the player's chips/level/VIP labels and the
/// popups that open by themselves when the lobby is entered.
/// </summary>
public class LobbyManager : MonoBehaviour {

	public WbcManager WbcManager;
	public LobbyTableManager LobbyTableManager;
	public PrefabLobbyTableScript prefabLobbyTable;

	public PopupCityLeaderboard PopupCityLeaderboard;
	public PopupScoreboard PopupScoreboard;
	public PopupCityLanding PopupCityLanding;
	public PopupNotice PopupNotice;
	public PopupEvent PopupEvent;
	public PopupDailyBonus PopupDailyBonus;
	public PopupSpin PopupSpin;
	public PopupTournaments PopupTournaments;
	// Opened by the lobby's buttons.
	public PopupChooseTable PopupChooseTable;
	public PopupMessages PopupMessages;
	public PopupLeaderboard PopupLeaderboard;
	public PopupDailyMission PopupDailyMission;
	public PopupFriends PopupFriends;

	public UILabel labelUserName;
	public UILabel labelChips;
	public UILabel labelLevel;
	public UILabel labelVipLevel;

	void Start() {
		GameObject.Find("SoundsManager").GetComponent<SoundsManager>().CheckBgm();

		if (WbcManager.googleIAP != null) {
			WbcManager.googleIAP.purchaseListener = WbcManager.onSuccessGoogleIAP;
		}
		if (Config.IAP_INFO_LIST != null)
			WbcManager.PopupChipStore.SetChipStore(Config.IAP_INFO_LIST);

		if (Config.GROUP_LIST == null) {
			WbcManager.socket.Request(Config.ROUTE_GET_GROUPLIST, null, (obj) => {
				Debug.Log("ROUTE_GET_GROUPLIST " + obj);
				Config.GROUP_LIST = Serializer.Deserialize<JsonClass.GroupInfo[]>(obj);
				GetRoomInfo(Config.PREV_PLAYING_TABLE, false);
			});
		} else {
			GetRoomInfo(Config.PREV_PLAYING_TABLE, false);
		}

		// The notice, event and daily bonus open only on the first visit after login, not when
		// coming back from a table.
		bool isFirstVisit = Config.PREV_PLAYING_TABLE.Equals("-1");
		RefreshLobbyInfo(false, delegate() {
			if (isFirstVisit) {
				OpenStartPopups();
			}
		});

		GetTournaments();
	}

	void Update() {
	}

	/// <summary>
	/// groupIdx is a Config.GROUP_LIST index as a string; "-1" (no previous table) shows group 0.
	/// </summary>
	public void GetRoomInfo(string groupIdx, bool unused) {
		int no = groupIdx.Equals("-1") ? 0 : Convert.ToInt32(groupIdx);
		JsonObject json = new JsonObject();
		json.Add("stake", Config.GROUP_LIST[no].stake);
		WbcManager.socket.Request(Config.ROUTE_RCV_ROOMLIST, json, (obj) => {
			Debug.Log("ROUTE_RCV_ROOMLIST " + obj);
			JsonClass.RoomInfo[] roomList = Serializer.Deserialize<JsonClass.RoomInfo[]>(obj);

			UIGrid grid = LobbyTableManager.gridTable;
			Utils.ClearGridList(grid.gameObject);
			if (roomList != null) {
				for (int i = 0; i < roomList.Length; i++) {
					GameObject item = NGUITools.AddChild(grid.gameObject, prefabLobbyTable.gameObject);
					item.GetComponent<PrefabLobbyTableScript>().SetTable(roomList[i], this, LobbyTableManager, PopupScoreboard, PopupCityLanding);
				}
				grid.Reposition();
			}
		});
	}

	/// <summary>
	/// The tournaments with this player's round-2 entries.
	/// </summary>
	public void GetTournaments() {
		WbcManager.socket.Request(Config.ROUTE_GET_TOURNAMENTS, null, (obj) => {
			Debug.Log("ROUTE_GET_TOURNAMENTS " + obj);
			PopupTournaments.InputTournamentInfo(Serializer.Deserialize<JsonClass.TournamentInfo[]>(obj));
		});
	}

	/// <summary>
	/// Reads the player again into Config.USER (the reply carries no access token, so the current
	/// one is kept), updates the lobby labels, then runs action.
	/// </summary>
	public void RefreshLobbyInfo(bool afterChange, Action action) {
		JsonObject json = new JsonObject();
		json.Add("userId", Config.USER.userId);
		WbcManager.socket.Request(Config.ROUTE_GET_USERINFO, json, (obj) => {
			Debug.Log("ROUTE_GET_USERINFO " + obj);
			string accessToken = Config.USER.accessToken;
			Config.USER = Serializer.Deserialize<JsonClass.UserInfo>(obj);
			Config.USER.accessToken = accessToken;

			labelUserName.text = Config.USER.nickName;
			labelChips.text = "$" + Utils.ConvertChipsStringToString(Config.USER.chips, 14);
			labelLevel.text = Config.USER.level + string.Empty;
			labelVipLevel.text = Config.USER.vipLevel;
			// A spin restarts the wheel's countdown.
			PopupSpin.SetSpinTimer(Config.USER.spinRemainedTime);

			if (action != null) {
				action();
			}
		});
	}

	/// <summary>
	/// Notice, event and daily bonus, in that order; dates are year/month/day without padding, as
	/// PopupNotice and PopupEvent store them.
	/// </summary>
	private void OpenStartPopups() {
		string today = DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day;
		Action openOthers = delegate() {
			if (!Config.SETTING.EVENT1_TIME.Equals(today)) {
				PopupEvent.OpenPopup();
			}
			if (Config.USER.isDailyBonus) {
				PopupDailyBonus.OpenPopup();
			}
		};

		if (!Config.SETTING.NOTICE_TIME.Equals(today)) {
			WbcManager.socket.Request(Config.ROUTE_GET_NOTICE, null, (obj) => {
				Debug.Log("ROUTE_GET_NOTICE " + obj);
				PopupNotice.OpenPopup(Serializer.Deserialize<JsonClass.CommonInfo>(obj));
				openOthers();
			});
		} else {
			openOthers();
		}
	}
}

/*
 * Lists tables for six stake groups, each with its own tab and grid. Opening fills the group
 * labels from Config.GROUP_LIST and selects the first tab; a tab click highlights it, requests
 * that group's room list from the server and rebuilds the matching grid from the reply.
 */
using UnityEngine;
using System;
using EasyJSON;
using SimpleJson;

public class PopupChooseTable : MonoBehaviour {

	public delegate void MyEventListener();
	public PopupChooseTable.MyEventListener eventListener;

	private CommonPopupScript comm;
	public CommonTabScript tab100;
	public CommonTabScript tab1K;
	public CommonTabScript tab10K;
	public CommonTabScript tab100K;
	public CommonTabScript tab1M;
	public CommonTabScript tab10M;

	public UIGrid gridTable100;
	public UIGrid gridTable1K;
	public UIGrid gridTable10K;
	public UIGrid gridTable100K;
	public UIGrid gridTable1M;
	public UIGrid gridTable10M;

	public PrefabLobbyTableListScript prefabTableItem;

	public UILabel[] labelGroupList;
	public JsonClass.LeaderboardInfo leaderboardInfo;
	public LobbyManager LobbyManager;
	public PopupCityLanding PopupCityLanding;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {	

	}

	public void SetGroup() {
		// labelGroupList must have at least as many labels as Config.GROUP_LIST has groups.
		for(int i=0; i<Config.GROUP_LIST.Length; i++) {
			labelGroupList[i].text = Config.GROUP_LIST[i].stake;	
		}
		OnClickTab(tab100.gameObject);
	}

	public void GetRoomInfo(string idx) {
		// idx is a digit string from a tab name; Convert.ToInt32 throws FormatException on
		// anything else.
		int no = Convert.ToInt32(idx);
		JsonObject json = new JsonObject();
		json.Add("stake",Config.GROUP_LIST[no].stake);
		WbcManager.socket.Request(Config.ROUTE_RCV_ROOMLIST,json,(string obj)=>{
			Debug.Log("ROUTE_RCV_ROOMLIST "+obj);
			JsonClass.RoomInfo[] roomList = EasyJSON.Serializer.Deserialize<JsonClass.RoomInfo[]>(obj);	

			SetTable(no,roomList);
		});			

	}

	public void SetTable(int idx,JsonClass.RoomInfo[] roomList) {
		// Only indexes 0 to 5 pick a grid; any other leaves grid null and the next line throws.
		UIGrid grid=null;
		switch(idx) {
		case 0:
			grid = gridTable100;
			break;
		case 1:
			grid = gridTable1K;
			break;
		case 2:
			grid = gridTable10K;
			break;
		case 3:
			grid = gridTable100K;
			break;
		case 4:
			grid = gridTable1M;
			break;
		case 5:
			grid = gridTable10M;
			break;
		}

		Utils.ClearGridList(grid.gameObject);

		// A null room list leaves the grid cleared and empty.
		if(roomList!=null) {

			for(int i=0; i<roomList.Length; i++) {
				GameObject item = NGUITools.AddChild(grid.gameObject,prefabTableItem.gameObject);
				item.GetComponent<PrefabLobbyTableListScript>().SetTable(roomList[i],LobbyManager,gameObject.GetComponent<PopupChooseTable>(),PopupCityLanding);
			}
			grid.Reposition();
		}
	}

	public void OnClickTab(GameObject tab) {
		// A tab object named "Tab3" gives "3"; names must be Tab0 to Tab5 to match the switch and
		// the group list.
		string no = tab.name.Replace("Tab",string.Empty);


		// Every tab is switched off first so only the clicked tab stays on.
		tab100.OffTab();
		tab1K.OffTab();
		tab10K.OffTab();
		tab100K.OffTab();
		tab1M.OffTab();
		tab10M.OffTab();
		switch(no) {
		case "0":
			tab100.OnTab();
			break;
		case "1":
			tab1K.OnTab();
			break;
		case "2":
			tab10K.OnTab();
			break;
		case "3":
			tab100K.OnTab();
			break;
		case "4":
			tab1M.OnTab();
			break;
		case "5":
			tab10M.OnTab();
			break;
		}
		GetRoomInfo(no);
	}

// --------------------------------------------------------

	public void OpenPopup() {
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();

		SetGroup();
	}

	public void ClosePopup() {
		comm.ClosePopup();
	}
}

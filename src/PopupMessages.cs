/*
 * Shows the inbox popup with two tabs, chip gifts and friend requests, both filled from one server
 * message list. Opening the popup selects the gift tab. Each tab click sends ROUTE_GET_MESSAGE
 * over the shared socket, stores the reply in messageList, and then, depending on the caller tag,
 * SetGift or SetFriendReq rebuilds the matching grid. Messages with category 0 go to the
 * friend-request grid and all others go to the gift grid. The collect-all and accept-all buttons
 * each send one bulk request, then fetch the list again and refresh the lobby. OpenPopup must run
 * first because it assigns the comm field that the loading calls use.
 */
using UnityEngine;
using AvoEx;
using System;
using Facebook.Unity;
using SimpleJson;

public class PopupMessages : MonoBehaviour 
{
	public delegate void MyEventListener();
	public MyEventListener eventListener;

	// CommonPopup
	private CommonPopupScript comm;
	
	// 기본 변수.
	public CommonTabScript tabCollect;
	public CommonTabScript tabFriendReq;
	public UIGrid gridCollect;
	public UIGrid gridFriendReq;
	public SpringPanel springPanelGift;
	public SpringPanel springPanelFriendReq;
	public GameObject objNoMessage;
	public GameObject objNoFriendReq;
	public GameObject objYouGet;
	public GameObject objCollectAllBtn;
	public GameObject objAcceptAllBtn;
	public UISprite spriteVipLevel;

	public PrefabGiftScript prefabGiftItem;
	public PrefabFriendReqScript prefabFriendReqItem;
	
	/// <summary>
	/// Holds the last list fetched by GetMessage, and both builders read it. It is null when the
	/// server replies with an empty object.
	/// </summary>
	private JsonClass.MessageItem[] messageList;

	public LobbyManager LobbyManager;
	public PopupPlayerInfo PopupPlayerInfo;

	void Start () {}
	void Update () {}

	/// <summary>
	/// Each builder sets its flag when it adds at least one row of its kind. GetMessage clears both
	/// flags before every fetch so an earlier result cannot keep the collect or accept button
	/// showing.
	/// </summary>
	private bool existGift = false;
	private bool existReq = false;
	
	// GetMessage.
	public void GetMessage(string whoCalled)
	{
		existGift = false;
		existReq = false;
		comm.WbcManager.OpenLoading();
		WbcManager.socket.Request(Config.ROUTE_GET_MESSAGE, null, (obj) =>
		                          {
			// Success
			comm.WbcManager.CloseLoading();
			Debug.Log("ROUTE_GET_MESSAGE " + obj);
			// An empty JSON object means there are no messages, so the list is set to null instead
			// of being deserialized. The builders then skip their loop and show the empty state.
			if(!obj.Equals("{}"))
				messageList = EasyJSON.Serializer.Deserialize<JsonClass.MessageItem[]>(obj);
			else
				messageList = null;
			
			// The tag picks which tab to rebuild. Any other string stores the list without
			// touching either grid.
			if(whoCalled.Equals("chipCollect"))
				SetGift();
			else if(whoCalled.Equals("friendReq"))
				SetFriendReq();

		});
	}

	// 칩수집 메시지 생성
	public void SetGift()
	{
		// Old rows are removed first so that repeated fetches don't stack duplicate prefabs in the
		// grid.
		Utils.ClearGridList(gridCollect.gameObject);
		
		if(messageList != null)
		{
			for(int i=0; i< messageList.Length; i++)
			{
				// Every non-zero category counts as a gift; category 0 rows are left for
				// SetFriendReq.
				if(!messageList[i].category.Equals(0))
				{
					existGift = true;
					GameObject item = NGUITools.AddChild(gridCollect.gameObject, prefabGiftItem.gameObject); // 프리팹 생성시 그리드에 추가.
					item.GetComponent<PrefabGiftScript>().mailId = messageList[i].mailId;
					item.GetComponent<PrefabGiftScript>().SetGiftItem(LobbyManager, GetComponent<PopupMessages>(), PopupPlayerInfo, messageList[i]);
				}
			}
			// Reposition lays out the newly added children, and it runs only when a list exists.
			gridCollect.Reposition();
		}

		if(existGift)
		{
			// The badge sprite name is built from the user's VIP level in lower case, so a
			// vipLevel of "Gold" gives "vip_gold".
			spriteVipLevel.spriteName = "vip_" + Config.USER.vipLevel.ToLower();
			spriteVipLevel.gameObject.SetActive(true);
			objYouGet.SetActive(true);
			objNoMessage.SetActive(false);
			objCollectAllBtn.SetActive(true);
		}
		else
		{
			spriteVipLevel.gameObject.SetActive(false);
			objYouGet.SetActive(false);
			objNoMessage.SetActive(true);
			objCollectAllBtn.SetActive(false);
		}

		// Enabling the SpringPanel with a fixed target scrolls the list back to its start position
		// after every rebuild.
		springPanelGift.target = new Vector3(-16f, 26f, 0);
		springPanelGift.enabled = true;
	}

	// 친구요청수락 메시지 생성
	public void SetFriendReq()
	{
		Utils.ClearGridList(gridFriendReq.gameObject);
		
		if(messageList != null)
		{
			for(int i=0; i< messageList.Length; i++)
			{
				// Only category 0 messages become friend-request rows, and each row receives the
				// sender's userInfo rather than the whole message.
				if(messageList[i].category.Equals(0))
				{
					existReq = true;
					GameObject item = NGUITools.AddChild(gridFriendReq.gameObject, prefabFriendReqItem.gameObject); // 프리팹 생성시 그리드에 추가.
					item.GetComponent<PrefabFriendReqScript>().mailId = messageList[i].mailId;
					item.GetComponent<PrefabFriendReqScript>().SetFriendReqItem(LobbyManager, GetComponent<PopupMessages>(), PopupPlayerInfo, messageList[i].userInfo);
				}
			}
			gridFriendReq.Reposition();
		}

		if(existReq)
		{
			objNoFriendReq.SetActive(false);
			objAcceptAllBtn.SetActive(true);
		}
		else
		{
			objNoFriendReq.SetActive(true);
			objAcceptAllBtn.SetActive(false);
		}

		springPanelFriendReq.target = new Vector3(-16f, 40f, 0);
		springPanelFriendReq.enabled = true;
	}

	// Open PopUp
	public void OpenPopup()
	{
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();
		// Opening always lands on the gift tab, which triggers the first fetch.
		OnClickTabCollect();
	}

	// Close PopUp
	public void ClosePopup()
	{
		comm.ClosePopup();
	}

	// Tab On/Off.
	public void OnClickTabCollect()
	{
		tabCollect.OnTab();
		tabFriendReq.OffTab();
		GetMessage("chipCollect");
	}
	// Tab On/Off.
	public void OnClickTabFriendReq()
	{
		tabCollect.OffTab();
		tabFriendReq.OnTab();
		GetMessage("friendReq");
	}

	// Collect All.
	public void OnClickCollectAll()
	{
		JsonObject parameter = new JsonObject();
		// Collect-all and accept-all share one route, and this type value tells the server which
		// kind of message to claim.
		parameter.Add("type", "chips");
		WbcManager.socket.Request(Config.ROUTE_RCV_ALLMESSAGE, parameter, (obj) =>
		                          {
			Debug.Log("Collect All");
			// Refetching rebuilds the gift grid from the server's new list, and the lobby refresh
			// updates the shown totals. Both replies arrive later, after the lines below have run.
			GetMessage("chipCollect");
			LobbyManager.RefreshLobbyInfo(true, null);
			existGift = false;

			if(existGift)
			{
				spriteVipLevel.spriteName = "vip_" + Config.USER.vipLevel.ToLower();
				spriteVipLevel.gameObject.SetActive(true);
				objYouGet.SetActive(true);
				objNoMessage.SetActive(false);
				objCollectAllBtn.SetActive(true);
			}
			else
			{
				spriteVipLevel.gameObject.SetActive(false);
				objYouGet.SetActive(false);
				objNoMessage.SetActive(true);
				objCollectAllBtn.SetActive(false);
			}
		});
	}

	// Accept All.
	public void OnClickAcceptAll()
	{
		JsonObject parameter = new JsonObject();
		// The type reqFriend asks the server to accept every pending request in one call.
		parameter.Add("type", "reqFriend");
		WbcManager.socket.Request(Config.ROUTE_RCV_ALLMESSAGE, parameter, (obj) =>
		                          {
			Debug.Log("Accept All");
			GetMessage("friendReq");
			LobbyManager.RefreshLobbyInfo(true, null);
			existReq = false;
			
			if(existReq)
			{
				objNoFriendReq.SetActive(false);
				objAcceptAllBtn.SetActive(true);
			}
			else
			{
				objNoFriendReq.SetActive(true);
				objAcceptAllBtn.SetActive(false);
			}
		});
	}
}

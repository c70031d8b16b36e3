/*
 * Shows one incoming friend request and sends the accept or ignore answer to the server.
 * SetFriendReqItem stores the lobby, the messages popup and the player-info popup, then shows the
 * sender's picture, name and level badge. Both buttons send the mailId with an rcv flag. On a true
 * result the row removes itself, the request grid closes the gap, the lobby is refreshed and an
 * analytics event is recorded.
 */
using UnityEngine;

public class PrefabFriendReqScript : MonoBehaviour {

    public UITexture textureUserImage;

    public UISprite spriteEdge;
    public GameObject objEdgeStar1;
    public GameObject objEdgeStar2;
    public GameObject objEdgeStar3;

    public UILabel labelUserName;

    /// <summary>
    /// Sent with both answers to identify the request; SetFriendReqItem does not assign it.
    /// </summary>
    public string mailId;
    public string userId;
    public string fbId;

    LobbyManager LobbyManager;
    PopupMessages PopupMessages;
    PopupPlayerInfo PopupPlayerInfo;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Must run before any click handler, because those handlers use the stored LobbyManager,
    /// PopupMessages and PopupPlayerInfo.
    /// </summary>
    public void SetFriendReqItem(LobbyManager parents, PopupMessages parentsPopup, PopupPlayerInfo childPopup, JsonClass.MessageUserInfo userInfo)
    {
        LobbyManager = parents;
        PopupMessages = parentsPopup;
        PopupPlayerInfo = childPopup;

        userId = userInfo.userId;
        fbId = userInfo.fbId;
        // The profile picture is loaded asynchronously by a coroutine, and only when a Facebook id
        // is present.
        if (fbId != null)
        {
            StartCoroutine(Utils.SetFacebookImage(userInfo.fbId, textureUserImage));
        }

        labelUserName.text = userInfo.nickName;

        Utils.SetLevelSystem(userInfo.level, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);
    }

    /// <summary>
    /// rcv false tells the server the request is declined.
    /// </summary>
    public void OnClickIgnore()
    {
        SimpleJson.JsonObject sendInfo = new SimpleJson.JsonObject();
        sendInfo.Add("mailId", mailId);
        sendInfo.Add("rcv", false);

        WbcManager.socket.Request(Config.ROUTE_RCV_MESSAGE, sendInfo, (obj) =>
        {
            object isSuccess = false;

            SimpleJson.JsonObject data = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

            // A reply without a "result" key counts as failure.
            if (!data.TryGetValue("result", out isSuccess))
            {
                isSuccess = false;
            }
            
            // On failure the row stays in the list and only a log line is written.
            if ((bool)isSuccess)
            {
                Debug.Log("ignore success");
                NGUITools.Destroy(this.gameObject);
                // Closes the gap left by the removed row in the messages popup's request grid.
                PopupMessages.gridFriendReq.Reposition();

                LobbyManager.RefreshLobbyInfo(true, null);
                TapjoyUnity.Tapjoy.TrackEvent("EventCount", "FriendRequest", "Ignore", null, 0);
            }
            else
            {
                Debug.Log("ignore fail");
            }
        });
    }

    /// <summary>
    /// Mirrors OnClickIgnore with rcv true; success removes the row the same way and records an
    /// accept event.
    /// </summary>
    public void OnClickAccept()
    {
        SimpleJson.JsonObject sendInfo = new SimpleJson.JsonObject();
        sendInfo.Add("mailId", mailId);
        sendInfo.Add("rcv", true);

        WbcManager.socket.Request(Config.ROUTE_RCV_MESSAGE, sendInfo, (obj) =>
        {
            object isSuccess = false;

            SimpleJson.JsonObject data = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

            if (!data.TryGetValue("result", out isSuccess))
            {
                isSuccess = false;
            }

            if ((bool)isSuccess)
            {
                Debug.Log("accept success");
                NGUITools.Destroy(this.gameObject);
                PopupMessages.gridFriendReq.Reposition();

                LobbyManager.RefreshLobbyInfo(true, null);
                TapjoyUnity.Tapjoy.TrackEvent("EventCount", "FriendRequest", "Accept", null, 0);
            }
            else
            {
                Debug.Log("accept fail");
            }
        });
    }

    /// <summary>
    /// Opens the sender's profile only when SetFriendReqItem has set a userId.
    /// </summary>
    public void OnClickFriendReqItem()
    {
        if (userId != null)
        {
            PopupPlayerInfo.OpenPopup(userId);
        }
    }
}

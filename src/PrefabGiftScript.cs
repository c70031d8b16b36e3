/*
 * Fills one mailbox message row and lets the player collect its chips. SetGiftItem must run first,
 * since it stores the lobby manager, the messages popup and the player-info popup that the click
 * handlers use, and it picks which panel and labels show from the message category. OnClickCollect
 * sends the mail id to the server and, on success, swaps the collect button for a collected
 * marker, refreshes the lobby and records a tracking event named after the category.
 */
using UnityEngine;
using SimpleJson;
using TapjoyUnity;

public class PrefabGiftScript : MonoBehaviour {

	public UITexture textureUserImage;
	public UISprite spriteEdge;
	public GameObject objEdgeStar1;
	public GameObject objEdgeStar2;
	public GameObject objEdgeStar3;

	public UILabel labelBonusMsg;
	public UILabel labelBonusDaily;
	public UILabel labelBonusLeadersDaily1st;
	public UILabel labelBonusLeadersDaily2nd;
	public UILabel labelBonusLeadersDaily3rd;
	public UILabel labelBonusLeadersWeekly1st;
	public UILabel labelBonusLeadersWeekly2nd;
	public UILabel labelBonusLeadersWeekly3rd;

	public UILabel labelUserName;
	public UILabel labelGiftChips;
	public UILabel labelVipAdvantage;

	public UILabel labelChipResult;

	public string mailId;
	public string userId;
	public string fbId;
	
	public int category;
	/// <summary>
	/// Set only for categories 1 to 5; for any other category it keeps its earlier value, and it is
	/// what OnClickCollect reports to Tapjoy.
	/// </summary>
	public string categoryStr;
	
	public GameObject objBonus;
	public GameObject objUserChips;
	public GameObject objBtnCollcet;
	public GameObject objBtnCollected;


	private LobbyManager LobbyManager;
	private PopupMessages PopupMessages;
	private PopupPlayerInfo PopupPlayerInfo;

	void Start() {
	}
	
	void Update() {
	}

	public void SetGiftItem(LobbyManager parents, PopupMessages parentsPopup, PopupPlayerInfo childPopup, JsonClass.MessageItem messageItem){

		this.LobbyManager = parents;
		this.PopupMessages = parentsPopup;
		this.PopupPlayerInfo = childPopup;

		this.userId = messageItem.userInfo.userId;
		this.fbId = messageItem.userInfo.fbId;
		this.mailId = messageItem.mailId;
		this.category = messageItem.category;

		// Type = friendChip, dailyBonus, dailyLeaders, weeklyLeaders, etc
		switch(category){
		case 1:
			this.objBonus.SetActive(false);
			this.objUserChips.SetActive(true);

			if (this.fbId != null) {
				StartCoroutine (Utils.SetFacebookImage (this.fbId, this.textureUserImage));
			}

			this.labelUserName.text = messageItem.userInfo.nickName;
			Utils.SetLevelSystem (messageItem.userInfo.level, this.spriteEdge, this.objEdgeStar1, this.objEdgeStar2, this.objEdgeStar3);

			this.categoryStr = "FriendChip";
			break;
		case 2:
			this.objUserChips.SetActive(false);
			this.objBonus.SetActive(true);
			this.labelBonusDaily.gameObject.SetActive(true);

			this.categoryStr = "DailyBonus";
			break;
		case 3:
			this.objUserChips.SetActive(false);
			this.objBonus.SetActive(true);

			// msg holds the rank here; only "1", "2" or "3" turn on a label, so any other value
			// turns on no rank label.
			switch(messageItem.userInfo.msg){
			case "1":
				this.labelBonusLeadersDaily1st.gameObject.SetActive(true);
				break;
			case "2":
				this.labelBonusLeadersDaily2nd.gameObject.SetActive(true);
				break;
			case "3":
				this.labelBonusLeadersDaily3rd.gameObject.SetActive(true);
				break;
			}

			this.categoryStr = "DailyLeadersBonus";
			break;
		case 4:
			this.objUserChips.SetActive(false);
			this.objBonus.SetActive(true);

			switch(messageItem.userInfo.msg){
			case "1":
				this.labelBonusLeadersWeekly1st.gameObject.SetActive(true);
				break;
			case "2":
				this.labelBonusLeadersWeekly2nd.gameObject.SetActive(true);
				break;
			case "3":
				this.labelBonusLeadersWeekly3rd.gameObject.SetActive(true);
				break;
			}

			this.categoryStr = "WeeklyLeadersBonus";
			break;
		case 5:
			this.objUserChips.SetActive(false);
			this.objBonus.SetActive(true);
			this.labelBonusMsg.gameObject.SetActive(true);
			this.labelBonusMsg.text = messageItem.userInfo.msg;

			this.categoryStr = "EtcBonus";
			break;
		}


		this.labelGiftChips.text = Utils.ConvertChipsStringToString(messageItem.userInfo.amt, 3);
		
		// A bonus rate of "-1" clears the multiplier text; any other value is shown after "x ",
		// e.g. "2" shows "x 2".
		if(messageItem.userInfo.bonusRate == "-1"){
			labelVipAdvantage.text = string.Empty;
		}else{
			labelVipAdvantage.text = "x " + messageItem.userInfo.bonusRate;
		}
		
		this.labelChipResult.text = Utils.ConvertChipsStringToString(messageItem.userInfo.totalAmt, 3);

	}

	public void OnClickCollect(){

		JsonObject parameter = new JsonObject();
		parameter.Add ("mailId", this.mailId);
		// The mail id is sent with rcv set to true; the reply is read only for its "result" flag.
		parameter.Add ("rcv", true);
		
		WbcManager.socket.Request(Config.ROUTE_RCV_MESSAGE, parameter, delegate(string obj) {
			object result = false;
			JsonObject rcv = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
			// A reply without "result" counts as a failure, so nothing on the row changes.
			if (!rcv.TryGetValue("result", out result)) { result = false; }
			
			if((bool)result){
				Debug.Log("collect success");
				// On success the collect button gives way to the collected marker, the messages
				// popup's collect grid is laid out again, and the lobby info is refreshed before
				// the event is tracked with categoryStr.
				this.objBtnCollcet.SetActive(false);
				this.objBtnCollected.SetActive(true);
				this.PopupMessages.gridCollect.Reposition();
				this.LobbyManager.RefreshLobbyInfo(true, null);
				Tapjoy.TrackEvent("EventCount", "MailBoxChip", categoryStr, null, 0); 
			}else{
				Debug.Log("collect fail");
			}
		});
	}

	public void OnClickGiftItem(){
		// The profile opens only for a sender other than Config.USER; a null userId does nothing.
		if(this.userId != null && !this.userId.Equals(Config.USER.userId)){
			this.PopupPlayerInfo.OpenPopup(this.userId);
		}
	}


}

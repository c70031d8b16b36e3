/*
 * Runs the in-game baccarat-style table screen: on Start it registers a handler for each server
 * push event on WbcManager's socket and sends a room-info notify, and each handler parses the JSON
 * payload and passes it to TableManager, CardManager, the seat objects in UserObjList or
 * WbcManager's popups. Seat 0 of UserObjList holds the local player and the other seats are filled
 * by rotating the server's user list around the local player's index. Static fields carry
 * per-round state (timers, balance, whether it is my uncover turn) that other scripts can read. A
 * ping runs every five seconds to drive the network-strength bars. When the app pauses, the socket
 * events are cleared, and they are registered again in LateUpdate after it resumes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TapjoyUnity;
using UnityEngine.SceneManagement;
using SimpleJson;
using EasyJSON;

/// <summary>
/// Game manager.
/// Main class for game
/// </summary>
public class GameManager : MonoBehaviour {

    public UICamera CameraMain; // camera for NGUI
    public Camera Camera3D; // camera for Card 3D
    public Camera CameraEffect; // camera for Card Effect
    public WbcManager WbcManager;
    public TableManager TableManager;
    public CardManager CardManager;
    public PotChipManager PotChipManager;
    public MiniGameManager MiniGameManager;
    public PrefabUserScript[] UserObjList;

    public static int totalUserCnt = 1;

    /// <summary>
    /// Last user list from EVT_USERLIST, in server seat order; GetUserInGameUserList searches it by
    /// userId and returns null until the first list arrives.
    /// </summary>
    public JsonClass.InGameUser[] inGameUserList = null;
    /// <summary>
    /// Table settings from EVT_ON_TABLEINFO; the betting and uncover times are copied from it into
    /// the static PLAYER_* fields each time it arrives.
    /// </summary>
    public JsonClass.TableInfo tableInfo = null;
    public JsonClass.ShowDownInfo showDownInfo = null;
    public JsonClass.ResultCards[] userCardList = null;
    /// <summary>
    /// Raw JSON strings from EVT_ON_BROADCAST waiting to be shown; RcvLinePopup drains it one
    /// notice at a time, so notices that arrive while one is on screen wait their turn.
    /// </summary>
    public Queue lineNoticeQueue = new Queue();

    public GameObject prefabGiftItemOnTable;
    public GameObject prefabLikeItemOnTable;
    public GameObject objGroupWordAndEmoticon;
    public GameObject objWord1;
    public GameObject objWord2;
    public GameObject objAutoBetCheck;

    public ParticleSystem particleSystem;

    /// <summary>
    /// Signal bars ordered from weakest to strongest: SendPing shows bars 0 to 3 for a fast reply
    /// and hides the higher ones as the round trip grows.
    /// </summary>
    public UISprite[] spriteNetworkStatueList;

    public static bool isMeInGame = false;

    /// <summary>
    /// Send time of the latest ping, read by the reply callback to measure the round trip.
    /// </summary>
    private DateTime pingTime;

    //check for chip store
    public string MIN_CHIPS;
    public string MAX_CHIPS;

    //user balance
    public static string myBalance = "0";

    //keyboard
    public TouchScreenKeyboard keyboard;

    // timer
    public static bool isBettingTime = false;

    // SoundsManager
    SoundsManager SoundsManager;

    // user action time
    public static int PLAYER_BETTING_TIME;
    public static int PLAYER_UNCOVER_TIME_A;
    public static int PLAYER_UNCOVER_TIME_B;

    /// <summary>
    /// True while the local player is the one squeezing a card; SetCamera reads it,
    /// EVT_ON_UNCOVERCARD sets it, and SetEventType2DUI resets it.
    /// </summary>
    public static bool isMeUncoverTime;

    /// <summary>
    /// Runs after Awake, so the ping is already scheduled when the table events are registered
    /// here. The SoundsManager field is set after InitTable, but that is fine because the handlers
    /// that use it only run when later socket events arrive. The chip store is filled only when the
    /// IAP list has already been loaded into Config.
    /// </summary>
    void Start()
    {
        InitTable();

        SoundsManager = GameObject.Find("SoundsManager").GetComponent<SoundsManager>();
        SoundsManager.CheckBgm();

        if (Config.IAP_INFO_LIST != null)
            WbcManager.PopupChipStore.SetChipStore(Config.IAP_INFO_LIST);
    }

    /// <summary>
    /// Hooks the Google purchase callback if that component exists, then calls SendPing right away
    /// and again every 5 seconds for the life of this object.
    /// </summary>
    void Awake()
    {
        if (WbcManager.googleIAP != null)
        {
            WbcManager.googleIAP.purchaseListener = WbcManager.onSuccessGoogleIAP;
        }
        InvokeRepeating("SendPing", 0, 5);
    }

    /// <summary>
    /// Polls the on-screen keyboard opened by OnClickChat. Once the user finishes, a non-blank
    /// message is sent as a chat notify, and the keyboard reference is dropped either way so the
    /// same text is not sent twice.
    /// </summary>
    void Update()
    {
        if (keyboard != null)
        {
            if (keyboard.done == true)
            {
                // Setting chatting
                string inputText = keyboard.text.Trim();
                // The blank check uses the trimmed text, but the message sent is the untrimmed
                // text, cut to its first 30 characters; a 45-character entry sends characters 0 to
                // 29, and a 12-character entry is sent whole.
                if (inputText != string.Empty)
                {
                    string trimText;
                    if (keyboard.text.Length >= 30)
                        trimText = keyboard.text.Substring(0, 30);
                    else trimText = keyboard.text.Substring(0, keyboard.text.Length);

                    //sendtext
                    JsonObject req = new JsonObject();
                    // Chat payload type "C" is the same type that the EVT_ON_CHAT handler shows as
                    // a chat line; type "E" is used for emoticons.
                    req.Add("src", Config.USER.userId);
                    req.Add("type", "C");
                    req.Add("msg", trimText);

                    WbcManager.socket.Notify(Config.ROUTE_RCV_ONCHAT, req);
                    keyboard = null;
                }
                else
                    keyboard = null;
            }
        }
    }

    /// <summary>
    /// Picks up the resume request that OnApplicationPause sets. The flag is cleared before
    /// GetTableInfo(true) so the handlers are registered only once per resume.
    /// </summary>
    void LateUpdate()
    {
        if(callGetTablInfo)
        {
            callGetTablInfo = false;
            Debug.Log("--WBCManager LateUpdate ");
            GetTableInfo(true);
        }
    }

    /// <summary>
    /// Measures the round trip of an empty ping request and sets the signal bars from it.
    /// </summary>
    public void SendPing()
    {
        pingTime = DateTime.Now;
        WbcManager.socket.Request(Config.ROUTE_RCV_PING, null,
            obj => {
                TimeSpan dtime = DateTime.Now - pingTime;
                // Only the seconds and milliseconds parts of the TimeSpan are used, so a 1.25 s
                // round trip gives 1000 + 250 = 1250 ms and falls in the slowest band.
                double ms = dtime.Seconds * 1000 + dtime.Milliseconds;
                Debug.Log("ROUTE_RCV_PING " + ms);

                // Under 200 ms shows all four bars in white, 200 to 399 ms shows three bars, and
                // 400 ms or more shows two bars tinted red. Only bars 0 and 1 are ever recoloured.
                if (ms < 200)
                {
                    spriteNetworkStatueList[0].gameObject.SetActive(true);
                    spriteNetworkStatueList[1].gameObject.SetActive(true);
                    spriteNetworkStatueList[2].gameObject.SetActive(true);
                    spriteNetworkStatueList[3].gameObject.SetActive(true);
                    spriteNetworkStatueList[0].color = new Color(1f, 1f, 1f);
                    spriteNetworkStatueList[1].color = new Color(1f, 1f, 1f);
                }
                else if (ms < 400)
                {
                    spriteNetworkStatueList[0].gameObject.SetActive(true);
                    spriteNetworkStatueList[1].gameObject.SetActive(true);
                    spriteNetworkStatueList[2].gameObject.SetActive(true);
                    spriteNetworkStatueList[3].gameObject.SetActive(false);

                    spriteNetworkStatueList[0].color = new Color(1f, 1f, 1f);
                    spriteNetworkStatueList[1].color = new Color(1f, 1f, 1f);
                }
                else
                {
                    spriteNetworkStatueList[0].gameObject.SetActive(true);
                    spriteNetworkStatueList[1].gameObject.SetActive(true);
                    spriteNetworkStatueList[2].gameObject.SetActive(false);
                    spriteNetworkStatueList[3].gameObject.SetActive(false);
                    spriteNetworkStatueList[0].color = new Color(1f, 0.31764707f, 0.31764707f);
                    spriteNetworkStatueList[1].color = new Color(1f, 0.31764707f, 0.31764707f);
                }
            });
    }

    /// <summary>
    /// The NGUI camera takes world-space 2D events only while 3D is on and it is my uncover turn,
    /// which lets touches reach the card being squeezed; otherwise it takes plain UI events.
    /// </summary>
    public void SetCamera(bool is3D)
    {
        Debug.Log("##### " + is3D + " " + isMeUncoverTime);
        if (is3D && isMeUncoverTime)
            CameraMain.eventType = UICamera.EventType.World_2D;
        else
            CameraMain.eventType = UICamera.EventType.UI_2D;
    }

    /// <summary>
    /// Turns both the 3D card camera and the effect camera on or off together, and then sets NGUI's
    /// event type to match through SetCamera.
    /// </summary>
    public void SetCameraVisibility(bool tf)
    {
        Camera3D.enabled = tf;
        CameraEffect.enabled = tf;
        SetCamera(tf);
    }

    public void SetEffectCameraVisibility(bool tf)
    {
        CameraEffect.enabled = tf;
    }

    /// <summary>
    /// First entry point from Start; passing false tells GetTableInfo this is not a resume after
    /// the home button.
    /// </summary>
    public void InitTable() { GetTableInfo(false); }

    /// <summary>
    /// Gets the user object by USER_ID.
    /// </summary>
    /// <returns>The user object.</returns>
    /// <param name="userId">User identifier.</param>
    public PrefabUserScript GetUserObject(string userId)
    {
        // Linear search over the seat objects; empty seats (null userId) are skipped, and null is
        // returned when no seat matches. Callers such as the bet, gift and chat handlers use the
        // result without a null check.
        for (int i = 0; i < UserObjList.Length; i++)
        {
            if (UserObjList[i].userId != null && UserObjList[i].userId.Equals(userId))
                return UserObjList[i];
        }
        return null;
    }

    /// <summary>
    /// Same search over the server's user list; returns null both when the list has not arrived yet
    /// and when no entry has this userId.
    /// </summary>
    public JsonClass.InGameUser GetUserInGameUserList(string userId)
    {
        if (inGameUserList != null)
        {
            for (int i = 0; i < inGameUserList.Length; i++)
            {
                if (inGameUserList[i].userId != null && inGameUserList[i].userId.Equals(userId))
                    return inGameUserList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Hides the uncover time bar on every occupied seat by calling SetUncoverTime(false, 0, true).
    /// </summary>
    public void ClearProgress()
    {
        for (int i = 0; i < UserObjList.Length; i++)
        {
            if (UserObjList[i].userId != null)
                UserObjList[i].SetUncoverTime(false, 0, true);
        }
    }

    /// <summary>
    /// Set by OnApplicationPause on resume and consumed by LateUpdate, so the handlers are
    /// registered again from the regular frame loop rather than from the pause callback.
    /// </summary>
    bool callGetTablInfo = false;


    /// <summary>
    /// Ends my uncover turn and switches NGUI back to UI events; also used through Invoke after an
    /// animated clear.
    /// </summary>
    public void SetEventType2DUI()
    {
        isMeUncoverTime = false;
        SetCamera(false);
    }

    
    /// <summary>
    /// Registers every in-game socket handler and sends the room-info request. It is called once
    /// from InitTable and again after each resume; isHomeBtn tells the two cases apart.
    /// </summary>
    public void GetTableInfo(bool isHomeBtn)
    {
        // Removes previously registered events first, so calling this again after a resume starts
        // from a fresh set of handlers instead of adding a second copy of each.
        WbcManager.socket.ClearEvent();

        #region Event

        //GROUP LIST
        WbcManager.socket.Request(Config.ROUTE_GET_GROUPLIST, null,
            obj =>
            {
                Debug.Log("ROUTE_GET_GROUPLIST " + obj);
                Config.GROUP_LIST = Serializer.Deserialize<JsonClass.GroupInfo[]>(obj);
            });

        // Broadcast event
        WbcManager.socket.On(Config.EVT_ON_BROADCAST,
         obj =>
         {
             Debug.Log("EVT_ON_BROADCAST " + obj);
             // The notice is queued first; a popup is started only when none is open, and an open
             // one chains to the next queued notice through RcvLinePopup's Invoke.
             lineNoticeQueue.Enqueue(obj);
             if (!WbcManager.IsOpenedLineNotice())
                 RcvLinePopup();
         });

        // once sit in table, receive table info 
        WbcManager.socket.On(Config.EVT_ON_TABLEINFO,
            obj =>
            {
                Debug.Log("EVT_ON_TABLEINFO " + obj);

                // Every table-info push overwrites tableInfo and the static betting and uncover
                // times before TableManager lays out the table, and then the client sends the
                // joined notify back.
                tableInfo = Serializer.Deserialize<JsonClass.TableInfo>(obj);
            
                if (!obj.Equals("{}") && !isHomeBtn)
                {
                }

                //自分の回数を変更しました。
                PLAYER_BETTING_TIME = tableInfo.bettingTime;
                PLAYER_UNCOVER_TIME_A = tableInfo.uncoverTimeA;
                PLAYER_UNCOVER_TIME_B = tableInfo.uncoverTimeB;

                TableManager.SetTable(tableInfo);
         
                JsonObject req = new JsonObject();
                WbcManager.socket.Notify(Config.ROUTE_RCV_ONJOINED, req);
            });

        // set score board(need to back bet money)
        WbcManager.socket.On(Config.EVT_ON_SCOREBOARD,
            obj =>
            {
                Debug.Log("EVT_ON_SCOREBOARD " + obj);

                // The payload is an array of past round results, which is passed directly to the
                // scoreboard.
                ScoreResult[] results = Serializer.Deserialize<ScoreResult[]>(obj);

                // set Scoreboard
                TableManager.Scoreboard.SetScoreboardData(results);
            });

        //エスカレーションボーナス（７回通算）
        // mission complete
        WbcManager.socket.On(Config.EVT_ON_MISSION,
            obj =>
            {
                Debug.Log("EVT_ON_MISSION " + obj);


                object index = string.Empty;

                // A missing "idx" key leaves index null, so it is reset to an empty string to keep
                // the ToString call below from failing.
                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (!jsonObj.TryGetValue("idx", out index)) { index = string.Empty; }

                GameObject.Find ("SoundsManager").GetComponent<SoundsManager> ().PlayAudioRaiseMax ();

                // popup message(congratu, Turn Switch)
                WbcManager.PopupSidePopup.OpenMissionAlert(index.ToString());
            });

        // OnJoined
        JsonObject p = new JsonObject();
        // The room-info notify is sent once the table-info handler above is registered; the
        // handlers below are attached after it has gone out.
        WbcManager.socket.Notify(Config.ROUTE_GET_ROOMINFO, p);


        //Bet chip on table
        WbcManager.socket.On(Config.EVT_BETTED,
            (obj) => {
                Debug.Log("EVT_BETTED " + obj);
                                // sound effect chip out
               GameObject.Find ("SoundsManager").GetComponent<SoundsManager> ().PlayAudioChip ();

                object userId = string.Empty;
                object where = string.Empty;
                object amt = string.Empty;
                object balance = string.Empty;
                object playerUncoverId = string.Empty;
                object bankerUncoverId = string.Empty;

                // For each TryGetValue below, a missing key sets the out variable to null,
                // replacing its string.Empty default; that is why the uncover ids are null-checked
                // before the lookups.
                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("userId", out userId)) { }
                if (jsonObj.TryGetValue("where", out where)) { }
                if (jsonObj.TryGetValue("amt", out amt)) { }
                if (jsonObj.TryGetValue("balance", out balance)) { }
                if (jsonObj.TryGetValue("playerUncoverId", out playerUncoverId)) { }
                if (jsonObj.TryGetValue("bankerUncoverId", out bankerUncoverId)) { }
                

                // change money on card table
                PrefabUserScript objUser = GetUserObject(userId.ToString());

                PrefabUserScript playerUncoverUser = null;
                PrefabUserScript bankerUncoverUser = null;

                // The marker seats may be null when the ids are absent or belong to no seat;
                // SetMarker receives them as they are.
                if (playerUncoverId != null)
                    playerUncoverUser = GetUserObject(playerUncoverId.ToString());

                if (bankerUncoverId != null)
                    bankerUncoverUser = GetUserObject(bankerUncoverId.ToString());

                // Updates the bettor's seat (amount, bet area, remaining balance) and then
                // animates chips onto the table, using the seat's GameObject name as the source.
                objUser.SetBetting(amt.ToString(), where.ToString(), balance.ToString());
                TableManager.BettingChipsUI(objUser.gameObject.name, where.ToString(), amt.ToString());

                // SET MARKER 
                TableManager.SetMarker(playerUncoverUser, bankerUncoverUser);
            });

        //BET復活（所有者がP or Bのとき）
        // marker anime
        WbcManager.socket.On(Config.EVT_SETMARK,
            (obj) => {
                // Same marker update as in EVT_BETTED, but without a bet, for when only the player
                // or banker uncover owner changes.
                Debug.Log("EVT_SETMARK " + obj);

                object playerUncoverId = string.Empty;
                object bankerUncoverId = string.Empty;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("playerUncoverId", out playerUncoverId)) { }
                if (jsonObj.TryGetValue("bankerUncoverId", out bankerUncoverId)) { }

                // SET MARKER
                PrefabUserScript playerUncoverUser = null;
                PrefabUserScript bankerUncoverUser = null; 
                
                if (playerUncoverId != null)
                    playerUncoverUser = GetUserObject(playerUncoverId.ToString());

                if (bankerUncoverId != null)
                    bankerUncoverUser = GetUserObject(bankerUncoverId.ToString());

                TableManager.SetMarker(playerUncoverUser, bankerUncoverUser); 
            });

        // refresh after cleaning
        WbcManager.socket.On(Config.EVT_ON_CLEAR,
            (obj) => {
                Debug.Log("EVT_ON_CLEAR " + obj);

                // isAni defaults to false and is reset to false when the key is absent, so the
                // bool casts below have a value.
                object isAni = false; 

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (!jsonObj.TryGetValue("isAni", out isAni)) { isAni = false; }
                
                // move cards to table center
                CardManager.CollectCards();

                // The whole table is cleared once, and then each occupied seat is reset and its
                // own table area is cleared by index.
                TableManager.ClearTable();

                // refresh all users info
                for (int i = 0; i < UserObjList.Length; i++)
                {
                    if (UserObjList[i].userId != null)
                    {
                        // isAni is passed through so each seat can choose an animated or immediate
                        // reset; when it is true, the switch back to UI events is also delayed 0.2
                        // s by the Invoke below.
                        UserObjList[i].ClearUserInfo((bool)isAni);
                        TableManager.ClearTable(i);
                    }
                }

                //for posibility of jackpot win when turn switch occurold.
                if ((bool)isAni)
                    Invoke("SetEventType2DUI", 0.2f);
                         
                // re-calculate progress bar when jackpot was won
		        if (TableManager.jackpotWinCnt.Equals (TableManager.jackpotTotalCnt)) {
			        // When the win count reaches the total count (for example 7 of 7), the counter
			        // restarts at 0 and the progress display is reset.
			        TableManager.jackpotWinCnt = 0;
			        TableManager.SetJackpotProgress (false);
		        }

            });

        //バーンカード(1回目１枚表示 2回目２枚目表示 3回目３枚目表示)
        WbcManager.socket.On(Config.EVT_ON_BURNCARD,
            (obj) => {
                Debug.Log("EVT_ON_BURNCARD " + obj);

                object card = string.Empty;
                object remainedCardCnt = string.Empty;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("card", out card)) { }
                if (jsonObj.TryGetValue("remainedCardCnt", out remainedCardCnt)) { }

                // The burn card shows the card code from the payload, and the shoe count is
                // updated with the remaining number.
                CardManager.SetBurningCard(card.ToString());
                TableManager.SetRemainedCardCnt(Convert.ToInt32(remainedCardCnt));
            });

        
        //ベットタイム開始
        WbcManager.socket.On(Config.EVT_STARTBET,
            (obj) => {
                Debug.Log("EVT_STARTBET " + obj);

                object time = string.Empty;
                object remainedCardCnt = string.Empty;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("leftTime", out time)) { }
                if (jsonObj.TryGetValue("remainedCardCnt", out remainedCardCnt)) { }

                // leftTime is the betting countdown in the units that SetBettingTime expects; both
                // values are converted from the JSON numbers to int.
                var betTime = Convert.ToInt32(time);
                var cardCnt = Convert.ToInt32(remainedCardCnt);

                // Starts the betting countdown and enables the deal/rebet and clear buttons for
                // this round.
                TableManager.SetBettingTime(true, betTime);
                TableManager.SetBtn("DEALorREBET", true, true);
                TableManager.SetBtn("CLEAR", true, true);
                TableManager.SetRemainedCardCnt(cardCnt);

                //屬性スコアボド　PY・DE・RE・RD　MMに代入　してMMを51に入れて行くともっとミニスコアボード出現する
                TableManager.Scoreboard.OpenMiniScoreboard();

                //dealerBetment sound
                SoundsManager.PlayDealerBetMent();
                // Counts betting rounds seen since TableManager was created.
                TableManager.playCnt++;

                // Auto-bet acts only when its checkmark is shown and the rebet button is visible:
                // it repeats the last bet and, in Rebet's callback, sends the deal request.
                if(objAutoBetCheck.activeSelf)
                    if(TableManager.objBtnRebet.activeSelf)
                        OnClickRebetAuto(()=>{ 
                            OnClickDeal();   
                        });
            });

        //ディーリングカード
        WbcManager.socket.On(Config.EVT_ON_DEALINGCARDS,
            (obj) => {
                Debug.Log("EVT_ON_DEALINGCARDS " + obj);

                //タイムを無居
                var cards = Serializer.Deserialize<JsonClass.Cards>(obj);

                // Dealing ends the betting phase, so the countdown is stopped before the cards
                // animate.
                TableManager.SetBettingTime(false, 0);
		
		        // rotation all card
                CardManager.DealingCards(cards);
                
                // keep, clear button disabled for all
                TableManager.Scoreboard.CloseMiniScoreboard();
                // Both betting buttons stay visible but are disabled until the next EVT_STARTBET
                // enables them again.
                TableManager.SetBtn("DEALorREBET", true, false);
                TableManager.SetBtn("CLEAR", true, false);

                // of user card
                for(int i = 0; i < UserObjList.Length; i++)
                {
                    if(UserObjList[i].userId != null)
                    {
                        // Only occupied seats are marked as dealt.
                        UserObjList[i].SetDealt();
                    }
                }
                
            });


        //随伴カード
        WbcManager.socket.On(Config.EVT_ON_THIRDCARD,
            (obj) => {
                Debug.Log("EVT_ON_THIRDCARD " + obj);

                // The payload describes the extra card drawn for player or banker, and it is
                // passed to CardManager unchanged.
                var card = Serializer.Deserialize<JsonClass.ThirdCard>(obj);

                // third card rotation
                CardManager.DealingThirdCards(card);
            });

        //カード開発
        WbcManager.socket.On(Config.EVT_ON_UNCOVERCARD,
            (obj) => {
                Debug.Log("EVT_ON_UNCOVERCARD " + obj);

                object userId = string.Empty;
	            object where = string.Empty;
                object leftTime = 0;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("userId", out userId)) { }
                if (jsonObj.TryGetValue("where", out where)) { }
                if (jsonObj.TryGetValue("leftTime", out leftTime)) { }

                // Decides whether the squeezer is the local player; the flag drives both the popup
                // cleanup and the camera mode below.
                bool isMe = Config.USER.userId.Equals(userId.ToString());

                PrefabUserScript obj_user = GetUserObject(userId.ToString());

                bool isBoardCard; // the open card

                // "PT" and "BT" are the only positions treated as not being board cards; any other
                // position code counts as a board card.
                if (where.ToString().Equals("PT") || where.ToString().Equals("BT"))
                    isBoardCard = false;
                else isBoardCard = true;
                     
	            // set show public card to self, dealer Comment
                isMeUncoverTime = isMe;

                // On my turn every popup that could cover the table is closed (nested ones before
                // their parents), the side log, emoticons and menu are closed, and then the 3D
                // cameras are turned on. isMeUncoverTime is set before SetCameraVisibility, so
                // SetCamera picks the World_2D mode.
                if( isMe ) {

                    // vibrate when my turn
                    Utils.Vibrate();
                    
                    if (WbcManager.PopupExit.gameObject.activeSelf)
                        WbcManager.PopupExit.ClosePopup();

                    if (WbcManager.PopupGiftShop.gameObject.activeSelf)
                        WbcManager.PopupGiftShop.ClosePopup();

                    if (WbcManager.PopupSettings.gameObject.activeSelf)
                    {
                        if (WbcManager.PopupSettings.PopupLanguages.gameObject.activeSelf)
                            WbcManager.PopupSettings.PopupLanguages.ClosePopup();

                        if (WbcManager.PopupSettings.PopupPromoCode.gameObject.activeSelf)
                            WbcManager.PopupSettings.PopupPromoCode.ClosePopup();

                        WbcManager.PopupSettings.ClosePopup();
                    }

                    if (WbcManager.PopupChipStore.gameObject.activeSelf)
                        WbcManager.PopupChipStore.ClosePopup();

                    if (TableManager.Scoreboard.gameObject.activeSelf)
                        TableManager.Scoreboard.CloseScoreboard();

                    if (WbcManager.PopupVipRewards.gameObject.activeSelf)
                        WbcManager.PopupVipRewards.ClosePopup();

                    if (WbcManager.PopupGameInfo.gameObject.activeSelf)
                        WbcManager.PopupGameInfo.ClosePopup();

                    if (WbcManager.PopupPlayerInfo.gameObject.activeSelf)
                    {
                        if (WbcManager.PopupPlayerInfo.PopupLevelSystem.gameObject.activeSelf)
                            WbcManager.PopupPlayerInfo.PopupLevelSystem.ClosePopup();

                        WbcManager.PopupPlayerInfo.ClosePopup();
                    }

                    if (WbcManager.PopupJackpotInfo.gameObject.activeSelf)
                        WbcManager.PopupJackpotInfo.ClosePopup();

                    if (WbcManager.PopupSuccess.gameObject.activeSelf)
                        WbcManager.PopupSuccess.ClosePopup();

                    if (WbcManager.PopupJackpotWin.gameObject.activeSelf)
                        WbcManager.PopupJackpotWin.ClosePopup();

                    WbcManager.PopupSidePopup.CloseLog();
                    WbcManager.PopupSidePopup.CloseEmoticon();

                    OnClickMenuClose();

                    SetCameraVisibility(true);
                }

		        // set squeeze func
                obj_user.SetUncoverTime(true, Convert.ToInt32(leftTime), isBoardCard);
                // Every seat, mine or another player's, gets the uncover time bar, and CardManager
                // is told whose squeeze it is so it can enable touch for me only.
                CardManager.SetSqueezeCards(where.ToString(), isMe, obj_user.gameObject);
            });
        

        //カード開発通知
        WbcManager.socket.On(Config.EVT_ON_UNCOVERFINISH,
            (obj) => {
                Debug.Log("EVT_ON_UNCOVERFINISH " + obj);

                object where = string.Empty;
                object isAni = false;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("where", out where)) { }
                if (!jsonObj.TryGetValue("isAni", out isAni)) { isAni = false; }

                // Time bars are reset only for the four card positions P, B, PT and BT. Unlike
                // ClearProgress, this loop also resets empty seats.
                if (where.ToString().Equals("P") || where.ToString().Equals("B")
                    || where.ToString().Equals("PT") || where.ToString().Equals("BT"))
                {
                    // refresh all user time bar
                    for (int i = 0; i < UserObjList.Length; i++)
                    {
                        // Every seat object is reset here, including ones without a user.
                        UserObjList[i].SetUncoverTime(false, 0, true);
                    }
                }

                // progress bar anim
                CardManager.UncoverFinish(where.ToString(), (bool)isAni);
            });
        

        //カード開発中
        //[エスカレーションボーナスの進捗度]
        WbcManager.socket.On(Config.EVT_ON_UNCOVER,
            (obj) => {
                Debug.Log("EVT_ON_UNCOVER " + obj);

                object where = string.Empty;
                object progress = 0;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("where", out where)) { }
                if (jsonObj.TryGetValue("progress", out progress)) { }

                // The uncover progress is sent as a float so other clients can follow a squeeze;
                // the position code chooses the card.
                CardManager.OnUncover(where.ToString(), Convert.ToSingle(progress));
            });

        //カードの回転
        //[カード表裏転]
        WbcManager.socket.On(Config.EVT_ON_ROTATE,
            (obj) => {
                Debug.Log("EVT_ON_ROTATE " + obj);

                object where = string.Empty;
		        object rotate = false;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("where", out where)) { }
                if (jsonObj.TryGetValue("rotate", out rotate)) { }

                // rotate is cast directly to bool, so this handler expects the key to be present.
                CardManager.RotateCard(where.ToString(), (bool)rotate);
            });

        // 結果
        WbcManager.socket.On(Config.EVT_ON_RESULT,
            (obj) => {
                Debug.Log("EVT_ON_RESULT " + obj);

                // The round is over, so the uncover turn ends and NGUI goes back to UI events
                // before the results are shown.
                SetEventType2DUI();
                Utils.Vibrate();

                //ゲーム結果を整理してくれる人
                var results = Serializer.Deserialize<JsonClass.GameResult>(obj);

                //テイブルの異なる部分をハイライトする（勝利、アクションフラグ、勝利金額）
                TableManager.SetHighlights(results);

                //自分のログ
                if (UserObjList[0].isBetting)
                {
                    WbcManager.PopupSidePopup.AddMyLog(UserObjList[0], results, CardManager);
                }
            });


        //テイブルのユーザー履歴
        WbcManager.socket.On(Config.EVT_USERLIST,
            (obj) => {
                Debug.Log("EVT_USERLIST " + obj);

                // The list is in server seat order and may contain empty slots (null userId); it
                // is rotated onto UserObjList so the local player is always at seat 0.
                inGameUserList = Serializer.Deserialize<JsonClass.InGameUser[]>(obj);

                //0〜8のうち、何人の人がいるのか
                int me_index = 7; // don't exist your data
                // me_index starts at 7 as the "not found yet" marker from the comment above, so
                // entries before my own are not placed in the first loop and are handled in the
                // second loop.
                int count = 0;

                // Example with 7 entries and me at index 2: entry 2 goes to seat 0, entries 3 to 6
                // go to seats 1 to 4 (i - me_index), and the second loop places entries 0 and 1 at
                // seats 5 and 6 (Length - me_index + i).
                for (int i = 0; i < inGameUserList.Length; i++)
                {
                    if (inGameUserList[i].userId != null)
                    {
                        count++;
                        if (inGameUserList[i].userId.Equals(Config.USER.userId))
                        {
                            me_index = i;

                            // set my user
                            UserObjList[0].InitUserInfo(inGameUserList[i]);

                            isMeInGame = inGameUserList[i].isInGame;
                            myBalance = inGameUserList[i].chips;
                        }
                        else
                        {
                            // Entries after mine map to seats counted from my position; entries
                            // before mine are skipped here because me_index is not yet known when
                            // they are read.
                            if (i > me_index) // about right user data infomation
                                UserObjList[i - me_index].InitUserInfo(inGameUserList[i]);
                        }
                    }
                    else
                    {
                        // Empty slots after mine are marked inactive on their rotated seat.
                        if (i > me_index)
                            UserObjList[i - me_index].isActivate = false;
                        else if (i != 0)
                            UserObjList[me_index - i].isActivate = false;
                    }
                }
                // Counts every non-empty slot, including mine, and is shared through the static
                // field.
                totalUserCnt = count;

                // Second pass over the entries before mine, wrapping them onto the seats after the
                // ones already filled.
                for (int i = 0; i < me_index; i++)
                {
                    if (inGameUserList[i].userId != null)
                        UserObjList[inGameUserList.Length - me_index + i].InitUserInfo(inGameUserList[i]);
                    else { UserObjList[(inGameUserList.Length - me_index) + i].isActivate = false; }
                }

                // hide user which is not deal
                for (int i = 1; i < UserObjList.Length; i++)
                {
                    // Seat 0 is skipped because it is mine; any other seat marked inactive has its
                    // display removed and its table area cleared.
                    if (!UserObjList[i].isActivate)
                    {
                        UserObjList[i].DestroyUserInfo();
                        TableManager.ClearTable(i); // turn off start
                    }
                }
            });

        //ギフトを送ってくれる
        WbcManager.socket.On(Config.EVT_ON_GIFTITEM,
            (obj) => {
                Debug.Log("EVT_ON_GIFTITEM " + obj);

                float fromX;
                SoundsManager.PlayAudioGift();

                object img = string.Empty;
                object src_info = string.Empty;
                object dst_info = string.Empty;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("img", out img)) { }
                if (jsonObj.TryGetValue("src", out src_info)) { }
                if (jsonObj.TryGetValue("dst", out dst_info)) { }

                // The image name becomes the sprite name of the flying gift, and later the gift
                // set on the receiver's seat.
                string giftName = img.ToString();

                PrefabUserScript giftUser = GetUserObject(src_info.ToString());
                PrefabUserScript receiver = GetUserObject(dst_info.ToString());

                // decide start point 
                float fromY = 0;
                // Both branches work out the giver's position minus the receiver's position: a
                // receiver at x = 100 and a giver at x = -200 gives fromX = -300.
                if (receiver.transform.localPosition.x
                   > giftUser.transform.localPosition.x)
                {
                    fromX = receiver.transform.localPosition.x - giftUser.transform.localPosition.x;
                    fromX *= -1;
                }
                else fromX = giftUser.transform.localPosition.x - receiver.transform.localPosition.x;

                if (receiver.transform.localPosition.y
                   > giftUser.transform.localPosition.y)
                {
                    fromY = receiver.transform.localPosition.y - giftUser.transform.localPosition.y;
                    fromY *= -1;
                }
                else fromY = giftUser.transform.localPosition.y - receiver.transform.localPosition.y;

                // The gift is parented to the receiver's seat, so the local offset (fromX, fromY)
                // places it over the giver, and the move to (0, 0) carries it to the receiver.
                GameObject giftObj = NGUITools.AddChild(receiver.gameObject, prefabGiftItemOnTable);
                giftObj.transform.localPosition = new Vector3(fromX, fromY);
                giftObj.GetComponent<UISprite>().spriteName = giftName;

                // Runs three tweens in sequence: scale up over 0.3 s, then move to the receiver
                // over 1 s, then scale down in reverse. Each step is started from the previous
                // step's finished callback.
                giftObj.GetComponent<TweenScale>().duration = 0.3f; 
                giftObj.GetComponent<TweenScale>().SetOnFinished(() =>
                {
                    giftObj.GetComponent<TweenPosition>().from = new Vector3(fromX, fromY);
                    giftObj.GetComponent<TweenPosition>().to = new Vector3(0, 0);
                    giftObj.GetComponent<TweenPosition>().duration = 1f;
                    giftObj.GetComponent<TweenPosition>().PlayForward();
                });

                // The final scale-down gets a new finished callback that places the gift on the
                // receiver's seat, destroys the flying object and plays the sound again.
                giftObj.GetComponent<TweenPosition>().SetOnFinished(() =>
                {
                    giftObj.GetComponent<TweenScale>().SetOnFinished(() =>
                    {
                        receiver.SetGift(giftName);
                        NGUITools.Destroy(giftObj);

                        SoundsManager.PlayAudioGift();
                    });
                    giftObj.GetComponent<TweenScale>().PlayReverse();
                });

                // Starting the scale tween is what starts the whole chain set up above.
                giftObj.GetComponent<TweenScale>().PlayForward();
            });

        //感激の印（隣の人に感謝の気持ちを伝える
        WbcManager.socket.On(Config.EVT_ON_LIKE,
            (obj) => {
                Debug.Log("EVT_ON_LIKE " + obj);

                float fromX;
                SoundsManager.PlayAudioGift();

                object src_info = string.Empty;
                object dst_info = string.Empty;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("src", out src_info)) { }
                if (jsonObj.TryGetValue("dst", out dst_info)) { }

                // Same flight as the gift handler, but with the like prefab and no sprite change,
                // and nothing is stored on the receiver's seat.
                PrefabUserScript giftUser = GetUserObject(src_info.ToString());
                PrefabUserScript receiver = GetUserObject(dst_info.ToString());

                // decide start point 
                float fromY = 0f;
                if (receiver.transform.localPosition.x
                    > giftUser.transform.localPosition.x)
                {

                    fromX = receiver.transform.localPosition.x - giftUser.transform.localPosition.x;
                    fromX *= -1;
                }
                else fromX = giftUser.transform.localPosition.x - receiver.transform.localPosition.x;

                if (receiver.transform.localPosition.y
                    > giftUser.transform.localPosition.y)
                {

                    fromY = receiver.transform.localPosition.y - giftUser.transform.localPosition.y;
                    fromY *= -1;
                }
                else fromY = giftUser.transform.localPosition.y - receiver.transform.localPosition.y;

                // Parented to the receiver, so the start offset is again relative to the
                // receiver's seat.
                GameObject giftObj = NGUITools.AddChild(receiver.gameObject, prefabLikeItemOnTable);
                giftObj.transform.localPosition = new Vector3(fromX, fromY);

                giftObj.GetComponent<TweenScale>().duration = 0.3f; 
                giftObj.GetComponent<TweenScale>().SetOnFinished(() =>
                {
                    giftObj.GetComponent<TweenPosition>().from = new Vector3(fromX, fromY);
                    giftObj.GetComponent<TweenPosition>().to = new Vector3(0, 0);
                    giftObj.GetComponent<TweenPosition>().duration = 1f;
                    giftObj.GetComponent<TweenPosition>().PlayForward();
                });

                // After the move, the like shrinks away and is destroyed, with nothing left on the
                // seat.
                giftObj.GetComponent<TweenPosition>().SetOnFinished(() =>
                {
                    giftObj.GetComponent<TweenScale>().SetOnFinished(() =>
                    {
                        NGUITools.Destroy(giftObj);
                        SoundsManager.PlayAudioGift();
                    });
                    giftObj.GetComponent<TweenScale>().PlayReverse();
                });

                giftObj.GetComponent<TweenScale>().PlayForward();
            });

        // レベルアップした時に催促する
        WbcManager.socket.On(Config.EVT_ON_LEVELUP,
            (obj) => {
                Debug.Log("EVT_ON_LEVELUP " + obj);

                object amt = string.Empty;
                object level = string.Empty;
                object vip = string.Empty;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("amt", out amt)) { }
                if (jsonObj.TryGetValue("level", out level)) { }
                if (jsonObj.TryGetValue("vip", out vip)) { }

                // Opens the success popup in its "L" mode, with the level in the title, the reward
                // amount, and the vip value parsed as an int.
                WbcManager.PopupSuccess.OpenPopup("L", "LEVEL UP! Lv" + level.ToString(), string.Empty, string.Empty, amt.ToString(), Convert.ToInt32(vip.ToString()));
            });

        //テイブルのチャットログ 
        WbcManager.socket.On(Config.EVT_ON_CHAT,
            (obj) => {
                Debug.Log("EVT_ON_CHAT " + obj);

                object src = string.Empty;
                object type = string.Empty;
                object msg = string.Empty;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("src", out src)) { }
                if (jsonObj.TryGetValue("type", out type)) { }
                if (jsonObj.TryGetValue("msg", out msg)) { }

                PrefabUserScript user = GetUserObject(src.ToString());

                // "E" messages carry an emoticon number shown over the sender's seat; "C" messages
                // are shown in the chat log and the speech bubble only when chat is enabled in the
                // settings.
                if (type.ToString().Equals("E"))
                {
                    user.VisibleEmoticon(Convert.ToInt32(msg.ToString()));
                }
                else if (type.ToString().Equals("C") && Config.SETTING.CHAT)
                {
                    WbcManager.PopupSidePopup.InputChat(user.labelNickName.text + " : " + msg.ToString(), user.labelNickName.text + " : ");
                    WbcManager.PopupSidePopup.AddLog(true);

                    user.VisibleChat(msg.ToString());
                }
            });


        //ゲームの問題点（Invalid address～)
        WbcManager.socket.On(Config.EVT_ON_KICK,
            (obj) => {
                Debug.Log("EVT_ON_KICK " + obj);

                object errorCode = string.Empty;

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("errorCode", out errorCode)) { }

                // errorCode becomes null when the key is missing, and it is reset so ToString is
                // safe; codes other than those below are ignored.
                if (errorCode == null) errorCode = string.Empty;

                // Each known code hides the 3D cameras so the popup is visible. On confirm, the
                // events are cleared and the lobby scene is loaded.
                switch (errorCode.ToString())
                {
                    case "700":
                        // [Notification] Has been logged through another connection.
                        SetCameraVisibility(false);
                        WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_1"), () =>
                        {
                            WbcManager.socket.ClearEvent();
                            SceneManager.LoadSceneAsync("Scene1_Lobby");
                        });
                        break;

                    case "701":
                        SetCameraVisibility(false);
                        WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_2"), () =>
                        {
                            WbcManager.socket.ClearEvent();
                            SceneManager.LoadSceneAsync("Scene1_Lobby");
                        });
                        break;

                    case "702":
                        // [Notification] You haven't been responded for a long time.
                        SetCameraVisibility(false);
                        WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_9"), () =>
                        {
                            WbcManager.socket.ClearEvent();
                            SceneManager.LoadSceneAsync("Scene1_Lobby");
                        });
                        break;
                }
            });


        WbcManager.socket.On(Config.EVT_ON_JACKPOT,
            (obj) => {
                Debug.Log("EVT_ON_JACKPOT " + obj);

                // The payload holds a city and a point value, which are passed together to the
                // jackpot display.
                var jackpot = Serializer.Deserialize<JsonClass.JackpotPoint>(obj);

                TableManager.SetJackpot(jackpot.city, jackpot.point);
            });

        #endregion
    }

    /// <summary>
    /// Shows one queued broadcast and schedules itself to run again after its display time plus 2
    /// seconds; with time 5, the next notice appears 7 seconds later. The chain stops once the
    /// queue is empty.
    /// </summary>
    private void RcvLinePopup()
    {
        if (lineNoticeQueue.Count > 0)
        {
            // Queue entries are the raw JSON strings stored by the broadcast handler.
            String jsonString = (String)lineNoticeQueue.Dequeue();

            object msg = string.Empty;
            object time = string.Empty;

            Debug.Log(jsonString);

            JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(jsonString);

            if (jsonObj.TryGetValue("msg", out msg)) { }
            if (jsonObj.TryGetValue("time", out time)) { }

            GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioRaiseMax();

            WbcManager.OpenLineNotice(msg.ToString(), Convert.ToSingle(time.ToString()), 1f);

            // The 2-second gap after each notice's display time keeps consecutive notices from
            // overlapping.
            Invoke("RcvLinePopup", Convert.ToSingle(time.ToString()) + 2.0f);
        }
    }

    #region NGUI EVENT ACTION

    // on click auto bet button
    public void OnClickAutoBet()
    {
        // Records a view event with Tapjoy each time auto-bet is toggled.
        Tapjoy.TrackEvent("ViewCount", "AutoBet", 0L);

        // The checkmark's active state is the auto-bet setting that EVT_STARTBET reads.
        objAutoBetCheck.SetActive(!objAutoBetCheck.activeSelf);
    }
    
    /// <summary> on click clear button </summary>
    public void OnClickClear()
    {
        Utils.Vibrate();

        // A clear is sent as a betting request with the bet area "CL" and an amount of "0".
        JsonObject p = new JsonObject();
        p.Add("userId", Config.USER.userId);
        p.Add("where", "CL");
        p.Add("amt", "0");

        WbcManager.socket.Request(Config.ROUTE_RCV_ONBETTING, p,
            obj =>
            {
                Debug.Log("ROUTE_RCV_ONBETTING " + obj);

                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
            });
    }


    /// <summary> on click deal button </summary>
    public void OnClickDeal()
    {
        Utils.Vibrate();

        // The deal request uses the bet area "EN" with an amount of "0", and the buttons are
        // disabled only after the server replies with result true.
        JsonObject p = new JsonObject();
        p.Add("userId", Config.USER.userId);
        p.Add("where", "EN");
        p.Add("amt", "0");

        WbcManager.socket.Request(Config.ROUTE_RCV_ONBETTING, p,
            obj =>
            {
                Debug.Log("ROUTE_RCV_ONBETTING " + obj);

                object result = false;
                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
                jsonObj.TryGetValue("result", out result);
                
                // result is cast directly to bool, so the reply is expected to include it.
                if((bool)result)
                {
                    TableManager.SetBtn("DEALorREBET", true, false);
                    TableManager.SetBtn("CLEAR", true, false);
                }
            });
    }

    /// <summary>
    /// Manual rebet with no follow-up action; the deal button is enabled right after the rebet is
    /// requested.
    /// </summary>
    public void OnClickRebet()
    {
        Utils.Vibrate();

        TableManager.Rebet(null);

        TableManager.SetBtn("DEAL", true, true);
    }

    /// <summary>
    /// Rebet used by auto-bet: cb is passed to TableManager.Rebet, and EVT_STARTBET uses it to send
    /// the deal.
    /// </summary>
    public void OnClickRebetAuto(Action cb)
    {
        Utils.Vibrate();

        TableManager.Rebet(cb);

        TableManager.SetBtn("DEAL", true, true);
    }

    public void OnClickLog()
    {
        WbcManager.PopupSidePopup.OpenLog();
    }

    public void OnClickMyLog()
    {
        // Toggles the personal log according to the side popup's open flag.
        if (WbcManager.PopupSidePopup.isMyLogOpened)
            WbcManager.PopupSidePopup.CloseMyLog();
        else WbcManager.PopupSidePopup.OpenMyLog();
    }

    public void OnClickScoreboard()
    {
        TableManager.Scoreboard.OpenScoreboard();
    }

    public void OnClickMiniGame()
    {
        WbcManager.PopupSidePopup.OpenMiniGame();
    }

    public void OnClickMenu()
    {
        // The side log is closed before the menu opens, so the two do not show at once.
        WbcManager.PopupSidePopup.CloseLog();
        WbcManager.PopupSidePopup.OpenMenu();
    }

    public void OnClickMenuLobby()
    {
        Debug.Log("onclick lobby");

        // Asks the server to leave the room. The scene changes only on result true, and the socket
        // events are cleared first; on failure or a missing result, the player stays at the table.
        WbcManager.socket.Request(Config.ROUTE_RCV_LEAVEROOM, null,
            obj =>
            {
                Debug.Log("ROUTE_RCV_LEAVEROOM " + obj);
                object result = false;
                JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

                if (jsonObj.TryGetValue("result", out result))
                {
                    if((bool)result)
                    {
                        Debug.Log("Success LeaveRoom");
                        WbcManager.socket.ClearEvent();
                        SceneManager.LoadSceneAsync("Scene1_Lobby");
                    }
                    else
                    {
                        Debug.Log("Fail LeaveRoom : result is false");
                    }
                }
                else
                {
                    Debug.Log("Fail LeaveRoom : Not result value");
                }
            });
    }

    // options
    public void OnClickMenuOptions()
    {
        WbcManager.PopupSettings.OpenPopup();
    }

    // chip store
    public void OnClickMenuChipStore()
    {
        WbcManager.PopupChipStore.OpenPopup();
    }

    // close
    public void OnClickMenuClose()
    {
        // Shared with the uncover-turn handler: closes the settings sub-popups before the settings
        // popup itself, and then the side menu.
        if (WbcManager.PopupSettings.gameObject.activeSelf)
        {
            if (WbcManager.PopupSettings.PopupLanguages.gameObject.activeSelf)
                WbcManager.PopupSettings.PopupLanguages.ClosePopup();

            if (WbcManager.PopupSettings.PopupPromoCode.gameObject.activeSelf)
                WbcManager.PopupSettings.PopupPromoCode.ClosePopup();

            WbcManager.PopupSettings.ClosePopup();
        }

        WbcManager.PopupSidePopup.CloseMenu();
    }

    public void OnClickChat()
    {
        // Opens the keyboard with no initial text; Update watches for it to finish and sends the
        // chat.
        keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false);
    }

    public void OnClickEmoticon()
    {
        // Toggles the word and emoticon panel.
        if (objGroupWordAndEmoticon.activeSelf)
            objGroupWordAndEmoticon.SetActive(false);
        else objGroupWordAndEmoticon.SetActive(true);

        // With chat on, both word labels are white and the first word's collider takes taps. With
        // chat off, they are greyed to 83/255 (about 0.33) and that collider is disabled; the
        // second word's collider is not changed.
        if (Config.SETTING.CHAT)
        {
            objWord1.GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
            objWord2.GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
            objWord1.GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            objWord1.GetComponent<UILabel>().color = new Color(83.0f / 255.0f, 83.0f / 255.0f, 83.0f / 255.0f);
            objWord2.GetComponent<UILabel>().color = new Color(83.0f / 255.0f, 83.0f / 255.0f, 83.0f / 255.0f);
            objWord1.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    #endregion
    
	#region Pause Event
	/// <summary>
	/// Unity calls this with true on pause and false on resume.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		Debug.Log("--WBCManager OnApplicationPuse " + isPause);

		// On resume, re-registration is requested only when the socket still exists and reports a
		// connection; otherwise no handlers are set up again here.
		if(isPause)
		{
			// Clear event when home btn is pressed. Important!!
			WbcManager.socket.ClearEvent();
		}
		else
		{
			// If the app resumes, we reset the event by getting the tableInfo.
			// CardManager will resume dealing according to the status of card manager.!! Important
			if(WbcManager.socket != null && WbcManager.socket.isConnected() == true)
				callGetTablInfo = true;
		}
	}
	#endregion

}

/*
 * Shows one tournament's buy-in choices. A five-stop slider gives steps 0 to 4, and each step
 * picks a buyInList entry and a ring count of 1, 1, 3, 5 or 7. That ring count multiplies the
 * listed round prizes and sets whether the player's chips cover the buy-in. OpenPopup needs
 * InputTournamentInfo to have run, then calls Init, SetTournamentInfo and GetLeadersInfo in that
 * order. A successful buy-in registers socket handlers for waiting and result events, closes this
 * popup and opens the waiting popup. The current index, ring step and ring count persist between
 * openings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using SimpleJson;
using EasyJSON;

public class PopupTournaments : MonoBehaviour
{

    public delegate void MyEventListener();
    public MyEventListener eventListener;

    /// <summary>
    /// Set only by InputTournamentInfo and indexed by the index OpenPopup receives.
    /// </summary>
    private JsonClass.TournamentInfo[] tournamentInfo;
    /// <summary>
    /// The latest leaderboard response, also handed to the full leaderboard popup.
    /// </summary>
    private JsonClass.LeadersList[] leadersList;
    private CommonPopupScript comm;
    /// <summary>
    /// Set by SetTournamentInfo to the index OpenPopup receives.
    /// </summary>
    private int currentTournamentIdx = 0;

    //  Labels
    public UILabel labelTitle;
    public UILabel labelTitleWinnerWins;
    public UILabel labelMedalCount;
    public UILabel labelMedalGetMent;
    public UILabel labelRingCount;
    public UILabel labelRingCountMent;
    public UILabel labelBuyIn;
    public UILabel labelSliderChangeMent;
    public UILabel labelRound1Prize1;
    public UILabel labelRound1Prize2;
    public UILabel labelRound1Prize3;
    public UILabel labelRound2Prize1;
    public UILabel labelRound2Prize2;
    public UILabel labelRound2Prize3;
    public UILabel labelRound1Btn;
    public UILabel labelRound2Btn;

    //  GameObjects
    public GameObject objGroupRound1;
    public GameObject objGroupRound2;
    public GameObject objRound1Box;
    public GameObject objRound2Box;
    public GameObject objYouWon;
    public GameObject objRound1Btn;
    public GameObject objRound2Btn;
    public GameObject objLackChipsBtn;
    public GameObject objDeActivate;
    public GameObject objDoNotShow;

    //  Sliders
    public UISprite sliderForeground;
    public UISprite[] spriteRingList;
    public UISlider sliderRings;
    public UISlider sliderBuyIn;
    private float initSliderValue;

    public UISprite spriteMedal;
    public UISprite spriteMedalEffect;

    public GameObject objCheckBtn;

    public GameObject objBtnMinus;
    public GameObject objBtnPlus;

    public GameObject objRound1_1st;
    public GameObject objRound1_2nd;
    public GameObject objRound1_3rd;
    public GameObject objRound2_1st;
    public GameObject objRound2_2nd;
    public GameObject objRound2_3rd;

    public UIGrid gridTournamentLeaderboard;
    public PrefabTournamentMiniLeaderboardScript PrefabTournamentMiniLeaderboardItem;
    public PopupPlayerInfo PopupPlayerInfo;
    public PopupTournamentLeaderboard PopupTournamentLeaderboard;
    public PopupTournamentWaiting PopupTournamentWaiting;
    public PopupTournamentResult PopupTournamentResult;
    public GameObject objPopupTutorial;
    public GameObject objMedalCntBox;

    /// <summary>
    /// False only until the first OnChangeSlider, which skips SetRings; no method here sets it back
    /// to false.
    /// </summary>
    private bool isOpened = false;

    /// <summary>
    /// Ranges 0 to 4; neither Init nor ClosePopup resets it, so SetTournamentInfo reapplies the
    /// last step on the next opening.
    /// </summary>
    private int currentRingStep = 1;
    private int currentRingCnt = 1;

    /// <summary>
    /// While true, the next slider change plays no sound; ClosePopup sets it again.
    /// </summary>
    private bool audioLock = true;

    /// <summary>
    /// SetRings sets it false when chips fall short of the selected buy-in; ClosePopup resets it to
    /// true.
    /// </summary>
    private bool isPlayAvailable = true;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        sliderBuyIn.ForceUpdate();
    }

    /// <summary>
    /// SetTournamentInfo and SetRings only switch panels on, so everything is hidden and cleared
    /// here first, including the mini leaderboard grid.
    /// </summary>
    public void Init()
    {
        objGroupRound1.SetActive(false);
        objGroupRound2.SetActive(false);
        objRound1Box.SetActive(false);
        objRound2Box.SetActive(false);
        objYouWon.SetActive(false);
        objRound1Btn.SetActive(false);
        objRound2Btn.SetActive(false);
        objLackChipsBtn.SetActive(false);
        objRound1_1st.SetActive(false);
        objRound1_2nd.SetActive(false);
        objRound1_3rd.SetActive(false);
        objRound2_1st.SetActive(false);
        objRound2_2nd.SetActive(false);
        objRound2_3rd.SetActive(false);

        labelRound1Prize1.text = string.Empty;
        labelRound1Prize2.text = string.Empty;
        labelRound1Prize3.text = string.Empty;
        labelRound2Prize1.text = string.Empty;
        labelRound2Prize2.text = string.Empty;
        labelRound2Prize3.text = string.Empty;

        // SetRings replaces this text for every step except 0, which sets the same localized text.
        labelSliderChangeMent.text = Localization.Get("Translation_11");

        Utils.ClearGridList(gridTournamentLeaderboard.gameObject);
    }

    public void InputTournamentInfo(JsonClass.TournamentInfo[] tournamentInfo_)
    {
        tournamentInfo = tournamentInfo_;
    }

    public void OnChangeSlider()
    {
        
		Debug.Log ("ONCHAND");
        // The first change after opening, or after ClosePopup re-arms the lock, is silent.
        if (audioLock)
            audioLock = false;
        else
            GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioProgress();

        if (isOpened)
        {
            // With numberOfSteps 5, the values 0, 0.25, 0.5 and 0.75 give 0, 1, 2 and 3 (1.25 and
            // 3.75 truncate). Value 1 subtracts one to give 4 rather than 5, which SetRings has no
            // case for.
            int idx = 1;
            if (sliderBuyIn.value == 1)
            {
                idx = (int)(sliderBuyIn.value * sliderBuyIn.numberOfSteps - 1);
            }
            else
            {
                idx = (int)(sliderBuyIn.value * sliderBuyIn.numberOfSteps);
            }
            SetRings(idx);
        }
        isOpened = true;

        // At each end the button that would go past it is dimmed to alpha 66/255 and its collider
        // disabled.
        if (sliderBuyIn.value == 1)
        {
            objBtnPlus.GetComponent<UISprite>().color = new Color(192 / 255f, 206 / 255f, 220 / 255f, 66 / 255f);
            objBtnPlus.GetComponent<BoxCollider2D>().enabled = false;
            objBtnMinus.GetComponent<UISprite>().color = new Color(192 / 255f, 206 / 255f, 220 / 255f, 255 / 255f);
            objBtnMinus.GetComponent<BoxCollider2D>().enabled = true;
        }
        else if (sliderBuyIn.value == 0)
        {
            objBtnPlus.GetComponent<UISprite>().color = new Color(192 / 255f, 206 / 255f, 220 / 255f, 255 / 255f);
            objBtnPlus.GetComponent<BoxCollider2D>().enabled = true;
            objBtnMinus.GetComponent<UISprite>().color = new Color(192 / 255f, 206 / 255f, 220 / 255f, 66 / 255f);
            objBtnMinus.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            objBtnPlus.GetComponent<UISprite>().color = new Color(192 / 255f, 206 / 255f, 220 / 255f, 255 / 255f);
            objBtnPlus.GetComponent<BoxCollider2D>().enabled = true;
            objBtnMinus.GetComponent<UISprite>().color = new Color(192 / 255f, 206 / 255f, 220 / 255f, 255 / 255f);
            objBtnMinus.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    /// <summary>
    /// Maps a step to a buyInList index and a ring count: 0 and 1 use entry 0 with 1 ring, 2 uses
    /// entry 1 with 3, 3 uses entry 2 with 5, and 4 uses entry 3 with 7. Any other step leaves
    /// ringCnt at 0 and the labels unchanged.
    /// </summary>
    public void SetRings(int ringStep)
    {
        Debug.Log("setrings " + ringStep);
        // Stored before the switch, so even an unhandled step is remembered and reapplied later.
        currentRingStep = ringStep;

        string currentBuyIn = string.Empty;

        int ringCnt = 0;
        switch (ringStep)
        {
            case 0:
                ringCnt = 1;
                labelBuyIn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[currentTournamentIdx].buyInList[0], 3);
                labelRound1Btn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[currentTournamentIdx].buyInList[0], 3);
                currentRingCnt = ringCnt;
                labelSliderChangeMent.text = Localization.Get("Translation_11");
                currentBuyIn = tournamentInfo[currentTournamentIdx].buyInList[0];
                break;
            case 1:
                ringCnt = 1;
                labelBuyIn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[currentTournamentIdx].buyInList[0], 3);
                labelRound1Btn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[currentTournamentIdx].buyInList[0], 3);
                currentRingCnt = ringCnt;
                labelSliderChangeMent.text = "YOU'LL GET " + currentRingCnt + " RING(S)";
                currentBuyIn = tournamentInfo[currentTournamentIdx].buyInList[0];
                break;
            case 2:
                ringCnt = 3;
                labelBuyIn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[currentTournamentIdx].buyInList[1], 3);
                labelRound1Btn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[currentTournamentIdx].buyInList[1], 3);
                currentRingCnt = ringCnt;
                labelSliderChangeMent.text = "YOU'LL GET " + currentRingCnt + " RING(S)";
                currentBuyIn = tournamentInfo[currentTournamentIdx].buyInList[1];
                break;
            case 3:
                ringCnt = 5;
                labelBuyIn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[currentTournamentIdx].buyInList[2], 3);
                labelRound1Btn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[currentTournamentIdx].buyInList[2], 3);
                currentRingCnt = ringCnt;
                labelSliderChangeMent.text = "YOU'LL GET " + currentRingCnt + " RING(S)";
                currentBuyIn = tournamentInfo[currentTournamentIdx].buyInList[2];
                break;
            case 4:
                ringCnt = 7;
                labelBuyIn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[currentTournamentIdx].buyInList[3], 3);
                labelRound1Btn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[currentTournamentIdx].buyInList[3], 3);
                currentRingCnt = ringCnt;
                labelSliderChangeMent.text = "YOU'LL GET " + currentRingCnt + " RING(S)";
                currentBuyIn = tournamentInfo[currentTournamentIdx].buyInList[3];
                break;
        }

        // Lights the first ringCnt of seven ring sprites and greys the rest, e.g. step 3 lights
        // five; spriteRingList needs at least seven entries.
        for (int i = 0; i < 7; i++)
        {
            if (ringCnt > i)
                spriteRingList[i].color = new Color(172 /255f, 1, 65/255f);
            else
                spriteRingList[i].color = new Color(80 / 255f, 80 / 255f, 80 / 255f);
        }

        // Converted to ulong so it multiplies the ulong chip amounts below.
        ulong currentRingCntUlong = System.Convert.ToUInt64(ringCnt);

        // Round1
        for (int i = 0; i < tournamentInfo[currentTournamentIdx].roundInfoList[0].Length; i++)
        {
            // Only the first three round-one prizes are shown, each multiplied by the ring count:
            // a prize of 1000 at step 2 (3 rings) shows as 3000 before formatting.
            if (i == 0)
            {
                objRound1_1st.SetActive(true);
                labelRound1Prize1.text = "$" + Utils.ConvertChipsStringToString((Utils.ConvertChipsStringToUlong(tournamentInfo[currentTournamentIdx].roundInfoList[0][0]) * currentRingCntUlong).ToString(),5);
            }
            else if (i == 1)
            {
                objRound1_2nd.SetActive(true);
                labelRound1Prize2.text = "$" + Utils.ConvertChipsStringToString((Utils.ConvertChipsStringToUlong(tournamentInfo[currentTournamentIdx].roundInfoList[0][1]) * currentRingCntUlong).ToString(), 5);
            }
            else if (i == 2)
            {
                objRound1_3rd.SetActive(true);
                labelRound1Prize3.text = "$" + Utils.ConvertChipsStringToString((Utils.ConvertChipsStringToUlong(tournamentInfo[currentTournamentIdx].roundInfoList[0][2]) * currentRingCntUlong).ToString(), 5);
            }
        }

        // Round2
        if (tournamentInfo[currentTournamentIdx].roundInfoList.Count > 1)
        {
            // Round-two prizes appear only when roundInfoList has a second entry; they are scaled
            // by the same ring count.
            for (int i = 0; i < tournamentInfo[currentTournamentIdx].roundInfoList[1].Length; i++)
            {
                if (i == 0)
                {
                    objRound2_1st.SetActive(true);
                    labelRound2Prize1.text = "$" + Utils.ConvertChipsStringToString((Utils.ConvertChipsStringToUlong(tournamentInfo[currentTournamentIdx].roundInfoList[1][0]) * currentRingCntUlong).ToString(), 5);
                }
                else if (i == 1)
                {
                    objRound2_2nd.SetActive(true);
                    labelRound2Prize2.text = "$" + Utils.ConvertChipsStringToString((Utils.ConvertChipsStringToUlong(tournamentInfo[currentTournamentIdx].roundInfoList[1][1]) * currentRingCntUlong).ToString(), 5);
                }
                else if (i == 2)
                {
                    objRound2_3rd.SetActive(true);
                    labelRound2Prize3.text = "$" + Utils.ConvertChipsStringToString((Utils.ConvertChipsStringToUlong(tournamentInfo[currentTournamentIdx].roundInfoList[1][2]) * currentRingCntUlong).ToString(), 5);
                }
            }
        }

        // When the user's chips are below the chosen buy-in, the slider turns red and the
        // round-one button is replaced by the lack-of-chips button.
        if (Utils.ConvertChipsStringToUlong(Config.USER.chips) < Utils.ConvertChipsStringToUlong(currentBuyIn))
        {
            sliderForeground.color = new Color(255 / 255f, 0 / 255f, 0 / 255f);
            objRound1Btn.SetActive(false);
            objRound1Box.SetActive(false);
            objLackChipsBtn.SetActive(true);

            isPlayAvailable = false;
        }
        else
        {
            sliderForeground.color = new Color(0 / 255f, 253 / 255f, 254 / 255f);
            objRound1Btn.SetActive(true);
            objRound1Box.SetActive(true);
            objLackChipsBtn.SetActive(false);

            isPlayAvailable = true;
        }
    }

    /// <summary>
    /// The medal sprite comes from the position, not the name, so index 0 uses medal_1. SetRings
    /// runs again with the remembered step before the ring count label is read.
    /// </summary>
    public void SetTournamentInfo(int tournamentIdx)
    {
        currentTournamentIdx = tournamentIdx;

        labelTitle.text = tournamentInfo[tournamentIdx].name.Replace("_", " ");
        spriteMedal.spriteName = "medal_" + (tournamentIdx + 1);
        Utils.SetMedalEffect(spriteMedal, spriteMedalEffect);

        SetRings(currentRingStep);
        labelRingCount.text = currentRingCnt + string.Empty;

        objGroupRound1.SetActive(true);
        // Round-two controls appear only when round2BuyIn is not null; otherwise they stay hidden
        // from Init.
        if (tournamentInfo[tournamentIdx].round2BuyIn != null)
        {
            objGroupRound2.SetActive(true);
            objRound2Box.SetActive(true);
            objRound2Btn.SetActive(true);
            labelRound2Btn.text = "$" + Utils.ConvertChipsStringToString(tournamentInfo[tournamentIdx].round2BuyIn, 3);
        }
    }

    /// <summary>
    /// Needs comm from OpenPopup. The loading overlay stays up until the response arrives. Each
    /// leader is appended to the grid Init cleared, with its list position passed as the rank
    /// index.
    /// </summary>
    public void GetLeadersInfo(string tournamentName)
    {
        comm.WbcManager.OpenLoading();
        JsonObject parameter = new JsonObject();
        // The tournament name is sent under the key "city".
        parameter.Add("city", tournamentName);

        WbcManager.socket.Request(Config.ROUTE_GET_TOURNAMENTLEADERS, parameter, (obj) =>
        {
            Debug.Log("ROUTE_GET_TOURNAMENTLEADERS " + obj);

            leadersList = Serializer.Deserialize<JsonClass.LeadersList[]>(obj);

            for (int i = 0; i < leadersList.Length; i++)
            {
                GameObject item = NGUITools.AddChild(gridTournamentLeaderboard.gameObject, PrefabTournamentMiniLeaderboardItem.gameObject);
                item.GetComponent<PrefabTournamentMiniLeaderboardScript>().SetLeadersItem(PopupPlayerInfo, tournamentName, leadersList[i].userId, leadersList[i].fbId, i, leadersList[i].nickName, leadersList[i].score);
            }
            gridTournamentLeaderboard.Reposition();

            // Stores the same response in the leaderboard popup, which builds its own list from it
            // when opened.
            PopupTournamentLeaderboard.InputLeadersInfo(leadersList, tournamentName);

            comm.WbcManager.CloseLoading();
        });
    }

    public void OpenPopup(int tournamentIdx)
    {
        // comm must be set before GetLeadersInfo uses it below.
        comm = GetComponent<CommonPopupScript>();
        comm.OpenPopup();

        // Must run before SetTournamentInfo, which only turns panels on.
        Init();

        SetTournamentInfo(tournamentIdx);

        GetLeadersInfo(tournamentInfo[tournamentIdx].name);

        // The automatic tutorial shows the do-not-show control; OnClickInfo opens it without.
        if (Config.SETTING.TUTORIAL)
        {
            OpenTutorial(true);
        }
    }

    public void ClosePopup()
    {
        // Puts the slider back at 0.25 for the next opening; currentRingStep keeps its value.
        sliderBuyIn.value = 0.25f;

        comm.ClosePopup();
        audioLock = true;

        isPlayAvailable = true;
    }

    public void OnClickTournamentLeaderboard()
    {
        PopupTournamentLeaderboard.OpenPopup(tournamentInfo[currentTournamentIdx].name);
    }

    public void OnClickInfo()
    {
        OpenTutorial(false);
    }

    public void OnClickSliderMinus()
    {
        // At step 0 nothing changes; otherwise the rings update first and then the slider moves
        // one quarter.
        if (currentRingStep != 0)
        {
            SetRings(currentRingStep - 1);
            sliderBuyIn.value -= 0.25f;
        }
    }

    public void OnClickSliderPlus()
    {
        // At step 4, the top, nothing changes.
        if (currentRingStep != 4)
        {
            SetRings(currentRingStep + 1);
            sliderBuyIn.value += 0.25f;
        }
    }

    public void OnClickRound1BuyIn()
    {
        
        comm.WbcManager.OpenLoading();

        Debug.Log("current ringcnt " + currentRingCnt);

        JsonObject parameter = new JsonObject();
        parameter.Add("tournamentName", tournamentInfo[currentTournamentIdx].name);
        parameter.Add("round", 1);
        // Only round one sends a ring count; round two sends just the name and round.
        parameter.Add("betRingCnt", currentRingCnt);

        BuyIn(parameter);
    }

    public void OnClickRound2BuyIn()
    {
        
        comm.WbcManager.OpenLoading();

        Debug.Log("current ringcnt " + currentRingCnt);

        JsonObject parameter = new JsonObject();
        parameter.Add("tournamentName", tournamentInfo[currentTournamentIdx].name);
        parameter.Add("round", 2);

        BuyIn(parameter);
    }

    /// <summary>
    /// After a buy-in the waiting popup counts down the players still to come, and the result
    /// popup opens when the tournament ends.
    /// </summary>
    void BuyIn(JsonObject parameter)
    {
        // The loading overlay closes on any response; only a true "result" continues, and
        // otherwise this popup stays open.
        WbcManager.socket.Request(Config.ROUTE_RCV_TOURNAMENTBUYIN, parameter, (obj) =>
        {
            Debug.Log("ROUTE_RCV_TOURNAMENTBUYIN " + obj);

            comm.WbcManager.CloseLoading();

            object result = false;
            JsonObject jsonObj = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
            jsonObj.TryGetValue("result", out result);

            if ((bool)result)
            {
                // Both events are removed before new handlers are registered for this buy-in.
                WbcManager.socket.RemoveEvent(Config.EVT_ON_TOURNAMENTWAITING);
                WbcManager.socket.RemoveEvent(Config.EVT_ON_TOURNAMENTRESULT);
                WbcManager.socket.On(Config.EVT_ON_TOURNAMENTWAITING, (waiting) =>
                {
                    Debug.Log("EVT_ON_TOURNAMENTWAITING " + waiting);

                    object position = null;
                    ((JsonObject)SimpleJson.SimpleJson.DeserializeObject(waiting)).TryGetValue("position", out position);
                    // The position is converted with Convert.ToInt32; 0 makes the waiting popup
                    // close itself.
                    PopupTournamentWaiting.SetWaitingPopup(System.Convert.ToInt32(position));
                });
                WbcManager.socket.On(Config.EVT_ON_TOURNAMENTRESULT, (tournamentResult) =>
                {
                    Debug.Log("EVT_ON_TOURNAMENTRESULT " + tournamentResult);

                    // After the result popup opens, lobby info and the tournament list are fetched
                    // again.
                    PopupTournamentResult.OpenPopup(Serializer.Deserialize<JsonClass.TournamentResult>(tournamentResult));
                    comm.WbcManager.LobbyManager.RefreshLobbyInfo(true, null);
                    // a top 3 in round 1 opens round 2
                    comm.WbcManager.LobbyManager.GetTournaments();
                });

                // Order on success: refresh the lobby, close this popup, which resets the slider
                // and sound lock, then open the waiting popup for the same tournament.
                comm.WbcManager.LobbyManager.RefreshLobbyInfo(true, null);
                ClosePopup();
                PopupTournamentWaiting.OpenPopup(tournamentInfo[currentTournamentIdx].name);
            }
        });
    }

    public void OpenTutorial(bool showDoNotShowBtn)
    {
        objDoNotShow.SetActive(showDoNotShowBtn);

        objPopupTutorial.SetActive(true);
    }

    public void CloseTutorial()
    {
        objPopupTutorial.SetActive(false);
    }

    public void OnClickDoNotShow()
    {
        // Toggles the setting. If the check is visible, the click stores 1, sets TUTORIAL true and
        // hides the check. Otherwise it stores 0, sets TUTORIAL false and shows the check.
        // OpenPopup opens the tutorial automatically while TUTORIAL is true.
        if (objCheckBtn.activeSelf)
        {
            AvoEx.EncryptPrefs.SetInt("TUTORIAL", 1);
            Config.SETTING.TUTORIAL = true;
            objCheckBtn.SetActive(false);
        }
        else
        {
            AvoEx.EncryptPrefs.SetInt("TUTORIAL", 0);
            Config.SETTING.TUTORIAL = false;
            objCheckBtn.SetActive(true);
        }
    }
}

/*
 * Shows a city popup with a title and ring sprite built from the city key, a large card for the
 * first leader, and up to five more leaders in a mini grid. The play and leaderboard buttons are
 * routed to whichever lobby table script opened the popup. OpenPopup must run first, because it
 * caches the CommonPopupScript that GetMiniLeadersInfo and ClosePopup use. GetMiniLeadersInfo
 * requests the leaders over the socket, stores the reply in leaderboardInfo and calls SetLeaders,
 * which rebuilds the grid and the subtitle from that array.
 */
using System;
using EasyJSON;
using SimpleJson;
using UnityEngine;

public class PopupCityLanding : MonoBehaviour
{
    public MyEventListener eventListener;
    public delegate void MyEventListener();

    private CommonPopupScript comm;
    public UILabel labelTitle;
    public UILabel labelSubTitle;

    public UIGrid gridMiniLeaders;
    public GameObject objRanker;
    public GameObject objNonRanker;
    public UISprite spriteRing;

    public UISprite spriteRankerGrade;
    public UILabel labelNonRankerGrade;
    public UITexture textureUserImage;
    public UISprite spriteEdge;
    public GameObject objEdgeStar1;
    public GameObject objEdgeStar2;
    public GameObject objEdgeStar3;
    public UILabel labelUserName;
    public UILabel labelUserLevel;
    public UILabel labelScore;

    public PrefabMiniLeaderboardScript prefabMiniLeaderboardItem;

    /// <summary>
    /// Last leaders reply for the shown city, or null when the server answered with an empty
    /// object. SetLeaders reads only this field, so it must be set before SetLeaders runs.
    /// </summary>
    public JsonClass.LeadersList[] leaderboardInfo;

    public PopupPlayerInfo PopupPlayerInfo;

    public PrefabLobbyTableScript PrefabLobbyTableScript;
    public PrefabLobbyTableListScript PrefabLobbyTableListScript;

    /// <summary>
    /// Prize text put in place of %n in the subtitle. SetLeaders overwrites it with each entry's
    /// prize, so the last entry's prize wins, and resets it to "0" when there are no leaders.
    /// </summary>
    private string ringBonusMaxCnt = "0";

    // Use this for initialization
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void GetMiniLeadersInfo(string city){
        // The loading overlay opened here is closed only inside the reply callback.
        comm.WbcManager.OpenLoading();

        JsonObject json = new JsonObject();
        json.Add("city", city);
        WbcManager.socket.Request(Config.ROUTE_GET_CITYLEADERS, json, (objResult) =>
        {
            comm.WbcManager.CloseLoading();
            Debug.Log("ROUTE_GET_CITYLEADERS " + objResult);
            // A bare "{}" reply counts as no leaders; any other reply is read as an array of
            // leader entries.
            if (!objResult.Equals("{}"))
            {
                leaderboardInfo = Serializer.Deserialize<JsonClass.LeadersList[]>(objResult);
            }
            else
            {
                leaderboardInfo = null;
            }
            SetLeaders(city);
        });

    }

    public void SetLeaders(string city){
        // The grid is emptied first so that rows from a previous city do not stay when the popup
        // is reused.
        Utils.ClearGridList(gridMiniLeaders.gameObject);

        if (leaderboardInfo != null)
        {
            for (int i = 0; i < leaderboardInfo.Length; i++)
            {
                // Entry 0 fills the big card rather than a grid row. Both card variants are hidden
                // first, so only the one chosen below shows.
                if (i == 0)
                {
                    objRanker.SetActive(false);
                    objNonRanker.SetActive(false);

                    // Grades 0 to 4 pick medal sprites 01 to 05 on the ranker card. Grade -1 shows
                    // "-", and any other grade shows grade + 1 as text, so grade 7 is shown as 8.
                    if (leaderboardInfo[i].grade.Equals(0))
                    {
                        objRanker.SetActive(true);
                        spriteRankerGrade.spriteName = "icon_medal_01";
                    }
                    else if (leaderboardInfo[i].grade.Equals(1))
                    {
                        objRanker.SetActive(true);
                        spriteRankerGrade.spriteName = "icon_medal_02";
                    }
                    else if (leaderboardInfo[i].grade.Equals(2))
                    {
                        objRanker.SetActive(true);
                        spriteRankerGrade.spriteName = "icon_medal_03";
                    }
                    else if (leaderboardInfo[i].grade.Equals(3))
                    {
                        objRanker.SetActive(true);
                        spriteRankerGrade.spriteName = "icon_medal_04";
                    }
                    else if (leaderboardInfo[i].grade.Equals(4))
                    {
                        objRanker.SetActive(true);
                        spriteRankerGrade.spriteName = "icon_medal_05";
                    }
                    else if (leaderboardInfo[i].grade.Equals(-1))
                    {
                        objNonRanker.SetActive(true);
                        labelNonRankerGrade.text = "-";
                    }
                    else
                    {
                        objNonRanker.SetActive(true);
                        labelNonRankerGrade.text = (leaderboardInfo[i].grade + 1) + "";
                    }

                    labelUserName.text = leaderboardInfo[i].nickName;
                    labelUserLevel.text = leaderboardInfo[i].level + "";
                    labelScore.text = "+" + Utils.ConvertChipsStringToString(leaderboardInfo[i].score, 12);

                    Utils.SetLevelSystem(leaderboardInfo[i].level, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);
                }
                else if (i < 6)
                {
                    GameObject obj = NGUITools.AddChild(gridMiniLeaders.gameObject, prefabMiniLeaderboardItem.gameObject);
                    obj.GetComponent<PrefabMiniLeaderboardScript>().SetLeadersItem(
                        PopupPlayerInfo,
                        city,
                        leaderboardInfo[i].userId,
                        leaderboardInfo[i].fbId,
                        leaderboardInfo[i].level,
                        leaderboardInfo[i].grade,
                        leaderboardInfo[i].nickName,
                        leaderboardInfo[i].score
                    );
                }
                ringBonusMaxCnt = leaderboardInfo[i].prize;
                gridMiniLeaders.Reposition();
            }
        }
        else
        {
            // No leaders: the card is emptied and the subtitle shows "0", so nothing of the last
            // city stays.
            objRanker.SetActive(false);
            objNonRanker.SetActive(false);
            labelUserName.text = string.Empty;
            labelUserLevel.text = string.Empty;
            labelScore.text = string.Empty;
            Utils.SetLevelSystem(0, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);
            ringBonusMaxCnt = "0";
        }

        labelSubTitle.text = Localization.Get("Popup_City_Leaderboard_SubTitle").Replace("%n", ringBonusMaxCnt);
    }

    /// <summary>
    /// Exactly one of lobbyTable or lobbyTableList is expected; OnClickPlayNow falls back to
    /// lobbyTableList when lobbyTable is null.
    /// </summary>
    public void OpenPopup(string city, PrefabLobbyTableScript lobbyTable, PrefabLobbyTableListScript lobbyTableList){
        comm = GetComponent<CommonPopupScript>();
        comm.OpenPopup();
        PrefabLobbyTableScript = lobbyTable;
        PrefabLobbyTableListScript = lobbyTableList;

        // For example, the key "las_vegas" gives the title "LAS VEGAS" and the sprite name
        // "ring_lasvegas_big".
        labelTitle.text = city.Replace("_", " ").ToUpper();
        spriteRing.spriteName = "ring_" + city.Replace("_", string.Empty).ToLower() + "_big";
        GetMiniLeadersInfo(city);
    }

    public void ClosePopup()
    {
        comm.ClosePopup();
    }

    public void ClearAllGrid()
    {
        Utils.ClearGridList(gridMiniLeaders.gameObject);
    }

    /// <summary>
    /// The single-table script starts the game when one was passed to OpenPopup; the list script is
    /// used only when lobbyTable is null.
    /// </summary>
    public void OnClickPlayNow(){
        if (PrefabLobbyTableScript != null)
        {
            PrefabLobbyTableScript.StartPlay();
        }
        else
        {
            PrefabLobbyTableListScript.StartPlay();
        }
    }

    /// <summary>
    /// The single-table script opens its own leaderboard. Otherwise the object named LobbyManager
    /// is looked up and its city leaderboard popup is opened for the list script's city.
    /// </summary>
    public void OnClickLeaderboard(){
        if (PrefabLobbyTableScript != null)
        {
            PrefabLobbyTableScript.OnClickLeaderboard();
        }
        else
        {
            GameObject.Find("LobbyManager").GetComponent<LobbyManager>().PopupCityLeaderboard.OpenPopup(PrefabLobbyTableListScript.city);
        }
    }
}

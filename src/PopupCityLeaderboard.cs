/*
 * Shows the full leaderboard for one city. OpenPopup caches the CommonPopupScript, sets the
 * localized title and calls GetLeadersInfo. The socket reply is stored in leaderboardInfo and
 * passed to SetLeaders, which builds one grid row per entry. The same leaders route and the same
 * empty-reply rule are used as in the city landing popup.
 */
using System;
using EasyJSON;
using SimpleJson;
using UnityEngine;

public class PopupCityLeaderboard : MonoBehaviour
{
    public MyEventListener eventListener;
    public delegate void MyEventListener();

    private CommonPopupScript comm;
    public UIPanel panelCityLeaders;
    public UILabel labelTitle;
    public UILabel labelSubTitle;

    public UIGrid gridLeaders;
    public PrefabLeaderboardScript prefabLeaderboardItem;
    public JsonClass.LeadersList[] leaderboardInfo;

    public PopupPlayerInfo PopupPlayerInfo;

    private string ringBonusMaxCnt = "0";

    // Use this for initialization
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void GetLeadersInfo(string city){
        comm.WbcManager.OpenLoading();

        JsonObject json = new JsonObject();
        json.Add("city", city);
        WbcManager.socket.Request(Config.ROUTE_GET_CITYLEADERS, json, (objResult) =>
        {
            comm.WbcManager.CloseLoading();
            Debug.Log("ROUTE_GET_CITYLEADERS " + objResult);
            // A bare "{}" reply means no leaders and leaves leaderboardInfo null.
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
        Utils.ClearGridList(gridLeaders.gameObject);
        // With no leaders the grid is only cleared; the subtitle and the panel position keep
        // whatever an earlier call left.
        if(leaderboardInfo != null){
            for (int i = 0; i < leaderboardInfo.Length; i++)
            {
                GameObject obj = NGUITools.AddChild(gridLeaders.gameObject, prefabLeaderboardItem.gameObject);
                obj.GetComponent<PrefabLeaderboardScript>().SetLeadersItem(PopupPlayerInfo, "C", leaderboardInfo[i].userId, leaderboardInfo[i].fbId, leaderboardInfo[i].grade, leaderboardInfo[i].nickName, leaderboardInfo[i].level, leaderboardInfo[i].score, leaderboardInfo[i].tier, leaderboardInfo[i].prize, city);
                // Each entry overwrites the value, so the subtitle shows the prize of the last
                // entry.
                ringBonusMaxCnt = leaderboardInfo[i].prize;
            }
            gridLeaders.Reposition();
            labelSubTitle.text = Localization.Get("Popup_City_Leaderboard_SubTitle").Replace("%n", ringBonusMaxCnt);
            // After the rows are built, SpringPanel moves the scroll panel to the fixed position
            // (-16, -54).
            panelCityLeaders.GetComponent<SpringPanel>().target = new Vector3(-16f, -54f, 0);
            panelCityLeaders.GetComponent<SpringPanel>().enabled = true;
        }
    }

    public void OpenPopup(string city){
        comm = GetComponent<CommonPopupScript>();
        comm.OpenPopup();

        // Underscores in the city key become spaces before the name replaces %n in the localized
        // title.
        labelTitle.text = Localization.Get("Popup_Leaderboard_Title2").Replace("%n", city.Replace("_", " "));
        GetLeadersInfo(city);
    }

    public void ClosePopup()
    {
        comm.ClosePopup();
    }

    public void ClearAllGrid()
    {
        Utils.ClearGridList(gridLeaders.gameObject);
    }
}

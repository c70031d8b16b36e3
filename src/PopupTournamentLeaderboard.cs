using UnityEngine;
using SimpleJson;
using UnityEngine.SceneManagement;

/// <summary>
/// Full leaderboard for one city's tournament. InputLeadersInfo must run before OpenPopup, because
/// the rows are built from the stored data.
/// </summary>
public class PopupTournamentLeaderboard : MonoBehaviour {
    public delegate void MyEventListener();
    public MyEventListener eventListener;

    private CommonPopupScript comm;

    public UIGrid gridTournamentLeaderboard;
    public UILabel labelCityName;
    public PrefabTournamentLeaderboardScript prefabLeaderboardItem;
    public JsonClass.LeadersList[] leaderboardInfo;
    public PopupPlayerInfo PopupPlayerInfo;

    private string tournamentName;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void InputLeadersInfo(JsonClass.LeadersList[] leaderboardInfo_, string tournamentName_)
    {
        leaderboardInfo = leaderboardInfo_;
        tournamentName = tournamentName_;
        // Tournament names come with underscores, so "HIGH_ROLLER" is shown as "HIGH ROLLER".
        labelCityName.text = tournamentName.Replace("_", " ").ToUpper();
    }

    public void SetTournamentLeaders()
    {
        // Old rows are cleared first so reopening the popup does not stack duplicates.
        Utils.ClearGridList(gridTournamentLeaderboard.gameObject);

        for (int i = 0; i < leaderboardInfo.Length; i++)
        {
            GameObject obj = NGUITools.AddChild(gridTournamentLeaderboard.gameObject, prefabLeaderboardItem.gameObject);
            // Each row gets its index i as its rank position, starting at 0, so the array order is
            // the ranking.
            obj.GetComponent<PrefabTournamentLeaderboardScript>().SetLeadersItem(PopupPlayerInfo, tournamentName, leaderboardInfo[i].userId, leaderboardInfo[i].fbId, i, leaderboardInfo[i].nickName, leaderboardInfo[i].level, leaderboardInfo[i].score, leaderboardInfo[i].tier);
        }

        gridTournamentLeaderboard.Reposition();
    }

    /// <summary>
    /// tournamentName is not used here. The label keeps the tournament from the last
    /// InputLeadersInfo call.
    /// </summary>
    public void OpenPopup(string tournamentName)
    {
        comm = GetComponent<CommonPopupScript>();
        comm.OpenPopup();

        SetTournamentLeaders();
    }

    public void ClosePopup()
    {
        comm.ClosePopup();
    }
}

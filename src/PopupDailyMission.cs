/*
 * Shows the daily mission rows from Config.USER.dailyMission2 and counts down the time left for
 * the day once per second. When a collect button is pressed, it claims that mission's reward over
 * the socket. The countdown starts in Start from Config.USER.dailyRemainedTime. A successful claim
 * marks the mission collected in the shared user config and redraws its row before the success
 * popup opens.
 */
using SimpleJson;
using UnityEngine;

public class PopupDailyMission : MonoBehaviour
{
    private CommonPopupScript comm;

    public PrefabDailyMissionScript[] prefabDailyMissionList;

    public PopupSuccess PopupSuccess;

    /// <summary>
    /// Seconds left. The hour, minute and second fields below are derived from it on each tick.
    /// </summary>
    private int dailyMissionTotalSecond = 0;
    private int dailyMissionHour = 0;
    private int dailyMissionMinute = 0;
    private int dailyMissionSecond = 0;

    public UILabel labelDailyTime;

    // Use this for initialization
    void Start()
    {
        SetDailyMissionTimer(Config.USER.dailyRemainedTime);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetMissionPopup(){
        // Row i is given mission i, so the user's mission list needs at least as many entries as
        // there are rows.
        for (int i = 0; i < prefabDailyMissionList.Length; i++)
        {
            prefabDailyMissionList[i].SetMission(i, Config.USER.dailyMission2[i]);
        }
    }

    public void OpenPopup()
    {
        comm = GetComponent<CommonPopupScript>();
        comm.OpenPopup();

        SetMissionPopup();
    }

    public void ClosePopup()
    {
        comm = GetComponent<CommonPopupScript>();
        comm.ClosePopup();
    }

    #region daily mission
    public void SetDailyMissionTimer(int remainTime)
    {
        this.dailyMissionTotalSecond = remainTime;

        // The IsInvoking check keeps a second call from starting another repeating timer; such a
        // call only resets the remaining seconds.
        if (!IsInvoking("RefreshDailyMissionTimer")) { InvokeRepeating("RefreshDailyMissionTimer", 0f, 1f); }
    }

    public void RefreshDailyMissionTimer()
    {
        // At zero the timer keeps firing, but the label no longer changes.
        if (dailyMissionTotalSecond == 0) { return; }

        dailyMissionTotalSecond--;

        // The count is lowered before formatting, so the first tick at 0 seconds already shows one
        // second less. For 3725 the tick gives 3724, which is 1 hour, 2 minutes and 4 seconds.
        dailyMissionHour = dailyMissionTotalSecond / 3600;
        dailyMissionMinute = (dailyMissionTotalSecond - (dailyMissionHour * 3600)) / 60;
        dailyMissionSecond = dailyMissionTotalSecond - (dailyMissionHour * 3600) - (dailyMissionMinute * 60);

        labelDailyTime.text = Utils.GetTwoPositionInteger(dailyMissionHour) + " : " + Utils.GetTwoPositionInteger(dailyMissionMinute) + " : " + Utils.GetTwoPositionInteger(dailyMissionSecond);
    }
    #endregion

    public void OnClickCollect(GameObject objBtn)
    {
        // The mission index comes from the button name, so a button named BtnCollect3 claims
        // mission "3".
        string missionIdx = objBtn.name.Replace("BtnCollect", string.Empty);

        JsonObject json = new JsonObject();
        json.Add("idx", missionIdx);
        WbcManager.socket.Request(Config.ROUTE_RCV_DAILYMISSION2, json, (objResult) =>
        {
            Debug.Log("ROUTE_RCV_DAILYMISSION2 " + objResult);
            object result = false;
            object amt = string.Empty;

            JsonObject jsonObject = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(objResult);
            // Missing keys fall back to a false result and an empty amount.
            if (!jsonObject.TryGetValue("result", out result)) { result = false; }
            if (!jsonObject.TryGetValue("amt", out amt)) { amt = string.Empty; }

            string missionName = string.Empty;

            if ((bool)result)
            {
                // Only indexes 0 to 6 are handled. Each one marks that mission collected in
                // Config.USER and redraws its row, and its name is sent with the tracking event.
                switch (missionIdx)
                {
                    case "0":
                        missionName = "MANILA";
                        Config.USER.dailyMission2[0].isCollected = true;
                        prefabDailyMissionList[0].SetMission(0, Config.USER.dailyMission2[0]);
                        break;
                    case "1":
                        missionName = "SEOUL";
                        Config.USER.dailyMission2[1].isCollected = true;
                        prefabDailyMissionList[1].SetMission(1, Config.USER.dailyMission2[1]);
                        break;
                    case "2":
                        missionName = "SINGAPORE";
                        Config.USER.dailyMission2[2].isCollected = true;
                        prefabDailyMissionList[2].SetMission(2, Config.USER.dailyMission2[2]);
                        break;
                    case "3":
                        missionName = "LONDON";
                        Config.USER.dailyMission2[3].isCollected = true;
                        prefabDailyMissionList[3].SetMission(3, Config.USER.dailyMission2[3]);
                        break;
                    case "4":
                        missionName = "LAS VEGAS";
                        Config.USER.dailyMission2[4].isCollected = true;
                        prefabDailyMissionList[4].SetMission(4, Config.USER.dailyMission2[4]);
                        break;
                    case "5":
                        missionName = "MACAU";
                        Config.USER.dailyMission2[5].isCollected = true;
                        prefabDailyMissionList[5].SetMission(5, Config.USER.dailyMission2[5]);
                        break;
                    case "6":
                        missionName = "MEGA BONUS";
                        Config.USER.dailyMission2[6].isCollected = true;
                        prefabDailyMissionList[6].SetMission(6, Config.USER.dailyMission2[6]);
                        break;
                }
                TapjoyUnity.Tapjoy.TrackEvent("EventCount", "DailyMission", missionName, null, 0L);
            }

            // The success popup opens with the returned amount whether or not the claim succeeded.
            PopupSuccess.OpenPopup("M", string.Empty, string.Empty, string.Empty, amt.ToString(), 0);
        });
    }
}

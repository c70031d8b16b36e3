/*
 * Shows four leaderboards (daily, weekly, all-time and popularity) fetched in one socket request,
 * and counts down the time left on the daily and weekly boards. GetLeadersInfo, run from Start,
 * stores the reply in leaderboardInfo, starts both countdowns and opens the daily tab. Each tab
 * handler then rebuilds its grid from that stored reply without a new request. comm is assigned
 * only in OpenPopup, and both GetLeadersInfo and ClosePopup use it.
 */
using System;
using UnityEngine;
using SimpleJson;
using EasyJSON;

public class PopupLeaderboard : MonoBehaviour {
	public delegate void MyEventListener();
	public MyEventListener eventListener;

	CommonPopupScript comm;
	public CommonTabScript tabDaily;
	public CommonTabScript tabWeekly;
	public CommonTabScript tabWorldLeaders;
	public CommonTabScript tabPopularity;

	public UIGrid gridDaily;
	public UIGrid gridWeekly;
	public UIGrid gridWorldLeaders;
	public UIGrid gridPopularity;
	public UILabel labelDailyTime;
	public UILabel labelWeeklyDay;
	public UILabel labelWeeklyTime;
	public UILabel labelTitle;

	public SpringPanel springPanelDaily;
	public SpringPanel springPanelWeekly;
	public SpringPanel springPanelPopularity;

	public PrefabLeaderboardScript prefabLeaderboardItem;
	public JsonClass.LeaderboardInfo leaderboardInfo;

	/// <summary>
	/// Seconds left on the daily board, decremented once per tick; the hour, minute and second
	/// fields are recomputed from it.
	/// </summary>
	private int dailyLeaderboardTotalSecond;
	private int dailyLeaderboardHour;
	private int dailyLeaderboardMinute;
	private int dailyLeaderboardSecond;

	/// <summary>
	/// Weekly counterpart, split further into days.
	/// </summary>
	private int weeklyLeaderboardTotalSecond;
	private int weeklyLeaderboardDay;
	private int weeklyLeaderboardHour;
	private int weeklyLeaderboardMinute;
	private int weeklyLeaderboardSecond;

	public PopupPlayerInfo PopupPlayerInfo;

	// Use this for initialization
	void Start () {
		GetLeadersInfo();
	}

	// Update is called once per frame
	void Update () {
	}

	public void GetLeadersInfo(){
		comm.WbcManager.OpenLoading();
		WbcManager.socket.Request (Config.ROUTE_GET_LEADERS, null, (string obj) => {
			comm.WbcManager.CloseLoading();

			Debug.Log("ROUTE_GET_LEADERS "+obj);

			// A bare "{}" reply means no data: leaderboardInfo is cleared so every grid builds
			// empty, and the timers keep their previous counts.
			if(!obj.Equals("{}")){
				leaderboardInfo = Serializer.Deserialize<JsonClass.LeaderboardInfo>(obj);
				SetDailyLeaderboardTimer(leaderboardInfo.dailyRemainedTime);
				SetWeeklyLeaderboardTimer(leaderboardInfo.weeklyRemainedTime);
			}else{
				leaderboardInfo = null;
			}
			// Runs on both branches, so the daily tab is shown once the reply arrives.
			OnClickTabDaily();
        });
	}

	public void SetDaily(){
		// Clears old rows first so repeated tab clicks don't stack duplicates; the grid stays
		// empty when this board has no data.
		Utils.ClearGridList(gridDaily.gameObject);
		if(leaderboardInfo != null && leaderboardInfo.dailyLeaders != null){
			for(int i = 0; i < leaderboardInfo.dailyLeaders.Length; i++){
				GameObject newObj = NGUITools.AddChild(gridDaily.gameObject, prefabLeaderboardItem.gameObject);
				// Passes "D" here; the weekly, all-time and popularity builders pass "W", an empty
				// string and "P" in the same slot, and every row gets an empty last argument.
				newObj.GetComponent<PrefabLeaderboardScript>().SetLeadersItem(PopupPlayerInfo, "D", leaderboardInfo.dailyLeaders[i].userId, 
					leaderboardInfo.dailyLeaders[i].fbId, leaderboardInfo.dailyLeaders[i].grade, 
					leaderboardInfo.dailyLeaders[i].nickName, leaderboardInfo.dailyLeaders[i].level, 
					leaderboardInfo.dailyLeaders[i].score, leaderboardInfo.dailyLeaders[i].tier, 
					leaderboardInfo.dailyLeaders[i].prize, string.Empty);
			}
			// Lays out the children just added; it only runs when rows were built.
			gridDaily.Reposition();
		}
	}

	public void SetWeekly(){
		Utils.ClearGridList(gridWeekly.gameObject);
		if(leaderboardInfo != null && leaderboardInfo.weeklyLeaders != null){
			for(int i = 0; i < leaderboardInfo.weeklyLeaders.Length; i++){
				GameObject newObj = NGUITools.AddChild(gridWeekly.gameObject, prefabLeaderboardItem.gameObject);
				newObj.GetComponent<PrefabLeaderboardScript>().SetLeadersItem(PopupPlayerInfo, "W", leaderboardInfo.weeklyLeaders[i].userId, 
					leaderboardInfo.weeklyLeaders[i].fbId, leaderboardInfo.weeklyLeaders[i].grade, 
					leaderboardInfo.weeklyLeaders[i].nickName, leaderboardInfo.weeklyLeaders[i].level, 
					leaderboardInfo.weeklyLeaders[i].score, leaderboardInfo.weeklyLeaders[i].tier, 
					leaderboardInfo.weeklyLeaders[i].prize, string.Empty);
			}
			gridWeekly.Reposition();
		}
	}

	public void SetWorld(){
		Utils.ClearGridList(gridWorldLeaders.gameObject);
		if(leaderboardInfo != null && leaderboardInfo.globalLeaders != null){
			for(int i = 0; i < leaderboardInfo.globalLeaders.Length; i++){
				GameObject newObj = NGUITools.AddChild(gridWorldLeaders.gameObject, prefabLeaderboardItem.gameObject);
				newObj.GetComponent<PrefabLeaderboardScript>().SetLeadersItem(PopupPlayerInfo, string.Empty, leaderboardInfo.globalLeaders[i].userId, 
					leaderboardInfo.globalLeaders[i].fbId, leaderboardInfo.globalLeaders[i].grade, 
					leaderboardInfo.globalLeaders[i].nickName, leaderboardInfo.globalLeaders[i].level, 
					leaderboardInfo.globalLeaders[i].score, leaderboardInfo.globalLeaders[i].tier, 
					leaderboardInfo.globalLeaders[i].prize, string.Empty);
			}
			gridWorldLeaders.Reposition();
		}
	}

	public void SetLikes(){
		Utils.ClearGridList(gridPopularity.gameObject);
		if(leaderboardInfo != null && leaderboardInfo.likesLeaders != null){
			for(int i = 0; i < leaderboardInfo.likesLeaders.Length; i++){
				GameObject newObj = NGUITools.AddChild(gridPopularity.gameObject, prefabLeaderboardItem.gameObject);
				newObj.GetComponent<PrefabLeaderboardScript>().SetLeadersItem(PopupPlayerInfo, "P", leaderboardInfo.likesLeaders[i].userId, 
					leaderboardInfo.likesLeaders[i].fbId, leaderboardInfo.likesLeaders[i].grade, 
					leaderboardInfo.likesLeaders[i].nickName, leaderboardInfo.likesLeaders[i].level, 
					leaderboardInfo.likesLeaders[i].score, leaderboardInfo.likesLeaders[i].tier, 
					leaderboardInfo.likesLeaders[i].prize, string.Empty);
			}
			gridPopularity.Reposition();
		}
	}

	public void OpenPopup(){
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();

		// Fills the %n placeholder of the localized title with WBC.
		labelTitle.text = Localization.Get("Popup_Leaderboard_Title").Replace("%n", "WBC");
	}

	public void ClosePopup(){
		comm.ClosePopup();
	}

	/// <summary>
	/// Each tab handler switches on exactly one tab and rebuilds that tab's grid from the stored
	/// reply. For daily, weekly and popularity it then springs the scroll panel back to the fixed
	/// position (-16, 6, 0).
	/// </summary>
	public void OnClickTabDaily(){
		tabDaily.OnTab();
		tabWeekly.OffTab();
		tabWorldLeaders.OffTab();
		tabPopularity.OffTab();
		SetDaily();
		springPanelDaily.target = new Vector3(-16, 6, 0);
		springPanelDaily.enabled = true;
	}

	public void OnClickTabWeekly(){
		tabDaily.OffTab();
		tabWeekly.OnTab();
		tabWorldLeaders.OffTab();
		tabPopularity.OffTab();
		SetWeekly();
		springPanelWeekly.target = new Vector3(-16, 6, 0);
		springPanelWeekly.enabled = true;
	}

	public void OnClickTabAllTime(){
		tabDaily.OffTab();
		tabWeekly.OffTab();
		tabWorldLeaders.OnTab();
		tabPopularity.OffTab();
		SetWorld();
	}

	public void OnClickTabPopularity(){
		tabDaily.OffTab();
		tabWeekly.OffTab();
		tabWorldLeaders.OffTab();
		tabPopularity.OnTab();
		SetLikes();
		springPanelPopularity.target = new Vector3(-16, 6, 0);
		springPanelPopularity.enabled = true;
	}

	public void ClearAllGrid(){
		Utils.ClearGridList(gridDaily.gameObject);
		Utils.ClearGridList(gridWeekly.gameObject);
		Utils.ClearGridList(gridWorldLeaders.gameObject);
	}
	
	/// <summary>
	/// Resets the remaining count on every call but schedules the repeating tick only once, so a
	/// second fetch restarts the count without doubling the tick rate.
	/// </summary>
	public void SetDailyLeaderboardTimer(int remainTime){
		dailyLeaderboardTotalSecond = remainTime;
		if(!IsInvoking("RefreshDailyLeaderboardTimer")){
			// Scheduled by method name with no initial delay, so the label updates at once;
			// renaming RefreshDailyLeaderboardTimer without changing this string stops the
			// countdown.
			InvokeRepeating("RefreshDailyLeaderboardTimer", 0f, 1f);
		}
	}
	
	public void RefreshDailyLeaderboardTimer(){
		// At zero the tick does nothing, so the label stops at its last value and the count never
		// goes negative.
		if(dailyLeaderboardTotalSecond == 0 ){
		}else{
			// Decrements before splitting: a start of 3725 becomes 3724, giving hour 1, minute 2
			// and second 4.
			dailyLeaderboardTotalSecond--;
			dailyLeaderboardHour = dailyLeaderboardTotalSecond / 3600;
			dailyLeaderboardMinute = (dailyLeaderboardTotalSecond - dailyLeaderboardHour * 3600)/60;
			dailyLeaderboardSecond = dailyLeaderboardTotalSecond - dailyLeaderboardHour * 3600 - dailyLeaderboardMinute * 60;
			
			labelDailyTime.text = Utils.GetTwoPositionInteger(dailyLeaderboardHour)+" : "+Utils.GetTwoPositionInteger(dailyLeaderboardMinute)+" : "+Utils.GetTwoPositionInteger(dailyLeaderboardSecond);
		}
	}

	public void SetWeeklyLeaderboardTimer(int remainTime){
		weeklyLeaderboardTotalSecond = remainTime;
		// Same once-only scheduling as the daily timer, keyed by this method name.
		if(!IsInvoking("RefreshWeeklyLeaderboardTimer")){
			InvokeRepeating("RefreshWeeklyLeaderboardTimer", 0f, 1f);
		}
	}
	
	public void RefreshWeeklyLeaderboardTimer(){
		if(weeklyLeaderboardTotalSecond == 0 ){
		}else{
			weeklyLeaderboardTotalSecond--;
			// Example: 90061 decrements to 90060, giving day 1 (86400 seconds) and leaving 3660
			// for hour 1, minute 1 and second 0.
			weeklyLeaderboardDay = weeklyLeaderboardTotalSecond / (3600*24);
			weeklyLeaderboardHour = (weeklyLeaderboardTotalSecond - weeklyLeaderboardDay * 3600*24)/3600;
			weeklyLeaderboardMinute = (weeklyLeaderboardTotalSecond - weeklyLeaderboardDay * 3600*24 - weeklyLeaderboardHour * 3600)/60;
			weeklyLeaderboardSecond = weeklyLeaderboardTotalSecond - weeklyLeaderboardDay * 3600*24 - weeklyLeaderboardHour * 3600 - weeklyLeaderboardMinute * 60;
			
			// The day count gets a single literal 0 prefix, so day 1 shows as 01 DAY(S).
			labelWeeklyDay.text = "0"+weeklyLeaderboardDay+" DAY(S)";
			labelWeeklyTime.text = Utils.GetTwoPositionInteger(weeklyLeaderboardHour)+" : "+Utils.GetTwoPositionInteger(weeklyLeaderboardMinute)+" : "+Utils.GetTwoPositionInteger(weeklyLeaderboardSecond);
		}
	}
}

/*
 * Shows a popup with the user's VIP standing and a chart of every grade's bonuses. OpenPopup opens
 * the shared popup frame, selects the overview tab and calls GetVipInfo, which asks the server for
 * the VIP records. The socket callback deserializes the reply into currentInfo and passes it to
 * SetVipInfo. SetVipInfo fills the progress section from Config.USER and the record whose grade
 * matches the user's level, and fills each grade's chart row from its own record. comm is only
 * assigned in OpenPopup, so OpenPopup has to run before the callback or ClosePopup uses it.
 */
using UnityEngine;

public class PopupVipRewards : MonoBehaviour
{
    public delegate void MyEventListener();
    public MyEventListener eventListener = null;

    /// <summary>
    /// Taken from the CommonPopupScript on this same GameObject when OpenPopup runs; stays null
    /// until then.
    /// </summary>
    CommonPopupScript comm = null;

    public CommonTabScript tabOverview;
    public CommonTabScript tabBenefits;

    public GameObject panelOverview;
    public GameObject panelBenefits;

    //first page
    public UISprite spriteCurrentLv;
    public UISprite spriteNextLv;
    /// <summary>
    /// Takes a 0-to-1 fraction of the way through the user's current grade, or exactly 1 at the top
    /// grade.
    /// </summary>
    public UISlider progressVip;
    public UILabel labelVipLevel;
    public UILabel labelVipPointsEarned;
    public UILabel labelVipPointsToReach;
    public UILabel labelVipBalance;
    public UILabel labelProgressTop;
    public UILabel labelProgressMid;
    public UILabel labelProgressBottom;

    //second page
    public UILabel labelBronzePoint;
    public UILabel labelSilverPoint;
    public UILabel labelGoldPoint;
    public UILabel labelPlatinumPoint;
    public UILabel labelDiamondPoint;
    public UILabel labelTitaniumPoint;

    /// <summary>
    /// Each grade has four chart labels, in order: coin purchase bonus, daily bonus, spin bonus and
    /// friend gift bonus. Each shows "x " followed by the record's value.
    /// </summary>
    public UILabel labelChartBronze1;
    public UILabel labelChartBronze2;
    public UILabel labelChartBronze3;
    public UILabel labelChartBronze4;

    public UILabel labelChartSilver1;
    public UILabel labelChartSilver2;
    public UILabel labelChartSilver3;
    public UILabel labelChartSilver4;

    public UILabel labelChartGold1;
    public UILabel labelChartGold2;
    public UILabel labelChartGold3;
    public UILabel labelChartGold4;

    public UILabel labelChartPlatinum1;
    public UILabel labelChartPlatinum2;
    public UILabel labelChartPlatinum3;
    public UILabel labelChartPlatinum4;

    public UILabel labelChartDiamond1;
    public UILabel labelChartDiamond2;
    public UILabel labelChartDiamond3;
    public UILabel labelChartDiamond4;

    public UILabel labelChartTitanium1;
    public UILabel labelChartTitanium2;
    public UILabel labelChartTitanium3;
    public UILabel labelChartTitanium4;

    public PopupChipStore PopupChipStore;

    /// <summary>
    /// Holds the last record array received in GetVipInfo's callback; it is kept after SetVipInfo
    /// has drawn it.
    /// </summary>
    public JsonClass.VipRecord[] currentInfo;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Sends a request with no payload; the UI only changes when the asynchronous reply arrives in
    /// the callback.
    /// </summary>
    public void GetVipInfo()
    {
        WbcManager.socket.Request(Config.ROUTE_GET_VIPRECORD, null, (obj) =>
        {
            // Hides the loading indicator through comm before the reply is parsed.
            comm.WbcManager.CloseLoading();
            Debug.Log("ROUTE_GET_VIPRECORD " + obj);
            // Expects the reply to be a JSON array of VipRecord, one entry per grade.
            currentInfo = EasyJSON.Serializer.Deserialize<JsonClass.VipRecord[]>(obj);
            SetVipInfo(currentInfo);
        }
        );
    }


    /// <summary>
    /// Writes the header labels from Config.USER first, so they still show sensible values if no
    /// record matches the user's grade. The loop then fills the chart for every record and redraws
    /// the progress section for the matching one.
    /// </summary>
    public void SetVipInfo(JsonClass.VipRecord[] vipInfo)
    {
        labelVipLevel.text = Config.USER.vipLevel;
        labelProgressTop.text = Config.USER.vipLevel;
        labelVipBalance.text = "$" + Utils.ConvertChipsStringToString(Config.USER.chips, 14);
        labelVipPointsEarned.text = Config.USER.vipPoint + "";

        for (int i = 0; i < vipInfo.Length; i++)
        {
            // Matching is exact and case-sensitive; a record whose grade is not one of the six
            // listed strings is skipped entirely.
            switch (vipInfo[i].grade)
            {
                case "BRONZE":
                    // Only the record for the user's own grade drives the progress section. Its
                    // point is the grade's starting threshold and its maxPoint is the end of the
                    // grade.
                    if (vipInfo[i].grade.Equals(Config.USER.vipLevel))
                    {
                        // Example: with point 1000, maxPoint 5000 and vipPoint 2000, this shows
                        // 3000 to reach, the middle label shows 25%, the bottom label shows "1000
                        // / 4000", and the bar is at 0.25.
                        labelVipPointsToReach.text = (vipInfo[i].maxPoint - Config.USER.vipPoint) + "";
                        labelVipPointsEarned.text = Config.USER.vipPoint + "";
                        spriteCurrentLv.spriteName = "vip_" + Config.USER.vipLevel.ToLower();
                        spriteNextLv.spriteName = "vip_silver";
                        labelProgressTop.text = Config.USER.vipLevel;
                        //vipProgress
                        Debug.Log("vip " + Config.USER.vipPoint + " " + vipInfo[i].point + " " + vipInfo[i].maxPoint + " " + vipInfo[i].point);
                        // The percentage is a float printed as-is, with no rounding, so uneven
                        // values can show several decimals (for example 1/3 of the range prints as
                        // about 33.33333%).
                        labelProgressMid.text = (((float)Config.USER.vipPoint - (float)vipInfo[i].point) / ((float)vipInfo[i].maxPoint - (float)vipInfo[i].point) * 100f) + "%";
                        labelProgressBottom.text = (Config.USER.vipPoint - vipInfo[i].point) + " / " + (vipInfo[i].maxPoint - vipInfo[i].point);
                        progressVip.value = ((float)Config.USER.vipPoint - (float)vipInfo[i].point) / ((float)vipInfo[i].maxPoint - (float)vipInfo[i].point);
                    }
                    // The first grade's threshold label always reads "START" instead of its point
                    // value.
                    labelBronzePoint.text = "START";

                    // Chart rows are filled for every grade in the reply, whatever the user's own
                    // grade is.
                    labelChartBronze1.text = "x " + vipInfo[i].coinPurchaseBonus + "";
                    labelChartBronze2.text = "x " + vipInfo[i].dailyBonus + "";
                    labelChartBronze3.text = "x " + vipInfo[i].spinBonus + "";
                    labelChartBronze4.text = "x " + vipInfo[i].friendGiftBonus + "";
                    break;

                case "SILVER":
                    if (vipInfo[i].grade.Equals(Config.USER.vipLevel))
                    {
                        labelVipPointsToReach.text = (vipInfo[i].maxPoint - Config.USER.vipPoint) + "";
                        labelVipPointsEarned.text = Config.USER.vipPoint + "";
                        spriteCurrentLv.spriteName = "vip_" + Config.USER.vipLevel.ToLower();
                        // The next-grade icon is fixed per case rather than read from the records,
                        // so the grade order is encoded in these sprite names.
                        spriteNextLv.spriteName = "vip_gold";
                        labelProgressTop.text = Config.USER.vipLevel;

                        labelProgressMid.text = (((float)Config.USER.vipPoint - (float)vipInfo[i].point) / ((float)vipInfo[i].maxPoint - (float)vipInfo[i].point) * 100f) + "%";
                        labelProgressBottom.text = (Config.USER.vipPoint - vipInfo[i].point) + " / " + (vipInfo[i].maxPoint - vipInfo[i].point);
                        progressVip.value = ((float)Config.USER.vipPoint - (float)vipInfo[i].point) / ((float)vipInfo[i].maxPoint - (float)vipInfo[i].point);
                    }

                    // From the second grade on, the threshold label shows the record's starting
                    // point.
                    labelSilverPoint.text = vipInfo[i].point + "";

                    labelChartSilver1.text = "x " + vipInfo[i].coinPurchaseBonus + "";
                    labelChartSilver2.text = "x " + vipInfo[i].dailyBonus + "";
                    labelChartSilver3.text = "x " + vipInfo[i].spinBonus + "";
                    labelChartSilver4.text = "x " + vipInfo[i].friendGiftBonus + "";
                    break;

                case "GOLD":
                    if (vipInfo[i].grade.Equals(Config.USER.vipLevel))
                    {
                        labelVipPointsToReach.text = (vipInfo[i].maxPoint - Config.USER.vipPoint) + "";
                        labelVipPointsEarned.text = Config.USER.vipPoint + "";
                        spriteCurrentLv.spriteName = "vip_" + Config.USER.vipLevel.ToLower();
                        spriteNextLv.spriteName = "vip_platinum";
                        labelProgressTop.text = Config.USER.vipLevel;

                        labelProgressMid.text = (((float)Config.USER.vipPoint - (float)vipInfo[i].point) / ((float)vipInfo[i].maxPoint - (float)vipInfo[i].point) * 100f) + "%";
                        labelProgressBottom.text = (Config.USER.vipPoint - vipInfo[i].point) + " / " + (vipInfo[i].maxPoint - vipInfo[i].point);
                        progressVip.value = ((float)Config.USER.vipPoint - (float)vipInfo[i].point) / ((float)vipInfo[i].maxPoint - (float)vipInfo[i].point);
                    }
                    labelGoldPoint.text = vipInfo[i].point + "";

                    labelChartGold1.text = "x " + vipInfo[i].coinPurchaseBonus + "";
                    labelChartGold2.text = "x " + vipInfo[i].dailyBonus + "";
                    labelChartGold3.text = "x " + vipInfo[i].spinBonus + "";
                    labelChartGold4.text = "x " + vipInfo[i].friendGiftBonus + "";
                    break;

                case "PLATINUM":
                    if (vipInfo[i].grade.Equals(Config.USER.vipLevel))
                    {
                        labelVipPointsToReach.text = (vipInfo[i].maxPoint - Config.USER.vipPoint) + "";
                        labelVipPointsEarned.text = Config.USER.vipPoint + "";
                        spriteCurrentLv.spriteName = "vip_" + Config.USER.vipLevel.ToLower();
                        spriteNextLv.spriteName = "vip_diamond";
                        labelProgressTop.text = Config.USER.vipLevel;

                        labelProgressMid.text = (((float)Config.USER.vipPoint - (float)vipInfo[i].point) / ((float)vipInfo[i].maxPoint - (float)vipInfo[i].point) * 100f) + "%";
                        labelProgressBottom.text = (Config.USER.vipPoint - vipInfo[i].point) + " / " + (vipInfo[i].maxPoint - vipInfo[i].point);
                        progressVip.value = ((float)Config.USER.vipPoint - (float)vipInfo[i].point) / ((float)vipInfo[i].maxPoint - (float)vipInfo[i].point);
                    }
                    labelPlatinumPoint.text = vipInfo[i].point + "";

                    labelChartPlatinum1.text = "x " + vipInfo[i].coinPurchaseBonus + "";
                    labelChartPlatinum2.text = "x " + vipInfo[i].dailyBonus + "";
                    labelChartPlatinum3.text = "x " + vipInfo[i].spinBonus + "";
                    labelChartPlatinum4.text = "x " + vipInfo[i].friendGiftBonus + "";
                    break;

                case "DIAMOND":
                    if (vipInfo[i].grade.Equals(Config.USER.vipLevel))
                    {
                        labelVipPointsToReach.text = (vipInfo[i].maxPoint - Config.USER.vipPoint) + "";
                        labelVipPointsEarned.text = Config.USER.vipPoint + "";
                        spriteCurrentLv.spriteName = "vip_" + Config.USER.vipLevel.ToLower();
                        spriteNextLv.spriteName = "vip_titanium";
                        labelProgressTop.text = Config.USER.vipLevel;
                        labelProgressMid.text = (((float)Config.USER.vipPoint - (float)vipInfo[i].point) / ((float)vipInfo[i].maxPoint - (float)vipInfo[i].point) * 100f) + "%";
                        labelProgressBottom.text = (Config.USER.vipPoint - vipInfo[i].point) + " / " + (vipInfo[i].maxPoint - vipInfo[i].point);
                        progressVip.value = ((float)Config.USER.vipPoint - (float)vipInfo[i].point) / ((float)vipInfo[i].maxPoint - (float)vipInfo[i].point);
                    }
                    labelDiamondPoint.text = vipInfo[i].point + "";

                    labelChartDiamond1.text = "x " + vipInfo[i].coinPurchaseBonus + "";
                    labelChartDiamond2.text = "x " + vipInfo[i].dailyBonus + "";
                    labelChartDiamond3.text = "x " + vipInfo[i].spinBonus + "";
                    labelChartDiamond4.text = "x " + vipInfo[i].friendGiftBonus + "";
                    break;

                case "TITANIUM":
                    if (vipInfo[i].grade.Equals(Config.USER.vipLevel))
                    {
                        // Top grade: there is no higher threshold, so the progress section is
                        // pinned to MAX, 100% and a full bar.
                        labelVipPointsToReach.text = "MAX";
                        labelVipPointsEarned.text = Config.USER.vipPoint + "";
                        spriteCurrentLv.spriteName = "vip_" + Config.USER.vipLevel.ToLower();
                        // The next-grade icon repeats the current top grade because there is
                        // nothing above it.
                        spriteNextLv.spriteName = "vip_titanium";
                        labelProgressTop.text = Config.USER.vipLevel;
                        labelProgressMid.text = "100%";
                        labelProgressBottom.text = "MAX";
                        progressVip.value = 1;
                    }
                    labelTitaniumPoint.text = vipInfo[i].point + "";

                    labelChartTitanium1.text = "x " + vipInfo[i].coinPurchaseBonus + "";
                    labelChartTitanium2.text = "x " + vipInfo[i].dailyBonus + "";
                    labelChartTitanium3.text = "x " + vipInfo[i].spinBonus + "";
                    labelChartTitanium4.text = "x " + vipInfo[i].friendGiftBonus + "";
                    break;

            }
        }
    }

    /// <summary>
    /// The order matters: comm must be set before GetVipInfo's reply arrives, and the overview tab
    /// is shown while the data loads.
    /// </summary>
    public void OpenPopup()
    {
        comm = this.GetComponent<CommonPopupScript>();
        comm.OpenPopup();
        // Resets the tabs, so the popup always reopens on the overview page.
        OnClickTabOverview();
        GetVipInfo();
    }

    /// <summary>
    /// Delegates to the shared popup frame; requires that OpenPopup has already assigned comm.
    /// </summary>
    public void ClosePopup()
    {
        comm.ClosePopup();
    }

    /// <summary>
    /// Switches the tab state so exactly one of the two tabs is on.
    /// </summary>
    public void OnClickTabOverview()
    {
        tabOverview.OnTab();
        tabBenefits.OffTab();
    }

    public void OnClickTabBenefits()
    {
        tabOverview.OffTab();
        tabBenefits.OnTab();
    }

    /// <summary>
    /// Opens the VIP FAQ page in the external browser.
    /// </summary>
    public void OnClickVipFaq()
    {
        Application.OpenURL("http://www.poker-club.example/poker_tutorial#vip");
    }

    /// <summary>
    /// Hands off to the chip store popup referenced in the inspector; this popup stays open.
    /// </summary>
    public void OnClickGetChips()
    {
        PopupChipStore.OpenPopup();
    }
}

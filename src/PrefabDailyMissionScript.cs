/*
 * Renders one daily-mission row: the reward, a localized description, a progress bar and the
 * collect button's state. The description text is picked by the row index, and its "%n" is filled
 * from Config.USER.dailyMission2 at that same index, not from the mission argument. The row then
 * takes one of three looks: collected, collectable or still in progress.
 */
using UnityEngine;

public class PrefabDailyMissionScript : MonoBehaviour {

    public UISprite spriteBg;

    public GameObject objCheck;
    public GameObject objCollect;
    public GameObject objCollected;
    public GameObject objBtnCollect;

    public UILabel labelProgress;
    public UILabel labelReward;
    public UILabel labelMission;

    public UISlider sliderProgress;

    /// <summary>
    /// idx must line up with Config.USER.dailyMission2. Any idx outside 0 to 5 leaves labelMission
    /// with whatever text it had.
    /// </summary>
    public void SetMission(int idx, JsonClass.DailyMission mission)
    {
        labelReward.text = "$"+Utils.ConvertChipsStringToString(mission.amt, 4);

        // Each index has its own localization key; the "%n" placeholder is replaced by that
        // mission's target count.
        switch (idx)
        {
            case 0:
                labelMission.text = Localization.Get("Popup_DailyMission_Mission2_0");
                labelMission.text = labelMission.text.Replace("%n", Config.USER.dailyMission2[0].maxPoint.ToString());
                break;
            case 1:
                labelMission.text = Localization.Get("Popup_DailyMission_Mission2_1");
                labelMission.text = labelMission.text.Replace("%n", Config.USER.dailyMission2[1].maxPoint.ToString());
                break;
            case 2:
                labelMission.text = Localization.Get("Popup_DailyMission_Mission2_2");
                labelMission.text = labelMission.text.Replace("%n", Config.USER.dailyMission2[2].maxPoint.ToString());
                break;
            case 3:
                labelMission.text = Localization.Get("Popup_DailyMission_Mission2_3");
                labelMission.text = labelMission.text.Replace("%n", Config.USER.dailyMission2[3].maxPoint.ToString());
                break;
            case 4:
                labelMission.text = Localization.Get("Popup_DailyMission_Mission2_4");
                labelMission.text = labelMission.text.Replace("%n", Config.USER.dailyMission2[4].maxPoint.ToString());
                break;
            case 5:
                labelMission.text = Localization.Get("Popup_DailyMission_Mission2_5");
                labelMission.text = labelMission.text.Replace("%n", Config.USER.dailyMission2[5].maxPoint.ToString());
                break;
        }
        

        // Collected: purple gradient and check mark. The button's pulse tween is stopped and its
        // scale reset to 1, its collider is disabled, and the progress bar is hidden.
        if (mission.isCollected)
        {
            // Colour channels are given as 0 to 255 values divided by 255f to get Unity's 0-to-1
            // range.
            spriteBg.gradientTop = new Color(54 / 255f, 35 / 255f, 81 / 255f, 255 / 255f);
            spriteBg.gradientBottom = new Color(93 / 255f, 49 / 255f, 118 / 255f, 255 / 255f);
            objCheck.SetActive(true);
            objCollect.SetActive(false);
            objCollected.SetActive(true);
            objBtnCollect.GetComponent<TweenScale>().enabled = false;
            objBtnCollect.transform.localScale = new Vector3(1,1,1);
            sliderProgress.gameObject.SetActive(false);
            objBtnCollect.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            spriteBg.gradientTop = new Color(46 / 255f, 46 / 255f, 46 / 255f, 255 / 255f);
            spriteBg.gradientBottom = new Color(70 / 255f, 70 / 255f, 70 / 255f, 255 / 255f);

            // Float division gives the bar's fill. Example: currPoint 3 and maxPoint 5 give 0.6,
            // with the label "3/5".
            sliderProgress.value = (float)mission.currPoint / (float)mission.maxPoint;
            labelProgress.text = mission.currPoint + "/" + mission.maxPoint;
            objCheck.SetActive(false);

            // The mission whose idx is 6 never shows a progress bar, even while it is in progress.
            if (mission.idx != 6)
            {
                sliderProgress.gameObject.SetActive(true);
            }
            else
            {
                sliderProgress.gameObject.SetActive(false);
            }

            // A collectable mission gets an enabled collider and a pulsing collect button.
            if (mission.isCollectable)
            {
                objBtnCollect.GetComponent<BoxCollider2D>().enabled = true;
                objCollect.SetActive(true);
                objCollected.SetActive(false);
                objBtnCollect.GetComponent<TweenScale>().enabled = true;
            }
            else
            {
                // Not yet collectable: both button captions are hidden and the button cannot be
                // clicked.
                objBtnCollect.GetComponent<BoxCollider2D>().enabled = false;
                objCollect.SetActive(false);
                objCollected.SetActive(false);
                objBtnCollect.GetComponent<TweenScale>().enabled = false;
            }
        }
    }
}

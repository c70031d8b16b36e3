/*
 * Fills the daily attendance bonus popup from Config.USER.attendance. Each day label shows its
 * reward, checked days are drawn opaque, and a day sprite animation is started. ClosePopup then
 * opens the success popup with the reward of the day stored in lastNo, so SetBonusPopup must run
 * before it.
 */
using UnityEngine;

public class PopupDailyBonus : MonoBehaviour
{
    private CommonPopupScript comm;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public GameObject[] spriteDailyBonusList;
    public UILabel[] labelDailyBonusList;

    public PopupSuccess PopupSuccess;

    /// <summary>
    /// Index of the last checked day in the record, or 0 when none is checked. ClosePopup reads it
    /// to pick the reward.
    /// </summary>
    private int lastNo;

    public void SetBonusPopup(){
        lastNo = 0;
        bool isAlreadySettingAnimation = false;

        // The loop runs over the label array, so the sprite, reward and record arrays need at
        // least as many entries.
        for (int i = 0; i < labelDailyBonusList.Length; i++)
        {
            labelDailyBonusList[i].text = Utils.ConvertChipsStringToString(Config.USER.attendance.reward[i].ToString(),2);
            spriteDailyBonusList[i].transform.localScale = new Vector3(1f, 1f, 1f);
            spriteDailyBonusList[i].GetComponent<UISpriteAnimation>().enabled = false;

            // The animated day is the last checked day before the first unchecked one, or day 0
            // when day 0 is unchecked. For the record checked, checked, unchecked, day 1 animates.
            // A checked day 6 is animated as well.
            if (Config.USER.attendance.record[i])
            {
                spriteDailyBonusList[i].GetComponent<UISprite>().alpha = 1f;
                lastNo = i;
                if (lastNo == 6)
                {
                    spriteDailyBonusList[6].GetComponent<UISpriteAnimation>().enabled = true;
                    spriteDailyBonusList[6].GetComponent<UISpriteAnimation>().Play();
                    isAlreadySettingAnimation = true;
                }
            }
            else if (lastNo == 0)
            {
                if (!isAlreadySettingAnimation)
                {
                    spriteDailyBonusList[0].GetComponent<UISpriteAnimation>().enabled = true;
                    spriteDailyBonusList[0].GetComponent<UISpriteAnimation>().Play();
                    isAlreadySettingAnimation = true;
                }
            }
            else
            {
                if (!isAlreadySettingAnimation)
                {
                    spriteDailyBonusList[lastNo].GetComponent<UISpriteAnimation>().enabled = true;
                    spriteDailyBonusList[lastNo].GetComponent<UISpriteAnimation>().Play();
                    isAlreadySettingAnimation = true;
                }
            }

        }
    }

    public void OpenPopup()
    {
        comm = GetComponent<CommonPopupScript>();
        comm.OpenPopup();

        SetBonusPopup();
    }

    public void ClosePopup()
    {
        comm = GetComponent<CommonPopupScript>();
        comm.ClosePopup();

        PopupSuccess.OpenPopup("D", string.Empty, string.Empty, string.Empty, Config.USER.attendance.reward[lastNo].ToString(), 0);
    }
}

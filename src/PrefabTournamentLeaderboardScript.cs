/*
 * Fills one full tournament leaderboard row. SetLeadersItem stores the player popup and ids,
 * chooses the rank display, sets the tournament medal and its effect, writes name, level and
 * score, hides the tier group, and starts loading the Facebook picture. Clicking the row later
 * opens the stored popup for the stored userId, so SetLeadersItem must run before the row can be
 * clicked.
 */
using UnityEngine;

public class PrefabTournamentLeaderboardScript : MonoBehaviour
{
    public GameObject objRanker;
    public GameObject objNonRanker;

    public UISprite spriteRankerGrade;
    public UILabel labelNonRankerGrade;
    public UITexture textureUserImage;
    public UILabel labelUserName;
    public UILabel labelUserLevel;
    public UILabel labelScore;

    public UILabel labelTier;
    public UISprite spriteTierBox;
    public UISprite spriteTierImage;

    public UISprite spriteMedal;
    public UISprite spriteMedalEffect;

    public GameObject objTier;
    
    public string userId;
    public string fbId;
    
    private PopupPlayerInfo PopupPlayerInfo;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
        
    }
    
    public void SetLeadersItem(PopupPlayerInfo childPopup, string tournamentName, string userId, string fbId, int grade, string userName, int level, string score, string tier)
    {
        // The popup reference is kept only so OnClickLeaderboardItem can use it; a row that was
        // never set has no popup.
        this.PopupPlayerInfo = childPopup;

        this.userId = userId;
        this.fbId = fbId;
        
        this.objRanker.SetActive(true);
        this.objNonRanker.SetActive(false);
        // Grades 0 to 4 map to medal icons 01 to 05. For example, grade 2 shows "icon_medal_03".
        if (grade == 0)
        {
            this.spriteRankerGrade.spriteName = "icon_medal_01";
        }
        else if (grade == 1)
        {
            this.spriteRankerGrade.spriteName = "icon_medal_02";
        }
        else if (grade == 2)
        {
            this.spriteRankerGrade.spriteName = "icon_medal_03";
        }
        else if (grade == 3)
        {
            this.spriteRankerGrade.spriteName = "icon_medal_04";
        }
        else if (grade == 4)
        {
            this.spriteRankerGrade.spriteName = "icon_medal_05";
        }
        else if (grade == -1)
        {
            // Only the non-ranker branches swap these objects; a grade from 0 to 4 keeps the
            // ranker shown above.
            this.objRanker.SetActive(false);
            this.objNonRanker.SetActive(true);
            this.labelNonRankerGrade.text = "-";
        }
        else {
            this.objRanker.SetActive(false);
            this.objNonRanker.SetActive(true);
            // Any other grade is printed as a number; for example, grade 7 shows "7".
            this.labelNonRankerGrade.text = grade + string.Empty;
        }
        
        // An unknown tournamentName keeps the current medal sprite, but the medal effect is still
        // applied to it below.
        switch (tournamentName)
        {
            case "PUMPJACK_GOLD":
                this.spriteMedal.spriteName = "medal_1";
                break;
            case "HIGH_ROLLER":
                this.spriteMedal.spriteName = "medal_2";
                break;
            case "RAMPAGE":
                this.spriteMedal.spriteName = "medal_3";
                break;
            case "MEGA_STACK":
                this.spriteMedal.spriteName = "medal_4";
                break;
            case "SHARK":
                this.spriteMedal.spriteName = "medal_5";
                break;
            case "PUMPJACK_PRO":
                this.spriteMedal.spriteName = "medal_6";
                break;
        }

        Utils.SetMedalEffect(this.spriteMedal, this.spriteMedalEffect);
        
        this.labelUserName.text = userName;
        this.labelUserLevel.text = level + string.Empty;
        // The score arrives as a string and is formatted by the shared chip formatter with 12 as
        // its second argument.
        this.labelScore.text = Utils.ConvertChipsStringToString(score, 12);

        // The tier group is always hidden here; nothing in this method fills the tier label or
        // sprites.
        this.objTier.SetActive(false);
        
        // The picture is only requested when an fbId is given; the download runs as a coroutine on
        // this row.
        if (fbId != null)
        {
            StartCoroutine(Utils.SetFacebookImage(fbId, textureUserImage));
        }
    }

    public void OnClickLeaderboardItem()
    {
        // The popup is opened with the id stored by the last SetLeadersItem call.
        PopupPlayerInfo.OpenPopup(this.userId);
    }
}

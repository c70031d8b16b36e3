/*
 * Fills one compact leaderboard row. It stores the popup and ids, sets the rank medal for grades 0
 * to 6, sets the tournament medal and its effect, writes name and score, and resets the picture
 * before loading a Facebook one. Clicking the row opens the player popup for the stored userId.
 */
using UnityEngine;

public class PrefabTournamentMiniLeaderboardScript : MonoBehaviour
{
    public UISprite spriteRankerGrade;
    public UITexture textureUserImage;
    public UILabel labelUserName;
    public UILabel labelScore;
    
    public UISprite spriteMedal;
    public UISprite spriteMedalEffect;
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
    
    public void SetLeadersItem(PopupPlayerInfo childPopup, string tournamentName, string userId, string fbId, int grade, string userName, string score)
    {
        // Besides serving clicks, this popup supplies the default picture used below, so it must
        // not be null.
        this.PopupPlayerInfo = childPopup;

        this.userId = userId;
        this.fbId = fbId;
        
        // Grades 0 to 6 map to icons 01 to 07; for example, grade 5 shows "icon_medal_06". Any
        // other grade leaves the previous icon.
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
        else if (grade == 5)
        {
            this.spriteRankerGrade.spriteName = "icon_medal_06";
        }
        else if (grade == 6)
        {
            this.spriteRankerGrade.spriteName = "icon_medal_07";
        }
        
        // The tournament-to-medal mapping must stay in step with PrefabTournamentLeaderboardScript.
        // An unknown tournament keeps the current sprite.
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
        // Unlike the full row, no level label or tier is shown here.
        this.labelScore.text = Utils.ConvertChipsStringToString(score, 12);
        
        // A null fbId keeps the default picture, so a recycled row never shows the previous
        // user's picture.
        this.textureUserImage.mainTexture = this.PopupPlayerInfo.defaultImage;
        if (fbId != null)
        {
            StartCoroutine(Utils.SetFacebookImage(fbId, textureUserImage));
        }
    }

    public void OnClickLeaderboardItem()
    {
        // This relies on SetLeadersItem having stored both the popup and the userId.
        PopupPlayerInfo.OpenPopup(this.userId);
    }
}

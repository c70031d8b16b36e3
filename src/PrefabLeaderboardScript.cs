/*
 * Fills one row of a leaderboard: the zero-based grade picks the medal or rank number and the
 * prize panel, then the type code picks how the score is shown. Because the type switch runs after
 * the grade checks, "P" and "C" rows hide a prize panel that grades 0 to 2 turned on.
 * OnClickLeaderboardItem opens the stored player's profile.
 */
using UnityEngine;
using SimpleJson;

public class PrefabLeaderboardScript : MonoBehaviour {

	public GameObject objRanker;
	public GameObject objNonRanker;
	public GameObject objLikeMark;

	public UISprite spriteRankerGrade;
	public UISprite spriteRing;
	public UISprite spriteRingEffect;

	public UILabel labelNonRankerGrade;

	public UITexture textureUserImage;
	public UISprite spriteEdge;
	public GameObject objEdgeStar1;
	public GameObject objEdgeStar2;
	public GameObject objEdgeStar3;

	public UILabel labelUserName;
	public UILabel labelUserLevel;
	public UILabel labelScore;
	public UILabel labelTier;

	public UILabel labelGrade;
	public UILabel labelPrize;

	public UISprite spriteTierBox;
	public UISprite spriteTierImage;
	public UISprite spritePrizeBox;
	public UISprite spritePrizeInnerBox;

	public GameObject objTier;
	public GameObject objPrize;

	public GameObject objProMark;
	
	public string userId;
	public string fbId;

	private PopupPlayerInfo PopupPlayerInfo;
	
	void Start() {
	}
	
	void Update() {
	}

	public void SetLeadersItem(PopupPlayerInfo childPopup, string type, string userId, string fbId, int grade, string userName, int level, string score, string tier, string prize, string city){
		this.PopupPlayerInfo = childPopup;

		this.userId = userId;
		this.fbId = fbId;

		// Grades 0 to 4 get medals and only 0 to 2 show a prize; -1 shows "-"; any other grade
		// shows grade + 1, e.g. grade 9 shows "10".
		if(grade.Equals(0)){
			this.spriteRankerGrade.spriteName = "icon_medal_01";
			this.objPrize.SetActive(true);
			Utils.SetPrize(grade, spritePrizeBox, spritePrizeInnerBox, labelGrade);
			this.labelPrize.text = "$" + Utils.ConvertChipsStringToString(prize, 3);
		}else if(grade.Equals(1)){
			this.spriteRankerGrade.spriteName = "icon_medal_02";
			this.objPrize.SetActive(true);
			Utils.SetPrize(grade, spritePrizeBox, spritePrizeInnerBox, labelGrade);
			this.labelPrize.text = "$" + Utils.ConvertChipsStringToString(prize, 3);
		}else if(grade.Equals(2)){
			this.spriteRankerGrade.spriteName = "icon_medal_03";
			this.objPrize.SetActive(true);
			Utils.SetPrize(grade, spritePrizeBox, spritePrizeInnerBox, labelGrade);
			this.labelPrize.text = "$" + Utils.ConvertChipsStringToString(prize, 3);
		}else if(grade.Equals(3)){
			this.spriteRankerGrade.spriteName = "icon_medal_04";
		}else if(grade.Equals(4)){
			this.spriteRankerGrade.spriteName = "icon_medal_05";
		}else if(grade.Equals(-1)){
			this.objRanker.SetActive(false);
			this.objNonRanker.SetActive(true);
			this.labelNonRankerGrade.text = "-";
		}else {
			this.objRanker.SetActive(false);
			this.objNonRanker.SetActive(true);
			this.labelNonRankerGrade.text = (grade + 1) + string.Empty;
		}

		this.labelUserName.text = userName;
		this.labelUserLevel.text = level + string.Empty;
		Utils.SetLevelSystem (level, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);

		// Score prefixes: "D" uses "$", "W" and "C" use "+", and "P" uses none and shows the like
		// mark; an unknown type leaves the score label untouched.
		switch(type){
		case "D":
			this.objLikeMark.SetActive(false);
			this.labelScore.text = "$" + Utils.ConvertChipsStringToString(score, 12);
			break;
		case "W":
			this.objLikeMark.SetActive(false);
			this.labelScore.text = "+" + Utils.ConvertChipsStringToString(score, 12);
			break;
		case "P":
			this.objPrize.SetActive(false);
			this.objLikeMark.SetActive(true);
			this.labelScore.text = Utils.ConvertChipsStringToString(score, 12);
			break;
		case "C":
			this.labelScore.text = "+" + Utils.ConvertChipsStringToString(score, 12);
			// For "C" the prize argument holds a count, not an amount: rows with 0 ≤ grade < count
			// get the ring, e.g. prize "3" rings grades 0, 1 and 2. A non-numeric prize makes
			// Convert.ToInt32 throw.
			int limitCnt = System.Convert.ToInt32(prize);
			if(grade < limitCnt && grade >= 0){
				this.spriteRing.gameObject.SetActive(true);
				Utils.SetRingAnimation(spriteRing, spriteRingEffect, city);
				
				// The pro mark shows only for the "MACAU" city, and only on ringed rows.
				if(city.Equals("MACAU")){
					this.objProMark.SetActive(true);
				}else{
					this.objProMark.SetActive(false);
				}
			}else{
				this.spriteRing.gameObject.SetActive(false);
			}
			this.objPrize.SetActive(false);
			break;
		}

		// The Facebook picture is fetched by a coroutine, and only when an fbId was passed.
		if (fbId != null) {
			StartCoroutine (Utils.SetFacebookImage (fbId, textureUserImage));
		}
	}

	public void OnClickLeaderboardItem(){
		this.PopupPlayerInfo.OpenPopup(this.userId);
	}
}

/*
 * Fills one mini-leaderboard row from the values given to SetLeadersItem and opens that user's
 * player popup when the row is clicked. The popup reference comes only from SetLeadersItem, so
 * that call must come before any click.
 */
using UnityEngine;
using SimpleJson;

public class PrefabMiniLeaderboardScript : MonoBehaviour {

	public UISprite spriteRankerGrade;
	public UITexture textureUserImage;
	public UISprite spriteEdge;
	public GameObject objEdgeStar1;
	public GameObject objEdgeStar2;
	public GameObject objEdgeStar3;
	public UILabel labelUserName;
	public UILabel labelScore;

	public string userId;
	public string fbId;

	private PopupPlayerInfo PopupPlayerInfo;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetLeadersItem(PopupPlayerInfo childPopup, string cityName, string userId, string fbId, int level, int grade, string userName, string score) {
		PopupPlayerInfo = childPopup;
		// The parameters share the fields' names, so "this." is what stores them.
		this.userId = userId;
		this.fbId = fbId;
		// Grades 0 to 6 map to icon_medal_01 through icon_medal_07; any other grade leaves
		// whatever sprite the row already showed.
		if(grade.Equals(0)) {
			spriteRankerGrade.spriteName = "icon_medal_01";
		} else if(grade.Equals(1)) {
			spriteRankerGrade.spriteName = "icon_medal_02";
		} else if(grade.Equals(2)) {
			spriteRankerGrade.spriteName = "icon_medal_03";
		} else if(grade.Equals(3)) {
			spriteRankerGrade.spriteName = "icon_medal_04";
		} else if(grade.Equals(4)) {
			spriteRankerGrade.spriteName = "icon_medal_05";
		} else if(grade.Equals(5)) {
			spriteRankerGrade.spriteName = "icon_medal_06";
		} else if(grade.Equals(6)) {
			spriteRankerGrade.spriteName = "icon_medal_07";
		}
		Utils.SetLevelSystem(level, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);
		labelUserName.text = userName;
		labelScore.text = "+" + Utils.ConvertChipsStringToString(score, 12);

		// The avatar load starts only for a non-null fbId; otherwise the texture keeps the image
		// it already had.
		if(fbId != null) {
			StartCoroutine(Utils.SetFacebookImage(fbId, textureUserImage));
		}
	}

	public void OnClickLeaderboardItem() {
		PopupPlayerInfo.OpenPopup(userId);
	}
}

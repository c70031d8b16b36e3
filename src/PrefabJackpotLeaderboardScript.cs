/*
 * Fills one jackpot leaderboard row with a player's level badge, name, score and Facebook picture,
 * and opens that player's profile on click; SetLeadersItem must run first to store the popup and
 * the ids.
 */
using UnityEngine;
using SimpleJson;

public class PrefabJackpotLeaderboardScript : MonoBehaviour {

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
	
	void Start() {
	}
	
	void Update() {
	}

	public void SetLeadersItem(PopupPlayerInfo childPopup, string userId, string fbId, int level, int grade, string userName, string score){
		this.PopupPlayerInfo = childPopup;

		this.userId = userId;
		this.fbId = fbId;

		Utils.SetLevelSystem (level, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);
		this.labelUserName.text = userName;
		this.labelScore.text = "$" + Utils.ConvertChipsStringToString(score, 12);

		// The picture loads in a coroutine only when a Facebook id is given.
		if (fbId != null) {
			StartCoroutine (Utils.SetFacebookImage (fbId, textureUserImage));
		}
	}

	public void OnClickLeaderboardItem(){
		this.PopupPlayerInfo.OpenPopup(this.userId);
	}

}

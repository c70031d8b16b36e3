/*
 * Builds one row of the local player's round log from a game result. SetMyLog adds the player's
 * five bet amounts, finds the user in the general and side winner lists and sums the matching
 * amounts, marks the row Win or Lose and counts wins on the side popup. It then copies the first
 * two sprite-name characters of each dealt player and banker card into the row's labels and icons.
 */
using UnityEngine;

public class PrefabMyLog : MonoBehaviour {
	public UILabel labelResult;
	public UILabel labelBetAmt;
	public UILabel labelEarnAmt;
	public UILabel[] labelPlayerCardNoList;
	public UILabel[] labelBankerCardNoList;
	public UISprite[] spritePlayerCardSymbolList;
	public UISprite[] spriteBankerCardSymbolList;

	private PopupSidePopup PopupSidePopup;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClickItem() {
		PopupSidePopup.CloseMyLog();
	}

	public void SetMyLog(PrefabUserScript me, JsonClass.GameResult gameResult, CardManager cardManager, PopupSidePopup sidePopup) {
		PopupSidePopup = sidePopup;

		ulong betAmt = 0;
		betAmt = me.bettedBankerAmt + me.bettedBPairAmt + me.bettedPlayerAmt + me.bettedPPairAmt + me.bettedTieAmt;
		labelBetAmt.text = Utils.ConvertChipsStringToString(betAmt.ToString(), 4);

		int generalWinnerIndex = - 1;
		// If the user id occurs more than once, the last match wins; -1 means absent. The amount
		// lists are read at the same index, so they must run parallel to the winner lists.
		for(int i = 0; i < gameResult.generalWinnerList.Length; i++) {
			if(gameResult.generalWinnerList[i].Equals(Config.USER.userId)) {
				generalWinnerIndex = i;
			}
		}

		int sideWinnerIndex = -1;
		for(int i = 0; i < gameResult.sideWinnerList.Length; i++) {
			if(gameResult.sideWinnerList[i].Equals(Config.USER.userId)) {
				sideWinnerIndex = i;
			}
		}

		ulong earnAmt = 0;
		if(generalWinnerIndex != -1) {
			earnAmt += Utils.ConvertChipsStringToUlong(gameResult.generalWinnerAmtList[generalWinnerIndex]);
		}
		if(sideWinnerIndex != -1) {
			earnAmt += Utils.ConvertChipsStringToUlong(gameResult.sideWinnerAmtList[sideWinnerIndex]);
		}
		// Earnings from either list, or both, give "Text_Win" and add one to myLogWinCnt; only
		// zero from both shows Lose.
		if(earnAmt.Equals(0)) {
			labelResult.text = Localization.Get("Text_Lose");
			labelEarnAmt.text = "0";
		} else {
			labelResult.text = Localization.Get("Text_Win");
			labelEarnAmt.text = Utils.ConvertChipsStringToString(earnAmt.ToString(), 4);
			PopupSidePopup.myLogWinCnt++;
		}

		string cardClass = string.Empty;
		string cardOrderNumber = "0";
		// Only cards flagged isDealing are written. The label and icon arrays share the card
		// lists' indices, so they need at least as many slots, and slots of undealt cards keep
		// whatever state they had.
		for(int i = 0; i < cardManager.objPlayerCardList.Length; i++) {
			if(cardManager.objPlayerCardList[i].GetComponent<PrefabTableCardScript>().isDealing) {
				cardOrderNumber = cardManager.objPlayerCardList[i].GetComponent<PrefabTableCardScript>().spriteCard.spriteName.Substring(0, 1);
				cardClass = cardManager.objPlayerCardList[i].GetComponent<PrefabTableCardScript>().spriteCard.spriteName.Substring(1, 1);
				// A "T" first character is shown as "0" in the single-character label.
				if(cardOrderNumber.Equals("T")) {
					cardOrderNumber = "0";
				}
				labelPlayerCardNoList[i].text = cardOrderNumber;
				spritePlayerCardSymbolList[i].spriteName = "my_icon_" + cardClass;
				labelPlayerCardNoList[i].gameObject.SetActive(true);
				spritePlayerCardSymbolList[i].gameObject.SetActive(true);
			}
		}

		for(int i = 0; i < cardManager.objBankerCardList.Length; i++) {
			if(cardManager.objBankerCardList[i].GetComponent<PrefabTableCardScript>().isDealing) {
				cardOrderNumber = cardManager.objBankerCardList[i].GetComponent<PrefabTableCardScript>().spriteCard.spriteName.Substring(0, 1);
				cardClass = cardManager.objBankerCardList[i].GetComponent<PrefabTableCardScript>().spriteCard.spriteName.Substring(1, 1);
				if(cardOrderNumber.Equals("T")) {
					cardOrderNumber = "0";
				}
				labelBankerCardNoList[i].text = cardOrderNumber;
				spriteBankerCardSymbolList[i].spriteName = "my_icon_" + cardClass;
				labelBankerCardNoList[i].gameObject.SetActive(true);
				spriteBankerCardSymbolList[i].gameObject.SetActive(true);
			}
		}

	}
}

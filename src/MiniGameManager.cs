/*
 * Runs a baccarat side game. Chip clicks set selectedChip, box clicks add it to bets checked
 * against GameManager.myBalance, and Deal sends the bets to the server. The reply sets the
 * balance, and its cards are set in turn while CalcHands keeps each side's score. The last banker
 * card shows the winner and starts a blinking highlight, and after six blinks InitMiniGame(false)
 * clears the table. SetBalance animates the balance label from prevBalance to each new value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EasyJSON;
using SimpleJson;
using System;

public class MiniGameManager : MonoBehaviour {

	public UILabel labelBalance,labelPlayerScore,labelBankerScore,labelTie,labelBanker,labelPlayer,labelWager,labelMent;
	public UISprite spritePlayerBox,spriteBankerBox,spriteTieBettingBoxL,spriteTieBettingBoxR,spriteBankerBettingBoxL,spriteBankerBettingBoxR,spritePlayerBettingBoxL,spritePlayerBettingBoxR;
	public GameObject objPlayerWin,objBankerWin,objTieWin,objBtnClear,objBtnDeal,objBtnTie,objBtnBanker,objBtnPlayer,objBalance;
	public PrefabMiniGameChip[] objChipList;

	public PrefabMiniGameCard[] objPlayerCardList;
	public PrefabMiniGameCard[] objBankerCardList;

	/// <summary>
	/// Value added per click on a betting box; 0 means no chip is chosen, and box clicks then do
	/// nothing.
	/// </summary>
	public ulong selectedChip;
	/// <summary>
	/// Bets of the current round. Banker and Player exclude each other; Tie can be combined with
	/// either.
	/// </summary>
	private ulong bettedTie = 0,bettedBanker = 0,bettedPlayer = 0;
	/// <summary>
	/// Server reply of the last deal; InitMiniGame(false) and RepeatHighLight read it, so both need
	/// a completed deal first.
	/// </summary>
	private JsonClass.BaccaratInfo baccaratInfo;
	private int highLightCnt=0;
	private bool highLightFlag=false;

	public ulong prevBalance;

	public int playerSum,bankerSum;
	// Use this for initialization
	void Start () {

		InitMiniGame(true);
	}
	
	void Update () {	
	}

	public void InitMiniGame(bool isStart) {

		SetButton(true);
		labelMent.text = Localization.Get("MiniGame_Title");
		// On start the balance comes from GameManager.myBalance; after a round it comes from the
		// server reply, which also wrote that value into GameManager.myBalance.
		if(isStart) {
			SetBalance(GameManager.myBalance);
		} else {
			SetBalance(baccaratInfo.chips);
		}

		highLightFlag = false;

		labelTie.text = Localization.Get("MiniGame_Text_Tie");
		labelBanker.text = Localization.Get("MiniGame_Text_Banker");
		labelPlayer.text = Localization.Get("MiniGame_Text_Player");
		labelWager.text = "$0";


		selectedChip = 0;
		bettedTie = 0;bettedBanker=0;bettedPlayer = 0;
		labelPlayerScore.text = "0";
		labelBankerScore.text = "0";
		playerSum = 0;
		bankerSum = 0;

		InitBettingBox();

		objTieWin.SetActive(false);
		objBankerWin.SetActive(false);
		objPlayerWin.SetActive(false);

		// Both card lists are indexed by the player list's length, so the banker list must be at
		// least as long.
		for(int i=0; i<objPlayerCardList.Length; i++) {
			objPlayerCardList[i].CollectCard(null);		
			objBankerCardList[i].CollectCard(null);		
		}
		for(int i=0; i<objChipList.Length; i++) {
			objChipList[i].DeSelectChip();
		}

		objBtnClear.GetComponent<BoxCollider2D>().enabled = true;
		objBtnDeal.GetComponent<BoxCollider2D>().enabled = true;
	}

	public void InitBettingBox() {
		spritePlayerBox.color = new Color(1f,1f,1f);
		spriteBankerBox.color = new Color(1f,1f,1f);

		spriteTieBettingBoxL.color =new Color(1f,1f,1f);
		spriteTieBettingBoxR.color =new Color(1f,1f,1f);
		spritePlayerBettingBoxL.color =new Color(1f,1f,1f);
		spritePlayerBettingBoxR.color =new Color(1f,1f,1f);
		spriteBankerBettingBoxL.color =new Color(1f,1f,1f);
		spriteBankerBettingBoxR.color =new Color(1f,1f,1f);
	}

	public void SetBalance(string balance) {
		// The label counts from prevBalance to the new value; Convert.ToUInt64 throws
		// FormatException on a string that is not a plain unsigned number.
		StartCoroutine(IncrementAnimation(prevBalance,Convert.ToUInt64(balance),labelBalance,9));
		prevBalance = Convert.ToUInt64(balance);
	}
	public void SetWager() {
		labelWager.text = "$"+Utils.ConvertChipsStringToString((bettedTie+bettedBanker+bettedPlayer).ToString(),3);
	}

	public void SetWinner(string winner) {
		objPlayerWin.SetActive(false);
		objBankerWin.SetActive(false);
		objTieWin.SetActive(false);
		switch(winner) {
		case "T":
			objTieWin.SetActive(true);
			break;
		case "B":
			objBankerWin.SetActive(true);
			break;
		case "P":
			objPlayerWin.SetActive(true);
			break;
		}
	}

	public void SetNotEnoughChips() {
		labelBalance.color = new Color(1f,0f,0f);
		// Flashes the balance red while it shakes, then restores white and rewinds the tween for
		// the next shake.
		objBalance.GetComponent<TweenPosition>().SetOnFinished(()=>{
			labelBalance.color = new Color(1f,1f,1f);
			objBalance.GetComponent<TweenPosition>().ResetToBeginning();
		});
		objBalance.GetComponent<TweenPosition>().PlayForward();
	}

	public void OnClickTie() {
		if(selectedChip!=0) {
			// The new chip must fit in the balance beside all bets already placed. Example:
			// balance 5000, banker bet 3000 and chip 1000 give 4000, which fits, so the bet is
			// taken; a 10000 chip is refused.
			if(Utils.ConvertChipsStringToUlong(GameManager.myBalance)>=(bettedTie+bettedBanker+bettedPlayer+selectedChip)) {
				bettedTie += selectedChip;
				labelTie.text = Utils.ConvertChipsStringToString(bettedTie.ToString(),4);
				spriteTieBettingBoxL.color = new Color(255f/255f,73f/255f,1f/255f);
				spriteTieBettingBoxR.color = new Color(255f/255f,73f/255f,1f/255f);

				// Only the shown balance drops; GameManager.myBalance stays as it is until the
				// server replies to Deal.
				ulong leftBalance = Utils.ConvertChipsStringToUlong(GameManager.myBalance)-(bettedTie+bettedBanker+bettedPlayer);
				SetBalance(leftBalance.ToString());
				SetWager();
			} else {
				SetNotEnoughChips();
			}
		}
	}
	public void OnClickBanker() {
		if(selectedChip!=0) {
			if(Utils.ConvertChipsStringToUlong(GameManager.myBalance)>=(bettedTie+bettedBanker+bettedPlayer+selectedChip)) {
				// Betting on Banker drops any Player bet and clears its label and box colour; the
				// Tie bet stays.
				labelPlayer.text = Localization.Get("MiniGame_Text_Player");
				bettedPlayer = 0;
				bettedBanker += selectedChip;
				labelBanker.text = Utils.ConvertChipsStringToString(bettedBanker.ToString(),4);
				spriteBankerBettingBoxL.color = new Color(255f/255f,73f/255f,1f/255f);
				spriteBankerBettingBoxR.color = new Color(255f/255f,73f/255f,1f/255f);
				spritePlayerBettingBoxL.color = new Color(1f,1f,1f);
				spritePlayerBettingBoxR.color = new Color(1f,1f,1f);


				ulong leftBalance = Utils.ConvertChipsStringToUlong(GameManager.myBalance)-(bettedTie+bettedBanker+bettedPlayer);
				SetBalance(leftBalance.ToString());
				SetWager();
			} else {
				SetNotEnoughChips();
			}
		}
	}
	public void OnClickPlayer() {
		if(selectedChip!=0) {
			if(Utils.ConvertChipsStringToUlong(GameManager.myBalance)>=(bettedTie+bettedBanker+bettedPlayer+selectedChip)) {
				labelBanker.text = Localization.Get("MiniGame_Text_Banker");
				bettedBanker = 0;
				bettedPlayer += selectedChip;
				labelPlayer.text = Utils.ConvertChipsStringToString(bettedPlayer.ToString(),4);
				spritePlayerBettingBoxL.color = new Color(255f/255f,73f/255f,1f/255f);
				spritePlayerBettingBoxR.color = new Color(255f/255f,73f/255f,1f/255f);
				spriteBankerBettingBoxL.color = new Color(1f,1f,1f);
				spriteBankerBettingBoxR.color = new Color(1f,1f,1f);

				ulong leftBalance = Utils.ConvertChipsStringToUlong(GameManager.myBalance)-(bettedTie+bettedBanker+bettedPlayer);
				SetBalance(leftBalance.ToString());
				SetWager();
			} else {
				SetNotEnoughChips();
			}
		}		
	}

	public void SetButton(bool tf) {
		objBtnClear.GetComponent<BoxCollider2D>().enabled = tf;
		objBtnDeal.GetComponent<BoxCollider2D>().enabled = tf;
		objBtnTie.GetComponent<BoxCollider2D>().enabled = tf;
		objBtnBanker.GetComponent<BoxCollider2D>().enabled = tf;
		objBtnPlayer.GetComponent<BoxCollider2D>().enabled = tf;
	}
	
	/// <summary>
	/// Returns all bets and shows the full balance again; the selected chip stays selected.
	/// </summary>
	public void OnClickClear() {
		labelMent.text = Localization.Get("MiniGame_Title");
		labelTie.text = Localization.Get("MiniGame_Text_Tie");
		labelBanker.text = Localization.Get("MiniGame_Text_Banker");
		labelPlayer.text = Localization.Get("MiniGame_Text_Player");
		labelWager.text = "$0";

		bettedTie = 0;bettedBanker=0;bettedPlayer = 0;

		spriteTieBettingBoxL.color =new Color(1f,1f,1f);
		spriteTieBettingBoxR.color =new Color(1f,1f,1f);
		spritePlayerBettingBoxL.color =new Color(1f,1f,1f);
		spritePlayerBettingBoxR.color =new Color(1f,1f,1f);
		spriteBankerBettingBoxL.color =new Color(1f,1f,1f);
		spriteBankerBettingBoxR.color =new Color(1f,1f,1f);

		SetBalance(GameManager.myBalance);
		SetWager();
	}

	public void StartHighLight() {
		// The guard keeps a second call from starting another repeating timer, which would double
		// the blink rate and the count.
		if(!IsInvoking("RepeatHighLight")) {
			InvokeRepeating("RepeatHighLight",0.0f,0.8f);
		}
	}

	public void RepeatHighLight() {		
		// Toggles the winning side between orange and white every 0.8 seconds; InitMiniGame left
		// highLightFlag false, so the first tick, at 0 seconds, turns it orange.
		switch(baccaratInfo.winner) {
		case "P":
			if(highLightFlag) {
				highLightFlag = false;
				objPlayerWin.SetActive(true);
				spritePlayerBox.color = new Color(1f,1f,1f);
				spritePlayerBettingBoxL.color =new Color(1f,1f,1f);
				spritePlayerBettingBoxR.color =new Color(1f,1f,1f);
			} else {
				highLightFlag = true;
				objPlayerWin.SetActive(true);
				spritePlayerBox.color = new Color(255f/255f,73f/255f,1f/255f);
				spritePlayerBettingBoxL.color =new Color(255f/255f,73f/255f,1f/255f);
				spritePlayerBettingBoxR.color =new Color(255f/255f,73f/255f,1f/255f);
			}
			break;
		case "B":
			if(highLightFlag) {
				highLightFlag = false;
				objBankerWin.SetActive(true);
				spriteBankerBox.color = new Color(1f,1f,1f);
				spriteBankerBettingBoxL.color =new Color(1f,1f,1f);
				spriteBankerBettingBoxR.color =new Color(1f,1f,1f);
			} else {
				highLightFlag = true;
				objBankerWin.SetActive(true);
				spriteBankerBox.color = new Color(255f/255f,73f/255f,1f/255f);
				spriteBankerBettingBoxL.color =new Color(255f/255f,73f/255f,1f/255f);
				spriteBankerBettingBoxR.color =new Color(255f/255f,73f/255f,1f/255f);
			}
			break;
		case "T":
			if(highLightFlag) {
				highLightFlag = false;
				objTieWin.SetActive(true);
				spriteTieBettingBoxL.color =new Color(1f,1f,1f);
				spriteTieBettingBoxR.color =new Color(1f,1f,1f);
			} else {
				highLightFlag = true;
				objTieWin.SetActive(true);
				spriteTieBettingBoxL.color =new Color(255f/255f,73f/255f,1f/255f);
				spriteTieBettingBoxR.color =new Color(255f/255f,73f/255f,1f/255f);
			}
			break;
		}

		// The count reaches 6 on the sixth tick, at 4.0 seconds, which stops the timer and resets
		// the table for the next round.
		highLightCnt++;
		if(highLightCnt>5) {
			highLightCnt = 0;
			CancelInvoke("RepeatHighLight");
			InitMiniGame(false);
		}
	}

	/// <summary>
	/// The server deals the round and pays it out. The banker's cards turn after the player's, and
	/// the winner is shown once the last of them is face up.
	/// </summary>
	public void OnClickDeal() {
		// Buttons stay off until the reply; a refused deal turns them back on, an accepted one
		// only when the highlight ends through InitMiniGame.
		SetButton(false);

		// Bets are sent as decimal strings under the keys P, B and T; a side without a bet sends
		// "0".
		JsonObject p = new JsonObject();
		p.Add("P", bettedPlayer.ToString());
		p.Add("B", bettedBanker.ToString());
		p.Add("T", bettedTie.ToString());

		WbcManager.socket.Request(Config.ROUTE_RCV_MINIGAME, p, (obj) => {
			Debug.Log("ROUTE_RCV_MINIGAME " + obj);

			baccaratInfo = Serializer.Deserialize<JsonClass.BaccaratInfo>(obj);
			// The server's balance is taken as the new balance whether or not the deal was
			// accepted.
			GameManager.myBalance = baccaratInfo.chips;
			// a refused deal (no bet, or more than the balance) deals nothing
			if(!baccaratInfo.result) {
				SetButton(true);
				return;
			}

			// Player card i is set with a delay of 0.3*(i+1) seconds and adds its value to the
			// player score in its callback.
			for(int i=0; i<baccaratInfo.pCards.Length; i++) {
				// Copied per iteration so each callback sees its own card, not the shared loop
				// variable.
				string card = baccaratInfo.pCards[i];
				objPlayerCardList[i].SetCard(0.3f*(i+1), card, ()=>{
					CalcHands("P", card);
				});
			}
			for(int i=0; i<baccaratInfo.bCards.Length; i++) {
				string card = baccaratInfo.bCards[i];
				bool isLast = i == baccaratInfo.bCards.Length-1;
				// Banker delays continue after the player cards: with two player cards the banker
				// cards get 0.9, 1.2 and 1.5 seconds, so the banker's last card is the final one
				// set.
				objBankerCardList[i].SetCard(0.3f*(baccaratInfo.pCards.Length+i+1), card, ()=>{
					CalcHands("B", card);
					if(isLast) {
						SetWinner(baccaratInfo.winner);
						SetYouWon(baccaratInfo.winAmt);
						StartHighLight();
					}
				});
			}
		});
	}

	public void SetYouWon(string amt) {

		// A win of exactly "0" keeps the title text; otherwise %n in the localized text becomes
		// the formatted amount.
		if(!amt.Equals("0")) {
			labelMent.text = Localization.Get("Text_YouWon");
			labelMent.text = labelMent.text.Replace("%n",Utils.ConvertChipsStringToString(amt,10));
		}
	}

	public void CalcHands(string division,string card) {
		int calcNo = 0;
		// Only the first character is read: A counts 1, 2 to 9 their face value, T, J, Q and K
		// count 0, and any other character counts 0.
		switch(card.Substring(0,1)) {
			case "A": calcNo = 1; break;
			case "2": calcNo = 2; break;
			case "3": calcNo = 3; break;
			case "4": calcNo = 4; break;
			case "5": calcNo = 5; break;
			case "6": calcNo = 6; break;
			case "7": calcNo = 7; break;
			case "8": calcNo = 8; break;
			case "9": calcNo = 9; break;
			case "T": calcNo = 0; break;
			case "J": calcNo = 0; break;
			case "Q": calcNo = 0; break;
			case "K": calcNo = 0; break;
		}

		// Scores are kept modulo 10 as each card lands. Example: 7 then 8 gives 15 % 10 = 5; a
		// third card 9 gives 14 % 10 = 4. An unknown division changes nothing.
		switch(division) {
		case "P":
			playerSum += calcNo;
			playerSum = playerSum%10;
			labelPlayerScore.text = playerSum.ToString();
			break;
		case "B":
			bankerSum += calcNo;
			bankerSum = bankerSum%10;
			labelBankerScore.text = bankerSum.ToString();
			break;
		}
	}

	public void OnClickedChip(GameObject objChip) {
		for(int i=0; i<objChipList.Length; i++) {
			objChipList[i].DeSelectChip();
		}
		// The chip's value comes from its object name; a name not listed keeps the previous
		// selectedChip while still marking the clicked chip.
		switch(objChip.name) {
			case "SpriteChip100":
				selectedChip = 100;
				break;
			case "SpriteChip1k":
				selectedChip = 1000;
				break;
			case "SpriteChip10k":
				selectedChip = 10000;
				break;
			case "SpriteChip100k":
				selectedChip = 100000;
				break;
			case "SpriteChip1m":
				selectedChip = 1000000;
				break;
		}
		objChip.GetComponent<PrefabMiniGameChip>().SelectChip();
	}
	
	// Helpers ///////////////////////////////////////////////////////////////////
	public IEnumerator IncrementAnimation(ulong oldValue, ulong newValue, UILabel labelChips, int digitNum)
	{
		string chips = "0";
		ulong diff = 0;
		bool isIncrease = newValue>=oldValue;

		if(newValue>=oldValue) {
			diff = newValue-oldValue;
		} else {
			diff = oldValue-newValue;
		}
		// The difference is split into 20 integer steps and the last step snaps to newValue,
		// absorbing the remainder. Example: 1000 to 1057 gives step 2, so step 19 shows 1038 and
		// step 20 shows 1057.
		ulong increValue = diff/20;
		
		for(int i=0; i < 20; i++){
			ulong value = isIncrease ? oldValue+increValue : oldValue-increValue;
			chips = value.ToString();
			labelChips.text = "$"+Utils.ConvertChipsStringToString(chips,digitNum)+(string.Empty);
			oldValue = value;
			
			if(i==19) {
				labelChips.text = "$"+Utils.ConvertChipsStringToString(newValue.ToString(),digitNum)+(string.Empty);
				chips = newValue.ToString();
			}
			
			yield return new WaitForSeconds(0.01F);
		}
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJson;

/// <summary>
/// The betting table: table info, betting timer, bet spots and chips, Deal/Rebet/Clear buttons,
/// squeeze markers, card scores, result highlights and the jackpot meter.
/// Spots are indexed P, B, T, PP, BP; card slots P1, P2, PT, B1, B2, BT.
/// </summary>
public class TableManager : MonoBehaviour {

	static readonly string[] SPOTS = { "P", "B", "T", "PP", "BP" };
	static readonly string[] CARD_SLOTS = { "P1", "P2", "PT", "B1", "B2", "BT" };
	static readonly ulong[] CHIP_VALUES = { 100, 1000, 10000, 100000, 1000000 };

	public GameManager GameManager;
	public PopupScoreboard Scoreboard;

	public UILabel labelCity, labelStake, labelMinMax, labelSqueeze;
	public UILabel labelBettingTime, labelRemainedCardCnt, labelBetMent;
	public UILabel labelPlayerScore, labelBankerScore, labelJackpot;
	public GameObject objBetMent, objMarkerP, objMarkerB;
	public GameObject objBtnRebet, objBtnDeal, objBtnClear;
	public UISlider sliderJackpot;

	// 5 chips (100, 1k, 10k, 100k, 1m), 5 spots (P, B, T, PP, BP)
	public GameObject[] objChipList;
	public UISprite[] spriteSpotList;
	public UILabel[] labelSpotList;

	public int jackpotWinCnt = 0;
	public int jackpotTotalCnt = 7;
	public int playCnt = 0;
	public bool scoreTransaction = false;

	public ulong selectedChip = 0;

	string city;
	string jackpotPoint = "0";
	int remainedCardCnt = 0;
	float bettingLeftTime = 0;

	ulong[,] seatBets = new ulong[7, 5];
	ulong[] myBets = new ulong[5];
	ulong[] prevBets = new ulong[5];
	int[] scores = { -1, -1, -1, -1, -1, -1 };

	PrefabUserScript markerPUser, markerBUser;

	bool[] highLightSpots = new bool[5];
	bool highLightFlag = false;
	int highLightCnt = 0;

	void Update() {
		if (GameManager.isBettingTime) {
			bettingLeftTime = Math.Max(0f, bettingLeftTime - Time.deltaTime * 1000f);
			labelBettingTime.text = ((int)Math.Ceiling(bettingLeftTime / 1000f)).ToString();
		}
	}

	public void SetTable(JsonClass.TableInfo tableInfo) {
		city = tableInfo.city;

		if (city != null) {
			// every join ends here, so the lobby comes back on this table's group
			Config.PREV_PLAYING_TABLE = Array.FindIndex(Config.GROUP_LIST, g => g.city.Equals(city)) + string.Empty;
			labelCity.text = city.ToUpper().Replace("_", " ");
			labelStake.text = tableInfo.stake;
			labelMinMax.text = "$" + Utils.ConvertChipsStringToString(tableInfo.min, 3) + " - $" + Utils.ConvertChipsStringToString(tableInfo.max, 3);

			if (tableInfo.uncoverMode.Equals(0))
				labelSqueeze.text = Localization.Get("Text_Uncover_Squeeze");
			else labelSqueeze.text = Localization.Get("Text_Uncover_Auto");
		}

		// neutral until the next EVT_STARTBET
		SetBettingTime(false, 0);
		SetBtn("DEALorREBET", true, false);
		SetBtn("CLEAR", true, false);
		SetJackpotProgress(false);
	}

	#region BETTING

	public void OnClickChip(GameObject objChip) {
		for (int i = 0; i < objChipList.Length; i++) {
			if (objChipList[i] == objChip) {
				selectedChip = CHIP_VALUES[i];
				objChipList[i].transform.localScale = new Vector3(1.2f, 1.2f, 1f);
			} else {
				objChipList[i].transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioChip();
	}

	public void OnClickBetP() { Betting("P"); }
	public void OnClickBetB() { Betting("B"); }
	public void OnClickBetT() { Betting("T"); }
	public void OnClickBetPP() { Betting("PP"); }
	public void OnClickBetBP() { Betting("BP"); }

	/// <summary>
	/// Sends one chip on a spot. My seat's balance (the server takes each bet off at once) must
	/// cover the chip; the seat and the spot change only when EVT_BETTED comes back.
	/// </summary>
	void Betting(string where) {
		if (!GameManager.isBettingTime || selectedChip == 0)
			return;

		if (!IsEnoughChips(selectedChip))
			return;

		Utils.Vibrate();
		SendBetting(where, selectedChip.ToString(), null);
	}

	bool IsEnoughChips(ulong amt) {
		PrefabUserScript me = GameManager.GetUserObject(Config.USER.userId);
		if (me == null)
			return false;

		if (Utils.ConvertChipsStringToUlong(me.userBalance) < amt) {
			SetBetMent(Localization.Get("Text_NotEnoughChips"));
			return false;
		}
		return true;
	}

	void SendBetting(string where, string amt, Action cb) {
		JsonObject p = new JsonObject();
		p.Add("userId", Config.USER.userId);
		p.Add("where", where);
		p.Add("amt", amt);

		WbcManager.socket.Request(Config.ROUTE_RCV_ONBETTING, p,
			obj => {
				Debug.Log("ROUTE_RCV_ONBETTING " + obj);
				if (cb != null)
					cb();
			});
	}

	/// <summary>
	/// Places last round's bets again, one spot after another; cb runs after the last reply.
	/// </summary>
	public void Rebet(Action cb) {
		List<int> spotList = new List<int>();
		for (int i = 0; i < SPOTS.Length; i++) {
			if (prevBets[i] > 0)
				spotList.Add(i);
		}

		if (!IsEnoughChips(Sum(prevBets)))
			return;

		SendRebet(spotList, 0, cb);
	}

	void SendRebet(List<int> spotList, int n, Action cb) {
		if (n >= spotList.Count) {
			if (cb != null)
				cb();
			return;
		}
		SendBetting(SPOTS[spotList[n]], prevBets[spotList[n]].ToString(), () => {
			SendRebet(spotList, n + 1, cb);
		});
	}

	/// <summary>
	/// Echo of EVT_BETTED: amt is the seat's total on that spot. CL takes the seat's chips off the
	/// table, EN changes nothing here.
	/// </summary>
	public void BettingChipsUI(string userObjName, string where, string amt) {
		int seat = 0;
		for (int i = 0; i < GameManager.UserObjList.Length; i++) {
			if (GameManager.UserObjList[i].gameObject.name.Equals(userObjName))
				seat = i;
		}
		bool isMe = Config.USER.userId.Equals(GameManager.UserObjList[seat].userId);

		if (where.Equals("CL")) {
			ClearTable(seat);
			if (isMe) {
				myBets = new ulong[5];
				if (GameManager.isBettingTime)
					SetBtn("DEALorREBET", true, true);
			}
			return;
		}

		int spot = Array.IndexOf(SPOTS, where);
		if (spot < 0)
			return;

		seatBets[seat, spot] = Utils.ConvertChipsStringToUlong(amt);
		SetSpotLabel(spot);

		if (isMe) {
			myBets[spot] = seatBets[seat, spot];
			if (objBtnRebet.activeSelf)
				SetBtn("DEAL", true, true);
		}
	}

	void SetSpotLabel(int spot) {
		ulong total = 0;
		for (int i = 0; i < seatBets.GetLength(0); i++)
			total += seatBets[i, spot];

		if (total > 0)
			labelSpotList[spot].text = "$" + Utils.ConvertChipsStringToString(total.ToString(), 4);
		else labelSpotList[spot].text = string.Empty;
	}

	ulong Sum(ulong[] bets) {
		ulong sum = 0;
		for (int i = 0; i < bets.Length; i++)
			sum += bets[i];
		return sum;
	}

	#endregion

	public void SetBettingTime(bool tf, int time) {
		GameManager.isBettingTime = tf;
		bettingLeftTime = time;

		labelBettingTime.text = ((int)Math.Ceiling(time / 1000f)).ToString();
		labelBettingTime.gameObject.SetActive(tf);
		if (tf)
			SetBetMent(string.Empty);
	}

	/// <summary>
	/// tf shows the button, isEnabled makes it tappable. DEALorREBET shows Rebet while last round's
	/// bets are remembered and none is placed yet, else Deal.
	/// </summary>
	public void SetBtn(string btnName, bool tf, bool isEnabled) {
		switch (btnName) {
		case "DEALorREBET":
			bool isRebet = Sum(prevBets) > 0 && Sum(myBets) == 0;
			SetBtnState(objBtnRebet, tf && isRebet, isEnabled);
			SetBtnState(objBtnDeal, tf && !isRebet, isEnabled);
			break;
		case "DEAL":
			SetBtnState(objBtnRebet, false, isEnabled);
			SetBtnState(objBtnDeal, tf, isEnabled);
			break;
		case "CLEAR":
			SetBtnState(objBtnClear, tf, isEnabled);
			break;
		}
	}

	void SetBtnState(GameObject objBtn, bool tf, bool isEnabled) {
		objBtn.SetActive(tf);
		objBtn.GetComponent<BoxCollider2D>().enabled = isEnabled;
		objBtn.GetComponent<UISprite>().alpha = isEnabled ? 1f : 66f / 255f;
	}

	public void SetRemainedCardCnt(int cnt) {
		remainedCardCnt = cnt;
		labelRemainedCardCnt.text = remainedCardCnt.ToString();
	}

	// one card has left the shoe
	public void SetRemainedCardCnt() {
		if (remainedCardCnt > 0)
			remainedCardCnt--;
		labelRemainedCardCnt.text = remainedCardCnt.ToString();
	}

	public void SetBetMent(string ment) {
		labelBetMent.text = ment;
		objBetMent.SetActive(ment != string.Empty);
	}

	public void SetMarker(PrefabUserScript playerUser, PrefabUserScript bankerUser) {
		MoveMarker(objMarkerP, markerPUser, playerUser);
		MoveMarker(objMarkerB, markerBUser, bankerUser);
		markerPUser = playerUser;
		markerBUser = bankerUser;
	}

	void MoveMarker(GameObject objMarker, PrefabUserScript prevUser, PrefabUserScript user) {
		if (user == null) {
			objMarker.SetActive(false);
			return;
		}
		if (user == prevUser && objMarker.activeSelf)
			return;

		TweenPosition tween = objMarker.GetComponent<TweenPosition>();
		tween.from = objMarker.activeSelf ? objMarker.transform.localPosition : user.transform.localPosition;
		tween.to = user.transform.localPosition;
		tween.duration = 0.3f;
		tween.ResetToBeginning();
		objMarker.SetActive(true);
		tween.PlayForward();
	}

	/// <summary>
	/// Card values arrive one slot at a time; each side shows its sum mod 10. Once the result has
	/// put the final scores up, late values are stored but not drawn.
	/// </summary>
	public void SetScore(string where, int value) {
		int idx = Array.IndexOf(CARD_SLOTS, where);
		if (idx < 0)
			return;
		scores[idx] = value;

		if (!scoreTransaction) {
			labelPlayerScore.text = SideScore(0);
			labelBankerScore.text = SideScore(3);
		}
	}

	string SideScore(int from) {
		int sum = 0;
		bool isOpened = false;
		for (int i = from; i < from + 3; i++) {
			if (scores[i] >= 0) {
				sum += scores[i];
				isOpened = true;
			}
		}
		return isOpened ? (sum % 10).ToString() : string.Empty;
	}

	public void SetHighlights(JsonClass.GameResult result) {
		SoundsManager SoundsManager = GameObject.Find("SoundsManager").GetComponent<SoundsManager>();

		int win = Array.IndexOf(SPOTS, result.winner);
		highLightSpots = new bool[5];
		if (win >= 0)
			highLightSpots[win] = true;
		highLightSpots[3] = result.pp;
		highLightSpots[4] = result.bp;
		highLightCnt = 0;
		highLightFlag = false;
		CancelInvoke("RepeatHighLight");
		InvokeRepeating("RepeatHighLight", 0f, 0.8f);

		labelPlayerScore.text = result.playerSum.ToString();
		labelBankerScore.text = result.bankerSum.ToString();
		scoreTransaction = true;

		// the round in the side log, its winner in yellow as a chat line's nick: "BANKER : P 1 - B 5"
		string winnerText = Localization.Get(result.winner == "P" ? "MiniGame_Text_Player" : result.winner == "B" ? "MiniGame_Text_Banker" : "MiniGame_Text_Tie");
		GameManager.WbcManager.PopupSidePopup.InputLog(winnerText + " : P " + result.playerSum + " - B " + result.bankerSum, winnerText + " : ");
		GameManager.WbcManager.PopupSidePopup.AddLog(false);

		switch (result.winner) {
		case "P":
			SoundsManager.PlayDealerPlayerWins();
			break;
		case "B":
			SoundsManager.PlayDealerBankerWins();
			break;
		case "T":
			SoundsManager.PlayTie();
			break;
		}
		if (result.pp)
			SoundsManager.PlayDealerPP();
		if (result.bp)
			SoundsManager.PlayDealerBP();
		if (scores[2] < 0 && scores[5] < 0 && (result.playerSum >= 8 || result.bankerSum >= 8))
			SoundsManager.PlayNatural();

		// general and side payouts, summed per user
		Dictionary<string, ulong> winList = new Dictionary<string, ulong>();
		AddWinners(winList, result.generalWinnerList, result.generalWinnerAmtList);
		AddWinners(winList, result.sideWinnerList, result.sideWinnerAmtList);

		foreach (KeyValuePair<string, ulong> winner in winList) {
			PrefabUserScript user = GameManager.GetUserObject(winner.Key);
			if (user != null)
				user.OnWinnerEffect(winner.Value.ToString());
		}

		if (winList.Count > 0)
			SoundsManager.PlayWinnerSounds(new List<string>(winList.Keys).ToArray());

		// jackpot meter: hands I bet on and came out ahead in a row; a hand not won starts it again
		if (Sum(myBets) > 0) {
			ulong won = 0;
			winList.TryGetValue(Config.USER.userId, out won);

			if (won > LostStake(result) && jackpotWinCnt < jackpotTotalCnt) {
				jackpotWinCnt++;
				if (jackpotWinCnt == jackpotTotalCnt) {
					GameManager.GetUserObject(Config.USER.userId).OnJackpotEffect();
					GameManager.WbcManager.PopupJackpotWin.OpenPopup(city, jackpotPoint);
				}
			} else {
				jackpotWinCnt = 0;
			}
			SetJackpotProgress(true);
		}
	}

	// my stakes on the spots this result lost (P and B come back on a tie)
	ulong LostStake(JsonClass.GameResult result) {
		ulong lost = 0;
		if (result.winner == "B") lost += myBets[0];
		if (result.winner == "P") lost += myBets[1];
		if (result.winner != "T") lost += myBets[2];
		if (!result.pp) lost += myBets[3];
		if (!result.bp) lost += myBets[4];
		return lost;
	}

	void AddWinners(Dictionary<string, ulong> winList, string[] userList, string[] amtList) {
		if (userList == null)
			return;
		for (int i = 0; i < userList.Length; i++) {
			ulong amt = Utils.ConvertChipsStringToUlong(amtList[i]);
			if (winList.ContainsKey(userList[i]))
				winList[userList[i]] += amt;
			else winList.Add(userList[i], amt);
		}
	}

	/// <summary>
	/// Blinks the winning spots every 0.8 s; the seventh call leaves them lit until ClearTable.
	/// </summary>
	public void RepeatHighLight() {
		highLightFlag = !highLightFlag;
		for (int i = 0; i < highLightSpots.Length; i++) {
			if (highLightSpots[i]) {
				if (highLightFlag)
					spriteSpotList[i].color = new Color(255f / 255f, 73f / 255f, 1f / 255f);
				else spriteSpotList[i].color = new Color(1f, 1f, 1f);
			}
		}

		highLightCnt++;
		if (highLightCnt > 6)
			CancelInvoke("RepeatHighLight");
	}

	/// <summary>
	/// End of the round (EVT_ON_CLEAR, before the seats are cleared): my bets of this round become
	/// the rebet, and the spots, scores, highlights, markers and ment are reset.
	/// </summary>
	public void ClearTable() {
		if (Sum(myBets) > 0) {
			prevBets = myBets;
			myBets = new ulong[5];
		}

		seatBets = new ulong[7, 5];
		for (int i = 0; i < SPOTS.Length; i++) {
			SetSpotLabel(i);
			spriteSpotList[i].color = new Color(1f, 1f, 1f);
		}

		scores = new int[] { -1, -1, -1, -1, -1, -1 };
		labelPlayerScore.text = string.Empty;
		labelBankerScore.text = string.Empty;
		scoreTransaction = false;

		CancelInvoke("RepeatHighLight");
		highLightSpots = new bool[5];

		SetMarker(null, null);
		SetBetMent(string.Empty);
	}

	// takes one seat's chips off the table
	public void ClearTable(int idx) {
		for (int i = 0; i < SPOTS.Length; i++) {
			seatBets[idx, i] = 0;
			SetSpotLabel(i);
		}

		PrefabUserScript user = GameManager.UserObjList[idx];
		if (markerPUser == user)
			SetMarker(null, markerBUser);
		if (markerBUser == user)
			SetMarker(markerPUser, null);
	}

	public void OnClickJackpotInfo() {
		GameManager.WbcManager.PopupJackpotInfo.OpenPopup(city);
	}

	public void SetJackpot(string city, string point) {
		if (this.city == null || this.city.Equals(city)) {
			jackpotPoint = point;
			labelJackpot.text = "$" + Utils.ConvertChipsStringToString(point, 12);
		}
	}

	public void SetJackpotProgress(bool isAni) {
		if (jackpotTotalCnt > 0)
			sliderJackpot.value = (float)jackpotWinCnt / jackpotTotalCnt;
		else sliderJackpot.value = 0;

		if (isAni)
			GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioProgress();
	}
}

/*
 * Builds a baccarat scoreboard popup from a list of hand results: totals, a mini strip, a bead
 * plate, a big road, three derived roads, and markers predicting the next mark on each derived
 * road if player or banker wins next. Results enter through SetScoreboardData, either from a
 * server reply in OpenScoreboardInLobby or from another caller. That method counts statistics,
 * writes labels and feeds a fresh ScoreBoard, and MakeScoreboardData then redraws every grid from
 * gameResult and that ScoreBoard. ScoreMapObject and ScoreMap lay a sequence out in 6-row columns
 * for drawing, while ScoreBoard keeps the last five columns of wins to derive the three roads.
 * Opening tweens the popup in and starts a rotating notice banner, which closing stops.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using TapjoyUnity;
using System;
using EasyJSON;
using SimpleJson;

public class PopupScoreboard : MonoBehaviour {

	public GameManager GameManager;

	public GameObject miniScoreboard;
	public GameObject spriteLogoBox;

	public UILabel labelMiniPlayer;
	public UILabel labelMiniBanker;
	public UILabel labelMiniTie;

	public UILabel labelTotalHands;
	public UILabel labelTotalPlayer;
	public UILabel labelTotalBanker;
	public UILabel labelTotalTie;
	public UILabel labelTotalNatural;
	public UILabel labelTotalPP;
	public UILabel labelTotalBP;

	/// <summary>
	/// Running counters filled by CalculateStatistics and zeroed by SetLabels right after display,
	/// so they hold real totals only between those two calls.
	/// </summary>
	public int totalHands=0;
	public int totalPlayer=0;
	public int totalBanker=0;
	public int totalTie=0;
	public int totalNatural=0;
	public int totalPP=0;
	public int totalBP=0;

	public GameObject bigRoadPrefab;
	public GameObject beadPlatePrefab;
	public GameObject bigEyeBoyPrefab;
	public GameObject smallRoadPrefab;
	public GameObject cockroachPigPrefab;
	public GameObject miniScoreboardPrefab;

	public GameObject gridBigRoad;
	public GameObject gridBeadPlate;
	public GameObject gridBigEyeBoy;
	public GameObject gridSmallRoad;
	public GameObject gridCockroachPig;
	public GameObject gridMiniScoreboard;

	public GameObject player1st;
	public GameObject player2nd;
	public GameObject player3rd;

	public GameObject banker1st;
	public GameObject banker2nd;
	public GameObject banker3rd;

	/// <summary>
	/// Full hand history in arrival order as ScoreResult items; every grid and the mini strip are
	/// redrawn from it, and ScoreBoard.insertScore keeps this same list object as its big road.
	/// </summary>
	public ArrayList gameResult = new ArrayList();

	/// <summary>
	/// Road grid shape of 6 rows by 80 columns, shared by the big road and the three derived roads;
	/// results that would land past column 80 are not drawn.
	/// </summary>
	int height=6;
	int width=80;

	public UITexture textureNotice;

	/// <summary>
	/// Last notice reply; RotateNotice and OnClickNotice both read its noticeList, indexed by
	/// noticeCnt.
	/// </summary>
	JsonClass.CommonInfo commonInfo;
	int noticeCnt = 0;

	/// <summary>
	/// Spacing in local units between neighbouring cells of the mini strip, big road, bead plate
	/// and the three derived roads.
	/// </summary>
	float miniScoreboardSize=23.5f;
	float bigRoadSize=27;
	float beadPlateSize=38;
	float otherSize=9.5f;

	/// <summary>
	/// Replaced by SetScoreboardData for each history; SetOther reads its roads and predictions, so
	/// it must be set before MakeScoreboardData runs with a non-empty history.
	/// </summary>
	public ScoreBoard sb;

	void OnEnable(){
	}

	/// <summary>
	/// Starts from an empty history: counters and labels show 0, every road grid is cleared and the
	/// six prediction markers are hidden.
	/// </summary>
	public void InitScoreboard(){
		ScoreResult[] resultMsg = new ScoreResult[0];
		SetScoreboardData (resultMsg);
	}

	public void OpenMiniScoreboard(){
		miniScoreboard.SetActive (true);
		SetMiniScoreboard ();
	}

	public void CloseMiniScoreboard(){
		miniScoreboard.SetActive (false);
	}

	/// <summary>
	/// In Scene2_GameTable the game camera is hidden while the popup is up, and CloseScoreboard
	/// shows it again.
	/// </summary>
	public void OpenScoreboard(){
		if (SceneManager.GetActiveScene ().name.Equals ("Scene2_GameTable")) {
			GameManager.SetCameraVisibility (false);
		} 

		this.gameObject.SetActive (true);

		GetComponent<TweenScale>().to = new Vector3 (1f, 1f, 1f);

		// Replaces the finished callback with an empty one, so the deactivating callback left by
		// CloseScoreboard does not fire when this forward tween ends.
		GetComponent<TweenScale> ().SetOnFinished (delegate{});

		GetComponent<TweenScale> ().PlayForward ();

		// Grids are rebuilt from the current gameResult on each open, replacing children left from
		// an earlier history.
		MakeScoreboardData ();

		SetNotice ();

		if (SceneManager.GetActiveScene ().name.Equals ("Scene2_GameTable")) {
			TapjoyUnity.Tapjoy.TrackEvent("ViewCount", "Popup", this.gameObject.name + "InGame", null, 0);
		} else {
			TapjoyUnity.Tapjoy.TrackEvent("ViewCount", "Popup", this.gameObject.name + "InLobby", null, 0);
		}
	}

	/// <summary>
	/// Asks the server for one room's history; the reply, a JSON array of results, replaces the
	/// current data and then opens the popup, so the popup opens only once a reply arrives.
	/// </summary>
	public void OpenScoreboardInLobby(string roomId){
		SimpleJson.JsonObject msg = new SimpleJson.JsonObject ();
		msg.Add ("roomId", roomId);

		WbcManager.socket.Request(Config.ROUTE_RCV_SCOREBOARD, msg, (string obj) =>
			{
				Debug.Log("ROUTE_RCV_SCOREBOARD "+obj);

				ScoreResult[] resultMsg = EasyJSON.Serializer.Deserialize<ScoreResult[]>(obj);

				SetScoreboardData(resultMsg);

				OpenScoreboard();

			}
		);
	}

	public void CloseScoreboard(){
		if (SceneManager.GetActiveScene ().name.Equals ("Scene2_GameTable")) {
			GameManager.SetCameraVisibility (true);
		}

		// Rotation is stopped now and again when the shrink tween finishes, because a notice reply
		// arriving while the object is still active during that tween can start it again.
		CancelInvoke ("RotateNotice");
		if (this.gameObject.activeSelf) {
			GetComponent<TweenScale> ().SetOnFinished (delegate {
				CancelInvoke ("RotateNotice");
				this.gameObject.SetActive (false);
			});
			GetComponent<TweenScale> ().PlayReverse ();
		}
	}

	/// <summary>
	/// Replaces the history rather than appending: gameResult is recreated, counters accumulate
	/// over every result, SetLabels shows then zeroes them, and a new ScoreBoard is built so its
	/// columns don't carry over from an earlier call.
	/// </summary>
	public void SetScoreboardData(ScoreResult[] resultMsg){
		gameResult = new ArrayList();

		for (int i = 0; i < resultMsg.Length; i++) {
			gameResult.Add (resultMsg[i]);

			CalculateStatistics (resultMsg[i].winner, resultMsg[i].winnerSum, resultMsg[i].loserSum, resultMsg[i].bp, resultMsg[i].pp);
		}

		SetLabels ();

		sb = new ScoreBoard ();
		sb.insertScore (gameResult);

		MakeScoreboardData ();
	}

	/// <summary>
	/// An empty history clears every road grid and hides all six markers instead of drawing.
	/// </summary>
	public void MakeScoreboardData(){
		if (gameResult.Count != 0) {
			SetBigRoadAndBeadPlate ();
			SetOther ();
		} else {
			ClearGridList (gridBigRoad);
			ClearGridList (gridBeadPlate);
			ClearGridList (gridBigEyeBoy);
			ClearGridList (gridSmallRoad);
			ClearGridList (gridCockroachPig);

			player1st.SetActive (false);
			player2nd.SetActive (false);
			player3rd.SetActive (false);

			banker1st.SetActive (false);
			banker2nd.SetActive (false);
			banker3rd.SetActive (false);
		}
	}

	/// <summary>
	/// The child count is read once before the loop, so it makes exactly that many passes, each one
	/// on whichever child is then at index 0.
	/// </summary>
	public void ClearGridList(GameObject grid){
		int maxValue = grid.transform.childCount;
		for (int i = 0; i < maxValue; i++) {  
			NGUITools.Destroy (grid.transform.GetChild (0).gameObject);
		}
	}

	public void InitStatistics(){
		totalHands = 0;

		totalPlayer = 0;
		totalBanker = 0;
		totalTie = 0;

		totalNatural = 0;

		totalBP = 0;
		totalPP = 0;
	}

	/// <summary>
	/// Winner strings other than P, B or T still count toward totalHands. Natural is counted per
	/// side: a 9 against an 8 adds two, a 9 against a 5 adds one.
	/// </summary>
	public void CalculateStatistics(string winner, int winnerSum, int loserSum, bool bp, bool pp){
		totalHands++;

		switch (winner) {
		case "P":
			totalPlayer++;
			break;
		case "B":
			totalBanker++;
			break;
		case "T":
			totalTie++;
			break;
		}

		if (winnerSum == 8 || winnerSum == 9) {
			totalNatural++;
		}

		if (loserSum == 8 || loserSum == 9) {
			totalNatural++;
		}

		if (bp) {
			totalBP++;
		}
		if (pp) {
			totalPP++;
		}
	}

	/// <summary>
	/// Mini totals are written only in Scene2_GameTable. InitStatistics runs at the end, so a
	/// second call without new CalculateStatistics calls shows zeros.
	/// </summary>
	public void SetLabels(){
		if (SceneManager.GetActiveScene ().name.Equals ("Scene2_GameTable")) {
			this.labelMiniPlayer.text = "" + this.totalPlayer;
			this.labelMiniBanker.text = "" + this.totalBanker;
			this.labelMiniTie.text = "" + this.totalTie;
		}

		this.labelTotalHands.text = "" + this.totalHands;

		this.labelTotalPlayer.text = "" + this.totalPlayer;
		this.labelTotalBanker.text = "" + this.totalBanker;
		this.labelTotalTie.text = "" + this.totalTie;

		this.labelTotalNatural.text = "" + this.totalNatural;

		this.labelTotalPP.text = "" + this.totalPP;
		this.labelTotalBP.text = "" + this.totalBP;

		InitStatistics ();
	}

	/// <summary>
	/// Puts one item per result left to right, 23.5 apart, then shifts the whole strip left.
	/// </summary>
	public void SetMiniScoreboard(){
		ClearGridList (gridMiniScoreboard);

		int posX = 0;
		int ballCount = 0;

		for (int k = 0; k < gameResult.Count; k++) {
			ScoreResult r = (ScoreResult)gameResult [k];
			ballCount++;

			GameObject obj = NGUITools.AddChild (gridMiniScoreboard, miniScoreboardPrefab.gameObject);
			MiniScoreboardItem coin = obj.GetComponent<MiniScoreboardItem> ();
			coin.SetItem (""+r.winner, r.bp, r.pp);
			obj.transform.localPosition = new Vector3 (posX * (miniScoreboardSize), 0, 0);

			posX++;
		}

		// Past 21 items the strip moves left by one cell per extra item, so the newest always sits
		// where the 21st would: with 25 results the shift is -234 - 4*23.5 = -328, and the 25th
		// item at 24*23.5 = 564 ends at 236, the same as 20*23.5 - 234.
		if (ballCount > 21) {
			gridMiniScoreboard.transform.localPosition = new Vector3 (-234.0f - ((ballCount-21) * miniScoreboardSize), 0, 0);
		} else {
			gridMiniScoreboard.transform.localPosition = new Vector3 (-234.0f, 0, 0);
		}
	}

	public void SetBigRoadAndBeadPlate(){
		ClearGridList (gridBigRoad);
		ClearGridList (gridBeadPlate);

		// ScoreMapObject takes rows then columns, 6 by 80 here, and indexes its grid [row,
		// column], which is why the loop reads tempGrid[j, i] with i as column.
		ScoreMapObject objectMap = new ScoreMapObject (height, width, gameResult);
		ScoreResult[,] tempGrid = objectMap.getMapData ();

		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (tempGrid [j, i] != null) {
					ScoreResult result = tempGrid[j, i];
					GameObject bigObj = NGUITools.AddChild (gridBigRoad, bigRoadPrefab.gameObject);
					BigRoadItem bigColl = bigObj.GetComponent<BigRoadItem> ();
					bigColl.SetItem(""+result.winner, result.winnerSum, result.bp, result.pp);
					// Column i and row j map to x = i*27 and y = -j*27, so row 0 is the top line.
					bigObj.transform.localPosition = new Vector3 (i * (bigRoadSize), -(j * (bigRoadSize)), 0);
				}
			}
		}

		// The bead plate fills top to bottom, six per column, with no tie or streak rule and no
		// column limit: the 8th result (k = 7) lands at posX 1, posY 1.
		int posX = 0;
		int posY = 0;

		for (int k = 0; k < gameResult.Count; k++) {
			ScoreResult result = (ScoreResult)gameResult [k];

			GameObject obj = NGUITools.AddChild (gridBeadPlate, beadPlatePrefab.gameObject);
			BeadPlateItem coin = obj.GetComponent<BeadPlateItem> ();

			coin.SetItem (""+result.winner, result.bp, result.pp);

			// The vertical step is 38.8, slightly larger than the 38 horizontal step.
			obj.transform.localPosition = new Vector3 (posX * (beadPlateSize), -(posY * (beadPlateSize+0.8f)), 0);

			posY++;

			if (posY == 6) {
				posX++;
				posY = 0;
			}
		}
	}

	/// <summary>
	/// Draws the three derived roads from sb with the same 6-by-80 layout, then sets the six
	/// prediction markers.
	/// </summary>
	public void SetOther(){
		ClearGridList (gridBigEyeBoy);
		ClearGridList (gridSmallRoad);
		ClearGridList (gridCockroachPig);

		// ScoreMap cells hold 1 for a true mark, -1 for false and 0 for empty; only non-empty
		// cells get an item, true ones via SetItem(true).
		ScoreMap sm_bigEyeBoy = new ScoreMap (height, width, sb.getBigEyeBoy ());
		int[,] tempGrid = sm_bigEyeBoy.getMapData ();
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (tempGrid [j, i] != 0) {
					GameObject bigEyeBoy = NGUITools.AddChild (gridBigEyeBoy, bigEyeBoyPrefab.gameObject);
					BigEyeBoyItem bigEyeBoyColl = bigEyeBoy.GetComponent<BigEyeBoyItem> ();
					if (tempGrid [j, i] == 1) {
						bigEyeBoyColl.SetItem (true);
					} else {
						bigEyeBoyColl.SetItem (false);
					}
					bigEyeBoy.transform.localPosition = new Vector3 (i * (otherSize), -(j * (otherSize)), 0);
				}
			}
		}

		ScoreMap sm_smallRoad = new ScoreMap (height, width, sb.getSmallRoad());
		tempGrid = sm_smallRoad.getMapData ();
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (tempGrid [j, i] != 0) {
					GameObject smallRoad = NGUITools.AddChild (gridSmallRoad, smallRoadPrefab.gameObject);
					SmallRoadItem smallRoadColl = smallRoad.GetComponent<SmallRoadItem> ();
					if (tempGrid [j, i] == 1) {
						smallRoadColl.SetItem (true);
					} else {
						smallRoadColl.SetItem (false);
					}
					smallRoad.transform.localPosition = new Vector3 (i * (otherSize), -(j * (otherSize)), 0);
				}
			}
		}

		ScoreMap sm_cockroachPig = new ScoreMap (height, width, sb.getCockroachPig());
		tempGrid = sm_cockroachPig.getMapData ();
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				if (tempGrid [j, i] != 0) {
					GameObject cockroachPig = NGUITools.AddChild (gridCockroachPig, cockroachPigPrefab.gameObject);
					CockroachPigItem cockroachPigColl = cockroachPig.GetComponent<CockroachPigItem> ();
					if (tempGrid [j, i] == 1) {
						cockroachPigColl.SetItem (true);
					} else {
						cockroachPigColl.SetItem (false);
					}
					cockroachPig.transform.localPosition = new Vector3 (i * (otherSize), -(j * (otherSize)), 0);
				}
			}
		}

		// Only the winner of these hypothetical results matters. Each list has three entries in
		// road order big eye boy, small road, cockroach pig: 1 shows the marker red, 0 blue, -1
		// hides it; index i picks the 1st, 2nd or 3rd marker and its Scoreboard_0n sprite.
		ArrayList playerPredictList = sb.predictScore (new ScoreResult("P", false, false, 0, 0));
		ArrayList bankerPredictList = sb.predictScore (new ScoreResult("B", false, false, 0, 0));
		for (int i = 0; i < 3; i++) {
			if ((int)playerPredictList [i] == -1) {
				if (i == 0) {
					player1st.SetActive (false);
				} else if (i == 1) {
					player2nd.SetActive (false);
				} else {
					player3rd.SetActive (false);
				}
			} else {
				if ((int)playerPredictList [i] == 0) {
					if (i == 0) {
						player1st.GetComponent<UISprite> ().spriteName = "Scoreboard_01";
						player1st.GetComponent<UISprite> ().color = new Color (0f, 91f / 255f, 228f / 255f);
						player1st.SetActive (true);
					} else if (i == 1) {
						player2nd.GetComponent<UISprite> ().spriteName = "Scoreboard_02";
						player2nd.GetComponent<UISprite> ().color = new Color (0f, 91f / 255f, 228f / 255f);
						player2nd.SetActive (true);
					} else {
						player3rd.GetComponent<UISprite> ().spriteName = "Scoreboard_03";
						player3rd.GetComponent<UISprite> ().color = new Color (0f, 91f / 255f, 228f / 255f);
						player3rd.SetActive (true);
					}
				} else if ((int)playerPredictList [i] == 1) {
					if (i == 0) {
						player1st.GetComponent<UISprite> ().spriteName = "Scoreboard_01";
						player1st.GetComponent<UISprite> ().color = new Color (1f, 0f, 0f);
						player1st.SetActive (true);
					} else if (i == 1) {
						player2nd.GetComponent<UISprite> ().spriteName = "Scoreboard_02";
						player2nd.GetComponent<UISprite> ().color = new Color (1f, 0f, 0f);
						player2nd.SetActive (true);
					} else {
						player3rd.GetComponent<UISprite> ().spriteName = "Scoreboard_03";
						player3rd.GetComponent<UISprite> ().color = new Color (1f, 0f, 0f);
						player3rd.SetActive (true);
					}
				}
			}

			if ((int)bankerPredictList [i] == -1) {
				if (i == 0) {
					banker1st.SetActive (false);
				} else if (i == 1) {
					banker2nd.SetActive (false);
				} else {
					banker3rd.SetActive (false);
				}
			} else if ((int)bankerPredictList [i] == 0) {
				if (i == 0) {
					banker1st.GetComponent<UISprite> ().spriteName = "Scoreboard_01";
					banker1st.GetComponent<UISprite> ().color = new Color (0f, 91f / 255f, 228f / 255f);
					banker1st.SetActive (true);
				} else if (i == 1) {
					banker2nd.GetComponent<UISprite> ().spriteName = "Scoreboard_02";
					banker2nd.GetComponent<UISprite> ().color = new Color (0f, 91f / 255f, 228f / 255f);
					banker2nd.SetActive (true);
				} else {
					banker3rd.GetComponent<UISprite> ().spriteName = "Scoreboard_03";
					banker3rd.GetComponent<UISprite> ().color = new Color (0f, 91f / 255f, 228f / 255f);
					banker3rd.SetActive (true);
				}
			} else if ((int)bankerPredictList [i] == 1) {
				if (i == 0) {
					banker1st.GetComponent<UISprite> ().spriteName = "Scoreboard_01";
					banker1st.GetComponent<UISprite> ().color = new Color (1f, 0f, 0f);
					banker1st.SetActive (true);
				} else if (i == 1) {
					banker2nd.GetComponent<UISprite> ().spriteName = "Scoreboard_02";
					banker2nd.GetComponent<UISprite> ().color = new Color (1f, 0f, 0f);
					banker2nd.SetActive (true);
				} else {
					banker3rd.GetComponent<UISprite> ().spriteName = "Scoreboard_03";
					banker3rd.GetComponent<UISprite> ().color = new Color (1f, 0f, 0f);
					banker3rd.SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// noticeCnt restarts at 0 on each open, before the reply arrives.
	/// </summary>
	public void SetNotice(){
		noticeCnt = 0;

		// Each open sends a new request, and every reply with notices that finds the popup open
		// adds another repeating invoke until CloseScoreboard cancels them.
		WbcManager.socket.Request(Config.ROUTE_GET_NOTICE, null, (string obj) =>
			{
				Debug.Log("ROUTE_GET_NOTICE "+obj);

				commonInfo = EasyJSON.Serializer.Deserialize<JsonClass.CommonInfo>(obj);
				if (this.gameObject.activeSelf && commonInfo.noticeList != null && commonInfo.noticeList.Length > 0) {
					// The first rotation runs at once, then every 3 seconds.
					InvokeRepeating ("RotateNotice", 0f, 3f);
				}

			}
		);
	}

	/// <summary>
	/// Advances before loading and wraps at the list length: with three notices the images shown
	/// run 1, 2, 0, 1, and with one notice the index stays 0.
	/// </summary>
	public void RotateNotice(){
		noticeCnt++;

		if (noticeCnt == commonInfo.noticeList.Length) {
			noticeCnt = 0;
		}

		// The image is set by a coroutine on this component, which Unity stops if the popup is
		// deactivated.
		StartCoroutine( Utils.SetImage (commonInfo.noticeList [noticeCnt].img, textureNotice));
	}

	/// <summary>
	/// Opens the link of the notice currently indexed; nothing happens before a reply with at least
	/// one notice has arrived.
	/// </summary>
	public void OnClickNotice(){
		if (commonInfo != null && commonInfo.noticeList != null && commonInfo.noticeList.Length > 0) {
			Application.OpenURL (commonInfo.noticeList [noticeCnt].url);
		}
	}
}

/// <summary>
/// Lays the results out big-road style in a [row, column] grid: a column continues while the winner
/// repeats or a tie occurs, a winner change starts the next column at row 0, and each tie takes its
/// own cell.
/// </summary>
class ScoreMapObject{
	/// <summary>
	/// Column where the latest streak started; a tail bending right does not advance it.
	/// </summary>
	private int currentX;
	private ScoreResult[,] gridMap;
	private int size_x;
	private int size_y;

	private ArrayList data;

	public ScoreMapObject(int x, int y, ArrayList score){
		this.size_x = x;
		this.size_y = y;

		this.gridMap = new ScoreResult[x,y];

		this.data = score;
		this.drawMap ();
	}

	public ScoreResult[,] getMapData(){
		return gridMap;
	}

	/// <summary>
	/// Example P, P, T, B: P at [0,0], P at [1,0], T at [2,0] with preValue still P, then B differs
	/// from P, so it starts column 1 at [0,1].
	/// </summary>
	public void drawMap(){
		string preValue = "P";
		int x = 0;
		int y = 0;

		for (int i = 0; i < data.Count; i++) {
			// The first result always goes to the top-left cell.
			if (i == 0) {
				preValue = ((ScoreResult)data [i]).winner;
				gridMap [x, y] = (ScoreResult)data [i];

			} else {
				if (preValue.Equals ("T") || preValue.Equals (((ScoreResult)data [i]).winner) || ((ScoreResult)data [i]).winner.Equals ("T")) {

				} else {
					// x becomes -1 so the checkDraw below tries row 0 of the new column.
					currentX++;
					y = currentX;
					x = -1;
				}

				// Move down if the next row is free and allowed, otherwise bend right along the
				// same row.
				if (this.checkDraw (x + 1, y, (ScoreResult)data [i])) {
					x++;
				} else {
					y++;
				}

				// Anything past the last row or column stops drawing; all later results are
				// dropped.
				if (x >= this.size_x || y >= this.size_y) {
					return;
				}

				gridMap [x, y] = (ScoreResult)data [i];

				// Ties leave preValue alone, so the winners on both sides of a tie are compared
				// with each other.
				if(!((ScoreResult)data [i]).winner.Equals ("T")){
					preValue = ((ScoreResult)data [i]).winner;
				}
			}
		}
	}

	/// <summary>
	/// Refuses a row past the bottom, a cell whose left neighbour holds the same non-tie winner, or
	/// an occupied cell.
	/// </summary>
	private bool checkDraw(int x, int y, ScoreResult insertValue){
		if (x >= this.size_x) {
			return false;
		}

		if (y - 1 > -1 && gridMap [x, y - 1] != null && gridMap [x, y - 1].winner.Equals(insertValue.winner) && (!insertValue.winner.Equals("T"))) {
			return false;
		}

		if (gridMap [x, y] != null) {
			return false;
		}
		return true;
	}
}

/// <summary>
/// Same layout rules as ScoreMapObject for a sequence of bools, stored as 1 for true, -1 for false
/// and 0 for empty; any change of value starts a new column.
/// </summary>
public class ScoreMap{
	private int currentX;
	private int[,] gridMap;
	private int size_x;
	private int size_y;

	private ArrayList data;

	public ScoreMap(int x, int y, ArrayList score){
		this.size_x = x;
		this.size_y = y;

		this.gridMap = new int[x,y];

		this.data = score;
		this.drawMap ();
	}

	public int[,] getMapData(){
		return gridMap;
	}

	/// <summary>
	/// Example true, true, false gives [0,0] = 1, [1,0] = 1, then [0,1] = -1.
	/// </summary>
	public void drawMap(){
		bool preValue = false;
		int x = 0;
		int y = 0;

		for (int i = 0; i < data.Count; i++) {
			if (i == 0) {
				preValue = (bool)data [i];
				gridMap [x, y] = (bool)data [i]?1:-1;
			} else {
				if (preValue == (bool)data [i]) {

				} else {
					currentX++;
					y = currentX;
					x = -1;
				}

				if (this.checkDraw (x + 1, y, (bool)data [i]?1:-1)) {
					x++;
				} else {
					y++;
				}

				if (x >= this.size_x || y >= this.size_y) {
					return;
				}

				gridMap [x, y] = (bool)data [i]?1:-1;
				preValue = (bool)data [i];
			}
		}
	}

	/// <summary>
	/// Refuses a row past the bottom, a cell whose left neighbour already holds the same value, or
	/// an occupied cell.
	/// </summary>
	private bool checkDraw(int x, int y, int insertValue){
		if (x >= this.size_x) {
			return false;
		}

		if (y - 1 > -1 && gridMap [x, y - 1] == insertValue) {
			return false;
		}

		if (gridMap [x, y] != 0) {
			return false;
		}
		return true;
	}
}

/// <summary>
/// Derives the big eye boy, small road and cockroach pig sequences by comparing the current column
/// of wins with the column one, two or three before it.
/// </summary>
public class ScoreBoard{
	ArrayList bigRoad = new ArrayList();
	ArrayList bigEyeBoy = new ArrayList();
	ArrayList smallRoad = new ArrayList();
	ArrayList cockroachPig = new ArrayList();

	/// <summary>
	/// leftColumn_1 is the current column of non-tie wins and leftColumn_2 to leftColumn_5 are the
	/// four before it, newest first; anything older is dropped on each shift.
	/// </summary>
	ArrayList leftColumn_1 = new ArrayList();
	ArrayList leftColumn_2 = new ArrayList();
	ArrayList leftColumn_3 = new ArrayList();
	ArrayList leftColumn_4 = new ArrayList();
	ArrayList leftColumn_5 = new ArrayList();

	/// <summary>
	/// Holds "-" until the first non-tie win.
	/// </summary>
	string lastWinner = "-";

	public ScoreBoard(){

	}

	public void resetScore(){
		bigRoad = new ArrayList();
		bigEyeBoy = new ArrayList();
		smallRoad = new ArrayList();
		cockroachPig = new ArrayList();

		leftColumn_1 = new ArrayList();
		leftColumn_2 = new ArrayList();
		leftColumn_3 = new ArrayList();
		leftColumn_4 = new ArrayList();
		leftColumn_5 = new ArrayList();
	}

	/// <summary>
	/// Each call continues from the current columns and road lists rather than starting over, so a
	/// whole history needs a fresh ScoreBoard.
	/// </summary>
	public void insertScore(ArrayList scoreList){
		bigRoad = scoreList;

		foreach (ScoreResult score in scoreList){
			if (leftColumn_1.Count == 0) {
				leftColumn_1.Add (score);
			} else {
				if (!score.winner.Equals (lastWinner) && !score.winner.Equals("T")) {
					// The columns shift right by copies; leftColumn_1 is cleared next, so without
					// Clone leftColumn_2 would be the same list and be emptied too.
					leftColumn_5 = (ArrayList) leftColumn_4.Clone ();
					leftColumn_4 = (ArrayList) leftColumn_3.Clone ();
					leftColumn_3 = (ArrayList) leftColumn_2.Clone ();
					leftColumn_2 = (ArrayList) leftColumn_1.Clone ();

					leftColumn_1.Clear ();
					leftColumn_1.Add (score);

				} else {
					if(!score.winner.Equals("T")) {
						leftColumn_1.Add (score);
					}
				}
			}
			// A tie changes no column: it keeps the last winner and adds no mark, so player, tie,
			// player stays one column.
			if (!score.winner.Equals ("T")) {
				lastWinner = score.winner;

				assignSmallRoad (leftColumn_1, leftColumn_2, leftColumn_3, leftColumn_4, leftColumn_5, smallRoad);
				assignBigEyeBoy (leftColumn_1, leftColumn_2, leftColumn_3, leftColumn_4, leftColumn_5, bigEyeBoy);
				assignCockroachPig (leftColumn_1, leftColumn_2, leftColumn_3, leftColumn_4, leftColumn_5, cockroachPig);
			}
		}
	}

	/// <summary>
	/// Works on copies of the columns and on new road lists, and leaves lastWinner alone, so a
	/// prediction never changes the stored state.
	/// </summary>
	public ArrayList predictScore(ScoreResult score){
		ArrayList leftColumn_1 = (ArrayList) this.leftColumn_1.Clone ();
		ArrayList leftColumn_2 = (ArrayList) this.leftColumn_2.Clone ();
		ArrayList leftColumn_3 = (ArrayList) this.leftColumn_3.Clone ();
		ArrayList leftColumn_4 = (ArrayList) this.leftColumn_4.Clone ();
		ArrayList leftColumn_5 = (ArrayList) this.leftColumn_5.Clone ();

		ArrayList bigEyeBoy = new ArrayList();
		ArrayList smallRoad = new ArrayList();
		ArrayList cockroachPig = new ArrayList();

		if (leftColumn_1.Count == 0) {
			leftColumn_1.Add (score);
		} else {
			if (!score.winner.Equals (lastWinner) && !score.winner.Equals("T")) {
				leftColumn_5 = (ArrayList) leftColumn_4.Clone ();
				leftColumn_4 = (ArrayList) leftColumn_3.Clone ();
				leftColumn_3 = (ArrayList) leftColumn_2.Clone ();
				leftColumn_2 = (ArrayList) leftColumn_1.Clone ();

				leftColumn_1.Clear ();
				leftColumn_1.Add (score);
			} else {
				if(!score.winner.Equals("T")) {
					leftColumn_1.Add (score);
				}
			}
		}

		assignBigEyeBoy (leftColumn_1, leftColumn_2, leftColumn_3, leftColumn_4, leftColumn_5, bigEyeBoy);
		assignSmallRoad (leftColumn_1, leftColumn_2, leftColumn_3, leftColumn_4, leftColumn_5, smallRoad);
		assignCockroachPig (leftColumn_1, leftColumn_2, leftColumn_3, leftColumn_4, leftColumn_5, cockroachPig);

		ArrayList resultList = new ArrayList ();
		// Each road list holds at most the one mark from this hypothetical result, so entry 0 is
		// that mark: 1 true, 0 false, -1 when the road has not started yet.
		if (bigEyeBoy.Count > 0) {
			resultList.Add ((bool)bigEyeBoy [0]? 1 : 0);
		} else {
			resultList.Add (-1);
		}

		if (smallRoad.Count > 0) {
			resultList.Add ((bool)smallRoad [0]? 1 : 0);
		} else {
			resultList.Add (-1);
		}

		if (cockroachPig.Count > 0) {
			resultList.Add ((bool)cockroachPig [0]? 1 : 0);
		} else {
			resultList.Add (-1);
		}
		return resultList;
	}

	public ArrayList getBigRoad(){
		return bigRoad;
	}

	public ArrayList getBigEyeBoy(){
		return bigEyeBoy;
	}

	public ArrayList getSmallRoad(){
		return smallRoad;
	}

	public ArrayList getCockroachPig(){
		return cockroachPig;
	}

	/// <summary>
	/// Same rule as assignBigEyeBoy, measured against the column two back: leftColumn_1 against
	/// leftColumn_3, or leftColumn_2 against leftColumn_4 when a column has just started.
	/// </summary>
	private void assignSmallRoad(ArrayList leftColumn_1, ArrayList leftColumn_2, ArrayList leftColumn_3, ArrayList leftColumn_4, ArrayList leftColumn_5, ArrayList _smallRoad){
		if (leftColumn_3.Count == 0) {
			return;
		}
		if (leftColumn_1.Count == 1) {		// near by 
			if (leftColumn_4.Count == 0) {
				return;
			}
			if (leftColumn_2.Count == leftColumn_4.Count) {		// red
				_smallRoad.Add (true);
			} else {	// blue
				_smallRoad.Add (false);
			}
		} else {	// far away
			if (leftColumn_3.Count == leftColumn_1.Count) {		// red
				_smallRoad.Add (true);
			} else if (leftColumn_3.Count > leftColumn_1.Count) {
				_smallRoad.Add (true);
			} else if ((leftColumn_1.Count - leftColumn_3.Count) > 1) {
				_smallRoad.Add (true);
			} else {		// blue
				_smallRoad.Add (false);
			}
		}
	}

	/// <summary>
	/// Same rule as assignBigEyeBoy, measured against the column three back: leftColumn_1 against
	/// leftColumn_4, or leftColumn_2 against leftColumn_5 when a column has just started.
	/// </summary>
	private void assignCockroachPig(ArrayList leftColumn_1, ArrayList leftColumn_2, ArrayList leftColumn_3, ArrayList leftColumn_4, ArrayList leftColumn_5, ArrayList _cockroachPig){
		if (leftColumn_4.Count == 0) {
			return;
		}
		if (leftColumn_1.Count == 1) {		// near by 
			if (leftColumn_5.Count == 0) {
				return;
			}
			if (leftColumn_2.Count == leftColumn_5.Count) {		// red
				_cockroachPig.Add (true);
			} else {	// blue
				_cockroachPig.Add (false);
			}
		} else {	// far away
			if (leftColumn_4.Count == leftColumn_1.Count) {		// red
				_cockroachPig.Add (true);
			} else if (leftColumn_4.Count > leftColumn_1.Count) {
				_cockroachPig.Add (true);
			} else if ((leftColumn_1.Count - leftColumn_4.Count) > 1) {
				_cockroachPig.Add (true);
			} else {		// blue
				_cockroachPig.Add (false);
			}
		}
	}

	/// <summary>
	/// Example with 3 wins in the previous column: as the current column grows to 2 or 3 the mark
	/// is true, at 4 it is false, and at 5 or more true again. When a column has just started, the
	/// two finished columns are compared: 3 and 3 gives true, 3 and 2 false.
	/// </summary>
	private void assignBigEyeBoy(ArrayList leftColumn_1, ArrayList leftColumn_2, ArrayList leftColumn_3, ArrayList leftColumn_4, ArrayList leftColumn_5, ArrayList _bigEyeBoy){
		if (leftColumn_2.Count == 0) {
			return;
		}
		if (leftColumn_1.Count == 1) {		// near by 
			if (leftColumn_3.Count == 0) {
				return;
			}
			if (leftColumn_2.Count == leftColumn_3.Count) {		// red
				_bigEyeBoy.Add (true);
			} else {	// blue
				_bigEyeBoy.Add (false);
			}
		} else {	// far away
			if (leftColumn_2.Count == leftColumn_1.Count) {		// red
				_bigEyeBoy.Add (true);
			} else if (leftColumn_2.Count > leftColumn_1.Count) {
				_bigEyeBoy.Add (true);
			} else if ((leftColumn_1.Count - leftColumn_2.Count) > 1) {
				_bigEyeBoy.Add (true);
			} else {		// blue
				_bigEyeBoy.Add (false);
			}
		}
	}
}

/// <summary>
/// One hand: winner is compared with "P", "B" or "T", and both sums are checked for 8 or 9 when
/// counting naturals.
/// </summary>
public class ScoreResult{
	public string winner;
	public bool pp;
	public bool bp;
	public int winnerSum;
	public int loserSum;

	public ScoreResult(){
		
	}

	/// <summary>
	/// Takes pp before bp, while the SetItem calls pass bp first.
	/// </summary>
	public ScoreResult(string winner, bool pp, bool bp, int winnerSum, int loserSum){
		this.winner = winner;
		this.pp = pp;
		this.bp = bp;
		this.winnerSum = winnerSum;
		this.loserSum = loserSum;
	}
}

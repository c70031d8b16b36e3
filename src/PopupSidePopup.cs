/*
 * Drives the game-table side panels: menu, log, personal history, emoticon, mini-game and mission
 * alert, each slid in and out by a TweenPosition played forward or in reverse. Log and chat lines
 * are first buffered in paired white/yellow string lists by InputLog, InputChat and InputCardLog.
 * AddLog then turns one buffer into grid rows and empties it. AddMyLog adds one history row per
 * call and refreshes a win percentage from the static myLogWinCnt. Both grids set a SpringPanel
 * target to scroll once their row count passes a threshold.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using SimpleJson;
using DarkTonic.MasterAudio;
using EasyJSON;
using TapjoyUnity;

public class PopupSidePopup : MonoBehaviour
{
	public GameManager GameManager;
	public GameObject spriteDimmed;
	public GameObject objMiniGameTutorial;
	public TweenPosition objGroupMenu;
	public TweenPosition objGroupLog;
	public TweenPosition objGroupEmoticon;
	public TweenPosition objGroupMiniGame;
	public TweenPosition objMissionAlert;
	public TweenPosition objGroupMy;
	public GameObject prefabLogItem;
	public GameObject prefabCardLogItem;
	public UIGrid gridLog;
	public SpringPanel springLog;
	public PrefabMyLog prefabMyLog;
	public UIGrid gridMyLog;
	public SpringPanel springMyLog;
	public UILabel labelMissionText;
	public UILabel labelMyLogWinningPer;

    public BoxCollider2D colliderEmoticonBox;
    public BoxCollider2D[] colliderEmoticonList;

	/// <summary>
	/// Each white list stays index-aligned with its yellow partner, because every Input call adds
	/// one entry to both, so AddLog can pair entry i of one with entry i of the other.
	/// </summary>
	List<string> whiteLogList;
	List<string> yellowLogList;
	List<string> whiteChatList;
	List<string> yellowChatList;
	int logCnt;
	int myLogCnt;
	/// <summary>
	/// Static and only read in this class, to compute the percentage shown by AddMyLog.
	/// </summary>
	public static int myLogWinCnt = 0;
	public static bool isMenuOpened;
    public bool isMyLogOpened;

    // Use this for initialization
    void Start()
	{
		// The buffers are created here, so the Input methods and AddLog depend on Start having run
		// first.
		whiteLogList = new List<string>();
		yellowLogList = new List<string>();
		whiteChatList = new List<string>();
		yellowChatList = new List<string>();
    }

	// Update is called once per frame
	void Update()
	{

	}

	public void OpenMenu()
	{
		isMenuOpened = true;
		// The camera is hidden at once, but the dimmer appears only when the slide-in finishes.
		// SetOnFinished replaces any earlier callback, so open and close each install their own.
		GameManager.SetCameraVisibility(false);
		objGroupMenu.SetOnFinished(delegate {
			spriteDimmed.SetActive(true);
		});
		objGroupMenu.PlayForward();

	}

	public void CloseMenu()
	{
		isMenuOpened = false;

        // This is the reverse of OpenMenu: the dimmer goes off right away and the camera returns
        // only after the slide-out ends.
        objGroupMenu.SetOnFinished(delegate {
            GameManager.SetCameraVisibility(true);
        });

        spriteDimmed.SetActive(false);		
        objGroupMenu.PlayReverse ();
		

	}

	public void OpenLog()
	{
		objGroupLog.PlayForward();
	}

	public void CloseLog()
	{
		objGroupLog.PlayReverse();
	}

	public void OpenMyLog()
	{
		isMyLogOpened = true;
		objGroupMy.PlayForward();
	}

	public void CloseMyLog()
	{
		isMyLogOpened = false;
		objGroupMy.PlayReverse();
	}

	public void OpenEmoticon()
	{
		GameManager.SetCamera(false);
		objGroupEmoticon.PlayForward();
	}

	public void CloseEmoticon()
	{
		GameManager.SetCamera(true);
		objGroupEmoticon.PlayReverse();
	}

	public void OpenMiniGame()
	{
		objGroupMiniGame.PlayForward();
	}

	public void CloseMiniGame()
	{
		objGroupMiniGame.PlayReverse();
	}

	public void OnClickQuestion()
	{
		if (objMiniGameTutorial.activeSelf)
			objMiniGameTutorial.SetActive(false);
		else
			objMiniGameTutorial.SetActive(true);
	}

	/// <summary>
	/// Only mission "4" shows an alert. An unknown city leaves cityIdx at 0 and textKey empty,
	/// so the first mission's maxPoint is used with an empty key.
	/// </summary>
	public void OpenMissionAlert(string idx)
	{
		int cityIdx = 0;
		if (idx.Equals("4"))
		{
			string textKey = string.Empty;
			switch (GameManager.tableInfo.city)
			{
				case "MANILA":
					textKey = "Popup_DailyMission_Mission2_0_2Line";
					cityIdx = 0;
					break;
				case "SEOUL":
					textKey = "Popup_DailyMission_Mission2_1_2Line";
					cityIdx = 1;
					break;
				case "SINGAPORE":
					textKey = "Popup_DailyMission_Mission2_2_2Line";
					cityIdx = 2;
					break;
				case "LONDON":
					textKey = "Popup_DailyMission_Mission2_3_2Line";
					cityIdx = 3;
					break;
				case "LAS_VEGAS":
					textKey = "Popup_DailyMission_Mission2_4_2Line";
					cityIdx = 4;
					break;
				case "MACAU":
					textKey = "Popup_DailyMission_Mission2_5_2Line";
					cityIdx = 5;
					break;
			}
			labelMissionText.text = Localization.Get(textKey);
			labelMissionText.text = labelMissionText.text.Replace("%n", Config.USER.dailyMission2[cityIdx].maxPoint.ToString());
			objMissionAlert.PlayForward();
		}		
	}

	public void CloseMissionAlert()
	{
		objMissionAlert.PlayReverse();
	}

	public void InputLog(string whiteLog, string yellowLog)
	{
		whiteLogList.Add(whiteLog);
		yellowLogList.Add(yellowLog);
		
	}

	public void InputChat(string whiteChat, string yellowChat)
	{
		whiteChatList.Add(whiteChat);
		yellowChatList.Add(yellowChat);
	}

	public void InputCardLog(string cardList)
	{
		// Blank or whitespace-only input adds nothing. Otherwise the "CARD" marker in the white
		// list tells AddLog to build a card row from the matching yellow entry.
		string cardLog = cardList.Trim();
		if (cardLog != string.Empty)
		{
			whiteLogList.Add("CARD");
			yellowLogList.Add(cardList);
		}
	}

	public void AddMyLog(PrefabUserScript me, JsonClass.GameResult gameResult, CardManager cardManager)
	{
		GameObject obj = NGUITools.AddChild(gridMyLog.gameObject, prefabMyLog.gameObject);
		obj.GetComponent<PrefabMyLog>().SetMyLog(me, gameResult, cardManager, this.GetComponent<PopupSidePopup>());
		
		myLogCnt++;
		gridMyLog.Reposition();
		// With no wins the label is "0%" directly. Otherwise, 3 wins of 4 rows gives 3/4*100 = 75,
		// shown as "75%", and 1 of 3 gives 33.33, which rounds to 33.
		if (myLogWinCnt.Equals(0))
		{
			labelMyLogWinningPer.text = "0%";
		}
		else
		{
			var percent = System.Convert.ToInt32((System.Convert.ToSingle(myLogWinCnt) / System.Convert.ToSingle(myLogCnt) * 100));
			labelMyLogWinningPer.text = percent + "%";
		}

		if (myLogCnt > 5)
		{
			// From the sixth row on, the spring scrolls the list. For example, myLogCnt 7 gives
			// (2*49)-75 = 23 as the target y.
			var posY = ((myLogCnt - 5) * 49) - 75;
			springMyLog.target = new Vector3(356, posY, 0);
			springMyLog.strength = 8;
			springMyLog.enabled = true;
		}
	}

	public void AddLog(bool isChat)
	{
		if (isChat)
		{
			for (int i = 0; i < whiteChatList.Count; i++)
			{
				GameObject obj = NGUITools.AddChild(gridLog.gameObject, prefabLogItem.gameObject);
				obj.GetComponent<PrefabLogScript>().SetLog(whiteChatList[i], yellowChatList[i], this.GetComponent<PopupSidePopup>());
				logCnt++;
			}
			gridLog.Reposition();
			// The buffers are replaced after flushing so the same entries are not added again by
			// the next AddLog.
			whiteChatList = new List<string>();
			yellowChatList = new List<string>();
		}
		else
		{
			for (int i = 0; i < whiteLogList.Count; i++)
			{
				if (!whiteLogList[i].Equals("CARD"))
				{
					GameObject obj = NGUITools.AddChild(gridLog.gameObject, prefabLogItem.gameObject);
					obj.GetComponent<PrefabLogScript>().SetLog(whiteLogList[i], yellowLogList[i], this.GetComponent<PopupSidePopup>());
					logCnt++;
				}
				else
				{
					// A "CARD" entry becomes three rows, a blank line, the card row and another
					// blank line, so logCnt rises by 3.
					GameObject obj = NGUITools.AddChild(gridLog.gameObject, prefabLogItem.gameObject);
					obj.GetComponent<PrefabLogScript>().SetLog(string.Empty, string.Empty, this.GetComponent<PopupSidePopup>());
					logCnt++;
					obj = NGUITools.AddChild(gridLog.gameObject, prefabCardLogItem.gameObject);
					obj.GetComponent<PrefabCardLogScript>().SetCardLog(yellowLogList[i]);
					logCnt++;
					obj = NGUITools.AddChild(gridLog.gameObject, prefabLogItem.gameObject);
					obj.GetComponent<PrefabLogScript>().SetLog(string.Empty, string.Empty, this.GetComponent<PopupSidePopup>());
					logCnt++;
				}
			}
			gridLog.Reposition();
			whiteLogList = new List<string>();
			yellowLogList = new List<string>();
		}

		if (logCnt > 17)
		{
			// Scrolling starts past 17 rows. For example, logCnt 20 gives (3*25)-20 = 55 as the
			// target y.
			var posY = ((logCnt - 17) * 25) - 20;
			springLog.target = new Vector3(-330, posY, 0);
			springLog.strength = 8;
			springLog.enabled = true;
		}
	}

	public void ClearLog()
	{
		// logCnt is not reset here.
		Utils.ClearGridList(gridLog.gameObject);
	}
}

/*
 * Profile popup for any player, either the local user or someone else. OpenPopup resets every
 * field with InitUserInfo, then GetUserInfo fetches the profile by id, and SetUserInfo fills the
 * labels, ring, level stars and records. SetUserInfo picks the own-profile group or the
 * other-player group by comparing ids with Config.USER. currentUser, stored from that reply,
 * supplies the ids and room used by the like, friend and join requests, while isLiked and
 * isFriended carry its state into those handlers. In the game-table scene, the popup hides the
 * game camera while it is open.
 */
using UnityEngine;
using AvoEx;
using System;
using SimpleJson;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class PopupPlayerInfo : MonoBehaviour 
{
	public delegate void MyEventListener();
	public MyEventListener eventListener;

	public GameManager GameManager;
	public Texture defaultImage; // default texture.

	// CommonPopup
	private CommonPopupScript comm;

	// Texture
	public UITexture textureUserImage;
	
	// Sprite
	public UISprite spriteEdge;
	public GameObject objEdgeStar1;
	public GameObject objEdgeStar2;
	public GameObject objEdgeStar3;
	public UISprite spriteRing;
	public UISprite spriteProMark;
	public UISprite spriteRingEffect;
	
	// Label
	public UILabel labelUserName;
	public UILabel labelUserChips;
	public UILabel labelUserLevel;
	public UILabel labelUserLikes;
	public UILabel labelJoinStatus;

	// 기본 변호.
	public GameObject objGroupMe;
	public GameObject objGroupOther;
	public GameObject objBtnGetChips;
	public GameObject objBtnJoin;
	public GameObject objJoinStatus;
	public GameObject objBtnFbSignIn;
	public GameObject objBtnLike;
	public GameObject objBtnFriend;
	public GameObject objBtnEditNickName;
	public GameObject objUploadImage;

	public UISprite spriteLikeBtn;
	public UISprite spriteFriendBtn;

	// Record.
	public UILabel labelRecord1;
	public UILabel labelRecord2;
	public UILabel labelRecord3;
	public UILabel labelRecord4;

	public PopupVipRewards PopupVipRewards;
	public PopupChipStore PopupChipStore;
	public PopupLevelSystem PopupLevelSystem;

	public JsonClass.UserInfo currentUser;
	/// <summary>
	/// This is non-null only while a nickname edit is pending. Update polls it every frame and sets
	/// it back to null once a name is sent.
	/// </summary>
	public TouchScreenKeyboard keyboard;

	void Start () {}

	void Update () 
	{
		if(keyboard != null && keyboard.done)
		{
			string enteredText = keyboard.text.Trim();
			// A blank or all-space entry leaves the keyboard in place, so Update keeps checking it
			// on later frames.
			if(enteredText != string.Empty)
			{
				string nickname;

				// Names are cut to 20 characters from the untrimmed text, so a 25-character entry
				// sends its first 20 and any leading spaces are kept.
				if(keyboard.text.Length >= 20)
				{
					nickname = keyboard.text.Substring(0, 20);
				}
				else
				{
					nickname = keyboard.text.Substring(0, keyboard.text.Length);
				}

				JsonObject parameter = new JsonObject();
				parameter.Add("nickName", nickname);

				// TryGetValue fills this inside the reply. The label changes only when the server
				// returns result true.
				bool result = false;
				
				WbcManager.socket.Request(Config.ROUTE_RCV_SETNICKNAME, parameter, (obj) =>
				                          {
					Debug.Log("ROUTE_RCV_SETNICKNAME " + obj);
					JsonObject response = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
					
					if(response.TryGetValue("result", out result))
					{
						if(result)
						{
							Debug.Log("Success SETNICKNAME");
							labelUserName.text = nickname;
						}
						else
						{
							Debug.Log("Fail SETNICKNAME : result is false");
						}
					}
					else
					{
						Debug.Log("Fail SETNICKNAME : Not result value");
					}
				});

				// The keyboard is cleared right after sending, before the reply arrives, so one
				// finished keyboard produces one request.
				keyboard = null;
			}
		}
	}

	/// <summary>
	/// This needs comm, which OpenPopup sets. The loading overlay stays up until the reply arrives.
	/// </summary>
	public void GetUserInfo(string userId)
	{
		comm.WbcManager.OpenLoading();

		JsonObject parameter = new JsonObject();
		parameter.Add("userId", userId);
		
		WbcManager.socket.Request(Config.ROUTE_GET_USERINFO, parameter, (obj) =>
		                          {
			comm.WbcManager.CloseLoading();
			Debug.Log("ROUTE_GET_USERINFO " + obj);
			// The reply is kept in currentUser because the like, friend and join handlers read its
			// userId and location later.
			currentUser = EasyJSON.Serializer.Deserialize<JsonClass.UserInfo>(obj);
			SetUserInfo(currentUser);
		});
	}

	/// <summary>
	/// Puts every field back to its default so that data from a previously shown player doesn't
	/// appear while the new fetch is pending.
	/// </summary>
	public void InitUserInfo()
	{
		textureUserImage.mainTexture = defaultImage;
		Utils.SetRingAnimation(spriteRing, spriteRingEffect, string.Empty);
		labelUserName.text = string.Empty;
		labelUserChips.text = "$0";
		labelUserLevel.text = "LEVEL : 1";
		labelUserLikes.text = "LIKES : 0";
		likedCnt = 0;
		objGroupMe.SetActive(false);
		objGroupOther.SetActive(false);
		objBtnGetChips.SetActive(false);
		objBtnJoin.SetActive(false);
		objJoinStatus.SetActive(false);
		labelJoinStatus.text = string.Empty;
		isLiked = false;
		isFriended = false;
		// White at full alpha resets any tint that SetUserInfo or a click applied, and the
		// colliders are turned back on so the buttons respond again.
		spriteLikeBtn.color = new Color(1f, 1f, 1f, 1);
		spriteFriendBtn.color = new Color(1f, 1f, 1f, 1);
		objBtnLike.GetComponent<BoxCollider2D>().enabled = true;
		objBtnFriend.GetComponent<BoxCollider2D>().enabled = true;
		labelRecord1.text = string.Empty;
		labelRecord2.text = "0% / 0 hands";
		labelRecord3.text = "$0 / hand";
		labelRecord4.text = "$0";
		Utils.SetLevelSystem(1, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);
	}

	private bool isLiked = false;
	private bool isFriended = false;
	private int likedCnt = 0;
	public void SetUserInfo(JsonClass.UserInfo userInfo)
	{
		// Without a fbId, the default image set by InitUserInfo stays.
		if(userInfo.fbId != null)
		{
			StartCoroutine(Utils.SetFacebookImage(userInfo.fbId, textureUserImage));
		}
		
		Utils.SetRingAnimation(spriteRing, spriteRingEffect, userInfo.highestRing);
		
		// Only the ring named MACAU shows the pro mark.
		if(userInfo.highestRing.Equals("MACAU"))
		{
			spriteProMark.gameObject.SetActive(true);
		}
		else
		{
			spriteProMark.gameObject.SetActive(false);
		}

		labelUserName.text = userInfo.nickName;
		labelUserChips.text = Utils.ConvertChipsStringToString(userInfo.chips, 19);
		labelUserLevel.text = "LEVEL : " + userInfo.level;
		Utils.SetLevelSystem(userInfo.level, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);
		labelUserLikes.text = "LIKES : " + userInfo.likesCount;
		likedCnt = userInfo.likesCount;
		isLiked = userInfo.isLike;
		isFriended = userInfo.isFriend;

		// 본인 인지 확인하여 현재 내 프로필 인지 확인.
		if(userInfo.userId != null && userInfo.userId.Equals(Config.USER.userId))
		{
			// 본인일 경우 닉네임 수정버튼, 칩획득버튼, 이력정보 표시
			objGroupMe.SetActive(true);
			// The own profile hides the other-player group and the Facebook sign-in button. The
			// chip and nickname buttons appear only outside the game-table scene.
			objGroupOther.SetActive(false);
			objBtnFbSignIn.SetActive(false);

			// 게임 내 정보 일때만 버튼 표시.
			if(SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
			{
				objBtnGetChips.SetActive(false);
				objBtnEditNickName.SetActive(false);
			}
			else
			{
				objBtnGetChips.SetActive(true);
				objBtnEditNickName.SetActive(true);
			}
			
			// 타인일 경우 라이크버튼, 친구버튼, 조인비튼, 이력정보, 로비정보
		}
		else
		{
			objGroupMe.SetActive(false);
			objGroupOther.SetActive(true);

			// A like or friend request that was already made tints its button the same color used
			// after a successful click and disables the collider, so the handler cannot send it
			// again.
			if(isLiked)
			{
				spriteLikeBtn.color = new Color(0f, 253f/255f, 254f/255f, 1);
				objBtnLike.GetComponent<BoxCollider2D>().enabled = false;
			}

			if(isFriended)
			{
				spriteFriendBtn.color = new Color(0f, 253f/255f, 254f/255f, 1);
				objBtnFriend.GetComponent<BoxCollider2D>().enabled = false;
			}

			// location is read three ways. "lobby" shows a LOBBY status without a join button, an
			// empty string hides both join controls, and any other value is treated as a room.
			if(userInfo.location.Equals("lobby"))
			{
				objBtnJoin.SetActive(false);
				objJoinStatus.SetActive(true);
				labelJoinStatus.text = "LOBBY";
			}
			else if(userInfo.location.Equals(string.Empty))
			{
				objBtnJoin.SetActive(false);
				objJoinStatus.SetActive(false);
				labelJoinStatus.text = string.Empty;
			}
			else
			{
				// Only the part before the first colon is shown, upper-cased with underscores
				// turned into spaces, so "high_stakes:7" shows "HIGH STAKES". The join button and
				// status appear only outside the game-table scene, where the upload control is
				// also hidden.
				string[] location = userInfo.location.Split(':');

				// 게임 내 정보 일때만 버튼 표시.
				if(SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
				{
					objBtnJoin.SetActive(false);
					objJoinStatus.SetActive(false);
				}
				else
				{
					objUploadImage.SetActive(false);
					objBtnJoin.SetActive(true);
					objJoinStatus.SetActive(true);
					labelJoinStatus.text = location[0].ToUpper().Replace("_", " ");
				}
			}
		}

		// The win rate stays 0 when no hands were played, which avoids dividing by zero. For
		// example, 30 wins in 120 hands gives 25.
		float winRate = 0f;
		
		if(userInfo.record.handPlayed != 0)
		{
			winRate = ((float)userInfo.record.generalWinCnt / (float)userInfo.record.handPlayed) * 100f;
		}

		labelRecord1.text = Utils.ConvertTimeStampToString(userInfo.record.playerSince);
		// The (int) cast truncates, so a rate of 33.9 shows as "33% / ... hands".
		labelRecord2.text = (int)winRate + "% / " + userInfo.record.handPlayed + " hands";
		labelRecord3.text = "$" + Utils.ConvertChipsStringToString(userInfo.record.averageWinningPerHand, 9) + " / hand";
		labelRecord4.text = "$" + Utils.ConvertChipsStringToString(userInfo.record.biggestWon, 9);
	}

	// Open PopUp
	public void OpenPopup(string userId)
	{
		// On the game table the game camera is hidden behind the popup, and ClosePopup shows it
		// again after checking the same scene name.
		if(SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
		{
			this.GameManager.SetCameraVisibility(false);
		}

		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();

		InitUserInfo();
		GetUserInfo(userId);
	}
	
	// Close PopUp
	public void ClosePopup()
	{
		if(SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
		{
			this.GameManager.SetCameraVisibility(true);
		}
		comm.ClosePopup();
	}

	// VIP STATUS OPEN.
	public void OnClickVipStatus()
	{
		PopupVipRewards.OpenPopup();
	}

	// 닉네임 수정 버튼.
	public void OnClickEditName()
	{
		// Opening the keyboard only stores it. Update reads and sends the name once the user
		// finishes typing.
		keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false);
	}

	// Get Chips.
	public void OnClickGetChips()
	{
		PopupChipStore.OpenPopup();
	}

	// Level System.
	public void OnClickLevelSystem()
	{
		PopupLevelSystem.OpenPopup();
	}

	// FB Sign In
	public void OnClickFbSignIn()
	{
	}

	// Join.
	public void OnClickJoin()
	{
		comm.WbcManager.OpenLoading();

		JsonObject parameter = new JsonObject();
		// The viewed player's full location string is sent as the room id.
		parameter.Add("roomId", currentUser.location);
		
		WbcManager.socket.Request(Config.ROUTE_RCV_JOINROOM, parameter, (obj) =>
		                          {
			Debug.Log("ROUTE_RCV_JOINROOM " + obj);
			
			// If result is false and there is no errorCode, the value stays an empty string, which
			// matches no case, so only the loading overlay closes.
			bool result = false;
			object errorCode = string.Empty;

			JsonObject response = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
			
			// 결과값 체크.
			if(response.TryGetValue("result", out result))
			{
				if(result)
				{
					// On success the loading overlay stays open while the table scene loads.
					SceneManager.LoadSceneAsync("Scene2_GameTable");
				}
				else
				{
					comm.WbcManager.CloseLoading();
					if(response.TryGetValue("errorCode", out errorCode))
					{
					}
					
					// For 601 and 603, a localized notice is shown, and after it is closed the
					// socket events are cleared and the lobby scene loads. For 100, a notice is
					// shown only. For 602, 604 and any other code, only the loading overlay is
					// closed.
					switch(errorCode.ToString())
					{
					// 잭팟에 의해서 강제로 로비로 이동.
					case "601":
						comm.WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_4"), () =>
						                              {
							WbcManager.socket.ClearEvent();
							SceneManager.LoadSceneAsync("Scene1_Lobby");
						});
						break;
					case "602":
						break;
						// 토너먼트가 비활성화에 의해서 강제로 로비로 이동.
					case "603":
						comm.WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_5"), () =>
						                              {
							WbcManager.socket.ClearEvent();
							SceneManager.LoadSceneAsync("Scene1_Lobby");
						});
						break;
					case "604":
						break;
					case "100":
						comm.WbcManager.OpenPopupInfo(Localization.Get("Popup_Messages_Title"), Localization.Get("Translation_9"), null);
						break;
					}
				}
			}
			else
			{
				comm.WbcManager.CloseLoading();
				Debug.Log("Fail PlayNow : Not result value");
			}
		});
	}

	// Like.
	public void OnClickLike()
	{
		// The button is disabled and greyed before the request is sent. Only a reply with result
		// true changes its color and sets isLiked.
		if(!isLiked)
		{
			objBtnLike.GetComponent<BoxCollider2D>().enabled = false;
			spriteLikeBtn.color = new Color(73f/255f, 73f/255f, 73f/255f, 1);

			JsonObject parameter = new JsonObject();
			parameter.Add("friendId", currentUser.userId);
			
			bool result = false;
			
			WbcManager.socket.Request(Config.ROUTE_RCV_SETLIKE, parameter, (obj) =>
			                          {
				Debug.Log("ROUTE_RCV_SETLIKE " + obj);
				JsonObject response = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
				
				if(response.TryGetValue("result", out result))
				{
					if(result)
					{
						Debug.Log("Success Like");
						// 하트 표시 업데이트.
						spriteLikeBtn.color = new Color(0f, 253f/255f, 254f/255f, 1);
						isLiked = true;
						// The shown count is likedCnt plus one, where likedCnt is the value loaded
						// with the profile, not a value read from the reply.
						labelUserLikes.text = "LIKES : " + (likedCnt + 1);
					}
					else
					{
						Debug.Log("Fail Like : result is false");
					}
				}
				else
				{
					Debug.Log("Fail Like : Not result value");
				}
			});
		}
	}

	// Request Friend.
	public void OnClickRequestFriend()
	{
		// This follows the same steps as OnClickLike: disabled and greyed before sending, then
		// tinted and flagged on success. Nothing else on the profile changes.
		if(!isFriended)
		{
			objBtnFriend.GetComponent<BoxCollider2D>().enabled = false;
			spriteFriendBtn.color = new Color(73f/255f, 73f/255f, 73f/255f, 1);

			JsonObject parameter = new JsonObject();
			parameter.Add("friendId", currentUser.userId);
			
			bool result = false;
			
			WbcManager.socket.Request(Config.ROUTE_RCV_REQFRIEND, parameter, (obj) =>
			                          {
				Debug.Log("ROUTE_RCV_REQFRIEND " + obj);
				JsonObject response = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
				
				if(response.TryGetValue("result", out result))
				{
					if(result)
					{
						Debug.Log("Success Req Friend");
						spriteFriendBtn.color = new Color(0f, 253f/255f, 254f/255f, 1);
						isFriended = true;
					}
					else
					{
						Debug.Log("Fail Req Friend : result is false");
					}
				}
				else
				{
					Debug.Log("Fail Req Friend : Not result value");
				}
			});
		}
	}
}

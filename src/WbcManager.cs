using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using AvoEx;
using EasyJSON;
using Facebook.Unity;
using Prime31;
using SimpleJson;

/// <summary>
/// One per scene. The loading scene starts the game: settings, plug-ins, the server connection,
/// login and the lobby data. Every scene binds the socket's connection listeners to itself and
/// owns its loading overlay, line notice and message popups.
/// </summary>
public class WbcManager : MonoBehaviour
{
	// Outlive the scenes.
	public static PomeloSocket socket;
	public static GoogleIAP googleIAP;

	// Set when a login has to run afterLoginAction once the connection is back.
	public static bool doExUserLogin = false;
	public static Action afterLoginAction;

	// Button order of PopupLanguages, indexed by Config.SETTING.LANGUAGE.
	private static readonly SystemLanguage[] LANGUAGES = {
		SystemLanguage.English,
		SystemLanguage.ChineseSimplified,
		SystemLanguage.ChineseTraditional,
		SystemLanguage.Japanese,
		SystemLanguage.Thai
	};

	public GameObject objLoading;
	public GameObject objLineNotice;
	public UILabel labelLineNotice;

	public PopupLogin PopupLogin;
	public PopupReconnecting PopupReconnecting;
	public PopupInfo PopupInfo;
	public PopupNewVersion PopupNewVersion;
	public PopupSuccess PopupSuccess;

	public GameManager GameManager;
	public LobbyManager LobbyManager;

	public PopupExit PopupExit;
	public PopupGiftShop PopupGiftShop;
	public PopupSettings PopupSettings;
	public PopupChipStore PopupChipStore;
	public PopupVipRewards PopupVipRewards;
	public PopupGameInfo PopupGameInfo;
	public PopupPlayerInfo PopupPlayerInfo;
	public PopupJackpotInfo PopupJackpotInfo;
	public PopupJackpotWin PopupJackpotWin;
	public PopupSidePopup PopupSidePopup;
	public PopupFriends PopupFriends;

	void Start()
	{
		objLoading.SetActive(false);
		objLineNotice.SetActive(false);

		bool isLoadingScene = SceneManager.GetActiveScene().name.Equals("Scene0_Loading");
		if (isLoadingScene) {
			Config.LoadSetting();
			Localization.language = LANGUAGES[Config.SETTING.LANGUAGE].ToString();
			StartCoroutine(InitSound());

			if (!FB.IsInitialized) {
				FB.Init();
			}
			// The push token is sent with every login while notifications are on.
			if (Config.SETTING.NOTIFICATION) {
				Pushwoosh.Instance.RegisterForPushNotifications();
			}
			if (googleIAP == null) {
				googleIAP = new GoogleIAP();
			}
		}

		// The socket outlives the scenes, so its listeners are pointed at this scene's popups.
		socket = PomeloSocket.checkInstance();
		socket.OnConnectionListener = OnConnection;
		socket.OnReconnectionListener = () => {
			PopupReconnecting.OpenPopup(false);
		};
		socket.OnReconnectionFailListener = () => {
			PopupReconnecting.OpenPopup(true, () => {
				PopupReconnecting.OpenPopup(false);
				socket.Connect(Config.SERVER_URL);
			});
		};

		if (isLoadingScene) {
			OpenLoading();
			// A logout comes back here with the socket still connected.
			if (socket.isConnected()) {
				Login();
			} else if (!socket.isConnecting) {
				socket.Connect(Config.SERVER_URL);
			}
		}
	}

	/// <summary>
	/// The back key asks first: exit in the lobby, leave at the table.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			PopupExit.OpenPopup(SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"));
		}
	}

	/// <summary>
	/// SoundsManager gets its AudioSource in its own Start, so the sound waits one frame.
	/// </summary>
	private IEnumerator InitSound()
	{
		yield return null;

		SoundsManager soundsManager = GameObject.Find("SoundsManager").GetComponent<SoundsManager>();
		soundsManager.SetVolume(Config.SETTING.SOUND);
		soundsManager.CheckBgm();
	}

	/// <summary>
	/// Runs after every handshake. A new connection is a new server session, so it logs in again.
	/// </summary>
	private void OnConnection()
	{
		PopupReconnecting.ClosePopup();
		Login();
	}

	/// <summary>
	/// Logs in with the saved session when there is one, otherwise asks the player.
	/// </summary>
	private void Login()
	{
		string userId = EncryptPrefs.GetString("UserId", string.Empty);
		string accessToken = EncryptPrefs.GetString("AccessToken", string.Empty);

		if (userId.Equals(string.Empty) || accessToken.Equals(string.Empty)) {
			CloseLoading();
			PopupLogin.OpenPopup(OnLogin);
			return;
		}

		JsonObject json = new JsonObject();
		json.Add("userId", userId);
		json.Add("accessToken", accessToken);
		json.Add("platform", Config.CLIENT_PLATFORM);
		json.Add("appVersion", Config.CLIENT_VERSION);
		json.Add("deviceId", SystemInfo.deviceUniqueIdentifier);

		bool isAlertSetting = EncryptPrefs.GetInt("NOTIFICATION", 1) == 0 ? false : true;
		if (isAlertSetting) {
			json.Add("pushToken", Pushwoosh.Instance.PushToken);
		}

		socket.Request(Config.ROUTE_LOGIN_TOKEN, json, (obj) => {
			Debug.Log("ROUTE_LOGIN_TOKEN " + obj);

			JsonObject jo = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
			// A missing key sets errorCode to null, so null means success.
			object errorCode = 0;
			jo.TryGetValue("errorCode", out errorCode);
			if (errorCode != null) {
				CloseLoading();
				if (errorCode.ToString().Equals("401")) {
					PopupInfo.OpenPopup("WBC", "You have to app upgrade.", null);
				} else {
					// The saved session is no longer valid: forget it and ask the player.
					EncryptPrefs.SetString("UserId", string.Empty);
					EncryptPrefs.SetString("AccessToken", string.Empty);
					Login();
				}
			} else {
				Config.USER = Serializer.Deserialize<JsonClass.UserInfo>(obj);

				EncryptPrefs.SetString("UserId", Config.USER.userId);
				EncryptPrefs.SetString("AccessToken", Config.USER.accessToken);

				OnLogin();
			}
		});
	}

	/// <summary>
	/// The loading scene goes on to the lobby; a table cannot be kept over a new session, so the
	/// table goes back to the lobby; the lobby stays.
	/// </summary>
	private void OnLogin()
	{
		string sceneName = SceneManager.GetActiveScene().name;

		// Table events are dropped before afterLoginAction sends anything, because ClearEvent also
		// drops the callbacks of requests under way.
		if (sceneName.Equals("Scene2_GameTable")) {
			socket.ClearEvent();
		}

		if (doExUserLogin) {
			Action action = afterLoginAction;
			doExUserLogin = false;
			afterLoginAction = null;
			if (action != null) {
				action();
			}
		}

		if (sceneName.Equals("Scene0_Loading")) {
			GetLobbyData();
		} else if (sceneName.Equals("Scene2_GameTable")) {
			SceneManager.LoadSceneAsync("Scene1_Lobby");
		} else {
			// The login popup's callback leaves the popup and the loading overlay to the scene.
			if (PopupLogin.gameObject.activeSelf) {
				PopupLogin.ClosePopup();
			}
			CloseLoading();
		}
	}

	/// <summary>
	/// Groups, the chip store and the friends list are loaded before the lobby opens.
	/// </summary>
	private void GetLobbyData()
	{
		socket.Request(Config.ROUTE_GET_GROUPLIST, null, (obj) => {
			Debug.Log("ROUTE_GET_GROUPLIST " + obj);
			Config.GROUP_LIST = Serializer.Deserialize<JsonClass.GroupInfo[]>(obj);

			socket.Request(Config.ROUTE_GET_IAPLIST, null, (iapReply) => {
				Debug.Log("ROUTE_GET_IAPLIST " + iapReply);
				Config.IAP_INFO_LIST = Serializer.Deserialize<JsonClass.IapInfo[]>(iapReply);

				socket.Request(Config.ROUTE_GET_FRIENDS, null, (friendsReply) => {
					Debug.Log("ROUTE_GET_FRIENDS " + friendsReply);
					Config.MY_FRIENDS_LIST = Serializer.Deserialize<JsonClass.FriendItem[]>(friendsReply);

					Config.PREV_PLAYING_TABLE = "-1";
					SceneManager.LoadSceneAsync("Scene1_Lobby");
				});
			});
		});
	}

	public void OpenLoading()
	{
		objLoading.SetActive(true);
	}

	public void CloseLoading()
	{
		objLoading.SetActive(false);
	}

	public void OpenPopupInfo(string title, string message, Action onClose)
	{
		PopupInfo.OpenPopup(title, message, onClose);
	}

	/// <summary>
	/// Shows a broadcast for showTime seconds, fading in over fadeTime seconds.
	/// </summary>
	public void OpenLineNotice(string msg, float showTime, float fadeTime)
	{
		labelLineNotice.text = msg;
		objLineNotice.SetActive(true);

		TweenAlpha tweenAlpha = objLineNotice.GetComponent<TweenAlpha>();
		tweenAlpha.duration = fadeTime;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();

		CancelInvoke("CloseLineNotice");
		Invoke("CloseLineNotice", showTime);
	}

	private void CloseLineNotice()
	{
		objLineNotice.SetActive(false);
	}

	public bool IsOpenedLineNotice()
	{
		return objLineNotice.activeSelf;
	}

	/// <summary>
	/// A bought product counts only once the server has checked it; the reply carries the new
	/// balance and the reward shown.
	/// </summary>
	public void onSuccessGoogleIAP(GooglePurchase purchase)
	{
		JsonObject json = new JsonObject();
		json.Add("productId", purchase.productId);
		json.Add("orderId", purchase.orderId);
		json.Add("purchaseToken", purchase.purchaseToken);

		socket.Request(Config.ROUTE_RCV_PURCHASE, json, (obj) => {
			Debug.Log("ROUTE_RCV_PURCHASE " + obj);
			CloseLoading();

			JsonObject jo = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
			object result = false;
			jo.TryGetValue("result", out result);
			if (result != null && (bool)result) {
				// Consumed, so the same product can be bought again.
				GoogleIAB.consumeProduct(purchase.productId);

				Config.USER.chips = jo["chips"].ToString();
				PopupSuccess.OpenPopup("P", string.Empty, jo["reward"].ToString(), jo["bonusRate"].ToString(), jo["totalReward"].ToString(), Convert.ToInt32(jo["vipPoint"]));
			}
		});
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJson;
using UnityEngine.SceneManagement;
using EasyJSON;
using TapjoyUnity;
using AvoEx;

public class PopupSettings : MonoBehaviour
{
	public delegate void MyEventListener();
	public MyEventListener eventListener;

	private CommonPopupScript comm;
	public GameObject objFbConnect;
	public GameObject objFbLogout;
	public GameObject objBtnPromoCode;
	public UISprite spriteSoundsOn;
	public UISprite spriteSoundsOff;
	public UISprite spriteVibrateOn;
	public UISprite spriteVibrateOff;
	public UISprite spriteChatOn;
	public UISprite spriteChatOff;
	public UISprite spriteNotiOn;
	public UISprite spriteNotiOff;
	public UILabel labelSoundsOn;
	public UILabel labelSoundsOff;
	public UILabel labelVibrateOn;
	public UILabel labelVibrateOff;
	public UILabel labelChatOn;
	public UILabel labelChatOff;
	public UILabel labelNotiOn;
	public UILabel labelNotiOff;
	public UILabel labelUserId;
	public UILabel labelVersion;

	public PopupLanguages PopupLanguages;
	public PopupPromoCode PopupPromoCode;

	void Start()
	{
	}

	// Update is called once per frame 
	void Update()
	{
	}

	public void OpenPopup()
	{
		comm = this.GetComponent<CommonPopupScript>();

		comm.OpenPopup();

		SetSettings();
	}

	public void ClosePopup()
	{
		comm.ClosePopup();
	}

	public void SetSettings()
	{
		if (Config.USER.fbId != null)
		{
			objFbLogout.SetActive(true);
			objFbConnect.SetActive(false);
		}
		else
		{
			objFbConnect.SetActive(true);
			objFbLogout.SetActive(false);
		}

		if (Config.USER.isPromoVisible)
		{
			objBtnPromoCode.SetActive(true);
		}
		else
		{
			objBtnPromoCode.SetActive(false);
		}
		if(SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
		{
			objFbConnect.SetActive(false);
			objFbLogout.SetActive(false);
			objBtnPromoCode.SetActive(false);
		}
		labelUserId.text = Config.USER.userCode;
		labelVersion.text = Config.CLIENT_VERSION;

		SetOnOffBtn(Config.SETTING.SOUND, spriteSoundsOn, labelSoundsOn, spriteSoundsOff, labelSoundsOff);
		SetOnOffBtn(Config.SETTING.VIBRATE, spriteVibrateOn, labelVibrateOn, spriteVibrateOff, labelVibrateOff);
		SetOnOffBtn(Config.SETTING.CHAT, spriteChatOn, labelChatOn, spriteChatOff, labelChatOff);
		SetOnOffBtn(Config.SETTING.NOTIFICATION, spriteNotiOn, labelNotiOn, spriteNotiOff, labelNotiOff);
	}

	void AuthCallback(ILoginResult result)
	{
		Debug.Log("FB AuthCallback");
		if (FB.IsLoggedIn)
		{
			if ((WbcManager.socket != null) && WbcManager.socket.isConnected() && Config.USER != null)
			{
				Debug.Log("socket connected…");
				AssignFacebookAccount();
			}
			else
			{
				Debug.Log("socket disconnected…");
				WbcManager.doExUserLogin = true;
				WbcManager.afterLoginAction = AssignFacebookAccount;
			}
		}
	}

	private void AssignFacebookAccount()
	{
		if (FB.IsLoggedIn)
		{
			FB.API("/me?fields=first_name,friends", HttpMethod.GET, delegate(IGraphResult graphResult)
			{
				IDictionary<string, object> friends = (Dictionary<string, object>)graphResult.ResultDictionary["friends"];

				JsonObject jsonData = new JsonObject();

				jsonData.Add("fbAccessToken", AccessToken.CurrentAccessToken.TokenString);

				WbcManager.socket.Request(Config.ROUTE_ASSIGN_FB, jsonData,(obj) => {
					Debug.Log("ROUTE_ASSIGN_FB received");
					var assignReply = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);

					bool assigned = false;

					if (assignReply.TryGetValue("result", out assigned))
					{
					}


					WbcManager.socket.Request(Config.ROUTE_LOGOUT_GAME, null,(logoutObj) => {
						Debug.Log("ROUTE_LOGOUT_GAME " + logoutObj);
						var logoutReply = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(logoutObj);

						bool loggedOut = false;


						if (logoutReply.TryGetValue("result", out loggedOut))
						{
						}

						if (assigned && loggedOut)
						{
							SceneManager.LoadSceneAsync("Scene0_Loading");
						}
						else if (loggedOut)
						{
							Config.USER = Serializer.Deserialize<JsonClass.UserInfo>(obj);
							Debug.Log(Config.USER.userId);

							EncryptPrefs.SetString("UserId", Config.USER.userId);
							EncryptPrefs.SetString("AccessToken", Config.USER.accessToken);
							SceneManager.LoadSceneAsync("Scene0_Loading");
						}
						else
						{
							Debug.Log("ASSIGN FB AND LOGOUT = FALSE");
						}
						});
				});
			});
		}
		else
		{
			Debug.Log("User cancelled login");
		}
	}

	public void OnClickFbConnect()
	{
		Debug.Log("OnClickLoginFb");

		if(FB.IsInitialized)
		{
			var perms = new List<string>(){"public_profile", "email", "user_friends"};
			FB.LogInWithReadPermissions (perms, AuthCallback);
		}
		else
		{
			Debug.Log("FB not inited");
		}
	}

	public void OnClickFbLogout()
	{
		WbcManager.socket.Request(Config.ROUTE_LOGOUT_GAME, null,(obj) => {
			Debug.Log("ROUTE_LOGOUT_FB " + obj);

			EncryptPrefs.SetString("UserId", string.Empty);
			EncryptPrefs.SetString("AccessToken", string.Empty);

			if (FB.IsLoggedIn)
			{
				FB.LogOut();
			}
			SceneManager.LoadSceneAsync("Scene0_Loading");
			});
	}

	public void OnClickTutorial()
	{
		Application.OpenURL("http://game.example/tutorial#Baccarat");
	}

	public void OnClickLanguage()
	{
		PopupLanguages.OpenPopup();
	}

	public void OnClickContact()
	{
		Application.OpenURL("http://game.example/index.php");
	}

	public void OnClickCommunity()
	{
		Application.OpenURL("https://www.facebook.com/examplegame");
	}

	public void OnClickPromoCode()
	{
		PopupPromoCode.OpenPopup();
	}

	public void OnClickTermsAndPrivacy()
	{
		Application.OpenURL("http://www.game.example/service");
	}

	public void OnClickSoundOn()
	{
		EncryptPrefs.SetInt("SOUND", 1);
		Config.SETTING.SOUND = true;
		SetOnOffBtn(true, spriteSoundsOn, labelSoundsOn, spriteSoundsOff, labelSoundsOff);
        
        SoundsManager SM = GameObject.Find("SoundsManager").GetComponent<SoundsManager>();
        SM.SetVolume(Config.SETTING.SOUND);
    }

	public void OnClickSoundOff()
	{
		EncryptPrefs.SetInt("SOUND", 0);
		Config.SETTING.SOUND = false;
		SetOnOffBtn(false, spriteSoundsOn, labelSoundsOn, spriteSoundsOff, labelSoundsOff);

        SoundsManager SM = GameObject.Find("SoundsManager").GetComponent<SoundsManager>();
        SM.SetVolume(Config.SETTING.SOUND);
    }

	public void OnClickVibrateOn()
	{
		EncryptPrefs.SetInt("VIBRATE", 1);
		Config.SETTING.VIBRATE = true;
		SetOnOffBtn(true, spriteVibrateOn, labelVibrateOn, spriteVibrateOff, labelVibrateOff);
		Utils.Vibrate();
	}

	public void OnClickVibrateOff()
	{
		EncryptPrefs.SetInt("VIBRATE", 0);
		Config.SETTING.VIBRATE = false;
		SetOnOffBtn(false, spriteVibrateOn, labelVibrateOn, spriteVibrateOff, labelVibrateOff);
	}

	public void OnClickChatOn()
	{
		EncryptPrefs.SetInt("CHAT", 1);
		Config.SETTING.CHAT = true;
		SetOnOffBtn(true, spriteChatOn, labelChatOn, spriteChatOff, labelChatOff);
	}

	public void OnClickChatOff()
	{
		EncryptPrefs.SetInt("CHAT", 0);
		Config.SETTING.CHAT = false;
		SetOnOffBtn(false, spriteChatOn, labelChatOn, spriteChatOff, labelChatOff);
	}

	public void OnClickNotiOn()
	{
		EncryptPrefs.SetInt("NOTIFICATION", 1);
		Config.SETTING.NOTIFICATION = true;
		SetOnOffBtn(true, spriteNotiOn, labelNotiOn, spriteNotiOff, labelNotiOff);
		#if !UNITY_EDITOR
		Pushwoosh.Instance.RegisterForPushNotifications();
		Tapjoy.SetPushNotificationDisabled(false);
        #endif
    }

	public void OnClickNotiOff()
	{
		EncryptPrefs.SetInt("NOTIFICATION", 0);
		Config.SETTING.NOTIFICATION = false;
		SetOnOffBtn(false, spriteNotiOn, labelNotiOn, spriteNotiOff, labelNotiOff);
		#if !UNITY_EDITOR
		Pushwoosh.Instance.UnregisterForPushNotifications();
		Tapjoy.SetPushNotificationDisabled(true);
        #endif
    }

	public void SetOnOffBtn(bool tf, UISprite onBtn, UILabel onLabel, UISprite offBtn, UILabel offLabel)
	{
		if(tf)
		{
			onBtn.applyGradient = true;
			onBtn.color = new Color(1.0f, 1.0f, 1.0f);
			onLabel.color = new Color(0.0f, 0.0f, 0.0f);
			offBtn.applyGradient = false;
			offBtn.color = new Color(33.0f/255.0f, 34.0f/255.0f, 39.0f/255.0f);
			offLabel.color = new Color(1.0f, 1.0f, 1.0f);
		}
		else
		{
			onBtn.applyGradient = false;
			onBtn.color = new Color(33.0f/255.0f, 34.0f/255.0f, 39.0f/255.0f);
			onLabel.color = new Color(1.0f, 1.0f, 1.0f);
			offBtn.applyGradient = true;
			offBtn.color = new Color(1.0f, 1.0f, 1.0f);
			offLabel.color = new Color(0.0f, 0.0f, 0.0f);
		}
	}
}

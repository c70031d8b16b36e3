/*
 * Logs the player in either through Facebook or as a guest. Both paths send the platform, client
 * version and device id to the game server over the socket, plus a push token when notifications
 * are enabled. On success the returned user record becomes Config.USER, its user id and access
 * token are saved to encrypted prefs, and the callback handed to OpenPopup runs once. A reply
 * carrying an errorCode instead closes the loading view, and code 401 also opens an upgrade
 * notice. OpenPopup must run first, since it assigns comm, which both login paths use.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJson;

public class PopupLogin : MonoBehaviour
{
	public delegate void MyEventListener();

	public MyEventListener eventListener;

	CommonPopupScript comm;

	/// <summary>
	/// Cleared after it runs, so one OpenPopup call yields at most one callback.
	/// </summary>
	System.Action loginCallback;
	
	public PopupInfo PopupInfo;

	// Use this for initialization
	void Start ()
	{
	}


	// Update is called once per frame
	void Update ()
	{
	}

	public void OpenPopup (System.Action cb)
	{
		loginCallback = cb;
		comm = GetComponent<CommonPopupScript> ();
		comm.OpenPopup ();
	}
	
	public void ClosePopup ()
	{
		comm.ClosePopup ();
	}

	private void AuthCallback (ILoginResult result)
	{
		if (FB.IsLoggedIn) {
			comm.WbcManager.OpenLoading ();
			// The Graph reply is only logged; the login request below carries the current Facebook
			// access token instead.
			FB.API ("/me?fields=first_name,friends", HttpMethod.GET, graphResult => {
				Debug.Log (graphResult.RawResult);

				JsonObject json = new JsonObject ();

				json.Add ("platform", Config.CLIENT_PLATFORM);
				json.Add ("appVersion", Config.CLIENT_VERSION);
				json.Add ("fbAccessToken", AccessToken.CurrentAccessToken.TokenString);
				json.Add ("deviceId", SystemInfo.deviceUniqueIdentifier);

				// Notifications count as on unless the NOTIFICATION pref is stored as 0; the
				// default 1 covers a pref never written.
				bool isAlertSetting = AvoEx.EncryptPrefs.GetInt("NOTIFICATION", 1) == 0 ? false : true;
				if(isAlertSetting){
					json.Add ("pushToken", Pushwoosh.Instance.PushToken);
				}

				WbcManager.socket.Request (Config.ROUTE_LOGIN_FB, json, (string obj) => {

					JsonObject jo = ((JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj));
					object errorCode = 0;
					// A reply with no errorCode key leaves errorCode null, which selects the
					// success branch; the initial 0 is overwritten either way.
					jo.TryGetValue("errorCode", out errorCode);
					if(errorCode != null){
						comm.WbcManager.CloseLoading();
						if(errorCode.ToString().Equals("401")){
							PopupInfo.OpenPopup("WBC", "You have to app upgrade.", null);
						}
					}else{
						Debug.Log ("ROUTE_LOGIN_FB");

						Config.USER = EasyJSON.Serializer.Deserialize<JsonClass.UserInfo>(obj);
						
						AvoEx.EncryptPrefs.SetString("UserId", Config.USER.userId);
						AvoEx.EncryptPrefs.SetString("AccessToken", Config.USER.accessToken);
						
						if (loginCallback != null) {
							loginCallback ();
							loginCallback = null;
						}
					}
				});
			});

		} else {
			// Reached when the login dialog ends without a logged-in session.
			Debug.Log ("User cancelled login");
		}
	}
	
	public void OnClickTest ()
	{

	}
	
	public void OnClickLoginFb ()
	{
		Debug.Log ("OnClickLoginFb");

		// Without Facebook initialization the click only logs, and no login is attempted.
		if (FB.IsInitialized) {
			var perms = new List<string> () {
				"public_profile",
				"email",
				"user_friends"
			};

			FB.LogInWithReadPermissions (perms, AuthCallback);
		} else {
			Debug.Log ("FB not inited");
		}
	}

	public void OnClickPlayGuest(){
		comm.WbcManager.OpenLoading();
		Debug.Log ("OnClickPlayGuest");
		JsonObject json = new JsonObject ();

		json.Add ("platform", Config.CLIENT_PLATFORM);
		json.Add ("appVersion", Config.CLIENT_VERSION);
		json.Add ("deviceId", SystemInfo.deviceUniqueIdentifier);

		bool isAlertSetting = AvoEx.EncryptPrefs.GetInt("NOTIFICATION", 1) == 0 ? false : true;
		if(isAlertSetting){
			json.Add ("pushToken", Pushwoosh.Instance.PushToken);
		}

		WbcManager.socket.Request (Config.ROUTE_LOGIN_GUEST, json, (string obj) => {
			JsonObject jo = ((JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj));
			object errorCode = 0;
			jo.TryGetValue("errorCode", out errorCode);
			if(errorCode != null){
				comm.WbcManager.CloseLoading();
				if(errorCode.ToString().Equals("401")){
					PopupInfo.OpenPopup("WBC", "You have to app upgrade.", null);
				}
			}else{
				Debug.Log("Login Guest");
				
				Config.USER = EasyJSON.Serializer.Deserialize<JsonClass.UserInfo>(obj);
				
				AvoEx.EncryptPrefs.SetString("UserId", Config.USER.userId);
				AvoEx.EncryptPrefs.SetString("AccessToken", Config.USER.accessToken);
				
				if (loginCallback != null) {
					loginCallback ();
					loginCallback = null;
				}
			}
		});
	}
}

using UnityEngine;

public class PrefabLobbyUserScript : MonoBehaviour {

	public UITexture textureUserImage;
	public UISprite spriteEdge;
	public GameObject objEdgeStar1;
	public GameObject objEdgeStar2;
	public GameObject objEdgeStar3;

	public string userId;
	public bool isLoaded;
	public PopupPlayerInfo PopupPlayerInfo;
	public JsonClass.UserInfoInLobby userInfo;

	// Use this for initialization
	void Start () {
		// The isLoaded flag keeps the avatar download to one start per user set (InitUserInfo clears
		// it), and nothing loads when userInfo or its fbId is missing.
		if(userInfo != null && userInfo.fbId != null && isLoaded == false) {
			isLoaded = true;
			StartCoroutine(Utils.SetFacebookImage(userInfo.fbId, textureUserImage));
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClickUserImage() {
		if(userId != null) {
			PopupPlayerInfo.OpenPopup(userId);
		}
	}

	/// <summary>
	/// This resets the slot to an empty, hidden state; it must run before SetUserInfo, which reads
	/// PopupPlayerInfo.
	/// </summary>
	public void InitUserInfo(PopupPlayerInfo popupPlayerInfo) {
		PopupPlayerInfo = popupPlayerInfo;
		userId = null;
		isLoaded = false;
		textureUserImage.mainTexture = PopupPlayerInfo.defaultImage;
		textureUserImage.gameObject.SetActive(false);
		spriteEdge.gameObject.SetActive(false);
	}
	public void SetUserInfo(JsonClass.UserInfoInLobby _userInfo) {
		userInfo = _userInfo;
		userId = userInfo.userId;
		textureUserImage.gameObject.SetActive(true);
		// The default image shows until the Facebook image arrives.
		textureUserImage.mainTexture = PopupPlayerInfo.defaultImage;
		spriteEdge.gameObject.SetActive(false);
		Start();
	}
}

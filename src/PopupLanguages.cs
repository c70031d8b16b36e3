/*
 * Lets the player pick one of five interface languages. The choice is stored in encrypted prefs
 * and Config.SETTING and switches the Localization language, then the buttons are restyled so only
 * the chosen one looks selected. OpenPopup must run first because it assigns the popup helper that
 * ClosePopup uses.
 */
using UnityEngine;

public class PopupLanguages : MonoBehaviour {
	public delegate void MyEventListener();
	public MyEventListener eventListener;

	CommonPopupScript comm;
	public UISprite[] spriteLanguageList;
	public UILabel[] labelLanguageList;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OpenPopup(){
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();

		SetLanguageList();
	}
	
	public void ClosePopup(){
		comm.ClosePopup();
	}

	/// <summary>
	/// Assumes the sprite and label arrays are parallel and ordered like the stored codes, so index
	/// 2 is lit when LANGUAGE is 2.
	/// </summary>
	public void SetLanguageList(){
		for(int i = 0; i < spriteLanguageList.Length; i++){
			if(i.Equals(Config.SETTING.LANGUAGE)){
				SetOnOffBtn(true, spriteLanguageList[i], labelLanguageList[i]);
			}else{
				SetOnOffBtn(false, spriteLanguageList[i], labelLanguageList[i]);
			}
		}
	}

	public void OnClickLanguage(GameObject button){
		// A button named JapaneseBtn matches "Japanese" and stores code 3; a name matching no case
		// leaves the language as it was.
		switch(button.name.Replace("Btn", string.Empty)){
		case "English":
			AvoEx.EncryptPrefs.SetInt("LANGUAGE", 0);
			Config.SETTING.LANGUAGE = 0;
			Localization.language = SystemLanguage.English.ToString();
			break;
		case "ChineseSimplified":
			AvoEx.EncryptPrefs.SetInt("LANGUAGE", 1);
			Config.SETTING.LANGUAGE = 1;
			Localization.language = SystemLanguage.ChineseSimplified.ToString();
			break;
		case "ChineseTraditional":
			AvoEx.EncryptPrefs.SetInt("LANGUAGE", 2);
			Config.SETTING.LANGUAGE = 2;
			Localization.language = SystemLanguage.ChineseTraditional.ToString();
			break;
		case "Japanese":
			AvoEx.EncryptPrefs.SetInt("LANGUAGE", 3);
			Config.SETTING.LANGUAGE = 3;
			Localization.language = SystemLanguage.Japanese.ToString();
			break;
		case "Thai":
			AvoEx.EncryptPrefs.SetInt("LANGUAGE", 4);
			Config.SETTING.LANGUAGE = 4;
			Localization.language = SystemLanguage.Thai.ToString();
			break;
		}

		// Set on every click, even an unmatched one, to record that the player chose a language.
		AvoEx.EncryptPrefs.SetInt("ISLANGUAGEMODIF", 1);
		Config.SETTING.ISLANGUAGE_MODIF = true;

		SetLanguageList();
	}

	/// <summary>
	/// Selected buttons get a gradient, a white sprite and black text; the others get a flat dark
	/// sprite and white text.
	/// </summary>
	public void SetOnOffBtn(bool tf, UISprite spriteBtn, UILabel labelBtn){
		if(tf){
			spriteBtn.applyGradient = true;
			spriteBtn.color = new Color(1.0f, 1.0f, 1.0f);
			labelBtn.color = new Color(0.0f, 0.0f,  0.0f);
		}else{
			spriteBtn.applyGradient = false;
			spriteBtn.color = new Color(33/255.0f, 34/255.0f, 39/255.0f);
			labelBtn.color = new Color(1.0f, 1.0f,  1.0f);
		}
	}
}

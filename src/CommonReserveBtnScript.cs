/*
 * Toggles reserveImg on each click and returns its new active state, after playing the tab sound.
 * Turning it off greys labelText and spriteLine, and labelText2 as well only for the button named
 * "BtnReserveCall". Turning it on picks colours by this GameObject's name, so any other name
 * leaves the colours as they were. Only "BtnReserveCall" touches labelText2, so other buttons may
 * leave it unassigned.
 */
using UnityEngine;

public class CommonReserveBtnScript : MonoBehaviour {

	public GameObject reserveImg;
	public UILabel labelText;
	public UILabel labelText2;
	public UISprite spriteLine;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public bool OnClickBtn(){
		GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioTab();

		// Channels are written as 0 to 255 over 255 to give Unity's 0 to 1 colour range, so
		// 135f/255f is the grey.
		if(reserveImg.activeSelf){
			reserveImg.SetActive(false);
			labelText.color = new Color(135f/255f, 135f/255f, 135f/255f);
			spriteLine.color = new Color(135f/255f, 135f/255f, 135f/255f);

			if(this.gameObject.name.Equals("BtnReserveCall")){
				labelText2.color = new Color(135f/255f, 135f/255f, 135f/255f);
			}
		}
		else{
			reserveImg.SetActive(true);

			switch(this.gameObject.name){
			case "BtnReserveFold" :
				labelText.color = new Color(255f/255f, 255f/255f, 255f/255f);
				spriteLine.color = new Color(255f/255f, 255f/255f, 255f/255f);
				break;
			
			case "BtnReserveCheckAndFold" :
				labelText.color = new Color(255f/255f, 255f/255f, 255f/255f);
				spriteLine.color = new Color(255f/255f, 255f/255f, 255f/255f);
				break;
			
			case "BtnReserveCheck" :
				labelText.color = new Color(0f/255f, 189f/255f, 4f/255f);
				spriteLine.color = new Color(0f/255f, 189f/255f, 4f/255f);
				break;
			
			case "BtnReserveCall" :
				labelText.color = new Color(0f/255f, 155f/255f, 255f/255f);
				spriteLine.color = new Color(0f/255f, 155f/255f, 255f/255f);
				labelText2.color = new Color(255f/255f, 255f/255f, 255f/255f);
				break;
			
			case "BtnReserveCallAny" :
				labelText.color = new Color(0f/255f, 155f/255f, 255f/255f);
				spriteLine.color = new Color(0f/255f, 155f/255f, 255f/255f);
				break;
			}
		}

		// The caller receives the new state, which is true when reserveImg has just been shown.
		return reserveImg.activeSelf;
	}
}

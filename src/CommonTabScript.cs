/*
 * Drives one tab button: OnTab and OffTab swap the tab sprite, brighten or grey the title, and
 * show or hide the tab's content panel.
 */
using UnityEngine;

public class CommonTabScript : MonoBehaviour {

	public UISprite spriteTabImg;
	public UILabel labelTabTitle;
	public GameObject panelChild;

	// Use this for initialization
	void Start () {
	
		// Each click plays the tab sound through the scene object named SoundsManager.
		GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(()=>{
			GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioTab();
		}));

	}
	
	// Update is called once per frame
	void Update () {	
	
	}

	public void OnTab() {
		spriteTabImg.spriteName = "tab_n";
		labelTabTitle.color = new Color(1f,1f,1f);
		panelChild.SetActive(true);
	}

	public void OffTab() {
		spriteTabImg.spriteName = "tab_s";
		labelTabTitle.color = new Color(0.6f,0.6f,0.6f);
		panelChild.SetActive(false);
	}
}

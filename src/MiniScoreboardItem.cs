/*
 * Shows one result cell of the mini scoreboard by choosing the center sprite for P, B or T and
 * toggling both pair markers.
 */
using UnityEngine;

public class MiniScoreboardItem : MonoBehaviour {

	public GameObject bp;
	public GameObject pp;
	public UISprite center;

	public void SetItem(string result, bool bpTF, bool ppTF){
		switch (result) {
		case "P":
			center.spriteName = "Scoreboard_P";
			break;
		case "B":
			center.spriteName = "Scoreboard_B";
			break;
		case "T":
			center.spriteName = "Scoreboard_T";
			break;
		}
		bp.SetActive (bpTF);
		pp.SetActive (ppTF);
	}
}

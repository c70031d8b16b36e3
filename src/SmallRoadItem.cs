/*
 * Colors one small road mark: true red, false blue.
 */
using UnityEngine;

public class SmallRoadItem : MonoBehaviour {

	public UISprite center;

	public void SetItem(bool resultTF){
		if (resultTF) {
			center.color = new Color (1f, 0, 0);

		} else {
			center.color = new Color(0f, 91f/255f, 228f/255f);
		}
	}
}

/*
 * Shows one medal and its count: zero hides the count box, switches to the "_black" sprite and
 * dims the name box to alpha 77/255, while any other count shows the plain sprite, full alpha and
 * the number.
 */
using UnityEngine;

public class PrefabMedalScript : MonoBehaviour {
	public UISprite spriteMedal;
	public UISprite spriteMedalNameBox;
	public UISprite spriteMedalEffect;
	public UILabel labelMedalCount;
	public GameObject objMedalBox;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetMedal(int count) {
		// Stripping "_black" first keeps repeat calls stable: "x_black" becomes "x", so zero gives
		// "x_black" again, never "x_black_black".
		string baseSpriteName = spriteMedal.spriteName.Replace("_black", string.Empty);

		if(count.Equals(0)) {
			objMedalBox.SetActive(false);
			spriteMedal.spriteName = baseSpriteName + "_black";
			spriteMedalNameBox.color = new Color(39f/255f, 125f/255f, 1, 77f/255f);
		} else {
			objMedalBox.SetActive(true);
			spriteMedal.spriteName = baseSpriteName;
			spriteMedalNameBox.color = new Color(39f/255f, 125f/255f, 1, 1);
			labelMedalCount.text = count + string.Empty;
		}

		Utils.SetMedalEffect(spriteMedal, spriteMedalEffect);
	}
}

/*
 * Scrolls a clipped panel of eight boxes like a slot reel: the speed grows 0.1 per frame after
 * OnClickStart, drops to zero after BreakSpin four seconds later, and DragSpin moves the panel and
 * recycles boxes.
 */
using UnityEngine;

public class SlotTestScript : MonoBehaviour {

	public GameObject[] objList;
	public GameObject objPanel;

	float spinValue = 1.0f;
	float spinSpeed;

	bool isSpin;
	bool isBreak;

	static float height=102;
	int totalValue = 0;
	int lastBoxNo=0;

	int cnt = 0;

	void Update () {
		if (isSpin) {
			DragSpin (spinValue);
			if (isBreak) {
				spinSpeed -= 0.1f;
				if (spinSpeed < 0f) {
					spinSpeed = 0f;
				}
			} else {
				spinSpeed+=0.1f;
			}

			spinValue+=spinSpeed;
		}
	}

	public void OnClickStart(){
		isSpin = true;
		isBreak = false;
		Invoke ("BreakSpin", 4.0f);
	}

	public void BreakSpin(){
		isBreak = true;
	}

	public void DragSpin(float value){
		float result = Mathf.Round(value / 0.01f) * 0.01f;

		totalValue = Mathf.RoundToInt(result/height);

		objPanel.GetComponent<UIPanel>().clipOffset = new Vector2(0, result);
		objPanel.transform.localPosition = new Vector3(0, -result, 0);

		// Each further step of 102 moves the next of eight boxes up by 714, seven times height,
		// cycling lastBoxNo through 0 to 7.
		if (totalValue > cnt) {
			objList [lastBoxNo].transform.localPosition = new Vector3 (0, Mathf.Round (objList [lastBoxNo].transform.localPosition.y + 714), 0);
			cnt++;

			lastBoxNo++;
			if (lastBoxNo > 7) {
				lastBoxNo = 0;
			}
		}
	}

	public void StopSpin(){
		isSpin = false;
	}
}

/*
 * Prepares a winner's pot chip animation. SetChips records the chip index and sets the
 * TweenPosition's duration, start delay and target, but it does not play the tween.
 */
using UnityEngine;

public class PrefabTablePotWinnerChipScript : MonoBehaviour
{
    public GameManager objGameManager;
    public string chipAmt;
    public string userId;

    public int chipIdx;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


    public void SetChips(int idx, float duration, float startDelay, float toX, float toY) {
        this.chipIdx = idx;

        this.gameObject.GetComponent<TweenPosition>().duration = duration;
        this.gameObject.GetComponent<TweenPosition>().delay = startDelay;
        // The target is shifted by +66 on X and -106 on Y; for example, (100, 200) becomes (166,
        // 94).
        this.gameObject.GetComponent<TweenPosition>().to = new Vector3(toX + 66f, toY - 106f, 0);      
    }

    public void StartPotChipAnimatiom() {
        if (this.chipIdx == 0) {            
        }
    }
}

/*
 * Animates one pot chip with its TweenPosition. CollectChips plays the tween toward its configured
 * target, and InitChips rewinds and disables it so the chip rests at the start point for the next
 * round. The from and to points are not set in this script.
 */
using UnityEngine;

public class PrefabTablePotChipScript : MonoBehaviour
{
    public GameManager GameManager;

    public string chipAmt;
    public string userId;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CollectChips()
    {
        // A 0.5 second delay plus a 0.5 second flight means the chip lands about one second after
        // the call.
        this.gameObject.GetComponent<TweenPosition>().delay = 0.5f;
        this.gameObject.GetComponent<TweenPosition>().duration = 0.5f;
        this.gameObject.GetComponent<TweenPosition>().PlayForward();
    }

    public void InitChips()
    {
        this.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
        this.gameObject.GetComponent<TweenPosition>().enabled = false;
    }
}

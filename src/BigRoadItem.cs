/*
 * Shows one big-road cell. "P", "B" or "T" picks an outlined center sprite, and any other code
 * keeps the old one. The score is printed in the label, and the flags toggle the bp and pp
 * markers.
 */
using UnityEngine;

public class BigRoadItem : MonoBehaviour {

    public GameObject bp;
    public GameObject pp;

    public UISprite center;
    public UILabel label;

    public BigRoadItem() { 

	}

    public void SetItem(string result, int score, bool bpTF, bool ppTF) {
        switch (result) {
            case "P":
                this.center.spriteName = "Scoreboard_P_empty";
                break;
            case "B":
                this.center.spriteName = "Scoreboard_B_empty";
                break;
            case "T":
                this.center.spriteName = "Scoreboard_T_empty";
                break;
        }

        // Appending the empty string turns the score into its decimal text; for example, 3 becomes
        // "3".
        this.label.text = score + string.Empty;        
        this.bp.SetActive(bpTF);
        this.pp.SetActive(ppTF);
    }
}

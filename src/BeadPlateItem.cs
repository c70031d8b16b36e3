/*
 * Shows one bead-plate cell. The result code "P", "B" or "T" picks the matching filled center
 * sprite, and the two flags show or hide the bp and pp marker objects. Any other code leaves the
 * previous sprite in place.
 */
using UnityEngine;

public class BeadPlateItem : MonoBehaviour {

    public GameObject bp;
    public GameObject pp;

    public UISprite center;

    public BeadPlateItem() {
	
	}

    public void SetItem(string result, bool bpTF, bool ppTF) {
        switch (result) {
            case "P":
                this.center.spriteName = "Scoreboard_P";
                break;
            case "B":
                this.center.spriteName = "Scoreboard_B";
                break;
            case "T":
                this.center.spriteName = "Scoreboard_T";
                break;
        }

        this.bp.SetActive(bpTF);
        this.pp.SetActive(ppTF);
    }
}

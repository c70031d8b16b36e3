/*
 * Animates the table's pot area and deals chip objects from the pot to the winners' seats.
 * VisiblePotGroup and InvisiblePotGroup show and hide the pot box with one scale tween played
 * forward or in reverse. Both clear the chip grid, so chips from a previous hand do not linger.
 * DealingPotChips spawns a batch of chips under gridPot for each winner of each pot, aiming each
 * chip at that winner's seat. It uses GetUserObject to map a userId to a seat in UserObjList.
 */
using UnityEngine;
using System.Collections.Generic;

public class PotChipManager : MonoBehaviour {

    public GameManager GameManager;

	public UIGrid gridPot;
    public PrefabTablePotWinnerChipScript prafabPotWinnerChip;

    public List<GameObject> potChipList;

    public PrefabUserScript[] UserObjList;

    public GameObject objPot;
    public TweenScale objPotBox;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
    /// <summary>
    /// Only acts while the pot is hidden, so repeated calls do not restart the tween.
    /// </summary>
    public void VisiblePotGroup()
    {
        

            if(!objPot.activeSelf){
                NGUITools.DestroyChildren(gridPot.transform);
                objPot.SetActive(true);
            // Replaces any finish callback left by InvisiblePotGroup, which would otherwise
            // deactivate the pot at the end of this forward play.
            objPotBox.SetOnFinished (() => {
               
                });
            objPotBox.PlayForward();
            }
    }

    /// <summary>
    /// Only acts while the pot is visible; the pot is deactivated and its chips cleared after the
    /// reverse tween ends, not immediately.
    /// </summary>
    public void InvisiblePotGroup()
    {
        

            if(objPot.activeSelf){
            // Runs when the reverse play finishes, so the box shrinks with its contents still
            // shown.
            objPotBox.SetOnFinished (() => {
                objPot.SetActive (false);
                NGUITools.DestroyChildren(gridPot.transform);
                });
            objPotBox.PlayReverse();
            }
    }

    /// <summary>
    /// Each list entry is one pot (the main pot and any side pots), holding that pot's winners.
    /// potChipList is replaced on every call and collects every chip spawned for this payout.
    /// </summary>
    public void DealingPotChips(List<JsonClass.Winner[]> potList)
    {
        potChipList = new List<GameObject>();

        float dealingTime = 0.7f;
        float dealingDelay = 0;
        float dealingInterval = 0.5f;

        // Each winner receives this many chip objects, whatever the amount won; every chip carries
        // the full gainAmt.
        int dealingChipCnt = 10;
        int idx = 0;
        //in case sidePot is exist
        for (int i = 0; i < potList.Count; i++)
        {
            
            for (int j = 0; j < potList[i].Length; j++)
            {
                // A winner who left the table before the payout has no seat to deal to.
                if (GetUserObject(potList[i][j].userId) == null)
                {
                    continue;
                }
                List<GameObject> potChipTempList = new List<GameObject>();
                // The per-chip delay restarts from the pot's base delay for each winner, so
                // several winners of the same pot are dealt to at the same time.
                float chipDelay = dealingDelay;
                for (int k = 0; k < dealingChipCnt; k++)
                {
                    potChipTempList.Add(NGUITools.AddChild(gridPot.gameObject, prafabPotWinnerChip.gameObject));
                    potChipTempList[k].GetComponent<PrefabTablePotWinnerChipScript>().objGameManager = GameManager;
                    potChipTempList[k].GetComponent<PrefabTablePotWinnerChipScript>().chipAmt = potList[i][j].gainAmt;
                    potChipTempList[k].GetComponent<PrefabTablePotWinnerChipScript>().userId = potList[i][j].userId;
                    // Both branches aim the chip at the winner's seat position in local
                    // coordinates.
                    if (potList[i][j].isMainPot)
                    {
                        // The target is the winner's seat position.
                        potChipTempList[k].GetComponent<PrefabTablePotWinnerChipScript>().SetChips(k, dealingTime, chipDelay
                            , GetUserObject(potList[i][j].userId).gameObject.transform.localPosition.x
                            ,GetUserObject(potList[i][j].userId).gameObject.transform.localPosition.y);

                    }
                    else {
                        potChipTempList[k].GetComponent<PrefabTablePotWinnerChipScript>().SetChips(k, dealingTime, chipDelay
                            , GetUserObject(potList[i][j].userId).gameObject.transform.localPosition.x
                            ,GetUserObject(potList[i][j].userId).gameObject.transform.localPosition.y);
                    }
                    // Staggers the chips by 0.1 s. Example: in the first pot the ten chips start
                    // at 0.0 to 0.9 s; in the second pot they start at 0.5 to 1.4 s.
                    chipDelay += 0.1f;

                    potChipList.Add(potChipTempList[k]);
                }
            }

            // Each later pot starts half a second after the previous one.
            dealingDelay += dealingInterval;
        }

        Debug.Log("dealing potchips2 " + potChipList.Count);

        // Starts every chip's animation at once; each chip already holds its own delay. The chip
        // sound is triggered once per chip.
        for (int i = 0; i < potChipList.Count; i++)
        {
            GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioChip();
            potChipList[i].GetComponent<PrefabTablePotWinnerChipScript>().StartPotChipAnimatiom();
        }
    }
    
    /// <summary>
    /// Linear search over the seats; seats with a null userId are skipped. Returns the first match,
    /// or null when the user has no seat.
    /// </summary>
    public PrefabUserScript GetUserObject(string userId)
    {
        for (int i = 0; i < UserObjList.Length; i++)
        {
            if (UserObjList[i].userId != null && UserObjList[i].userId.Equals(userId))
            {
                return UserObjList[i];
            }
        }
        return null;
    }
}

/*
 * Shows the dimmed backdrop on every frame in which any popup in objPopups is active, and hides it
 * when none is. IsOpenedPopup makes the same check for other callers without touching the
 * backdrop.
 */
using UnityEngine;

public class PopupDimmedChecker : MonoBehaviour
{
    public GameObject[] objPopups;
    public GameObject spriteDimmed;
    public GameManager GameManager;
    
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        for (int i=0;i<objPopups.Length;i++)
        {
            if (objPopups[i].activeSelf)
            {
                spriteDimmed.SetActive(true);
                // The first active popup ends the scan, so the backdrop is hidden only when every
                // listed popup is inactive.
                return;
            }
        }
        spriteDimmed.SetActive(false);
    }

    public bool IsOpenedPopup()
    {
        for (int i = 0; i < objPopups.Length; i++)
        {
            if (objPopups[i].activeSelf)
            {
                return true;
            }
        }

        return false;
    }
}

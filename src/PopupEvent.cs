/*
 * Shows an event offer popup. It can buy an in-app item through GoogleIAB and lets the user toggle
 * a do-not-show choice, stored both in encrypted prefs under EVENT1 and in
 * Config.SETTING.EVENT1_TIME.
 */
using Prime31;
using UnityEngine;

public class PopupEvent : MonoBehaviour
{
    private CommonPopupScript comm;
    public GameObject objDoNotShow;
    public GameObject objCheckBtn;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenPopup()
    {
        comm = GetComponent<CommonPopupScript>();
        comm.OpenPopup();
    }

    public void ClosePopup()
    {
        comm = GetComponent<CommonPopupScript>();
        comm.ClosePopup();
    }

    public void OnClickIAP()
    {
        Debug.Log("EVENT ITEM");
        // comm is set only by OpenPopup or ClosePopup, so this call relies on the popup having
        // been opened. The loading overlay stays up after the popup closes.
        comm.WbcManager.OpenLoading();
        ClosePopup();

        GoogleIAB.purchaseProduct("bet.society.wbc.e1");
    }

    public void OnClickDoNotShow(){

        if (objCheckBtn.activeSelf)
        {
            AvoEx.EncryptPrefs.SetString("EVENT1", "0/0/0");
            Config.SETTING.EVENT1_TIME = "0/0/0";
            objCheckBtn.SetActive(false);
        }
        else
        {
            // Checking stores today's date as year/month/day without zero padding; unchecking
            // stores "0/0/0".
            string eventtime = System.DateTime.Now.Year + "/" + System.DateTime.Now.Month + "/" + System.DateTime.Now.Day;

            AvoEx.EncryptPrefs.SetString("EVENT1", eventtime);
            Config.SETTING.EVENT1_TIME = eventtime;

            objCheckBtn.SetActive(true);
        }

    }

}

/*
 * Asks the user to confirm leaving. In the game table scene, a yes returns to the lobby; elsewhere
 * it quits the app. On the game table the camera is hidden while the popup is open. On close it is
 * shown again only if PopupDimmedChecker finds no other popup open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupExit : MonoBehaviour
{
    public PopupDimmedChecker PopupDimmedChecker;
    public GameManager GameManager;

    private CommonPopupScript comm;
    /// <summary>
    /// Blocks a second OpenPopup until ClosePopup runs, so the popup and its button sound are not
    /// triggered twice.
    /// </summary>
    private bool isOpened = false;

    public GameObject objExitLabel;
    public GameObject objLeaveLabel;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenPopup(bool isIngame)
    {
        if (!isOpened)
        {
            if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
            {
                GameManager.SetCameraVisibility(false);
            }

            comm = GetComponent<CommonPopupScript>();
            comm.OpenPopup();

            GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioBtn();

            isOpened = true;

            objExitLabel.SetActive(false);
            objLeaveLabel.SetActive(false);
            // Both labels are hidden first; then the leave label shows in game and the exit label
            // shows otherwise.
            if (isIngame)
            {
                objLeaveLabel.SetActive(true);
            }
            else
            {
                objExitLabel.SetActive(true);
            }
        }
    }

    public void ClosePopup()
    {
        comm = GetComponent<CommonPopupScript>();
        comm.ClosePopup();
        isOpened = false;

        if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
        {
            // The camera check waits 0.3 seconds, so any popup still active at that point keeps
            // the camera hidden.
            Invoke("CheckCamera", 0.3f);
        }
    }

    public void CheckCamera()
    {
        if (!PopupDimmedChecker.IsOpenedPopup())
        {
            if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
            {
                GameManager.SetCameraVisibility(true);
            }
        }
    }

    public void OnClickYes()
    {
        if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
        {
            // comm is set in OpenPopup, so this path needs the popup to have been opened first.
            comm.WbcManager.GameManager.OnClickMenuLobby();
        }
        else
        {
            Application.Quit();
        }
    }
}

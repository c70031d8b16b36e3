/*
 * Shows a waiting popup whose medal and title come from the tournament name, and updates a
 * localized message with the player's remaining position. SetWaitingPopup closes the popup when
 * that position reaches 0. ClosePopup uses comm, which OpenPopup sets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupTournamentWaiting : MonoBehaviour
{
    public delegate void MyEventListener();
    public MyEventListener eventListener;

    private CommonPopupScript comm;

    public UILabel labelTitle;
    public UILabel labelMent;

    public UISprite spriteMedal;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OpenPopup(string tournamentName)
    {
        comm = GetComponent<CommonPopupScript>();
        comm.OpenPopup();

        switch (tournamentName)
        {
            case "PUMPJACK_GOLD":
                spriteMedal.spriteName = "medal_1";
                break;
            case "HIGH_ROLLER":
                spriteMedal.spriteName = "medal_2";
                break;
            case "RAMPAGE":
                spriteMedal.spriteName = "medal_3";
                break;
            case "MEGA_STACK":
                spriteMedal.spriteName = "medal_4";
                break;
            case "SHARK":
                spriteMedal.spriteName = "medal_5";
                break;
            case "PUMPJACK_PRO":
                spriteMedal.spriteName = "medal_6";
                break;
        }

        // Underscores become spaces, so "MEGA_STACK" reads "MEGA STACK".
        labelTitle.text = tournamentName.Replace("_", " ");
    }

    public void ClosePopup()
    {
        comm.ClosePopup();
    }

    public void SetWaitingPopup(int remainPosition)
    {
        labelMent.text = Localization.Get("Popup_TournamentWaiting_Ment2");
        // The "%n" placeholder takes the position as text, e.g. 4 becomes "4".
        labelMent.text = labelMent.text.Replace("%n", remainPosition + "");


        // At position 0 the message is still updated before the popup closes.
        if (remainPosition.Equals(0))
        {
            ClosePopup();
        }
    }
}

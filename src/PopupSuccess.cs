/*
 * Shows a reward popup whose title, chip line and message depend on a one-letter type code.
 * Opening vibrates, plays the win sound and, on the game table, hides the camera. It then slides
 * the popup in with its own TweenPosition, and when that finishes the chip box and message box
 * slide in. ClosePopup plays the same tween in reverse, and once it finishes it deactivates the
 * object, rewinds the child tweens, and then either refreshes the lobby or shows the table camera
 * again. currentType, written on open and read on close, links the two paths.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupSuccess : MonoBehaviour
{
    public delegate void MyEventListener();
    public MyEventListener eventListener;

    public UILabel labelTitle;
    public UILabel labelChips;
    public UILabel labelMsg;

    public TweenRotation twRotBackLight;
    public TweenAlpha twAlpBackLight1;
    public TweenAlpha twAlpBackLight2;
    public TweenPosition twPosChipBox;
    public TweenPosition twPosMsgBox;

    /// <summary>
    /// Static, so one flag is shared by every instance; it turns true at the start of OpenPopup and
    /// false at the start of ClosePopup, before the closing slide ends.
    /// </summary>
    public static bool isSuccessPopupOpened = false;
    /// <summary>
    /// Read by ClosePopup's finish handler to decide whether the table camera comes back.
    /// </summary>
    public string currentType;

    /// <summary>
    /// While this object is active, ClosePopup leaves the table camera hidden.
    /// </summary>
    public GameObject objDimmed;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OpenPopup(string type, string title, string selectedChips, string bonusRate, string resultChips, int vipPoint)
    {
        isSuccessPopupOpened = true;

        currentType = type;

        Utils.Vibrate();

        GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioWon();

        // Hidden only in the table scene; ClosePopup restores it there unless the type was "P".
        if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
        {
            GameObject.Find("GameManager").GetComponent<GameManager>().SetCameraVisibility(false);
        }

        gameObject.SetActive(true);
        // ClosePopup installs a different finish handler on this same tween, so each opening sets
        // the slide-in handler again before playing forward.
        GetComponent<TweenPosition>().SetOnFinished(() =>
        {
            twPosChipBox.PlayForward();
            twPosMsgBox.PlayForward();
        });
        GetComponent<TweenPosition>().PlayForward();

        // A type not listed below leaves labelTitle and labelChips with whatever text they showed
        // last.
        if (type.Equals("P"))
        {
            labelTitle.text = Localization.Get("Text_PurchaseSuccessful");
            // The chip line reads "$<selected> x<bonusRate> = $<result>"; with bonusRate "2" the
            // middle reads " x2", and both amounts are formatted with argument 5.
            labelChips.text = "$" + Utils.ConvertChipsStringToString(selectedChips, 5) + " x" + bonusRate + " = $" + Utils.ConvertChipsStringToString(resultChips, 5);
        }
        else if (type.Equals("L"))
        {
            // Only "L" takes the caller's title; the other types read localized text.
            labelTitle.text = title;
            labelChips.text = "+$" + Utils.ConvertChipsStringToString(resultChips, 8);
        }
        else if (type.Equals("S"))
        {
            labelTitle.text = Localization.Get("Text_YouWon");
            // The "%n" placeholder gets resultChips formatted with argument 10, unlike the chip
            // line's 5.
            labelTitle.text = labelTitle.text.Replace("%n", Utils.ConvertChipsStringToString(resultChips, 10));
            labelChips.text = "$" + Utils.ConvertChipsStringToString(selectedChips, 5) + " x" + bonusRate + " = $" + Utils.ConvertChipsStringToString(resultChips, 5); 
        }
        else if (type.Equals("W"))
        {
            labelTitle.text = Localization.Get("Text_Adv_ThankYouMent");
            labelChips.text = "+$" + Utils.ConvertChipsStringToString(resultChips, 8) + " CHIPS!";  
        }
        else if (type.Equals("C"))
        {
            labelTitle.text = Localization.Get("Text_YouWon");
            labelTitle.text = labelTitle.text.Replace("%n", Utils.ConvertChipsStringToString(resultChips, 10));
            labelChips.text = "+$" + Utils.ConvertChipsStringToString(resultChips, 8) + " CHIPS!";  
        }
        else if (type.Equals("M"))
        {
            labelTitle.text = Localization.Get("Text_Mission_Ment");
            labelTitle.text = labelTitle.text.Replace("%n", Utils.ConvertChipsStringToString(resultChips, 10));
            labelChips.text = "+$" + Utils.ConvertChipsStringToString(resultChips, 8) + " CHIPS!";  
        }
        else if (type.Equals("D"))
        {
            labelTitle.text = Localization.Get("Popup_Messages_DailyBonus");
            labelTitle.text = labelTitle.text.Replace("%n", Utils.ConvertChipsStringToString(resultChips, 10));
            labelChips.text = "+$" + Utils.ConvertChipsStringToString(resultChips, 8) + " CHIPS!";  
        }


        // The message depends on vipPoint. With type "P" and vipPoint 3 it reads "+3 VIP POINT".
        // With vipPoint 0 it shows the VIP level line instead.
        if (vipPoint == 0)
        {
            if (type.Equals("W") || type.Equals("M") || type.Equals("D"))
            {
                labelMsg.text = "CHIPS WILL ARRIVE SHORTLY";
            }
            else if (type.Equals("C"))
            {
                // "C" is the one type whose message differs between the two branches: localized
                // text at 0 points, the arrival line otherwise.
                labelMsg.text = Localization.Get("Translation_12");
            }
            else
            {
                // The VIP level is upper-cased, so "gold" gives "GOLD STATUS BENEFITS".
                labelMsg.text = Config.USER.vipLevel.ToUpper() + " STATUS BENEFITS";
            }
        }
        else
        {
            if (type.Equals("W") || type.Equals("C") || type.Equals("M") || type.Equals("D"))
            {
                labelMsg.text = "CHIPS WILL ARRIVE SHORTLY";
            }
            else
            {
                labelMsg.text = "+" + vipPoint + " VIP POINT";
            }
        }
    }

    public void ClosePopup()
    {
        isSuccessPopupOpened = false;
       
        // When already inactive, nothing plays and no handler runs, but the flag above is still
        // cleared.
        if (gameObject.activeSelf)
        {
            GetComponent<TweenPosition>().SetOnFinished(() =>
            {
                gameObject.SetActive(false);
                twPosChipBox.ResetToBeginning();
                twPosMsgBox.ResetToBeginning();
                
                twAlpBackLight1.ResetToBeginning();
                twAlpBackLight2.ResetToBeginning();

                // Sets the back-light sprites to fixed alphas, 1 and 0.6, ready for the next
                // opening.
                twAlpBackLight1.GetComponent<UISprite>().alpha = 1f;
                twAlpBackLight2.GetComponent<UISprite>().alpha = 0.6f;

                if (SceneManager.GetActiveScene().name.Equals("Scene1_Lobby"))
                {
                    GameObject.Find("LobbyManager").GetComponent<LobbyManager>().RefreshLobbyInfo(true, null);
                }
                else if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable"))
                {
                    // After a "P" popup the camera is not restored here.
                    if (!currentType.Equals("P"))
                    {
                        // Another open overlay, the side menu or the dimmed layer, keeps the table
                        // camera hidden.
                        if (!PopupSidePopup.isMenuOpened && !objDimmed.activeSelf)
                            GameObject.Find("GameManager").GetComponent<GameManager>().SetCameraVisibility(true);
                    }
                }
            });
            // Sliding out in reverse; the handler set just above runs once it completes.
            GetComponent<TweenPosition>().PlayReverse();
        }
    }

    public void OnFinishedAnimation()
    {
        
    }

    public void OnClickAny()
    {
        ClosePopup();
    }
}

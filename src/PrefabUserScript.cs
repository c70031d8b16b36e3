/*
 * Drives one player seat at the table. It shows the player's picture, ring, level and gift,
 * animates balance changes, tracks this round's bets per area, and shows chat, emoticons, timers
 * and win effects. InitUserInfo fills the seat from server data, and SetBetting updates the bet
 * totals and balance as bets arrive. ClearUserInfo resets only the round's betting state, while
 * DestroyUserInfo returns the seat to an empty, inactive slot. Chat and emoticons hide themselves
 * after four seconds through Invoke. The uncover timer is driven from Update while isUncoverTime
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrefabUserScript : MonoBehaviour
{
    public UITexture textureUserImage;
    public UISprite spriteEdge;
    public GameObject objEdgeStar1;
    public GameObject objEdgeStar2;
    public GameObject objEdgeStar3;

    public GameObject spriteDealtCheck;

    public UILabel labelChips;
    public UILabel labelNickName;
    public UILabel labelLevel;
    public UILabel labelBettingChips;
    public UILabel labelWinDeckInfo;
    public UILabel labelChipsTest;
    
    public UISprite spriteRing;
    public UISprite spriteProMark;
    public UISprite spriteGift;
    public UISprite spriteEmoticon;
    public UISprite spriteRingEffect;

    public UISlider sliderUncoverTimer;
    
    public GameObject objBettingInfo_label;
    public GameObject objBettingInfo_Group;
    public GameObject objBettingInfo_Sprite;
    public GameObject objWinDeckInfo;
    public GameObject spriteWinnerEffect;
    public GameObject objEmoticon;
    public GameObject objFriendIcon;

    public GameObject objChipDamage;
    public GameObject objJackpotDamage;

   
    public GameObject objGroupChat;
    public UILabel labelChat;
    public UILabel labelChatTemp;
    public UISprite spriteChatBox;
    
    public string userId;
    /// <summary>
    /// The balance is kept as decimal text and parsed with Convert.ToUInt64 whenever it is
    /// animated, so it must stay a non-negative whole number.
    /// </summary>
    public string userBalance = "0";

    public bool isUncoverTime = false;
    /// <summary>
    /// This is set once a Facebook picture has been requested, so repeated InitUserInfo calls do
    /// not download it again; DestroyUserInfo clears it.
    /// </summary>
    public bool isLoaded = false;
    public bool isActivate = false;
    public bool isBetting = false;
    
    /// <summary>
    /// The text "NULL" marks that no Player or Banker bet has been placed this round.
    /// </summary>
    public string currentMainBet = "NULL"; 
    
    public ulong bettedPlayerAmt;
    public ulong bettedBankerAmt;
    public ulong bettedTieAmt;
    public ulong bettedPPairAmt;
    public ulong bettedBPairAmt;
     
    public PopupPlayerInfo PopupPlayerInfo;
    public PopupGiftShop PopupGiftShop;
    
    public JsonClass.InGameUser userInfo;

    /// <summary>
    /// This holds the full length of the running timer in milliseconds, taken from GameManager when
    /// the timer starts.
    /// </summary>
    int UNCOVER_TIME;

    // Use this for initialization
    void Start()
    {
        SetCardResolution();
    }
    
    public void SetCardResolution()
    {
        float x = this.gameObject.transform.localPosition.x;
        float y = this.gameObject.transform.localPosition.y;

        float gx = this.objBettingInfo_Group.transform.localPosition.x;
        float gy = this.objBettingInfo_Group.transform.localPosition.y;

        float chipsBoxPosX;
        float chipsBoxPosY = 0;

        float bettingChipsBoxPosX = 0;
        float bettingChipsBoxPosY = 0;

        chipsBoxPosX = x + gx;
        chipsBoxPosX *= -1;
        chipsBoxPosX -= 66;

        chipsBoxPosY = y + gy;
        chipsBoxPosY *= -1;

        chipsBoxPosY = chipsBoxPosY + 31 + 75;

        bettingChipsBoxPosX = x;
        bettingChipsBoxPosX *= -1;

        bettingChipsBoxPosY = y;
        bettingChipsBoxPosY *= -1;
        bettingChipsBoxPosY += 162;
    }
       
    // Update is called once per frame
    void Update()
    {
        if (this.isUncoverTime)
        {
            // The slider drains one full unit over UNCOVER_TIME milliseconds; for example, with
            // 10000 ms it loses 0.1 per second.
            this.sliderUncoverTimer.value -= Time.deltaTime / (this.UNCOVER_TIME / 1000f);
            
            if (this.sliderUncoverTimer.value > 0.5f)
            {
                // In the upper half, green stays full while red rises as (0.9 - value) * 2. At
                // value 0.9 the bar is pure green, and at 0.5 red has reached 0.8.
                this.sliderUncoverTimer.gameObject.transform.Find("Foreground").GetComponent<UISprite>().color = new Color((((1f - this.sliderUncoverTimer.value) - 0.1f) * 510) / 255, 1f, 0f, 1f);
            }
            else
            {
                // In the lower half, red stays full while green falls as (value - 0.1) * 2. It
                // goes from 0.8 at value 0.5 to 0 at value 0.1, turning the bar from yellow toward
                // red.
                this.sliderUncoverTimer.gameObject.transform.Find("Foreground").GetComponent<UISprite>().color = new Color(1f, (510 * (this.sliderUncoverTimer.value - 0.1f)) / 255, 0f, 1f);
            }
            
            if (this.sliderUncoverTimer.value <= 0f)
            {
                // When time runs out, the seat leaves timer mode and shows the picture and edge
                // again.
                this.SetUncoverTime(false, 0, true);
            }
        }
    }

    //보유 칩(코인) 숫자 변경 시 숫자가 증가 또는 감소 하는 애니메이션 보여줌
    public IEnumerator IncrementAnimation(ulong oldValue, ulong newValue)
    {
        // The distance is computed in whichever direction is non-negative, because ulong
        // subtraction cannot go below zero.
        ulong diff = 0;
         
        if (newValue >= oldValue)
        {
            diff = (newValue - oldValue);
        }
        else
        {
            diff = (oldValue - newValue);
        }
        
        // The change is shown in 20 equal integer steps, and any remainder of the division is made
        // up at the last step. For example, 1000 to 1045 gives a step of 2, reaches 1038 after 19
        // steps, then shows 1045.
        var increValue = diff / 20;

        for (int i = 0; i < 20; i++)
        {
            ulong value = (newValue >= oldValue) ? oldValue + increValue : oldValue - increValue;
            labelChips.text = "$" + Utils.ConvertChipsStringToString(value.ToString(), 9) + string.Empty;

            oldValue = value;

            if (i == (20 - 1))
            {
                // The last step always shows the exact new value, whatever rounding the steps
                // lost.
                labelChips.text = "$" + Utils.ConvertChipsStringToString(newValue.ToString(), 9) + string.Empty;
            }

            // Each step waits at least 0.01 seconds, so the count runs for roughly 20 frames or
            // more.
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void VisibleChat(string msg)
    {
        // Cancelling the pending hide first makes a new message restart the full four-second
        // window instead of vanishing early.
        CancelInvoke("InvisibleChat");
        
        objGroupChat.SetActive(true);

        labelChat.text = msg;

        Invoke("InvisibleChat", 4f);        
    }

    public void InvisibleChat()
    {
        objGroupChat.SetActive(false);
    }

    public void VisibleEmoticon(int idx)
    {
        CancelInvoke("InvisibleEmoticon");

        // The emoticon takes the picture's place, and InvisibleEmoticon restores the picture.
        textureUserImage.gameObject.SetActive(false);

		// Indexes below 10 get a leading zero; for example, 7 becomes "emoticon_07" and 12 becomes
		// "emoticon_12".
		if (idx < 10) {
			spriteEmoticon.spriteName = "emoticon_0" + idx;
		} else if (idx > 9) {
			spriteEmoticon.spriteName = "emoticon_" + idx;
		}
		
        spriteEmoticon.MakePixelPerfect();

        objEmoticon.SetActive(true);
        
        Invoke("InvisibleEmoticon", 4f);
    }

    public void InvisibleEmoticon()
    {
        objEmoticon.SetActive(false);

        textureUserImage.gameObject.SetActive(true);
    }
    
    public void OnClickUserImage()
    {
        // A seat without a userId, such as an emptied one, opens nothing.
        if (userId != null)
        {
            PopupPlayerInfo.OpenPopup(this.userId);
        }
    }
    
    public void OnJackpotDamage()
    {
        // This is the last stage: when the fade ends, all three tweens are rewound so the effect
        // can run again.
        objJackpotDamage.GetComponent<TweenAlpha>().SetOnFinished(delegate () {
            objJackpotDamage.GetComponent<TweenAlpha>().ResetToBeginning();
            objJackpotDamage.GetComponent<TweenScale>().ResetToBeginning();
            objJackpotDamage.GetComponent<TweenPosition>().ResetToBeginning();
        });
        
        // The scale tween plays first, and only when it finishes do the fade and the move start.
        objJackpotDamage.GetComponent<TweenScale>().SetOnFinished(delegate () {
            objJackpotDamage.GetComponent<TweenAlpha>().PlayForward();
            objJackpotDamage.GetComponent<TweenPosition>().PlayForward();
        });
        
        objJackpotDamage.GetComponent<TweenScale>().PlayForward();
    }
    
    public void OnChipDamage(string chipAmt)
    {
        // The amount is shown with a plus sign; the chip formatter receives 6 as its second
        // argument.
        objChipDamage.GetComponent<UILabel>().text = "+$" + Utils.ConvertChipsStringToString(chipAmt, 6);

        objChipDamage.GetComponent<TweenAlpha>().SetOnFinished(delegate () {
            objChipDamage.GetComponent<TweenAlpha>().ResetToBeginning();
            objChipDamage.GetComponent<TweenScale>().ResetToBeginning();
            objChipDamage.GetComponent<TweenPosition>().ResetToBeginning();
        });

        objChipDamage.GetComponent<TweenScale>().SetOnFinished(delegate () {
            objChipDamage.GetComponent<TweenAlpha>().PlayForward();
            objChipDamage.GetComponent<TweenPosition>().PlayForward();
        });

        objChipDamage.GetComponent<TweenScale>().PlayForward();
    }

    public void OnClickGift()
    {
        // The gift shop is opened for this seat's userId, using the local player's balance from
        // GameManager.
        PopupGiftShop.OpenPopup(this.userId, GameManager.myBalance);
    }

    public void SetUncoverTime(bool tf, int leftTime, bool isA)
    {
        if (tf == true)
        {
            if (isA)
            {
                // The slider starts at the fraction of time left. For example, 5000 ms left out of
                // a 10000 ms limit starts it at 0.5.
                sliderUncoverTimer.value = (float)leftTime / (float)GameManager.PLAYER_UNCOVER_TIME_A;
                UNCOVER_TIME = GameManager.PLAYER_UNCOVER_TIME_A;
            }
            else
            {
                sliderUncoverTimer.value = (float)leftTime / (float)GameManager.PLAYER_UNCOVER_TIME_B;
                UNCOVER_TIME = GameManager.PLAYER_UNCOVER_TIME_B;
            }

            // While the timer runs, the picture and level edge are hidden so the timer can take
            // their place.
            this.textureUserImage.gameObject.SetActive(false);
            this.spriteEdge.gameObject.SetActive(false);
        }
        else
        {
            // Stopping also empties the bar and brings the picture and edge back.
            this.sliderUncoverTimer.value = 0;
            
            this.textureUserImage.gameObject.SetActive(true);
            this.spriteEdge.gameObject.SetActive(true);
        }

        isUncoverTime = tf;
    }

    public void InitUserInfo(JsonClass.InGameUser _userInfo)
    {
        userInfo = _userInfo;

        // Players not in the current game are shown with a dimmed picture.
        if (userInfo.isInGame)
        {
            this.textureUserImage.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            this.textureUserImage.color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 1f);
        }
        
        this.gameObject.SetActive(true);

        this.isActivate = true;
        this.userId = userInfo.userId;

        // The picture is fetched only the first time a seat is filled; later updates keep the
        // texture already loaded.
        if (userInfo.fbId != null && this.isLoaded == false)
        {
            StartCoroutine(Utils.SetFacebookImage(userInfo.fbId, this.textureUserImage));
            this.isLoaded = true;
        }
        
        // A player without an item shows the plain "btn_gift" sprite.
        if (userInfo.itemName != null)
        {
            SetGift(userInfo.itemName);
        }
        else
        {
            SetGift("btn_gift");
        }

        Utils.SetRingAnimation(spriteRing, spriteRingEffect, _userInfo.highestRing);

        // The pro mark is shown only for the "MACAU" ring.
        if (_userInfo.highestRing.Equals("MACAU"))
        {
            spriteProMark.gameObject.SetActive(true);
        }
        else
        {
            spriteProMark.gameObject.SetActive(false);
        }

        labelNickName.text = userInfo.nickName;

        // The chip label animates from the previously stored balance to the new one; after
        // DestroyUserInfo that starts from "0".
        StartCoroutine(IncrementAnimation(System.Convert.ToUInt64(userBalance), System.Convert.ToUInt64(userInfo.chips)));
        userBalance = userInfo.chips;

        labelLevel.text = userInfo.level + string.Empty;

        Utils.SetLevelSystem(userInfo.level, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);

        labelChipsTest.text = userInfo.chips + string.Empty;
        
        objFriendIcon.SetActive(false);

        // The friend icon was hidden above and is shown again if any entry in the friends list has
        // this userId.
        if (Config.MY_FRIENDS_LIST != null)
        {
            for (int i = 0; i < Config.MY_FRIENDS_LIST.Length; i++)
            {
                if (Config.MY_FRIENDS_LIST[i].userId.Equals(userInfo.userId))
                {
                    objFriendIcon.SetActive(true);
                }
            }
        }
    }

    public void SetUserInfo(string newUserBalance)
    {
        // The stored balance is replaced only after the animation has been started with the old
        // value.
        StartCoroutine(IncrementAnimation(System.Convert.ToUInt64(userBalance), System.Convert.ToUInt64(newUserBalance)));

        userBalance = newUserBalance;
    }
    
    public void SetValueWinner(List<string> cards, string description, List<string> playingCards)
    {
        this.labelWinDeckInfo.text = string.Empty;

        if (description != null)
        {
            if (playingCards != null && playingCards.Count != 0)
            {
                for (int i = 0; i < playingCards.Count; i++)
                {
                    // This strips the letters c, h, s and d from each entry in place, so the
                    // caller's list is changed as well.
                    playingCards[i] = playingCards[i].Replace("c", string.Empty);
                    playingCards[i] = playingCards[i].Replace("h", string.Empty);
                    playingCards[i] = playingCards[i].Replace("s", string.Empty);
                    playingCards[i] = playingCards[i].Replace("d", string.Empty);
                }
            }

            // Without a description the label is left empty.
            this.labelWinDeckInfo.text = description.ToUpper();
        }
    }

    public void OnWinnerEffect(string winAmt)
    {
        // Every win or jackpot effect first stops any running uncover timer.
        this.SetUncoverTime(false, 0, true);

        spriteWinnerEffect.SetActive(true);
        this.OnChipDamage(winAmt);
    }

    public void OffWinnerEffect()
    {
        this.SetUncoverTime(false, 0, true);

        spriteWinnerEffect.SetActive(false);
    }

    public void OnJackpotEffect()
    {
        this.SetUncoverTime(false, 0, true);

        spriteWinnerEffect.SetActive(true);
        this.OnJackpotDamage();
    }

    public void ClearUserInfo(bool isAni)
    {
        // Only round state is reset here; identity, picture, balance and level stay for the next
        // round.
        this.objBettingInfo_Group.SetActive(false);
        this.currentMainBet = "NULL";

        this.bettedPlayerAmt = 0;
        this.bettedBankerAmt = 0;
        this.bettedTieAmt = 0;
        this.bettedPPairAmt = 0;
        this.bettedBPairAmt = 0;

        this.isBetting = false;
        
        // isAni selects an animated collapse of the betting label, or an instant reset.
        this.SetBettingLabelBox(false, isAni);

        this.spriteWinnerEffect.SetActive(false);
        this.objWinDeckInfo.SetActive(false);
    }

    public void SetBetting(string amount, string where, string balance)
    {
        // Any bet action clears the dealt check and undims the picture.
        this.spriteDealtCheck.SetActive(false);

        this.textureUserImage.color = new Color(1f, 1f, 1f, 1f);

        // With no main bet yet, the bet sprite is reset to white before a P or B bet can color it.
        if (this.currentMainBet.Equals("NULL"))
        {
            this.objBettingInfo_Sprite.GetComponent<UISprite>().color = new Color(1, 1, 1);
        }

        switch (where)
        {
            case "P":
                // A zero amount still records the amount but does not make Player the main bet or
                // change the color.
                if (amount.Equals("0") == false)
                {
                    this.currentMainBet = "P";
                    this.objBettingInfo_Sprite.GetComponent<UISprite>().color = new Color(230f / 255f, 5f / 255f, 0f);
                }
                
                // Amounts replace the previous value for that area rather than adding to it, so
                // the server is expected to send running totals.
                this.bettedPlayerAmt = Utils.ConvertChipsStringToUlong(amount);
                break;
            case "B":
                if (amount.Equals("0") == false)
                {
                    this.currentMainBet = "B";
                    this.objBettingInfo_Sprite.GetComponent<UISprite>().color = new Color(238f / 255f, 1f, 34f / 255f);
                }
                
                this.bettedBankerAmt = Utils.ConvertChipsStringToUlong(amount);
                break;
            case "T":
                this.bettedTieAmt = Utils.ConvertChipsStringToUlong(amount);
                break;
            case "PP":
                this.bettedPPairAmt = Utils.ConvertChipsStringToUlong(amount);
                break;
            case "BP":
                this.bettedBPairAmt = Utils.ConvertChipsStringToUlong(amount);
                break;
            case "CL":
                ClearUserInfo(true);
                break;
            case "EN":
                this.SetDealt();
                break;
        }
        
        // "CL" and "EN" are control codes, so they skip the total and leave isBetting unchanged.
        if ((where.Equals("CL") == false) && (where.Equals("EN") == false))
        {
            // The label shows the sum of all five areas. For example, Player 100 plus Tie 20 shows
            // "$ 120" before chip formatting.
            ulong totalBettingChips = this.bettedPlayerAmt + this.bettedBankerAmt + this.bettedTieAmt + this.bettedPPairAmt + this.bettedBPairAmt;

            if (this.objBettingInfo_Group.activeSelf == true)
            {
                this.labelBettingChips.text = "$ " + Utils.ConvertChipsStringToString(totalBettingChips.ToString(), 6);
            }
            else
            {
                // On the first bet of a round, the group is activated and the label box is
                // expanded with animation.
                this.objBettingInfo_Group.SetActive(true);
                this.SetBettingLabelBox(true, true);

                this.labelBettingChips.text = "$ " + Utils.ConvertChipsStringToString(totalBettingChips.ToString(), 6);
            }

            this.isBetting = true;
        }

        // A balance of "-1" means no balance change came with this bet.
        if (balance.Equals("-1") == false)
        {
            this.SetUserInfo(balance);
        }
    }

    public void SetDealt()
    {
        this.spriteDealtCheck.SetActive(true);
    }
    
    public void SetMark(bool isShowdown, string cmd)
    {
    }

    public void SetGift(string giftName)
    {
        this.spriteGift.spriteName = giftName;        
        this.spriteGift.MakePixelPerfect();
    }
    
    public void SetBettingLabelBox(bool tf, bool isAni)
    {
        if (tf == true)
        {
            if (isAni)
            {
                this.objBettingInfo_label.GetComponent<TweenScale>().duration = 0.2f;
            }
            else
            {
                // The near-zero duration makes the expansion effectively instant while still going
                // through the tween.
                this.objBettingInfo_label.GetComponent<TweenScale>().duration = 0.001f;
            }

            Vector3 scale = this.objBettingInfo_label.transform.localScale;

            // Expanding runs only from a fully collapsed box (x scale 0), so a box that is already
            // open is not replayed.
            if (scale.x.Equals(0f))
            {
                this.objBettingInfo_label.GetComponent<TweenScale>().PlayForward();
            }
        }
        else
        {
            if (isAni)
            {
                this.objBettingInfo_label.GetComponent<TweenScale>().duration = 0.2f;

                Vector3 scale = this.objBettingInfo_label.transform.localScale;

                // The animated collapse runs only from a fully open box (x scale exactly 1).
                if (scale.x.Equals(1f))
                {
                    this.objBettingInfo_label.GetComponent<TweenScale>().PlayReverse();
                }
            }
            else
            {
                this.InitBettingLabelBox();
            }
        }
    }

    public void InitBettingLabelBox()
    {
        this.objBettingInfo_label.GetComponent<TweenScale>().ResetToBeginning();
        this.objBettingInfo_label.GetComponent<TweenScale>().enabled = false;

        // Collapsing sets x scale to 0 while keeping y and z at 1, which is the state
        // SetBettingLabelBox checks before expanding.
        this.objBettingInfo_label.transform.localScale = new Vector3(0f, 1f, 1f);
    }

    public void DestroyUserInfo()
    {
        // Round state is cleared first without animation, then the seat's identity and display are
        // reset below.
        this.ClearUserInfo(false);

        this.userId = null;
        this.userBalance = "0";

        this.isUncoverTime = false;
        this.isLoaded = false;
        this.isActivate = false;
        
        this.currentMainBet = "NULL";
        
        this.bettedPlayerAmt = 0;
        this.bettedBankerAmt = 0;
        this.bettedTieAmt = 0;
        this.bettedPPairAmt = 0;
        this.bettedBPairAmt = 0;

        // The default picture comes from the player popup, so that reference must be set on this
        // seat.
        this.textureUserImage.mainTexture = PopupPlayerInfo.defaultImage;

        this.labelChips.text = "$0";
        this.labelNickName.text = string.Empty;
        this.labelLevel.text = "0";
        this.labelBettingChips.text = "$ 0";
        this.labelWinDeckInfo.text = string.Empty;
        
        this.spriteRing.gameObject.SetActive(false);

        this.spriteRing.spriteName = string.Empty;
        this.spriteGift.spriteName = "btn_gift";
        this.spriteGift.MakePixelPerfect();

        this.textureUserImage.color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 1f);
       
        this.InitBettingLabelBox();
        this.SetUncoverTime(false, 0, true);
        
        this.objBettingInfo_Group.SetActive(false);
        
        this.SetMark(true, null);
        
        this.spriteWinnerEffect.SetActive(false);
        this.objWinDeckInfo.SetActive(false);
        this.objFriendIcon.SetActive(false);

        // The seat is deactivated last; InitUserInfo activates it again when a player takes it.
        this.gameObject.SetActive(false);

        // The level edge is reset to level 1 so the next player does not briefly show the old
        // edge.
        Utils.SetLevelSystem(1, spriteEdge, objEdgeStar1, objEdgeStar2, objEdgeStar3);
    }
}

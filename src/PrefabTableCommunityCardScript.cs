/*
 * Drives one card sprite on the table. It sets the card face, moves and scales the card with the
 * TweenPosition, TweenScale and TweenAlpha components on the same object, and plays deal or
 * uncover sounds through the scene's SoundsManager. Each animation method rewinds its tweens, sets
 * duration and endpoints, and plays forward. The caller's callback runs when the position tween,
 * or the alpha tween for DelayCard, finishes, so callers can chain steps. The object must carry a
 * UISprite and all three tween components.
 */
using UnityEngine;

public class PrefabTableCommunityCardScript : MonoBehaviour
{
    public string cardName;
    public bool isHighlight = false;

	// Use this for initialization
	void Start ()
    {
	
	}

    // Update is called once per frame
    void Update ()
    {

	}

    public void SetCard(string cardName)
    {
        this.cardName = cardName;
        this.gameObject.GetComponent<UISprite>().spriteName = cardName;

        // Needs a scene object named exactly "SoundsManager" that has a SoundsManager component;
        // otherwise this lookup fails.
        GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioUncover();

        // Turning a card face-down always clears its highlight flag; showing a face card leaves
        // the flag as it was.
        if (cardName.Equals("card_back"))
        {
            this.isHighlight = false;
        }
    }

    public void SetCardWithPositioning(string cardName, float posX, float posY, bool tf)
    {
        this.cardName = cardName;
        this.gameObject.GetComponent<UISprite>().spriteName = cardName;

        if (cardName.Equals("card_back"))
        {
            this.BrightenCard();
        }

        // Only X and Y come from the caller; Z is forced to 0 in local space.
        this.gameObject.transform.localPosition = new Vector3(posX, posY, 0);

        // A hidden card stays active but is scaled to zero, so the tweens can later grow it back
        // from the same object.
        if (tf == true)
        {
            this.gameObject.transform.localScale = new Vector3(1, 1, 0);
        }
        else
        {
            this.gameObject.transform.localScale = new Vector3(0, 0, 0);
        }        
    }

    // 밝게
    public void BrightenCard()
    {
        this.gameObject.GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
    }

    public void DarkenCard()
    {
        this.gameObject.GetComponent<UISprite>().color = new Color(124f / 255f, 124 / 255f, 124 / 255f);
    }

    // flying in
    public void VisibleCard(float duration, float fromX, float fromY, float toX, float toY, EventDelegate.Callback callBack)
    {
        // The card is reset to full brightness before it flies in, so a previously darkened card
        // arrives lit.
        this.BrightenCard();

        GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioDealing1();

        // Rewinding before the new from and to values are set makes each tween start from its
        // beginning rather than from wherever an earlier run stopped.
        this.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
        this.gameObject.GetComponent<TweenScale>().ResetToBeginning();

        // The callback is attached to the position tween only; both tweens share the same
        // duration, so they finish together.
        this.gameObject.GetComponent<TweenPosition>().SetOnFinished(callBack);
        this.gameObject.GetComponent<TweenScale>().duration = duration;
        this.gameObject.GetComponent<TweenPosition>().duration = duration;
        this.gameObject.GetComponent<TweenPosition>().from = new Vector3(fromX, fromY, 0);
        this.gameObject.GetComponent<TweenPosition>().to = new Vector3(toX, toY, 0);
        // The scale grows from 0 to 1 while the card moves, which makes it appear out of nothing
        // at the from point.
        this.gameObject.GetComponent<TweenScale>().from = new Vector3(0, 0, 0);
        this.gameObject.GetComponent<TweenScale>().to = new Vector3(1, 1, 0);
        this.gameObject.GetComponent<TweenScale>().PlayForward();
        this.gameObject.GetComponent<TweenPosition>().PlayForward();
    }

    // flying away
    public void InvisibleCard(float duration, float fromX, float fromY, float toX, float toY, EventDelegate.Callback callBack)
    {
        GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioDealing2();

        this.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
        this.gameObject.GetComponent<TweenScale>().ResetToBeginning();

        this.gameObject.GetComponent<TweenPosition>().SetOnFinished(callBack);
        this.gameObject.GetComponent<TweenScale>().duration = duration;
        this.gameObject.GetComponent<TweenPosition>().duration = duration;
        this.gameObject.GetComponent<TweenPosition>().from = new Vector3(fromX, fromY, 0);
        this.gameObject.GetComponent<TweenPosition>().to = new Vector3(toX, toY, 0);
        // This is the mirror of VisibleCard: the scale shrinks from 1 to 0 while the card travels,
        // so it vanishes at the to point.
        this.gameObject.GetComponent<TweenScale>().from = new Vector3(1, 1, 0);
        this.gameObject.GetComponent<TweenScale>().to = new Vector3(0, 0, 0);
        this.gameObject.GetComponent<TweenScale>().PlayForward();
        this.gameObject.GetComponent<TweenPosition>().PlayForward();
    }

    public void MoveCard(float duration, float fromX, float fromY, float toX, float toY, EventDelegate.Callback callBack)
    {
        GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioDealing2();

        // Only position is animated here, so the card keeps its current scale and brightness.
        this.gameObject.GetComponent<TweenPosition>().ResetToBeginning();      

        this.gameObject.GetComponent<TweenPosition>().SetOnFinished(callBack);       
        this.gameObject.GetComponent<TweenPosition>().duration = duration;     
        this.gameObject.GetComponent<TweenPosition>().from = new Vector3(fromX, fromY, 0);
        this.gameObject.GetComponent<TweenPosition>().to = new Vector3(toX, toY, 0);
        
        this.gameObject.GetComponent<TweenPosition>().PlayForward();
    }

    public void DelayCard(float delay, EventDelegate.Callback callBack)
    {
        this.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
        this.gameObject.GetComponent<TweenAlpha>().SetOnFinished(callBack);
        this.gameObject.GetComponent<TweenAlpha>().duration = delay;
        // Alpha goes from 1 to 1, so nothing visibly changes; the tween works only as a timer that
        // fires the callback after delay seconds.
        this.gameObject.GetComponent<TweenAlpha>().from = 1f;
        this.gameObject.GetComponent<TweenAlpha>().to = 1f;
        this.gameObject.GetComponent<TweenAlpha>().PlayForward();
    }
}

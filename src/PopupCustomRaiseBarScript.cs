/*
 * Drives a slide-in custom raise bar. SetRaiseBar turns chip strings into a minimum, maximum and
 * step and sizes the slider. OnChangeCustomRaiseBar maps the slider value to a chip amount in
 * currentRaiseBarChips and updates the label, the sound and the buttons. The min, max, plus and
 * minus buttons only move the slider value, and the change handler derives the amount from it. A
 * TweenPosition on the same object shows and hides the bar.
 */
using System;
using UnityEngine;

public class PopupCustomRaiseBarScript : MonoBehaviour
{
    public UISlider sliderCustomRaise;
    public UILabel labelRaiseBar;

    public GameObject objBtnMin;
    public GameObject objBtnMax;
    public GameObject objBtnMinus;
    public GameObject objBtnPlus;

    public ulong stepValue;
    public ulong minValue;
    public ulong maxValue;
    /// <summary>
    /// Chip amount picked on the bar, held as a decimal string. SetRaiseBar sets it to the minimum
    /// and OnChangeCustomRaiseBar updates it.
    /// </summary>
    public string currentRaiseBarChips = "0";

    /// <summary>
    /// While true, the next change below the top plays no progress sound. It starts true, and
    /// ClosePopupCustomRaise sets it again.
    /// </summary>
    private bool audioLock = true;

    // Use this for initialization
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {

    }

    public bool OnClickedCustomRaiseBtn(){
        var position = this.transform.localPosition;
        // At local x exactly 250 the bar is reset to its lowest value, tweened in, and true is
        // returned. At any other x it is tweened back out and false is returned.
        if (position.x.Equals(250f))
         {
            sliderCustomRaise.value = 0;
            GetComponent<TweenPosition>().PlayForward();
            return true;
        }
        else{
            GetComponent<TweenPosition>().PlayReverse();
            return false;
        }
    }

    public void OnClickMaxRaise(){
        sliderCustomRaise.value = 1f;
    }

    public void OnClickMinRaise()
    {
        sliderCustomRaise.value = 0f;
    }

    public void OnClickRaisePlus()
    {
        // One click moves the value by 1/numberOfSteps and is clamped to 1, so the last click
        // lands on the all-in value.
        float value = sliderCustomRaise.value + (1f / sliderCustomRaise.numberOfSteps);
        if (value > 1f)
        {
            sliderCustomRaise.value = 1f;
        }
        else
        {
            sliderCustomRaise.value = value;
        }
    }

    public void OnClickRaiseMinus()
    {
        // Clamped at 0 so the bar cannot go below the minimum amount.
        float value = sliderCustomRaise.value - (1f / sliderCustomRaise.numberOfSteps);
        if (value < 0f)
        {
            sliderCustomRaise.value = 0f;
        }
        else
        {
            sliderCustomRaise.value = value;
        }
    }

    public void ClosePopupCustomRaise(){
        this.GetComponent<TweenPosition>().PlayReverse();
        audioLock = true;
    }

    #region custom raisebar
    /// <summary>
    /// Amounts arrive as chip strings. For example, min 100, max 1000 and step 100 give
    /// (1000-100)/100 + 1 = 10 steps: 100 to 900, then all in.
    /// </summary>
    public void SetRaiseBar(string raiseStep, string minRaiseChips, string maxRaiseChips){
        stepValue = Utils.ConvertChipsStringToUlong(raiseStep);
        minValue = Utils.ConvertChipsStringToUlong(minRaiseChips);
        maxValue = Utils.ConvertChipsStringToUlong(maxRaiseChips);

        if (maxValue > minValue)
        {
            // Number of whole steps between min and max. A range smaller than one step gives 0 and
            // falls back to two stops: the minimum and all in.
            int stepsInRange = (int)((maxValue - minValue) / stepValue);

            if (stepsInRange == 0)
            {
                sliderCustomRaise.numberOfSteps = 2;
            }
            else
            {
                sliderCustomRaise.numberOfSteps = stepsInRange + 1;
            }
        }
        else
        {
            // When max is not above min, the slider also has only two stops.
            sliderCustomRaise.numberOfSteps = 2;
        }

        currentRaiseBarChips = minValue.ToString();
        labelRaiseBar.text = "$" + Utils.ConvertChipsStringToString(currentRaiseBarChips, 5);
    }

    public void OnChangeCustomRaiseBar()
    {
        int valueInt = 0;

        // Only the exact top value means all in. The amount becomes maxValue and the label reads
        // ALL IN instead of a dollar amount.
        if (sliderCustomRaise.value == 1f)
        { // on step all in
            valueInt = (int)((sliderCustomRaise.value * sliderCustomRaise.numberOfSteps) - 1);
            currentRaiseBarChips = maxValue.ToString();
            labelRaiseBar.text = "ALL IN";
            GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioRaiseMax();
        }
        else
        {
            // For example, value 4/9 with 10 steps gives index 4, so the amount is min + 4*step.
            valueInt = (int)(sliderCustomRaise.value * sliderCustomRaise.numberOfSteps);
            // Below the top, the amount is min plus whole steps. For min 100 and step 100, index 3
            // gives 400.
            currentRaiseBarChips = (minValue+(stepValue * Convert.ToUInt64(valueInt))).ToString();
            labelRaiseBar.text = "$" + Utils.ConvertChipsStringToString(currentRaiseBarChips, 5);

            // The first change after audioLock is set only clears the lock; later changes play the
            // progress sound.
            if (audioLock)
            {
                audioLock = false;
            }
            else{
                GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioProgress();
            }
        }

        // At the top, plus and max are dimmed to alpha 66/255 with their colliders off. At 0,
        // minus and min are dimmed instead. Anywhere between, all four buttons are active.
        if (sliderCustomRaise.value == 1f)
        { // on step all in
            objBtnPlus.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 66f/255);
            objBtnPlus.GetComponent<BoxCollider2D>().enabled = false;
            objBtnMinus.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            objBtnMinus.GetComponent<BoxCollider2D>().enabled = true;

            objBtnMax.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 66f / 255);
            objBtnMax.GetComponent<BoxCollider2D>().enabled = false;
            objBtnMin.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            objBtnMin.GetComponent<BoxCollider2D>().enabled = true;
        }
        else if (sliderCustomRaise.value == 0f){ // on all min
            objBtnPlus.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            objBtnPlus.GetComponent<BoxCollider2D>().enabled = true;
            objBtnMinus.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 66f / 255);
            objBtnMinus.GetComponent<BoxCollider2D>().enabled = false;

            objBtnMax.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            objBtnMax.GetComponent<BoxCollider2D>().enabled = true;
            objBtnMin.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 66f / 255);
            objBtnMin.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            objBtnPlus.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            objBtnPlus.GetComponent<BoxCollider2D>().enabled = true;
            objBtnMinus.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            objBtnMinus.GetComponent<BoxCollider2D>().enabled = true;

            objBtnMax.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            objBtnMax.GetComponent<BoxCollider2D>().enabled = true;
            objBtnMin.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            objBtnMin.GetComponent<BoxCollider2D>().enabled = true;
        }
    }
    #endregion

}

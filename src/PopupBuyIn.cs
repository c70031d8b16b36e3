/*
 * Lets the player choose a buy-in between the stake's minimum and maximum with a 100-step slider
 * and plus and minus buttons. Each change goes through SetBuyIn, which computes the amount and
 * hides the buy button when the user's chips fall short. The auto-rebuy and auto-top-off
 * checkboxes set flags, and OnClickBuyIn shows loading and packs stake name, speed, amount and
 * flags into a JSON object.
 */
using UnityEngine;
using SimpleJson;

public class PopupBuyIn : MonoBehaviour {

	public delegate void MyEventListener();
	public PopupBuyIn.MyEventListener eventListener;

	private CommonPopupScript comm;
	public UILabel labelBuyIn,labelBalance;
	public UISlider slider;

	public UISprite sliderForeground;

	public GameObject objCheckAutoReBuy,objCheckAutoTopOff,objBuyInBtn;
	public GameObject objBtnMinus,objBtnPlus;
	public JsonClass.StakesInfo stakeInfo;
	string buyInChips;
	int currentStep;
	string speed;
	bool isAutoRebuy=true,isAutoTopOff=true;

	/// <summary>
	/// Set on open so the first slider change after opening plays no progress sound.
	/// </summary>
	bool audioLock = true;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {	
		// Refreshes the slider's display every frame.
		slider.ForceUpdate();
	}

	public void OpenPopup(JsonClass.StakesInfo _stakeInfo,string _speed) {
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();
		stakeInfo = _stakeInfo;
		speed = _speed;
		slider.numberOfSteps=100;

		labelBalance.text = Localization.Get("Translation_8");
		labelBalance.text = labelBalance.text+"$"+Utils.ConvertChipsStringToString(Config.USER.chips,14);
		audioLock = true;
		slider.value=0;
		SetBuyIn(0);
	}

	/// <summary>
	/// comm is set only in OpenPopup, so closing needs a prior open.
	/// </summary>
	public void ClosePopup() {
		comm.ClosePopup();
	}


	public void OnChangeSlider() {

		if(audioLock) {
			audioLock = false;
		} else {
			GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioProgress();
		}
		// The step is the slider value times 100, truncated: 0.5 gives 50, 1 gives 100.
		int step=0;
		if(slider.value==1){
			step = (int)(slider.value*slider.numberOfSteps);
		} else {
			step = (int)(slider.value*slider.numberOfSteps);
		}

		SetBuyIn(step);

		// At either end the button pointing past it is dimmed to alpha 66/255 and made
		// unclickable; in between both are active.
		if(slider.value==1) {
			objBtnPlus.GetComponent<UISprite>().color = new Color(192f/255f,206f/255f,220f/255f,66f/255f);
			objBtnPlus.GetComponent<BoxCollider2D>().enabled = false;
			objBtnMinus.GetComponent<UISprite>().color = new Color(192f/255f,206f/255f,220f/255f,255f/255f);
			objBtnMinus.GetComponent<BoxCollider2D>().enabled = true;
		} else if(slider.value==0) {
			objBtnPlus.GetComponent<UISprite>().color = new Color(192f/255f,206f/255f,220f/255f,255f/255f);
			objBtnPlus.GetComponent<BoxCollider2D>().enabled = true;
			objBtnMinus.GetComponent<UISprite>().color = new Color(192f/255f,206f/255f,220f/255f,66f/255f);
			objBtnMinus.GetComponent<BoxCollider2D>().enabled = false;
		} else {
			objBtnPlus.GetComponent<UISprite>().color = new Color(192f/255f,206f/255f,220f/255f,255f/255f);
			objBtnPlus.GetComponent<BoxCollider2D>().enabled = true;
			objBtnMinus.GetComponent<UISprite>().color = new Color(192f/255f,206f/255f,220f/255f,255f/255f);
			objBtnMinus.GetComponent<BoxCollider2D>().enabled = true;
		}

	}

	/// <summary>
	/// Amount = buyinMin + step * (buyinMax - buyinMin) / 100, using integer division. For
	/// example, min 1000 and max 21000 give a gap of 20000, so step 50 gives 11000 and step 100 the max.
	/// </summary>
	public void SetBuyIn(int step) {
		Debug.Log("step "+step);
		currentStep = step;
		ulong gap = Utils.ConvertChipsStringToUlong(stakeInfo.buyinMax)-Utils.ConvertChipsStringToUlong(stakeInfo.buyinMin);
		buyInChips = (Utils.ConvertChipsStringToUlong(stakeInfo.buyinMin) + (gap*(ulong)step/100)).ToString();
		labelBuyIn.text = "$"+Utils.ConvertChipsStringToString(buyInChips,14);

		// An amount above the user's chips turns the bar red and hides the buy button.
		if(Utils.ConvertChipsStringToUlong(Config.USER.chips) < Utils.ConvertChipsStringToUlong(buyInChips)) {
			sliderForeground.color = new Color(1f,0f,0f);
			objBuyInBtn.SetActive(false);
		} else {
			sliderForeground.color = new Color(0f/255f,253f/255f,254f/255f);
			objBuyInBtn.SetActive(true);
		}
	}


	public void OnClickMinus() {
		// Step 0 is the floor; each press moves one step and nudges the slider by 0.0101.
		if(currentStep!=0) {
			SetBuyIn(currentStep-1);
			slider.value = slider.value-0.0101f;
		}
	}
	public void OnClickPlus() {
		// Step 100 is the ceiling, which SetBuyIn maps to buyinMax.
		if(currentStep!=100) {
			SetBuyIn(currentStep+1);
			slider.value = slider.value+0.0101f;
		}
	}

	public void OnClickAutoReBuy() {
		// The checkmark's visibility is the state; the flag mirrors it after each click.
		if(objCheckAutoReBuy.activeSelf) {
			objCheckAutoReBuy.SetActive(false);
			isAutoRebuy = false;
		} else {
			objCheckAutoReBuy.SetActive(true);
			isAutoRebuy = true;
		}
	}
	public void OnClickAutoTopOff() {
		if(objCheckAutoTopOff.activeSelf) {
			objCheckAutoTopOff.SetActive(false);
			isAutoTopOff = false;
		} else {
			objCheckAutoTopOff.SetActive(true);
			isAutoTopOff = true;
		}
	}

	public void OnClickBuyIn() {

		comm.WbcManager.OpenLoading();

		Debug.Log(stakeInfo.name+" "+speed+" "+buyInChips+" "+isAutoRebuy+" "+isAutoTopOff);
		// The request body: stakeName, speed, buyInAmt as a digit string, and both auto flags as
		// booleans.
		JsonObject json = new JsonObject();
		json.Add("stakeName",stakeInfo.name);
		json.Add("speed",speed);
		json.Add("buyInAmt",buyInChips);
		json.Add("isRebuy",isAutoRebuy);
		json.Add("isTopOff",isAutoTopOff);
	}
}

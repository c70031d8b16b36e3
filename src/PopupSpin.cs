/*
 * Runs the lobby's free-spin wheel: the countdown to the next free spin, the popup that slides in,
 * and the spin driven by the server's reward reply. SetSpinTimer seeds spinTotalSecond, Update
 * counts it down and switches the open button between timer and free-spin state, and
 * OnApplicationPause subtracts time spent paused. OnClickSpin requests the reward, turns the wheel
 * to the returned index, and chains the rotation and fade tweens into the success popup and
 * ClosePopup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleJson;
using AvoEx;
using TapjoyUnity;
using System;

public class PopupSpin : MonoBehaviour
{
	public LobbyManager LobbyManager;
	public UISprite spriteSpinBg;
	public UILabel labelSpinTimer;
	public UILabel labelFreeSpin;
	public GameObject objOpenSpinBtn;
	public GameObject objSpinLabel;
	public GameObject objSpinBtn;
	public TweenRotation tweenRotSpinBg;
	public TweenRotation tweenRotSpinArrow;
    public TweenAlpha tweenAlphaSpinBg;
	public TweenScale tweenScaleSpinBg;
	public TweenScale tweenScaleSpinBtn;
	
	int spinHour;
	int spinMinute;
	int spinSecond;
	float spinTotalSecond;
	public UILabel[] labelChipList;
	public PopupSuccess PopupSuccess;
	float positionX;
	float positionY;
	/// <summary>
	/// While true, Update does not re-enable the open button even when the timer reaches zero.
	/// </summary>
	bool isOpened;

    System.DateTime pauseTime;

    // Use this for initialization
    void Start()
	{
		positionX = objOpenSpinBtn.transform.localPosition.x;
		positionY = objOpenSpinBtn.transform.localPosition.y;
	}

	public void SetOpenSpinBtn(bool isEnabled)
	{
		objOpenSpinBtn.GetComponent<BoxCollider2D>().enabled = isEnabled;
		if (isEnabled)
		{
			labelFreeSpin.gameObject.SetActive(true);
			labelSpinTimer.gameObject.SetActive(false);
		}
		else
		{
			labelFreeSpin.gameObject.SetActive(false);
			labelSpinTimer.gameObject.SetActive(true);
		}
	}

	public void OpenPopup()
	{
		GetComponent<TweenPosition>().SetOnFinished(delegate {
			objSpinLabel.SetActive(true);
		});
		GetComponent<TweenPosition>().PlayForward();
		objSpinBtn.GetComponent<BoxCollider2D>().enabled = true;
		objOpenSpinBtn.GetComponent<BoxCollider2D>().enabled = false;
		isOpened = true;

        Tapjoy.TrackEvent("ViewCount", "Popup", "PopupSpin", null, 0);
	}

	public void ClosePopup()
	{
		objSpinLabel.SetActive(false);
		isOpened = false;

		// The wheel rotation is reset only after the slide-out, so it snaps back unseen and the
		// next spin starts from angle 0.
		GetComponent<TweenPosition>().SetOnFinished(delegate {
			tweenRotSpinBg.ResetToBeginning();
		});
		GetComponent<TweenPosition>().PlayReverse();
	}

	public void OnClickSpin()
	{
        Utils.Vibrate();

		// The button is disabled before the request so repeat taps cannot send a second reward
		// request; OpenPopup enables it again.
		objSpinBtn.GetComponent<BoxCollider2D>().enabled = false;

		WbcManager.socket.Request(Config.ROUTE_GET_SPINREWARD, null, (obj) =>
		{
			Debug.Log("Click Spin " + obj);
			var resultObject = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
			object selectedReward;
			if (resultObject.TryGetValue("selectedReward", out selectedReward))
			{
			}

			object bonusRate;
			if (resultObject.TryGetValue("bonusRate", out bonusRate))
			{
			}

			object totalReward;
			if (resultObject.TryGetValue("totalReward", out totalReward))
			{
			}

		    object idx;
			if (resultObject.TryGetValue("idx", out idx))
			{
			}

			// Ten full turns plus the index offset. For example, idx 3 gives -3600 + 3*-22.5 =
			// -3667.5 degrees. If idx is absent it stays null, and Convert.ToSingle(null) yields
			// 0.
			tweenRotSpinBg.to = new Vector3(0, 0, (-360 * 10) + Convert.ToSingle(idx) * -22.5f);
			tweenRotSpinBg.SetOnFinished(delegate {
				tweenRotSpinArrow.enabled = false;
				tweenRotSpinArrow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90f));
				tweenAlphaSpinBg.PlayForward();
			});

            // When the rotation ends, the fade starts; when the fade ends, the success popup opens
            // with the reply values. Their ToString calls need all three keys to be present in the
            // reply.
            tweenAlphaSpinBg.SetOnFinished(delegate {
                PopupSuccess.OpenPopup("S", string.Empty, selectedReward.ToString(), bonusRate.ToString(), totalReward.ToString(), 0);
                ClosePopup();
            });

            tweenRotSpinBg.PlayForward();
			tweenRotSpinArrow.PlayForward();
            GameObject.Find("SoundsManager").GetComponent<SoundsManager>().PlayAudioSpin();

            if (Config.SETTING.NOTIFICATION)
            {
                PushNotificationsAndroid pushNoti = new PushNotificationsAndroid();
                // 60*60 schedules the reminder 3600 seconds ahead.
                pushNoti.ScheduleLocalNotification("FREE SPIN! There’s chips waiting for you! Come get it!", (60 * 60));
            }
            
        });
	}

	public void SetSpinTimer(int remainTime)
	{
		spinTotalSecond = remainTime;

		if (spinTotalSecond.Equals(0))
		{
			SetOpenSpinBtn(true);
		}
		else
		{
			SetOpenSpinBtn(false);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// The clamp makes Equals(0) match exactly. For example, 3725.4 seconds shows 01:02:05.
		// TimeSpan.Hours drops whole days, so 90000 seconds shows 01:00:00.
		spinTotalSecond -= Time.deltaTime;
		if (spinTotalSecond < 0)
		{
			spinTotalSecond = 0;
		}

		if (spinTotalSecond.Equals(0))
		{
			if (!isOpened)
				SetOpenSpinBtn(true);
		}
		else
		{
			TimeSpan time = TimeSpan.FromSeconds(spinTotalSecond);
			labelSpinTimer.text = Utils.GetTwoPositionInteger(time.Hours) + ":" + Utils.GetTwoPositionInteger(time.Minutes) + ":" + Utils.GetTwoPositionInteger(time.Seconds);
			SetOpenSpinBtn(false);
		}
	}

	// Raised when application go to pause
	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
            pauseTime = DateTime.Now;
		}
		else
        {
            // Update does not run while paused, so the wall-clock gap is subtracted on resume. For
            // example, 1000 seconds left with 600 away leaves 400. A larger gap goes negative
            // until Update clamps it.
            if ((WbcManager.socket != null) && WbcManager.socket.isConnected() && spinTotalSecond > 0f)
            {
                var gapTime = (DateTime.Now - pauseTime).TotalSeconds;

                spinTotalSecond -= (float)gapTime;
            }
		}
	}
}

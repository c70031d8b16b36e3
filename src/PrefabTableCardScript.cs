/*
 * Runs one table card through dealing, the squeeze peel, rotation and collection, and keeps it in
 * step with other clients over WbcManager.socket. On the squeezing client, dragging panel2's
 * scroll view moves its clip offset, Update turns that into uncoverOffset, and SendUncover reports
 * it every 0.25 s while other clients replay it through UncoverCard. Past the card's edge the
 * finish is applied locally and sent, and RcvUncoverFinish, run once per round, reveals the card
 * and reports its hand value to TableManager.
 */
using UnityEngine;
using SimpleJson;

public class PrefabTableCardScript : MonoBehaviour {
	public TableManager TableManager;

	public UIPanel panel1;
	public UIPanel panel2;
	public UISprite spriteCard;
	public UISprite spriteCardBack;
	public GameObject objRotate1;
	public GameObject objRotate2;
	public GameObject objFinger1;
	public GameObject objFinger2;
	public GameObject objEmpty; // 예비
	public GameObject objCard;

	public UIAtlas atlasCardOrig;
	public UIAtlas atlasCardModif;

	public static float CARD_UNCOVER_DURATION = 0.3f;
	public static float CARD_ROTATE_DURATION = 0.2f;

	/// <summary>
	/// Slot code ("P1", "B1", "P2", "B2", "PT", "BT") that selects depths, collider offsets and end
	/// rotation, and is sent as "where" in every socket message.
	/// </summary>
	public string thisCard;
	/// <summary>
	/// Dealing endpoints: InitCardAnimation copies them into the position tween, and
	/// RcvUncoverFinish uses the To point as the end of its reveal move.
	/// </summary>
	public float tempPosFromX;
	public float tempPosFromY;
	public float tempPosFromZ;
	public float tempPosToX;
	public float tempPosToY;
	public float tempPosToZ;
	public bool isDealing;				// 처음 딜링 시 true, 카드 회수시 false, 카드 회수 시 isSqueeze의 영향을 받지 않음, 점수계산에 사용하기 위해 별도로 존재
	public bool isUncovered;			// 클라가 UncoverFinish 했을 때, 이후에 또 receive되면 RpcUncoverFinish에서 리턴 // isDealing은 UncoverFinish 처리를 하기 전에 이미 true가 된 상태
	public bool isMeSqueeze;		// 클라가 zeoDrag 했는지 안했는지
	public bool isTurned;				// 회전 유무
	public bool isRotateIng;			// 카드 회전 중 뒷면 나타나기 위해
	/// <summary>
	/// Both flags are cleared only by CollectCard. isReceivedUncoverFinish makes the reveal run
	/// once and keeps rotation finishes from restarting SendUncover; isReceivedRotate, set by
	/// ForceRotateCard and the reveal, makes later RotateCard calls do nothing.
	/// </summary>
	public bool isReceivedUncoverFinish;
	public bool isReceivedRotate;

	/// <summary>
	/// pressFlag lets Update track the peel while the finger is down; dragFlag tells a tap from a
	/// drag. uncoverOffset is the peel distance in local units, 0 when nothing is peeled.
	/// </summary>
	public bool pressFlag;
	public bool dragFlag;
	public float uncoverOffset;

	private SoundsManager SoundsManager;

	// Use this for initialization
	void Start () {
		InitCard(true);

		// Looked up by object name; DealingCard and CollectCard play sounds through it, so Start
		// must have run first.
		SoundsManager = GameObject.Find("SoundsManager").GetComponent<SoundsManager>();
	}

	// Update is called once per frame
	void Update () {
		// The argument does not matter here: with isMeSqueeze set, UncoverCard reads panel2's clip
		// offset itself each frame.
		if(isMeSqueeze && pressFlag) {
			UncoverCard(uncoverOffset);
		}
	}

	public void InitCardAnimation() {
		// Restores the dealing endpoints, which RcvUncoverFinish overwrites, before CollectCard
		// plays the tween back.
		gameObject.GetComponent<TweenPosition>().from = new Vector3(tempPosFromX, tempPosFromY, tempPosFromZ);
		gameObject.GetComponent<TweenPosition>().to = new Vector3(tempPosToX, tempPosToY, tempPosToZ);
		gameObject.GetComponent<TweenPosition>().ResetToBeginning();
	}

	public void InitCardMask() {
		// An 80 by 114 region with zero offset shows the whole back; clearing isRotateIng lets
		// UncoverCard accept remote progress again once a rotation ends.
		panel1.baseClipRegion = new Vector4(0f, 0f, 80f, 114f);
		panel1.clipOffset = new Vector2(0f, 0f);
		panel2.baseClipRegion = new Vector4(0f, 0f, 80f, 114f);
		panel2.clipOffset = new Vector2(0f, 0f);
		panel2.transform.localPosition = new Vector3(0f, 0f, 0f);
		isRotateIng = false;
	}

	// 스쿼즈 시작, 회수 시 실행
	public void InitCard(bool isThisGameEnd) {
		// Only the squeezing client gets active colliders, so only it can drag or tap the card.
		objEmpty.GetComponent<BoxCollider2D>().enabled = isMeSqueeze;
		objCard.GetComponent<BoxCollider2D>().enabled = isMeSqueeze;

		if(isThisGameEnd) {
			spriteCardBack.depth = 0;
			spriteCard.depth = 1;
			panel1.depth = 0;
			panel2.depth = 1;
		}
		// 카드가 스쿼즈 중 일 때에 초기화 시켜줘야 하기 때문에 !isUncoverE이 무의미, 스쿼즈 종료와 관계없이 호출되면 panel2의 위치를 초기화시키고 자식모델(카드)의 위치도 초기화시킴 
		if(!isTurned) {
			// Upright, the face waits one card height below and the scroll view moves only
			// vertically; turned, it waits one width to the left and moves only horizontally.
			spriteCard.gameObject.transform.localPosition = new Vector3(0, -spriteCard.localSize.y, 0f);
			panel2.GetComponent<UIScrollView>().customMovement = new Vector2(0f, 0.5f);
		}
		else {
			spriteCard.gameObject.transform.localPosition = new Vector3(-spriteCard.localSize.x, 0f, 0f);
			panel2.GetComponent<UIScrollView>().customMovement = new Vector2(0.5f, 0f);
		}
		InitCardMask();
		SetCollider();
	}

	/// <summary>
	/// SetCardOrig switches only the atlas and keeps the sprite name set here, so both atlases need
	/// matching sprite names.
	/// </summary>
	public void SetCardModif(string card) {
		spriteCard.atlas = atlasCardModif;
		spriteCard.spriteName = card;
	}

	public void SetCardOrig() {
		spriteCard.atlas = atlasCardOrig;
	}
	
	/// <summary>
	/// Guarded by isDealing, so a second call before CollectCard does nothing. The remaining-card
	/// count and deal sound wait for the tween's end, while PT and BT also get a dealer sound at
	/// once.
	/// </summary>
	public void DealingCard() {
		if(!isDealing) {
			GetComponent<TweenPosition>().SetOnFinished(()=>{
				TableManager.SetRemainedCardCnt();
				SoundsManager.PlayDealingCards(thisCard);
			});
			GetComponent<TweenPosition>().PlayForward();
			isDealing = true;
			objRotate1.SetActive(false);
			objRotate2.SetActive(false);
			if(thisCard.Equals("PT")) {
				SoundsManager.PlayDealerDealingPlayer();
			}else if(thisCard.Equals("BT")) {
				SoundsManager.PlayDealerDealingBanker();
			}
		}
	}
	
	public void CollectCard() {
		// These flags reset even for an undealt card, so the next round can uncover again;
		// InitCard(true) at the tween's end restores resting depths.
		isUncovered = false;
		isReceivedUncoverFinish = false;
		isReceivedRotate = false;
		spriteCardBack.spriteName = "card_back";
		if(isDealing) {
			InitCardAnimation();
			GetComponent<TweenPosition>().SetOnFinished(()=>{
				InitCard(true);
			});
			GetComponent<TweenPosition>().PlayReverse();
			isDealing = false;
			objRotate1.SetActive(false);
			objRotate2.SetActive(false);
			SoundsManager.PlayDealingCards(thisCard);
		}
	}

	// isMeSqueeze == true, 손가락으로 문지르고 있는 클라이언트에게 호출됨
	// isDealing이 true일 때만 호출됨. squeeze 오류 가능성 없어짐
	public void SetSqueezeCard(bool isMe) {
		uncoverOffset = 0f;
		if(thisCard.Equals("PT") || thisCard.Equals("BT")) {
			spriteCardBack.depth = 3;
			spriteCard.depth = 5;
			panel1.depth = 4;
			panel2.depth = 5;
		}else {
			spriteCardBack.depth = 2;
			spriteCard.depth = 4;
			panel1.depth = 2;
			panel2.depth = 3;
		}
		isMeSqueeze = isMe;
		objEmpty.GetComponent<BoxCollider2D>().enabled = isMeSqueeze;
		objCard.GetComponent<BoxCollider2D>().enabled = isMeSqueeze;
		// 명시적으로 딜링된 위치로 override
		GetComponent<TweenPosition>().ResetToBeginning();
		// When the deal tween ends, only the squeezing client shows the rotate hint and starts
		// sending progress every 0.25 s.
		GetComponent<TweenPosition>().SetOnFinished(()=>{
			if(isMeSqueeze) {
				SetRotateMark();
				InvokeRepeating("SendUncover", 0f, 0.25f);
			}
		});
		GetComponent<TweenPosition>().PlayForward();
	}

	public void SendUncoverFinish() {
		isMeSqueeze = false;
		CancelInvoke("SendUncover");
		var dataJsonObject = new JsonObject();
		dataJsonObject.Add("where", thisCard);
		WbcManager.socket.Notify(Config.ROUTE_RCV_ONUNCOVERFINISH, dataJsonObject);
	}

	// flag로 인한 이중 실행 방지
	public void RcvUncoverFinish() {
		if(!isReceivedUncoverFinish) {
			isReceivedUncoverFinish = true;
			isReceivedRotate = true;
			CancelInvoke("SendUncover");
			// During the reveal move the back shows the face sprite; the finish handler puts
			// "card_back" back.
			spriteCardBack.spriteName = spriteCard.spriteName;
			if(!isUncovered) {
				SoundsManager.PlayAudioUncover();
			}
			// Cleared first, so that the peel below does not send the finish a second time.
			isMeSqueeze = false;
			UncoverCard(0);
			isUncovered = true;
			SetRotateMark();
			objEmpty.GetComponent<BoxCollider2D>().enabled = isMeSqueeze;
			objCard.GetComponent<BoxCollider2D>().enabled = isMeSqueeze;

			// The tween is repointed from the dealt spot to the current position and played
			// backward, so the card moves from where it sits back to the dealt spot.
			GetComponent<TweenPosition>().delay = 0f;
			GetComponent<TweenPosition>().duration = CARD_UNCOVER_DURATION;
			GetComponent<TweenPosition>().from = new Vector3(tempPosToX, tempPosToY, tempPosToZ);
			GetComponent<TweenPosition>().to = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			// P1, B1, P2 and B2 end upright and every other slot ends turned; isSqueezeOver true
			// keeps the face visible and skips InitCard during that turn.
			if(thisCard.Equals("P1") || thisCard.Equals("B1") || thisCard.Equals("P2") || thisCard.Equals("B2")) {
				isTurned = false;
			} else {
				isTurned = true;
			}
			ForceRotateCard(isTurned, true);
			SetCardOrig();
			GetComponent<TweenPosition>().SetOnFinished(()=>{
				spriteCardBack.spriteName = "card_back";
				spriteCardBack.depth = 0;
				spriteCard.depth = 1;
				panel1.depth = 0;
				panel2.depth = 1;
				spriteCard.gameObject.transform.localPosition = new Vector3(0, 0, 0f);
				InitCardMask();
				// 딜러의 마지막 카드가 오픈 될 때 버스트 처리보다 로컬 연산이 빠르기 때문에 일단 로컬 연산 처리
				TableManager.SetScore(thisCard, Utils.CalcHands(this.spriteCard.spriteName));
			});
			GetComponent<TweenPosition>().PlayReverse();
			spriteCard.gameObject.transform.localPosition = new Vector3(0, 0, 0f);
			InitCardMask();
		}
	}

	/// <summary>
	/// Started by InvokeRepeating in SetSqueezeCard and the rotation finishes, and stopped by
	/// SendUncoverFinish, RcvUncoverFinish and OnClick.
	/// </summary>
	public void SendUncover() {
		var dataJsonObject = new JsonObject();
		dataJsonObject.Add("where", thisCard);
		dataJsonObject.Add("progress", uncoverOffset);
		WbcManager.socket.Notify(Config.ROUTE_RCV_ONUNCOVER, dataJsonObject);
	}

	public void SendUncoverZero() {
		var dataJsonObject = new JsonObject();
		dataJsonObject.Add("where", thisCard);
		dataJsonObject.Add("progress", 0f);
		WbcManager.socket.Notify(Config.ROUTE_RCV_ONUNCOVER, dataJsonObject);
	}

	public void UncoverCard(float _uncoverOffset) {
		if(isMeSqueeze) {
			if(!isTurned) {
				// A positive clip offset means a drag past the start, so uncoverOffset keeps its
				// last value. panel1's region centre moves by half the offset, e.g. clipOffset.y
				// -40 gives uncoverOffset 40 and a centre at y 20.
				if(panel2.clipOffset.y <= 0) {
					uncoverOffset = panel2.clipOffset.y * (-1f);
					panel1.baseClipRegion = new Vector4(0f, uncoverOffset/2f, 80f, 114f);
				}
				// 113 and 79 sit one unit under the 114 height and 80 width of the clip region, so
				// the card finishes just before it is fully peeled; the finish runs locally and is
				// also sent.
				if(Mathf.Abs(uncoverOffset) > 113f) {
					RcvUncoverFinish();
					SendUncoverFinish();
				}
			} else {
				if(panel2.clipOffset.x <= 0) {
					uncoverOffset = panel2.clipOffset.x * (-1f);
					panel1.baseClipRegion = new Vector4(uncoverOffset/2f, 0f, 80f, 114f);
				}
				if(Mathf.Abs(uncoverOffset) > 79f) {
					RcvUncoverFinish();
					SendUncoverFinish();
				}
			}
		} else {
			// Remote progress is ignored once finished, uncovered or mid-rotation, and negative
			// values are dropped. panel2 moves by the offset while its clip offset shifts back by
			// the same amount, as the scroll view does on the squeezing client.
			if(!isReceivedUncoverFinish && !isUncovered && !isRotateIng) {
				if(!isTurned) {
					if(_uncoverOffset >= 0) {
						panel1.baseClipRegion = new Vector4(0f, _uncoverOffset/2f, 80f, 114f);
						panel2.clipOffset = new Vector2(0f, _uncoverOffset * (-1f));
						panel2.transform.localPosition = new Vector3(0f, _uncoverOffset, 0f);
					}
				} else {
					if(_uncoverOffset >= 0) {
						panel1.baseClipRegion = new Vector4(_uncoverOffset/2f, 0f, 80f, 114f);
						panel2.clipOffset = new Vector4(_uncoverOffset * (-1f), 0f);
						panel2.transform.localPosition = new Vector3(_uncoverOffset, 0f, 0f);
					}
				}
			}
		}
	}

	public void SetCollider() {
		// P1/B1 and P2/B2 get mirrored offsets of 120, along x when upright and along y when
		// turned; PT and BT keep their current offsets.
		if(thisCard.Equals("P1") || thisCard.Equals("B1")) {
			if(!isTurned) {
				objEmpty.GetComponent<BoxCollider2D>().offset = new Vector2(-120, 0);
				objCard.GetComponent<BoxCollider2D>().offset = new Vector2(-120, 0);
			} else {
				objEmpty.GetComponent<BoxCollider2D>().offset = new Vector2(0, 120);
				objCard.GetComponent<BoxCollider2D>().offset = new Vector2(0, 120);
			}
		} else if(thisCard.Equals("P2") || thisCard.Equals("B2")) {
			if(!isTurned) {
				objEmpty.GetComponent<BoxCollider2D>().offset = new Vector2(120, 0);
				objCard.GetComponent<BoxCollider2D>().offset = new Vector2(120, 0);
			} else {
				objEmpty.GetComponent<BoxCollider2D>().offset = new Vector2(0, -120);
				objCard.GetComponent<BoxCollider2D>().offset = new Vector2(0, -120);
			}
		}
	}

	public void SetRotateMark() {
		// Hints show only on the squeezing client: upright uses objRotate1 and finger 1, turned
		// the second pair. The finger tween starts after 0.3 s and the finger hides 0.5 s after it
		// ends.
		if(isMeSqueeze) {
			if(!isTurned) {
				objRotate1.SetActive(true);
				objRotate2.SetActive(false);
				objFinger2.SetActive(false);
				objFinger2.GetComponent<TweenPosition>().ResetToBeginning();
				objFinger1.GetComponent<TweenPosition>().ResetToBeginning();
				objFinger1.SetActive(true);
				objFinger1.GetComponent<TweenPosition>().delay = 0.3f;
				objFinger1.GetComponent<TweenPosition>().SetOnFinished(()=>{
					Invoke("InvisibleFinger1", 0.5f);
				});
				objFinger1.GetComponent<TweenPosition>().Play();
			} else {
				objRotate1.SetActive(false);
				objRotate2.SetActive(true);
				objFinger1.SetActive(false);
				objFinger1.GetComponent<TweenPosition>().ResetToBeginning();
				objFinger2.GetComponent<TweenPosition>().ResetToBeginning();
				objFinger2.SetActive(true);
				objFinger2.GetComponent<TweenPosition>().delay = 0.3f;
				objFinger2.GetComponent<TweenPosition>().SetOnFinished(()=>{
					Invoke("InvisibleFinger2", 0.5f);
				});
				objFinger2.GetComponent<TweenPosition>().Play();
			}
		} else {
			objRotate1.SetActive(false);
			objRotate2.SetActive(false);
		}
	}

	public void InvisibleFinger1() {
		objFinger1.SetActive(false);
	}

	public void InvisibleFinger2() {
		objFinger2.SetActive(false);
	}

	// 스쿼즈 회전 상태가 아닐 때에 강제로 회전시켜 클라간 카드 회전 상태를 맞춰주는 연산, spriteCard가 잠깐 사라질 수 있기 때문에 딜링 중에는 별도로 처리한다.
	public void ForceRotateCard(bool isRotate, bool isSqueezeOver) {
		// Always applies, and sets isReceivedRotate so later RotateCard calls are ignored until
		// CollectCard. With isSqueezeOver false the face hides during the turn and InitCard(false)
		// re-places it for the new axis; on finish a squeeze not yet finished resumes sending
		// progress.
		isReceivedRotate = true;
		if(!isSqueezeOver) {
			spriteCard.gameObject.SetActive(false);
		}
		isRotateIng = true;
		isTurned = isRotate;
		if(!isSqueezeOver)	InitCard(false);
		GetComponent<TweenRotation>().delay = 0f;
		GetComponent<TweenRotation>().duration = CARD_ROTATE_DURATION;
		GetComponent<TweenRotation>().SetOnFinished(()=>{
			InitCardMask();
			spriteCard.gameObject.SetActive(true);
			if(this.isMeSqueeze && !isReceivedUncoverFinish) {
				InvokeRepeating("SendUncover", 0f, 0.25f);
			}
		});
		if(isRotate) {
			GetComponent<TweenRotation>().PlayForward();
		} else {
			GetComponent<TweenRotation>().PlayReverse();
		}
		SetRotateMark();
		SetCollider();
	}
	public void RotateCard(bool isRotate, bool isSqueezeOver) {
		// Same steps as ForceRotateCard, but skipped once a rotation or reveal was applied, and it
		// does not set the flag itself.
		if(!isReceivedRotate) {
			if(!isSqueezeOver) {
				spriteCard.gameObject.SetActive(false);
			}
			isRotateIng = true;
			isTurned = isRotate;
			if(!isSqueezeOver)	InitCard(false);
			GetComponent<TweenRotation>().delay = 0f;
			GetComponent<TweenRotation>().duration = CARD_ROTATE_DURATION;
			GetComponent<TweenRotation>().SetOnFinished(()=>{
				InitCardMask();
				spriteCard.gameObject.SetActive(true);
				if(this.isMeSqueeze && !isReceivedUncoverFinish) {
					InvokeRepeating("SendUncover", 0f, 0.25f);
				}
			});
			if(isRotate) {
				GetComponent<TweenRotation>().PlayForward();
			} else {
				GetComponent<TweenRotation>().PlayReverse();
			}
			SetRotateMark();
			SetCollider();
		}
	}

	public void OnDragStart() {
		dragFlag = true;
	}
	public void OnClick() {
		if(!dragFlag) {				//	이 플래그가 없으면 드랙 후에 클릭이 발생해서 카드 돌리기가 작동하는 버그 발생
			// A tap without a drag stops progress, tells others the peel is back at 0, rotates the
			// card the other way and broadcasts the new isTurned.
			pressFlag = false;
			CancelInvoke("SendUncover");
			SendUncoverZero();
			uncoverOffset = 0f;
			ForceRotateCard(!isTurned, false);
			var dataJsonObject = new JsonObject();
			dataJsonObject.Add("where", thisCard);
			dataJsonObject.Add("rotate", isTurned);
			WbcManager.socket.Notify(Config.ROUTE_RCV_ONROTATE, dataJsonObject);
		}
	}
	public void OnPress() {
		pressFlag = true;
		dragFlag = false;
	}
	public void OnRelease() {
		// A release without a drag leaves pressFlag set; OnClick clears it.
		if(dragFlag) {
			pressFlag = false;
		}
	}
}

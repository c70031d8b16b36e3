/*
 * Runs the table's card animations for two rows of up to three cards (objPlayerCardList,
 * objBankerCardList) by setting NGUI TweenPosition delays, durations and endpoints and then
 * playing them. Follow-up steps are chained with Invoke by method name, so renaming any Invoke
 * target silently breaks its chain. The burning sequence goes SetBurningCard,
 * CollectBurningGuideCard, DealingBurningCard, CollectBurningCard, then DestroyBurningCard, and
 * every step shares BURNING_CARD_CNT and the children of gridBurning. Slot codes "P1", "P2", "PT",
 * "B1", "B2" and "BT" map to array index 0, 1 and 2, and any unmatched code falls through its
 * switch doing nothing.
 */
using UnityEngine;

using JsonClass;

public class CardManager : MonoBehaviour {

	/// <summary>
	/// These timings are static and not readonly, so a change at runtime affects every later tween
	/// and Invoke delay, in seconds.
	/// </summary>
	public static float CARD_DEALING_DURATION = 0.2f;
	public static float CARD_DEALING_DELAY_GAP = 0.2f;
	public static float CARD_SQUEEZE_DURATION = 0.3f;
	public static float CARD_BURNING_DELAY = 2f;

	public GameManager GameManager;
	public TableManager TableManager;

	/// <summary>
	/// Each row is indexed 0 to 2 throughout, and CollectCards also indexes objBankerCardList with
	/// objPlayerCardList's indices, so the banker array must be at least as long as the player
	/// array.
	/// </summary>
	public GameObject[] objPlayerCardList;
	public GameObject[] objBankerCardList;
	public GameObject objYellowCard;
	public GameObject objBurningCard;

	public GameObject gridBurning;
	public GameObject prefabBurningCard;
	/// <summary>
	/// Set by SetBurningCard and read by the later steps of the chain, so it must not change until
	/// DestroyBurningCard has run.
	/// </summary>
	public int BURNING_CARD_CNT;

	/// <summary>
	/// Found by GameObject name in Start, so any method that plays a sound needs Start to have run
	/// first.
	/// </summary>
	private SoundsManager SoundsManager;

	// Use this for initialization
	void Start () {
		SoundsManager = GameObject.Find("SoundsManager").GetComponent<SoundsManager>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// A card of "BC" skips the whole sequence and only updates the message and the remaining
	/// count.
	/// </summary>
	public void SetBurningCard(string card){
		TableManager.SetBetMent (Localization.Get("Text_Ment_5"));

		if(!card.Equals("BC"))
		{
			// The result of Utils.CalcHands is used as the number of cards to burn, with 0 treated
			// as 10.
			BURNING_CARD_CNT = Utils.CalcHands(card);
			if(BURNING_CARD_CNT.Equals(0))
			{
				BURNING_CARD_CNT = 10;
			}
			
			// DealingBurningCard later reads children 0 to BURNING_CARD_CNT-1 by index, so the
			// grid is expected to be empty here, and DestroyBurningCard empties it again at the
			// end.
			for(int i = 0; i < BURNING_CARD_CNT; i++){
				NGUITools.AddChild(gridBurning, prefabBurningCard);
			}
			// Lays out the new children so that their localPositions are grid positions by the
			// time DealingBurningCard reads them as tween origins.
			gridBurning.GetComponent<UIGrid>().Reposition ();
			
			objBurningCard.GetComponent<UISprite>().spriteName = card;
			objBurningCard.GetComponent<TweenPosition>().delay = 0f;
			objBurningCard.GetComponent<TweenPosition>().duration = CARD_DEALING_DURATION;
			objBurningCard.GetComponent<TweenPosition>().PlayForward();
			SoundsManager.PlayAudioDealing1();
			// Timeline for 3 cards: the guide card slides in at 0 s, goes back at 2 s, the stack
			// deals at 4 s, and collection is scheduled for 6.4 s.
			Invoke("CollectBurningGuideCard", CARD_BURNING_DELAY);
		}

		// Runs whether or not the card was "BC".
		TableManager.SetRemainedCardCnt ();
	}

	public void CollectBurningGuideCard(){
		SoundsManager.PlayAudioDealing2();
		objBurningCard.GetComponent<TweenPosition>().PlayReverse();
		Invoke("DealingBurningCard", CARD_BURNING_DELAY);
	}

	public void DealingBurningCard(){
		for(int i = 0; i < BURNING_CARD_CNT; i++){
			// The finish callback plays a sound as each card's tween ends, and its replacement on
			// every run keeps sounds from stacking up.
			gridBurning.transform.GetChild(i).gameObject.GetComponent<TweenPosition>().SetOnFinished(delegate() {
					SoundsManager.PlayAudioDealing2();
				});

			gridBurning.transform.GetChild(i).gameObject.GetComponent<TweenPosition>().duration = CARD_DEALING_DURATION;
			// Staggers the cards: with a gap of 0.2, card i starts i*0.2 s after the call.
			gridBurning.transform.GetChild(i).gameObject.GetComponent<TweenPosition>().delay = CARD_DEALING_DELAY_GAP * i;
			gridBurning.transform.GetChild(i).gameObject.GetComponent<TweenPosition>().from = new Vector3(gridBurning.transform.GetChild(i).gameObject.transform.localPosition.x, gridBurning.transform.GetChild(i).gameObject.transform.localPosition.y, gridBurning.transform.GetChild(i).gameObject.transform.localPosition.z);
			// Each card tweens from its grid position to a point 400 units lower, with the same x
			// and z.
			gridBurning.transform.GetChild(i).gameObject.GetComponent<TweenPosition>().to = new Vector3(gridBurning.transform.GetChild(i).gameObject.transform.localPosition.x, gridBurning.transform.GetChild(i).gameObject.transform.localPosition.y - 400, gridBurning.transform.GetChild(i).gameObject.transform.localPosition.z);
			gridBurning.transform.GetChild(i).gameObject.GetComponent<TweenPosition>().PlayForward();
			
			// Only the last card schedules collection, and its offset of CARD_DEALING_DELAY_GAP*i
			// waits for that card's staggered start.
			if(i.Equals(BURNING_CARD_CNT - 1)){
				Invoke("CollectBurningCard", CARD_BURNING_DELAY + CARD_DEALING_DELAY_GAP * i);
			}

			// Called once per card inside the loop, not once per sequence.
			TableManager.SetRemainedCardCnt ();
		}		
	}

	public void CollectBurningCard(){
		for(int i = 0; i < BURNING_CARD_CNT; i++){
			// Sends each card back to its grid position by reversing the tween that
			// DealingBurningCard set up.
			gridBurning.transform.GetChild(i).gameObject.GetComponent<TweenPosition>().PlayReverse();

			if(i.Equals(BURNING_CARD_CNT - 1)){
				// With 3 cards, destruction follows 2 + 0.2*2 = 2.4 s after collection starts.
				Invoke("DestroyBurningCard", CARD_BURNING_DELAY + CARD_DEALING_DELAY_GAP * i);
			}
		}		
	}

	public void DestroyBurningCard(){
		Utils.ClearGridList_Fast (gridBurning);
	}

	/// <summary>
	/// Delays are zeroed so both rows return together, and the duration is reset because
	/// SetSqueezeCards may have left CARD_SQUEEZE_DURATION on these tweens.
	/// </summary>
	public void CollectCards(){
		for(int i = 0; i < objPlayerCardList.Length; i++){
			objPlayerCardList[i].GetComponent<TweenPosition>().delay = 0f;
			objBankerCardList[i].GetComponent<TweenPosition>().delay = 0f;
			
			objPlayerCardList[i].GetComponent<TweenPosition>().duration = CARD_DEALING_DURATION;
			objBankerCardList[i].GetComponent<TweenPosition>().duration = CARD_DEALING_DURATION;

			objPlayerCardList[i].GetComponent<PrefabTableCardScript>().CollectCard();
			objBankerCardList[i].GetComponent<PrefabTableCardScript>().CollectCard();
		}
	}

	/// <summary>
	/// Clears TableManager.scoreTransaction before dispatching, even for an unmatched code.
	/// </summary>
	public void UncoverFinish(string where, bool isAni){
		TableManager.scoreTransaction = false;

		switch(where){
		case "P1" :
			this.objPlayerCardList [0].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
			break;
		case "P2" :
			this.objPlayerCardList [1].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
			break;
		case "PT" :
			this.objPlayerCardList [2].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
			break;
		// "P" and "B" finish both first cards, and with isAni the second card follows 0.3 s later
		// through an Invoke.
		case "P" :
			this.objPlayerCardList [0].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
			if(isAni)
				Invoke("UncoverPlayerSecondAnim", 0.3f);
			else
				this.objPlayerCardList [1].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
			break;

		case "B1" :
			this.objBankerCardList [0].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
			break;
		case "B2" :
			this.objBankerCardList [1].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
			break;
		case "BT" :
			this.objBankerCardList [2].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
			break;
		case "B" :
			this.objBankerCardList [0].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
			if(isAni)
				Invoke("UncoverBankerSecondAnim", 0.3f);
			else
				this.objBankerCardList [1].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
			break;
		}
	}

	public void UncoverPlayerSecondAnim(){
		this.objPlayerCardList [1].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
	}

	public void UncoverBankerSecondAnim(){
		this.objBankerCardList [1].GetComponent<PrefabTableCardScript> ().RcvUncoverFinish ();
	}

	/// <summary>
	/// Handles only single-card codes, so "P" and "B" do nothing here, and the second argument to
	/// the card script is always false.
	/// </summary>
	public void RotateCard(string where, bool isRotate){
		switch(where){
		case "P1" :
			this.objPlayerCardList [0].GetComponent<PrefabTableCardScript> ().RotateCard (isRotate, false);
			break;
		case "P2" :
			this.objPlayerCardList [1].GetComponent<PrefabTableCardScript> ().RotateCard (isRotate, false);
			break;
		case "PT" :
			this.objPlayerCardList [2].GetComponent<PrefabTableCardScript> ().RotateCard (isRotate, false);
			break;
		case "B1" :
			this.objBankerCardList [0].GetComponent<PrefabTableCardScript> ().RotateCard (isRotate, false);
			break;
		case "B2" :
			this.objBankerCardList [1].GetComponent<PrefabTableCardScript> ().RotateCard (isRotate, false);
			break;
		case "BT" :
			this.objBankerCardList [2].GetComponent<PrefabTableCardScript> ().RotateCard (isRotate, false);
			break;
		}
	}

	/// <summary>
	/// For another seat, the target comes from objUser's local x plus a fixed offset for each name,
	/// with y and z fixed. For example, User3 at x=100 sends the first card to (257,-12,52), the
	/// second to (377,-12,52), and a third card to x+60 = 317, between them. A name not listed
	/// leaves x, y and z at 0.
	/// </summary>
	public void SetSqueezeCards(string where, bool isMe, GameObject objUser){
		float x = 0f;
		float y = 0f;
		float z = 0f;

		if(!isMe){
			switch(objUser.name){
			case "User2" :
				x = objUser.transform.localPosition.x + 48;
				y = -12;
				z = 52;
				break;
			case "User3" :
				x = objUser.transform.localPosition.x + 157;
				y = -12;
				z = 52;
				break;
			case "User4" :
				x = objUser.transform.localPosition.x + 157;
				y = 100;
				z = 0;
				break;
			case "User5" :
				x = objUser.transform.localPosition.x - 277;
				y = 100;
				z = 0;
				break;
			case "User6" :
				x = objUser.transform.localPosition.x - 277;
				y = -12;
				z = 52;
				break;
			case "User7" :
				x = objUser.transform.localPosition.x - 168;
				y = -12;
				z = 52;
				break;
			}
		}

		switch(where){
		case "P" :
			this.objPlayerCardList [0].GetComponent<TweenPosition>().delay = 0f;
			this.objPlayerCardList [0].GetComponent<TweenPosition>().duration = CARD_SQUEEZE_DURATION;
			this.objPlayerCardList [1].GetComponent<TweenPosition>().delay = 0f;
			this.objPlayerCardList [1].GetComponent<TweenPosition>().duration = CARD_SQUEEZE_DURATION;

			// For the local user the cards go to fixed spots centred on x=0: -60 and 60 for a
			// pair, and 0 for a third card.
			if(isMe){
				// from is captured from the card's current position so the tween starts where the
				// card is now, not from an earlier endpoint.
				this.objPlayerCardList [0].GetComponent<TweenPosition>().from = new Vector3(objPlayerCardList[0].transform.localPosition.x, objPlayerCardList[0].transform.localPosition.y, objPlayerCardList[0].transform.localPosition.z);
				this.objPlayerCardList [0].GetComponent<TweenPosition>().to = new Vector3(-60, -125, -250);

				this.objPlayerCardList [1].GetComponent<TweenPosition>().from = new Vector3(objPlayerCardList[1].transform.localPosition.x, objPlayerCardList[1].transform.localPosition.y, objPlayerCardList[1].transform.localPosition.z);
				this.objPlayerCardList [1].GetComponent<TweenPosition>().to = new Vector3(60, -125, -250);
			}
			else{
				this.objPlayerCardList [0].GetComponent<TweenPosition>().from = new Vector3(objPlayerCardList[0].transform.localPosition.x, objPlayerCardList[0].transform.localPosition.y, objPlayerCardList[0].transform.localPosition.z);
				this.objPlayerCardList [0].GetComponent<TweenPosition>().to = new Vector3(x, y, z);

				this.objPlayerCardList [1].GetComponent<TweenPosition>().from = new Vector3(objPlayerCardList[1].transform.localPosition.x, objPlayerCardList[1].transform.localPosition.y, objPlayerCardList[1].transform.localPosition.z);
				this.objPlayerCardList [1].GetComponent<TweenPosition>().to = new Vector3(x + 120, y, z);
			}

			this.objPlayerCardList [0].GetComponent<PrefabTableCardScript>().SetSqueezeCard (isMe);
			this.objPlayerCardList [1].GetComponent<PrefabTableCardScript>().SetSqueezeCard (isMe);
			break;
		
		case "B" :
			this.objBankerCardList [0].GetComponent<TweenPosition>().delay = 0f;
			this.objBankerCardList [0].GetComponent<TweenPosition>().duration = CARD_SQUEEZE_DURATION;
			this.objBankerCardList [1].GetComponent<TweenPosition>().delay = 0f;
			this.objBankerCardList [1].GetComponent<TweenPosition>().duration = CARD_SQUEEZE_DURATION;

			if(isMe){
				this.objBankerCardList [0].GetComponent<TweenPosition>().from = new Vector3(objBankerCardList[0].transform.localPosition.x, objBankerCardList[0].transform.localPosition.y, objBankerCardList[0].transform.localPosition.z);
				this.objBankerCardList [0].GetComponent<TweenPosition>().to = new Vector3(-60, -125, -250);
				
				this.objBankerCardList [1].GetComponent<TweenPosition>().from = new Vector3(objBankerCardList[1].transform.localPosition.x, objBankerCardList[1].transform.localPosition.y, objBankerCardList[1].transform.localPosition.z);
				this.objBankerCardList [1].GetComponent<TweenPosition>().to = new Vector3(60, -125, -250);
			}
			else{
				this.objBankerCardList [0].GetComponent<TweenPosition>().from = new Vector3(objBankerCardList[0].transform.localPosition.x, objBankerCardList[0].transform.localPosition.y, objBankerCardList[0].transform.localPosition.z);
				this.objBankerCardList [0].GetComponent<TweenPosition>().to = new Vector3(x, y, z);
				
				this.objBankerCardList [1].GetComponent<TweenPosition>().from = new Vector3(objBankerCardList[1].transform.localPosition.x, objBankerCardList[1].transform.localPosition.y, objBankerCardList[1].transform.localPosition.z);
				this.objBankerCardList [1].GetComponent<TweenPosition>().to = new Vector3(x + 120, y, z);
			}

			this.objBankerCardList [0].GetComponent<PrefabTableCardScript>().SetSqueezeCard (isMe);
			this.objBankerCardList [1].GetComponent<PrefabTableCardScript>().SetSqueezeCard (isMe);
			break;

		case "PT" :
			this.objPlayerCardList [2].GetComponent<TweenPosition>().delay = 0f;
			this.objPlayerCardList [2].GetComponent<TweenPosition>().duration = CARD_SQUEEZE_DURATION;

			if(isMe){
				this.objPlayerCardList [2].GetComponent<TweenPosition>().from = new Vector3(objPlayerCardList[2].transform.localPosition.x, objPlayerCardList[2].transform.localPosition.y, objPlayerCardList[2].transform.localPosition.z);
				this.objPlayerCardList [2].GetComponent<TweenPosition>().to = new Vector3(0, -125, -250);
			}
			else{
				this.objPlayerCardList [2].GetComponent<TweenPosition>().from = new Vector3(objPlayerCardList[2].transform.localPosition.x, objPlayerCardList[2].transform.localPosition.y, objPlayerCardList[2].transform.localPosition.z);
				this.objPlayerCardList [2].GetComponent<TweenPosition>().to = new Vector3(x + 60, y, z);
			}

			this.objPlayerCardList [2].GetComponent<PrefabTableCardScript>().SetSqueezeCard (isMe);
			break;

			case "BT" :
			this.objBankerCardList [2].GetComponent<TweenPosition>().delay = 0f;
			this.objBankerCardList [2].GetComponent<TweenPosition>().duration = CARD_SQUEEZE_DURATION;
			
			if(isMe){
				this.objBankerCardList [2].GetComponent<TweenPosition>().from = new Vector3(objBankerCardList[2].transform.localPosition.x, objBankerCardList[2].transform.localPosition.y, objBankerCardList[2].transform.localPosition.z);
				this.objBankerCardList [2].GetComponent<TweenPosition>().to = new Vector3(0, -125, -250);
			}
			else{
				this.objBankerCardList [2].GetComponent<TweenPosition>().from = new Vector3(objBankerCardList[2].transform.localPosition.x, objBankerCardList[2].transform.localPosition.y, objBankerCardList[2].transform.localPosition.z);
				this.objBankerCardList [2].GetComponent<TweenPosition>().to = new Vector3(x + 60, y, z);
			}

			this.objBankerCardList [2].GetComponent<PrefabTableCardScript>().SetSqueezeCard (isMe);
			break;
		}
	}


	/// <summary>
	/// Fills slots in order and skips "YC" entries, so the entries [YC, a, b] put a in slot 0 and b
	/// in slot 1. Each row must hold no more entries other than "YC" than its array has slots.
	/// </summary>
	public void SetCards(Cards cards){
		int index = 0;
		for(int i = 0; i < cards.pCards.Length; i++){
			if(!cards.pCards[i].Equals("YC")){
				objPlayerCardList[index].GetComponent<PrefabTableCardScript>().SetCardModif(cards.pCards[i]);
				index++;
			}
		}

		index = 0;
		for(int i = 0; i < cards.bCards.Length; i++){
			if(!cards.bCards[i].Equals("YC")){
				objBankerCardList[index].GetComponent<PrefabTableCardScript>().SetCardModif(cards.bCards[i]);
				index++;
			}
		}
	}

	/// <summary>
	/// Every entry other than "YC" is written to slot 2, so when there are several the last one is
	/// the face that remains.
	/// </summary>
	public void SetThirdCards(ThirdCard cards){
		switch(cards.where){
		case "P" :
			for(int i = 0; i < cards.card.Length; i++){
				if(!cards.card[i].Equals("YC")){
					objPlayerCardList[2].GetComponent<PrefabTableCardScript>().SetCardModif(cards.card[i]);
				}
			}
			break;

		case "B" :
			for(int i = 0; i < cards.card.Length; i++){
				if(!cards.card[i].Equals("YC")){
					objBankerCardList[2].GetComponent<PrefabTableCardScript>().SetCardModif(cards.card[i]);
				}
			}
			break;
		}
	}

	public void InitMent(){
		TableManager.SetBetMent (string.Empty);
	}

	/// <summary>
	/// Faces are set before any tween starts, so each card lands already showing its assigned face.
	/// </summary>
	public void DealingCards(Cards cards){
		TableManager.SetBetMent (Localization.Get("Text_Ment_4"));

		SetCards (cards);

		// The loop runs to the longer list's length, and each side is checked against its own
		// length.
		int bigCnt = 0;
		if(cards.pCards.Length > cards.bCards.Length){
			bigCnt = cards.pCards.Length;
		}
		else{
			bigCnt = cards.bCards.Length;
		}

		// One counter staggers both rows in alternating order. For [a,b] and [c,d], player slot 0
		// starts at 0 s, banker slot 0 at 0.2 s, player slot 1 at 0.4 s and banker slot 1 at 0.6
		// s.
		float delayIndex = 0f;
		int slot = 0;

		for(int i = 0; i < bigCnt; i++)
		{
			objYellowCard.GetComponent<TweenPosition>().duration = CARD_DEALING_DURATION;

			if(i < cards.pCards.Length){
				this.objPlayerCardList[slot].GetComponent<TweenPosition>().duration = CARD_DEALING_DURATION;
				
				if(!cards.pCards[i].Equals("YC"))
				{
					this.objPlayerCardList[slot].GetComponent<TweenPosition>().delay = delayIndex * CARD_DEALING_DELAY_GAP;
					delayIndex++;
				}
				else
				{
					// A "YC" entry takes two steps: objYellowCard plays first, then the slot's own
					// card follows one gap later.
					objYellowCard.GetComponent<TweenPosition>().delay = delayIndex * CARD_DEALING_DELAY_GAP;
					delayIndex++;

					this.objPlayerCardList[slot].GetComponent<TweenPosition>().delay = delayIndex * CARD_DEALING_DELAY_GAP;
					delayIndex++;

					DealingYellowCard ();
				}
				this.objPlayerCardList[slot].GetComponent<PrefabTableCardScript>().DealingCard();
			}

			if(i < cards.bCards.Length){
				this.objBankerCardList[slot].GetComponent<TweenPosition>().duration = CARD_DEALING_DURATION;
				
				if(!cards.bCards[i].Equals("YC"))
				{
					this.objBankerCardList[slot].GetComponent<TweenPosition>().delay = delayIndex * CARD_DEALING_DELAY_GAP;
					delayIndex++;
				}
				else
				{
					objYellowCard.GetComponent<TweenPosition>().delay = delayIndex * CARD_DEALING_DELAY_GAP;
					delayIndex++;

					this.objBankerCardList[slot].GetComponent<TweenPosition>().delay = delayIndex * CARD_DEALING_DELAY_GAP;
					delayIndex++;

					DealingYellowCard ();
				}
				this.objBankerCardList[slot].GetComponent<PrefabTableCardScript>().DealingCard();
			}

			// slot is 0 for i=0 and 1 for every later i, so entries after the second also tween
			// slot 1.
			if(i < 1){
				slot++;
			}
		}

		// Clears the message set at the top 3 seconds later.
		Invoke ("InitMent", 3);
	}
	
	public void DealingThirdCards(ThirdCard cards){
		TableManager.SetBetMent (Localization.Get("Text_Ment_4"));
		
		SetThirdCards (cards);

		float delayIndex = 0f;

		for(int i = 0; i < cards.card.Length; i++)
		{
			objYellowCard.GetComponent<TweenPosition>().duration = CARD_DEALING_DURATION;

			switch(cards.where){
			case "P":
				this.objPlayerCardList[2].GetComponent<TweenPosition>().duration = CARD_DEALING_DURATION;
				
				// Unlike DealingCards, a "YC" entry here plays only objYellowCard, and slot 2 does
				// not deal for that entry.
				if(!cards.card[i].Equals("YC"))
				{
					this.objPlayerCardList[2].GetComponent<TweenPosition>().delay = delayIndex * CARD_DEALING_DELAY_GAP;
					delayIndex++;
					this.objPlayerCardList[2].GetComponent<PrefabTableCardScript>().DealingCard();
				}
				else
				{
					objYellowCard.GetComponent<TweenPosition>().delay = delayIndex * CARD_DEALING_DELAY_GAP;
					delayIndex++;

					DealingYellowCard ();
				}
				break;

			case "B":
				this.objBankerCardList[2].GetComponent<TweenPosition>().duration = CARD_DEALING_DURATION;
				
				if(!cards.card[i].Equals("YC"))
				{
					this.objBankerCardList[2].GetComponent<TweenPosition>().delay = delayIndex * CARD_DEALING_DELAY_GAP;
					delayIndex++;
					this.objBankerCardList[2].GetComponent<PrefabTableCardScript>().DealingCard();
				}
				else
				{
					objYellowCard.GetComponent<TweenPosition>().delay = delayIndex * CARD_DEALING_DELAY_GAP;
					delayIndex++;

					DealingYellowCard ();
				}
				break;
			}
		}

		Invoke ("InitMent", 3);
	}

	/// <summary>
	/// Each call schedules its own reverse after CARD_BURNING_DELAY, so several calls close
	/// together queue several reversals.
	/// </summary>
	public void DealingYellowCard(){
		objYellowCard.GetComponent<TweenPosition>().PlayForward();
		Invoke("CollectYellowCard", CARD_BURNING_DELAY);
	}

	public void CollectYellowCard(){
		objYellowCard.GetComponent<TweenPosition>().PlayReverse();
	}

	/// <summary>
	/// Forwards uncover progress to the card script of one slot, and "P" and "B" are not handled
	/// here.
	/// </summary>
	public void OnUncover(string where, float progress){
		switch(where){
		case "P1":
			this.objPlayerCardList[0].GetComponent<PrefabTableCardScript>().UncoverCard (progress);
			break;
		case "P2":
			this.objPlayerCardList[1].GetComponent<PrefabTableCardScript>().UncoverCard (progress);
			break;
		case "PT":
			this.objPlayerCardList[2].GetComponent<PrefabTableCardScript>().UncoverCard (progress);
			break;
		case "B1":
			this.objBankerCardList[0].GetComponent<PrefabTableCardScript>().UncoverCard (progress);
			break;
		case "B2":
			this.objBankerCardList[1].GetComponent<PrefabTableCardScript>().UncoverCard (progress);
			break;
		case "BT":
			this.objBankerCardList[2].GetComponent<PrefabTableCardScript>().UncoverCard (progress);
			break;
		}
	}
}

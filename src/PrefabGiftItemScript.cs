/*
 * Displays one gift in the gift shop and reports clicks to the shop popup, which receives this
 * item when it is selected; the highlight starts hidden and is turned off again through
 * DeSelectItem.
 */
using UnityEngine;
using SimpleJson;

public class PrefabGiftItemScript : MonoBehaviour {
	public PopupGiftShop PopupGiftShop;
	
	public UISprite spriteGiftImage;
	public UISprite spriteSelectedImage;
	public UILabel labelPrice;
	
	public string giftName = string.Empty;
	public int giftId = 0;
	public int price = 0;

	void Start() {
		spriteSelectedImage.gameObject.SetActive(false);
	}
	
	void Update() {
	}

	public void SetGiftItem(int id, string giftName, int price){
		this.giftId = id;
		this.giftName = giftName;
		this.price = price;

		// The gift name doubles as the sprite name, so each gift needs a sprite with exactly that
		// name.
		spriteGiftImage.spriteName = giftName;
		spriteGiftImage.MakePixelPerfect ();
		labelPrice.text = "$" + Utils.ConvertChipsStringToString(price.ToString(), 6);
	}

	public void OnClickItem(){
		spriteSelectedImage.gameObject.SetActive(true);
		PopupGiftShop.SelectItem(gameObject.GetComponent<PrefabGiftItemScript>());
	}

	public void DeSelectItem(){
		spriteSelectedImage.gameObject.SetActive(false);
	}

}

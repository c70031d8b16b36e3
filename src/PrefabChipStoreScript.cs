/*
 * Fills one chip-store product row from an IapInfo record and forwards its purchase click to the
 * owning PopupChipStore. SetChipStoreItem writes the reward, bonus rate, total, VIP points and
 * price labels. It picks one of six chip images by the row's position and sort direction, and
 * shows a corner banner for featured products. OnClickIAP passes this row's GameObject back to the
 * popup, which can read iapInfo from it.
 */
using UnityEngine;

public class PrefabChipStoreScript : MonoBehaviour {

    public UISprite spriteChipImg;
    public UILabel labelReward;
    public UILabel labelVipAdvantage;
    public UILabel labelTotalReward;
    public UILabel labelVipPoint;
    public UILabel labelPrice;

    public JsonClass.IapInfo iapInfo;

    public GameObject objEdge;
    public GameObject objEdgeLabel;

    /// <summary>
    /// Set in SetChipStoreItem; OnClickIAP needs it, so the item must be set up before it can be
    /// clicked.
    /// </summary>
    PopupChipStore parentPopup;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// idx is the row's position in the list. isAscending says whether the list runs from the
    /// smallest product to the largest, so the image grows in the same direction as the rewards.
    /// </summary>
    public void SetChipStoreItem(bool isAscending, int idx, JsonClass.IapInfo iapInfo_, PopupChipStore PopupChipStore)
    {
        parentPopup = PopupChipStore;

        iapInfo = iapInfo_;
        labelReward.text = Utils.ConvertChipsStringToString(iapInfo.reward, 4);

        labelVipAdvantage.text = "x " + iapInfo.bonusRate;
        labelTotalReward.text = Utils.ConvertChipsStringToString(iapInfo.totalReward, 4);
        labelVipPoint.text = iapInfo.vipPoint.ToString();
        labelPrice.text = "$ " + iapInfo.price;

        // Ascending rows map position 0 to image 01 up to position 5 to image 06.
        if (isAscending)
        {
            switch (idx)
            {
                case 0:
                    spriteChipImg.spriteName = "getchips_goldchip_01";
                    break;
                case 1:
                    spriteChipImg.spriteName = "getchips_goldchip_02";
                    break;
                case 2:
                    spriteChipImg.spriteName = "getchips_goldchip_03";
                    break;
                case 3:
                    spriteChipImg.spriteName = "getchips_goldchip_04";
                    break;
                case 4:
                    spriteChipImg.spriteName = "getchips_goldchip_05";
                    break;
                case 5:
                    spriteChipImg.spriteName = "getchips_goldchip_06";
                    break;
                // Positions past 5 keep the largest image.
                default:
                    spriteChipImg.spriteName = "getchips_goldchip_06";
                    break;

            }
        }
        else
        {
            // Descending rows reverse the mapping. Example: position 1 gets image 05, and position
            // 5 gets image 01.
            switch (idx)
            {
                case 0:
                    spriteChipImg.spriteName = "getchips_goldchip_06";
                    break;
                case 1:
                    spriteChipImg.spriteName = "getchips_goldchip_05";
                    break;
                case 2:
                    spriteChipImg.spriteName = "getchips_goldchip_04";
                    break;
                case 3:
                    spriteChipImg.spriteName = "getchips_goldchip_03";
                    break;
                case 4:
                    spriteChipImg.spriteName = "getchips_goldchip_02";
                    break;
                case 5:
                    spriteChipImg.spriteName = "getchips_goldchip_01";
                    break;
                // Positions past 5 keep the smallest image.
                default:
                    spriteChipImg.spriteName = "getchips_goldchip_01";
                    break;

            }
        }

        // "B" and "M" show the banner with a localized best-deal or most-popular caption. Any
        // other value, including null, hides the banner.
        switch (iapInfo_.feat)
        {
            case ("B"):
                objEdge.SetActive(true);
                objEdgeLabel.GetComponent<UILabel>().text = Localization.Get("Text_BestDeal");
                break;
            case ("M"):
                objEdge.SetActive(true);
                objEdgeLabel.GetComponent<UILabel>().text = Localization.Get("Text_MostPopular");
                break;
            default:
                objEdge.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The store handles the purchase itself; the row only identifies which product was clicked.
    /// </summary>
    public void OnClickIAP()
    {
        parentPopup.OnClickIAP(this.gameObject);
    }
}

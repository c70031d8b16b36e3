/*
 * Shows five card sprites from one comma-separated string of sprite names, trimming spaces around
 * each name. The string must contain at least five entries, or indexing into the split result
 * throws. Entries after the fifth are ignored.
 */
using UnityEngine;

public class PrefabCardLogScript : MonoBehaviour
{
    public UISprite spriteCard1;
    public UISprite spriteCard2;
    public UISprite spriteCard3;
    public UISprite spriteCard4;
    public UISprite spriteCard5;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetCardLog(string cardList)
    {
        string[] cards = cardList.Split(',');
        spriteCard1.spriteName = cards[0].Trim();
        spriteCard2.spriteName = cards[1].Trim();
        spriteCard3.spriteName = cards[2].Trim();
        spriteCard4.spriteName = cards[3].Trim();
        spriteCard5.spriteName = cards[4].Trim();
    }
}

/*
 * Sends an emoticon or a chat line to the table as a chat notify, then closes the emoticon panel
 * through PopupSidePopup.
 */
using SimpleJson;
using UnityEngine;

public class PopupEmoticon : MonoBehaviour
{
    public GameObject objGroupWordAndEmoticon;
    public PopupSidePopup PopupSidePopup;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClickEmoticon(GameObject obj)
    {
        JsonObject json = new JsonObject();
        json.Add("src", Config.USER.userId);
        json.Add("type", "E");
        // The emoticon id is the button name without "BtnEmoticon". Type "E" is sent here, and
        // type "C" with the label text from OnClickChat.
        json.Add("msg", obj.name.Replace("BtnEmoticon", string.Empty));

        // The send has no reply handler, so the panel is closed right after it.
        WbcManager.socket.Notify(Config.ROUTE_RCV_ONCHAT, json);

        PopupSidePopup.CloseEmoticon();
    }

    public void OnClickChat(UILabel labelChat)
    {
        JsonObject json = new JsonObject();
        json.Add("src", Config.USER.userId);
        json.Add("type", "C");
        json.Add("msg", labelChat.text);

        WbcManager.socket.Notify(Config.ROUTE_RCV_ONCHAT, json);

        PopupSidePopup.CloseEmoticon();
    }
}

/*
 * Turns raw keyboard input into a chat line. Each frame it reads the typed characters; while
 * isOpened is set it edits the label text, and Enter sends the label's first 30 characters as a
 * chat notification, then calls CloseKeyboardChat. OnClickEnter takes the same send path from a
 * button. While isOpened is not set, Enter only calls OpenKeyboardChat.
 */
using UnityEngine;
using SimpleJson;

public class PopupKeyboardInput : MonoBehaviour
{
  public WbcManager WbcManager;
  public UILabel labelText;

  public GameObject objGroupChat;

  private bool isOpened;

  // Use this for initialization
  void Start ()
  {

  }
	
  // Update is called once per frame
  void Update ()
  {
    char cc;
    string s = Input.inputString;
    for (int i = 0; i < s.Length; ++i) {
      cc = s [i];
      if (isOpened) {
        // Backspace drops one character; on an empty label it does nothing, which avoids calling
        // Substring with a negative length.
        if (cc == "\b" [0]) {
          if (labelText.text.Length != 0) {
            labelText.text = labelText.text.Substring (0, labelText.text.Length - 1);
          }
        } else if (cc == "\n" [0] || cc == "\r" [0]) {
          if (labelText.text != string.Empty) {
            string msg;
            // Caps the message at 30 characters: a 45-character label sends characters 0 to 29.
            if (labelText.text.Length >= 30) {
              msg = labelText.text.Substring (0, 30);
            } else {
              msg = labelText.text.Substring (0, labelText.text.Length);
            }
            JsonObject jobject = new JsonObject ();
            jobject.Add ("src", Config.USER.userId);
            jobject.Add ("type", "C");
            jobject.Add ("msg", msg);
            WbcManager.socket.Notify (Config.ROUTE_RCV_ONCHAT, jobject);
            CloseKeyboardChat ();
          }
        } else {
          labelText.text += cc;
        }
      } else {
        if (cc == "\n" [0] || cc == "\r" [0]) {
          OpenKeyboardChat ();

        }
      }
    }
  }

  public void OpenKeyboardChat ()
  {
  }

  public void CloseKeyboardChat ()
  {
  }

  public void OnClickEnter ()
  {
    if (labelText.text != string.Empty) {
      string msg;
      if (labelText.text.Length >= 30) {
        msg = labelText.text.Substring (0, 30);
      } else {
        msg = labelText.text.Substring (0, labelText.text.Length);
      }
      JsonObject jobject = new JsonObject ();
      jobject.Add ("src", Config.USER.userId);
      jobject.Add ("type", "C");
      jobject.Add ("msg", msg);
      WbcManager.socket.Notify (Config.ROUTE_RCV_ONCHAT, jobject);
    }
    // Runs even when nothing was sent, so an empty label still closes the chat.
    CloseKeyboardChat ();
  }
}

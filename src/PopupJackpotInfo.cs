/*
 * Opening hides the table camera when the active scene is Scene2_GameTable, titles the popup with
 * the city's underscores turned into spaces, and requests that city's jackpot. A loading indicator
 * covers the wait and closes when the reply arrives. The reply's point fills the label, and its
 * leaders list becomes one row per leader, each row handed PopupPlayerInfo.
 */
using EasyJSON;
using SimpleJson;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Jackpot of one city: its current point and the players who won it.
/// </summary>
public class PopupJackpotInfo : MonoBehaviour
{
	// CommonPopup
	private CommonPopupScript comm;

	public UILabel labelTitle;
	public UILabel labelPoint;

	public UIGrid gridLeaders;
	public PrefabJackpotLeaderboardScript prefabJackpotLeaderboardItem;

	public PopupPlayerInfo PopupPlayerInfo;

	void Start () {}
	void Update () {}

	// Open PopUp
	public void OpenPopup(string city)
	{
		comm = GetComponent<CommonPopupScript>();
		if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable")) {
			comm.WbcManager.GameManager.SetCameraVisibility(false);
		}
		comm.OpenPopup();

		// For example, a city given as "A_B" is titled "A B"; the raw city still goes to the
		// request.
		labelTitle.text = city.Replace("_", " ");
		GetJackpotInfo(city);
	}

	// Close PopUp
	public void ClosePopup()
	{
		comm = GetComponent<CommonPopupScript>();
		if (SceneManager.GetActiveScene().name.Equals("Scene2_GameTable")) {
			// Shown again on close, undoing the hide in OpenPopup.
			comm.WbcManager.GameManager.SetCameraVisibility(true);
		}
		comm.ClosePopup();
	}

	private void GetJackpotInfo(string city)
	{
		comm.WbcManager.OpenLoading();

		JsonObject json = new JsonObject();
		json.Add("city", city);
		WbcManager.socket.Request(Config.ROUTE_GET_JACKPOTINFO, json, (obj) => {
			comm.WbcManager.CloseLoading();
			Debug.Log("ROUTE_GET_JACKPOTINFO " + obj);

			JsonObject jo = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(obj);
			// The point is printed through the same chip formatter as other amounts, at width 12.
			labelPoint.text = "$" + Utils.ConvertChipsStringToString(jo["point"].ToString(), 12);

			// leaders is turned back into JSON text so that Serializer can map it to typed rows.
			JsonClass.LeadersList[] leaders = Serializer.Deserialize<JsonClass.LeadersList[]>(SimpleJson.SimpleJson.SerializeObject(jo["leaders"]));

			// The grid is cleared first, so each open replaces the earlier list.
			Utils.ClearGridList(gridLeaders.gameObject);
			for (int i = 0; i < leaders.Length; i++) {
				GameObject item = NGUITools.AddChild(gridLeaders.gameObject, prefabJackpotLeaderboardItem.gameObject);
				item.GetComponent<PrefabJackpotLeaderboardScript>().SetLeadersItem(PopupPlayerInfo, leaders[i].userId, leaders[i].fbId, leaders[i].level, leaders[i].grade, leaders[i].nickName, leaders[i].score);
			}
			gridLeaders.Reposition();
		});
	}
}

/*
 * Opening resets to page 0 and fetches the friends into Config.MY_FRIENDS_LIST; each reply
 * rebuilds the grid for the current page. LoadMore and LoadPrev only move the page and redraw from
 * that cache, with no new request. SuccessSendChip edits only the cache, so the change shows on
 * the next rebuild.
 */
using UnityEngine;
using EasyJSON;

/// <summary>
/// Friends list shown a page at a time; a leading "prev" row and a trailing "more" row turn the
/// pages.
/// </summary>
public class PopupFriends : MonoBehaviour {

	private const int PAGE_SIZE = 10;

	private CommonPopupScript comm;

	public UIGrid gridFriends;
	public PrefabFriendsScript prefabFriendsItem;

	private int page = 0;

	void Start() {
	}

	void Update() {
	}

	private void GetFriends() {
		WbcManager.socket.Request(Config.ROUTE_GET_FRIENDS, null, (obj) => {
			Debug.Log("ROUTE_GET_FRIENDS " + obj);
			Config.MY_FRIENDS_LIST = Serializer.Deserialize<JsonClass.FriendItem[]>(obj);
			SetFriends();
		});
	}

	private void SetFriends() {
		Utils.ClearGridList(gridFriends.gameObject);

		JsonClass.FriendItem[] friendList = Config.MY_FRIENDS_LIST;
		if (page > 0) {
			AddRow("prev", new JsonClass.FriendItem());
		}
		// Page 1 shows entries 10 to 19; the loop also stops at the list's end, so a short last
		// page just has fewer rows.
		for (int i = page * PAGE_SIZE; i < friendList.Length && i < (page + 1) * PAGE_SIZE; i++) {
			AddRow("friend", friendList[i]);
		}
		// The more row appears only when entries remain past this page; for example, 20 friends on
		// page 1 give none.
		if (friendList.Length > (page + 1) * PAGE_SIZE) {
			AddRow("more", new JsonClass.FriendItem());
		}
		gridFriends.Reposition();
	}

	private void AddRow(string separator, JsonClass.FriendItem friendItem) {
		GameObject item = NGUITools.AddChild(gridFriends.gameObject, prefabFriendsItem.gameObject);
		// comm is set in OpenPopup, so rows can be built only after the popup has been opened.
		item.GetComponent<PrefabFriendsScript>().SetFriendsItem(separator, comm.WbcManager, this, friendItem);
	}

	public void LoadMore() {
		page++;
		SetFriends();
	}

	public void LoadPrev() {
		page--;
		SetFriends();
	}

	/// <summary>
	/// Marks the cached friend, so Send stays off when the page is rebuilt.
	/// </summary>
	public void SuccessSendChip(string userId) {
		for (int i = 0; i < Config.MY_FRIENDS_LIST.Length; i++) {
			if (Config.MY_FRIENDS_LIST[i].userId.Equals(userId)) {
				Config.MY_FRIENDS_LIST[i].canSendChips = false;
			}
		}
	}

	public void OpenPopup() {
		comm = GetComponent<CommonPopupScript>();
		comm.OpenPopup();

		page = 0;
		GetFriends();
	}

	public void ClosePopup() {
		comm = GetComponent<CommonPopupScript>();
		comm.ClosePopup();
	}
}

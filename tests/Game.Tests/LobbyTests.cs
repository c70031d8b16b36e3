/*
 * Drives the lobby through GameFixture after a guest login. It checks that the table carousel
 * settles on the nearest tile after a drag, and that joining a table and leaving it brings the
 * lobby back without its start popups. It also checks that the friends popup pages ten friends at
 * a time and keeps a sent gift's button off when paging back. Each test owns its fixture, which is
 * disposed when its using block ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests {
	/// <summary>
	/// Reads the friend rows in the grid's child order, so element i is the i-th row shown,
	/// including rows whose userId is null.
	/// </summary>
	static PrefabFriendsScript[] Rows(PopupFriends popup)
	{
		Transform grid = popup.gridFriends.transform;
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<PrefabFriendsScript>()).ToArray();
	}

	[Fact]
	public void CarouselSpringsToTheNearestTable()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			LobbyTableManager carousel = GameFixture.Live<LobbyTableManager>();
			Assert.True(game.RunUntil(() => carousel.gridTable.transform.childCount > 2));
			Assert.Contains(game.Show("LobbyTableManager"), l => l.EndsWith("labelCity: MANILA"));

			// Dragged to just short of the third tile (cells are 200 wide).
			Transform panel = carousel.scrollViewTable.transform;
			// Moving -330 over 200-wide cells is 1.65 tiles, so the carousel rounds to tile 2 and
			// rests at -2 × 200 = -400.
			Assert.Empty(game.Run("drag PrefabLobbyTableScript -330 0"));
			// The index and position are read only after the SpringPanel is disabled, so they are
			// the settled values and not ones taken mid-spring.
			Assert.True(game.RunUntil(() => !panel.GetComponent<SpringPanel>().enabled));
			Assert.Equal(2, carousel.currentTableIdx);
			Assert.Equal(-400f, panel.localPosition.x);
		}
	}

	[Fact]
	public void JoiningATableRemembersItsGroupAndTheLobbyComesBackWithoutStartPopups()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			Assert.True(game.RunUntil(() => GameFixture.Shown<PopupNotice>() && GameFixture.Shown<PopupDailyBonus>()));
			Assert.True(game.RunUntil(() => GameFixture.Live<PrefabLobbyTableScript>(1) != null));

			Assert.Empty(game.Click("PrefabLobbyTableScript#1.OnClickPlay"));
			Assert.Empty(game.Click("PopupCityLanding.OnClickPlayNow"));
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene2_GameTable"));

			// Leave once the table has registered its events (that clears pending requests).
			game.Run("wait 1");
			// After joining the table at index 1 the remembered value is "0"; a plain login leaves
			// it at "-1".
			Assert.Equal("0", Config.PREV_PLAYING_TABLE);
			Assert.Empty(game.Click("GameManager.OnClickMenuLobby"));
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby" && GameFixture.Live<PrefabLobbyTableScript>(1) != null));
			// Runs frames for a full second with a condition that never holds, so any start popup
			// the lobby would show has time to appear.
			game.RunUntil(() => false, 1f);
			Assert.False(GameFixture.Shown<PopupNotice>());
			Assert.False(GameFixture.Shown<PopupDailyBonus>());
		}
	}

	[Fact]
	public void FriendsArePagedTenAtATimeAndSendStaysOffAfterAGift()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			Config.MY_FRIENDS_LIST = null;
			Assert.Empty(game.Click("PopupFriends.OpenPopup"));
			Assert.True(game.RunUntil(() => Config.MY_FRIENDS_LIST != null));

			// Twelve friends make one page of ten plus two, so after LoadMore the grid holds a
			// leading row with a null userId, then f10 and f11.
			Config.MY_FRIENDS_LIST = Enumerable.Range(0, 12).Select(i => new JsonClass.FriendItem {
				userId = "f" + i, nickName = "Friend" + i, level = 1, location = "", canSendChips = true
			}).ToArray();
			PopupFriends popup = GameFixture.Live<PopupFriends>();
			Assert.Empty(game.Click("PopupFriends.LoadMore"));
			PrefabFriendsScript[] rows = Rows(popup);
			Assert.Equal(new[] { null, "f10", "f11" }, rows.Select(r => r.userId));

			// Marks f3 as sent and then rebuilds the first page. Row 3's send collider must stay
			// off, row 4's must stay on, and row 10 is the load-more row.
			Assert.Empty(game.Click("PopupFriends.SuccessSendChip", "f3"));
			Assert.Empty(game.Click("PopupFriends.LoadPrev"));
			rows = Rows(popup);
			Assert.Equal(11, rows.Length);
			Assert.True(rows[10].groupLoadMore.activeSelf);
			Assert.False(rows[3].spriteSend.GetComponent<BoxCollider2D>().enabled);
			Assert.True(rows[4].spriteSend.GetComponent<BoxCollider2D>().enabled);
		}
	}
}

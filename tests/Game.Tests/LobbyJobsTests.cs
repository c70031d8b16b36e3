/*
 * Drives the game client end to end through a GameFixture that exposes both the running scenes and
 * a server, and checks what the lobby, its popups and the server records show after each action.
 * Each test builds its own fixture in a using block and seeds server state before LoginAsGuest, so
 * the first lobby load can already show it. Seeded state includes extra players, city scores, room
 * history and missions. It then calls handlers by name through Click and polls with RunUntil until
 * the UI settles. Assertions read label text, sprite names and active flags on the client. Server
 * records are checked as a second source under the Gate lock.
 */
using System;
using System.Linq;
using Server;
using SimpleJson;
using UnityEngine;
using Xunit;

public class LobbyJobsTests {
	/// <summary>
	/// Looks up the n-th live lobby tile through the fixture. Tests treat null as not yet built, so
	/// they poll with RunUntil before reading a tile.
	/// </summary>
	static PrefabLobbyTableScript Tile(int n) => GameFixture.Live<PrefabLobbyTableScript>(n);
	/// <summary>
	/// The property is evaluated on each access rather than cached, so every assertion sees
	/// whichever popup instance is live at that moment.
	/// </summary>
	static PopupPlayerInfo Profile => GameFixture.Live<PopupPlayerInfo>();

	/// <summary>Another player on a device of its own, seated at roomId when one is given; returns the server's account.</summary>
	static User Player(GameFixture game, string roomId = null, string deviceId = null)
	{
		// The TableBot exists only to register an account; its UserId maps back to the server's
		// User record, so tests can then change that record directly.
		return game.Account(new TableBot(roomId, deviceId).UserId);
	}

	/// <summary>
	/// Finds the server record through Config.USER.userId, which is only meaningful after
	/// LoginAsGuest has filled it.
	/// </summary>
	static User Me(GameFixture game)
	{
		return game.Account(Config.USER.userId);
	}

	/// <summary>A player at MANILA:1 before we sign in; we open their profile from their seat on the first tile.</summary>
	static User OpenSeatedPlayersProfile(GameFixture game)
	{
		User other = Player(game, "MANILA:1");
		game.LoginAsGuest();
		// Seat 0 of tile 0 must hold the bot, so the click below lands on that player rather than
		// on an empty seat.
		Assert.True(game.RunUntil(() => Tile(0) != null && Tile(0).lobbyUserList[0].userId == other.Id));
		// Every Click sits inside Assert.Empty, so the test fails whenever the fixture returns any
		// entry for the named handler.
		Assert.Empty(game.Click("PrefabLobbyUserScript.OnClickUserImage"));
		Assert.True(game.RunUntil(() => Profile.currentUser != null && Profile.currentUser.userId == other.Id));
		return other;
	}

	static void OpenMyProfile(GameFixture game)
	{
		game.LoginAsGuest();
		// Our own user id is passed as the handler argument, so the popup opens on the signed-in
		// account instead of on a seat.
		Assert.Empty(game.Click("PopupPlayerInfo.OpenPopup", Config.USER.userId));
		Assert.True(game.RunUntil(() => Profile.currentUser != null));
	}

	[Fact]
	public void TheCarouselShowsTheFirstGroupsTablesAndWhoSitsAtThem()
	{
		using (GameFixture game = new GameFixture()) {
			User other = Player(game, "MANILA:1");
			game.LoginAsGuest();
			// Waiting for tile 3 ensures at least four tiles are built before tile 0 and tile 3
			// are read.
			Assert.True(game.RunUntil(() => Tile(3) != null));

			PrefabLobbyTableScript first = Tile(0);
			Assert.Equal(new[] { "MANILA", "100", "SQUEEZE" }, new[] { first.labelCity.text, first.labelMinChips.text, first.labelSqueeze.text });
			Assert.Equal("lobby_table0", first.spriteTableL.spriteName);
			// Tile 3's squeeze label differs from tile 0's, so the carousel holds both table
			// kinds.
			Assert.Equal("AUTO", Tile(3).labelSqueeze.text);
			Assert.Equal(other.Id, first.lobbyUserList[0].userId);
			// Only the occupied first seat shows a picture; the empty second seat has its picture
			// hidden.
			Assert.True(first.lobbyUserList[0].textureUserImage.gameObject.activeSelf);
			Assert.False(first.lobbyUserList[1].textureUserImage.gameObject.activeSelf);
		}
	}

	[Fact]
	public void AStakeTabListsItsTablesAndPlayingFromTheListComesBackToThatGroup()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			PopupChooseTable chooser = GameFixture.Live<PopupChooseTable>();
			Assert.Empty(game.Click("PopupChooseTable.OpenPopup"));
			// The group grid fills after the popup opens, so the test polls for the four rows it
			// expects before reading the group label.
			Assert.True(game.RunUntil(() => chooser.gridTable100.transform.childCount == 4));
			Assert.Equal("100", chooser.labelGroupList[0].text);

			// Tab1 switches to the 1K group: its grid fills, the 100 panel goes inactive and the
			// 1K tab takes the tab_n sprite.
			Assert.Empty(game.Click("PopupChooseTable.OnClickTab", "Tab1"));
			Assert.True(game.RunUntil(() => chooser.gridTable1K.transform.childCount == 4));
			Assert.False(chooser.tab100.panelChild.activeSelf);
			Assert.Equal("tab_n", chooser.tab1K.spriteTabImg.spriteName);
			PrefabLobbyTableListScript row = chooser.gridTable1K.transform.GetChild(0).GetComponent<PrefabLobbyTableListScript>();
			// The user count reads seated over seven, the same seven seats the full-table tests
			// fill with bots.
			Assert.Equal(new[] { "SEOUL", "1K", "0/7" }, new[] { row.labelCity.text, row.labelMinChips.text, row.labelUserCnt.text });

			row.OnClickPlay();
			// Play Now is clicked only after the landing is shown and the loading overlay has
			// closed.
			Assert.True(game.RunUntil(() => GameFixture.Shown<PopupCityLanding>() && !GameFixture.Live<WbcManager>().objLoading.activeSelf));
			Assert.Empty(game.Click("PopupCityLanding.OnClickPlayNow"));
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene2_GameTable"));

			// The scripted wait lets the table scene run before PREV_PLAYING_TABLE is read.
			game.Run("wait 1");
			Assert.Equal("1", Config.PREV_PLAYING_TABLE);
			Assert.Empty(game.Click("GameManager.OnClickMenuLobby"));
			// Waiting for roomId as well as the tile avoids reading a tile that exists but has not
			// been filled yet.
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby" && Tile(0) != null && Tile(0).roomId != null));
			// SEOUL on the first tile shows the lobby reopened on the 1K group just played, not on
			// the MANILA group it showed at sign-in.
			Assert.Equal("SEOUL", Tile(0).labelCity.text);
		}
	}

	[Fact]
	public void TheCityLandingShowsTheCitysLeaders()
	{
		using (GameFixture game = new GameFixture()) {
			User other = Player(game);
			// Server records are changed under game.Server.Gate, the same lock the tests take
			// whenever they touch server state while the client runs.
			lock (game.Server.Gate) {
				other.CityScore["MANILA"] = 25000;
			}
			game.LoginAsGuest();
			Assert.True(game.RunUntil(() => Tile(0) != null));
			// Play on a lobby tile opens the city landing for that tile's city.
			Assert.Empty(game.Click("PrefabLobbyTableScript.OnClickPlay"));
			PopupCityLanding landing = GameFixture.Live<PopupCityLanding>();
			Assert.True(game.RunUntil(() => landing.leaderboardInfo != null));

			Assert.Equal("MANILA", landing.labelTitle.text);
			Assert.Equal("ring_manila_big", landing.spriteRing.spriteName);
			// my own row first (no rank yet), then the ranked ones
			Assert.Equal("-", landing.labelNonRankerGrade.text);
			PrefabMiniLeaderboardScript top = landing.gridMiniLeaders.transform.GetChild(0).GetComponent<PrefabMiniLeaderboardScript>();
			// A score of 25000 is shown as +25,000, and the first-ranked row takes icon_medal_01.
			Assert.Equal(new[] { other.Nick, "+25,000", "icon_medal_01" }, new[] { top.labelUserName.text, top.labelScore.text, top.spriteRankerGrade.spriteName });
			Assert.Equal("The top 5 players win the city ring", landing.labelSubTitle.text);

			// then Las Vegas, where nobody has won yet: its name spaced, nothing left of Manila
			PopupChooseTable chooser = GameFixture.Live<PopupChooseTable>();
			Assert.Empty(game.Click("PopupChooseTable.OpenPopup"));
			Assert.Empty(game.Click("PopupChooseTable.OnClickTab", "Tab4"));
			Assert.True(game.RunUntil(() => chooser.gridTable1M.transform.childCount == 4));
			chooser.gridTable1M.transform.GetChild(0).GetComponent<PrefabLobbyTableListScript>().OnClickPlay();
			// leaderboardInfo returning to null shows the landing was refilled for the new city,
			// with no Manila data left.
			Assert.True(game.RunUntil(() => landing.leaderboardInfo == null && !GameFixture.Live<WbcManager>().objLoading.activeSelf));
			Assert.Equal("LAS VEGAS", landing.labelTitle.text);
			// With nobody ranked, the subtitle count reads 0 where Manila's read 5.
			Assert.Equal("The top 0 players win the city ring", landing.labelSubTitle.text);
			Assert.Equal("", landing.labelUserName.text);
			Assert.False(landing.objNonRanker.activeSelf);
		}
	}

	[Fact]
	public void PlayNowAtAFullTableShowsTheMessageAndReloadsTheTables()
	{
		using (GameFixture game = new GameFixture()) {
			// Seven bots fill MANILA:1; seat index 6 being set confirms the tile shows all seven.
			for (int i = 0; i < 7; i++) {
				Player(game, "MANILA:1");
			}
			game.LoginAsGuest();
			Assert.True(game.RunUntil(() => Tile(0) != null && Tile(0).lobbyUserList[6].userId != null));
			PrefabLobbyTableScript full = Tile(0);

			Assert.Empty(game.Click("PrefabLobbyTableScript.OnClickPlay"));
			Assert.True(game.RunUntil(() => !GameFixture.Live<WbcManager>().objLoading.activeSelf));
			Assert.Empty(game.Click("PopupCityLanding.OnClickPlayNow"));
			PopupInfo info = GameFixture.Live<PopupInfo>();
			// The full-table message appears while the client stays in the lobby, with the loading
			// overlay already closed.
			Assert.True(game.RunUntil(GameFixture.Shown<PopupInfo>));
			Assert.Equal(Localization.Get("Translation_4"), info.labelMsg.text);
			Assert.False(GameFixture.Live<WbcManager>().objLoading.activeSelf);
			Assert.Equal("Scene1_Lobby", GameFixture.Scene);

			Assert.Empty(game.Click("PopupInfo.OnClickOk"));
			// full == null relies on Unity's overloaded equality, under which a destroyed object
			// compares equal to null, so this proves the old tile was replaced by a new one.
			Assert.True(game.RunUntil(() => full == null && Tile(0) != null), "the tables are not reloaded");
		}
	}

	[Fact]
	public void TheCityLeaderboardOpensFromALandingReachedByAListRow()
	{
		using (GameFixture game = new GameFixture()) {
			User other = Player(game);
			lock (game.Server.Gate) {
				other.CityScore["SEOUL"] = 25000;
			}
			game.LoginAsGuest();
			PopupChooseTable chooser = GameFixture.Live<PopupChooseTable>();
			Assert.Empty(game.Click("PopupChooseTable.OpenPopup"));
			Assert.Empty(game.Click("PopupChooseTable.OnClickTab", "Tab1"));
			Assert.True(game.RunUntil(() => chooser.gridTable1K.transform.childCount == 4));
			chooser.gridTable1K.transform.GetChild(0).GetComponent<PrefabLobbyTableListScript>().OnClickPlay();
			Assert.True(game.RunUntil(() => !GameFixture.Live<WbcManager>().objLoading.activeSelf));

			Assert.Empty(game.Click("PopupCityLanding.OnClickLeaderboard"));
			PopupCityLeaderboard board = GameFixture.Live<PopupCityLeaderboard>();
			// Two rows are expected, although only one player was given a SEOUL score.
			Assert.True(game.RunUntil(() => board.gridLeaders.transform.childCount == 2));
			Assert.Equal("SEOUL LEADERBOARD", board.labelTitle.text);
			// game.Show returns the popup's labels as "path: text" lines, so the bot's nick is
			// matched at the end of any line.
			Assert.Contains(game.Show("PopupCityLeaderboard"), l => l.EndsWith(": " + other.Nick));
		}
	}

	[Fact]
	public void TheScoreboardFromTheLobbyCountsTheTablesHands()
	{
		using (GameFixture game = new GameFixture()) {
			lock (game.Server.Gate) {
				Room room = game.Server.World.FindRoom("MANILA:1");
				// Each entry holds a winner letter, the two pair flags and both hand sums; the
				// three entries give one each of P, B and T.
				room.History.Add(new { winner = "P", pp = true, bp = false, winnerSum = 8, loserSum = 3 });
				room.History.Add(new { winner = "B", pp = false, bp = false, winnerSum = 7, loserSum = 2 });
				room.History.Add(new { winner = "T", pp = false, bp = true, winnerSum = 6, loserSum = 6 });
			}
			game.LoginAsGuest();
			Assert.True(game.RunUntil(() => Tile(0) != null));
			Assert.Empty(game.Click("PrefabLobbyTableScript.OnClickScoreboard"));
			PopupScoreboard board = GameFixture.Live<PopupScoreboard>();
			Assert.True(game.RunUntil(GameFixture.Shown<PopupScoreboard>));

			// From the three entries: 3 hands, one win each for player, banker and tie, and one
			// natural (the 8, a natural in baccarat's 8-or-9 rule). There is also one player pair
			// and one banker pair, and the bead plate gets one cell per hand.
			Assert.Equal(new[] { "3", "1", "1", "1", "1", "1", "1" }, new[] { board.labelTotalHands, board.labelTotalPlayer, board.labelTotalBanker, board.labelTotalTie, board.labelTotalNatural, board.labelTotalPP, board.labelTotalBP }.Select(l => l.text));
			Assert.Equal(3, board.gridBeadPlate.transform.childCount);
		}
	}

	[Fact]
	public void AnotherPlayersProfileShowsTheirTableAndNoEditing()
	{
		using (GameFixture game = new GameFixture()) {
			User other = OpenSeatedPlayersProfile(game);
			// The bot's fresh account gives level 1 and no likes; labelJoinStatus names the city
			// of their table.
			Assert.Equal(new[] { other.Nick, "LEVEL : 1", "LIKES : 0", "MANILA" }, new[] { Profile.labelUserName, Profile.labelUserLevel, Profile.labelUserLikes, Profile.labelJoinStatus }.Select(l => l.text));
			// Viewing someone else shows the other-player group with Join and hides our own
			// editing group.
			Assert.True(Profile.objGroupOther.activeSelf && Profile.objBtnJoin.activeSelf);
			Assert.False(Profile.objGroupMe.activeSelf);
		}
	}

	[Fact]
	public void MyProfileShowsMyChipsAndRecordWithEditing()
	{
		using (GameFixture game = new GameFixture()) {
			OpenMyProfile(game);
			Assert.Equal(Config.USER.nickName, Profile.labelUserName.text);
			// The purchase tests below start from the same 1,010,000 balance.
			Assert.Equal("1,010,000", Profile.labelUserChips.text);
			Assert.Equal("0% / 0 hands", Profile.labelRecord2.text);
			Assert.True(Profile.objGroupMe.activeSelf && Profile.objBtnEditNickName.activeSelf && Profile.objBtnGetChips.activeSelf);
			Assert.False(Profile.objGroupOther.activeSelf);
			Assert.Empty(game.Click("PopupPlayerInfo.OnClickLevelSystem"));
			Assert.True(GameFixture.Shown<PopupLevelSystem>());
		}
	}

	[Fact]
	public void ANewNicknameIsCutToTwentyLettersAndShown()
	{
		using (GameFixture game = new GameFixture()) {
			OpenMyProfile(game);
			Assert.Empty(game.Click("PopupPlayerInfo.OnClickEditName"));
			// A name made only of spaces is submitted first; after a short run the keyboard object
			// still exists and no rename is checked.
			Assert.Empty(game.Run("keyboard    "));
			game.RunUntil(() => false, 0.2f);
			Assert.NotNull(Profile.keyboard);

			Assert.Empty(game.Click("PopupPlayerInfo.OnClickEditName"));
			Assert.Empty(game.Run("keyboard Baccarat Lover Number One"));
			// "Baccarat Lover Number One" keeps its first twenty characters, "Baccarat Lover
			// Numbe", both on the label and on the server account.
			Assert.True(game.RunUntil(() => Profile.labelUserName.text == "Baccarat Lover Numbe"));
			Assert.Equal("Baccarat Lover Numbe", Me(game).Nick);
		}
	}

	[Fact]
	public void ALikeCountsOnceAndStaysLit()
	{
		using (GameFixture game = new GameFixture()) {
			User other = OpenSeatedPlayersProfile(game);
			Assert.Empty(game.Click("PopupPlayerInfo.OnClickLike"));
			// The like button's collider is disabled right after the click, before the count is
			// seen to change, so it stops taking taps.
			Assert.False(Profile.objBtnLike.GetComponent<BoxCollider2D>().enabled);
			Assert.True(game.RunUntil(() => Profile.labelUserLikes.text == "LIKES : 1"));
			// spriteLikeBtn takes this colour once the like is counted; the friend test checks the
			// friend button for the same colour.
			Assert.Equal(new Color(0f, 253f / 255f, 254f / 255f, 1), Profile.spriteLikeBtn.color);

			// opened again, the like is remembered and the button stays off
			Assert.Empty(game.Click("PopupPlayerInfo.OpenPopup", other.Id));
			Assert.True(game.RunUntil(() => Profile.labelUserLikes.text == "LIKES : 1"));
			Assert.False(Profile.objBtnLike.GetComponent<BoxCollider2D>().enabled);
		}
	}

	[Fact]
	public void AFriendRequestReachesTheOtherPlayer()
	{
		using (GameFixture game = new GameFixture()) {
			User other = OpenSeatedPlayersProfile(game);
			Assert.Empty(game.Click("PopupPlayerInfo.OnClickRequestFriend"));
			// The request is confirmed on the server by a Category 0 mail from our id in the other
			// player's box, read under the lock.
			Assert.True(game.RunUntil(() => Profile.spriteFriendBtn.color.Equals(new Color(0f, 253f / 255f, 254f / 255f, 1))));
			Assert.False(Profile.objBtnFriend.GetComponent<BoxCollider2D>().enabled);
			lock (game.Server.Gate) {
				Assert.Contains(other.Mails, m => m.Category == 0 && m.From.Id == Config.USER.userId);
			}
		}
	}

	[Fact]
	public void JoinOnAProfileSeatsMeAtThatPlayersTableAndTheLobbyComesBackOnItsGroup()
	{
		using (GameFixture game = new GameFixture()) {
			// The bot sits at SEOUL:1, so joining them leads away from the MANILA group the lobby
			// starts on.
			User other = Player(game, "SEOUL:1");
			game.LoginAsGuest();
			Assert.Empty(game.Click("PopupPlayerInfo.OpenPopup", other.Id));
			Assert.True(game.RunUntil(() => Profile.currentUser != null && Profile.currentUser.userId == other.Id));
			Assert.Empty(game.Click("PopupPlayerInfo.OnClickJoin"));
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene2_GameTable" && GameFixture.Live<TableManager>() != null));
			Assert.True(game.RunUntil(() => GameFixture.Live<TableManager>().labelCity.text == "SEOUL"));
			lock (game.Server.Gate) {
				// Assert.Same demands the very same Room object on the server, not just a room in
				// the same city.
				Assert.Same(other.Room, Me(game).Room);
			}

			Assert.Empty(game.Click("GameManager.OnClickMenuLobby"));
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby" && Tile(0) != null), "no lobby tables");
			Assert.Equal("SEOUL", Tile(0).city);
			// A full one-second run with a never-true condition checks that no notice or daily
			// bonus popup reappears on this return to the lobby.
			game.RunUntil(() => false, 1f);
			Assert.False(GameFixture.Shown<PopupNotice>());
			Assert.False(GameFixture.Shown<PopupDailyBonus>());
		}
	}

	[Fact]
	public void JoiningAPlayersFullTableFromTheProfileShowsTheMessageAndReloadsTheLobby()
	{
		using (GameFixture game = new GameFixture()) {
			User other = OpenSeatedPlayersProfile(game);
			// Six more bots join after the profile is open, bringing MANILA:1 to seven, so Join
			// meets a full table.
			for (int i = 1; i < 7; i++) {
				Player(game, "MANILA:1");
			}
			LobbyManager lobby = GameFixture.Live<LobbyManager>();
			Assert.Empty(game.Click("PopupPlayerInfo.OnClickJoin"));
			Assert.True(game.RunUntil(GameFixture.Shown<PopupInfo>));
			Assert.Equal(Localization.Get("Translation_4"), GameFixture.Live<PopupInfo>().labelMsg.text);

			Assert.Empty(game.Click("PopupInfo.OnClickOk"));
			// Destroyed-object equality again: the old LobbyManager reads as null once a new one
			// is live, proving the lobby was rebuilt.
			Assert.True(game.RunUntil(() => lobby == null && GameFixture.Live<LobbyManager>() != null));
			Assert.Equal("Scene1_Lobby", GameFixture.Scene);
		}
	}

	[Fact]
	public void VipStatusShowsMyTierProgressAndTheBenefitChart()
	{
		using (GameFixture game = new GameFixture()) {
			OpenMyProfile(game);
			Assert.Empty(game.Click("PopupPlayerInfo.OnClickVipStatus"));
			PopupVipRewards vip = GameFixture.Live<PopupVipRewards>();
			Assert.True(game.RunUntil(() => vip.currentInfo != null));

			// The balance label shows the chips with a dollar sign and separators; the next tier
			// sprite is vip_silver.
			Assert.Equal(new[] { "BRONZE", "99", "$1,010,000" }, new[] { vip.labelVipLevel.text, vip.labelVipPointsToReach.text, vip.labelVipBalance.text });
			Assert.Equal("vip_silver", vip.spriteNextLv.spriteName);
			Assert.Empty(game.Click("PopupVipRewards.OnClickTabBenefits"));
			string[] shown = game.Show("PopupVipRewards").ToArray();
			Assert.Contains(shown, l => l.EndsWith("panelBenefits/labelChartTitanium1: x 3"));
			// labelVipLevel is absent from the dump taken after the tab switch.
			Assert.DoesNotContain(shown, l => l.Contains("labelVipLevel"));
		}
	}

	/// <summary>
	/// Opens the chip store from our profile and returns the first of the six items the grid must
	/// hold; no wait is needed before reading it.
	/// </summary>
	static PrefabChipStoreScript OpenChipStore(GameFixture game)
	{
		OpenMyProfile(game);
		Assert.Empty(game.Click("PopupPlayerInfo.OnClickGetChips"));
		Assert.True(GameFixture.Shown<PopupChipStore>());
		Transform grid = GameFixture.Live<PopupChipStore>().gridChipStore.transform;
		Assert.Equal(6, grid.childCount);
		return grid.GetChild(0).GetComponent<PrefabChipStoreScript>();
	}

	[Fact]
	public void AnUnpaidPurchaseClosesTheLoadingAndGivesNoChips()
	{
		using (GameFixture game = new GameFixture()) {
			PrefabChipStoreScript item = OpenChipStore(game);
			Assert.Equal(new[] { "100K", "$ 0.99" }, new[] { item.labelReward.text, item.labelPrice.text });
			GameObject loading = GameFixture.Live<WbcManager>().objLoading;
			item.OnClickIAP();
			Assert.True(loading.activeSelf);
			// Without approval, the loading overlay closes by itself. No success popup comes
			// within a further 0.3 run, and the server balance stays at 1,010,000.
			Assert.True(game.RunUntil(() => !loading.activeSelf));
			game.RunUntil(() => false, 0.3f);
			Assert.False(GameFixture.Shown<PopupSuccess>());
			Assert.Equal(1010000, Me(game).Chips);
		}
	}

	[Fact]
	public void AnApprovedPurchaseIsCheckedWithTheServerAndAddsTheChips()
	{
		using (GameFixture game = new GameFixture()) {
			PrefabChipStoreScript item = OpenChipStore(game);
			// TestApprovePurchases is a static switch, so finally resets it even when an assertion
			// fails, keeping approval out of later tests.
			Prime31.GoogleIAB.TestApprovePurchases = true;
			try {
				item.OnClickIAP();
				PopupSuccess success = GameFixture.Live<PopupSuccess>();
				Assert.True(game.RunUntil(GameFixture.Shown<PopupSuccess>));
				// One 100K item gives 1,010,000 + 100,000 = 1,110,000, held as the string
				// "1110000" in Config.USER and as a number on the server.
				Assert.Equal(new[] { "PURCHASE SUCCESSFUL", "$100K x1 = $100K", "+1 VIP POINT" }, new[] { success.labelTitle.text, success.labelChips.text, success.labelMsg.text });
				Assert.Equal("1110000", Config.USER.chips);
				Assert.Equal(1110000, Me(game).Chips);
				Assert.False(GameFixture.Live<WbcManager>().objLoading.activeSelf);

				Assert.Empty(game.Click("PopupSuccess.OnClickAny"));
				// After the popup is dismissed, the lobby chip label shows the new total as
				// $1,110,000.
				Assert.True(game.RunUntil(() => GameFixture.Live<LobbyManager>().labelChips.text == "$1,110,000"));
			} finally {
				Prime31.GoogleIAB.TestApprovePurchases = false;
			}
		}
	}

	[Fact]
	public void TheEventOfferCanBeHiddenForToday()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			Assert.True(game.RunUntil(GameFixture.Shown<PopupEvent>));
			Assert.Empty(game.Click("PopupEvent.OnClickDoNotShow"));
			// EVENT1_TIME holds today's local date as year/month/day without zero padding.
			Assert.Equal(DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day, Config.SETTING.EVENT1_TIME);
		}
	}

	[Fact]
	public void TheDailyBonusShowsTheWeekAndTodaysReward()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			PopupDailyBonus bonus = GameFixture.Live<PopupDailyBonus>();
			Assert.True(game.RunUntil(GameFixture.Shown<PopupDailyBonus>));
			// Day one shows 10K and day seven 100K; day one's sprite animation is running.
			Assert.Equal(new[] { "10K", "100K" }, new[] { bonus.labelDailyBonusList[0].text, bonus.labelDailyBonusList[6].text });
			Assert.True(bonus.spriteDailyBonusList[0].GetComponent<UISpriteAnimation>().enabled);

			// Closing the bonus popup brings up the success popup at once, paying day one's
			// 10,000.
			Assert.Empty(game.Click("PopupDailyBonus.ClosePopup"));
			PopupSuccess success = GameFixture.Live<PopupSuccess>();
			Assert.True(GameFixture.Shown<PopupSuccess>());
			Assert.Equal(new[] { "DAILY BONUS $10,000", "+$10,000 CHIPS!" }, new[] { success.labelTitle.text, success.labelChips.text });
		}
	}

	[Fact]
	public void ADoneMissionIsCollectedOnceAndPays()
	{
		using (GameFixture game = new GameFixture()) {
			// five hands played at Manila, on this device's account
			User me = Player(game, null, Environment.GetEnvironmentVariable("GAME_DEVICE_ID"));
			lock (game.Server.Gate) {
				// Mission 0's progress is set to World.MissionHands, which the row shows as 5/5
				// with its collect mark on.
				me.Missions[0] = World.MissionHands;
			}
			game.LoginAsGuest();
			Assert.Empty(game.Click("PopupDailyMission.OpenPopup"));
			PopupDailyMission missions = GameFixture.Live<PopupDailyMission>();
			PrefabDailyMissionScript row = missions.prefabDailyMissionList[0];
			Assert.Equal(new[] { "Play 5 hands in Manila", "5/5" }, new[] { row.labelMission.text, row.labelProgress.text });
			Assert.True(row.objCollect.activeSelf);
			// The second mission is not done, so its collect button's collider is off.
			Assert.False(missions.prefabDailyMissionList[1].objBtnCollect.GetComponent<BoxCollider2D>().enabled);
			long chips = me.Chips;

			// BtnCollect0 selects the first row. After collecting, its button is disabled and the
			// server balance grows by exactly 10,000.
			Assert.Empty(game.Click("PopupDailyMission.OnClickCollect", "BtnCollect0"));
			Assert.True(game.RunUntil(() => row.objCollected.activeSelf));
			Assert.False(row.objBtnCollect.GetComponent<BoxCollider2D>().enabled);
			Assert.True(GameFixture.Shown<PopupSuccess>());
			Assert.Equal("+$10,000 CHIPS!", GameFixture.Live<PopupSuccess>().labelChips.text);
			Assert.Equal(chips + 10000, me.Chips);
		}
	}
}

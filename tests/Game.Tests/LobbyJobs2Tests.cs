/*
 * End-to-end tests of the lobby's popups. Each test starts a fresh GameFixture game as a guest,
 * drives it with clicks and commands, and then checks live UI components: their labels, sprite
 * names, highlight flags and active flags. The helpers each reach one starting state: a lobby that
 * has finished loading, the links a set of clicks opens, bot accounts made friends, a ring count
 * chosen in a tournament popup, or a Facebook login joined to the account. TableBot accounts act
 * as other players by sending requests straight to server routes. Some tests restart the app on
 * the same device to check what the saved prefs carry over. Every click result is asserted empty,
 * so any line a command reports fails the test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AvoEx;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LobbyJobs2Tests {
	/// <summary>
	/// The balance label reads empty until the lobby has loaded the player. Callers wait for a
	/// non-empty value before comparing amounts.
	/// </summary>
	static string Chips() => GameFixture.Live<LobbyManager>().labelChips.text;
	/// <summary>
	/// Both getters look the popup up again on every use. Live also returns hidden components, so
	/// they work before the popup is opened.
	/// </summary>
	static PopupSettings Settings => GameFixture.Live<PopupSettings>();
	static PopupTournaments Tournaments => GameFixture.Live<PopupTournaments>();

	/// <summary>A guest in the lobby once the lobby has read the player, the tournaments and the notices.</summary>
	static void EnterLobby(GameFixture game)
	{
		game.LoginAsGuest();
		// Waiting only for the login is not enough: the chips label and the notice popup show that
		// the lobby's later reads have also arrived. Tests that compare chips or the notice depend
		// on that.
		Assert.True(game.RunUntil(() => Chips() != "" && GameFixture.Shown<PopupNotice>()));
	}

	/// <summary>The lines Application.OpenURL prints while the clicks run.</summary>
	static List<string> OpenedUrls(GameFixture game, params string[] clicks)
	{
		// The original writer is kept so it can be put back afterwards.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		// The output is captured while the clicks run, because this helper finds the opened links
		// in the printed "OpenURL " lines.
		Console.SetOut(printed);
		try {
			foreach (string click in clicks) Assert.Empty(game.Run("click " + click));
		} finally {
			// Restoring in finally means a failing click does not leave the console captured for
			// later tests.
			Console.SetOut(console);
		}
		// Splitting on '\n' and trimming removes any '\r' a Windows line ending leaves. Lines
		// without the prefix are dropped, so a click that opens nothing adds no entry.
		return printed.ToString().Split('\n').Where(l => l.StartsWith("OpenURL ")).Select(l => l.Trim()).ToList();
	}

	/// <summary>The bots ask the player for friendship and the player accepts them all in the inbox.</summary>
	static void Befriend(GameFixture game, params TableBot[] bots)
	{
		// Each bot sends the request on its own connection, addressed to the player's user id, so
		// the requests exist on the server before the inbox is opened.
		foreach (TableBot bot in bots) bot.Request(Config.ROUTE_RCV_REQFRIEND, "friendId", Config.USER.userId);
		PopupMessages inbox = GameFixture.Live<PopupMessages>();
		Assert.Empty(game.Click("PopupMessages.OpenPopup"));
		Assert.Empty(game.Click("PopupMessages.OnClickTabFriendReq"));
		// The wait ends only when every bot's request has a row, so accept-all covers all of them.
		Assert.True(game.RunUntil(() => inbox.gridFriendReq.transform.childCount == bots.Length));
		Assert.Empty(game.Click("PopupMessages.OnClickAcceptAll"));
		// Accept-all is complete only when both the rows are gone and the empty-list marker is
		// shown again.
		Assert.True(game.RunUntil(() => inbox.gridFriendReq.transform.childCount == 0 && inbox.objNoFriendReq.activeSelf));
	}

	/// <summary>HIGH ROLLER's popup, with three rings chosen: a step up, the slider dragged to its end, two steps down.</summary>
	static void ChooseThreeRings(GameFixture game)
	{
		// The "1" picks HIGH ROLLER, as the titles asserted in the tests show. The next line waits
		// for the loading overlay so the popup's fields are filled before any slider click.
		Assert.Empty(game.Click("PopupTournaments.OpenPopup", "1"));
		Assert.True(game.RunUntil(() => !GameFixture.Live<WbcManager>().objLoading.activeSelf));
		Assert.Empty(game.Click("PopupTournaments.OnClickSliderPlus"));
		// The slider is set directly rather than by a command, which moves it to its end as a drag
		// would.
		Tournaments.sliderBuyIn.value = 1f;
		Assert.Equal("YOU'LL GET 7 RING(S)", Tournaments.labelSliderChangeMent.text);
		// A ring counts as lit when its green channel is full. Checking this alongside the label
		// makes sure the sprites follow the slider and not only the text.
		Assert.Equal(7, Tournaments.spriteRingList.Count(r => r.color.g == 1f));
		Assert.Empty(game.Click("PopupTournaments.OnClickSliderMinus"));
		Assert.Empty(game.Click("PopupTournaments.OnClickSliderMinus"));
		Assert.Equal("YOU'LL GET 3 RING(S)", Tournaments.labelSliderChangeMent.text);
	}

	/// <summary>The guest's account joined to the Facebook stand-in's; the loading scene logs it in again.</summary>
	static void ConnectFacebook(GameFixture game)
	{
		// The connect button must be on offer, which holds only for a guest that has not been
		// joined yet.
		Assert.Empty(game.Click("PopupSettings.OpenPopup"));
		Assert.True(Settings.objFbConnect.activeSelf);
		Assert.Empty(game.Click("PopupSettings.OnClickFbConnect"));
		// Connecting goes back through the loading scene. The second wait makes sure the lobby
		// that follows has loaded the player again.
		Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene0_Loading"));
		Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby" && Chips() != ""));
	}

	[Fact]
	public void FreeSpinPaysAWheelSlotAndStartsTheHourCountdown()
	{
		using (GameFixture game = new GameFixture()) {
			EnterLobby(game);
			PopupSpin spin = GameFixture.Live<PopupSpin>();
			// A new guest starts with a free spin on offer.
			Assert.True(spin.labelFreeSpin.gameObject.activeSelf);
			// The balance is noted before the spin, because the prize is only shown as changed
			// after the success popup is dismissed.
			string chips = Chips();

			Assert.Empty(game.Click("PopupSpin.OpenPopup"));
			Assert.Empty(game.Click("PopupSpin.OnClickSpin"));
			Assert.True(game.RunUntil(GameFixture.Shown<PopupSuccess>));
			Assert.StartsWith("YOU WON $", GameFixture.Live<PopupSuccess>().labelTitle.text);

			Assert.Empty(game.Click("PopupSuccess.OnClickAny"));
			Assert.True(game.RunUntil(() => Chips() != chips));
			Assert.True(spin.labelSpinTimer.gameObject.activeSelf);
			// A countdown starting at 00:59 means an hour-long wait began at the spin.
			Assert.StartsWith("00:59:", spin.labelSpinTimer.text);
			// The spin button's collider is off while the countdown runs, so it cannot be pressed
			// again.
			Assert.False(spin.objOpenSpinBtn.GetComponent<BoxCollider2D>().enabled);
		}
	}

	[Fact]
	public void LeaderboardsRankChipsAndLikes()
	{
		using (GameFixture game = new GameFixture())
		using (TableBot fan = new TableBot(null)) {
			EnterLobby(game);
			// One like from another account, so the popularity board has a score to rank.
			fan.Request(Config.ROUTE_RCV_SETLIKE, "friendId", Config.USER.userId);
			PopupLeaderboard board = GameFixture.Live<PopupLeaderboard>();
			Assert.Empty(game.Click("PopupLeaderboard.OpenPopup"));
			Assert.True(game.RunUntil(() => board.labelDailyTime.text.Contains(" : ")));
			Assert.Equal("WBC LEADERBOARD", board.labelTitle.text);
			// No games have been played yet, so the daily board stays empty.
			Assert.Equal(0, board.gridDaily.transform.childCount);

			Assert.Empty(game.Click("PopupLeaderboard.OnClickTabAllTime"));
			// The all-time board has a row for the player among its two rows.
			Assert.Equal(2, board.gridWorldLeaders.transform.childCount);
			// Show lists each element's path with its label text, so a path under gridWorldLeaders
			// ending in the nickname is the player's row.
			Assert.Contains(game.Show("PopupLeaderboard"), l => l.Contains("/gridWorldLeaders/") && l.EndsWith(": " + Config.USER.nickName));
			Assert.Empty(game.Click("PopupLeaderboard.OnClickTabPopularity"));
			// one board a tab
			List<string> shown = game.Show("PopupLeaderboard");
			Assert.Contains(shown, l => l.Contains("/gridPopularity/") && l.EndsWith(": " + Config.USER.nickName));
			// Switching tabs must hide the previous board. Otherwise its rows would still appear
			// in Show's output.
			Assert.DoesNotContain(shown, l => l.Contains("/gridWorldLeaders/"));
			PrefabLeaderboardScript row = board.gridPopularity.transform.GetChild(0).GetComponent<PrefabLeaderboardScript>();
			Assert.Equal(Config.USER.nickName, row.labelUserName.text);
			// The single like gives a score of "1", and the first row gets the first medal sprite.
			Assert.Equal("1", row.labelScore.text);
			Assert.Equal("icon_medal_01", row.spriteRankerGrade.spriteName);
		}
	}

	[Fact]
	public void InboxCollectsAFriendsChipsThenAllTheRest()
	{
		using (GameFixture game = new GameFixture())
		using (TableBot a = new TableBot(null))
		using (TableBot b = new TableBot(null)) {
			EnterLobby(game);
			Befriend(game, a, b);
			// The gifts are sent after friendship because the inbox's collect tab is expected to
			// list them from friends.
			a.Request(Config.ROUTE_RCV_CHIPS, "friendId", Config.USER.userId);
			b.Request(Config.ROUTE_RCV_CHIPS, "friendId", Config.USER.userId);
			PopupMessages inbox = GameFixture.Live<PopupMessages>();

			Assert.Empty(game.Click("PopupMessages.OnClickTabCollect"));
			Assert.True(game.RunUntil(() => inbox.gridCollect.transform.childCount == 2));
			PrefabGiftScript gift = inbox.gridCollect.transform.GetChild(0).GetComponent<PrefabGiftScript>();
			Assert.Equal(a.Nick, gift.labelUserName.text);
			// Each gift is 10K. Collecting the first raises the balance to $1,020,000, and
			// collect-all adds the second for $1,030,000.
			Assert.Equal("10K", gift.labelChipResult.text);
			// With no index the click hits the first gift row, which the asserts above show is bot
			// a's.
			Assert.Empty(game.Click("PrefabGiftScript.OnClickCollect"));
			Assert.True(game.RunUntil(() => gift.objBtnCollected.activeSelf && Chips() == "$1,020,000"));

			Assert.Empty(game.Click("PopupMessages.OnClickCollectAll"));
			Assert.True(game.RunUntil(() => Chips() == "$1,030,000" && inbox.gridCollect.transform.childCount == 0));
			Assert.True(inbox.objNoMessage.activeSelf);
			// Once nothing is left, the collect-all button is hidden and the no-message marker is
			// shown.
			Assert.False(inbox.objCollectAllBtn.activeSelf);
		}
	}

	[Fact]
	public void FriendRequestsAreAcceptedOrIgnoredOneByOne()
	{
		using (GameFixture game = new GameFixture())
		using (TableBot a = new TableBot(null))
		using (TableBot b = new TableBot(null)) {
			EnterLobby(game);
			a.Request(Config.ROUTE_RCV_REQFRIEND, "friendId", Config.USER.userId);
			b.Request(Config.ROUTE_RCV_REQFRIEND, "friendId", Config.USER.userId);
			PopupMessages inbox = GameFixture.Live<PopupMessages>();
			Assert.Empty(game.Click("PopupMessages.OpenPopup"));
			Assert.Empty(game.Click("PopupMessages.OnClickTabFriendReq"));
			Assert.True(game.RunUntil(() => inbox.gridFriendReq.transform.childCount == 2));
			// The second row belongs to b, so the "#1" click below ignores b's request and leaves
			// a's.
			Assert.Equal(b.Nick, GameFixture.Live<PrefabFriendReqScript>(1).labelUserName.text);

			// "#1" in the target picks the second live row, the same index as Live<T>(1).
			Assert.Empty(game.Click("PrefabFriendReqScript#1.OnClickIgnore"));
			Assert.True(game.RunUntil(() => inbox.gridFriendReq.transform.childCount == 1));
			Assert.Empty(game.Click("PrefabFriendReqScript.OnClickAccept"));
			Assert.True(game.RunUntil(() => inbox.gridFriendReq.transform.childCount == 0));
			Assert.Contains(Config.USER.userId, a.Request(Config.ROUTE_GET_FRIENDS));
			// The server side is checked through each bot: a lists the player as a friend, while
			// b's friend list is an empty JSON array.
			Assert.Equal("[]", b.Request(Config.ROUTE_GET_FRIENDS));
		}
	}

	[Fact]
	public void AFriendRowSendsChipsOnceAndJoinsTheFriendsTable()
	{
		using (GameFixture game = new GameFixture())
		using (TableBot friend = new TableBot(null)) {
			EnterLobby(game);
			Befriend(game, friend);
			// The friend joins the room first, so the friends row has a location to show and a
			// table to join.
			friend.Request(Config.ROUTE_RCV_JOINROOM, "roomId", "SEOUL:2");
			PopupFriends popup = GameFixture.Live<PopupFriends>();
			Assert.Empty(game.Click("PopupFriends.OpenPopup"));
			Assert.True(game.RunUntil(() => popup.gridFriends.transform.childCount == 1));
			PrefabFriendsScript row = GameFixture.Live<PrefabFriendsScript>();
			Assert.Equal("SEOUL", row.labelUserLocation.text);

			Assert.Empty(game.Click("PrefabFriendsScript.OnClickSend"));
			// After one send the send sprite's collider is off, so chips go to this friend only
			// once.
			Assert.True(game.RunUntil(() => !row.spriteSend.GetComponent<BoxCollider2D>().enabled));
			// The friend's messages are read back from the server to confirm the send reached it.
			Assert.Contains("\"category\":1", friend.Request(Config.ROUTE_GET_MESSAGE));

			// the row opens the friend's profile
			Assert.Empty(game.Click("PrefabFriendsScript.OnClickLeaderboardItem"));
			Assert.True(game.RunUntil(() => GameFixture.Shown<PopupPlayerInfo>() && game.Show("PopupPlayerInfo").Any(l => l.EndsWith("labelUserName: " + friend.Nick))), "no profile");

			Assert.Empty(game.Click("PrefabFriendsScript.OnClickJoin"));
			// Joining the friend must open the same table. Its city label matches the location
			// shown in the row.
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene2_GameTable" && GameFixture.Live<TableManager>() != null));
			Assert.True(game.RunUntil(() => GameFixture.Live<TableManager>().labelCity.text == "SEOUL"));
		}
	}

	[Fact]
	public void TournamentBuyInForThreeRingsGoesToTheWaitingRoom()
	{
		using (GameFixture game = new GameFixture()) {
			EnterLobby(game);
			ChooseThreeRings(game);
			Assert.Equal("HIGH ROLLER", Tournaments.labelTitle.text);
			// For three rings the popup shows the buy-in and the two rounds' first prizes as
			// asserted. Round 1's buy-in button is on offer.
			Assert.Equal("$300K", Tournaments.labelBuyIn.text);
			Assert.Equal("$900K", Tournaments.labelRound1Prize1.text);
			Assert.Equal("$3M", Tournaments.labelRound2Prize1.text);
			Assert.True(Tournaments.objRound1Btn.activeSelf);

			Assert.Empty(game.Click("PopupTournaments.OnClickRound1BuyIn"));
			Assert.True(game.RunUntil(GameFixture.Shown<PopupTournamentWaiting>));
			PopupTournamentWaiting waiting = GameFixture.Live<PopupTournamentWaiting>();
			Assert.Equal("HIGH ROLLER", waiting.labelTitle.text);
			// The waiting popup carries the same tournament title, and its medal sprite is
			// asserted as medal_2 for HIGH ROLLER.
			Assert.Equal("medal_2", waiting.spriteMedal.spriteName);
		}
	}

	[Fact]
	public void TheWaitingRoomCountsDownToTheResultAndTheLeaderboardShowsTheWinnings()
	{
		using (GameFixture game = new GameFixture()) {
			EnterLobby(game);
			ChooseThreeRings(game);
			Assert.Empty(game.Click("PopupTournaments.OnClickRound1BuyIn"));
			PopupTournamentWaiting waiting = GameFixture.Live<PopupTournamentWaiting>();
			// The waiting text counts down the players still needed before the round can be
			// played.
			Assert.True(game.RunUntil(() => waiting.labelMent.text == "Waiting for 1 more players"));
			// The result popup must replace the waiting popup, not open on top of it.
			Assert.True(game.RunUntil(() => GameFixture.Shown<PopupTournamentResult>() && !GameFixture.Shown<PopupTournamentWaiting>()));

			PopupTournamentResult result = GameFixture.Live<PopupTournamentResult>();
			// Whether the player won is read from the result itself, because the round's outcome
			// is not fixed. The later checks branch on it.
			bool won = result.objGroupWinRound1.activeSelf;
			Assert.StartsWith("laurel_", result.spriteGrade.spriteName);
			// A loss shows the tournament's title on the lose panel.
			Assert.True(won || result.labelTitleLose.text == "HIGH ROLLER");

			Assert.Empty(game.Click("PopupTournaments.OpenPopup", "1"));
			Assert.True(game.RunUntil(() => !GameFixture.Live<WbcManager>().objLoading.activeSelf));
			Assert.Empty(game.Click("PopupTournaments.OnClickTournamentLeaderboard"));
			PopupTournamentLeaderboard board = GameFixture.Live<PopupTournamentLeaderboard>();
			Assert.True(GameFixture.Shown<PopupTournamentLeaderboard>());
			Assert.Equal("HIGH ROLLER", board.labelCityName.text);
			// Only a win puts a row on the tournament leaderboard.
			Assert.Equal(won ? 1 : 0, board.gridTournamentLeaderboard.transform.childCount);
		}
	}

	[Fact]
	public void ARound1TopThreeOffersRound2AndItsBuyIn()
	{
		using (GameFixture game = new GameFixture()) {
			EnterLobby(game);
			// A shorter step makes the up to 40 rounds below fast. The next fixture's constructor
			// sets the value back.
			Server.GameServer.TournamentStepSeconds = 0.05;
			// The result popup is looked up before it is ever shown. Live returns hidden
			// components, and the same instance is reused for every result, so the loop condition
			// can read it.
			PopupTournamentResult result = GameFixture.Live<PopupTournamentResult>();
			// one ring of the first tournament's round 1, until a top 3
			for (int i = 0; i < 40 && !result.objGroupWinRound1.activeSelf; i++) {
				Assert.Empty(game.Click("PopupTournaments.OpenPopup", "0"));
				Assert.True(game.RunUntil(() => !GameFixture.Live<WbcManager>().objLoading.activeSelf));
				// Before any top-three finish, only round 1 is offered.
				Assert.True(Tournaments.objGroupRound1.activeSelf);
				Assert.False(Tournaments.objRound2Btn.activeSelf);
				Assert.Empty(game.Click("PopupTournaments.OnClickRound1BuyIn"));
				Assert.True(game.RunUntil(GameFixture.Shown<PopupTournamentResult>), "no result");
				Assert.Empty(game.Click("PopupTournamentResult.ClosePopup"));
				Assert.True(game.RunUntil(() => !GameFixture.Shown<PopupTournamentResult>()));
			}
			// Forty tries must produce a top-three finish, or the test fails here rather than in
			// the round-2 asserts.
			Assert.True(result.objGroupWinRound1.activeSelf, "never placed");
			// the lobby reads the tournaments again after a result
			game.Run("wait 0.5");

			Assert.Empty(game.Click("PopupTournaments.OpenPopup", "0"));
			// After a top-three finish, round 2's group, box and buy-in button all show. The next
			// line checks its buy-in label.
			Assert.True(Tournaments.objGroupRound2.activeSelf && Tournaments.objRound2Box.activeSelf && Tournaments.objRound2Btn.activeSelf);
			Assert.Equal("$10K", Tournaments.labelRound2Btn.text);
			Assert.Empty(game.Click("PopupTournaments.OnClickRound2BuyIn"));
			Assert.True(game.RunUntil(GameFixture.Shown<PopupTournamentWaiting>), "no round 2");
			Assert.True(game.RunUntil(GameFixture.Shown<PopupTournamentResult>), "no round-2 result");
			// the reused result popup drops round 1's panel
			Assert.False(result.objGroupWinRound1.activeSelf);
			// Round 2 ends either in the win panel or in the lose panel, never both and never
			// neither.
			Assert.True(result.objGroupWinRound2.activeSelf != result.objGroupLose.activeSelf);
			// round 2 is played once
			Assert.Empty(game.Click("PopupTournamentResult.ClosePopup"));
			Assert.True(game.RunUntil(() => !GameFixture.Shown<PopupTournamentResult>()));
			game.Run("wait 0.5");
			Assert.Empty(game.Click("PopupTournaments.OpenPopup", "0"));
			// After round 2 has been played, its buy-in button is no longer offered.
			Assert.False(Tournaments.objRound2Btn.activeSelf);
		}
	}

	[Fact]
	public void ATournamentBeyondTheChipsOffersTheStoreInstead()
	{
		using (GameFixture game = new GameFixture()) {
			EnterLobby(game);
			// Tournament "5" is PUMPJACK PRO. With the guest's chips it offers the store button in
			// place of round 1's buy-in.
			Assert.Empty(game.Click("PopupTournaments.OpenPopup", "5"));
			Assert.Equal("PUMPJACK PRO", Tournaments.labelTitle.text);
			Assert.True(Tournaments.objLackChipsBtn.activeSelf);
			Assert.False(Tournaments.objRound1Btn.activeSelf);
		}
	}

	[Fact]
	public void NoticeLinksOpenAndHiddenForTodayTheNoticeStaysClosedAfterARestart()
	{
		using (GameFixture game = new GameFixture()) {
			EnterLobby(game);
			PopupNotice notice = GameFixture.Live<PopupNotice>();
			// Three notice images are clicked, but only two links are expected. The third image
			// opens nothing.
			Assert.Equal(new[] { "OpenURL https://example.com/event", "OpenURL https://example.com/update" },
				OpenedUrls(game, "PopupNotice.OnClickNotice TextureNotice1", "PopupNotice.OnClickNotice TextureNotice2", "PopupNotice.OnClickNotice TextureNotice3"));
			// The do-not-show choice is checked through the check mark before the popup is closed,
			// so the restart tests a choice that was really made.
			Assert.Empty(game.Click("PopupNotice.OnClickDoNotShow"));
			Assert.True(notice.objCheckBtn.activeSelf);
			Assert.Empty(game.Click("PopupNotice.ClosePopup"));

			// Restart reads the prefs back from a copy of their file, so only what was saved to
			// disk carries over.
			game.Restart();
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby" && Chips() != ""));
			// The event popup is waited for first, so the notice's absence is checked after the
			// lobby's popups have had their turn.
			Assert.True(game.RunUntil(GameFixture.Shown<PopupEvent>));
			Assert.False(GameFixture.Shown<PopupNotice>());
		}
	}

	[Fact]
	public void SettingsAndTheLanguageSurviveARestartAndTheLinksOpen()
	{
		using (GameFixture game = new GameFixture()) {
			EnterLobby(game);
			Assert.Empty(game.Click("PopupSettings.OpenPopup"));
			Assert.Equal(Config.USER.userCode, Settings.labelUserId.text);
			// Without promo codes on the server, the promo button is hidden. The promo test below
			// shows it when codes exist.
			Assert.False(Settings.objBtnPromoCode.activeSelf);
			// All four settings are turned off, so after the restart each off sprite should be
			// highlighted.
			foreach (string off in new[] { "Sound", "Vibrate", "Chat", "Noti" }) Assert.Empty(game.Click("PopupSettings.OnClick" + off + "Off"));
			Assert.Empty(game.Click("PopupSettings.OnClickLanguage"));
			Assert.Empty(game.Click("PopupLanguages.OnClickLanguage", "BtnJapanese"));
			Assert.Equal(new[] {
				"OpenURL http://game.example/tutorial#Baccarat", "OpenURL http://game.example/index.php",
				"OpenURL https://www.facebook.com/examplegame", "OpenURL http://www.game.example/service"
			}, OpenedUrls(game, "PopupSettings.OnClickTutorial", "PopupSettings.OnClickContact", "PopupSettings.OnClickCommunity", "PopupSettings.OnClickTermsAndPrivacy"));

			game.Restart();
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby" && Chips() != ""));
			// the tables' labels come in the chosen language
			Assert.True(game.RunUntil(() => GameFixture.Live<PrefabLobbyTableScript>() != null && GameFixture.Live<PrefabLobbyTableScript>().labelSqueeze.text == "スクイーズ"));
			Assert.Empty(game.Click("PopupSettings.OpenPopup"));
			// A highlighted off sprite marks the saved setting. The on sprite for sound must not
			// also be highlighted.
			Assert.True(Settings.spriteSoundsOff.applyGradient && Settings.spriteVibrateOff.applyGradient && Settings.spriteChatOff.applyGradient && Settings.spriteNotiOff.applyGradient);
			Assert.False(Settings.spriteSoundsOn.applyGradient);
			Assert.Empty(game.Click("PopupSettings.OnClickLanguage"));
			PopupLanguages languages = GameFixture.Live<PopupLanguages>();
			// Choosing BtnJapanese leaves entry 3 of the language list highlighted and entry 0
			// not.
			Assert.True(languages.spriteLanguageList[3].applyGradient);
			Assert.False(languages.spriteLanguageList[0].applyGradient);
		}
	}

	[Fact]
	public void APromoCodeTypedInAddsItsChips()
	{
		// The code is given to the server together with an amount, and the success popup shows the
		// same +$50,000.
		using (GameFixture game = new GameFixture("WELCOME=50000")) {
			EnterLobby(game);
			Assert.Empty(game.Click("PopupSettings.OpenPopup"));
			Assert.True(Settings.objBtnPromoCode.activeSelf);
			Assert.Empty(game.Click("PopupSettings.OnClickPromoCode"));
			PopupPromoCode promo = GameFixture.Live<PopupPromoCode>();
			Assert.Equal("Enter your promo code", promo.labelCode.text);
			Assert.Empty(game.Click("PopupPromoCode.OnClickEnterCode"));
			// "keyboard" types the text into the input opened by the click before it.
			Assert.Empty(game.Run("keyboard WELCOME"));
			Assert.True(game.RunUntil(() => promo.labelCode.text == "WELCOME"));

			Assert.Empty(game.Click("PopupPromoCode.OnClickPromoConfirm"));
			Assert.True(game.RunUntil(() => promo.objGroupOutput.activeSelf && GameFixture.Shown<PopupSuccess>()));
			Assert.Equal("Your chips have been added to your balance.", promo.labelOutput.text);
			Assert.Equal("+$50,000 CHIPS!", GameFixture.Live<PopupSuccess>().labelChips.text);
			// $1,060,000 is the $1,010,000 the inbox test's gift amounts imply for a new guest,
			// plus 50,000.
			Assert.True(game.RunUntil(() => Chips() == "$1,060,000"));
		}
	}

	[Fact]
	public void APromoCodeCountsOnceAndTheUntouchedPlaceholderIsNoCode()
	{
		using (GameFixture game = new GameFixture("WELCOME")) {
			EnterLobby(game);
			PopupPromoCode promo = GameFixture.Live<PopupPromoCode>();
			Assert.Empty(game.Click("PopupSettings.OpenPopup"));
			Assert.Empty(game.Click("PopupSettings.OnClickPromoCode"));
			Assert.Empty(game.Click("PopupPromoCode.OnClickPromoConfirm"));
			// The RunUntil is expected to fail: confirming while the field still shows its
			// placeholder sends nothing, so no output appears within one second.
			Assert.False(game.RunUntil(() => promo.objGroupOutput.activeSelf, 1f), "the placeholder was sent");

			// Typed in twice: the second time in other letters.
			foreach (string code in new[] { "WELCOME", "welcome" }) {
				Assert.Empty(game.Click("PopupPromoCode.OpenPopup"));
				Assert.Empty(game.Click("PopupPromoCode.OnClickEnterCode"));
				Assert.Empty(game.Run("keyboard " + code));
				Assert.True(game.RunUntil(() => promo.labelCode.text == code));
				Assert.Empty(game.Click("PopupPromoCode.OnClickPromoConfirm"));
				Assert.True(game.RunUntil(() => promo.objGroupOutput.activeSelf));
			}
			// The lower-case repeat counts as the same code, so the server refuses it.
			Assert.Equal("You have already used this promo code.", promo.labelOutput.text);
		}
	}

	[Fact]
	public void FacebookConnectKeepsTheGuestsAccountAndOffersLogout()
	{
		using (GameFixture game = new GameFixture()) {
			try {
				EnterLobby(game);
				string userId = Config.USER.userId;
				ConnectFacebook(game);
				// The same user id shows the guest's account was kept, not replaced. The fbId
				// shows it is now joined.
				Assert.Equal(userId, Config.USER.userId);
				Assert.NotNull(Config.USER.fbId);
				Assert.Empty(game.Click("PopupSettings.OpenPopup"));
				Assert.True(Settings.objFbLogout.activeSelf);
				Assert.False(Settings.objFbConnect.activeSelf);
			} finally {
				// FB.LogOut runs even when an assert fails, so a later test does not start logged
				// in.
				FB.LogOut();
			}
		}
	}

	[Fact]
	public void LogoutForgetsTheSessionAndShowsTheLogin()
	{
		using (GameFixture game = new GameFixture()) {
			try {
				EnterLobby(game);
				ConnectFacebook(game);
				Assert.Empty(game.Click("PopupSettings.OpenPopup"));
				Assert.Empty(game.Click("PopupSettings.OnClickFbLogout"));
				Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene0_Loading" && GameFixture.Shown<PopupLogin>()));
				Assert.False(FB.IsLoggedIn);
				// The stored user id is cleared, so the next start asks for a login again.
				Assert.Equal("", EncryptPrefs.GetString("UserId"));
			} finally {
				FB.LogOut();
			}
		}
	}

	[Fact]
	public void TheBackKeyLeavesTheTableAndThenQuitsTheApp()
	{
		using (GameFixture game = new GameFixture()) {
			game.SitAtTable();
			// "back" sends the back key. At a table it offers to leave, shown by the leave label
			// and not the exit label.
			Assert.Empty(game.Run("back"));
			Assert.True(game.RunUntil(GameFixture.Shown<PopupExit>), "no leave popup");
			Assert.True(GameFixture.Live<PopupExit>().objLeaveLabel.activeSelf);
			Assert.False(GameFixture.Live<PopupExit>().objExitLabel.activeSelf);
			Assert.Empty(game.Click("PopupExit.OnClickYes"));
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby" && GameFixture.Live<LobbyManager>() != null), "still at the table");

			// Back in the lobby, the same key offers to quit the app instead.
			Assert.Empty(game.Run("back"));
			Assert.True(game.RunUntil(GameFixture.Shown<PopupExit>), "no exit popup");
			PopupExit exit = GameFixture.Live<PopupExit>();
			Assert.True(exit.objExitLabel.activeSelf);
			Assert.False(exit.objLeaveLabel.activeSelf);

			Assert.Empty(game.Click("PopupExit.OnClickYes"));
			Stopwatch clock = Stopwatch.StartNew();
			// The predicate never holds, so RunUntil would wait the full five seconds unless
			// quitting ends the engine's loop.
			game.RunUntil(() => false, 5f);
			// Returning in under a second proves that "yes" on the exit popup stopped the loop.
			Assert.True(clock.Elapsed.TotalSeconds < 1, "the loop did not end");
		}
	}
}

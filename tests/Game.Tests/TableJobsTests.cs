/*
 * Plays table rounds against the fixture's GameServer, often with a TableBot as a second player
 * whose stored pushes show what other players hear. The static properties look up live objects on
 * each read, so they follow scene changes, and Seat(0) holds my player. Helpers bet and deal, map
 * slot names to cards, list dealt cards and wait for bot pushes. Several tests shorten
 * GameServer's static timings before the rounds they need.
 */
using System.Linq;
using Server;
using SimpleJson;
using UnityEngine;
using Xunit;

public class TableJobsTests {
	static TableManager Table => GameFixture.Live<TableManager>();
	static CardManager Cards => GameFixture.Live<CardManager>();
	static PopupSidePopup Side => GameFixture.Live<PopupSidePopup>();
	static GameManager Game => GameFixture.Live<GameManager>();
	static PrefabUserScript Seat(int i) => Game.UserObjList[i];

	static TableBot BotJoins(GameFixture game, string roomId)
	{
		// The bot joins after me here and is expected in seat 1.
		TableBot bot = new TableBot(roomId);
		Assert.True(game.RunUntil(() => Seat(1).userId == bot.UserId), "no second player");
		return bot;
	}

	/// <summary>
	/// A button counts as enabled when its BoxCollider2D is on.
	/// </summary>
	static bool Enabled(GameObject button) => button.GetComponent<BoxCollider2D>().enabled;
	/// <summary>
	/// Log rows in grid child order, the first child at index 0.
	/// </summary>
	static PrefabLogScript[] LogRows() => Enumerable.Range(0, Side.gridLog.transform.childCount).Select(i => Side.gridLog.transform.GetChild(i).GetComponent<PrefabLogScript>()).ToArray();

	/// <summary>In the next betting time: one 1,000 chip on a spot, then Deal.</summary>
	static void BetAndDeal(GameFixture game, string bet)
	{
		// Waits up to 10 seconds for betting, taps chip objChipList1 and the given spot, and sends
		// Deal only once my seat reports a bet.
		Assert.True(game.RunUntil(() => GameManager.isBettingTime, 10f), "no betting time");
		Assert.Empty(game.Click("TableManager.OnClickChip", "objChipList1"));
		Assert.Empty(game.Click(bet));
		Assert.True(game.RunUntil(() => Seat(0).isBetting));
		Assert.Empty(game.Click("GameManager.OnClickDeal"));
	}

	static PrefabTableCardScript Card(string where)
	{
		// A first letter P picks the player's cards and any other letter the banker's. A second
		// letter T picks slot 2, and a digit d picks slot d − 1, so "P1" is slot 0, "B2" slot 1
		// and "PT" slot 2.
		GameObject[] side = where[0] == 'P' ? Cards.objPlayerCardList : Cards.objBankerCardList;
		return side[where[1] == 'T' ? 2 : where[1] - '1'].GetComponent<PrefabTableCardScript>();
	}

	static string[] Dealt(GameObject[] side)
	{
		// Only cards flagged isDealing count, so the length is the number of cards dealt on that
		// side and the names are their sprites.
		return side.Select(c => c.GetComponent<PrefabTableCardScript>()).Where(c => c.isDealing).Select(c => c.spriteCard.spriteName).ToArray();
	}

	/// <summary>Waits until the other player has the push whose key holds the value; returns it.</summary>
	static JsonObject Heard(GameFixture game, TableBot bot, string evt, string key, string value)
	{
		// Waits for the push, then reads it again to return the last one that matches.
		Assert.True(game.RunUntil(() => bot.Pushed(evt, key, value) != null), "the other player got no " + evt);
		return bot.Pushed(evt, key, value);
	}

	static bool Has(TableBot bot, string evt, string where, string key = null, string value = null)
	{
		// Takes the last push of evt whose where matches, then compares key by ToString, so a
		// boolean true must be given as "True".
		JsonObject o = bot.Pushed(evt, "where", where);
		return o != null && (key == null || o[key].ToString() == value);
	}

	[Fact]
	public void TwoPlayersSqueezeTheirSideAndTheResultPaysBothAndFillsTheRoads()
	{
		using (GameFixture game = new GameFixture()) {
			string roomId = game.SitAtTable();
			using (TableBot bot = BotJoins(game, roomId)) {
				// Gives the first two cards a long squeeze time for the drags below, while third
				// cards pass after 0.3 seconds.
				GameServer.SqueezeSeconds = 10;
				GameServer.ThirdCardSqueezeSeconds = 0.3;
				Assert.True(game.RunUntil(() => GameManager.isBettingTime, 10f), "no betting time");
				long mine = long.Parse(Seat(0).userBalance), its = long.Parse(Seat(1).userBalance);

				Assert.Empty(game.Click("TableManager.OnClickChip", "objChipList1"));
				Assert.Empty(game.Click("TableManager.OnClickBetP"));
				// Two taps with the 1,000 chip on P make my 2,000 on the player, against the bot's
				// 1,000 on the banker.
				Assert.Empty(game.Click("TableManager.OnClickBetP"));
				Assert.Contains("\"result\":true", bot.Bet("B", "1000"));
				Assert.True(game.RunUntil(() => Seat(0).bettedPlayerAmt == 2000 && Seat(1).bettedBankerAmt == 1000));
				Assert.True(Table.objMarkerP.activeSelf && Table.objMarkerB.activeSelf);
				Assert.Empty(game.Click("GameManager.OnClickDeal"));
				bot.Bet("EN", "0");

				// my turn on the Player cards: peel P1 up by dragging (the card's scroll panel follows half the finger),
				// tap P2 to turn it, then peel it sideways
				PrefabTableCardScript p1 = Card("P1"), p2 = Card("P2");
				// My squeeze starts when P1 is marked as mine and its SendUncover is pending by
				// Invoke.
				Assert.True(game.RunUntil(() => p1.isMeSqueeze && p1.IsInvoking("SendUncover"), 5f), "not my squeeze");
				// Each 120 drag moves the card 60, so the first drag relays progress 60 and the
				// second finishes P1.
				Assert.Empty(game.Run("drag PrefabTableCardScript#0 0 120"));
				Assert.True(game.RunUntil(() => Has(bot, Config.EVT_ON_UNCOVER, "P1", "progress", "60")), "no peel relayed");
				Assert.Empty(game.Run("drag PrefabTableCardScript#0 0 120"));
				Assert.True(game.RunUntil(() => Has(bot, Config.EVT_ON_UNCOVERFINISH, "P1")), "P1 not finished");
				// The expected score label is computed from the card now face up on P1.
				string score = "labelPlayerScore: " + Rules.HandValue(new[] { p1.spriteCard.spriteName });
				Assert.True(game.RunUntil(() => game.Show("TableManager").Any(l => l.EndsWith(score)), 2f), "P1 not open");
				// OnPress then OnClick form a tap on P2, which turns it and relays rotate true.
				p2.OnPress();
				p2.OnClick();
				Assert.True(game.RunUntil(() => Has(bot, Config.EVT_ON_ROTATE, "P2", "rotate", "True")), "no turn relayed");
				Assert.True(game.RunUntil(() => p2.IsInvoking("SendUncover")));
				// A sideways drag of 170 finishes P2; the finish relay with where "P" marks the
				// player side done.
				Assert.Empty(game.Run("drag PrefabTableCardScript#1 170 0"));
				Assert.True(game.RunUntil(() => Has(bot, Config.EVT_ON_UNCOVERFINISH, "P")), "Player side not finished");

				// the bot's turn on the Banker cards, seen as relays
				Assert.True(game.RunUntil(() => Has(bot, Config.EVT_ON_UNCOVERCARD, "B", "userId", bot.UserId)), "no banker turn");
				PrefabTableCardScript b1 = Card("B1"), b2 = Card("B2");
				bot.Notify(Config.ROUTE_RCV_ONUNCOVER, "where", "B1", "progress", 50);
				// The bot's progress 50 shows here as clipOffset.y −50, and B1's collider stays
				// off while the card is not mine.
				Assert.True(game.RunUntil(() => b1.panel2.clipOffset.y == -50f), "no peel seen");
				Assert.False(b1.objCard.GetComponent<BoxCollider2D>().enabled);
				bot.Notify(Config.ROUTE_RCV_ONROTATE, "where", "B2", "rotate", true);
				Assert.True(game.RunUntil(() => b2.isTurned), "no turn seen");
				bot.Notify(Config.ROUTE_RCV_ONUNCOVERFINISH, "where", "B1");
				bot.Notify(Config.ROUTE_RCV_ONUNCOVERFINISH, "where", "B2");

				// the result: third cards by the rule, scores, the winner blinks, both are paid
				Assert.True(game.RunUntil(() => Side.gridMyLog.transform.childCount == 1, 10f), "no result");
				// Rebuilds the expected hand from the dealt sprites. If either two-card total is 8
				// or more, neither side draws. Otherwise the player draws by PlayerDraws, and the
				// banker draws by BankerDraws given the player's third card value, or −1 if there
				// is none.
				string[] pc = Dealt(Cards.objPlayerCardList), bc = Dealt(Cards.objBankerCardList);
				int p = Rules.HandValue(pc.Take(2)), b = Rules.HandValue(bc.Take(2));
				bool natural = p >= 8 || b >= 8;
				Assert.Equal(!natural && Rules.PlayerDraws(p), pc.Length == 3);
				Assert.Equal(!natural && Rules.BankerDraws(b, pc.Length == 3 ? Rules.CardValue(pc[2]) : -1), bc.Length == 3);
				p = Rules.HandValue(pc);
				b = Rules.HandValue(bc);
				Assert.Equal(p.ToString(), Table.labelPlayerScore.text);
				Assert.Equal(b.ToString(), Table.labelBankerScore.text);
				string winner = Rules.Winner(p, b);
				// Spot indexes follow "PBT", so a banker win lights spot 1, and lit is read as a
				// green channel under 0.5.
				int spot = "PBT".IndexOf(winner);
				Assert.True(game.RunUntil(() => Table.spriteSpotList[spot].color.g < 0.5f), "winner not lit");

				PrefabMyLog row = Side.gridMyLog.transform.GetChild(0).GetComponent<PrefabMyLog>();
				Assert.Equal(Localization.Get(winner == "P" ? "Text_Win" : "Text_Lose"), row.labelResult.text);
				Assert.Equal("2,000", row.labelBetAmt.text);
				bool pp = Rules.IsPair(pc), bp = Rules.IsPair(bc);
				// Each balance gains the payout minus its stake, which left the balance when the
				// bet was placed: 2,000 on P for me and 1,000 on B for the bot. Both pair flags go
				// to Payout.
				mine += Rules.Payout("P", 2000, winner, pp, bp) - 2000;
				its += Rules.Payout("B", 1000, winner, pp, bp) - 1000;
				Assert.True(game.RunUntil(() => Seat(0).userBalance == mine.ToString() && Seat(1).userBalance == its.ToString()), "not paid");

				// the roads gain the round
				Assert.Equal("1", Table.Scoreboard.labelTotalHands.text);
				Assert.Equal(winner == "P" ? "1" : "0", Table.Scoreboard.labelMiniPlayer.text);
				Assert.Equal(1, Table.Scoreboard.gridBeadPlate.transform.childCount);
			}
		}
	}

	[Fact]
	public void EnteringSeatsMeFirstWithTheOthersRotatedAndShowsTheTableAndItsHistory()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			Assert.True(game.RunUntil(() => GameFixture.Live<PrefabLobbyTableScript>() != null && GameFixture.Live<PrefabLobbyTableScript>().roomId != null));
			string roomId = GameFixture.Live<PrefabLobbyTableScript>().roomId;
			GameServer.BettingSeconds = 0.3;
			using (TableBot bot = new TableBot(roomId)) {
				// the other player sits first and a round goes by
				Assert.True(game.RunUntil(() => bot.Pushes(Config.EVT_ON_CLEAR).Count > 0, 10f), "no round");
				Assert.Empty(game.Click("PrefabLobbyTableScript.StartPlay"));
				Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene2_GameTable" && Table != null && Seat(6).userId == bot.UserId && Table.Scoreboard.labelTotalHands.text == "1"));
				Assert.Equal(Config.USER.nickName, Seat(0).labelNickName.text);
				Assert.Equal(bot.Nick, Seat(6).labelNickName.text);
				Assert.All(Enumerable.Range(1, 5), i => Assert.False(Seat(i).gameObject.activeSelf));
				// The chips label is "$" plus my balance formatted by
				// ConvertChipsStringToString(balance, 9).
				Assert.True(game.RunUntil(() => Seat(0).labelChips.text == "$" + Utils.ConvertChipsStringToString(Seat(0).userBalance, 9)));
				Assert.Equal("MANILA", Table.labelCity.text);
				Assert.Equal("$100 - $10K", Table.labelMinMax.text);
				Assert.Equal(Localization.Get("Text_Uncover_Squeeze"), Table.labelSqueeze.text);
				Assert.Equal("$10,000", Table.labelJackpot.text);
			}
		}
	}

	[Fact]
	public void ClearTakesMyBetsOffTheTableAndGivesTheChipsBack()
	{
		using (GameFixture game = new GameFixture()) {
			game.SitAtTable();
			Assert.True(game.RunUntil(() => GameManager.isBettingTime, 10f), "no betting time");
			string balance = Seat(0).userBalance;
			Assert.Empty(game.Click("TableManager.OnClickChip", "objChipList1"));
			Assert.Empty(game.Click("TableManager.OnClickBetB"));
			// Waiting for the balance to change shows the stake was taken; Clear must give back
			// exactly that amount.
			Assert.True(game.RunUntil(() => Seat(0).bettedBankerAmt == 1000 && Seat(0).userBalance != balance));
			Assert.Contains(game.Show("PrefabUserScript"), l => l.EndsWith("labelBettingChips: $ 1,000"));

			Assert.Empty(game.Click("GameManager.OnClickClear"));
			Assert.True(game.RunUntil(() => !Seat(0).isBetting && Seat(0).userBalance == balance), "not cleared");
			Assert.Equal(0UL, Seat(0).bettedBankerAmt);
			Assert.Equal(string.Empty, Table.labelSpotList[1].text);
			Assert.DoesNotContain(game.Show("PrefabUserScript"), l => l.Contains("labelBettingChips"));
		}
	}

	[Fact]
	public void DealMarksMeDealtAndLocksDealAndClearWhileTheOthersStillBet()
	{
		using (GameFixture game = new GameFixture()) {
			string roomId = game.SitAtTable();
			using (TableBot bot = BotJoins(game, roomId)) {
				Assert.True(game.RunUntil(() => GameManager.isBettingTime, 10f), "no betting time");
				bot.Bet("B", "1000");
				Assert.Empty(game.Click("TableManager.OnClickChip", "objChipList1"));
				Assert.Empty(game.Click("TableManager.OnClickBetP"));
				Assert.True(game.RunUntil(() => Seat(0).isBetting && Seat(1).isBetting));
				Assert.True(Enabled(Table.objBtnDeal) && Enabled(Table.objBtnClear));

				Assert.Empty(game.Click("GameManager.OnClickDeal"));
				// Deal locks Deal and Clear for me only; betting time goes on, and the bot's dealt
				// check stays off because it has not dealt.
				Assert.True(game.RunUntil(() => !Enabled(Table.objBtnDeal) && !Enabled(Table.objBtnClear)), "buttons still on");
				Assert.True(GameManager.isBettingTime);
				Assert.True(Seat(0).spriteDealtCheck.activeSelf);
				Assert.False(Seat(1).spriteDealtCheck.activeSelf);
			}
		}
	}

	[Fact]
	public void ARoundBurnsACutCardCountsDownDealsAndClears()
	{
		using (GameFixture game = new GameFixture()) {
			// One-second betting makes the countdown read "1", and six burn seconds keep the burn
			// state up long enough to read.
			GameServer.BettingSeconds = 1;
			GameServer.BurnSeconds = 6;
			game.SitAtTable();
			// a new shoe: the cut card shows and as many cards as it counts are burned
			Assert.True(game.RunUntil(() => Table.labelBetMent.text == Localization.Get("Text_Ment_5")), "no burn");
			string cut = Cards.objBurningCard.GetComponent<UISprite>().spriteName;
			Assert.Equal(Rules.BurnCount(cut), Cards.gridBurning.transform.childCount);
			// Before the burned cards come off, the count is 8 × 52 − 1 = 415; once betting starts
			// it is 415 minus Rules.BurnCount(cut).
			Assert.Equal((8 * 52 - 1).ToString(), Table.labelRemainedCardCnt.text);

			// betting, once the burned cards are off the count: a countdown, Deal and Clear on
			Assert.True(game.RunUntil(() => GameManager.isBettingTime), "no betting time");
			Assert.Equal((8 * 52 - 1 - Rules.BurnCount(cut)).ToString(), Table.labelRemainedCardCnt.text);
			Assert.Equal("1", Table.labelBettingTime.text);
			Assert.True(Table.labelBettingTime.gameObject.activeSelf && Enabled(Table.objBtnDeal) && Enabled(Table.objBtnClear));

			// time up: the cards are dealt and the buttons lock; nobody bet, so the hand opens by itself
			Assert.True(game.RunUntil(() => !GameManager.isBettingTime, 3f), "betting never ended");
			Assert.Equal(Localization.Get("Text_Ment_4"), Table.labelBetMent.text);
			// At the end of betting the countdown hides and both buttons lock together.
			Assert.False(Table.labelBettingTime.gameObject.activeSelf || Enabled(Table.objBtnDeal) || Enabled(Table.objBtnClear));
			Assert.True(game.RunUntil(() => Dealt(Cards.objPlayerCardList).Length >= 2 && Dealt(Cards.objBankerCardList).Length >= 2));
			Assert.True(game.RunUntil(() => Table.labelPlayerScore.text != string.Empty && Table.labelBankerScore.text != string.Empty), "no scores");

			// clear: the cards go back and the scores go
			Assert.True(game.RunUntil(() => Dealt(Cards.objPlayerCardList).Length == 0 && Table.labelPlayerScore.text == string.Empty, 5f), "not cleared");

			// a clear that does not say whether to animate still takes the seats' bets off
			Assert.True(game.RunUntil(() => GameManager.isBettingTime, 10f), "no betting time");
			Assert.Empty(game.Click("TableManager.OnClickChip", "objChipList1"));
			Assert.Empty(game.Click("TableManager.OnClickBetB"));
			Assert.True(game.RunUntil(() => Seat(0).bettedBankerAmt == 1000));
			// Sent from my server session with an empty object, so the client gets a clear whose
			// body has no fields.
			game.Account(Config.USER.userId).Session.Push(Config.EVT_ON_CLEAR, new { });
			Assert.True(game.RunUntil(() => Seat(0).bettedBankerAmt == 0, 1f), "seats not cleared");
		}
	}

	[Fact]
	public void TheLogPanelHoldsChatAndRoundLinesAndARowClosesIt()
	{
		using (GameFixture game = new GameFixture()) {
			GameServer.BettingSeconds = 0.3;
			string roomId = game.SitAtTable();
			using (TableBot bot = BotJoins(game, roomId)) {
				// A bot chat appears as "nick : good luck" on the white label and just "nick : "
				// on the yellow one.
				bot.Notify(Config.ROUTE_RCV_ONCHAT, "src", bot.UserId, "type", "C", "msg", "good luck");
				Assert.True(game.RunUntil(() => LogRows().Any(r => r.labelWhiteLog.text == bot.Nick + " : good luck" && r.labelYellowLog.text == bot.Nick + " : ")), "no chat line");
				// Round lines contain " : P ", and the short betting time brings a round within 10
				// seconds.
				Assert.True(game.RunUntil(() => LogRows().Any(r => r.labelWhiteLog.text.Contains(" : P ")), 10f), "no round line");

				Assert.Empty(game.Click("GameManager.OnClickLog"));
				// A tweenFactor of 1 is the panel fully open and 0 fully closed; tapping a row
				// closes it.
				Assert.True(game.RunUntil(() => Side.objGroupLog.tweenFactor == 1f));
				LogRows()[0].OnClickItem();
				Assert.True(game.RunUntil(() => Side.objGroupLog.tweenFactor == 0f), "log still open");
			}
		}
	}

	static ScoreBoard Roads(params string[] winners)
	{
		ScoreBoard roads = new ScoreBoard();
		roads.insertScore(new System.Collections.ArrayList(winners.Select(w => new ScoreResult(w, false, false, 0, 0)).ToArray()));
		return roads;
	}

	[Fact]
	public void TheScoreboardOpensOnTheRoadsOverTheCardsAndCloses()
	{
		using (GameFixture game = new GameFixture()) {
			GameServer.BettingSeconds = 0.3;
			game.SitAtTable();
			PopupScoreboard board = Table.Scoreboard;
			Assert.True(game.RunUntil(() => board.labelTotalHands.text == "1", 10f), "no round");

			// the next betting time shows the round on the mini scoreboard, outside the popup
			Assert.True(game.RunUntil(() => GameManager.isBettingTime && board.gridMiniScoreboard.transform.childCount == 1, 10f), "no mini scoreboard");
			// Lines under miniScoreboard/ are the board outside the popup: a bead sprite named
			// Scoreboard_… and a count label ending ": 1".
			string[] mini = game.Show().Where(l => l.StartsWith("miniScoreboard/")).ToArray();
			Assert.Contains(mini, l => l.StartsWith("miniScoreboard/gridMiniScoreboard/") && l.Contains(" [Scoreboard_"));
			Assert.Contains(mini, l => l.StartsWith("miniScoreboard/labelMini") && l.EndsWith(": 1"));

			Assert.Empty(game.Click("GameManager.OnClickScoreboard"));
			Assert.True(board.gameObject.activeInHierarchy);
			// Opening the popup turns Camera3D off, and closing it turns the camera back on.
			Assert.False(Game.Camera3D.enabled);
			Assert.Equal(1, board.gridBeadPlate.transform.childCount);
			board.CloseScoreboard();
			Assert.True(game.RunUntil(() => !board.gameObject.activeSelf), "still open");
			Assert.True(Game.Camera3D.enabled);

			// a tie between two player wins leaves them one column in the three roads drawn from the big road
			ScoreBoard roads = Roads("B", "P", "B", "B", "P", "T", "P"), same = Roads("B", "P", "B", "B", "P", "P");
			Assert.Equal(same.getBigEyeBoy(), roads.getBigEyeBoy());
			Assert.Equal(same.getSmallRoad(), roads.getSmallRoad());
			Assert.Equal(same.getCockroachPig(), roads.getCockroachPig());
			Assert.Equal(same.predictScore(new ScoreResult("P", false, false, 0, 0)), roads.predictScore(new ScoreResult("P", false, false, 0, 0)));
		}
	}

	[Fact]
	public void ChatIsCutTo30AndShowsAtMySeatInTheLogAndToTheOthers()
	{
		using (GameFixture game = new GameFixture()) {
			string roomId = game.SitAtTable();
			using (TableBot bot = BotJoins(game, roomId)) {
				Assert.Empty(game.Click("GameManager.OnClickChat"));
				Assert.Empty(game.Run("keyboard 0123456789abcdefghijklmnopqrstuvwxyz"));
				// The 36 typed characters are cut to the first 30, ten digits and a to t; the
				// bubble, the log line and the bot's push all carry the cut text.
				string cut = "0123456789abcdefghijklmnopqrst";
				Assert.True(game.RunUntil(() => Seat(0).objGroupChat.activeSelf && Seat(0).labelChat.text == cut), "no bubble");
				Assert.Contains(LogRows(), r => r.labelWhiteLog.text == Config.USER.nickName + " : " + cut);
				Assert.Equal(Config.USER.userId, Heard(game, bot, Config.EVT_ON_CHAT, "msg", cut)["src"]);

				// blank input sends nothing
				Assert.Empty(game.Click("GameManager.OnClickChat"));
				// Four spaces are blank input; the final count of two chat pushes shows nothing
				// was sent for it.
				Assert.Empty(game.Run("keyboard    "));
				// the hardware keyboard's Enter button sends what was typed into its label
				GameFixture.Live<PopupKeyboardInput>().labelText.text = "hi all";
				Assert.Empty(game.Click("PopupKeyboardInput.OnClickEnter"));
				Assert.True(game.RunUntil(() => Seat(0).labelChat.text == "hi all"));
				Heard(game, bot, Config.EVT_ON_CHAT, "msg", "hi all");
				Assert.Equal(2, bot.Pushes(Config.EVT_ON_CHAT).Count);
			}
		}
	}

	[Fact]
	public void AnEmoticonAndAPresetWordShowAtMySeatForEveryone()
	{
		using (GameFixture game = new GameFixture()) {
			string roomId = game.SitAtTable();
			using (TableBot bot = BotJoins(game, roomId)) {
				Assert.Empty(game.Click("GameManager.OnClickEmoticon"));
				Assert.True(Game.objGroupWordAndEmoticon.activeSelf);
				Assert.Empty(game.Click("PopupSidePopup.OpenEmoticon"));
				// BtnEmoticon5 shows sprite emoticon_05 in place of my picture and sends the
				// message "5", and then the panel closes.
				Assert.Empty(game.Click("PopupEmoticon.OnClickEmoticon", "BtnEmoticon5"));
				Assert.True(game.RunUntil(() => Seat(0).objEmoticon.activeSelf && Seat(0).spriteEmoticon.spriteName == "emoticon_05"), "no emoticon");
				Assert.False(Seat(0).textureUserImage.gameObject.activeSelf);
				Assert.Equal(Config.USER.userId, Heard(game, bot, Config.EVT_ON_CHAT, "msg", "5")["src"]);
				Assert.True(game.RunUntil(() => Side.objGroupEmoticon.tweenFactor == 0f), "panel still open");

				// a preset word is chat from my seat
				string word = Localization.Get("Text_Word_1");
				// objWord1 sends the localized Text_Word_1 as ordinary chat shown in my seat's
				// chat label.
				Assert.Empty(game.Click("PopupEmoticon.OnClickChat", "objWord1"));
				Assert.True(game.RunUntil(() => game.Show("PrefabUserScript").Any(l => l.EndsWith("objGroupChat/labelChat: " + word))), "no word");
				Assert.Equal(Config.USER.userId, Heard(game, bot, Config.EVT_ON_CHAT, "msg", word)["src"]);
			}
		}
	}

	[Fact]
	public void WithChatOffTheWordsAreGreyAndOnlyEmoticonsShow()
	{
		using (GameFixture game = new GameFixture()) {
			string roomId = game.SitAtTable();
			using (TableBot bot = BotJoins(game, roomId)) {
				Assert.Empty(game.Click("GameManager.OnClickMenuOptions"));
				Assert.Empty(game.Click("PopupSettings.OnClickChatOff"));
				Assert.Empty(game.Click("GameManager.OnClickEmoticon"));
				// With chat off, the word label's red channel drops under 0.5 and its collider
				// goes off.
				Assert.True(Game.objWord1.GetComponent<UILabel>().color.r < 0.5f);
				Assert.False(Game.objWord1.GetComponent<BoxCollider2D>().enabled);

				// The bot sends type "C" text and type "E" message "12"; only the emoticon shows
				// at seat 1, with no bubble and no log row.
				bot.Notify(Config.ROUTE_RCV_ONCHAT, "src", bot.UserId, "type", "C", "msg", "hello");
				bot.Notify(Config.ROUTE_RCV_ONCHAT, "src", bot.UserId, "type", "E", "msg", "12");
				Assert.True(game.RunUntil(() => Seat(1).spriteEmoticon.spriteName == "emoticon_12"), "no emoticon");
				Assert.False(Seat(1).objGroupChat.activeSelf);
				Assert.Empty(LogRows());
			}
		}
	}

	[Fact]
	public void AGiftAndALikeFlyToTheOtherPlayersSeat()
	{
		using (GameFixture game = new GameFixture()) {
			string roomId = game.SitAtTable();
			using (TableBot bot = BotJoins(game, roomId)) {
				PrefabUserScript other = Seat(1);
				other.OnClickGift();
				Assert.True(game.RunUntil(GameFixture.Shown<PopupGiftShop>));
				// Gift item 2 in the grid is the one whose sprite is gift_03.
				GameFixture.Live<PopupGiftShop>().gridGiftItem.transform.GetChild(2).GetComponent<PrefabGiftItemScript>().OnClickItem();
				// A gift in flight is one extra child on the target seat; it has landed when the
				// count returns.
				int children = other.transform.childCount;
				Assert.Empty(game.Click("PopupGiftShop.OnClickSend"));
				Assert.True(game.RunUntil(() => other.transform.childCount == children + 1), "no gift in flight");
				Assert.True(game.RunUntil(() => other.spriteGift.spriteName == "gift_03" && other.transform.childCount == children), "no gift on the seat");
				// My own seat keeps btn_gift; only the target seat changes.
				Assert.Equal("btn_gift", Seat(0).spriteGift.spriteName);
				Heard(game, bot, Config.EVT_ON_GIFTITEM, "dst", bot.UserId);

				// a like from the other player's profile
				other.OnClickUserImage();
				PopupPlayerInfo profile = GameFixture.Live<PopupPlayerInfo>();
				// The profile is used only once it has loaded the bot's user, and its like flies
				// the same way as the gift.
				Assert.True(game.RunUntil(() => profile.currentUser != null && profile.currentUser.userId == bot.UserId));
				Assert.Empty(game.Click("PopupPlayerInfo.OnClickLike"));
				Assert.True(game.RunUntil(() => other.transform.childCount == children + 1), "no like in flight");
				Assert.True(game.RunUntil(() => other.transform.childCount == children), "the like never landed");
				Heard(game, bot, Config.EVT_ON_LIKE, "dst", bot.UserId);
			}
		}
	}

	[Fact]
	public void TheSideMenuOpensAndClosesAndLeavingFreesMySeat()
	{
		using (GameFixture game = new GameFixture()) {
			string roomId = game.SitAtTable();
			using (TableBot bot = BotJoins(game, roomId)) {
				Assert.Empty(game.Click("GameManager.OnClickMenu"));
				Assert.True(game.RunUntil(() => Side.spriteDimmed.activeSelf), "menu not open");
				Assert.True(PopupSidePopup.isMenuOpened);
				Assert.False(Game.Camera3D.enabled);
				Assert.Empty(game.Click("GameManager.OnClickMenuClose"));
				Assert.False(Side.spriteDimmed.activeSelf);
				Assert.True(game.RunUntil(() => Game.Camera3D.enabled), "menu not closed");

				// leaving by the exit popup (the back key's)
				Assert.Empty(game.Click("PopupExit.OpenPopup", "True"));
				Assert.True(GameFixture.Shown<PopupExit>());
				Assert.Empty(game.Click("PopupExit.OnClickYes"));
				Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby"), "still at the table");
				string me = Config.USER.userId;
				// The bot's last user-list push is a list of JsonObject users, and none may still
				// hold my userId.
				Assert.True(game.RunUntil(() => ((System.Collections.IList)bot.Pushes(Config.EVT_USERLIST).Last()).Cast<JsonObject>().All(u => (string)u["userId"] != me)), "seat not freed");
			}
		}
	}

	[Fact]
	public void TheMiniGameDealsScoresShowsTheWinnerAndPays()
	{
		using (GameFixture game = new GameFixture()) {
			game.SitAtTable();
			MiniGameManager mini = GameFixture.Live<MiniGameManager>();
			Assert.Empty(game.Click("GameManager.OnClickMiniGame"));
			Assert.True(game.RunUntil(() => Side.objGroupMiniGame.tweenFactor == 1f));
			// myBalance is a string, parsed once so the refused deal and the paid round can both
			// be checked against it.
			long balance = long.Parse(GameManager.myBalance);

			// a deal with no bet is refused, and the buttons come back
			Assert.Empty(game.Click("MiniGameManager.OnClickDeal"));
			// Deal's collider goes off at the click and must come back with Player's after the
			// refusal, with the balance unchanged.
			Assert.False(mini.objBtnDeal.GetComponent<BoxCollider2D>().enabled);
			Assert.True(game.RunUntil(() => mini.objBtnDeal.GetComponent<BoxCollider2D>().enabled && mini.objBtnPlayer.GetComponent<BoxCollider2D>().enabled), "the mini game stays dead");
			Assert.Equal(balance.ToString(), GameManager.myBalance);

			// Chip 1 is 1,000, shown as "$1K" on the player wager.
			mini.objChipList[1].OnClickChip();
			Assert.Empty(game.Click("MiniGameManager.OnClickPlayer"));
			Assert.Equal("$1K", mini.labelWager.text);
			Assert.Empty(game.Click("MiniGameManager.OnClickDeal"));

			string[] pc = null, bc = null;
			// Loops until both sides show at least two face-up cards, both score labels equal
			// Rules.HandValue of those cards, and one win marker is on.
			Assert.True(game.RunUntil(() => {
				pc = mini.objPlayerCardList.Select(c => c.GetComponent<UISprite>().spriteName).Where(n => n != "card_back").ToArray();
				bc = mini.objBankerCardList.Select(c => c.GetComponent<UISprite>().spriteName).Where(n => n != "card_back").ToArray();
				return pc.Length >= 2 && bc.Length >= 2 && mini.labelPlayerScore.text == Rules.HandValue(pc).ToString() && mini.labelBankerScore.text == Rules.HandValue(bc).ToString()
					&& (mini.objPlayerWin.activeSelf || mini.objBankerWin.activeSelf || mini.objTieWin.activeSelf);
			}, 5f), "no round");
			string winner = Rules.Winner(Rules.HandValue(pc), Rules.HandValue(bc));
			Assert.True(new[] { mini.objPlayerWin, mini.objBankerWin, mini.objTieWin }["PBT".IndexOf(winner)].activeSelf);
			long paid = Rules.Payout("P", 1000, winner, false, false);
			// The new balance is before − 1,000 + Payout("P", 1000, winner, no pairs); the message
			// is checked only on a player win.
			Assert.Equal((balance - 1000 + paid).ToString(), GameManager.myBalance);
			if (winner == "P")
				Assert.Equal("YOU WON $1,000!", mini.labelMent.text);
		}
	}

	[Fact]
	public void ALevelUpShowsItsRewardAtTheTable()
	{
		using (GameFixture game = new GameFixture()) {
			game.SitAtTable();
			game.Server.World.Find(Config.USER.userId).Exp = 40; // one hand short of level 2
			BetAndDeal(game, "TableManager.OnClickBetT");
			PopupSuccess popup = GameFixture.Live<PopupSuccess>();
			Assert.True(game.RunUntil(() => popup.gameObject.activeSelf, 10f), "no level-up");
			// The popup reads "LEVEL UP! Lv2" and "+$20,000", and my seat's level label then turns
			// "2".
			Assert.Equal("LEVEL UP! Lv2", popup.labelTitle.text);
			Assert.Equal("+$20,000", popup.labelChips.text);
			Assert.True(game.RunUntil(() => Seat(0).labelLevel.text == "2"));
			Assert.Empty(game.Click("PopupSuccess.OnClickAny"));
			Assert.True(game.RunUntil(() => !popup.gameObject.activeSelf));
		}
	}

	[Fact]
	public void ASeventhWinInARowOpensTheJackpotWinAndTheTableHearsOfIt()
	{
		using (GameFixture game = new GameFixture()) {
			game.SitAtTable();
			GameServer.SqueezeSeconds = 0.2;
			GameServer.ThirdCardSqueezeSeconds = 0.2;
			PopupJackpotWin popup = GameFixture.Live<PopupJackpotWin>();
			// six hands won in a row, on the server and on the table's meter; play until the seventh is won
			for (int hands = 1; hands <= 12 && !popup.gameObject.activeSelf; hands++) {
				Assert.True(game.RunUntil(() => GameManager.isBettingTime, 10f), "no betting time");
				game.Server.World.Find(Config.USER.userId).WinStreak = 6;
				Table.jackpotWinCnt = Table.jackpotTotalCnt - 1;
				BetAndDeal(game, "TableManager.OnClickBetP");
				// My log gains one row per hand, so its count equals the hand number once the
				// result is in.
				Assert.True(game.RunUntil(() => Side.gridMyLog.transform.childCount == hands, 10f), "no result");
			}
			Assert.True(popup.gameObject.activeSelf, "never won");
			Assert.Equal("MANILA", popup.labelCity.text);
			Assert.Equal(1f, Table.sliderJackpot.value);
			WbcManager wbc = GameFixture.Live<WbcManager>();
			Assert.True(game.RunUntil(() => wbc.objLineNotice.activeSelf), "no line notice");
			Assert.StartsWith(Config.USER.nickName + " won the MANILA jackpot: $", wbc.labelLineNotice.text);
			// The paid amount is the text after the last "$" in the line notice, and the popup
			// must show it as "$" plus ConvertChipsStringToString(paid, 12).
			string paid = wbc.labelLineNotice.text.Substring(wbc.labelLineNotice.text.LastIndexOf('$') + 1);
			Assert.Equal("$" + Utils.ConvertChipsStringToString(paid, 12), popup.labelAmt.text);
		}
	}

	[Fact]
	public void LoggingInElsewhereKicksMeFromTheTableToTheLobby()
	{
		using (GameFixture game = new GameFixture()) {
			game.SitAtTable();
			// A bot on my own device id logs in without a room, and my table is then expected to
			// show PopupInfo.
			using (new TableBot(null, SystemInfo.deviceUniqueIdentifier)) {
				PopupInfo info = GameFixture.Live<PopupInfo>();
				Assert.True(game.RunUntil(() => info.gameObject.activeSelf), "not kicked");
				Assert.Equal(Localization.Get("Translation_1"), info.labelMsg.text);
				Assert.Empty(game.Click("PopupInfo.OnClickOk"));
				Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby" && GameFixture.Live<LobbyManager>() != null), "still at the table");

				// the lobby reads me and its tables, and seats me again
				LobbyManager lobby = GameFixture.Live<LobbyManager>();
				Assert.True(game.RunUntil(() => !string.IsNullOrEmpty(lobby.labelUserName.text) && GameFixture.Live<PrefabLobbyTableScript>() != null), "no working lobby");
				// The lobby's name and chips must match the server's account record for my userId.
				Assert.Equal(game.Account(Config.USER.userId).Nick, lobby.labelUserName.text);
				Assert.Equal("$" + Utils.ConvertChipsStringToString(game.Account(Config.USER.userId).Chips.ToString(), 14), lobby.labelChips.text);
				Assert.Empty(game.Click("PrefabLobbyTableScript.StartPlay"));
				Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene2_GameTable" && GameFixture.Live<GameManager>() != null && GameFixture.Live<GameManager>().UserObjList[0].userId == Config.USER.userId), "not seated again");
			}
		}
	}

	[Fact]
	public void TheGameInfoAndJackpotInfoPopupsOpenOverTheTable()
	{
		using (GameFixture game = new GameFixture()) {
			game.SitAtTable();
			Assert.Empty(game.Click("PopupGameInfo.OpenPopup"));
			Assert.True(GameFixture.Shown<PopupGameInfo>());
			// Camera3D is off while the game-info popup is open and back on after it closes.
			Assert.False(Game.Camera3D.enabled);
			Assert.Empty(game.Click("PopupGameInfo.ClosePopup"));
			Assert.True(game.RunUntil(() => !GameFixture.Shown<PopupGameInfo>() && Game.Camera3D.enabled));

			Assert.True(game.RunUntil(() => Table.labelJackpot.text != ""), "no jackpot on the table");
			Assert.Empty(game.Click("TableManager.OnClickJackpotInfo"));
			PopupJackpotInfo info = GameFixture.Live<PopupJackpotInfo>();
			Assert.True(GameFixture.Shown<PopupJackpotInfo>());
			Assert.Equal("MANILA", info.labelTitle.text);
			// Waits until the jackpot popup's point equals the table's jackpot label.
			Assert.True(game.RunUntil(() => info.labelPoint.text == Table.labelJackpot.text), "no jackpot point");
		}
	}
}

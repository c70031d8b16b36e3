// Stand-in for the game's server: a table of 7 seats that deals baccarat rounds while players sit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Server {
	class Room {
		const int Decks = 8, CutCards = 16, JackpotStreak = 7;

		public readonly string Id, City;
		public readonly long Stake, Min, Max;
		public readonly int UncoverMode;
		public readonly User[] Seats = new User[7];
		public readonly List<object> History = new List<object>();

		readonly GameServer server;
		readonly HashSet<User> ready = new HashSet<User>(), inGame = new HashSet<User>(), ended = new HashSet<User>();
		readonly List<User> bettors = new List<User>();
		readonly Dictionary<User, long[]> bets = new Dictionary<User, long[]>();
		readonly List<string> pCards = new List<string>(), bCards = new List<string>();
		List<string> shoe;
		string phase = "idle";
		DateTime betEnds;
		bool running;
		User turnUser;
		string[] turnCards = new string[0];
		readonly HashSet<string> turnLeft = new HashSet<string>();

		public Room(GameServer server, string id, string city, long stake, int uncoverMode)
		{
			this.server = server;
			Id = id;
			City = city;
			Stake = stake;
			Min = stake;
			Max = stake * 100;
			UncoverMode = uncoverMode;
		}

		public bool IsFull {
			get { return Array.IndexOf(Seats, null) < 0; }
		}

		bool Empty {
			get { return Seats.All(u => u == null); }
		}

		bool Seated(User u)
		{
			return u != null && Array.IndexOf(Seats, u) >= 0;
		}

		public void Push(string route, object body)
		{
			foreach (User u in Seats)
				if (u != null && u.Session != null)
					u.Session.Push(route, body);
		}

		void PushOthers(User except, string route, object body)
		{
			foreach (User u in Seats)
				if (u != null && u != except && u.Session != null)
					u.Session.Push(route, body);
		}

		public object Info()
		{
			return new {
				roomId = Id,
				city = City,
				stake = Stake.ToString(),
				min = Min.ToString(),
				max = Max.ToString(),
				uncoverMode = UncoverMode,
				userList = Seats.Select(u => new { userId = u == null ? null : u.Id, fbId = u == null ? null : u.FbId })
			};
		}

		object UserList()
		{
			return Seats.Select(u => u == null ? (object)new { userId = (string)null } : new {
				userId = u.Id,
				nickName = u.Nick,
				fbId = u.FbId,
				chips = u.Chips.ToString(),
				level = u.Level,
				isInGame = inGame.Contains(u),
				itemName = u.ItemName,
				highestRing = server.World.HighestRing(u)
			}).ToList();
		}

		// ---- seats ----

		public void Join(User u)
		{
			Seats[Array.IndexOf(Seats, null)] = u;
			u.Room = this;
			if (phase != "deal")
				inGame.Add(u);
			Push(Routes.EVT_USERLIST, UserList());
			if (!running) {
				running = true;
				_ = Loop();
			}
		}

		/// <summary>Frees the seat; bets made in this betting time are refunded, later ones stay in the hand.</summary>
		public void Leave(User u)
		{
			int seat = Array.IndexOf(Seats, u);
			if (seat < 0)
				return;
			Seats[seat] = null;
			ready.Remove(u);
			inGame.Remove(u);
			u.Room = null;
			u.ItemName = null;
			if (phase == "bet" && bets.ContainsKey(u)) {
				u.Chips += bets[u].Sum();
				bets.Remove(u);
				bettors.Remove(u);
				ended.Remove(u);
				Push(Routes.EVT_SETMARK, new { playerUncoverId = MarkerId(0), bankerUncoverId = MarkerId(1) });
			}
			Push(Routes.EVT_USERLIST, UserList());
		}

		public void SendTableInfo(User u)
		{
			u.Session.Push(Routes.EVT_ON_TABLEINFO, new {
				roomId = Id,
				city = City,
				stake = Stake.ToString(),
				min = Min.ToString(),
				max = Max.ToString(),
				uncoverMode = UncoverMode,
				bettingTime = GameServer.Ms(GameServer.BettingSeconds),
				uncoverTimeA = GameServer.Ms(GameServer.SqueezeSeconds),
				uncoverTimeB = GameServer.Ms(GameServer.ThirdCardSqueezeSeconds)
			});
		}

		public void Joined(User u)
		{
			ready.Add(u);
			Push(Routes.EVT_USERLIST, UserList());
			u.Session.Push(Routes.EVT_ON_SCOREBOARD, History);
			u.Session.Push(Routes.EVT_ON_JACKPOT, new { city = City, point = server.World.Jackpots[City].ToString() });
			if (phase == "bet")
				u.Session.Push(Routes.EVT_STARTBET, new { leftTime = Math.Max(0, (int)(betEnds - DateTime.UtcNow).TotalMilliseconds), remainedCardCnt = shoe.Count });
		}

		// ---- betting ----

		/// <summary>The biggest bettor on P (spot 0) or B (spot 1) squeezes that side; the earlier bettor wins a tie.</summary>
		User Marker(int spot)
		{
			User best = null;
			foreach (User u in bettors)
				if (bets[u][spot] > 0 && (best == null || bets[u][spot] > bets[best][spot]))
					best = u;
			return best;
		}

		string MarkerId(int spot)
		{
			User u = Marker(spot);
			return u == null ? null : u.Id;
		}

		void Betted(User u, string where, long amt)
		{
			Push(Routes.EVT_BETTED, new {
				userId = u.Id,
				where,
				amt = amt.ToString(),
				balance = u.Chips.ToString(),
				playerUncoverId = MarkerId(0),
				bankerUncoverId = MarkerId(1)
			});
		}

		/// <summary>
		/// {userId, where, amt}: P B T PP BP add amt to the spot (refused past the balance or the table maximum),
		/// CL takes this round's bets back, EN says the player is done.
		/// </summary>
		public object Bet(User u, JObject req)
		{
			string where = GameServer.Str(req, "where");
			long amt = GameServer.Num(req, "amt");
			int spot = Array.IndexOf(Rules.Spots, where);
			if (phase != "bet" || !Seated(u) || (where != "CL" && where != "EN" && spot < 0))
				return new { result = false, balance = u.Chips.ToString() };
			if (where == "CL") {
				if (bets.ContainsKey(u))
					u.Chips += bets[u].Sum();
				bets.Remove(u);
				bettors.Remove(u);
				ended.Remove(u);
				Betted(u, where, 0);
			}
			else if (where == "EN") {
				ended.Add(u);
				Betted(u, where, 0);
			}
			else {
				long[] mine;
				if (!bets.TryGetValue(u, out mine))
					mine = new long[Rules.Spots.Length];
				if (ended.Contains(u) || !Rules.CanBet(u.Chips, amt) || mine[spot] + amt > Max)
					return new { result = false, balance = u.Chips.ToString() };
				if (!bets.ContainsKey(u)) {
					bets[u] = mine;
					bettors.Add(u);
				}
				u.Chips -= amt;
				mine[spot] += amt;
				Betted(u, where, mine[spot]);
			}
			return new { result = true, balance = u.Chips.ToString() };
		}

		// ---- relays ----

		public void Chat(User u, JObject req)
		{
			Push(Routes.EVT_ON_CHAT, new { src = u.Id, type = GameServer.Str(req, "type"), msg = GameServer.Str(req, "msg") });
		}

		/// <summary>The squeezing player's peel (progress) and turn (rotate) of a card of the turn go to the others.</summary>
		public void Relay(User u, JObject req, string evt, string key)
		{
			string where = GameServer.Str(req, "where");
			if (u == turnUser && Array.IndexOf(turnCards, where) >= 0) {
				JObject body = new JObject();
				body["where"] = where;
				body[key] = req[key] ?? (key == "rotate" ? (JToken)false : 0);
				PushOthers(u, evt, body);
			}
		}

		public void UncoverFinish(User u, JObject req)
		{
			string where = GameServer.Str(req, "where");
			if (u == turnUser && turnLeft.Remove(where ?? ""))
				PushOthers(u, Routes.EVT_ON_UNCOVERFINISH, new { where, isAni = true });
		}

		/// <summary>{dst, img (or itemName), price}: the sender pays, the receiver's seat shows the gift.</summary>
		public object SendGift(User u, JObject req)
		{
			User dst = Seats.FirstOrDefault(x => x != null && x.Id == GameServer.Str(req, "dst"));
			string img = GameServer.Str(req, "img") ?? GameServer.Str(req, "itemName");
			long price = GameServer.Num(req, "price");
			if (dst == null || img == null || price < 0 || price > u.Chips)
				return new { result = false, balance = u.Chips.ToString() };
			u.Chips -= price;
			dst.ItemName = img;
			Push(Routes.EVT_ON_GIFTITEM, new { img, src = u.Id, dst = dst.Id });
			return new { result = true, balance = u.Chips.ToString() };
		}

		// ---- rounds ----

		string Draw()
		{
			string card = shoe[shoe.Count - 1];
			shoe.RemoveAt(shoe.Count - 1);
			return card;
		}

		async Task Loop()
		{
			try {
				while (true) {
					await server.WaitFor(() => Empty || ready.Count > 0, double.MaxValue);
					lock (server.Gate) {
						if (Empty) {
							running = false;
							return;
						}
					}
					await Round();
				}
			}
			catch (Exception e) {
				lock (server.Gate) {
					running = false;
				}
				if (!(e is OperationCanceledException))
					Console.WriteLine("server: room " + Id + ": " + e);
			}
		}

		async Task Round()
		{
			bool burned = false;
			lock (server.Gate) {
				if (shoe == null || shoe.Count < CutCards) {
					shoe = Rules.NewShoe(server.World.Rng, Decks);
					History.Clear();
					string first = Draw();
					for (int i = Rules.BurnCount(first); i > 0; i--)
						Draw();
					Push(Routes.EVT_ON_BURNCARD, new { card = first, remainedCardCnt = shoe.Count + Rules.BurnCount(first) });
					Push(Routes.EVT_ON_SCOREBOARD, History);
					burned = true;
				}
			}
			if (burned)
				await server.Delay(GameServer.BurnSeconds);

			lock (server.Gate) {
				phase = "bet";
				bets.Clear();
				bettors.Clear();
				ended.Clear();
				inGame.Clear();
				inGame.UnionWith(Seats.Where(u => u != null));
				betEnds = DateTime.UtcNow.AddSeconds(GameServer.BettingSeconds);
				Push(Routes.EVT_STARTBET, new { leftTime = GameServer.Ms(GameServer.BettingSeconds), remainedCardCnt = shoe.Count });
			}
			await server.WaitFor(() => Empty || bettors.Count > 0 && bettors.All(ended.Contains), GameServer.BettingSeconds);

			User playerSqueezer, bankerSqueezer;
			lock (server.Gate) {
				phase = "deal";
				pCards.Clear();
				bCards.Clear();
				Rules.Deal(Draw, pCards, bCards);
				playerSqueezer = Marker(0);
				bankerSqueezer = Marker(1);
				Push(Routes.EVT_ON_DEALINGCARDS, new { pCards = pCards.Take(2), bCards = bCards.Take(2) });
			}
			await server.Delay(GameServer.DealSeconds);
			await Squeeze("P", playerSqueezer, GameServer.SqueezeSeconds, "P1", "P2");
			await Squeeze("B", bankerSqueezer, GameServer.SqueezeSeconds, "B1", "B2");
			if (pCards.Count == 3)
				await ThirdCard("P", pCards[2], playerSqueezer);
			if (bCards.Count == 3)
				await ThirdCard("B", bCards[2], bankerSqueezer);

			lock (server.Gate) {
				Settle();
			}
			await server.Delay(GameServer.ResultSeconds);
			lock (server.Gate) {
				phase = "idle";
				inGame.UnionWith(Seats.Where(u => u != null));
				Push(Routes.EVT_ON_CLEAR, new { isAni = true });
			}
			await server.Delay(GameServer.ClearSeconds);
		}

		async Task ThirdCard(string where, string card, User squeezer)
		{
			lock (server.Gate) {
				Push(Routes.EVT_ON_THIRDCARD, new { where, card = new[] { card } });
			}
			await server.Delay(GameServer.DealSeconds);
			await Squeeze(where + "T", squeezer, GameServer.ThirdCardSqueezeSeconds, where + "T");
		}

		/// <summary>
		/// The squeezer has the cards until all are uncovered or time is up; then everyone gets the side's finish.
		/// A side nobody bet on, or an auto table, opens at once.
		/// </summary>
		async Task Squeeze(string where, User squeezer, double seconds, params string[] cards)
		{
			bool turn;
			lock (server.Gate) {
				turn = UncoverMode == 0 && Seated(squeezer);
				if (turn) {
					turnUser = squeezer;
					turnCards = cards;
					turnLeft.Clear();
					turnLeft.UnionWith(cards);
					Push(Routes.EVT_ON_UNCOVERCARD, new { userId = squeezer.Id, where, leftTime = GameServer.Ms(seconds) });
				}
			}
			if (turn)
				await server.WaitFor(() => turnLeft.Count == 0 || !Seated(turnUser), seconds);
			lock (server.Gate) {
				turnUser = null;
				turnCards = new string[0];
				Push(Routes.EVT_ON_UNCOVERFINISH, new { where, isAni = true });
			}
			await server.Delay(GameServer.DealSeconds / 3);
		}

		/// <summary>Pays every bet of the hand, feeds the city's jackpot 1% of the stakes and reports the result.</summary>
		void Settle()
		{
			int p = Rules.HandValue(pCards), b = Rules.HandValue(bCards);
			string winner = Rules.Winner(p, b);
			bool pp = Rules.IsPair(pCards), bp = Rules.IsPair(bCards);
			List<string> general = new List<string>(), generalAmt = new List<string>(), side = new List<string>(), sideAmt = new List<string>();
			List<string> jackpot = new List<string>(), jackpotAmt = new List<string>();
			World world = server.World;
			long staked = 0;
			foreach (User u in bettors) {
				long[] mine = bets[u];
				long back = 0, generalWin = 0, sideWin = 0;
				for (int i = 0; i < mine.Length; i++) {
					long pay = Rules.Payout(Rules.Spots[i], mine[i], winner, pp, bp);
					back += pay;
					if (pay > mine[i]) {
						if (i < 3)
							generalWin += pay - mine[i];
						else
							sideWin += pay - mine[i];
					}
				}
				u.Chips += back;
				staked += mine.Sum();
				if (generalWin > 0) {
					general.Add(u.Id);
					generalAmt.Add(generalWin.ToString());
				}
				if (sideWin > 0) {
					side.Add(u.Id);
					sideAmt.Add(sideWin.ToString());
				}
				world.Played(u, City, mine.Sum(), back, generalWin > 0);
				u.WinStreak = back > mine.Sum() ? u.WinStreak + 1 : 0;
			}
			world.Jackpots[City] += staked / 100;
			// the winner's table learns the amount paid before the result opens its popup
			if (bettors.Any(x => x.WinStreak >= JackpotStreak))
				Push(Routes.EVT_ON_JACKPOT, new { city = City, point = world.Jackpots[City].ToString() });
			foreach (User u in bettors.Where(x => x.WinStreak >= JackpotStreak)) {
				u.WinStreak = 0;
				jackpot.Add(u.Id);
				jackpotAmt.Add(world.WinJackpot(u, City).ToString());
			}

			Push(Routes.EVT_ON_RESULT, new {
				winner,
				pp,
				bp,
				playerSum = p,
				bankerSum = b,
				winnerSum = Math.Max(p, b),
				loserSum = Math.Min(p, b),
				generalWinnerList = general,
				generalWinnerAmtList = generalAmt,
				sideWinnerList = side,
				sideWinnerAmtList = sideAmt,
				jackpotWinnerList = jackpot,
				jackpotWinnerAmtList = jackpotAmt
			});
			History.Add(new { winner, pp, bp, winnerSum = Math.Max(p, b), loserSum = Math.Min(p, b) });
			Push(Routes.EVT_ON_SCOREBOARD, History);
			if (staked > 0 || jackpot.Count > 0)
				foreach (Room r in world.CityRooms(City))
					r.Push(Routes.EVT_ON_JACKPOT, new { city = City, point = world.Jackpots[City].ToString() });
			Push(Routes.EVT_USERLIST, UserList());
		}
	}
}

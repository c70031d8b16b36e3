// Stand-in for the game's server: its players, lobby, rewards, store, leaderboards and tournaments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Server {
	class World {
		public static readonly string[] Cities = { "MANILA", "SEOUL", "SINGAPORE", "LONDON", "LAS_VEGAS", "MACAU" };
		static readonly long[] Stakes = { 100, 1000, 10000, 100000, 1000000, 10000000 };
		const int RoomsPerCity = 4;
		static readonly string[] Grades = { "BRONZE", "SILVER", "GOLD", "PLATINUM", "DIAMOND", "TITANIUM" };
		static readonly int[] GradePoints = { 0, 100, 500, 2000, 5000, 20000, 100000 };
		static readonly decimal[] GradeRates = { 1m, 1.1m, 1.2m, 1.5m, 2m, 3m };
		static readonly long[] AttendanceRewards = { 10000, 20000, 30000, 40000, 50000, 70000, 100000 };
		static readonly long[] MissionRewards = { 10000, 20000, 50000, 100000, 200000, 500000, 1000000 };
		public const int MissionHands = 5;
		const int ExpPerHand = 10, ExpPerLevel = 50;
		static readonly long[] SpinRewards = { 1000, 5000, 2000, 10000, 3000, 20000, 1000, 50000, 2000, 5000, 3000, 100000, 1000, 10000, 2000, 500000 };
		const int SpinCooldownSeconds = 3600;
		static readonly long[] DailyPrizes = { 1000000, 500000, 200000 };
		static readonly long[] WeeklyPrizes = { 5000000, 2500000, 1000000 };
		const int CityRingPlaces = 5, LeaderRows = 10;
		const long FriendChips = 10000, PromoChips = 100000;
		static readonly string[] IapIds = { "chips_1", "chips_2", "chips_3", "chips_4", "chips_5", "chips_6" };
		static readonly string[] IapPrices = { "0.99", "4.99", "9.99", "19.99", "49.99", "99.99" };
		static readonly long[] IapRewards = { 100000, 600000, 1300000, 2800000, 7500000, 16000000 };
		static readonly int[] IapVipPoints = { 1, 5, 10, 20, 50, 100 };
		static readonly string[] IapFeats = { null, null, "M", null, null, "B" };
		static readonly string[] TournamentNames = { "PUMPJACK_GOLD", "HIGH_ROLLER", "RAMPAGE", "MEGA_STACK", "SHARK", "PUMPJACK_PRO" };
		const int MedalRings = 7, TournamentPlayers = 4;

		readonly GameServer server;
		public readonly Random Rng = new Random();
		readonly List<User> users = new List<User>();
		readonly List<Room> rooms = new List<Room>();
		readonly Dictionary<string, long> promos = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, User> fbTokens = new Dictionary<string, User>();
		readonly HashSet<string> orders = new HashSet<string>();
		public readonly Dictionary<string, long> Jackpots = new Dictionary<string, long>();
		readonly Dictionary<string, List<KeyValuePair<User, long>>> jackpotWinners = new Dictionary<string, List<KeyValuePair<User, long>>>();
		long day = -1;
		int mailCount;

		public World(GameServer server, string[] promoCodes)
		{
			this.server = server;
			foreach (string code in promoCodes) {
				string[] parts = code.Split('=');
				long amt;
				promos[parts[0]] = parts.Length > 1 && long.TryParse(parts[1], out amt) ? amt : PromoChips;
			}
			for (int c = 0; c < Cities.Length; c++) {
				Jackpots[Cities[c]] = JackpotSeed(Cities[c]);
				jackpotWinners[Cities[c]] = new List<KeyValuePair<User, long>>();
				for (int n = 1; n <= RoomsPerCity; n++)
					rooms.Add(new Room(server, Cities[c] + ":" + n, Cities[c], Stakes[c], n <= RoomsPerCity / 2 ? 0 : 1));
			}
		}

		public static long JackpotSeed(string city)
		{
			return Stakes[Array.IndexOf(Cities, city)] * 100;
		}

		static long Today()
		{
			return (long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalDays;
		}

		// weeks start on Monday; day 0 was a Thursday
		static long Week(long day)
		{
			return (day + 3) / 7;
		}

		static int DayLeft()
		{
			return (int)((Today() + 1) * 86400 - (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds);
		}

		static int WeekLeft()
		{
			return (int)(((Week(Today()) + 1) * 7 - 3) * 86400 - (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds);
		}

		/// <summary>At a new day the daily records start over.</summary>
		public void RollDay()
		{
			long today = Today();
			if (today == day)
				return;
			if (day >= 0) {
				bool newWeek = Week(today) != Week(day);
				foreach (User u in users) {
					u.DailyScore = 0;
					if (newWeek)
						u.WeeklyScore = 0;
					u.CityScore.Clear();
					u.Missions = new int[6];
					u.Collected = new bool[7];
					u.SentChips.Clear();
				}
			}
			day = today;
		}

		string NextMailId()
		{
			return "m" + ++mailCount;
		}

		static bool Older(string version, string than)
		{
			string[] a = (version ?? "").Split('.'), b = than.Split('.');
			for (int i = 0; i < b.Length; i++) {
				int x, y = int.Parse(b[i]);
				if (i >= a.Length || !int.TryParse(a[i], out x))
					return true;
				if (x != y)
					return x < y;
			}
			return false;
		}

		public User Find(string userId)
		{
			return users.Find(u => u.Id == userId);
		}

		User NewUser()
		{
			int n = users.Count + 1;
			User u = new User { Id = "u" + n, Token = Guid.NewGuid().ToString("N"), Code = "WBC" + (100000 + n), Nick = "Guest" + n };
			users.Add(u);
			return u;
		}

		static void Push(User u, string route, object body)
		{
			if (u.Session != null)
				u.Session.Push(route, body);
		}

		static string Grade(User u)
		{
			return Grades[GradeIndex(u)];
		}

		static int GradeIndex(User u)
		{
			int i = 0;
			while (i + 1 < Grades.Length && u.VipPoint >= GradePoints[i + 1])
				i++;
			return i;
		}

		static decimal Rate(User u)
		{
			return GradeRates[GradeIndex(u)];
		}

		static string Text(decimal d)
		{
			return d.ToString(CultureInfo.InvariantCulture);
		}

		// ---- accounts ----

		public object Login(Session s, string route, JObject req)
		{
			if (Older(GameServer.Str(req, "appVersion"), GameServer.MinVersion))
				return new { errorCode = 401 };
			User u;
			if (route == Routes.LOGIN_TOKEN) {
				u = Find(GameServer.Str(req, "userId"));
				if (u == null || u.Token != GameServer.Str(req, "accessToken"))
					return new { errorCode = 402 };
			}
			else if (route == Routes.LOGIN_FB) {
				string token = GameServer.Str(req, "fbAccessToken") ?? "";
				if (!fbTokens.TryGetValue(token, out u)) {
					u = NewUser();
					LinkFacebook(u, token);
				}
			}
			else {
				string deviceId = GameServer.Str(req, "deviceId") ?? "";
				u = users.Find(x => x.DeviceId == deviceId);
				if (u == null) {
					u = NewUser();
					u.DeviceId = deviceId;
				}
			}
			Attach(s, u);
			Attend(u);
			return UserInfo(u, u);
		}

		void LinkFacebook(User u, string token)
		{
			fbTokens[token] = u;
			u.FbId = (100000000000L + fbTokens.Count).ToString();
		}

		/// <summary>
		/// A second login of the same user sends the old connection EVT_ON_KICK 700 and frees its seat; the old
		/// connection keeps the user for the lobby, and its next join takes the user back the same way.
		/// </summary>
		internal void Attach(Session s, User u)
		{
			if (u.Session != null && u.Session != s) {
				u.Session.Push(Routes.EVT_ON_KICK, new { errorCode = 700 });
				if (u.Room != null)
					u.Room.Leave(u);
			}
			Detach(s);
			s.User = u;
			u.Session = s;
		}

		public void Detach(Session s)
		{
			User u = s.User;
			s.User = null;
			if (u == null || u.Session != s)
				return;
			if (u.Room != null)
				u.Room.Leave(u);
			u.Session = null;
		}

		/// <summary>The first login of a day pays the next attendance reward; a missed day restarts the week.</summary>
		void Attend(User u)
		{
			long today = Today();
			u.IsDailyBonus = u.LastDay != today;
			if (!u.IsDailyBonus)
				return;
			u.Attendance = u.LastDay == today - 1 && u.Attendance < 7 ? u.Attendance + 1 : 1;
			u.LastDay = today;
			u.Chips += AttendanceRewards[u.Attendance - 1];
		}

		public object AssignFacebook(Session s, JObject req)
		{
			string token = GameServer.Str(req, "fbAccessToken") ?? "";
			User owner;
			if (fbTokens.TryGetValue(token, out owner) && owner != s.User) {
				JObject other = JObject.FromObject(UserInfo(owner, owner));
				other["result"] = false;
				return other;
			}
			if (s.User.FbId == null)
				LinkFacebook(s.User, token);
			JObject info = JObject.FromObject(UserInfo(s.User, s.User));
			info["result"] = true;
			return info;
		}

		public object Logout(Session s)
		{
			Detach(s);
			return new { result = true };
		}

		public string HighestRing(User u)
		{
			for (int c = Cities.Length - 1; c >= 0; c--) {
				int rank = CityRank(Cities[c], u);
				if (rank >= 0 && rank < CityRingPlaces)
					return Cities[c];
			}
			return "";
		}

		int CityRank(string city, User u)
		{
			long score = u.Score(u.CityScore, city);
			return score <= 0 ? -1 : users.Count(x => x.Score(x.CityScore, city) > score);
		}

		object UserInfo(User u, User viewer)
		{
			return new {
				userId = u.Id,
				accessToken = u == viewer ? u.Token : null,
				userCode = u.Code,
				nickName = u.Nick,
				fbId = u.FbId,
				chips = u.Chips.ToString(),
				level = u.Level,
				vipLevel = Grade(u),
				vipPoint = u.VipPoint,
				isPromoVisible = promos.Count > 0,
				highestRing = HighestRing(u),
				location = u.Session == null ? "" : u.Room != null ? u.Room.Id : "lobby",
				likesCount = u.Likers.Count,
				isLike = u.Likers.Contains(viewer.Id),
				isFriend = u.Friends.Contains(viewer.Id) || Requested(viewer, u),
				dailyRemainedTime = DayLeft(),
				dailyMission2 = Enumerable.Range(0, 7).Select(i => Mission(u, i)),
				attendance = new {
					reward = AttendanceRewards.Select(r => r.ToString()),
					record = Enumerable.Range(0, 7).Select(i => i < u.Attendance)
				},
				record = new {
					handPlayed = u.Hands,
					generalWinCnt = u.Wins,
					playerSince = u.Since,
					averageWinningPerHand = (u.Hands == 0 ? 0 : u.Won / u.Hands).ToString(),
					biggestWon = u.Biggest.ToString()
				},
				spinRemainedTime = SpinLeft(u),
				isDailyBonus = u.IsDailyBonus
			};
		}

		public object GetUserInfo(User viewer, JObject req)
		{
			User u = Find(GameServer.Str(req, "userId"));
			return u == null ? new { result = false, errorCode = "100" } : UserInfo(u, viewer);
		}

		public object SetNickName(User u, JObject req)
		{
			string nick = (GameServer.Str(req, "nickName") ?? "").Trim();
			bool ok = nick.Length > 0 && nick.Length <= 20;
			if (ok)
				u.Nick = nick;
			return new { result = ok };
		}

		// ---- friends, likes and mail ----

		static bool Requested(User from, User to)
		{
			return to.Mails.Exists(m => m.Category == 0 && m.From == from);
		}

		static void MakeFriends(User a, User b)
		{
			a.Friends.Add(b.Id);
			b.Friends.Add(a.Id);
			a.Mails.RemoveAll(m => m.Category == 0 && m.From == b);
			b.Mails.RemoveAll(m => m.Category == 0 && m.From == a);
		}

		public object SetLike(User u, JObject req)
		{
			User f = Find(GameServer.Str(req, "friendId"));
			if (f == null || f == u || !f.Likers.Add(u.Id))
				return new { result = false };
			if (u.Room != null && u.Room == f.Room)
				u.Room.Push(Routes.EVT_ON_LIKE, new { src = u.Id, dst = f.Id });
			return new { result = true };
		}

		public object RequestFriend(User u, JObject req)
		{
			User f = Find(GameServer.Str(req, "friendId"));
			if (f == null || f == u || u.Friends.Contains(f.Id) || Requested(u, f))
				return new { result = false };
			if (Requested(f, u))
				MakeFriends(u, f);
			else
				f.Mails.Add(new Mail { Id = NextMailId(), Category = 0, From = u });
			return new { result = true };
		}

		public object GetFriends(User u)
		{
			return u.Friends.Select(Find).OrderBy(f => f.Nick).Select(f => new {
				userId = f.Id,
				fbId = f.FbId,
				nickName = f.Nick,
				level = f.Level,
				location = f.Session == null ? "" : f.Room != null ? f.Room.Id : "lobby",
				canSendChips = !u.SentChips.Contains(f.Id)
			});
		}

		/// <summary>Free chips to a friend, once a day each; they arrive as mail.</summary>
		public object SendChips(User u, JObject req)
		{
			User f = Find(GameServer.Str(req, "friendId"));
			if (f == null || !u.Friends.Contains(f.Id) || !u.SentChips.Add(f.Id))
				return new { result = false };
			f.Mails.Add(new Mail { Id = NextMailId(), Category = 1, From = u, Amt = FriendChips });
			return new { result = true };
		}

		/// <summary>Friend chips grow by the receiver's VIP friend-gift rate.</summary>
		static decimal MailRate(Mail m, User to)
		{
			return m.Category == 1 ? Rate(to) : 1m;
		}

		public object GetMessages(User u)
		{
			if (u.Mails.Count == 0)
				return "{}";
			return u.Mails.Select(m => new {
				mailId = m.Id,
				category = m.Category,
				userInfo = new {
					userId = m.From.Id,
					fbId = m.From.FbId,
					nickName = m.From.Nick,
					level = m.From.Level,
					msg = "",
					amt = m.Amt.ToString(),
					bonusRate = MailRate(m, u) == 1m ? "-1" : Text(MailRate(m, u)),
					totalAmt = ((long)(m.Amt * MailRate(m, u))).ToString()
				}
			});
		}

		/// <summary>rcv true accepts a friend request or collects chips; rcv false ignores a friend request.</summary>
		bool Receive(User u, Mail m, bool rcv)
		{
			if (m.Category == 0) {
				if (rcv)
					MakeFriends(u, m.From);
			}
			else if (rcv)
				u.Chips += (long)(m.Amt * MailRate(m, u));
			else
				return false;
			u.Mails.Remove(m);
			return true;
		}

		public object ReceiveMessage(User u, JObject req)
		{
			Mail m = u.Mails.Find(x => x.Id == GameServer.Str(req, "mailId"));
			bool ok = m != null && Receive(u, m, req.Value<bool?>("rcv") == true);
			return new { result = ok, chips = u.Chips.ToString() };
		}

		public object ReceiveAllMessages(User u, JObject req)
		{
			bool friends = GameServer.Str(req, "type") == "reqFriend";
			foreach (Mail m in u.Mails.Where(x => (x.Category == 0) == friends).ToList())
				Receive(u, m, true);
			return new { result = true, chips = u.Chips.ToString() };
		}

		// ---- rewards ----

		public object PromoCode(User u, JObject req)
		{
			string code = (GameServer.Str(req, "code") ?? "").Trim();
			long amt = 0;
			string error = code.Length == 0 ? "503" : !promos.TryGetValue(code, out amt) ? "501" : !u.Promos.Add(code) ? "502" : null;
			if (error != null)
				return new { result = false, errorCode = error, amt = "0" };
			u.Chips += amt;
			return new { result = true, errorCode = "", amt = amt.ToString(), chips = u.Chips.ToString() };
		}

		/// <summary>Missions 0-5 are hands played at each city's tables, 6 is all six done.</summary>
		object Mission(User u, int i)
		{
			int max = i < 6 ? MissionHands : 6;
			int cur = Math.Min(max, i < 6 ? u.Missions[i] : u.Missions.Count(m => m >= MissionHands));
			return new {
				idx = i,
				amt = MissionRewards[i].ToString(),
				currPoint = cur,
				maxPoint = max,
				isCollected = u.Collected[i],
				isCollectable = !u.Collected[i] && cur >= max
			};
		}

		public object CollectMission(User u, JObject req)
		{
			int i = (int)GameServer.Num(req, "idx");
			bool ok = i >= 0 && i < 7 && !u.Collected[i] && (i < 6 ? u.Missions[i] >= MissionHands : u.Missions.All(m => m >= MissionHands));
			if (!ok)
				return new { result = false, amt = "0" };
			u.Collected[i] = true;
			u.Chips += MissionRewards[i];
			return new { result = true, amt = MissionRewards[i].ToString(), chips = u.Chips.ToString() };
		}

		static int SpinLeft(User u)
		{
			return Math.Max(0, (int)Math.Ceiling((u.NextSpin - DateTime.UtcNow).TotalSeconds));
		}

		/// <summary>One of 16 wheel slots, times the VIP spin rate; then the wheel rests an hour.</summary>
		public object Spin(User u)
		{
			if (SpinLeft(u) > 0)
				return new { result = false, selectedReward = "0", bonusRate = "1", totalReward = "0", idx = 0, spinRemainedTime = SpinLeft(u) };
			int idx = Rng.Next(SpinRewards.Length);
			long total = (long)(SpinRewards[idx] * Rate(u));
			u.Chips += total;
			u.NextSpin = DateTime.UtcNow.AddSeconds(SpinCooldownSeconds);
			return new {
				result = true,
				selectedReward = SpinRewards[idx].ToString(),
				bonusRate = Text(Rate(u)),
				totalReward = total.ToString(),
				idx,
				chips = u.Chips.ToString(),
				spinRemainedTime = SpinLeft(u)
			};
		}

		public object VipRecords()
		{
			return Enumerable.Range(0, Grades.Length).Select(i => new {
				grade = Grades[i],
				point = GradePoints[i],
				maxPoint = GradePoints[i + 1] - 1,
				coinPurchaseBonus = Text(GradeRates[i]),
				dailyBonus = Text(GradeRates[i]),
				spinBonus = Text(GradeRates[i]),
				friendGiftBonus = Text(GradeRates[i])
			});
		}

		// ---- chip store ----

		object Iap(User u, int i)
		{
			return new {
				productId = IapIds[i],
				price = IapPrices[i],
				reward = IapRewards[i].ToString(),
				bonusRate = Text(Rate(u)),
				totalReward = ((long)(IapRewards[i] * Rate(u))).ToString(),
				vipPoint = IapVipPoints[i],
				feat = IapFeats[i]
			};
		}

		public object IapList(User u)
		{
			return Enumerable.Range(0, IapIds.Length).Select(i => Iap(u, i));
		}

		/// <summary>Credits a product once per order id, with the VIP purchase rate, and adds its VIP points.</summary>
		public object Purchase(User u, JObject req)
		{
			int i = Array.IndexOf(IapIds, GameServer.Str(req, "productId") ?? GameServer.Str(req, "sku"));
			string order = GameServer.Str(req, "orderId");
			if (i < 0 || string.IsNullOrEmpty(order) || !orders.Add(order))
				return new { result = false, errorCode = "901", chips = u.Chips.ToString() };
			JObject reply = JObject.FromObject(Iap(u, i));
			u.Chips += (long)(IapRewards[i] * Rate(u));
			u.VipPoint += IapVipPoints[i];
			reply["result"] = true;
			reply["chips"] = u.Chips.ToString();
			reply["vipLevel"] = Grade(u);
			return reply;
		}

		// ---- lobby ----

		public object Groups()
		{
			return Cities.Select((c, i) => new { city = c, stake = Stakes[i].ToString() });
		}

		public Room FindRoom(string roomId)
		{
			return rooms.Find(r => r.Id == roomId);
		}

		public IEnumerable<Room> CityRooms(string city)
		{
			return rooms.Where(r => r.City == city);
		}

		public object RoomList(JObject req)
		{
			string stake = GameServer.Str(req, "stake");
			return rooms.Where(r => r.Stake.ToString() == stake).Select(r => r.Info());
		}

		public object Scoreboard(JObject req)
		{
			Room r = FindRoom(GameServer.Str(req, "roomId"));
			return r == null ? new List<object>() : r.History;
		}

		public object Notice()
		{
			return new {
				clientVersion = GameServer.ClientVersion,
				noticeList = new[] {
					new { img = "notice_event", url = "https://example.com/event" },
					new { img = "notice_update", url = "https://example.com/update" }
				}
			};
		}

		/// <summary>Errors: 100 not signed in, 604 no such room, 602 chips under the table minimum, 601 table full.</summary>
		public object JoinRoom(User u, JObject req)
		{
			Room r = FindRoom(GameServer.Str(req, "roomId"));
			string error = r == null ? "604" : u.Room == r ? null : u.Chips < r.Min ? "602" : r.IsFull ? "601" : null;
			if (error != null)
				return new { result = false, errorCode = error };
			if (u.Room != r) {
				if (u.Room != null)
					u.Room.Leave(u);
				r.Join(u);
			}
			return new { result = true };
		}

		// ---- leaderboards ----

		List<User> Ranked(Func<User, long> score)
		{
			return users.Where(u => score(u) > 0).OrderByDescending(score).Take(LeaderRows).ToList();
		}

		static object Row(User u, int grade, long score, string prize)
		{
			return new {
				userId = u.Id,
				fbId = u.FbId,
				nickName = u.Nick,
				level = u.Level,
				grade,
				score = score.ToString(),
				tier = Grade(u),
				prize
			};
		}

		static List<object> Rows(List<User> ranked, Func<User, long> score, Func<int, string> prize)
		{
			return ranked.Select((u, i) => Row(u, i, score(u), prize(i))).ToList();
		}

		public object Leaders()
		{
			Func<User, long> daily = u => u.DailyScore, weekly = u => u.WeeklyScore, chips = u => u.Chips, likes = u => u.Likers.Count;
			return new {
				dailyRemainedTime = DayLeft(),
				weeklyRemainedTime = WeekLeft(),
				dailyLeaders = Rows(Ranked(daily), daily, i => (i < 3 ? DailyPrizes[i] : 0).ToString()),
				weeklyLeaders = Rows(Ranked(weekly), weekly, i => (i < 3 ? WeeklyPrizes[i] : 0).ToString()),
				globalLeaders = Rows(Ranked(chips), chips, i => "0"),
				likesLeaders = Rows(Ranked(likes), likes, i => "0")
			};
		}

		/// <summary>Winnings at a city's tables today: the asker's own row first, then the top rows; prize is how many places earn the ring.</summary>
		public object CityLeaders(User u, JObject req)
		{
			string city = GameServer.Str(req, "city");
			Func<User, long> score = x => x.Score(x.CityScore, city);
			List<User> ranked = Ranked(score);
			if (ranked.Count == 0)
				return "{}";
			List<object> rows = Rows(ranked, score, i => CityRingPlaces.ToString());
			rows.Insert(0, Row(u, CityRank(city, u), score(u), CityRingPlaces.ToString()));
			return rows;
		}

		// ---- jackpot ----

		public object JackpotInfo(JObject req)
		{
			string city = GameServer.Str(req, "city");
			if (!Jackpots.ContainsKey(city ?? ""))
				return new { result = false };
			List<KeyValuePair<User, long>> wins = jackpotWinners[city].OrderByDescending(w => w.Value).Take(LeaderRows).ToList();
			return new {
				city,
				point = Jackpots[city].ToString(),
				leaders = wins.Select((w, i) => Row(w.Key, i, w.Value, "0"))
			};
		}

		/// <summary>Pays the city's jackpot to u and starts it again from its seed.</summary>
		public long WinJackpot(User u, string city)
		{
			long amt = Jackpots[city];
			u.Chips += amt;
			Jackpots[city] = JackpotSeed(city);
			jackpotWinners[city].Add(new KeyValuePair<User, long>(u, amt));
			foreach (User x in users)
				if (x.Room != null)
					Push(x, Routes.EVT_ON_BROADCAST, new { msg = u.Nick + " won the " + city.Replace("_", " ") + " jackpot: $" + amt, time = 5 });
			return amt;
		}

		/// <summary>A settled hand: records, leaderboards, the city's mission and experience (level-ups pay chips and VIP points).</summary>
		public void Played(User u, string city, long staked, long back, bool generalWin)
		{
			long net = back - staked;
			u.Hands++;
			if (generalWin)
				u.Wins++;
			if (net > 0) {
				u.Won += net;
				u.DailyScore += net;
				u.WeeklyScore += net;
				u.CityScore[city] = u.Score(u.CityScore, city) + net;
				u.Biggest = Math.Max(u.Biggest, net);
			}
			int c = Array.IndexOf(Cities, city);
			if (u.Missions[c] < MissionHands && ++u.Missions[c] == MissionHands)
				Push(u, Routes.EVT_ON_MISSION, new { idx = "4" });
			u.Exp += ExpPerHand;
			while (u.Exp >= u.Level * ExpPerLevel) {
				u.Exp -= u.Level * ExpPerLevel;
				u.Level++;
				long amt = u.Level * 10000L;
				u.Chips += amt;
				u.VipPoint += u.Level;
				Push(u, Routes.EVT_ON_LEVELUP, new { amt = amt.ToString(), level = u.Level, vip = u.Level });
			}
		}

		// ---- tournaments ----

		static long BuyIn(int t, int rings)
		{
			return Stakes[t] * 100 * rings;
		}

		static long Prize(int t, int round, int grade)
		{
			long[] perRing = round == 1 ? new long[] { 3, 2, 1 } : new long[] { 10, 5, 2 };
			return Stakes[t] * 100 * perRing[grade - 1];
		}

		/// <summary>Each tournament with the user's round-2 buy-in once qualified, else null.</summary>
		public object Tournaments(User u)
		{
			return TournamentNames.Select((name, t) => new {
				name,
				buyInList = new[] { 1, 3, 5, 7 }.Select(r => BuyIn(t, r).ToString()),
				roundInfoList = new[] { 1, 2 }.Select(round => new[] { 1, 2, 3 }.Select(g => Prize(t, round, g).ToString())),
				round2BuyIn = u.Qualified.ContainsKey(name) ? BuyIn(t, u.Qualified[name]).ToString() : null
			});
		}

		public object TournamentLeaders(JObject req)
		{
			string name = GameServer.Str(req, "city");
			Func<User, long> score = u => u.Score(u.TournamentWon, name);
			return Rows(Ranked(score), score, i => "0");
		}

		/// <summary>
		/// Round 1 takes a buy-in for 1, 3, 5 or 7 rings; a top-3 finish pays that many times the round's prize and
		/// qualifies for round 2, which costs the same and adds the rings toward a medal.
		/// </summary>
		public object TournamentBuyIn(User u, JObject req)
		{
			string name = GameServer.Str(req, "tournamentName");
			int t = Array.IndexOf(TournamentNames, name);
			int round = (int)GameServer.Num(req, "round");
			int rings = 0;
			if (round == 1)
				rings = (int)GameServer.Num(req, "betRingCnt");
			else if (round == 2)
				u.Qualified.TryGetValue(name ?? "", out rings);
			string error = t < 0 ? "901" : Array.IndexOf(new[] { 1, 3, 5, 7 }, rings) < 0 ? "903" : u.Chips < BuyIn(t, rings) ? "902" : null;
			if (error != null)
				return new { result = false, errorCode = error };
			u.Chips -= BuyIn(t, rings);
			u.Qualified.Remove(name);
			_ = RunTournament(u, t, round, rings);
			return new { result = true, chips = u.Chips.ToString() };
		}

		async Task RunTournament(User u, int t, int round, int rings)
		{
			try {
				for (int position = TournamentPlayers - 1; position >= 0; position--) {
					await server.Delay(GameServer.TournamentStepSeconds);
					lock (server.Gate) {
						Push(u, Routes.EVT_ON_TOURNAMENTWAITING, new { position });
					}
				}
				await server.Delay(GameServer.TournamentStepSeconds);
			}
			catch (OperationCanceledException) {
				return;
			}
			lock (server.Gate) {
				string name = TournamentNames[t];
				int grade = Rng.Next(1, 10);
				long prize = grade <= 3 ? Prize(t, round, grade) * rings : 0;
				int got = 0;
				u.Chips += prize;
				u.TournamentWon[name] = u.Score(u.TournamentWon, name) + prize;
				if (prize > 0 && round == 1)
					u.Qualified[name] = rings;
				if (prize > 0 && round == 2) {
					got = rings;
					u.Rings[name] = (u.Rings.ContainsKey(name) ? u.Rings[name] : 0) + rings;
				}
				int total = u.Rings.ContainsKey(name) ? u.Rings[name] : 0;
				Push(u, Routes.EVT_ON_TOURNAMENTRESULT, new {
					isMedal = got > 0 && total >= MedalRings,
					medalName = name,
					grade,
					prize = prize.ToString(),
					isLast = round == 2,
					getRings = got,
					remainRings = Math.Max(0, MedalRings - total)
				});
			}
		}

		// ---- mini game ----

		/// <summary>One hand against the house from a fresh shoe: bets {P, B, T}, paid as at the tables.</summary>
		public object MiniGame(User u, JObject req)
		{
			long[] bets = { GameServer.Num(req, "P"), GameServer.Num(req, "B"), GameServer.Num(req, "T") };
			long staked = bets.Sum();
			if (bets.Any(b => b < 0) || !Rules.CanBet(u.Chips, staked))
				return new { result = false, pCards = new string[0], bCards = new string[0], winner = "", chips = u.Chips.ToString(), winAmt = "0" };
			List<string> shoe = Rules.NewShoe(Rng, 8), p = new List<string>(), b = new List<string>();
			Rules.Deal(() => { string c = shoe[0]; shoe.RemoveAt(0); return c; }, p, b);
			string winner = Rules.Winner(Rules.HandValue(p), Rules.HandValue(b));
			long back = 0;
			for (int i = 0; i < 3; i++)
				back += Rules.Payout(Rules.Spots[i], bets[i], winner, false, false);
			u.Chips += back - staked;
			return new { result = true, pCards = p, bCards = b, winner, chips = u.Chips.ToString(), winAmt = Math.Max(0, back - staked).ToString() };
		}
	}
}

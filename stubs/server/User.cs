// Stand-in for the game's server: one player's account and in-memory state.
using System;
using System.Collections.Generic;

namespace Server {
	class User {
		public string Id, Token, Code, Nick, FbId, DeviceId, ItemName;
		public long Chips = GameServer.StartChips;
		public int Level = 1, Exp, VipPoint;
		public long Since = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		public int Hands, Wins, WinStreak, Attendance;
		public long Won, Biggest, DailyScore, WeeklyScore, LastDay = -1;
		public bool IsDailyBonus;
		public DateTime NextSpin = DateTime.MinValue;
		public int[] Missions = new int[6];
		public bool[] Collected = new bool[7];
		public readonly Dictionary<string, long> CityScore = new Dictionary<string, long>();
		public readonly Dictionary<string, long> TournamentWon = new Dictionary<string, long>();
		public readonly Dictionary<string, int> Rings = new Dictionary<string, int>();
		public readonly Dictionary<string, int> Qualified = new Dictionary<string, int>();
		public readonly HashSet<string> Likers = new HashSet<string>();
		public readonly HashSet<string> Friends = new HashSet<string>();
		public readonly HashSet<string> SentChips = new HashSet<string>();
		public readonly HashSet<string> Promos = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public readonly List<Mail> Mails = new List<Mail>();
		public Session Session;
		public Room Room;

		public long Score(Dictionary<string, long> scores, string key)
		{
			long score;
			return scores.TryGetValue(key, out score) ? score : 0;
		}
	}
}

// Stand-in for the game's server: a message in a player's mailbox (0 friend request, 1 friend chips,
// 3 daily and 4 weekly leaderboard prizes).
namespace Server {
	class Mail {
		public string Id;
		public int Category;
		public User From;
		public string Msg = "";
		public long Amt;
	}
}

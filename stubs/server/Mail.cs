// Stand-in for the game's server: a message in a player's mailbox (0 friend request, 1 friend chips).
namespace Server {
	class Mail {
		public string Id;
		public int Category;
		public User From;
		public long Amt;
	}
}

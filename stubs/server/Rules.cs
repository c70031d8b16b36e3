// Stand-in for the game's server: the baccarat rules its tables and the mini game deal and pay by.
using System;
using System.Collections.Generic;

namespace Server {
	public static class Rules {
		public const string Ranks = "A23456789TJQK";
		public const string Suits = "shdc";
		public static readonly string[] Spots = { "P", "B", "T", "PP", "BP" };

		/// <summary>A card is rank then suit ("As", "Td"); A counts 1, 2-9 their face, T J Q K 0.</summary>
		public static int CardValue(string card)
		{
			int rank = Ranks.IndexOf(card[0]);
			return rank < 9 ? rank + 1 : 0;
		}

		public static int HandValue(IEnumerable<string> cards)
		{
			int sum = 0;
			foreach (string card in cards)
				sum += CardValue(card);
			return sum % 10;
		}

		/// <summary>The first card of a shoe says how many to burn after it; a zero-valued card burns 10.</summary>
		public static int BurnCount(string firstCard)
		{
			int value = CardValue(firstCard);
			return value == 0 ? 10 : value;
		}

		/// <summary>Player draws on 0-5 and stands on 6-7 (naturals end the hand before this).</summary>
		public static bool PlayerDraws(int playerTotal)
		{
			return playerTotal <= 5;
		}

		/// <summary>playerThird is the value of the player's third card, or -1 when the player stood.</summary>
		public static bool BankerDraws(int bankerTotal, int playerThird)
		{
			if (playerThird < 0)
				return bankerTotal <= 5;
			switch (bankerTotal) {
				case 0: case 1: case 2: return true;
				case 3: return playerThird != 8;
				case 4: return playerThird >= 2 && playerThird <= 7;
				case 5: return playerThird >= 4 && playerThird <= 7;
				case 6: return playerThird == 6 || playerThird == 7;
				default: return false;
			}
		}

		/// <summary>Deals a whole hand in order P, B, P, B, then the third cards by the tableau.</summary>
		public static void Deal(Func<string> draw, List<string> player, List<string> banker)
		{
			player.Add(draw());
			banker.Add(draw());
			player.Add(draw());
			banker.Add(draw());
			int p = HandValue(player), b = HandValue(banker);
			if (p >= 8 || b >= 8)
				return;
			int third = -1;
			if (PlayerDraws(p)) {
				player.Add(draw());
				third = CardValue(player[2]);
			}
			if (BankerDraws(b, third))
				banker.Add(draw());
		}

		public static string Winner(int playerTotal, int bankerTotal)
		{
			return playerTotal > bankerTotal ? "P" : bankerTotal > playerTotal ? "B" : "T";
		}

		public static bool IsPair(IList<string> cards)
		{
			return cards[0][0] == cards[1][0];
		}

		/// <summary>
		/// Chips handed back for a bet of amt on spot where, stake included; 0 when it lost. P pays 1:1, B 0.95:1,
		/// T 8:1, a pair 11:1; P and B bets are returned on a tie.
		/// </summary>
		public static long Payout(string where, long amt, string winner, bool playerPair, bool bankerPair)
		{
			switch (where) {
				case "P": return winner == "P" ? amt * 2 : winner == "T" ? amt : 0;
				case "B": return winner == "B" ? amt + amt * 95 / 100 : winner == "T" ? amt : 0;
				case "T": return winner == "T" ? amt * 9 : 0;
				case "PP": return playerPair ? amt * 12 : 0;
				case "BP": return bankerPair ? amt * 12 : 0;
			}
			return 0;
		}

		/// <summary>A bet must be positive and no more than the chips left.</summary>
		public static bool CanBet(long balance, long amt)
		{
			return amt > 0 && amt <= balance;
		}

		public static List<string> NewShoe(Random rng, int decks)
		{
			List<string> shoe = new List<string>();
			for (int d = 0; d < decks; d++)
				foreach (char suit in Suits)
					foreach (char rank in Ranks)
						shoe.Add(rank + "" + suit);
			for (int i = shoe.Count - 1; i > 0; i--) {
				int j = rng.Next(i + 1);
				string t = shoe[i];
				shoe[i] = shoe[j];
				shoe[j] = t;
			}
			return shoe;
		}
	}
}

using System.Collections.Generic;

namespace JsonClass
{
	public class TournamentInfo
	{
		public string name;
		public string[] buyInList;
		public List<string[]> roundInfoList;
		// the player's round-2 buy-in once placed in round 1, else null
		public string round2BuyIn;
	}
}

/*
 * Player record fields: counts as ints, playerSince as long, amounts as strings.
 */
namespace JsonClass
{
	public class UserRecord
	{
		public int handPlayed;
		public int generalWinCnt;
		public long playerSince;
		public string averageWinningPerHand;
		public string biggestWon;
	}
}

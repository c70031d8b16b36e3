/*
 * A round's outcome: the winner, flags pp and bp, both hand sums, and winner lists with amount
 * lists beside them.
 */
namespace JsonClass
{
	public class GameResult
	{
		public string winner;
		public bool pp;
		public bool bp;
		public int playerSum;
		public int bankerSum;
		public string[] generalWinnerList;
		public string[] generalWinnerAmtList;
		public string[] sideWinnerList;
		public string[] sideWinnerAmtList;
	}
}

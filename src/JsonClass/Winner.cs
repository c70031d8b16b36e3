/*
 * One winner entry: userId, gained amount as a string, and the isMainPot flag.
 */
namespace JsonClass
{
	public class Winner
	{
		public string userId;
		public string gainAmt;
		public bool isMainPot;
	}
}

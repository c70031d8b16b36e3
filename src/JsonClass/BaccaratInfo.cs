/*
 * One round's data: both hands' card strings, the winner, and chip and win amounts.
 */
namespace JsonClass
{
	public class BaccaratInfo
	{
		public bool result;
		public string[] pCards;
		public string[] bCards;
		public string winner;
		public string chips;
		public string winAmt;
	}
}

namespace JsonClass
{
	public class BaccaratInfo
	{
		public string[] pCards;
		public string[] bCards;
		public string winner;
		public string chips;
		public string winAmt;
	}
}

/*
 * Card strings for the two hands, pCards and bCards, and nothing else.
 */
namespace JsonClass
{
	public class Cards
	{
		public string[] pCards;
		public string[] bCards;
	}
}

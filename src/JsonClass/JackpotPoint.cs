/*
 * A jackpot point value for a city, with both held as strings.
 */
namespace JsonClass
{
	public class JackpotPoint
	{
		public string city;
		public string point;
	}
}

/*
 * A third card: the side named in where, with its card strings.
 */
namespace JsonClass
{
	public class ThirdCard
	{
		public string where;
		public string[] card;
	}
}

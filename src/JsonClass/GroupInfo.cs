/*
 * A lobby group, given by a city and a stake, both held as strings.
 */
namespace JsonClass
{
	public class GroupInfo
	{
		public string city;
		public string stake;
	}
}

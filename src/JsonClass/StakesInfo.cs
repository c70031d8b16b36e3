/*
 * A stake tier's name with its minimum and maximum buy-in, held as strings.
 */
namespace JsonClass
{
	public class StakesInfo
	{
		public string name;
		public string buyinMin;
		public string buyinMax;
	}
}

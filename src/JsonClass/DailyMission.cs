/*
 * One daily mission: its index, an amount, point progress and two collection flags.
 */
namespace JsonClass
{
	public class DailyMission
	{
		public int idx;
		public string amt;
		public int currPoint;
		public int maxPoint;
		public bool isCollected;
		public bool isCollectable;
	}
}

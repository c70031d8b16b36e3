/*
 * A table's settings: id, city, stake, limits, uncover mode, and three integer timings for betting
 * and uncovering.
 */
namespace JsonClass
{
	public class TableInfo
	{
		public string roomId;
		public string city;
		public string stake;
		public string min;
		public string max;
		public int uncoverMode;
		public int bettingTime;
		public int uncoverTimeA;
		public int uncoverTimeB;
	}
}

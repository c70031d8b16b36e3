/*
 * Two remaining-time counts and four leader lists: daily, weekly, global and likes.
 */
namespace JsonClass
{
	public class LeaderboardInfo
	{
		public int dailyRemainedTime;
		public int weeklyRemainedTime;
		public LeadersList[] dailyLeaders;
		public LeadersList[] weeklyLeaders;
		public LeadersList[] globalLeaders;
		public LeadersList[] likesLeaders;
	}
}

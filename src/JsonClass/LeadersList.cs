/*
 * One leaderboard row: ids, nickname, level, grade, score, tier and prize.
 */
namespace JsonClass
{
	public class LeadersList
	{
		public string userId;
		public string fbId;
		public string nickName;
		public int level;
		public int grade;
		public string score;
		public string tier;
		public string prize;
	}
}

/*
 * The player profile that Config.USER holds: identity and access token, chips and VIP standing,
 * likes and social flags, bonus timers, and nested mission, attendance and record objects. Chips
 * and vipLevel are strings, while vipPoint and likesCount are ints.
 */
namespace JsonClass
{
	public class UserInfo
	{
		public string userId;
		public string accessToken;
		public string userCode;
		public string nickName;
		public string fbId;
		public string chips;
		public int level;
		public string vipLevel;
		public int vipPoint;
		public bool isPromoVisible;
		public string highestRing;
		public string location;
		public int likesCount;
		public bool isLike;
		public bool isFriend;
		public int dailyRemainedTime;
		public int spinRemainedTime;
		public bool isDailyBonus;
		public DailyMission[] dailyMission2;
		public Attendance attendance;
		public UserRecord record;
	}
}

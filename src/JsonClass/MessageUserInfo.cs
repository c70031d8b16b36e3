/*
 * A mail sender's details: ids, nickname, level, message text and amount strings.
 */
namespace JsonClass
{
	public class MessageUserInfo
	{
		public string userId;
		public string fbId;
		public string nickName;
		public int level;
		public string msg;
		public string amt;
		public string bonusRate;
		public string totalAmt;
	}
}

/*
 * A mail entry: its id, a numeric category and the sender's details.
 */
namespace JsonClass
{
	public class MessageItem
	{
		public string mailId;
		public int category;
		public MessageUserInfo userInfo;
	}
}

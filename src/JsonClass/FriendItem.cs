/*
 * One friend entry: ids, nickname, level, location and a chip-sending flag.
 */
namespace JsonClass
{
	public class FriendItem
	{
		public string userId;
		public string fbId;
		public string nickName;
		public int level;
		public string location;
		public bool canSendChips;
	}
}

/*
 * A user at a table: ids, nickname, chips, level, an in-game flag, an item name and the highest
 * ring.
 */
namespace JsonClass
{
	public class InGameUser
	{
		public string userId;
		public string nickName;
		public string fbId;
		public string chips;
		public int level;
		public bool isInGame;
		public string itemName;
		public string highestRing;
	}
}

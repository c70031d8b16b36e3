/*
 * Plain data holder with a lobby user's userId and fbId.
 */
namespace JsonClass
{
	public class UserInfoInLobby
	{
		public string userId;
		public string fbId;
	}
}

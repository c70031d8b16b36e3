/*
 * A lobby room listing: id, city, stake, limits, uncover mode and the users in the room.
 */
namespace JsonClass
{
	public class RoomInfo
	{
		public string roomId;
		public string city;
		public string stake;
		public string min;
		public string max;
		public int uncoverMode;
		public UserInfoInLobby[] userList;
	}
}

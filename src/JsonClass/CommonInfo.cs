/*
 * A client version string and an array of notice items, each with an image and a link.
 */
namespace JsonClass
{
	public class CommonInfo
	{
		public string clientVersion;
		public NoticeItem[] noticeList;
	}
}

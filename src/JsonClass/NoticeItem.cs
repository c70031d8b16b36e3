/*
 * A notice's image reference and link, both held as strings.
 */
namespace JsonClass
{
	public class NoticeItem
	{
		public string img;
		public string url;
	}
}

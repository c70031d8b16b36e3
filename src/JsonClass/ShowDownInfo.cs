/*
 * Has no fields; every instance is empty.
 */
namespace JsonClass
{
	public class ShowDownInfo
	{
	}
}

/*
 * Declares no fields, so an instance of it carries no data.
 */
namespace JsonClass
{
	public class ResultCards
	{
	}
}

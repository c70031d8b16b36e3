/*
 * Attendance data as two arrays: reward strings and bool record flags.
 */
namespace JsonClass
{
	public class Attendance
	{
		public string[] reward;
		public bool[] record;
	}
}

/*
 * A tournament outcome: medal flag and name, grade, prize, a last flag, and rings gained and left.
 */
namespace JsonClass
{
	public class TournamentResult
	{
		public bool isMedal;
		public string medalName;
		public int grade;
		public string prize;
		public bool isLast;
		public int getRings;
		public int remainRings;
	}
}

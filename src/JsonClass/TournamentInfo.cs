using System.Collections.Generic;

namespace JsonClass
{
	public class TournamentInfo
	{
		public string name;
		public string[] buyInList;
		public List<string[]> roundInfoList;
	}
}

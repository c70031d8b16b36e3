/*
 * VIP grade, point progress out of maxPoint, and bonus values kept as strings.
 */
namespace JsonClass
{
	public class VipRecord
	{
		public string grade;
		public int point;
		public int maxPoint;
		public string coinPurchaseBonus;
		public string dailyBonus;
		public string spinBonus;
		public string friendGiftBonus;
	}
}

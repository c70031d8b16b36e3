/*
 * One store product: its id, price, reward amounts, bonus rate, VIP points and feat.
 */
namespace JsonClass
{
	public class IapInfo
	{
		public string productId;
		public string price;
		public string reward;
		public string bonusRate;
		public string totalReward;
		public int vipPoint;
		public string feat;
	}
}

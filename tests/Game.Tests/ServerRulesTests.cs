using System.Collections.Generic;
using Server;
using Xunit;

public class ServerRulesTests {
	[Fact]
	public void HandValueKeepsTheLastDigitAndFacesCountZero()
	{
		Assert.Equal(5, Rules.HandValue(new[] { "7s", "8h" }));
		Assert.Equal(1, Rules.HandValue(new[] { "Kd", "Tc", "Ah" }));
		Assert.Equal(10, Rules.BurnCount("Qs"));
		Assert.Equal(6, Rules.BurnCount("6d"));
	}

	[Theory]
	[InlineData(3, 8, false)]
	[InlineData(3, 9, true)]
	[InlineData(4, 1, false)]
	[InlineData(4, 2, true)]
	[InlineData(4, 8, false)]
	[InlineData(5, 3, false)]
	[InlineData(5, 4, true)]
	[InlineData(6, 5, false)]
	[InlineData(6, 6, true)]
	[InlineData(6, 8, false)]
	[InlineData(7, 7, false)]
	[InlineData(2, 8, true)]
	[InlineData(5, -1, true)]
	[InlineData(6, -1, false)]
	public void BankerDrawsByTheTableau(int bankerTotal, int playerThird, bool draws)
	{
		Assert.Equal(draws, Rules.BankerDraws(bankerTotal, playerThird));
	}

	[Fact]
	public void DealStopsOnANaturalAndDrawsByTheRule()
	{
		var cards = new Queue<string>(new[] { "9s", "2h", "Kd", "3c", "4s", "5h" });
		var p = new List<string>();
		var b = new List<string>();
		Rules.Deal(cards.Dequeue, p, b);
		Assert.Equal(2, p.Count);
		Assert.Equal(2, b.Count);

		// player 2+3 = 5 draws a 4; banker 4+1 = 5 draws against a 4
		cards = new Queue<string>(new[] { "2s", "4h", "3d", "Ac", "4s", "5h" });
		p.Clear();
		b.Clear();
		Rules.Deal(cards.Dequeue, p, b);
		Assert.Equal(new[] { "2s", "3d", "4s" }, p);
		Assert.Equal(new[] { "4h", "Ac", "5h" }, b);
		Assert.Equal("P", Rules.Winner(Rules.HandValue(p), Rules.HandValue(b)));
	}

	[Fact]
	public void PayoutsPushOnATieAndTakeBankerCommission()
	{
		Assert.Equal(2000, Rules.Payout("P", 1000, "P", false, false));
		Assert.Equal(1000, Rules.Payout("P", 1000, "T", false, false));
		Assert.Equal(1000, Rules.Payout("B", 1000, "T", false, false));
		Assert.Equal(1950, Rules.Payout("B", 1000, "B", false, false));
		Assert.Equal(0, Rules.Payout("B", 1000, "P", false, false));
		Assert.Equal(9000, Rules.Payout("T", 1000, "T", false, false));
		Assert.Equal(0, Rules.Payout("T", 1000, "B", false, false));
		Assert.Equal(12000, Rules.Payout("PP", 1000, "B", true, false));
		Assert.Equal(0, Rules.Payout("BP", 1000, "B", true, false));
	}

	[Fact]
	public void BetPastTheBalanceIsRefused()
	{
		Assert.True(Rules.CanBet(5000, 5000));
		Assert.False(Rules.CanBet(5000, 5001));
		Assert.False(Rules.CanBet(5000, 0));
	}
}

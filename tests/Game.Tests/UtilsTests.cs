using Xunit;

public class UtilsTests {
	/// <summary>
	/// Up to limit digits show in full; longer ones shorten and truncate, so 999999 gives 999.9K,
	/// not 1M.
	/// </summary>
	[Theory]
	[InlineData("1234567", 7, "1,234,567")]
	[InlineData("1234567", 6, "1.2M")]
	[InlineData("10000", 4, "10K")]
	[InlineData("1000", 2, "1K")]
	[InlineData("999999", 3, "999.9K")]
	[InlineData("", 5, "0")]
	[InlineData(null, 5, "0")]
	public void ChipsShowInFullWithinTheLimitElseAbbreviated(string chips, int limit, string shown)
	{
		Assert.Equal(shown, Utils.ConvertChipsStringToString(chips, limit));
	}

	[Theory]
	[InlineData("AS", 1)]
	[InlineData("9C", 9)]
	[InlineData("TD", 0)]
	[InlineData("KH", 0)]
	public void CardsCountBaccaratValues(string card, int value)
	{
		Assert.Equal(value, Utils.CalcHands(card));
	}
}

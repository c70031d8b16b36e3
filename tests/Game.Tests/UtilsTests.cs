using System;
using System.IO;
using AvoEx;
using Xunit;

public class UtilsAndConfigTests {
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

	[Fact]
	public void SettingsDefaultThenFollowWhatThePopupsSave()
	{
		string old = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid()));
		try {
			Config.LoadSetting();
			Assert.True(Config.SETTING.SOUND && Config.SETTING.VIBRATE && Config.SETTING.CHAT && Config.SETTING.NOTIFICATION && Config.SETTING.TUTORIAL);
			Assert.False(Config.SETTING.ISLANGUAGE_MODIF);
			Assert.Equal(0, Config.SETTING.LANGUAGE);
			Assert.Equal("0/0/0", Config.SETTING.NOTICE_TIME);

			EncryptPrefs.SetInt("VIBRATE", 0);
			EncryptPrefs.SetInt("LANGUAGE", 3);
			EncryptPrefs.SetString("NOTICE", "2024/3/7");
			Config.LoadSetting();
			Assert.False(Config.SETTING.VIBRATE);
			Assert.Equal(3, Config.SETTING.LANGUAGE);
			Assert.Equal("2024/3/7", Config.SETTING.NOTICE_TIME);
		} finally {
			Environment.SetEnvironmentVariable("GAME_PREFS_DIR", old);
		}
	}
}

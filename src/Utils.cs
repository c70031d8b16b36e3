using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Helpers the screens share: chip amounts, grids, timers, avatars and badges.
/// </summary>
public static class Utils
{
	private static readonly string[] CHIP_UNITS = { "K", "M", "B", "T" };
	private static readonly string[] PRIZE_GRADES = { "1ST", "2ND", "3RD" };

	// Digits with thousands separators ("1,234,567") while they fit in digitLimit, else one unit
	// with at most one decimal, cut not rounded ("1.2M", "10K").
	public static string ConvertChipsStringToString(string chips, int digitLimit)
	{
		ulong value = ConvertChipsStringToUlong(chips);
		string digits = value.ToString();

		if(digits.Length <= digitLimit || value < 1000)
			return value.ToString("N0", CultureInfo.InvariantCulture);

		int unit = Math.Min((digits.Length - 1) / 3, CHIP_UNITS.Length);
		ulong divisor = 1;
		for(int i = 0; i < unit; i++)
			divisor *= 1000;

		ulong whole = value / divisor;
		ulong tenth = value % divisor / (divisor / 10);
		string text = whole.ToString("N0", CultureInfo.InvariantCulture);
		if(tenth != 0)
			text += "." + tenth;
		return text + CHIP_UNITS[unit - 1];
	}

	// "", null or anything not a whole number gives 0; "," and "$" are ignored.
	public static ulong ConvertChipsStringToUlong(string chips)
	{
		ulong value = 0;
		if(chips != null)
			ulong.TryParse(chips.Replace(",", string.Empty).Replace("$", string.Empty), out value);
		return value;
	}

	// Children go at once, so rows added right after are the only ones Reposition sees.
	public static void ClearGridList(GameObject grid)
	{
		for(int i = grid.transform.childCount; i > 0; i--)
			NGUITools.Destroy(grid.transform.GetChild(0).gameObject);
	}

	public static void ClearGridList_Fast(GameObject grid)
	{
		grid.transform.DestroyChildren();
	}

	public static void Vibrate()
	{
		if(Config.SETTING.VIBRATE)
			Handheld.Vibrate();
	}

	public static string GetTwoPositionInteger(int n)
	{
		return n.ToString("00");
	}

	// Art is a blank placeholder here: the texture keeps what it has.
	public static IEnumerator SetImage(string url, UITexture texture)
	{
		yield return null;
	}

	public static IEnumerator SetFacebookImage(string fbId, UITexture texture)
	{
		yield return null;
	}

	// Every 4 levels the frame goes up a tier; the stars count the levels within it.
	public static void SetLevelSystem(int level, UISprite spriteEdge, GameObject star1, GameObject star2, GameObject star3)
	{
		int step = Math.Max(level - 1, 0);
		spriteEdge.spriteName = "level_edge_" + Math.Min(step / 4, 9);
		star1.SetActive(step % 4 >= 1);
		star2.SetActive(step % 4 >= 2);
		star3.SetActive(step % 4 >= 3);
	}

	// An empty city hides the ring, e.g. "LAS_VEGAS" shows "ring_lasvegas".
	public static void SetRingAnimation(UISprite spriteRing, UISprite spriteRingEffect, string city)
	{
		bool hasRing = !string.IsNullOrEmpty(city);
		if(hasRing)
			spriteRing.spriteName = "ring_" + city.Replace("_", string.Empty).ToLower();
		spriteRing.gameObject.SetActive(hasRing);
		spriteRingEffect.gameObject.SetActive(hasRing);
	}

	// A "_black" medal (none won yet) has no glow.
	public static void SetMedalEffect(UISprite spriteMedal, UISprite spriteMedalEffect)
	{
		spriteMedalEffect.gameObject.SetActive(spriteMedal.spriteName != null && !spriteMedal.spriteName.EndsWith("_black"));
	}

	// grade 0..2: gold, silver and bronze prize badge.
	public static void SetPrize(int grade, UISprite spritePrizeBox, UISprite spritePrizeInnerBox, UILabel labelGrade)
	{
		spritePrizeBox.spriteName = "prize_box_" + (grade + 1);
		spritePrizeInnerBox.spriteName = "prize_inner_box_" + (grade + 1);
		labelGrade.text = PRIZE_GRADES[grade];
	}

	// Unix time in seconds (milliseconds also taken) as a local date, e.g. "2024/03/07".
	public static string ConvertTimeStampToString(long timeStamp)
	{
		if(timeStamp > 99999999999L)
			timeStamp /= 1000;
		return DateTimeOffset.FromUnixTimeSeconds(timeStamp).LocalDateTime.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
	}

	// Baccarat value of a card code, rank first: A is 1, 2-9 their face, T/J/Q/K and others 0.
	public static int CalcHands(string card)
	{
		if(string.IsNullOrEmpty(card))
			return 0;
		return "A23456789".IndexOf(card[0]) + 1;
	}
}

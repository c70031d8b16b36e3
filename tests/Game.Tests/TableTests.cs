/*
 * Drives a live game through GameFixture: each test seats the player, clicks handlers by name,
 * advances the game with RunUntil until a condition holds, and checks the live TableManager,
 * GameManager and first seat. Every Click result is expected to be empty.
 */
using Server;
using Xunit;

public class TableTests {
	/// <summary>
	/// Both properties look the live objects up again on each access, so asserts see current state.
	/// </summary>
	static TableManager Table => GameFixture.Live<TableManager>();
	static PrefabUserScript Me => GameFixture.Live<GameManager>().UserObjList[0];

	[Fact]
	public void ABetGoesOnItsSpotAndRebetPlacesItAgainNextRound()
	{
		using (GameFixture game = new GameFixture()) {
			game.SitAtTable();
			Assert.False(GameFixture.Live<GameManager>().objAutoBetCheck.activeSelf);
			Assert.True(game.RunUntil(() => GameManager.isBettingTime), "no betting time");

			Assert.Empty(game.Click("TableManager.OnClickChip", "objChipList1"));
			// The first chip slot must select a 1000 chip, the amount every later bet check
			// expects.
			Assert.Equal(1000UL, Table.selectedChip);
			Assert.Empty(game.Click("TableManager.OnClickBetP"));
			Assert.True(game.RunUntil(() => Me.bettedPlayerAmt == 1000));
			Assert.NotEqual(string.Empty, Table.labelSpotList[0].text);
			Assert.True(Table.objBtnDeal.activeSelf && !Table.objBtnRebet.activeSelf);

			// the next round offers Rebet, which places the same bet
			Assert.True(game.RunUntil(() => !GameManager.isBettingTime, 15f));
			Assert.True(game.RunUntil(() => GameManager.isBettingTime && Table.objBtnRebet.activeSelf, 20f), "no rebet");
			Assert.Empty(game.Click("GameManager.OnClickRebet"));
			Assert.True(game.RunUntil(() => Me.bettedPlayerAmt == 1000));
			Assert.False(Table.objBtnRebet.activeSelf);

			// auto-bet: the next round rebets and deals by itself
			Assert.Empty(game.Click("GameManager.OnClickAutoBet"));
			Assert.True(game.RunUntil(() => !GameManager.isBettingTime, 15f));
			Assert.True(game.RunUntil(() => GameManager.isBettingTime, 20f));
			Assert.True(game.RunUntil(() => Me.bettedPlayerAmt == 1000 && Me.spriteDealtCheck.activeSelf), "no auto-bet");
		}
	}

	[Fact]
	public void ABetPastTheBalanceIsRefusedOnTheTable()
	{
		long chips = GameServer.StartChips;
		// Lowering the starting chips makes the third chip slot exceed the balance; the finally
		// block restores the value for other tests.
		GameServer.StartChips = 500;
		try {
			using (GameFixture game = new GameFixture()) {
				game.SitAtTable();
				Assert.True(game.RunUntil(() => GameManager.isBettingTime), "no betting time");

				Assert.Empty(game.Click("TableManager.OnClickChip", "objChipList3"));
				Assert.Empty(game.Click("TableManager.OnClickBetB"));
				Assert.True(Table.objBetMent.activeSelf);
				Assert.Equal(Localization.Get("Text_NotEnoughChips"), Table.labelBetMent.text);
				// The condition never holds, so this runs the game for the whole 0.5 limit, giving
				// a refused bet time to show before isBetting is checked.
				game.RunUntil(() => false, 0.5f);
				Assert.False(Me.isBetting);
			}
		} finally {
			GameServer.StartChips = chips;
		}
	}

	[Fact]
	public void AGiftBoughtInTheShopLandsOnTheSeat()
	{
		using (GameFixture game = new GameFixture()) {
			game.SitAtTable();

			Me.OnClickGift();
			Assert.True(game.RunUntil(GameFixture.Shown<PopupGiftShop>));
			UnityEngine.Transform grid = GameFixture.Live<PopupGiftShop>().gridGiftItem.transform;
			Assert.Equal(6, grid.childCount);
			PrefabGiftItemScript[] items = { grid.GetChild(0).GetComponent<PrefabGiftItemScript>(), grid.GetChild(1).GetComponent<PrefabGiftItemScript>() };

			// Clicking a second item must clear the first item's highlight.
			items[1].OnClickItem();
			items[0].OnClickItem();
			Assert.False(items[1].spriteSelectedImage.gameObject.activeSelf);
			// The balance is read before sending so the 1000 gift cost can be checked afterwards.
			ulong balance = ulong.Parse(GameManager.myBalance);
			Assert.Empty(game.Click("PopupGiftShop.OnClickSend"));

			Assert.True(game.RunUntil(() => Me.spriteGift.spriteName == "gift_01"), "no gift on the seat");
			Assert.Equal((balance - 1000).ToString(), GameManager.myBalance);
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AvoEx;
using Facebook.Unity;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginJobsTests {
	static PopupReconnecting Reconnecting => GameFixture.Live<PopupReconnecting>();
	static GameManager Table => GameFixture.Live<GameManager>();

	static bool Spinner()
	{
		return GameFixture.Shown<PopupReconnecting>() && Reconnecting.objLoading.activeSelf && !Reconnecting.objReconnect.activeSelf;
	}

	static bool RetryButton()
	{
		return GameFixture.Shown<PopupReconnecting>() && Reconnecting.objReconnect.activeSelf && !Reconnecting.objLoading.activeSelf;
	}

	static int Port()
	{
		return new Uri(Config.SERVER_URL).Port;
	}

	static void StartPlay(GameFixture game)
	{
		game.LoginAsGuest();
		Assert.True(game.RunUntil(() => GameFixture.Live<PrefabLobbyTableScript>() != null && GameFixture.Live<PrefabLobbyTableScript>().roomId != null));
		Assert.Empty(game.Click("PrefabLobbyTableScript.StartPlay"));
	}

	static void SitAtTable(GameFixture game)
	{
		StartPlay(game);
		Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene2_GameTable" && Table != null && Table.UserObjList[0].userId == Config.USER.userId), "not seated");
	}

	[Fact]
	public void FacebookLoginReachesTheLobbyAndTheNextStartUsesTheToken()
	{
		using (GameFixture game = new GameFixture()) {
			try {
				Assert.True(game.RunUntil(GameFixture.Shown<PopupLogin>));
				Assert.Empty(game.Click("PopupLogin.OnClickLoginFb"));
				Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby"), "no lobby");
				string userId = Config.USER.userId;
				Assert.NotEmpty(Config.USER.fbId);
				Assert.Equal(userId, EncryptPrefs.GetString("UserId"));

				WbcManager.socket.Close();
				Engine.Reset();
				Config.USER = null;
				SceneManager.LoadSceneAsync("Scene0_Loading");
				Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby"));
				Assert.Equal(userId, Config.USER.userId);
			} finally {
				FB.LogOut();
			}
		}
	}

	[Fact]
	public void LostServerShowsTheSpinnerAndTheGameCarriesOnWhenItIsBack()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			game.Server.Stop();
			Assert.True(game.RunUntil(Spinner), "no spinner");

			// The stand-in comes back with nothing saved, so the saved session is refused and the popup asks.
			GameServer back = GameServer.Start(Port(), null);
			try {
				Assert.True(game.RunUntil(() => !GameFixture.Shown<PopupReconnecting>() && GameFixture.Shown<PopupLogin>(), 15f), "not reconnected");
				Assert.Empty(game.Click("PopupLogin.OnClickPlayGuest"));
				Assert.True(game.RunUntil(() => !GameFixture.Shown<PopupLogin>()));
				Assert.Equal("Scene1_Lobby", GameFixture.Scene);
				Assert.False(GameFixture.Live<WbcManager>().objLoading.activeSelf);
			} finally {
				back.Stop();
			}
		}
	}

	[Fact]
	public void AfterTheAttemptsRunOutTheRetryButtonReconnects()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			game.Server.Stop();
			Assert.True(game.RunUntil(RetryButton, 40f), "no retry button");

			// still down: the retry gives up at once
			Assert.Empty(game.Click("PopupReconnecting.OnClickReconnect"));
			Assert.True(Spinner());
			Assert.True(game.RunUntil(RetryButton), "no retry button again");

			GameServer back = GameServer.Start(Port(), null);
			try {
				Assert.Empty(game.Click("PopupReconnecting.OnClickReconnect"));
				Assert.True(game.RunUntil(() => !GameFixture.Shown<PopupReconnecting>() && GameFixture.Shown<PopupLogin>()), "not reconnected");
			} finally {
				back.Stop();
			}
		}
	}

	[Fact]
	public void TablePushesAreDroppedWhilePausedAndTheTablePlaysOnAfterResume()
	{
		using (GameFixture game = new GameFixture()) {
			SitAtTable(game);
			Assert.True(game.RunUntil(() => GameManager.isBettingTime), "no betting time");

			Assert.Empty(game.Run("pause"));
			game.RunUntil(() => false, (float)GameServer.BettingSeconds + 1f);
			Assert.True(GameManager.isBettingTime);

			Assert.Empty(game.Run("resume"));
			Assert.True(game.RunUntil(() => !GameManager.isBettingTime), "no deal after resume");
			Assert.True(game.RunUntil(() => GameManager.isBettingTime), "no next round after resume");
		}
	}

	[Fact]
	public void PingTimeShowsAsNetworkBars()
	{
		using (GameFixture game = new GameFixture()) {
			StartPlay(game);

			// a slow link: each reply is handled half a second after the frame that asked
			for (int i = 0; i < 40 && (Table == null || Table.spriteNetworkStatueList[2].gameObject.activeSelf); i++) {
				Engine.Frame();
				Thread.Sleep(450);
			}
			UISprite[] bars = Table.spriteNetworkStatueList;
			Assert.False(bars[2].gameObject.activeSelf || bars[3].gameObject.activeSelf);
			Assert.Equal(new Color(1f, 0.31764707f, 0.31764707f), bars[0].color);

			Assert.True(game.RunUntil(() => bars[3].gameObject.activeSelf, 6f), "no four bars");
			Assert.Equal(new Color(1f, 1f, 1f), bars[0].color);
		}
	}

	[Fact]
	public void EveryConfigRouteIsAnsweredByTheServer()
	{
		using (GameFixture game = new GameFixture()) {
			SitAtTable(game);
			// the routes that end the seat or the session go last
			string[] routes = typeof(Config).GetFields(BindingFlags.Public | BindingFlags.Static)
				.Where(f => f.IsLiteral && f.Name.StartsWith("ROUTE_")).Select(f => (string)f.GetRawConstantValue())
				.OrderBy(r => r.StartsWith("connector.") || r == Config.ROUTE_RCV_JOINROOM || r == Config.ROUTE_RCV_LEAVEROOM).ToArray();
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			List<string> answered = new List<string>();
			Console.SetOut(TextWriter.Synchronized(log));
			try {
				foreach (string route in routes) {
					WbcManager.socket.Request(route, null, obj => answered.Add(route));
				}
				game.RunUntil(() => answered.Count == routes.Length);
			} finally {
				Console.SetOut(console);
			}
			Assert.Equal(routes, answered);
			Assert.DoesNotContain("unknown route", log.ToString());
		}
	}

	[Fact]
	public void OneRunGoesFromLoginThroughATableRoundBackToTheLobby()
	{
		using (GameFixture game = new GameFixture()) {
			SitAtTable(game);
			Assert.True(game.RunUntil(() => GameManager.isBettingTime), "no betting time");
			Assert.Empty(game.Click("TableManager.OnClickChip", "objChipList1"));
			Assert.Empty(game.Click("TableManager.OnClickBetP"));
			Assert.True(game.RunUntil(() => Table.UserObjList[0].bettedPlayerAmt == 1000), "no bet");
			Assert.True(game.RunUntil(() => !GameManager.isBettingTime, 10f));
			Assert.True(game.RunUntil(() => GameManager.isBettingTime, 20f), "round did not end");

			Assert.Empty(game.Click("GameManager.OnClickMenuLobby"));
			string chips = "LobbyManager/labelChips: $" + Utils.ConvertChipsStringToString(GameManager.myBalance, 14);
			Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby" && game.Show("LobbyManager").Contains(chips)), "lobby lacks " + chips);
		}
	}
}

/*
 * Checks login and connection handling through GameFixture. The tests cover a Facebook login that
 * the next start repeats, the reconnect popup while the server is down and after it returns, table
 * pushes dropped while paused, and network bars driven by ping time. The reconnect tests stop the
 * fixture's server and start a new GameServer on the port taken from Config.SERVER_URL. They stop
 * it in finally so the port is released.
 */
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

	/// <summary>
	/// True while the reconnect popup shows its loading object and hides its retry object;
	/// RetryButton checks the reverse, so the two cannot both be true.
	/// </summary>
	static bool Spinner()
	{
		return GameFixture.Shown<PopupReconnecting>() && Reconnecting.objLoading.activeSelf && !Reconnecting.objReconnect.activeSelf;
	}

	static bool RetryButton()
	{
		return GameFixture.Shown<PopupReconnecting>() && Reconnecting.objReconnect.activeSelf && !Reconnecting.objLoading.activeSelf;
	}

	/// <summary>
	/// The new server must listen on the same port as Config.SERVER_URL, the address the client
	/// connects to.
	/// </summary>
	static int Port()
	{
		return new Uri(Config.SERVER_URL).Port;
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

				// The second start gets no click, so reaching the lobby with the same userId must
				// come from what the first login saved.
				game.Restart();
				Assert.True(game.RunUntil(() => GameFixture.Scene == "Scene1_Lobby"));
				Assert.Equal(userId, Config.USER.userId);
			} finally {
				// Runs even when an assertion throws, so the Facebook session ends with the test.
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
				// Allows 15 seconds rather than the default for the client to find the new server.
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
			// Waits up to 40 seconds for the automatic attempts to run out and the retry object to
			// replace the spinner.
			Assert.True(game.RunUntil(RetryButton, 40f), "no retry button");

			// still down: the retry gives up at once
			Assert.Empty(game.Click("PopupReconnecting.OnClickReconnect"));
			// Checked without running a frame: the click alone switches the popup back to the
			// spinner.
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
			game.SitAtTable();
			Assert.True(game.RunUntil(() => GameManager.isBettingTime), "no betting time");

			Assert.Empty(game.Run("pause"));
			// Betting time must still be on after BettingSeconds + 1 seconds of frames, showing
			// that the server's end-of-betting push was not acted on while paused.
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
			game.SitAtTable();

			// a slow link: each reply is handled half a second after the frame that asked
			for (int i = 0; i < 40 && Table.spriteNetworkStatueList[2].gameObject.activeSelf; i++) {
				// Runs at most 40 frames, each followed by 450 ms of sleep, and stops once the
				// third bar is hidden.
				Engine.Frame();
				Thread.Sleep(450);
			}
			Func<List<string>> bars = () => game.Show("GameManager").Where(l => l.Contains("/spriteNetworkStatueList")).ToList();
			// Slow replies leave exactly two bar lines, each ending with the same Color text after
			// the bracket.
			Assert.Equal(2, bars().Count);
			Assert.All(bars(), l => Assert.EndsWith("] " + new Color(1f, 0.31764707f, 0.31764707f), l));

			// At normal frame speed four bars must return within 11 seconds, with nothing after
			// the bracket.
			Assert.True(game.RunUntil(() => bars().Count == 4, 11f), "no four bars");
			Assert.All(bars(), l => Assert.EndsWith("]", l));
		}
	}
}

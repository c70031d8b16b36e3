/*
 * Checks start-up with GameFixture: what a guest login stores, a restart that logs in from the
 * saved token, a rejected token that clears the saved user, and a minimum version that stops the
 * game in the loading scene.
 */
using AvoEx;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests {
	[Fact]
	public void GuestLoginLoadsTheLobbyData()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();

			Assert.Equal(Config.USER.userId, EncryptPrefs.GetString("UserId"));
			Assert.Equal(6, Config.GROUP_LIST.Length);
			Assert.NotEmpty(Config.IAP_INFO_LIST);
			Assert.Equal("-1", Config.PREV_PLAYING_TABLE);
		}
	}

	[Fact]
	public void SecondStartLogsInBySavedTokenWithoutThePopup()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			string userId = Config.USER.userId;

			game.Restart();
			bool popup = false;
			// The flag is OR-ed on every frame, so a login popup that opens and closes before the
			// lobby loads still fails the test.
			Assert.True(game.RunUntil(() => {
				popup |= GameFixture.Shown<PopupLogin>();
				return GameFixture.Scene == "Scene1_Lobby";
			}));
			Assert.False(popup);
			Assert.Equal(userId, Config.USER.userId);
		}
	}

	[Fact]
	public void RejectedTokenIsForgottenAndTheLoginPopupShows()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			// Overwriting the saved token makes the restart's token login fail, after which the
			// saved UserId must be empty.
			EncryptPrefs.SetString("AccessToken", "stale");

			game.Restart();
			Assert.True(game.RunUntil(GameFixture.Shown<PopupLogin>));
			Assert.Equal(string.Empty, EncryptPrefs.GetString("UserId"));
		}
	}

	[Fact]
	public void OldAppVersionShowsTheUpgradeMessage()
	{
		using (GameFixture game = new GameFixture()) {
			game.LoginAsGuest();
			// MinVersion is static; it is raised only around this restart and reset to "1.0.0" in
			// finally.
			GameServer.MinVersion = "9.0.0";
			try {
				game.Restart();
				Assert.True(game.RunUntil(GameFixture.Shown<PopupInfo>));
				Assert.Equal("You have to app upgrade.", GameFixture.Live<PopupInfo>().labelMsg.text);
				Assert.False(GameFixture.Shown<PopupLogin>());
				Assert.Equal("Scene0_Loading", GameFixture.Scene);
			} finally {
				GameServer.MinVersion = "1.0.0";
			}
		}
	}
}

using System.Linq;
using UnityEngine;
using Xunit;

public class HostTests {
	[Fact]
	public void MistypedCommandsAreReported()
	{
		Engine.Reset();
		Assert.StartsWith("unknown command: clik", Commands.Run("clik PopupLogin.OnClickPlayGuest").Single());
		Assert.Equal("no live PopupLoggin", Commands.Run("click PopupLoggin.OnClickPlayGuest").Single());
	}

	[Fact]
	public void FirstStartShowsLoginAndAGuestReachesTheLobby()
	{
		using (GameFixture game = new GameFixture()) {
			Assert.True(game.RunUntil(GameFixture.Shown<PopupLogin>));
			Assert.Equal("PopupLogin has no method OnClickGuest taking 0 argument(s)", game.Click("PopupLogin.OnClickGuest").Single());

			game.LoginAsGuest();

			Assert.True(game.RunUntil(() => game.Show("LobbyManager").Contains("LobbyManager/labelUserName: " + Config.USER.nickName)));
			Assert.Contains(game.Show(), l => l.StartsWith("LobbyManager/labelChips: $"));
		}
	}
}

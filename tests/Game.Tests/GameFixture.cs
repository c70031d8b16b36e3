using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game for one test: the stand-in server in-process on a free port with short timings, a fresh device
/// and prefs folder, and the host's scenes from Scene0_Loading on, driven through the host's own commands.
/// </summary>
public sealed class GameFixture : IDisposable
{
	public readonly GameServer Server;
	readonly string prefsDir = Path.Combine(Path.GetTempPath(), "game-prefs-" + Guid.NewGuid().ToString("N"));

	public GameFixture(params string[] promoCodes)
	{
		GameServer.BettingSeconds = 3;
		GameServer.SqueezeSeconds = 2;
		GameServer.ThirdCardSqueezeSeconds = 2;
		GameServer.DealSeconds = 0.5;
		GameServer.BurnSeconds = 0.5;
		GameServer.ResultSeconds = 0.5;
		GameServer.ClearSeconds = 0.5;
		GameServer.TournamentStepSeconds = 0.5;
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Server = GameServer.Start(port, promoCodes);
		// A new start: the game's statics as a new process has them.
		foreach (Type t in typeof(GameManager).Assembly.GetTypes()) {
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
		}
		Config.SERVER_URL = "ws://127.0.0.1:" + port;
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", prefsDir);
		Engine.Reset();
		Engine.SceneBuilder = SceneBuilder.Build;
		SceneManager.LoadSceneAsync("Scene0_Loading");
	}

	public static string Scene => SceneManager.GetActiveScene().name;

	public bool RunUntil(Func<bool> done, float seconds = 10f)
	{
		return Engine.RunUntil(done, seconds);
	}

	public List<string> Click(string target, params string[] args)
	{
		return Commands.Click(target, args);
	}

	public List<string> Show(string target = null)
	{
		return Commands.Show(target);
	}

	public List<string> Run(string line)
	{
		return Commands.Run(line);
	}

	/// <summary>The n-th live T of the scene, hidden ones too.</summary>
	public static T Live<T>(int n = 0) where T : Component
	{
		return (T)SceneBuilder.Live(typeof(T), n);
	}

	public static bool Shown<T>() where T : Component
	{
		T c = Live<T>();
		return c != null && c.gameObject.activeInHierarchy;
	}

	/// <summary>From the first start's login popup to the lobby, as a guest.</summary>
	public void LoginAsGuest()
	{
		Assert.True(RunUntil(Shown<PopupLogin>), "no login popup");
		Assert.Empty(Click("PopupLogin.OnClickPlayGuest"));
		Assert.True(RunUntil(() => Scene == "Scene1_Lobby" && Live<LobbyManager>() != null), "no lobby");
	}

	/// <summary>From the first start to my seat at the lobby's first table; returns its room.</summary>
	public string SitAtTable()
	{
		LoginAsGuest();
		Assert.True(RunUntil(() => Live<PrefabLobbyTableScript>() != null && Live<PrefabLobbyTableScript>().roomId != null), "no tables");
		string roomId = Live<PrefabLobbyTableScript>().roomId;
		Assert.Empty(Click("PrefabLobbyTableScript.StartPlay"));
		Assert.True(RunUntil(() => Scene == "Scene2_GameTable" && Live<TableManager>() != null && Live<GameManager>().UserObjList[0].userId == Config.USER.userId), "not seated");
		return roomId;
	}

	/// <summary>The app is quit and started again on this device: the prefs are read back from a copy of their file.</summary>
	public void Restart()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR"), copy = Path.Combine(dir, "again");
		Directory.CreateDirectory(copy);
		if (File.Exists(Path.Combine(dir, "prefs.dat"))) File.Copy(Path.Combine(dir, "prefs.dat"), Path.Combine(copy, "prefs.dat"));
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", copy);
		WbcManager.socket.Close();
		Engine.Reset();
		Config.USER = null;
		Config.SETTING = null;
		SceneManager.LoadSceneAsync("Scene0_Loading");
	}

	/// <summary>A player's account on the server.</summary>
	internal User Account(string userId)
	{
		lock (Server.Gate) {
			return Server.World.Find(userId);
		}
	}

	public void Dispose()
	{
		Server.Stop();
		Engine.Reset();
		if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
	}
}

// Stands in for the Unity player: builds the scenes, runs the loop and hands the typed commands to it.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	// dotnet run --project example -- ws://127.0.0.1:<port>
	public static void Main(string[] args) {
		if (args.Length > 0) Config.SERVER_URL = args[0];
		Engine.SceneBuilder = SceneBuilder.Build;
		SceneManager.LoadSceneAsync("Scene0_Loading");
		new Thread(Read) { IsBackground = true }.Start();
		Engine.Run();
	}

	// One command at a time, each run in a frame; a wait lets the loop run on meanwhile. The end of input quits.
	static void Read() {
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			float seconds;
			if (w.Length == 2 && w[0] == "wait" && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
				Thread.Sleep(TimeSpan.FromSeconds(seconds));
				continue;
			}
			ManualResetEventSlim done = new ManualResetEventSlim();
			Engine.Post(() => {
				try {
					foreach (string s in Commands.Run(line)) Console.WriteLine(s);
				} finally {
					done.Set();
				}
			});
			done.Wait();
		}
		Engine.Post(Application.Quit);
	}
}

// Stands in for UnityEngine.Application and UnityEngine.SystemInfo.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static void OpenURL(string url) {
			Console.WriteLine("OpenURL " + url);
		}

		// Ends Engine.Run.
		public static void Quit() {
			Engine.quit = true;
		}
	}

	public static class SystemInfo
	{
		// Setting GAME_DEVICE_ID makes two runs two devices.
		public static string deviceUniqueIdentifier {
			get {
				string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
				return string.IsNullOrEmpty(id) ? "device-1" : id;
			}
		}
	}
}

// Stands in for AvoEx's EncryptPrefs: values kept AES-encrypted in one prefs file in GAME_PREFS_DIR (default ~/.game-prefs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace AvoEx {
	public static class EncryptPrefs {
		private static readonly byte[] cipherKey = SHA256.HashData(Encoding.UTF8.GetBytes("EncryptPrefs stand-in key"));
		private static readonly object sync = new object();
		private static string path;
		private static Dictionary<string, string> values;

		public static void SetInt(string key, int value) {
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key, int defaultValue = 0) {
			int value;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) {
			Set(key, value);
		}

		public static string GetString(string key, string defaultValue = "") {
			return Get(key) ?? defaultValue;
		}

		private static string Get(string key) {
			lock (sync) {
				string value;
				Load().TryGetValue(key, out value);
				return value;
			}
		}

		// Written through at once, so the value survives a restart.
		private static void Set(string key, string value) {
			lock (sync) {
				Load()[key] = value;
				using (Aes aes = Aes.Create()) {
					aes.Key = cipherKey;
					byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(values)), aes.IV);
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					using (FileStream file = File.Create(path)) {
						file.Write(aes.IV);
						file.Write(data);
					}
				}
			}
		}

		// Read again whenever the folder setting names another file.
		private static Dictionary<string, string> Load() {
			string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
			if (string.IsNullOrEmpty(dir))
				dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-prefs");
			string file = Path.Combine(dir, "prefs.dat");
			if (file != path) {
				path = file;
				values = new Dictionary<string, string>();
				if (File.Exists(file)) {
					byte[] data = File.ReadAllBytes(file);
					using (Aes aes = Aes.Create()) {
						aes.Key = cipherKey;
						byte[] plain = aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
						values = JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.UTF8.GetString(plain));
					}
				}
			}
			return values;
		}
	}
}

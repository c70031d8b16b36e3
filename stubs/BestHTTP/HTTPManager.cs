// Stands in for BestHTTP's HTTPManager: the global settings PomeloSocket sets; only ConnectTimeout has an effect.
using System;

namespace BestHTTP {
	public static class HTTPManager {
		public static TimeSpan MaxConnectionIdleTime { get; set; }
		public static TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
		public static TimeSpan RequestTimeout { get; set; }
		public static bool IsCookiesEnabled { get; set; }
		public static bool IsCachingDisabled { get; set; }

		public static void Clear() {
		}

		// Sockets are closed by their owner before this is called.
		public static void OnQuit() {
		}
	}
}

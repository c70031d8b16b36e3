// Stands in for UnityEngine.Time: game time advanced by the loop in real time.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double last = -1;

		public static float deltaTime { get; private set; }
		public static float time { get; private set; }

		// Like Unity, one frame counts at most a third of a second, and the first frame none.
		internal static void Tick(bool paused) {
			double now = clock.Elapsed.TotalSeconds;
			deltaTime = last < 0 || paused ? 0f : (float)Math.Min(now - last, 1.0 / 3.0);
			last = now;
			time += deltaTime;
		}

		internal static void Reset() {
			last = -1;
			time = deltaTime = 0f;
		}
	}
}

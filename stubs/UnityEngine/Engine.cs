// Stands in for the Unity player loop: real-time frames, posted work, messages, invokes, coroutines, destroys, scene loads.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal sealed class Timer
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float at, rate;
			internal int frame;
			internal bool dead;
		}

		// Set by the host; called with a scene name to build that scene's objects.
		public static Action<string> SceneBuilder;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Timer> invokes = new List<Timer>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<KeyValuePair<string, AsyncOperation>> sceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
		internal static int frameCount, building;
		internal static volatile bool quit;
		static bool paused;
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> methods = new ConcurrentDictionary<(Type, string, int), MethodInfo>();
		const double FrameSeconds = 1.0 / 60.0;

		// Thread-safe: a runs on the loop thread at the start of the next frame.
		public static void Post(Action a) {
			posted.Enqueue(a);
		}

		// Thread-safe: sends OnApplicationPause(pause) to the scripts of active objects next frame. While paused,
		// frames still run posted work, destroys and scene loads, but no Start/Update/LateUpdate, invokes,
		// coroutines or tweens, and time stands still.
		public static void SendApplicationPause(bool pause) {
			Post(() => {
				if (!pause) paused = false;
				foreach (MonoBehaviour b in behaviours.ToArray()) {
					if (!b.destroyed && b.go.activeInHierarchy) b.Send("OnApplicationPause", pause);
				}
				paused = pause;
			});
		}

		// The live objects, in creation order.
		public static List<GameObject> AllObjects() {
			return objects.FindAll(o => !o.destroyed);
		}

		public static void Frame() {
			frameCount++;
			Time.Tick(paused);
			for (int n = posted.Count; n > 0 && posted.TryDequeue(out Action a); n--) {
				try {
					a();
				} catch (Exception e) {
					LogException(e, "posted work");
				}
			}
			if (!paused) {
				MonoBehaviour[] all = behaviours.ToArray();
				foreach (MonoBehaviour b in all) {
					if (b.live && !b.started) {
						b.started = true;
						b.Send("Start");
					}
				}
				foreach (Timer t in invokes.Where(t => t.frame < frameCount && t.at <= Time.time).OrderBy(t => t.at).ToArray()) {
					if (t.dead) continue;
					if (t.rate > 0f) t.at += t.rate;
					else t.dead = true;
					t.owner.Send(t.method);
				}
				foreach (MonoBehaviour b in all) {
					if (b.live && b.started) b.Send("Update");
				}
				foreach (Coroutine c in coroutines.ToArray()) {
					if (!c.done && c.Ready) c.Step();
				}
				foreach (MonoBehaviour b in all) {
					if (b.live && b.started) b.Send("LateUpdate");
				}
				Input.down = null;
			}
			while (destroyQueue.Count > 0) {
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queue) DestroyNow(o);
			}
			while (sceneLoads.Count > 0) {
				KeyValuePair<string, AsyncOperation> load = sceneLoads[0];
				sceneLoads.RemoveAt(0);
				LoadScene(load.Key);
				load.Value.isDone = true;
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			invokes.RemoveAll(t => t.dead);
			coroutines.RemoveAll(c => c.done);
		}

		// Runs frames in real time (about 60 a second) until done() is true, seconds have passed or the game
		// quits; returns done().
		public static bool RunUntil(Func<bool> done, float seconds) {
			Stopwatch clock = Stopwatch.StartNew();
			double next = 0;
			while (!done()) {
				if (quit || clock.Elapsed.TotalSeconds >= seconds) return done();
				Frame();
				double now = clock.Elapsed.TotalSeconds;
				next = Math.Max(next + FrameSeconds, now);
				int ms = (int)((next - now) * 1000);
				if (ms > 0) Thread.Sleep(ms);
			}
			return true;
		}

		// Runs frames in real time until Application.Quit().
		public static void Run() {
			RunUntil(() => quit, float.MaxValue);
			quit = false;
		}

		// Forgets every object and all queued work and timers, and restarts time (between tests).
		public static void Reset() {
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			sceneLoads.Clear();
			posted.Clear();
			frameCount = building = 0;
			quit = paused = false;
			SceneManager.active = "";
			TouchScreenKeyboard.open = null;
			Input.down = null;
			Time.Reset();
		}

		// Every object but the kept ones goes; the host builds the scene; then what it built wakes, as after a
		// Unity scene load (fields are all set before any Awake).
		static void LoadScene(string name) {
			foreach (GameObject go in objects.ToArray()) {
				if (!go.destroyed && go.transform.parentT == null && !go.keep) DestroyNow(go);
			}
			SceneManager.active = name;
			building++;
			try {
				if (SceneBuilder != null) SceneBuilder(name);
			} catch (Exception e) {
				LogException(e, "building " + name);
			} finally {
				building--;
			}
			foreach (GameObject go in objects.ToArray()) {
				if (!go.destroyed) go.SyncBehaviours();
			}
		}

		internal static void DestroyNow(Object o) {
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go == null) {
				Component c = (Component)o;
				if (c is Transform) return;
				Kill(c);
				c.go.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray()) Kill(c);
			go.transform.Attach(null);
			go.destroyed = true;
		}

		static void Kill(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				if (b.live) {
					b.live = false;
					b.Send("OnDisable");
				}
				foreach (Timer t in invokes) {
					if (ReferenceEquals(t.owner, b)) t.dead = true;
				}
				StopCoroutines(b);
			}
			c.destroyed = true;
		}

		internal static void StopCoroutines(MonoBehaviour b) {
			foreach (Coroutine c in coroutines) {
				if (ReferenceEquals(c.owner, b)) c.done = true;
			}
		}

		// A method declared on the script's class or a base below MonoBehaviour, public or not.
		internal static MethodInfo FindMethod(Type type, string name, int argc) {
			return methods.GetOrAdd((type, name, argc), key => {
				for (Type t = key.Item1; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == key.Item2 && m.GetParameters().Length == key.Item3 && !m.IsGenericMethodDefinition) return m;
					}
				}
				return null;
			});
		}

		internal static void LogException(Exception e, string where) {
			Debug.LogError(where + ": " + e);
		}
	}
}

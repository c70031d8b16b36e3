// Stands in for the rest of UnityEngine src touches: Debug, Input, Handheld, keyboard, languages, audio, camera, colliders, textures.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) {
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}
	}

	public enum KeyCode { Escape = 27 }

	// No hardware keys are typed here; the host holds a key down for one frame.
	public static class Input
	{
		internal static KeyCode? down;

		public static string inputString => "";

		public static bool GetKeyDown(KeyCode key) {
			return down == key;
		}

		// Thread-safe: the key is down in the next frame only.
		public static void Press(KeyCode key) {
			Engine.Post(() => down = key);
		}
	}

	public static class Handheld
	{
		public static void Vibrate() {
			Console.WriteLine("Vibrate");
		}
	}

	public enum TouchScreenKeyboardType { Default = 0 }

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard open;

		public string text { get; set; }
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) {
			open = new TouchScreenKeyboard();
			open.text = text;
			return open;
		}

		// The host's "keyboard <text>" (on the loop thread): types text into the open keyboard and closes it;
		// false when none is open.
		public static bool Complete(string text) {
			if (open == null) return false;
			open.text = text;
			open.done = true;
			open = null;
			return true;
		}
	}

	public enum SystemLanguage { English = 10, Japanese = 22, Thai = 36, ChineseSimplified = 40, ChineseTraditional = 41 }

	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;

		public void Play() {
		}

		public void Stop() {
		}

		public void PlayOneShot(AudioClip clip) {
		}
	}

	public sealed class Camera : Behaviour
	{
	}

	public class Collider2D : Behaviour
	{
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 offset { get; set; }
	}

	public sealed class ParticleSystem : Component
	{
	}

	public class Texture : Object
	{
	}
}

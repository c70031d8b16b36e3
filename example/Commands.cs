// Stands in for taps, the on-screen keyboard, the screen and the OS: the host's typed commands, run on the loop thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Commands
{
	static List<string> none => new List<string>();

	// Runs one command line; returns the lines it prints.
	public static List<string> Run(string line) {
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return none;
		float seconds, dx, dy;
		switch (w[0]) {
		case "click":
			if (w.Length > 1) return Click(w[1], w.Skip(2).ToArray());
			break;
		case "keyboard":
			return TouchScreenKeyboard.Complete(line.Trim().Substring(8).Trim()) ? none : Say("no keyboard is open");
		case "drag":
			if (w.Length == 4 && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx) && float.TryParse(w[3], NumberStyles.Float, CultureInfo.InvariantCulture, out dy)) return Drag(w[1], dx, dy);
			break;
		case "show":
			if (w.Length < 3) return Show(w.Length == 2 ? w[1] : null);
			break;
		case "wait":
			if (w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
				Engine.RunUntil(() => false, seconds);
				return none;
			}
			break;
		case "pause":
		case "resume":
			Engine.SendApplicationPause(w[0] == "pause");
			return none;
		case "back":
			Input.Press(KeyCode.Escape);
			return none;
		case "quit":
			Application.Quit();
			return none;
		}
		return Say("unknown command: " + line.Trim() + " (click <Type>[#n].<Method> [args…], keyboard <text>, drag <Type>[#n] <dx> <dy>, show [<Type>[#n]], wait <seconds>, pause, resume, back, quit)");
	}

	// Calls a public method of the n-th live component of a type, as an NGUI button's EventDelegate does.
	public static List<string> Click(string target, params string[] args) {
		int dot = target.LastIndexOf('.');
		Component c = dot > 0 ? Find(target.Substring(0, dot)) : null;
		if (c == null) return Say("no live " + (dot > 0 ? target.Substring(0, dot) : target));
		string name = target.Substring(dot + 1);
		MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
		if (m == null) return Say(c.GetType().Name + " has no method " + name + " taking " + args.Length + " argument(s)");
		try {
			ParameterInfo[] ps = m.GetParameters();
			m.Invoke(c, args.Select((a, i) => Value(a, ps[i].ParameterType, c.gameObject)).ToArray());
		} catch (Exception e) {
			Exception inner = (e as TargetInvocationException)?.InnerException ?? e;
			return Say(target + ": " + inner.GetType().Name + ": " + inner.Message);
		}
		return none;
	}

	// A finger pressed on the component's object, dragged by (dx, dy) over a few frames, then released: the press, drag
	// start, drag end and release reach the component's On… methods (a lobby tile's DragEnd) as its event trigger calls
	// them, and the scroll view on, under or above its object moves with the finger, scaled by its customMovement as
	// NGUI's Custom movement does.
	public static List<string> Drag(string target, float dx, float dy) {
		Component c = Find(target);
		if (c == null) return Say("no live " + target);
		UIScrollView view = Engine.AllObjects().Where(o => Under(o, c.gameObject) || Under(c.gameObject, o)).OrderBy(o => !Under(o, c.gameObject)).SelectMany(o => o.GetComponents()).OfType<UIScrollView>().FirstOrDefault();
		if (view == null) return Say(target + " has no scroll view");
		const int steps = 10;
		Trigger(c, "OnPress");
		Trigger(c, "OnDragStart");
		for (int i = 0; i < steps; i++) {
			view.MoveRelative(new Vector3(dx / steps * view.customMovement.x, dy / steps * view.customMovement.y, 0f));
			Engine.RunUntil(() => false, 1f / 60f);
		}
		Trigger(c, "OnDragEnd");
		Trigger(c, "DragEnd");
		Trigger(c, "OnRelease");
		return none;
	}

	static void Trigger(Component c, string method) {
		MethodInfo m = c.GetType().GetMethod(method, Type.EmptyTypes);
		if (m != null) m.Invoke(c, null);
	}

	// Every active label's text and every active sprite's name that is set (with its colour where it is not white),
	// under the object or in the whole scene.
	public static List<string> Show(string target = null) {
		List<string> lines = new List<string>();
		if (target == null) {
			foreach (GameObject go in Engine.AllObjects()) {
				if (go.transform.parent == null && !SceneBuilder.IsTemplate(go)) Print(go, go.name, lines);
			}
			return lines;
		}
		Component c = Find(target);
		if (c == null) return Say("no live " + target);
		if (!c.gameObject.activeInHierarchy) return Say(target + " is hidden");
		string path = c.gameObject.name;
		for (Transform t = c.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
		Print(c.gameObject, path, lines);
		return lines;
	}

	// "Type" or "Type#n".
	static Component Find(string spec) {
		string[] p = spec.Split('#');
		Assembly stubs = typeof(GameObject).Assembly;
		Type type = typeof(GameManager).Assembly.GetType(p[0]) ?? stubs.GetType(p[0]) ?? stubs.GetType("UnityEngine." + p[0]);
		int n = 0;
		if (type == null || !typeof(Component).IsAssignableFrom(type) || p.Length > 2 || p.Length == 2 && !int.TryParse(p[1], out n)) return null;
		return SceneBuilder.Live(type, n);
	}

	static object Value(string arg, Type type, GameObject clicked) {
		if (type == typeof(GameObject)) return Named(arg, clicked);
		if (typeof(Component).IsAssignableFrom(type)) return Named(arg, clicked).GetComponent(type);
		if (type.IsEnum) return Enum.Parse(type, arg);
		return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	// "name" or "name#n": the n-th object of that name, those under the clicked one first; a name nothing has is a
	// button the scene had under the clicked object, whose name is all the code reads.
	static GameObject Named(string arg, GameObject clicked) {
		string[] p = arg.Split('#');
		int n = p.Length > 1 ? int.Parse(p[1]) : 0;
		List<GameObject> found = Engine.AllObjects().Where(o => o.name == p[0] && !SceneBuilder.IsTemplate(o)).OrderBy(o => !Under(o, clicked)).ToList();
		if (n < found.Count) return found[n];
		GameObject go = new GameObject(p[0]);
		go.transform.SetParent(clicked.transform);
		return go;
	}

	static bool Under(GameObject o, GameObject root) {
		for (Transform t = o.transform; t != null; t = t.parent) {
			if (t.gameObject == root) return true;
		}
		return false;
	}

	static void Print(GameObject go, string path, List<string> lines) {
		if (!go.activeInHierarchy) return;
		foreach (Component c in go.GetComponents()) {
			UILabel label = c as UILabel;
			UISprite sprite = c as UISprite;
			if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) lines.Add(path + ": " + label.text.Replace("\n", "\\n"));
			if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) lines.Add(path + " [" + sprite.spriteName + "]" + Tint(sprite.color));
		}
		for (int i = 0; i < go.transform.childCount; i++) {
			GameObject child = go.transform.GetChild(i).gameObject;
			Print(child, path + "/" + child.name, lines);
		}
	}

	static string Tint(Color c) {
		return c.r == 1f && c.g == 1f && c.b == 1f && c.a == 1f ? "" : " " + c;
	}

	static List<string> Say(string line) {
		return new List<string> { line };
	}
}

// Stands in for UnityEngine.GameObject: name, transform, active state, components, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true;
		internal bool keep;
		readonly Transform t;

		public GameObject(string name) {
			objName = name;
			t = new Transform();
			t.go = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		public Transform transform => t;
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && (t.parentT == null || t.parentT.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			if (self != value) Changing(() => self = value);
		}

		// Runs change, then wakes, enables or disables the behaviours whose activeInHierarchy it flipped.
		internal void Changing(Action change) {
			List<GameObject> list = new List<GameObject>();
			Collect(list);
			bool[] before = new bool[list.Count];
			for (int i = 0; i < list.Count; i++) before[i] = list[i].activeInHierarchy;
			change();
			for (int i = 0; i < list.Count; i++) {
				if (list[i].activeInHierarchy != before[i]) list[i].SyncBehaviours();
			}
		}

		void Collect(List<GameObject> list) {
			list.Add(this);
			foreach (Transform c in t.children) c.gameObject.Collect(list);
		}

		internal void SyncBehaviours() {
			foreach (Component c in components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null) b.Sync();
			}
		}

		// Returns the object's T; when it has none, a blank T is added, standing for the one the scene carried.
		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			Component c = FindComponent(type);
			if (c == null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) c = AddComponent(type);
			return c;
		}

		// Every component, the Transform first, in the order they were added.
		public Component[] GetComponents() {
			return components.ToArray();
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				Engine.behaviours.Add(b);
				b.Sync();
			}
			return c;
		}

		internal Component FindComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		internal Component FindInChildren(Type type) {
			Component c = FindComponent(type);
			for (int i = 0; c == null && i < t.childCount; i++) c = t.GetChild(i).gameObject.FindInChildren(type);
			return c;
		}

		// The first live, active object with that name, kept ones included.
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.objects) {
				if (!go.destroyed && go.objName == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}
}

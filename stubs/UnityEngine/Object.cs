// Stands in for UnityEngine.Object: names, a destroyed object equal to null, Destroy, DontDestroyOnLoad, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string objName;
		internal bool destroyed;

		public string name {
			get { Component c = this as Component; return c != null ? c.gameObject.objName : objName; }
			set { Component c = this as Component; if (c != null) c.gameObject.objName = value; else objName = value; }
		}

		public static bool operator ==(Object x, Object y) {
			bool xn = (object)x == null || x.destroyed;
			bool yn = (object)y == null || y.destroyed;
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) {
			return !(x == y);
		}

		public override bool Equals(object o) {
			return base.Equals(o);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		// The object goes at the end of the frame; a GameObject takes its children with it.
		public static void Destroy(Object obj) {
			if (obj != null) Engine.destroyQueue.Add(obj);
		}

		// Marks the root of target's hierarchy to outlive scene loads.
		public static void DontDestroyOnLoad(Object target) {
			// Unity applies DontDestroyOnLoad only to a root GameObject, or a component on one,
			// and warns otherwise; this stub marks the root of whatever object it is given.
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = Clone(src, map);
			copy.SetActive(src.activeSelf);
			return (T)map[original];
		}

		// Deep copy of src and its children, components and their fields; references into src's hierarchy are
		// turned into references into the copy. The copy's root comes back inactive, so nothing has woken yet.
		internal static GameObject Clone(GameObject src, Dictionary<Object, Object> map) {
			GameObject copy = CloneTree(src, null, map);
			copy.objName = src.objName + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.objName);
			if (parent == null) go.self = false;
			else go.transform.Attach(parent);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.ToArray()) {
				if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
			}
			foreach (Transform child in src.transform.children.ToArray()) {
				CloneTree(child.gameObject, go.transform, map).self = child.gameObject.self;
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			Behaviour b = from as Behaviour;
			if (b != null) ((Behaviour)to).isOn = b.isOn;
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(flags)) {
					object v = f.GetValue(from);
					// Private fields of value type or string are copied too, whereas Unity's
					// Instantiate copies only serialized fields, so non-serialized private ones
					// start fresh there.
					if (v == null || v is string || f.FieldType.IsValueType) {
						f.SetValue(to, v);
					} else if (v is Object || v is IList) {
						f.SetValue(to, Remap(v, map));
					} else if (f.IsPublic) {
						// A public field holding any other class is shared with the original here;
						// Unity gives the copy its own serialized instance instead.
						f.SetValue(to, v);
					}
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map) {
			Object o = v as Object;
			if (o != null) {
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Array a = v as Array;
			if (a != null) {
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			IList list = v as IList;
			if (list != null) {
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return v;
		}
	}
}

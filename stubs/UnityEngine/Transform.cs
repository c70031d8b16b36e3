// Stands in for UnityEngine.Transform: local position/scale/rotation and the parent/children hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Transform parent {
			get { return parentT; }
			set { SetParent(value); }
		}

		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;

		public Transform GetChild(int index) {
			return children[index];
		}

		// A child by name, or a path of names separated by '/'; inactive children are found too.
		public Transform Find(string name) {
			Transform cur = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in cur.children) {
					if (c.gameObject.objName == part) { next = c; break; }
				}
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		// Local values are kept as they are.
		public void SetParent(Transform p) {
			if (!ReferenceEquals(p, parentT)) go.Changing(() => Attach(p));
		}

		internal void Attach(Transform p) {
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}
	}
}

// Stands in for NGUITools: AddChild (an empty child, or a clone of a prefab), Destroy, DestroyChildren.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent) {
		GameObject go = new GameObject("New Game Object");
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	// A clone of prefab with its components, fields and children, at the parent's origin, active; its scripts
	// wake now and start next frame.
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = Object.Clone(prefab, new Dictionary<Object, Object>());
		if (parent != null) go.transform.Attach(parent.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		return go;
	}

	// Detached at once, so its old parent no longer counts it; destroyed at the end of the frame.
	public static void Destroy(Object obj) {
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.Attach(null);
		Object.Destroy(obj);
	}

	public static void DestroyChildren(this Transform t) {
		while (t.childCount != 0) Destroy(t.GetChild(0).gameObject);
	}
}

// Stands in for UnityEngine.Component and UnityEngine.Behaviour.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;

		/// <summary>
		/// Through GameObject.GetComponent this adds a missing T, where Unity returns null.
		/// </summary>
		public T GetComponent<T>() {
			return go.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool isOn = true;

		public bool enabled {
			get { return isOn; }
			set {
				if (isOn == value) return;
				isOn = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null) b.Sync();
			}
		}
	}
}

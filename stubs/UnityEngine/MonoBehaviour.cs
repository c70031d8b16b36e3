// Stands in for UnityEngine.MonoBehaviour: life-cycle messages, Invoke by name and coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		// Awake once the object is first active; OnEnable/OnDisable as active-and-enabled changes; coroutines end
		// when the object goes inactive (invokes go on, as in Unity).
		internal void Sync() {
			if (destroyed || Engine.building > 0) return;
			if (!go.activeInHierarchy) Engine.StopCoroutines(this);
			else if (!awoken) {
				awoken = true;
				Send("Awake");
			}
			bool on = awoken && isOn && !destroyed && go.activeInHierarchy;
			if (on != live) {
				live = on;
				Send(on ? "OnEnable" : "OnDisable");
			}
		}

		// Calls the named method (any visibility) if the script has one; what it throws is logged, as Unity does.
		internal void Send(string method, params object[] args) {
			MethodInfo m = Engine.FindMethod(GetType(), method, args.Length);
			if (m == null) return;
			try {
				IEnumerator routine = m.Invoke(this, args) as IEnumerator;
				if (routine != null) StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Engine.LogException(e.InnerException, GetType().Name + "." + method);
			}
		}

		public void Invoke(string methodName, float time) {
			AddInvoke(methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			AddInvoke(methodName, time, repeatRate);
		}

		void AddInvoke(string methodName, float time, float rate) {
			if (Engine.FindMethod(GetType(), methodName, 0) == null) {
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			Engine.invokes.Add(new Engine.Timer { owner = this, method = methodName, at = Time.time + time, rate = rate, frame = Engine.frameCount });
		}

		public void CancelInvoke(string methodName) {
			foreach (Engine.Timer t in Engine.invokes) {
				if (ReferenceEquals(t.owner, this) && t.method == methodName) t.dead = true;
			}
		}

		public bool IsInvoking(string methodName) {
			return Engine.invokes.Exists(t => !t.dead && ReferenceEquals(t.owner, this) && t.method == methodName);
		}

		// Runs routine up to its first yield now; the loop resumes it each frame, or when what it yielded is done.
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName, object value = null) {
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 1) ?? Engine.FindMethod(GetType(), methodName, 0);
			if (m == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
		}
	}
}

// Stands in for Unity's yield instructions: Coroutine, WaitForSeconds, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Unlike Unity's, it has only isDone, with no progress, allowSceneActivation or completed
	/// event.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		float until;
		int frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready {
			get {
				if (frame >= Engine.frameCount) return false;
				if (wait is WaitForSeconds) return Time.time >= until;
				if (wait is Coroutine) return ((Coroutine)wait).done;
				if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
				return true;
			}
		}

		// A yielded IEnumerator runs nested, to its own first yield, before the outer one goes on.
		internal void Step() {
			frame = Engine.frameCount;
			while (!done && stack.Count > 0) {
				IEnumerator e = stack.Peek();
				bool more;
				try {
					more = e.MoveNext();
				} catch (Exception ex) {
					Engine.LogException(ex, owner.GetType().Name + " coroutine");
					break;
				}
				if (!more) {
					stack.Pop();
					continue;
				}
				wait = e.Current;
				IEnumerator inner = wait as IEnumerator;
				if (inner != null) {
					stack.Push(inner);
					continue;
				}
				WaitForSeconds w = wait as WaitForSeconds;
				if (w != null) until = Time.time + w.seconds;
				return;
			}
			done = true;
		}
	}
}

using System;
using System.Collections.Generic;

namespace Pomelo.Websocket {
	/// <summary>
	/// Response callbacks by request id (each runs once) and push handlers by route. Dispose clears
	/// both and the manager stays in use.
	/// </summary>
	public class EventManager : IDisposable {
		private Dictionary<uint, Action<string>> callBackMap = new Dictionary<uint, Action<string>>();
		private Dictionary<string, List<Action<string>>> eventMap = new Dictionary<string, List<Action<string>>>();

		public void AddCallBack(uint id, Action<string> callback)
		{
			if (id > 0 && callback != null) {
				callBackMap[id] = callback;
			}
		}

		public void InvokeCallBack(uint id, string data)
		{
			Action<string> callback;
			if (callBackMap.TryGetValue(id, out callback)) {
				callBackMap.Remove(id);
				callback(data);
			}
		}

		public void AddOnEvent(string eventName, Action<string> callback)
		{
			List<Action<string>> list;
			if (!eventMap.TryGetValue(eventName, out list)) {
				list = new List<Action<string>>();
				eventMap.Add(eventName, list);
			}

			list.Add(callback);
		}

		/// <summary>
		/// Handlers may add or remove events while they run, so a copy of the list is walked.
		/// </summary>
		public void InvokeOnEvent(string route, string data)
		{
			List<Action<string>> list;
			if (eventMap.TryGetValue(route, out list)) {
				foreach (Action<string> action in list.ToArray()) {
					action(data);
				}
			}
		}

		public void RemoveEvent(string eventName)
		{
			eventMap.Remove(eventName);
		}

		public void Dispose()
		{
			callBackMap.Clear();
			eventMap.Clear();
		}
	}
}

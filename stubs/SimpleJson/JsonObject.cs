// Stands in for SimpleJson's JsonObject: a JSON object as a dictionary; ToString() gives compact JSON.
using System.Collections.Generic;

namespace SimpleJson {
	public class JsonObject : Dictionary<string, object> {
		// Declared here so `out object` keeps the dictionary's meaning (a JSON null is found, as null).
		public new bool TryGetValue(string key, out object value) {
			return base.TryGetValue(key, out value);
		}

		// True only when the key is there and its value is a T.
		public bool TryGetValue<T>(string key, out T value) {
			object o;
			if (base.TryGetValue(key, out o) && o is T) {
				value = (T)o;
				return true;
			}
			value = default(T);
			return false;
		}

		public override string ToString() {
			return SimpleJson.SerializeObject(this);
		}
	}
}

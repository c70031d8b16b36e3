// Stands in for SimpleJson's static SimpleJson class, on Newtonsoft.Json: objects come back as JsonObject,
// arrays as List<object>, integers as long, decimals as double, JSON null as null.
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJson {
	public static class SimpleJson {
		public static object DeserializeObject(string json) {
			JsonTextReader reader = new JsonTextReader(new StringReader(json));
			reader.DateParseHandling = DateParseHandling.None;
			reader.FloatParseHandling = FloatParseHandling.Double;
			return ToObject(JToken.ReadFrom(reader));
		}

		public static string SerializeObject(object obj) {
			return JsonConvert.SerializeObject(obj);
		}

		private static object ToObject(JToken token) {
			if (token is JObject) {
				JsonObject obj = new JsonObject();
				foreach (JProperty property in ((JObject)token).Properties())
					obj[property.Name] = ToObject(property.Value);
				return obj;
			}
			if (token is JArray) {
				List<object> list = new List<object>();
				foreach (JToken item in token)
					list.Add(ToObject(item));
				return list;
			}
			object value = ((JValue)token).Value;
			return value is BigInteger ? (double)(BigInteger)value : value;
		}
	}
}

// Stands in for EasyJSON's Serializer: JSON text onto the public fields of T, on Newtonsoft.Json.
using Newtonsoft.Json;

namespace EasyJSON {
	public static class Serializer {
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			DateParseHandling = DateParseHandling.None,
			NullValueHandling = NullValueHandling.Ignore
		};

		public static T Deserialize<T>(string json) {
			return JsonConvert.DeserializeObject<T>(json, settings);
		}
	}
}

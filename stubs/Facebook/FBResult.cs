// Stands in for the Facebook SDK for Unity's login and graph results: a dictionary and its JSON text.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity {
	public class FBResult : ILoginResult, IGraphResult {
		public FBResult(IDictionary<string, object> result) {
			ResultDictionary = result;
			RawResult = JsonConvert.SerializeObject(result);
		}

		public string RawResult { get; private set; }

		public IDictionary<string, object> ResultDictionary { get; private set; }
	}
}

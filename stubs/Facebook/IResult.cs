// Stands in for the Facebook SDK for Unity's IResult.
using System.Collections.Generic;

namespace Facebook.Unity {
	public interface IResult {
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}
}

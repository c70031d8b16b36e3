// Stands in for the Facebook SDK for Unity's HttpMethod.
namespace Facebook.Unity {
	public enum HttpMethod {
		GET
	}
}

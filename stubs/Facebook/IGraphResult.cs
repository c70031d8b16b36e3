// Stands in for the Facebook SDK for Unity's IGraphResult.
namespace Facebook.Unity {
	public interface IGraphResult : IResult {
	}
}

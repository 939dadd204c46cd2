// Stand-in for the NP platform SDK's NPResult: the result the SDK hands its listeners; the platform
// is not available here, so none is ever made.
namespace WELVIVIK
{
	public class NPResult
	{
	}
}

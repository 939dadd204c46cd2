// Stand-in for the NP platform SDK's NPCloseResult: the result the SDK hands a close listener; the
// platform is not available here, so none is ever made.
namespace WELVIVIK
{
	public class NPCloseResult
	{
	}
}

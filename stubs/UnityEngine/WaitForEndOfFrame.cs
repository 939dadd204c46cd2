// Stand-in for the Unity engine's UnityEngine.WaitForEndOfFrame: a coroutine resumes at the end of the frame.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}

// Stand-in for the Unity engine's UnityEngine.YieldInstruction: what a coroutine may wait on.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}

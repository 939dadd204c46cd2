// Stand-in for the Unity engine's UnityEngine.TouchPhase: the phase of a touch.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3,
	}
}

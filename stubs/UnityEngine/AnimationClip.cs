// Stand-in for the Unity engine's UnityEngine.AnimationClip: an animation clip; nothing plays.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
	}
}

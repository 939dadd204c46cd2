// Stand-in for the Unity engine's UnityEngine.AnimatorStateInfo: an animator state; nothing plays, so no state is named.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public bool IsName(string name)
		{
			return false;
		}
	}
}

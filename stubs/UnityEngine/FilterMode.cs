// Stand-in for the Unity engine's UnityEngine.FilterMode: how a texture is sampled.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0
	}
}

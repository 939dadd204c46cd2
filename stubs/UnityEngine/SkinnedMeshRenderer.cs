// Stand-in for the Unity engine's UnityEngine.SkinnedMeshRenderer: a skinned mesh renderer; nothing is drawn.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
	}
}

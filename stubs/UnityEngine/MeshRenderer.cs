// Stand-in for the Unity engine's UnityEngine.MeshRenderer: a mesh renderer; nothing is drawn.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}

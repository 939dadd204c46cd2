// Stand-in for the Unity engine's UnityEngine.MeshCollider: a mesh collider; there is no physics.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
	}
}

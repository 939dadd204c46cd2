// Stand-in for the Unity engine's UnityEngine.NavMeshObstacle: a navigation obstacle; there is no navigation mesh.
namespace UnityEngine
{
	public sealed class NavMeshObstacle : Behaviour
	{
	}
}

// Stand-in for the Unity engine's UnityEngine.NavMeshHit: a navigation mesh query result.
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}
}

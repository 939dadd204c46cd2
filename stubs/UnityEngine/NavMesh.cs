// Stand-in for the Unity engine's UnityEngine.NavMesh: the navigation mesh; there is none, so no point is found on it.
namespace UnityEngine
{
	public sealed class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = default(NavMeshHit);
			return false;
		}

		public static int GetNavMeshLayerFromName(string layerName)
		{
			return -1;
		}
	}
}

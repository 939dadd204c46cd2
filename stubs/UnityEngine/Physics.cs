// Stand-in for the Unity engine's UnityEngine.Physics: the physics engine; there is none, nothing is hit.
namespace UnityEngine
{
	public class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}
}

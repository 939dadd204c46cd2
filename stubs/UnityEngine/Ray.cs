// Stand-in for the Unity engine's UnityEngine.Ray: a ray.
namespace UnityEngine
{
	public struct Ray
	{
	}
}

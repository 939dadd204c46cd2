// Stand-in for the Unity engine's UnityEngine.RaycastHit: what a ray hit (see Physics).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }

		public Collider collider { get; internal set; }
	}
}

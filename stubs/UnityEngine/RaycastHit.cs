// Stand-in for the Unity engine's UnityEngine.RaycastHit: what a ray hit (nothing is hit here).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }

		public Collider collider
		{
			get { return null; }
		}
	}
}

// Stand-in for the Unity engine's UnityEngine.BoxCollider: a box collider; there is no physics.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;
	}
}

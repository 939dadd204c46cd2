// Stand-in for the Unity engine's UnityEngine.Collider: a collider; there is no physics.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
}

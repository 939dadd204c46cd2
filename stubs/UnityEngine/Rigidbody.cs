// Stand-in for the Unity engine's UnityEngine.Rigidbody: a rigid body; there is no physics.
namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;

		public bool isKinematic { get; set; }

		public float angularDrag { get; set; } = 0.05f;
	}
}

// Stand-in for the Unity engine's UnityEngine.NavMeshAgent: a navigation agent; it does not move by itself.
namespace UnityEngine
{
	public sealed class NavMeshAgent : Behaviour
	{
		public Vector3 destination { get; set; }
	}
}

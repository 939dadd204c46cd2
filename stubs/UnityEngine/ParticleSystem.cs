// Stand-in for the Unity engine's UnityEngine.ParticleSystem: a particle system; nothing is drawn.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public void Clear()
		{
		}
	}
}

// Stand-in for the Unity engine's UnityEngine.WaitForSeconds: a coroutine waits this long in game time.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}
}

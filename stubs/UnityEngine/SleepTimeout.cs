// Stand-in for the Unity engine's UnityEngine.SleepTimeout: values of Screen.sleepTimeout.
namespace UnityEngine
{
	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}

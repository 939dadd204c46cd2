// Stand-in for the Unity engine's UnityEngine.RuntimePlatform: the platform the game runs on
// (LinuxPlayer is this machine, EngineLoop.Platform's default).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}
}

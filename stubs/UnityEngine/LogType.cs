// Stand-in for the Unity engine's UnityEngine.LogType: the kind of a log line.
namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Warning,
		Log,
	}
}

// Stand-in for the Unity engine's UnityEngine.UnityException: the engine's exception.
namespace UnityEngine
{
	public class UnityException : System.Exception
	{
	}
}

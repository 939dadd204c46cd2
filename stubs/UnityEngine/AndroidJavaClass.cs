// Stand-in for the Unity engine's UnityEngine.AndroidJavaClass: a Java class on Android; calls do nothing and return defaults.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

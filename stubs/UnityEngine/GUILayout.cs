// Stand-in for the Unity engine's UnityEngine.GUILayout: the immediate-mode GUI layout; nothing is drawn.
namespace UnityEngine
{
	public class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static string TextArea(string text, GUIStyle style)
		{
			return text;
		}
	}
}

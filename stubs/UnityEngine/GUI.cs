// Stand-in for the Unity engine's UnityEngine.GUI: the immediate-mode GUI; nothing is drawn or clicked.
namespace UnityEngine
{
	public class GUI
	{
		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static void Label(Rect position, string text)
		{
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			return text;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return value;
		}
	}
}

// Stand-in for the Unity engine's UnityEngine.Input: the input devices; nothing is pressed, there are no touches.
namespace UnityEngine
{
	public sealed class Input
	{
		public static bool multiTouchEnabled { get; set; }

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static Touch GetTouch(int index)
		{
			return default(Touch);
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetKey(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}
	}
}

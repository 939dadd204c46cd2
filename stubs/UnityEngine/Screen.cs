// Stand-in for the Unity engine's UnityEngine.Screen: the screen, of the size EngineLoop's settings give.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width
		{
			get { return EngineLoop.ScreenWidth; }
		}

		public static int height
		{
			get { return EngineLoop.ScreenHeight; }
		}

		public static int sleepTimeout { get; set; }
	}
}

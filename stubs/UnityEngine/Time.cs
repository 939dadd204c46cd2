// Stand-in for the Unity engine's UnityEngine.Time: game time, advanced by EngineLoop's fixed step
// each frame (scaled by timeScale; realtimeSinceStartup unscaled).
namespace UnityEngine
{
	public sealed class Time
	{
		internal static float s_Time;
		internal static float s_RealTime;
		internal static int s_FrameCount;
		private static float s_TimeScale = 1f;

		public static float time
		{
			get { return s_Time; }
		}

		public static float deltaTime
		{
			get { return EngineLoop.FixedStep * s_TimeScale; }
		}

		public static float realtimeSinceStartup
		{
			get { return s_RealTime; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		public static float maximumDeltaTime { get; set; }
	}
}

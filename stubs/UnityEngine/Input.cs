// Stand-in for the Unity engine's UnityEngine.Input: the input devices. Nothing is pressed and there
// are no touches but those a test puts on the screen (Tap), which it reports as the device does: a
// tap is a touch that began in one frame and ended in the next; the mouse position is the last touch's,
// as the device reports it.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		private static readonly List<Touch> s_Taps = new List<Touch>();
		private static Touch[] s_Touches = new Touch[0];

		public static bool multiTouchEnabled { get; set; }

		public static int touchCount
		{
			get { return s_Touches.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])s_Touches.Clone(); }
		}

		private static Vector3 s_LastTouch = Vector3.zero;

		public static Vector3 mousePosition
		{
			get { return s_LastTouch; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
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

		/// <summary>
		/// A finger taps the screen at a screen point: the touch begins in the next frame and ends in
		/// the frame after.
		/// </summary>
		public static void Tap(Vector2 position)
		{
			Touch touch = new Touch();
			touch.position = position;
			touch.phase = TouchPhase.Began;
			s_Taps.Add(touch);
			s_LastTouch = new Vector3(position.x, position.y, 0f);
		}

		/// <summary>
		/// The touches of a new frame (EngineLoop.Step): those that began last frame end, taps put
		/// since begin.
		/// </summary>
		internal static void NextFrame()
		{
			List<Touch> now = new List<Touch>();
			foreach (Touch touch in s_Touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					Touch ended = touch;
					ended.phase = TouchPhase.Ended;
					now.Add(ended);
				}
			}
			now.AddRange(s_Taps);
			s_Taps.Clear();
			s_Touches = now.ToArray();
		}
	}
}

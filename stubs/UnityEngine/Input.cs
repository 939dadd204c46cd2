// Stand-in for the Unity engine's UnityEngine.Input: the input devices. Nothing is pressed and there
// are no touches but those a test puts on the screen (Tap, Hold/Lift), which it reports as the device
// does: a tap is a touch that began in one frame and ended in the next; a held finger moves until
// lifted; the mouse position is the last touch's, as the device reports it.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		private static readonly List<Touch> s_Taps = new List<Touch>();
		private static Touch[] s_Touches = new Touch[0];
		private static Touch? s_Finger = null;
		private static bool s_Lifted = false;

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
		/// A finger (fingerId 1) put on the screen, or moved while held, to a screen point: it begins in
		/// the next frame and moves there in the frames after, until Lift.
		/// </summary>
		public static void Hold(Vector2 position)
		{
			Touch touch = new Touch();
			touch.fingerId = 1;
			touch.position = position;
			touch.phase = s_Finger.HasValue ? TouchPhase.Moved : TouchPhase.Began;
			s_Finger = touch;
			s_LastTouch = new Vector3(position.x, position.y, 0f);
		}

		/// <summary> The held finger lifted: its touch ends in the next frame where it was. </summary>
		public static void Lift()
		{
			s_Lifted = true;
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
				if (touch.phase == TouchPhase.Began && touch.fingerId == 0)
				{
					Touch ended = touch;
					ended.phase = TouchPhase.Ended;
					now.Add(ended);
				}
			}
			now.AddRange(s_Taps);
			s_Taps.Clear();
			if (s_Finger.HasValue)
			{
				Touch finger = s_Finger.Value;
				finger.phase = s_Lifted ? TouchPhase.Ended : finger.phase;
				now.Add(finger);
				finger.phase = TouchPhase.Moved;
				s_Finger = s_Lifted ? (Touch?)null : finger;
				s_Lifted = false;
			}
			s_Touches = now.ToArray();
		}
	}
}

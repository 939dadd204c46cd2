// Stand-in for the Unity engine's UnityEngine.Touch: a touch on the screen (there are none here).
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId
		{
			get { return 0; }
		}

		public Vector2 position
		{
			get { return Vector2.zero; }
		}

		public Vector2 deltaPosition
		{
			get { return Vector2.zero; }
		}

		public float deltaTime
		{
			get { return 0f; }
		}

		public TouchPhase phase
		{
			get { return TouchPhase.Began; }
		}
	}
}

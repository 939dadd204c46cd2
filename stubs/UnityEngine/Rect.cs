// Stand-in for the Unity engine's UnityEngine.Rect: a rectangle, computed for real.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin
		{
			get { return x; }
		}

		public float xMax
		{
			get { return x + width; }
		}

		public float yMax
		{
			get { return y + height; }
		}
	}
}

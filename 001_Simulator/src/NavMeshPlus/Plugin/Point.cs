/*
 * Value-type grid coordinate, compared field by field.
 */
namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// A cell coordinate of the nav grid.
	/// </summary>
	public struct Point
	{
		public int x;
		public int y;

		public Point(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public static bool operator ==(Point a, Point b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Point a, Point b) { return !(a == b); }
		public override bool Equals(object obj) { return obj is Point && this == (Point)obj; }
		/// <summary>
		/// The hash mixes both fields: (2, 3) gives 2 * 1024 + 3 = 2051.
		/// </summary>
		public override int GetHashCode() { return x * 1024 + y; }
	}
}

// Stand-in for the Unity engine's UnityEngine.Random: pseudo-random numbers.
namespace UnityEngine
{
	public sealed class Random
	{
		private static System.Random s_Random = new System.Random();

		public static float value
		{
			get { return (float)s_Random.NextDouble(); }
		}

		/// <summary>
		/// Never reaches max, unlike Unity, whose float Range includes it.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)s_Random.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : s_Random.Next(min, max);
		}

		public static float RandomRange(float min, float max)
		{
			return Range(min, max);
		}
	}
}

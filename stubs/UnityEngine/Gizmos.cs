// Stand-in for the Unity engine's UnityEngine.Gizmos: editor gizmos; nothing is drawn.
namespace UnityEngine
{
	public sealed class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}

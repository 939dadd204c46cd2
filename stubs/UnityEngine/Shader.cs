// Stand-in for the Unity engine's UnityEngine.Shader: a shader; nothing is drawn. Find gives a blank
// shader of that name (missing art is a blank placeholder); the global values do nothing.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private Shader()
		{
		}

		public static int globalMaximumLOD { get; set; }

		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}

		public static void SetGlobalColor(string propertyName, Color color)
		{
		}

		public static void SetGlobalFloat(string propertyName, float value)
		{
		}

		public static void SetGlobalVector(string propertyName, Vector4 vec)
		{
		}
	}
}

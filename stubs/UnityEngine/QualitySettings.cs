// Stand-in for the Unity engine's UnityEngine.QualitySettings: the quality settings; they are kept and change nothing.
namespace UnityEngine
{
	public sealed class QualitySettings
	{
		public static int vSyncCount { get; set; }

		public static int pixelLightCount { get; set; }

		public static int antiAliasing { get; set; }

		public static BlendWeights blendWeights { get; set; }

		public static AnisotropicFiltering anisotropicFiltering { get; set; }

		public static void SetQualityLevel(int index)
		{
		}
	}
}

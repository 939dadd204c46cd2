// Stand-in for the Unity engine's UnityEngine.LayerMask: layer names. Only the engine's built-in
// layers have a number; the project's own layer settings are not part of the files (-1, as for an
// unknown name).
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] s_BuiltIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(s_BuiltIn, layerName);
		}
	}
}

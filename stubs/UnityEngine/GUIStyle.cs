// Stand-in for the Unity engine's UnityEngine.GUIStyle: a GUI style; nothing is drawn.
namespace UnityEngine
{
	public sealed class GUIStyle
	{
		public int fontSize { get; set; }

		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}
}

// Stand-in for the Unity engine's UnityEngine.GUIStyleState: the look of a GUI style in one state; nothing is drawn.
namespace UnityEngine
{
	public sealed class GUIStyleState
	{
		public Color textColor { get; set; }
	}
}

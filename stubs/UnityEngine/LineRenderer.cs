// Stand-in for the Unity engine's UnityEngine.LineRenderer: a line renderer; nothing is drawn.
namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position)
		{
		}
	}
}

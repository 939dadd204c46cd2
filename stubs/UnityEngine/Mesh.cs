// Stand-in for the Unity engine's UnityEngine.Mesh: a mesh; blank, nothing is drawn.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public void CombineMeshes(CombineInstance[] combine)
		{
		}
	}
}

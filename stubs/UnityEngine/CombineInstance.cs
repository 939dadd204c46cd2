// Stand-in for the Unity engine's UnityEngine.CombineInstance: a mesh to combine; nothing is drawn.
namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }

		public Matrix4x4 transform { get; set; }
	}
}

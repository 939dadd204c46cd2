// Stand-in for the Unity engine's UnityEngine.MeshFilter: a mesh filter; nothing is drawn.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}
}

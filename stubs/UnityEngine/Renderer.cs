// Stand-in for the Unity engine's UnityEngine.Renderer: a renderer; nothing is drawn. Its materials
// are blank (a blank shader) until the code sets them.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] m_Materials;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return sharedMaterials[0]; }
			set { m_Materials = new Material[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get
			{
				if (m_Materials == null || m_Materials.Length == 0)
				{
					m_Materials = new Material[] { new Material(Shader.Find(string.Empty)) };
				}
				return m_Materials;
			}
			set { m_Materials = value; }
		}

		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}
	}
}

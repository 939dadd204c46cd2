// Stand-in for the Unity engine's UnityEngine.Texture2D: a 2D texture; blank, nothing is drawn.
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		internal Texture2D()
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; private set; }

		public int height { get; private set; }

		public FilterMode filterMode { get; set; }

		public void SetPixel(int x, int y, Color color)
		{
		}

		public void Apply()
		{
		}
	}
}

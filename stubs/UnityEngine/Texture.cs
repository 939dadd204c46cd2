// Stand-in for the Unity engine's UnityEngine.Texture: a texture; blank, nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		protected Texture()
		{
		}
	}
}

// Stand-in for the Unity engine's UnityEngine.TextureFormat: the pixel format of a texture.
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1
	}
}

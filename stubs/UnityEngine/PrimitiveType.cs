// Stand-in for the Unity engine's UnityEngine.PrimitiveType: a built-in mesh shape.
namespace UnityEngine
{
	public enum PrimitiveType
	{
		Quad = 5
	}
}

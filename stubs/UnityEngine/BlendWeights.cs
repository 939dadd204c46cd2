// Stand-in for the Unity engine's UnityEngine.BlendWeights: how many bones affect a vertex.
namespace UnityEngine
{
	public enum BlendWeights
	{

	}
}

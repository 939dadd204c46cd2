// Stand-in for the Unity engine's UnityEngine.AnisotropicFiltering: the anisotropic filtering mode.
namespace UnityEngine
{
	public enum AnisotropicFiltering
	{
		Disable = 0
	}
}

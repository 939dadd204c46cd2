// Stand-in for the Unity engine's UnityEngine.KeyCode: a key of the keyboard.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		V = 118,
		RightControl = 305,
		LeftControl = 306
	}
}

using UnityEngine;

/// <summary>
/// Lives on its own persistent object made at start; IsActive tells whether the on-screen keyboard
/// of a CustomUIInput is open, which makes the chat redraw as messages come in.
/// </summary>
public class CustomKeyboardManager : MonoBehaviour
{
	public static string _keyboardObjectName = "@CustomKeyboard";
	public static CustomKeyboardManager _instance = null;

	private void Awake()
	{
		_instance = this;
	}

	public bool IsActive()
	{
		return UIInput.selection is CustomUIInput;
	}
}

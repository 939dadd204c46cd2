using UnityEngine;

/// <summary>
/// Lives on its own persistent object made at start; IsActive tells whether the on-screen keyboard
/// of a CustomUIInput is open (the field has the focus), which makes the chat redraw as messages
/// come in.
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
		foreach ( CustomUIInput kInput in Object.FindObjectsOfType( typeof( CustomUIInput ) ) )
		{
			if ( kInput.isSelected )
			{
				return true;
			}
		}
		return false;
	}
}

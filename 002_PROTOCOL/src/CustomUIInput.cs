/// <summary>
/// The input field of the game's dialogs: an NGUI UIInput whose on-screen keyboard
/// CustomKeyboardManager reports as open while the field has the focus.
/// </summary>
public class CustomUIInput : UIInput
{
}

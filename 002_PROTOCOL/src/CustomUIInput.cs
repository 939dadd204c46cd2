/// <summary>
/// The input field of the game's dialogs: an NGUI UIInput whose keyboard CustomKeyboardManager
/// reports as the custom keyboard while the field has the focus.
/// </summary>
public class CustomUIInput : UIInput
{
}

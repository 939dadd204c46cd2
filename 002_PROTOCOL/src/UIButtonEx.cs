/// <summary>
/// The game's button: an NGUI UIButton that carries a value of its own (data, read back by the
/// click handler through UIButtonEx.current) and one of the game's button kinds (option). While its
/// onClick handlers run, current is this button.
/// </summary>
public class UIButtonEx : UIButton
{
	public static new UIButtonEx current;

	public object data = null;
	public UIButton.ButtonOptions option = UIButton.ButtonOptions.Normal;

	protected override void OnClick()
	{
		UIButtonEx kPrev = current;
		current = this;
		base.OnClick();
		current = kPrev;
	}
}

/// <summary>
/// The task that calls the button's click handler.
/// </summary>
public class UIButtonClick : UIButtonTask
{
	EventDelegate.Callback callback;

	public UIButtonClick(EventDelegate.Callback callback)
	{
		this.callback = callback;
	}

	public override void Run(UIButtonEx button)
	{
		if (null != callback)
			callback();
	}
}

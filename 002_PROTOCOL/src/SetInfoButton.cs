/// <summary>
/// The task that shows the button's information text as a system message.
/// </summary>
public class SetInfoButton : UIButtonTask
{
	string info;

	public SetInfoButton(string info)
	{
		this.info = info;
	}

	public override void Run(UIButtonEx button)
	{
		if (!string.IsNullOrEmpty(info))
			GlobalFunc.SetSystemMessage(info);
	}
}

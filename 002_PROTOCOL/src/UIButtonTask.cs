/// <summary>
/// One entry of a button's task list (UIButtonEx.AddTaskList): what a click on the button does.
/// </summary>
public abstract class UIButtonTask
{
	public abstract void Run(UIButtonEx button);
}

/// <summary>
/// The game's button: an NGUI UIButton that carries a value of its own (data, read back by the
/// click handler through UIButtonEx.current) and one of the game's button kinds (option). While its
/// onClick handlers run, current is this button; after them a click runs its task list in the
/// order the tasks were added.
/// </summary>
public class UIButtonEx : UIButton
{
	public static new UIButtonEx current;

	public object data = null;
	public UIButton.ButtonOptions option = UIButton.ButtonOptions.Normal;

	System.Collections.Generic.List<UIButtonTask> taskList = new System.Collections.Generic.List<UIButtonTask>();

	/// <summary>
	/// Shows the button as normal or disabled; a disabled button still runs its tasks.
	/// </summary>
	public new NUIButton.eBtnState SetState
	{
		set { SetState(value == NUIButton.eBtnState.DISABLE ? State.Disabled : State.Normal, false); }
	}

	public void AddTaskList(UIButtonTask task)
	{
		taskList.Add(task);
	}

	public void RemoveAllTaskList()
	{
		taskList.Clear();
	}

	protected override void OnClick()
	{
		UIButtonEx kPrev = current;
		current = this;
		base.OnClick();
		foreach (UIButtonTask task in taskList.ToArray())
		{
			task.Run(this);
		}
		current = kPrev;
	}
}

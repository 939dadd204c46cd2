/*
 * Waits until the action trigger list from EventTriggerManager holds no trigger other than this
 * action's parent; an empty list also counts as done.
 */
using EventTriggerSystem;

public class Action_OtherTriggerWait : EventTriggerSystem.Action
{
	public Action_OtherTriggerWait() { }

	public override void Init()
	{
	}
	
	public override bool Execute()
	{
		return !IsNext();
	}
	
	public override bool IsNext()
	{
		foreach(EventTrigger item in EventTriggerManager.Instance.GetActionTrigger())
		{
			if (item != Parent)
				return false;
		}
		
		return true;
	}
	
	public override string GetComment ()
	{
		return string.Format("다른 트리거의 액션이 끝날때 까지 기다린다.");
	}
}

/// <summary>
/// Waits until the parent trigger's ExcuteItemCount is 1 or less, which IsComplete checks; Execute
/// keeps running until then.
/// </summary>
public class Action_PreItemWait : EventTriggerSystem.Action
{
    public Action_PreItemWait()
    {

    }

    public override void Init()
    {
    }

    public override bool Execute()
    {
        return !IsNext();
    }

    public override bool IsNext()
    {
        if (IsComplete())
            return true;

        return false;
    }

	private bool IsComplete()
	{
        return (Parent.ExcuteItemCount <= 1) ? true : false;
	}

    public override string GetComment()
    {
        return string.Format("이전 아이템 실행이 멈출때 까지 기다린다.");
    }
}

/// <summary>
/// Waits until a unit with the given code finishes training. Init builds its own
/// Event_UnitTrainingComplete, registers it and hooks OnEvent, which sets the flag that IsNext
/// reports. Execute polls that flag; once it is set, Execute cleans up the event and ends. OnActive
/// resets the flag, so a reused action waits again.
/// </summary>
public class Action_UnitTrainingCompleteWait : EventTriggerSystem.Action
{
	public string Unit = string.Empty;

	private Event_UnitTrainingComplete _Event;
	private bool _OnEvent;



	public override void OnActive()
	{
		_OnEvent = false;
	}

	public override void Init()
	{
		_Event = EventTriggerSystem.EventTriggerEditUtil.CreateItem(typeof(Event_UnitTrainingComplete)) as Event_UnitTrainingComplete;
		_Event.Unit = Unit;
		_Event.OnActive();
		_Event.RegisterEvent();
		_Event.RegEventFunc(OnEvent);
	}

	public override bool Execute()
	{
		if (true == IsNext())
		{
			if (_Event != null)
			{
				_Event.CleanEvent();
			}

			_Event = null;

			return false;
		}

		return true;
	}

	public override bool IsNext()
	{
		return _OnEvent;
	}

	public override string GetComment()
	{
		return string.Format("{0} 유닛이 훈력 되길 기다린다.", Unit);
	}



	private void OnEvent()
	{
		_OnEvent = true;
	}
}

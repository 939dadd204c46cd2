/*
 * Matches a UI click payload by panel and button name. The payload's SetValue takes panel, then
 * button, from its first two arguments as strings. Verify accepts only when both equal the
 * configured Panel and Button. OnActive performs no lookup and only derives isComplete from the
 * selected quest.
 */
using UnityEngine;

using EventTriggerSystem;

public class EventValue_UIButtonClick : EventTriggerSystem.EventValue
{
	public string	Panel = string.Empty;
	public string	Button = string.Empty;

	public EventValue_UIButtonClick():base()
	{
	}
	

	public override void SetValue (params object[] values)
	{
		Panel = (string)values[0];
		Button = (string)values[1];
	}
}

public class Event_UIButtonClick : EventTriggerSystem.Event 
{
	public string	Panel = string.Empty;
	public string	Button = string.Empty;

	private bool	isComplete;

	public Event_UIButtonClick()
	{
	}

	public override void OnActive()
	{
		byte selectQuestPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		byte selectQuestGroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
		short selectQuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;

		isComplete = false;
		
		if(NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(selectQuestPackageKind) == true)
			return;

		if(NrTSingleton<QuestManager>.Instance.IsComplete(selectQuestPackageKind, selectQuestGroupKind, selectQuestKind) == true 
			&& NrTSingleton<QuestManager>.Instance.GetTakenStart(selectQuestPackageKind, selectQuestGroupKind, selectQuestKind) > 2)
		{
			isComplete = true;
		}
	}

	public override bool Verify(System.EventArgs e)
	{
		EventValue_UIButtonClick uiButtonClick_event = e as EventValue_UIButtonClick;

		if(uiButtonClick_event == null)
			return false;
		
		// Both are exact, case-sensitive string comparisons; a match on the panel alone is not
		// enough.
		if(Panel == uiButtonClick_event.Panel
			&& Button == uiButtonClick_event.Button)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0} 창에 {1} 버튼을 클릭 햇을때", Panel, Button);
	}
}

/*
 * Defines an event whose payload holds nothing and whose trigger accepts every call. SetValue
 * ignores its arguments. OnActive only derives isComplete from the selected quest: false for an
 * RTS campaign, otherwise true when the quest is complete and GetTakenStart exceeds 2.
 */
using UnityEngine;

using EventTriggerSystem;

public class EventValue_Loop : EventTriggerSystem.EventValue
{
	public EventValue_Loop():base()
	{
	}
	

	public override void SetValue (params object[] values)
	{
	}
}

public class Event_Loop : EventTriggerSystem.Event 
{
	private bool	isComplete;

	public Event_Loop()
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
		// Accepts any argument, including null or another payload type.
		return true;
	}

	public override string GetComment()
	{
		return string.Format("이벤트가 발생 했을때");
	}
}

/*
 * Matches an effect-start payload against a configured effect name. The payload's SetValue takes
 * the name from its first argument as a string. The trigger's Verify compares that name with its
 * own EffectName prefixed by the effects prefab folder path. OnActive needs no lookup and only
 * derives isComplete from the selected quest's state.
 */
using UnityEngine;

using EventTriggerSystem;

public class EventValue_EffectStart : EventTriggerSystem.EventValue
{
	public		string EffectName = string.Empty;

	public EventValue_EffectStart()
	: base()
	{
	}

	public override void SetValue (params object[] values)
	{
		EffectName = (string)values[0];
	}
}

public class Event_EffectStart : EventTriggerSystem.Event 
{
	public string 	EffectName = string.Empty;

	private bool	isComplete;

	public Event_EffectStart()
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
		EventValue_EffectStart effectStart_event = e as EventValue_EffectStart;

		if(effectStart_event == null)
			return false;
		
		// The comparison is an exact, case-sensitive string match: EffectName "Hit" matches only a
		// payload named "Prefabs/Effects/Hit".
		if("Prefabs/Effects/" + EffectName == effectStart_event.EffectName)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0} 이펙트가 발생되면 이벤트 발생", EffectName);
	}
}

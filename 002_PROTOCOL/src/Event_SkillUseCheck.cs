/*
 * Fires when a skill-use payload names the unit kind resolved from a configured unit code.
 * SetValue reads the kind from the first argument. OnActive resolves UnitCode through the SIEGE
 * unit table and derives isComplete; it must run before Verify because the compared kind is only
 * set there.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_SkillUseCheck : EventTriggerSystem.EventValue
{
	public int	UnitKind;

	public EventValue_SkillUseCheck()
	:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		UnitKind = (int)values[0];
	}
}

public class Event_SkillUseCheck : EventTriggerSystem.Event 
{
	public string UnitCode = string.Empty;

	private int		UnitKind;
	private bool	isComplete;

	public Event_SkillUseCheck()
	{
	}

	public override void OnActive()
	{
		// The resolved kind stays cached until the next OnActive call.
		UnitKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode( UnitCode, NrUnitInfoType.SIEGE);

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
		EventValue_SkillUseCheck skillCheck_event = e as EventValue_SkillUseCheck;

		if(skillCheck_event == null)
			return false;

		// Only the kind is compared; no player or count is involved, so every matching payload
		// passes.
		if(skillCheck_event.UnitKind == UnitKind)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}의 스킬을 사용 했는지 체크 ", UnitCode);
	}
}

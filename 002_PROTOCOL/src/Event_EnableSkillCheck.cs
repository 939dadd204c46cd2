/*
 * Fires when a unit of a configured code reports that its skill can be used. SetValue fills the
 * unit kind, a BattleUnit state converted from an int, and the CanUseSkill flag from its first
 * three arguments; it does not set uid, which keeps its default of 1. OnActive resolves UnitCode
 * through the SIEGE unit table into the kind that Verify compares, so it must be called before
 * Verify.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_EnableSkillCheck : EventTriggerSystem.EventValue
{
	public int				UnitKind;
	public Simulator.BattleUnit.eState		State;
	public bool				CanUseSkill;
	public int uid = 1;

	public EventValue_EnableSkillCheck()
	:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		UnitKind = (int)values[0];
		State = (Simulator.BattleUnit.eState)((int)values[1]);
		CanUseSkill = (bool)values[2];
	}
}

public class Event_EnableSkillCheck : EventTriggerSystem.Event 
{
	public string UnitCode = string.Empty;

	private int		UnitKind;
	private bool	isComplete;

	public Event_EnableSkillCheck()
	{
	}

	public override void OnActive()
	{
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
		EventValue_EnableSkillCheck skillCheck_event = e as EventValue_EnableSkillCheck;

		if(skillCheck_event == null)
			return false;

		// The payload's State and uid play no part in the match; only the kind and a true
		// CanUseSkill do.
		if(skillCheck_event.UnitKind == UnitKind
			&& skillCheck_event.CanUseSkill == true)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}의 스킬이 활성화 되었는지 체크 ", UnitCode);
	}
}

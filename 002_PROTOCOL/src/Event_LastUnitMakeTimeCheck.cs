/*
 * On a play-time payload, checks whether the local player has fewer than a configured number of
 * entries in GetGeneralFirstAddList once a given time is reached. Verify gets the player from the
 * shared battle room by the local user's UID and counts those entries. OnActive only derives
 * isComplete.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_LastUnitMakeTimeCheck : EventTriggerSystem.EventValue
{
	public float playtime;

	public EventValue_LastUnitMakeTimeCheck()
	:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		playtime = (float)values[0];
	}
}

public class Event_LastUnitMakeTimeCheck : EventTriggerSystem.Event 
{
	public float Playtime;
	public int UnitCount;

	private bool	isComplete;

	public Event_LastUnitMakeTimeCheck()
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
		EventValue_LastUnitMakeTimeCheck lastunitmaketime_event = e as EventValue_LastUnitMakeTimeCheck;
		if(lastunitmaketime_event == null)
			return false;

		// The player is looked up again on each call, so the count reflects the current battle
		// state.
		Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		
		// The time test is inclusive and the count test is strict: Playtime 30 with UnitCount 3
		// passes at playtime 30 with 2 entries but fails with 3.
		if(lastunitmaketime_event.playtime >= Playtime
			&& player.GetGeneralFirstAddList().Count < UnitCount)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}초가 지난 후 유닛 수가 {1} 명 이하일때 ", Playtime, UnitCount);
	}
}

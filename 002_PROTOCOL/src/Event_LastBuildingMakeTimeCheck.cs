/*
 * On a play-time payload, checks whether enough time has passed while the local player still owns
 * too few buildings of a configured code. SetValue reads playtime as a float from the first
 * argument. OnActive resolves BuildingCode through the SIEGE building table whatever the battle
 * type. Verify looks up the local user's BattlePlayer in the shared battle room to count buildings
 * of that kind.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_LastBuildingMakeTimeCheck : EventTriggerSystem.EventValue
{
	public float playtime;

	public EventValue_LastBuildingMakeTimeCheck()
	:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		playtime = (float)values[0];
	}
}

public class Event_LastBuildingMakeTimeCheck : EventTriggerSystem.Event 
{
	public string BuildingCode = string.Empty;
	public float Playtime;
	public int BuildingCount;


	private int		BuildingKind;
	private bool	isComplete;

	public Event_LastBuildingMakeTimeCheck()
	{
	}

	public override void OnActive()
	{
		BuildingKind = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode( BuildingCode, NrBuildingInfoType.SIEGE);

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
		EventValue_LastBuildingMakeTimeCheck lastunitmaketime_event = e as EventValue_LastBuildingMakeTimeCheck;
		if(lastunitmaketime_event == null)
			return false;
		
		Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		
		// The time test is inclusive and the count test is strict: with Playtime 60 and
		// BuildingCount 2, an event at playtime 75 passes when the player has 1 building and fails
		// with 2.
		if(lastunitmaketime_event.playtime >= Playtime
			&& player.GetBuildingCount(BuildingKind) < BuildingCount)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}초가 지난 후 {1}수가 {2}개 이하일때 ", Playtime, BuildingCode, BuildingCount);
	}
}

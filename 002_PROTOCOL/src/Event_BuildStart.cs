/*
 * Pairs a build-start payload, whose SetValue takes a building kind from its first argument, with
 * a trigger that matches it. Event_BuildStart.OnActive turns the Building code into a kind through
 * the building table chosen by the battle type, and it must run before Verify. Verify accepts only
 * an EventValue_BuildStart carrying that same kind, for any player. OnActive also sets isComplete
 * to true only when the selected quest is not an RTS campaign, is complete, and GetTakenStart
 * exceeds 2.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_BuildStart : EventTriggerSystem.EventValue
{
	public int	BuildingKind;

	public EventValue_BuildStart()
		:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		BuildingKind = (int)values[0];
	}
}

public class Event_BuildStart : EventTriggerSystem.Event 
{
	public string 	Building = string.Empty;

	private int		BuildingKind;
	private bool	isComplete;

	public Event_BuildStart()
	{
	}

	public override void OnActive()
	{
		Simulator.SimBattleRoom.eBattleType type = BattleRoomViewer.BattleType;
		// Battle types other than RTS and SIEGE fall through with Normal.
		NrBuildingInfoType buildingType = NrBuildingInfoType.Normal;
		switch (type)
		{
		case Simulator.SimBattleRoom.eBattleType.RTS:
			{
				buildingType = NrBuildingInfoType.Normal;
			}
			break;
		case Simulator.SimBattleRoom.eBattleType.SIEGE:
			{
				buildingType = NrBuildingInfoType.SIEGE;
			}
			break;
		}		
		BuildingKind = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode( Building, buildingType);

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
		// Any other payload type, or null, fails the as-cast and is rejected.
		EventValue_BuildStart buildingStart_event = e as EventValue_BuildStart;

		if(buildingStart_event == null)
			return false;

		if(BuildingKind == buildingStart_event.BuildingKind)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0} 건물 건설이 시작 됐을때", Building);
	}
}

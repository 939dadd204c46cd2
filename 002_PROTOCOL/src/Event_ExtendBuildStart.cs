/*
 * Fires when a building of a configured code starts being extended to a given level. Its payload
 * takes kind, then level, from SetValue's arguments. The trigger's OnActive must run first: it
 * maps Building to a kind through the table selected by the battle type. It sets isComplete only
 * when the selected quest is outside an RTS campaign, is complete, and GetTakenStart is above 2.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_ExtendBuildStart : EventTriggerSystem.EventValue
{
	public int BuildingKind;
	public int ExtendBuildingLevel;

	public EventValue_ExtendBuildStart()
		:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		BuildingKind = (int)values[0];
		ExtendBuildingLevel = (int)values[1];
	}
}

public class Event_ExtendBuildStart : EventTriggerSystem.Event 
{
	public int ExtendBuildingLevel;

	public string 	Building = string.Empty;

	private int		BuildingKind;
	private bool	isComplete;

	public Event_ExtendBuildStart()
	{
	}

	public override void OnActive()
	{
		Simulator.SimBattleRoom.eBattleType type = BattleRoomViewer.BattleType;
		// Battle types other than RTS or SIEGE leave the Normal table selected.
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
		EventValue_ExtendBuildStart buildingStart_event = e as EventValue_ExtendBuildStart;

		if(buildingStart_event == null)
			return false;

		// Both values must match exactly; for example, ExtendBuildingLevel 3 ignores a start event
		// for level 2 of the same building.
		if(BuildingKind == buildingStart_event.BuildingKind
			&& ExtendBuildingLevel == buildingStart_event.ExtendBuildingLevel)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		// The description shows the building code and the target level.
		return string.Format("{0} 건물이 Lv.{1}으로 증축 시작 됐을때", Building, ExtendBuildingLevel);
	}
}

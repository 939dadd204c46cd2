/*
 * Fires when a building of a configured code finishes being extended to a specific level. The
 * payload receives kind and level from its first two arguments. OnActive converts Building to a
 * kind using the Normal table for RTS battles, the SIEGE table for siege battles, and Normal
 * otherwise, then derives isComplete from the selected quest. Verify depends on that cached kind
 * and needs both kind and level to equal the configured values.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_ExtendBuildComplete : EventTriggerSystem.EventValue
{
	public int BuildingKind;
	public int ExtendBuildingLevel;

	public EventValue_ExtendBuildComplete()
		:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		BuildingKind = (int)values[0];
		ExtendBuildingLevel = (int)values[1];
	}
}

public class Event_ExtendBuildComplete : EventTriggerSystem.Event 
{
	/// <summary>
	/// Target level, compared for exact equality, so a payload for any other level, higher or
	/// lower, does not match.
	/// </summary>
	public int ExtendBuildingLevel;

	public string 	Building = string.Empty;

	private int		BuildingKind;
	private bool	isComplete;

	public Event_ExtendBuildComplete()
	{
	}

	public override void OnActive()
	{
		Simulator.SimBattleRoom.eBattleType type = BattleRoomViewer.BattleType;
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
		EventValue_ExtendBuildComplete buildingComplate_event = e as EventValue_ExtendBuildComplete;

		// Payloads of other types, or null, are rejected before any field is read.
		if(buildingComplate_event == null)
			return false;

		if(BuildingKind == buildingComplate_event.BuildingKind
			&& ExtendBuildingLevel == buildingComplate_event.ExtendBuildingLevel)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0} �ǹ��� Lv.{1}���� ���� �Ϸ� ������", Building, ExtendBuildingLevel);
	}
}

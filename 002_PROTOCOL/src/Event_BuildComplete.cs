/*
 * Trigger condition that fires when a building of a configured code finishes construction for a
 * chosen player slot. OnActive turns the code in Building into a numeric kind, using the building
 * table that matches the current battle type. OnActive must run before Verify, which compares that
 * cached kind and a player uid against an EventValue_BuildComplete payload. OnActive also records
 * in isComplete whether the selected quest is already complete.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class Event_BuildComplete : EventTriggerSystem.Event 
{
	public int 		UserNumber = 1;
	public string 	Building = string.Empty;

	private int		BuildingKind;
	private bool	isComplete;

	public Event_BuildComplete()
	{
	}

	public override void OnActive()
	{
		Simulator.SimBattleRoom.eBattleType type = BattleRoomViewer.BattleType;
		// Any battle type other than RTS or SIEGE keeps the Normal building table.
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
		EventValue_BuildComplete buildingComplate_event = e as EventValue_BuildComplete;

		if(buildingComplate_event == null)
			return false;

		int user_uid = 1;

		// UserNumber 1 maps to the local user's UID, 2 to 4 map to -2 to -4, and any other value
		// leaves user_uid at 1.
		switch(UserNumber)
		{
		case 1:
			user_uid = (int)(NrTSingleton<CUser>.Instance.UID);
			break;
		case 2:
			user_uid = -2;
			break;
		case 3:
			user_uid = -3;
			break;
		case 4:
			user_uid = -4;
			break;
		}

		if(BuildingKind == buildingComplate_event.BuildingKind
			&& user_uid == buildingComplate_event.uid)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}유저의 {1} 건물 건설이 완료 됐을때", UserNumber, Building);
	}
}

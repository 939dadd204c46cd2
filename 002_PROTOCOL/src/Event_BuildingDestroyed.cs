/*
 * Detects the destruction of a building of a given code, optionally at one exact cell. The
 * payload's SetValue reads X, Y and kind in that argument order. The trigger's OnActive resolves
 * Building to a kind through the table matching the battle type and caches it for Verify, so it
 * has to be called first. OnActive also derives isComplete from the selected quest's state.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_BuildingDestroyed : EventTriggerSystem.EventValue
{
	public int	X;
	public int	Y;
	public int	BuildingKind;

	public EventValue_BuildingDestroyed()
		:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		X = (int)values[0];
		Y = (int)values[1];
		BuildingKind = (int)values[2];
	}
}

public class Event_BuildingDestroyed : EventTriggerSystem.Event 
{
	/// <summary>
	/// X and Y default to -1, which turns off the position test in Verify; a location is required
	/// only when both are zero or above.
	/// </summary>
	public int 		X = -1;
	public int 		Y = -1;
	public string 	Building = string.Empty;

	private int		BuildingKind;
	private bool	isComplete;

	public Event_BuildingDestroyed()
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
		EventValue_BuildingDestroyed buildingDestroyed_event = e as EventValue_BuildingDestroyed;

		if(buildingDestroyed_event == null)
			return false;

		if(BuildingKind == buildingDestroyed_event.BuildingKind)
		{
			// With a location set, the coordinates must match exactly: X 5, Y 7 accepts a payload
			// at (5,7) but rejects one at (5,8).
			if(X >= 0
				&& Y >= 0)
			{			
				if(X != buildingDestroyed_event.X
					|| Y != buildingDestroyed_event.Y)
				{
					return false;
				}
			}

			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0} 건물이 파괴 되었을때", Building);
	}
}

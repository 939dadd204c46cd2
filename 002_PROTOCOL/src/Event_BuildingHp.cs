/*
 * Fires when a building of a configured code and level is near a configured cell and its hitpoints
 * have dropped to a given percentage. The payload carries X, Y, kind and current HP in SetValue's
 * argument order. OnActive resolves the kind from the battle-type table, then caches maxhp from
 * the table entry for that kind and Level. Verify compares each payload against these cached
 * values.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_BuildingHp : EventTriggerSystem.EventValue
{
	public int	X;
	public int	Y;
	public int	BuildingKind;
	public int  HP;

	public EventValue_BuildingHp()
		:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		X = (int)values[0];
		Y = (int)values[1];
		BuildingKind = (int)values[2];
		HP = (int)values[3];
	}
}

public class Event_BuildingHp : EventTriggerSystem.Event 
{
	/// <summary>
	/// Upper bound in percent; Verify passes when the current HP percentage is at or below it.
	/// </summary>
	public int 		Percent;
	public int 		X = -1;
	public int 		Y = -1;
	public string 	Building = string.Empty;
	public int		Level = 1;

	private int		BuildingKind;
	private int		maxhp;
	private bool	isComplete;

	public Event_BuildingHp()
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

		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get( BuildingKind, Level, buildingType);
		// When no table entry exists, maxhp is left unchanged.
		if(buildingInfo != null)
		{
			maxhp = buildingInfo.HP;
		}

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
		EventValue_BuildingHp buildingHp_event = e as EventValue_BuildingHp;

		if(buildingHp_event == null)
			return false;

		if(BuildingKind == buildingHp_event.BuildingKind)
		{
			// Without a location, only the kind is checked and HP is ignored.
			if(X >= 0
				&& Y >= 0)
			{		
				int x = buildingHp_event.X - X;
				int y = buildingHp_event.Y - Y;
				// A cell counts as near when it is within 2 on each axis, which forms a 5 by 5
				// square; with X=Y=10, a payload at (12,10) passes and one at (13,10) fails.
				if(x > 2
					|| x < -2
					|| y > 2
					|| y < -2)
				{
					return false;
				}

				// Example: HP 300 of a maxhp of 1000 gives 30, so Percent 50 accepts it and
				// Percent 20 rejects it.
				float percent = ((float)buildingHp_event.HP/(float)maxhp)*100.0f;

				if(Percent < percent)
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

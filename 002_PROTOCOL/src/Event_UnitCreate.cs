/*
 * Counts creations of units of a configured code by a chosen player slot and fires at a set number
 * of them. The payload's SetValue reads uid first, then kind. OnActive resolves UnitCode through
 * the Normal unit table and resets the valuenum counter, so each activation starts counting from
 * zero. Verify increments the counter on every matching payload.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_UnitCreate : EventTriggerSystem.EventValue
{
	public int				UnitKind;
	public int uid = 1;

	public EventValue_UnitCreate()
	:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		uid = (int)values[0];
		UnitKind = (int)values[1];
	}
}

public class Event_UnitCreate : EventTriggerSystem.Event 
{
	public int 		UserNumber = 1;
	public string 	UnitCode = string.Empty;
	public int 		UnitNumber = 1;

	private int		UnitKind;
	private int		valuenum;
	private bool	isComplete;

	public Event_UnitCreate()
	{
	}

	public override void OnActive()
	{
		UnitKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode( UnitCode, NrUnitInfoType.Normal);

		valuenum = 0;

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
		EventValue_UnitCreate unitcreate_event = e as EventValue_UnitCreate;

		if(unitcreate_event == null)
			return false;

		int user_uid = 1;

		// UserNumber 1 uses the local user's UID; 2, 3 and 4 become -2, -3 and -4; any other value
		// leaves 1.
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

		if(UnitKind == unitcreate_event.UnitKind
			&& user_uid == unitcreate_event.uid)
		{
			valuenum ++;

			// Fires only on the exact count: with UnitNumber 3, the third match returns true, and
			// later matches push valuenum past 3, so they return false until OnActive resets it.
			if(UnitNumber == valuenum)
			{
				return true;
			}
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}유저의 {1} 유닛 {2}마리 생산이 완료 됐을때", UserNumber, UnitCode, UnitNumber);
	}
}

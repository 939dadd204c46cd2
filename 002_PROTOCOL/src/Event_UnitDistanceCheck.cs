/*
 * Fires when a unit that GameDef.IsGeneral accepts reports a position within a radius of a
 * configured cell. SetValue reads uid, kind, X and Y in that order. Verify measures the
 * straight-line distance on the X-Z plane between the configured cell and the reported one.
 * OnActive only derives isComplete.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_UnitDistanceCheck : EventTriggerSystem.EventValue
{
	public int	UnitKind;
	public int	Pos_X;
	public int	Pos_Y;
	public int uid = 1;

	public EventValue_UnitDistanceCheck()
	:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		uid = (int)values[0];
		UnitKind = (int)values[1];
		Pos_X = (int)values[2];
		Pos_Y = (int)values[3];
	}
}

public class Event_UnitDistanceCheck : EventTriggerSystem.Event 
{
	/// <summary>
	/// Radius, compared strictly, so a unit exactly 3 away does not trigger.
	/// </summary>
	public int	CheckDist = 3;

	public int 	Pos_x;
	public int 	Pos_y;

	private bool	isComplete;

	public Event_UnitDistanceCheck()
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
		EventValue_UnitDistanceCheck unitcreate_event = e as EventValue_UnitDistanceCheck;

		if(unitcreate_event == null)
			return false;

		if(GameDef.IsGeneral(unitcreate_event.UnitKind))
		{
			// Example: a target of (10,10) and a report of (12,11) give about 2.24, which is under
			// the default 3, so it passes; uid plays no part.
			float diff = Vector3.Distance(new Vector3(Pos_x, 0, Pos_y), new Vector3(unitcreate_event.Pos_X, 0, unitcreate_event.Pos_Y));
			
			if(diff < CheckDist)
			{
				return true;
			}
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("장수가 X:{0}, Y:{1} 좌표의 {2} 셀 이내로 들어왔을 때", Pos_x, Pos_y, CheckDist);
	}
}

/*
 * Defines a trigger condition that passes once the battle's break ratio reaches 100 percent. The
 * EventValue_BattleEnd payload carries nothing, so Verify ignores its argument and reads live
 * battle state. GlobalFunc.IsSimulatorIntegration decides which of two sources it reads.
 */
using UnityEngine;
using System;

using Simulator;


public class EventValue_BattleEnd: EventTriggerSystem.EventValue
{
	
	public override void SetValue(params object[] values)
	{
		
	}
	
}

public class Event_BattleEnd : EventTriggerSystem.Event
{
	private bool isComplete = false;
	
	public override void OnActive()
	{		
		byte packageKind		= NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		byte groupKind			= NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
		short questKind			= NrTSingleton<QuestManager>.Instance.SelectQuestKind;
		
		isComplete = false;
		if(NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(packageKind))	return;
		
		if(NrTSingleton<QuestManager>.Instance.IsComplete(packageKind, groupKind, questKind) && NrTSingleton<QuestManager>.Instance.GetTakenStart(packageKind, groupKind, questKind) > 2)
		{
			isComplete = true;
			return;
		}
	}

	public override bool Verify(System.EventArgs e)
	{
		
		// Without simulator integration, the BattleRoom singleton's BreakPercent is compared
		// directly against 100.
		if(GlobalFunc.IsSimulatorIntegration() == false)
		{
			if(NrTSingleton<BattleRoom>.Instance.BreakPercent() >= 100f)
			{
				return true;
			}
			return false;
		}
		
		int teamId	= SimBattleStage.battleRoom.GetTeamID(NrTSingleton<CUser>.Instance.UID);
		// The team's break point is scaled by 100 and rounded. A break point of 0.996 gives 99.6,
		// which rounds to 100 and passes. A break point of 0.994 gives 99, which fails.
		int Percent		= (int)Math.Round(SimBattleStage.battleRoom.GetBreakPoint(teamId) * 100);		
		
		if (Percent >= 100 )
		{
			return true;
		}
		return false;
	}
		
	public override string GetComment()
    {
        return string.Format("전투가 종료 되었을때");
    }
}

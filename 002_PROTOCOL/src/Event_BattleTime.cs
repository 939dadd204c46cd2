/*
 * Defines a time-based trigger condition. EventValue_BattleTime unboxes a float time from
 * values[0], so a boxed double or int would fail the cast. Event_BattleTime.Verify compares that
 * time against its configured Time.
 */
using UnityEngine;

public class EventValue_BattleTime : EventTriggerSystem.EventValue
{
	public float Time;
	public override void SetValue(params object[] values)
	{
		Time = (float)values[0];
	}
}

public class Event_BattleTime : EventTriggerSystem.Event
{
	public float Time;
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
		EventValue_BattleTime value = e as EventValue_BattleTime;
		if (value == null) 
		{
			return false;
		}
		
		// Verify passes while the reported time is at or below the configured Time, not after it.
		// With Time 30, reports of 10 or 30 pass and a report of 31 fails.
		if (Time >= value.Time)
		{
			return true;
		}
		return false;
	}

	public override string GetComment()
    {
        return string.Format("전투 시작 시간이 {0}초가 됐을때", Time.ToString());
    }
}

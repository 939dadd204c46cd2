/*
 * Defines a trigger condition on the battle's break percentage. EventValue_BattleBrokenPercent
 * carries the reported percent, unboxed as an int from values[0]. Event_BattleBrokenPercent.Verify
 * accepts that value once it reaches the configured Percent threshold.
 */
using UnityEngine;

public class EventValue_BattleBrokenPercent : EventTriggerSystem.EventValue
{
	public int Percent;
	
	public override void SetValue(params object[] values)
	{
		Percent = (int)values[0];
	}

}

public class Event_BattleBrokenPercent : EventTriggerSystem.Event
{
	public float Percent;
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
		// Any other EventArgs type fails the as-cast, so Verify rejects it instead of throwing.
		EventValue_BattleBrokenPercent value = e as EventValue_BattleBrokenPercent;
		if (value == null) 
		{
			return false;
		}
		
		// The threshold is inclusive and compares the int report against the float field. With
		// Percent 50, a report of 50 returns true and 49 returns false.
		if (Percent <= value.Percent)
		{
			return true;
		}
		return false;
	}

	public override string GetComment()
    {
        return string.Format("전투 중 파괴율을 {0} 이상 됐을때", Percent.ToString());
    }
}

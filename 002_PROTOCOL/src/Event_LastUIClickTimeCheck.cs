/*
 * Checks whether a given play time has passed without the player clicking one of two UI controls.
 * SetValue reads a float playtime. Verify fetches the AttackMainPvPDlg form from UIFormManager and
 * reads the click counter for the configured UIType. OnActive only derives isComplete from the
 * selected quest.
 */
using UnityEngine;

using EventTriggerSystem;

using BaseTable;

public class EventValue_LastUIClickTimeCheck : EventTriggerSystem.EventValue
{
	public float playtime;

	public EventValue_LastUIClickTimeCheck()
	:base()
	{
	}

	public override void SetValue (params object[] values)
	{
		playtime = (float)values[0];
	}
}

public class Event_LastUIClickTimeCheck : EventTriggerSystem.Event 
{
	/// <summary>
	/// Selects which click counter of the attack dialog Verify reads.
	/// </summary>
	public enum UIType
	{
		AutoMake,
		SmartPing,
	}

	public UIType type;
	public float Playtime;

	private bool	isComplete;

	public Event_LastUIClickTimeCheck()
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
		EventValue_LastUIClickTimeCheck lastunitmaketime_event = e as EventValue_LastUIClickTimeCheck;
		if(lastunitmaketime_event == null)
			return false;

		AttackMainPvPDlg attackMainUI = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None );
		int count = 0;
		// A UIType outside the two cases leaves count at 0, which satisfies the click test.
		switch(type)
		{
		case UIType.AutoMake:
			count = attackMainUI.quest_ClickCount_AutoMake;
			break;
		case UIType.SmartPing:
			count = attackMainUI.quest_ClickCount_SmartPing;
			break;
		}

		// Passes once playtime reaches Playtime while the chosen counter is still zero or below,
		// meaning no click has been recorded.
		if(lastunitmaketime_event.playtime >= Playtime
			&& count <= 0)
		{
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}초가 지난 후 특정 UI를 클릭했는가 ", Playtime);
	}
}

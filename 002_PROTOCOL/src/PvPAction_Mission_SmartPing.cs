/*
 * Counts smart-ping clicks through dlg.quest_ClickCount_SmartPing. Init zeroes the counter on the
 * dialog, Execute shows the title and progress against ClickNumber on each call, and IsNext hides
 * the finished text after PlayTime. The counter lives on the shared dialog rather than on this
 * action, so the reset in Init limits counting to clicks made after the mission starts.
 */
using UnityEngine;
using System;

public class PvPAction_Mission_SmartPing : EventTriggerSystem.Action
{
	public int ClickNumber;
	public string TextKey_Info = string.Empty;
	public string TextTitle = string.Empty;
	public bool Info_Active;

	private AttackMainPvPDlg dlg;
	
	// 일정시간 Text출력을 위함
	private float _StartTime;
	private bool isComplete = false;
	private float PlayTime = 0.8f; 	// 0.8초 유지

	private string TextMsgInfo;
	private string TextMsgTitle;

	public override void OnActive()
	{
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);
		TextMsgTitle = ValtaNix.NTextManager.Instance.GetText("PvP", TextTitle);
	}

	public override void Init()
	{
		dlg.quest_ClickCount_SmartPing = 0;
		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		string msg;

		// Completes at ClickNumber or more; a ClickNumber of 0 or less completes on the first
		// call.
		if (dlg.quest_ClickCount_SmartPing < ClickNumber)
		{
			isComplete = false;
			msg = string.Format("{0} {1}/{2}", TextMsgTitle, dlg.quest_ClickCount_SmartPing, ClickNumber);

			dlg.set_mission_text(msg);
			return true;
		}

		isComplete = true;
		_StartTime = Time.realtimeSinceStartup;
		msg = string.Format("[00FF00]{0} {1}/{2}", TextMsgTitle, dlg.quest_ClickCount_SmartPing, ClickNumber);

		dlg.set_mission_text(msg);
		dlg.Show_mission_success_eff();

		return false;
	}
	
	public override bool IsNext()
	{		
		if (isComplete && Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
		{
			dlg.inactive_mission_text();

			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("스마트핑을 {0} 번 클릭하는 미션", ClickNumber);
	}
}

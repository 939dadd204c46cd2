/*
 * Shows a reconnaissance prompt until the local player's GetUnitCount(9998) rises above zero, then
 * marks it done. After PlayTime of real time, IsNext hides the text. OnActive does nothing and
 * Init does all the lookups, so Init has to run before Execute.
 */
using System;
using UnityEngine;

public class PvPAction_Mission_Recon : EventTriggerSystem.Action
{
	public string TextKey_Info = string.Empty;
	public bool Info_Active;

	private Simulator.BattlePlayer player;
	private AttackMainPvPDlg dlg;

	// 일정시간 Text출력을 위함
	private float _StartTime;
	private bool isComplete = false;
	private float PlayTime = 0.8f; 	// 0.8초 유지

	private string TextMsgInfo;

	public override void OnActive()
	{
		
	}

	public override void Init()
	{
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);

		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		string msg;

		// Any count of one or more completes the mission; zero or below keeps it running.
		if (player.GetUnitCount(9998) <= 0)
		{
			isComplete = false;
			msg = string.Format("오서방으로 정찰을 해보세요");
			dlg.set_mission_text(msg);

			return true;
		}

		isComplete = true;
		_StartTime = Time.realtimeSinceStartup;
		msg = string.Format("[00FF00]오서방으로 정찰을 해보세요");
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
		return string.Format("오서방 정찰 미션");
	}
}

/*
 * Completes when the local player's GetAmount reaches RiceAmount. OnActive fetches the player,
 * dialog and info text before Init shows them. Execute refreshes the goal text on each call, and
 * IsNext waits PlayTime of real time before hiding it and, if isBattleEnd is set, sending the
 * battle result.
 */
using System;
using UnityEngine;

/// <summary>
/// PvP 수확 자원량 퀘스트 : 도장작전
/// </summary>
public class PvPAction_Mission_Harvest : EventTriggerSystem.Action
{
	public int RiceAmount;
	public string TextKey_Info = string.Empty;

	public bool isBattleEnd;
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
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);
	}

	public override void Init()
	{
		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		string msg;

		// Reaching exactly RiceAmount counts as done; for example, 300 of 300 completes.
		if (player.GetAmount() < RiceAmount)
		{
			isComplete = false;
			msg = string.Format("[목표 자원] {0}", RiceAmount);
			dlg.set_mission_text(msg);

			return true;
		}

		isComplete = true;
		_StartTime = Time.realtimeSinceStartup;
		msg = string.Format("[00FF00][목표 자원] {0}", RiceAmount);

		dlg.set_mission_text(msg);
		dlg.Show_mission_success_eff();

		return false;
	}

	public override bool IsNext()
	{		
		if (isComplete && Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
		{
			dlg.inactive_mission_text();
			if (isBattleEnd)
			{
				SendResultPacket();
			}
			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("자원을 {0}만큼 획득하는 미션", RiceAmount);
	}

	public void SendResultPacket()
	{
		// When this is reached through IsNext, isComplete is already true, so the byte sent is 1.
		byte success = isComplete ? (byte)1 : (byte)0;

		NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(success);
	}
}

/*
 * Counts down HoldOutTime seconds of real time from Init and completes when nothing remains.
 * Execute recomputes the remaining time on each call and shows it formatted, so the display
 * updates with every call. After completion, IsNext waits PlayTime, hides the text and, when
 * isBattleEnd is set, sends the result.
 */
using System;
using UnityEngine;

/// <summary>
/// PvP 일정기간동안 버티기 조건
/// </summary>
public class PvPAction_Mission_TimeHoldOut : EventTriggerSystem.Action
{
	public int HoldOutTime;
	public string TextKey_Info = string.Empty;

	public bool isBattleEnd;
	public bool Info_Active;

	private Simulator.BattlePlayer player;
	private AttackMainPvPDlg dlg;

	private float _StartTime;
	private bool isComplete = false;
	private float PlayTime = 0.8f; 	// 0.8초 유지
	private float _HoldOutStartTime;

	private string TextMsgInfo;

	public override void OnActive()
	{
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);
	}

	public override void Init()
	{
		// Uses realtimeSinceStartup, so pausing or scaling game time does not slow the countdown.
		_HoldOutStartTime = Time.realtimeSinceStartup;

		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		string msg;
		float _CheckTime = Math.Abs(_HoldOutStartTime - Time.realtimeSinceStartup);
		// With HoldOutTime 60, for example, 45.3 seconds leave 14.7, which is shown as 14 because
		// the cast to long truncates toward zero.
		float _RemainTime = HoldOutTime - _CheckTime;

		// Zero or negative remaining time completes the mission; the finishing call shows the
		// truncated remainder, so -0.3, for example, becomes 0.
		if ( 0f < _RemainTime)
		{
			isComplete = false;
			msg = string.Format("[남은 시간] {0}", PublicMethod.ConvertTimeDigitString((long)_RemainTime));

			dlg.set_mission_text(msg);
			return true;
		}

		isComplete = true;
		_StartTime = Time.realtimeSinceStartup;
		msg = string.Format("[00FF00][남은 시간] {0}", PublicMethod.ConvertTimeDigitString((long)_RemainTime));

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
		return string.Format("{0} 시간동안 버티는 미션", HoldOutTime);
	}

	public void SendResultPacket()
	{
		// When this is reached through IsNext, isComplete is already true, so the byte sent is 1.
		byte success = isComplete ? (byte)1 : (byte)0;

		NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(success);
	}
}

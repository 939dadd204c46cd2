/*
 * Runs a delivery mission. Each Execute call measures how far the local player's general stands
 * from the target cell, or every general when isAllGeneral is set, and updates the mission text on
 * the AttackMain_PVP10 dialog. OnActive resolves the unit kind, player, dialog and texts, and has
 * to run before Init and Execute, which use them. Reaching the target or losing the unit sets
 * isComplete, isVictory and _StartTime. IsNext then waits PlayTime of real time, hides the text
 * and, when the battle ends or the mission failed, reports the result through SendResultPacket.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BaseTable;

public class PvPAction_Mission_GeneralDeliver : EventTriggerSystem.Action
{
	public string UnitCode = string.Empty;

	public string TextKey = string.Empty;
	public string TextKey_Info = string.Empty;

	public int Pos_X;
	public int Pos_Y;

	/// <summary>
	/// Distance threshold, compared with a strict less-than, in the same units as BattleUnit.Pos.
	/// </summary>
	public int CheckDist = 3;
	public int EnemyTeamId = 2;

	public bool isBattleEnd;
	public bool isAllGeneral;
	public bool Info_Active;

	private int _Kind;

	private Simulator.BattlePlayer player;
	private AttackMainPvPDlg dlg;
	private NrUnitInfo info;

	// 일정시간 Text출력을 위함
	private float _StartTime;
	private bool isComplete = false;
	private float PlayTime = 0.8f; 	// 0.8초 유지
	Simulator.BattleUnit _Unit;

	private bool isVictory = false;

	private string TextMsg;
	private string TextMsgInfo;

	public override void OnActive()
	{
		this._Kind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode, NrUnitInfoType.RTS);

		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
		info = NrTSingleton<TableUnitInfo>.Instance.Get(_Kind, NrUnitInfoType.RTS);
		TextMsg = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey);
		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);
	}

	public override void Init()
	{
		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		string msg;
		float _Distance = 0f;

		// Succeeds as soon as any one general is inside CheckDist; an empty or missing list counts
		// as failure.
		if (isAllGeneral)
		{
			List<Simulator.BattleUnit> Generals = player.GetGeneralList();
			if(null == Generals || Generals.Count <= 0)
			{
				isComplete = true;
				isVictory = false;
				_StartTime = Time.realtimeSinceStartup;
				msg = string.Format("[FF0000]임무 실패..!!");

				dlg.set_mission_text(msg);
				return false;
			}

			for (int i = 0; i < Generals.Count; ++i)
			{
				Simulator.BattleUnit _Unit = Generals[i];
				if (null == _Unit)
					continue;

				// The target uses the unit's own y, so only horizontal distance counts and Pos_Y
				// maps to z. For example, a unit at (10, 5, 12) checked against Pos_X 10 and Pos_Y
				// 14 is 2 away, which passes with CheckDist 3.
				_Distance = Vector3.Distance(_Unit.Pos, new Vector3(Pos_X, _Unit.Pos.y, Pos_Y));
				if (_Distance < CheckDist)
				{
					isComplete = true;
					isVictory = true;
					_StartTime = Time.realtimeSinceStartup;
					msg = string.Format("[00FF00]{0}", TextMsg);

					dlg.set_mission_text(msg);
					dlg.Show_mission_success_eff();

					return false;
				}
				else
				{
					// Each general out of range rewrites the same plain text, so the dialog keeps
					// showing the goal until one arrives.
					isComplete = false;
					msg = string.Format("{0}", TextMsg);
					dlg.set_mission_text(msg);
				}
			}
		}
		else
		{
			// A soldier of the same kind is tried when no general matches; if neither exists, the
			// mission fails.
			_Unit = player.GetGeneral(_Kind);
			if(null == _Unit)
			{
				_Unit = player.GetSoldier(_Kind);
			}

			if (null != _Unit)
			{
				_Distance = Vector3.Distance(_Unit.Pos, new Vector3(Pos_X, _Unit.Pos.y, Pos_Y));
				if (_Distance < CheckDist)
				{
					isComplete = true;
					isVictory = true;
					_StartTime = Time.realtimeSinceStartup;
					msg = string.Format("[00FF00] {0}", TextMsg);

					dlg.set_mission_text(msg);
					dlg.Show_mission_success_eff();

					return false;
				}
				else
				{
					isComplete = false;
					msg = string.Format("{0}", TextMsg);
					dlg.set_mission_text(msg);
				}
			}
			else 
			{
				isComplete = true;
				isVictory = false;
				_StartTime = Time.realtimeSinceStartup;
				msg = string.Format("[FF0000]임무 실패..!!");

				dlg.set_mission_text(msg);
				return false;
			}
		}
		// Returns true while no unit has arrived, and false once the mission has ended either way.
		return true;
	}

	public override bool IsNext()
	{
		// Time.realtimeSinceStartup keeps the PlayTime hold independent of time scale; Math.Abs
		// here just yields the elapsed time.
		if (isComplete && Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
		{
			dlg.inactive_mission_text();

			// Failure is always reported, and a victory is reported only when isBattleEnd is set.
			if (isBattleEnd || false == isVictory)
			{
				SendResultPacket();
			}

			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0} 장수를 X:{1}, Y:{2}로 이동시키는 미션", UnitCode, Pos_X, Pos_Y);
	}

	public void SendResultPacket()
	{
		// Sends 1 for a victory and 0 in every other state.
		byte success = isVictory ? (byte)1 : (byte)0;

		NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(success);
	}
}

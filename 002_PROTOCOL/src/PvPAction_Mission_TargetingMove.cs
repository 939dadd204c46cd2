/*
 * Counts attack-moves of the local player's general and completes when AttackMoveCount on its view
 * object reaches ClickNumber. All lookups happen in Init, which needs that general to exist, and
 * the counter is zeroed there so only later moves count. Execute shows progress on each call, and
 * IsNext hides the finished text after PlayTime of real time.
 */
using System;
using UnityEngine;

using BaseTable;

public class PvPAction_Mission_TargetingMove : EventTriggerSystem.Action
{
	public string GeneralCode = string.Empty;
	public string TextKey_Info = string.Empty;

	public int ClickNumber;
	public bool Info_Active;

	private int GeneralKind;

	private Simulator.BattlePlayer player;

	private TBaseObj Tobj_General;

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
		GeneralKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(GeneralCode, NrUnitInfoType.RTS);
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

		Simulator.BattleUnit _Unit = player.GetGeneral(GeneralKind);
		// Only the view-side TBaseObj is kept; Execute reads its AttackMoveCount, not the
		// simulator unit.
		Tobj_General = BattleRoomViewer.Instance.GetUnit(_Unit.ID).get_obj();

		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);

		Tobj_General.AttackMoveCount = 0;

		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		string msg;

		// With ClickNumber 2, for example, the text reads 0/2, then 1/2, and completes on the call
		// that sees 2.
		if (Tobj_General.AttackMoveCount < ClickNumber)
		{
			isComplete = false;
            msg = string.Format("장수를 경계 이동시켜 보세요 {0}/{1}", Tobj_General.AttackMoveCount, ClickNumber);

			dlg.set_mission_text(msg);
			return true;
		}

		isComplete = true;
		_StartTime = Time.realtimeSinceStartup;
		msg = string.Format("[00FF00]장수를 경계 이동시켜 보세요 {0}/{1}", Tobj_General.AttackMoveCount, ClickNumber);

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
		return string.Format("{0}장수를 {1}번 이동시키는 미션을 추가한다", GeneralCode, ClickNumber);
	}
}

/*
 * Counts how many times the local player's general has been moved and completes when the count
 * reaches ClickNumber. Init looks up the general's view object, resets its MoveCount to zero and
 * shows the info text. Execute reads that counter on each call, and IsNext holds the finished text
 * for PlayTime before hiding it.
 */
using System;
using UnityEngine;

using BaseTable;

public class PvPAction_Mission_GeneralMove : EventTriggerSystem.Action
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

		// Precondition: the player must own a general of GeneralKind when Init runs, because the
		// result is used directly.
		Simulator.BattleUnit _Unit = player.GetGeneral(GeneralKind);
		Tobj_General = BattleRoomViewer.Instance.GetUnit(_Unit.ID).get_obj();

		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);

		// Counting starts from zero at Init, so moves made before the mission do not count.
		Tobj_General.MoveCount = 0;

		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		string msg;

		// With ClickNumber 3, for example, the text reads 0/3, 1/3, 2/3 and completes on the call
		// that sees 3; ClickNumber 0 completes at once.
		if (Tobj_General.MoveCount < ClickNumber)
		{
			isComplete = false;
			msg = string.Format("장수를 이동시켜 보세요 {0}/{1}", Tobj_General.MoveCount, ClickNumber);

			dlg.set_mission_text(msg);
			return true;
		}

		isComplete = true;
		_StartTime = Time.realtimeSinceStartup;
		msg = string.Format("[00FF00]장수를 이동시켜 보세요 {0}/{1}", Tobj_General.MoveCount, ClickNumber);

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

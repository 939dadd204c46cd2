/*
 * Tracks building removals through a counter stored on the local player. Init zeroes
 * player.qeust_RemoveBuildingCount, and Execute compares it with RemoveNumber while showing the
 * title and progress. OnActive must run first, because Init and Execute use the dialog and texts
 * it loads. Once the goal is reached, IsNext hides the text after PlayTime.
 */
using UnityEngine;
using System;

/// <summary>
/// PvP 건물 철거 미션
/// </summary>
public class PvPAction_Mission_RemoveBuilding : EventTriggerSystem.Action
{
	public int RemoveNumber;
	public string TextKey_Info = string.Empty;
	public string TextTitle = string.Empty;
	public bool Info_Active;

	private AttackMainPvPDlg dlg;
	private Simulator.BattlePlayer player;
	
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
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		// Removals made before Init are discarded, because the counter is shared on the player
		// object.
		player.qeust_RemoveBuildingCount = 0;

		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		string msg;

		if (player.qeust_RemoveBuildingCount < RemoveNumber)
		{
			isComplete = false;
			// With RemoveNumber 2, for example, the text after one removal reads the title
			// followed by 1/2.
			msg = string.Format("{0} {1}/{2}", TextMsgTitle, player.qeust_RemoveBuildingCount, RemoveNumber);

			dlg.set_mission_text(msg);
			return true;
		}

		isComplete = true;
		_StartTime = Time.realtimeSinceStartup;
		msg = string.Format("[00FF00]{0} {1}/{2}", TextMsgTitle, player.qeust_RemoveBuildingCount, RemoveNumber);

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
		return string.Format("건물을 {0} 번 철거하는 미션을 추가", RemoveNumber);
	}
}

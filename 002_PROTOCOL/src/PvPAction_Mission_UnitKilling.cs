/*
 * A mission action that completes once a battle player's unit kill count reaches KillingNumber.
 * OnActive fetches the PvP dialog and resolves the info and title texts. Init looks up the player,
 * clears its kill count and shows the info text. Execute draws "title n/target" on each call, and
 * IsNext hides it once PlayTime has passed after completion.
 */
using UnityEngine;
using System;
using EventTriggerSystem;
using ValtaNix;

public class PvPAction_Mission_UnitKilling : EventTriggerSystem.Action
{
    public int KillingNumber;
    public int UserNumber = 2;

    public bool Info_Active;

    private AttackMainPvPDlg dlg;
    private Simulator.BattlePlayer player;
    private float _StartTime;
    private bool isComplete;
    private string TextMsgInfo;
    private string TextMsgTitle;
    public string TextKey_Info = string.Empty;
	public string TextTitle = string.Empty;
    private float PlayTime = 0.8f;

    public override void OnActive()
    {
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        TextMsgInfo = NTextManager.Instance.GetText("PvP", TextKey_Info, string.Empty);
        TextMsgTitle = NTextManager.Instance.GetText("PvP", TextTitle, string.Empty);
    }

	public override void Init()
	{
		// The player id is the negated UserNumber, so the default of 2 looks up player -2.
		player = SimBattleStage.battleRoom.GetPlayer(-(long)UserNumber);
        player.ClearKillingCount();
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
		// Because Init cleared the count, only kills made after Init count; a KillingNumber of 0
		// or less completes immediately.
		if(player.GetUnitKillingCount() < KillingNumber)
        {
			isComplete = false;
			string Text_msg = string.Format("{0} {1}/{2}", TextMsgTitle, player.GetUnitKillingCount(), KillingNumber);
			dlg.set_mission_text(Text_msg);
            return true;
        }
        else
        {
            isComplete = true;
            _StartTime = Time.realtimeSinceStartup;
            string Text_msg = string.Format("[00FF00]{0} {1}/{2}", TextMsgTitle, player.GetUnitKillingCount(), KillingNumber);
			dlg.set_mission_text(Text_msg);
			dlg.Show_mission_success_eff();
            return false;
        }
    }

    public override bool IsNext()
    {
        if (isComplete && System.Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
        return "백제군 " + KillingNumber + "명 죽이는 미션을 추가";
    }
}

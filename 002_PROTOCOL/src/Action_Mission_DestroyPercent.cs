/*
 * Runs a destruction-percentage mission on the attack dialog. Each Execute reads the battle room's
 * break percent and shows current/target progress, returning true while below DestroyPercent. When
 * the target is reached, the text turns green, the success effect plays and Execute stops. IsNext
 * then holds for 0.8 real seconds before hiding the mission text.
 */
using UnityEngine;
using Simulator;
using ValtaNix;

public class Action_Mission_DestroyPercent : EventTriggerSystem.Action
{
    public int DestroyPercent = 100;
    public string TextKey_Info = string.Empty;
    public bool Info_Active = false;

    BattlePlayer player = null;
    AttackMainDlg dlg = null;

    string TextMsgInfo = string.Empty;

    private float _StartTime;
    private float PlayTime = 0.8f;

    bool isComplete = false;

    public Action_Mission_DestroyPercent()
    {

    }

    public override void OnActive()
    {
        player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);

        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("Quest", TextKey_Info, string.Empty);
    }

    public override void Init()
    {
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
        int currBreakPercent = SimBattleStage.battleRoom.GetBreakPercent();
        string str;

        //파괴율이 조건보다 적다면
        if (currBreakPercent < DestroyPercent)
        {
            isComplete = false;
            str = string.Format("파괴율 {0}/{1}", currBreakPercent, DestroyPercent);
            dlg.set_mission_text(str);
            return true;
        }
        //파괴율이 조건에 만족
        else
        {
            isComplete = true;
            _StartTime = Time.realtimeSinceStartup;

            str = string.Format("[00FF00]파괴율 {0}/{1}", currBreakPercent, DestroyPercent);
            dlg.set_mission_text(str);
            dlg.Show_mission_success_eff();
        }

        return false;
    }

    public override bool IsNext()
    {
        // isComplete guards the timer check, because _StartTime is set only when the target is
        // met.
        if (isComplete && Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime )
        {
            dlg.inactive_mission_text();
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
        return string.Format("파괴율 {0}% 달성미션", DestroyPercent);
    }
}

/*
 * Runs a mission to destroy a number of buildings. OnActive resolves the building kind, player,
 * mission dialog, building info and info text, and Init shows the info text. Execute updates the
 * progress text each frame. Once the count reaches DestroyNumber, it shows the text in green with
 * a success effect and stops; IsNext then waits 0.8 seconds before hiding the mission text.
 */
using UnityEngine;
using Simulator;
using ValtaNix;

public class Action_Mission_BuildingDestroy : EventTriggerSystem.Action
{
    public string BuildCode = string.Empty;
    public int DestroyNumber = 0;
    public string TextKey_Info = string.Empty;
    public bool Info_Active = false;

    private int BuildKind = 0;
    BattlePlayer player = null;
    AttackMainDlg dlg = null;

    BaseTable.NrBuildingInfo info;

    private float _StartTime;
    private float PlayTime = 0.8f;
    bool isComplete = false;

    string TextMsgInfo = string.Empty;

    public Action_Mission_BuildingDestroy()
    {

    }

    public override void OnActive()
    {
        // The code is resolved against the NORMAL unit table, and that kind is also used to fetch
        // the building info. OnActive has to run before Init, which uses the dialog fetched here.
        BuildKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(BuildCode, BaseTable.NrUnitInfoType.NORMAL);

        player = SimBattleStage.battleRoom.GetPlayer(-1);
        dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
        info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(BuildKind, BaseTable.NrBuildingInfoType.NORMAL);

        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("Quest", TextKey_Info, string.Empty);
    }

    public override void Init()
    {
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
        string str;

        //파괴한 건물이 조건보다 적다면
        if (player.GetBuildDestroyCount(BuildKind) < DestroyNumber)
        {
            isComplete = false;
            // For example, with 2 of 5 buildings destroyed, the dialog shows the building name
            // followed by 파괴 2/5.
            str = string.Format("{2} 파괴 {0}/{1}", player.GetBuildDestroyCount(BuildKind), DestroyNumber, info.Name);
            dlg.set_mission_text(str);
            return true;
        }
        //파괴한 건물이 조건에 만족
        else
        {
            isComplete = true;
            // The completion time is stamped on the frame the count is met, so IsNext measures the
            // 0.8-second delay from there.
            _StartTime = Time.realtimeSinceStartup;

            str = string.Format("[00FF00]{2} 파괴 {0}/{1}", player.GetBuildDestroyCount(BuildKind), DestroyNumber, info.Name);
            dlg.set_mission_text(str);
            dlg.Show_mission_success_eff();
        }

        return false;
    }
    
    public override bool IsNext()
    {
        if (isComplete && Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }
        return false;
    }

	public override string GetComment()
	{
		return string.Format("{0}건물을 {1}개 파괴하는 미션을 추가한다", BuildCode, DestroyNumber);
	}
}

/*
 * Event-trigger actions that script a PvP battle. Some make one change in Init (skill limits,
 * cooldown reset, team changes, production times, general selection, the recon button) and report
 * done at once by returning false from Execute and true from IsNext. Others are missions that
 * rewrite a text line on the AttackMain_PVP10 dialog on each Execute call. Most actions resolve a
 * code string to a table kind in OnActive and then use that kind in Init or Execute, so OnActive
 * has to run first. When a mission's goal is met, Execute records isComplete and _StartTime, and
 * IsNext hides the mission text once 0.8 s of real time have passed. Battle changes go through
 * SimBattleStage, either by editing simulator units directly or by enqueuing sync messages two
 * frames ahead.
 */
using System.Collections.Generic;
using BaseTable;
using UnityEngine;
using static GameDef;
using Simulator;

/// <summary>
/// Turns skill use on or off for one general in two places: the dialog's SkillLimit collection and
/// the simulator unit's ForceNonSkill flag.
/// </summary>
public class PvPAction_GeneralSkillLimit : EventTriggerSystem.Action
{
    /// <summary>
    /// True adds the general to the limit and forces it to skip skills; false removes it from the
    /// limit and clears the flag.
    /// </summary>
    public bool isSkillLimit;

    private int GeneralKind;
    private AttackMainPvPDlg dlg;
    public int UserNumber = 1;
    public string GeneralCode = string.Empty;


    public override void OnActive()
    {
        // GeneralKind is read by Init, so Init depends on this lookup having run first; before it
        // runs, GeneralKind keeps its default of 0.
        GeneralKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(GeneralCode, NrUnitInfoType.Code);
    }


    public override void Init()
    {
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)");
        // The dialog collection and the unit flag are updated from the same isSkillLimit value, so
        // the two stay in step.
        if(isSkillLimit)
        {
            dlg.SkillLimit.Add(GeneralKind);
        }
        else
        {
            dlg.SkillLimit.Remove(GeneralKind);
        }

        // UserNumber 1 maps to the local user's UID, and 2 to 4 map to the negated number (-2 to
        // -4). Any other value leaves uid at 1.
        long uid = 1;
        switch (UserNumber)
        {
            case 1:
                uid = NrTSingleton<CUser>.Instance.UID;
                break;
            case 2:
                uid = -2;
                break;
            case 3:
                uid = -3;
                break;
            case 4:
                uid = -4;
                break;
        }

        Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(uid);
        Simulator.BattleUnit unit = player.GetGeneral(GeneralKind);
        // If this player has no general of that kind, only the dialog-side limit changes.
        if (unit != null)
        {
            unit.ForceNonSkill = isSkillLimit;
        }

       
        
    }

    /// <summary>
    /// Returning false here, together with IsNext returning true, makes this a one-shot action
    /// whose work is all done in Init.
    /// </summary>
    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0} 장수의 스킬을 제한한다.", GeneralCode);
    }

 
}



/// <summary>
/// Mission that is met when the selected object is a building of the configured kind and the local
/// player owns at least one building of that kind.
/// </summary>
public class PvPAction_Mission_BuildingSelect : EventTriggerSystem.Action
{
    public bool Info_Active;
    public string BuildngCode = string.Empty;
    public string TextKey_Info = string.Empty;

    private int BuildingKind;
    private AttackMainPvPDlg dlg;
    private BaseTable.NrBuildingInfo info;

    private float _StartTime;
    /// <summary>
    /// Seconds of real time the success text stays up after the goal is met, before IsNext reports
    /// the mission finished.
    /// </summary>
    private float PlayTime = 0.8f;
    private bool isComplete;

    private Simulator.BattlePlayer player;

    string TextMsgInfo;

    public override void OnActive()
    {
        // The building kind comes from the unit table's code lookup, and that kind is then used to
        // fetch the building info whose Name appears in the mission text.
        BuildingKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(BuildngCode, NrUnitInfoType.Code);
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)");
        info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(BuildingKind, BaseTable.NrBuildingInfoType.Code);
        player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);
    }

    public override void Init()
    {
        // Info_Active is passed with the info text; the dialog decides what it does with it.
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {

        // The check runs against the building manager's current selection each call, so
        // deselecting before completion sends the mission back to the pending text.
        TBaseObj obj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        if (obj != null)
        {
            // Both conditions are needed: the kind must match, and the local player must own at
            // least one building of that kind.
            if (obj.kind == BuildingKind && player.GetBuildingCount(obj.kind) > 0)
            {
                isComplete = true;
                // The success time is stamped here, at the Execute call that finds the goal met;
                // IsNext measures PlayTime from it.
                _StartTime = Time.realtimeSinceStartup;
                // The colour-tag prefix is the only difference between the completed text and the
                // pending text below.
                string msg = string.Format("[00FF00]{0} 선택", info.Name);
                dlg.set_mission_text(msg);
                dlg.Show_mission_success_eff();

                return false;
            }
        }
        isComplete = false;
        string msgnot = string.Format("{0} 선택", info.Name);
        dlg.set_mission_text(msgnot);
        return true;
    }

    public override bool IsNext()
    {
        // Mathf.Abs makes the elapsed check independent of which timestamp is larger. For example,
        // a start at 10.0 s and a current time of 10.9 s gives 0.9 ≥ 0.8, so the text is hidden
        // and the mission ends.
        if(isComplete && Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }
        else
        {
            return false;
        }

        
    }

    public override string GetComment()
    {
        return string.Format("{0}를 클릭 하는 미션을 추가한다", BuildngCode);
    }
}


/// <summary>
/// Distribution-ratio mission that guides the player with an arrow through up to three UI panels
/// and is met when any general of the local player has a follow-unit rate for the target unit at or
/// above Percent.
/// </summary>
public class PvPAction_Mission_DistributionRate : EventTriggerSystem.Action
{
    /// <summary>
    /// Side of the target collider's centre where the arrow is placed; the arrow is also rotated to
    /// match the chosen side.
    /// </summary>
    public enum _DIRECTON
    {
        LEFT,
        RIGHT,
        UP,
        DOWN,
    }

    public bool Info_Active;
    public int Percent;
    public string UnitCode = string.Empty;
    public string TextKey_Info = string.Empty;
    /// <summary>
    /// Each panel name is a '/'-separated path whose first segment names a UI form and whose
    /// remaining segments name direct children, walked one level at a time.
    /// </summary>
    public string PanelName_1 = string.Empty;
    public string PanelName_2 = string.Empty;
    public string PanelName_3 = string.Empty;
    public _DIRECTON Direction = _DIRECTON.DOWN;

    private string _ArrowPath = "Interface/tuto_arrow";

    bool isComplete;

    /// <summary>
    /// This starting value is replaced in OnActive by the kind looked up from UnitCode.
    /// </summary>
    int Unitkind = 1004;
    AttackMainPvPDlg dlg;
    string TextMsgInfo;
    BaseTable.NrUnitInfo info;
    float _StartTime;
    float PlayTime = 0.8f;
    BattlePlayer player;
    GameObject _Arrow;
    /// <summary>
    /// state_1 and state_2 make each arrow move happen only once, even though Execute checks the
    /// conditions on every call.
    /// </summary>
    bool state_1;
    bool state_2;
    
    /// <summary>
    /// Removes any arrow still showing when the action is deactivated, since arrows are otherwise
    /// removed only in Execute and IsNext.
    /// </summary>
    public override void OnDeActive()
    {
        DestroyArrow();
    }

    public override void OnActive()
    {
        Unitkind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode, NrUnitInfoType.Code);
        info = NrTSingleton<TableUnitInfo>.Instance.Get(Unitkind, NrUnitInfoType.Code);
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)");
        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);
    }

    public override void Init()
    {
        _StartTime = 0;
        // The player is fetched in Init rather than OnActive, so it reflects the battle room as it
        // stands when the mission starts.
        player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        // The first arrow points at PanelName_1; Execute later moves it to PanelName_2 and then to
        // PanelName_3.
        MakeArrow(PanelName_1);
        state_1 = false;
        state_2 = false;
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
        // Once the dialog reports the target unit kind as selected, the arrow moves to the second
        // panel. DestroyArrow must come first, because MakeArrow does nothing while an arrow
        // exists.
        if (dlg.SelectDistributionUnitKind == Unitkind && !state_1)
        {
            state_1 = true;
            DestroyArrow();
            MakeArrow(PanelName_2);
        }

        // After the dialog's plus-click counter reaches 2, the arrow moves to the third panel.
        // This check is independent of state_1, so it can fire on the same call.
        if (dlg.quest_ClickCount_Plus >= 2 &&!state_2)
        {
            state_2 = true;
            DestroyArrow();
            MakeArrow(PanelName_3);
        }

        // The loop stops at the first general whose rate for Unitkind meets Percent. Every general
        // of the player must have an entry in AllGeneral_FollowUnitRate, while the unit kind
        // itself may be missing and is then skipped.
        for(int i=0; i<player.GetGeneralList().Count; i++)
        {
            int Generalkind = player.GetGeneralList()[i].Kind;
            Dictionary<int, float> FollowUnitRate = BattleRoomViewer.Instance.AllGeneral_FollowUnitRate[Generalkind];
            if (FollowUnitRate.ContainsKey(Unitkind))
            {

                // Percent is an int compared with a float rate. For example, with Percent 50, a
                // rate of 50.0 completes the mission and a rate of 49.9 does not.
                if (FollowUnitRate[Unitkind] >= Percent)
                {
                    isComplete = true;
                    _StartTime = Time.realtimeSinceStartup;
                    string msg = string.Format("[00FF00]{0}의 분배 비율 {1}% 이상 만들기 ", info.Name, Percent);
                    dlg.set_mission_text(msg);
                    dlg.Show_mission_success_eff();
                    return false;
                }

            }  
        }

        isComplete = false;
        string msgnot = string.Format("{0}의 분배 비율 {1}% 이상 만들기 ", info.Name, Percent);
        dlg.set_mission_text(msgnot);
        return true;
    }

    public override bool IsNext()
    {
        // On finishing, this also removes the arrow and clears the dialog's quest_limitbtn_minus
        // flag, besides hiding the mission text.
        if(isComplete && Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            DestroyArrow();
            dlg.quest_limitbtn_minus = false;
            return true;
        }
        else
        {
            return false;
        }
        
    }

    public override string GetComment()
    {
        return string.Format("{0} 유닛의 분배 비율을 {1}로 조절하는 미션", UnitCode, Percent);
    }

    /// <summary>
    /// Creates at most one arrow. It returns early if an arrow already exists, if the panel name is
    /// empty, or if the arrow asset fails to load.
    /// </summary>
    private void MakeArrow(string _PanelName)
    {
        if (null != _Arrow) return;

        if (string.IsNullOrEmpty(_PanelName)) return;

        // The asset is loaded without being instantiated; Instantiate below makes the copy that
        // gets parented to the target.
        Object ownerGameObj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)");
        if (null == ownerGameObj) return;

        Transform _p = null;
        {
            // For example, "FormA/Panel/Button" finds the form "FormA", then its direct child
            // "Panel", then that object's direct child "Button".
            string[] path = _PanelName.Split('/');
            if (path != null)
            {
                UIForm form = UIFormManager.Instance.FindUIForm(path[0]);
                _p = form.transform;
                for (int i = 1; i < path.Length; i++)
                {
                    _p = NkUtil.GetChildNoRecursive(_p, path[i]);
                }
            }
        }

        _Arrow = Object.Instantiate(ownerGameObj) as GameObject;
        if (null == _Arrow) return;
        // The arrow is parented before the collider search. If no BoxCollider is found, the method
        // returns with the arrow attached but left at its prefab position, scale and rotation.
        _Arrow.transform.parent = _p;

        // The target's own collider is preferred; if it has none, the first BoxCollider among its
        // children is used.
        BoxCollider collder = _p.gameObject.GetComponent<BoxCollider>();
        if (null == collder)
        {
            collder = _p.gameObject.GetComponentInChildren<BoxCollider>();
            if (null == collder)
            {
                return;
            }
        }

        float distance_x = 0f;
        float distance_y = 0f;
        float distance_z = -10f;
        float distance_size = 1f;
        float eulerAngle_z = 0f;

        if (null != collder)
        {
            // Offsets are in the parent's local space. For example, DOWN with a collider centre of
            // (10, 20) places the arrow at (10, 105, -10) with no rotation; LEFT places it 100 to
            // the right of centre, rotated 270°.
            switch (Direction)
            {
                case _DIRECTON.DOWN:
                    distance_x = collder.center.x;
                    distance_y = collder.center.y + 85f;
                    eulerAngle_z = 0f;
                    break;
                case _DIRECTON.UP:
                    distance_x = collder.center.x;
                    distance_y = collder.center.y - 85f;
                    eulerAngle_z = 180f;
                    break;
                case _DIRECTON.LEFT:
                    distance_y = collder.center.y;
                    distance_x = collder.center.x + 100f;
                    eulerAngle_z = 270f;
                    break;
                // RIGHT falls through to default, which places the arrow 100 to the left of
                // centre, rotated 90°.
                default:
                    distance_y = collder.center.y;
                    distance_x = collder.center.x - 100f;
                    eulerAngle_z = 90f;
                    break;
            }
        }
        Vector3 sc = new Vector3();
        {
            sc.x = distance_size;
            sc.y = distance_size;
            sc.z = distance_size;
        }
        _Arrow.transform.localScale = sc;

        Vector3 pos = new Vector3();
        {
            pos.x = distance_x;
            pos.y = distance_y;
            pos.z = distance_z;
        }
        _Arrow.transform.localPosition = pos;

        Vector3 euler = new Vector3();
        {
            euler.x = 0f;
            euler.y = 0f;
            euler.z = eulerAngle_z;
        }
        _Arrow.transform.localEulerAngles = euler;

        // The arrow prefab must carry a UIPanel. The fixed depth of 80 sets its NGUI draw order
        // among the other panels.
        _Arrow.GetComponent<UIPanel>().depth = 80;

        _Arrow.SetActive(true);
    }

    /// <summary>
    /// Clearing the field after Destroy is what lets the next MakeArrow call create a new arrow.
    /// </summary>
    private void DestroyArrow()
    {
        if (_Arrow == null) return;

        Object.Destroy(_Arrow);
        _Arrow = null;
    }

}

/// <summary>
/// Mission that resets the general's cancel flag at start and is met once that general's scene
/// object reports isCancel.
/// </summary>
public class PvPAction_Mission_CancelSelect : EventTriggerSystem.Action
{
    public int ClickNumber;
    public bool Info_Active;
    public string GeneralCode = string.Empty;
    public string TextKey_Info = string.Empty;

    int GeneralKind;
    BattlePlayer player;
    TBaseObj Tobj_General;
    AttackMainPvPDlg dlg;
    float _StartTime;
    float PlayTime = 0.8f;
    bool isComplete;

    string TextMsgInfo;

    public override void OnActive()
    {
        
    }

    public override void Init()
    {
        // All lookups happen in Init, so the named general must already be on the field for the
        // local player when the mission starts.
        GeneralKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(GeneralCode, NrUnitInfoType.Code);
        player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        Simulator.BattleUnit Bunit_general = player.GetGeneral(GeneralKind);
        Tobj_General = BattleRoomViewer.Instance.GetUnit(Bunit_general.ID).get_obj();
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)");
        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);
        // The flag is cleared here so that a cancel from before the mission began does not count
        // toward it.
        Tobj_General.isCancel = false;
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
        if(!Tobj_General.isCancel)
        {
            isComplete = false;
            string msgnot = string.Format("장수를 선택 해제해보세요");
            dlg.set_mission_text(msgnot);
            return true;
        }
        isComplete = true;
        _StartTime = Time.realtimeSinceStartup;
        string msg = string.Format("[00FF00]장수를 선택 해제해보세요");
        dlg.set_mission_text(msg);
        dlg.Show_mission_success_eff();
        return false;
       
    }

    public override bool IsNext()
    {
        if(isComplete && Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }
        else
        {
            return false;
        }
        
    }

    public override string GetComment()
    {
        return string.Format("{0}장수를 {1}번 이동시키는 미션을 추가한다", GeneralCode, ClickNumber);
    }
}


/// <summary>
/// Building mission that counts only buildings built since the mission started, compared against
/// MakeNumber.
/// </summary>
public class PvPAction_Mission_BuildMake : EventTriggerSystem.Action
{

    public int MakeNumber;
    public bool Info_Active;
    public string BuildCode = string.Empty;
    public string TextKey_Info = string.Empty;

    int BuildKind;
    BattlePlayer player;
    AttackMainPvPDlg dlg;
    BaseTable.NrBuildingInfo info;
    float _StartTime;
    float PlayTime = 0.8f;
    bool isComplete;
    string TextMsgInfo;

    public override void OnActive()
    {
        BuildKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(BuildCode, NrUnitInfoType.Code);
        player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)");
        info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(BuildKind, BaseTable.NrBuildingInfoType.Code);
        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);
    }

    public override void Init()
    {
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
        // Subtracts the count QuestManager recorded at the start. For example, 3 owned now minus 1
        // at start gives 2; with MakeNumber 2 the mission is met and shows "2/2" with the building
        // name.
        int Currentcount = player.GetBuildingCount(BuildKind) - NrTSingleton<QuestManager>.Instance.GetStartBuidingCount(BuildKind);
        if (Currentcount < MakeNumber)
        {
            isComplete = false;
            string msg = string.Format("{0}/{1} {2}", Currentcount, MakeNumber, info.Name);
            dlg.set_mission_text(msg);
            return true;
        }
        else
        {
            isComplete = true;
            _StartTime = Time.realtimeSinceStartup;
            string msg = string.Format("[00FF00] {0}/{1} {2}", Currentcount, MakeNumber, info.Name);
            dlg.set_mission_text(msg);
            dlg.Show_mission_success_eff();
            return false;
        }

    }

    public override bool IsNext()
    {
        if(isComplete && Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }
        else
        {
            return false;
        }
    }

    public override string GetComment()
    {
        return string.Format("{0}건물을 {1}개 건설하는 미션을 추가한다", BuildCode, MakeNumber);
    }
}


/// <summary>
/// Destruction mission met when the chosen player's destroy count for the building kind reaches
/// DestroyNumber.
/// </summary>
public class PvPAction_Mission_BuildDestroy : EventTriggerSystem.Action
{
    public int DestroyNumber;
    /// <summary>
    /// Mapped to a player id as in the other actions; the default of 0 falls outside 1 to 4 and so
    /// leaves uid at 1.
    /// </summary>
    public int UserNumber;
    public bool Info_Active;
    public string BuildCode = string.Empty;
    public string TextKey_Info = string.Empty;

    int BuildKind;
    BattlePlayer player;
    AttackMainPvPDlg dlg;
    BaseTable.NrBuildingInfo info;
    float _StartTime;
    float PlayTime = 0.8f;
    bool isComplete;
    string TextMsgInfo;

    public override void OnActive()
    {
        BuildKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(BuildCode, NrUnitInfoType.Code);

        long uid = 1;
        switch (UserNumber)
        {
            case 1:
                uid = NrTSingleton<CUser>.Instance.UID;
                break;
            case 2:
                uid = -2;
                break;
            case 3:
                uid = -3;
                break;
            case 4:
                uid = -4;
                break;
        }
        player = SimBattleStage.battleRoom.GetPlayer(uid);
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)");
        info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(BuildKind, BaseTable.NrBuildingInfoType.Code);
        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info);
    }

    public override void Init()
    {
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
        // The destroy count is read fresh for the comparison and again for the text, so both
        // always show the player's current value.
        if (player.GetBuildDestroyCount(BuildKind) < DestroyNumber)
        {
            isComplete = false;
            string msg = string.Format("{2} 파괴 {0}/{1}", player.GetBuildDestroyCount(BuildKind), DestroyNumber, info.Name);
            dlg.set_mission_text(msg);
            return true;
        }
        else
        {
            isComplete = true;
            _StartTime = Time.realtimeSinceStartup;
            string msg = string.Format("[00FF00]{2} 파괴 {0}/{1}", player.GetBuildDestroyCount(BuildKind), DestroyNumber, info.Name);
            dlg.set_mission_text(msg);
            dlg.Show_mission_success_eff();
            return false;
        }

    }

    public override bool IsNext()
    {
        if(isComplete && Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }
        else
        {
            return false;
        }
    }

    public override string GetComment()
    {
        return string.Format("{0}유저의 {1}건물을 {2}개 파괴하는 미션을 추가한다", UserNumber, BuildCode, DestroyNumber);
    }
}


/// <summary>
/// One-shot action that sets every skill of the local player's named general to zero cooldown and
/// marks it usable.
/// </summary>
public class PvPAction_InitSkillCoolTime : EventTriggerSystem.Action
{
    public string GeneralCode = string.Empty;

    int generalkind;

    public override void OnActive()
    {
        generalkind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(GeneralCode, NrUnitInfoType.Code);

    }

    public override void Init()
    {
        BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        Simulator.BattleUnit Bunit_general = player.GetGeneral(generalkind);

        // Each magic is reset in two steps: its cooldown is set to 0 and UseMagic is set to true.
        for (int i = 0; i < Bunit_general.magics.Count; ++i)
        {
            Bunit_general.magics[i].SetMagicCoolTime(0);
            Bunit_general.magics[i].UseMagic = true;
        }


    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }
    public override string GetComment()
    {
        return string.Format("{0}장수의 스킬 쿨타임을 초기화한다", GeneralCode);
    }
}

/// <summary>
/// Spawns Count units, one per Execute call after at least Delay seconds, stepping the spawn point
/// by DropDistance in one grid direction. Battle units and description units are sent through
/// different simulator messages.
/// </summary>
public class PvPAction_CreateUnit : EventTriggerSystem.Action
{
    /// <summary>
    /// The explicit values are not used as numbers here; Execute maps each member to a fixed facing
    /// angle.
    /// </summary>
    public enum eAniDirection
    {
        SouthEast = 3,
        NorthWest = 7,
        SouthWest = 5,
        NorthEast = 1,
        East = 2,
        West = 6,
    }

    /// <summary>
    /// Each member moves the spawn point along one axis: SouthEast decreases Y, NorthWest increases
    /// Y, SouthWest decreases X, NorthEast increases X.
    /// </summary>
    public enum eDropDirection
    {
        SouthEast,
        NorthWest,
        SouthWest,
        NorthEast,
    }

    public enum eDescription
    {
        BatteleUnit,
        DescriptionUnit,
    }

    public int Point_x;
    public int Point_y;
    public string UnitCode = string.Empty;
    public int UserNumber = 1;
    public int Count = 1;
    public float Delay = 0.5f;
    public eDropDirection DropDirection;
    public int DropDistance = 1;
    public eAniDirection LookAt = eAniDirection.NorthEast;
    public eDescription UnitType = eDescription.BatteleUnit;
    public int DescriptionUnitID = 10000;

    int UnitKind;

    /// <summary>
    /// _DroppedCount and the working X and Y are reset in OnActive, so a reactivated action starts
    /// again from Point_x and Point_y.
    /// </summary>
    int _DroppedCount = 0;
    float _PreDropTime = 0;

    int X;
    int Y;
    int ID;
    float angle;

    public override void OnActive()
    {
        _DroppedCount = 0;
        X = Point_x;
        Y = Point_y;
        ID = DescriptionUnitID;
        UnitKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode, NrUnitInfoType.Code);
        // If the unit table has no match, a non-empty UnitCode is parsed as a numeric kind; a
        // non-numeric code throws FormatException.
        if (UnitKind < 0 && !string.IsNullOrEmpty(UnitCode))
        {
            UnitKind = int.Parse(UnitCode);
        }

    }

    public override void Init()
    {
        // The first unit appears only after Delay seconds from Init, not immediately.
        _PreDropTime = Time.realtimeSinceStartup;
    }

    public override bool Execute()
    {
        // Spawning waits until Delay seconds have passed since Init or since the last spawn, and
        // keeps the action running in the meantime.
        if (Mathf.Abs(_PreDropTime - Time.realtimeSinceStartup) < Delay)
        {
            return true;
        }

        if (UnitType == eDescription.BatteleUnit)
        {
            long uid = 1;
            switch (UserNumber)
            {
                case 1:
                    uid = NrTSingleton<CUser>.Instance.UID;
                    break;
                case 2:
                    uid = -2;
                    break;
                case 3:
                    uid = -3;
                    break;
                case 4:
                    uid = -4;
                    break;
            }
            // The level defaults to 1 and is replaced by the player's level for this unit kind
            // when the player is found.
            int SkillLevel = 1;
            Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(uid);
            if (player != null)
            {
                SkillLevel = player.GetUnitLevel(UnitKind);
            }

            // The message is scheduled two simulation frames ahead of the current frame and then
            // queued as a sync message.
            SimMsgCreateSoldier msg = new SimMsgCreateSoldier(SimBattleStage.simulator.curSimFrame + 2, uid, UnitKind, SkillLevel, X, Y, false, false);
            SimBattleStage.simulator.EnqueSyncMessage(msg);
        }
        else
        {

            // The facing angle applies only to description units. Each LookAt member maps to a
            // fixed angle, for example NorthEast to 60 and West to 290.
            switch (LookAt)
            {
                case eAniDirection.SouthEast:
                    angle = 170;
                    break;
                case eAniDirection.NorthWest:
                    angle = 0;
                    break;
                case eAniDirection.SouthWest:
                    angle = 220;
                    break;

                case eAniDirection.NorthEast:
                    angle = 60;
                    break;
                case eAniDirection.East:
                    angle = 110;
                    break;
                case eAniDirection.West:
                    angle = 290;
                    break;
            }


            // The fallback id here is -1, while the battle-unit branch above falls back to 1.
            long uid = -1;
            switch (UserNumber)
            {
                case 1:
                    uid = NrTSingleton<CUser>.Instance.UID;
                    break;
                case 2:
                    uid = -2;
                    break;
                case 3:
                    uid = -3;
                    break;
                case 4:
                    uid = -4;
                    break;
            }
            int SkillLevel = 1;
            Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(uid);
            if (player != null)
            {
                SkillLevel = player.GetUnitLevel(UnitKind);
            }

            SimMsgCreateQuestDescriptionSoldier msg = new SimMsgCreateQuestDescriptionSoldier(SimBattleStage.simulator.curSimFrame + 2, uid, UnitKind, SkillLevel, X, Y, angle);
            SimBattleStage.simulator.EnqueSyncMessage(msg);
        }

        // The next spawn point is shifted after each unit is created. For example, with a start of
        // (10, 10), NorthEast, DropDistance 2 and Count 3, units appear at (10,10), (12,10) and
        // (14,10).
        switch (DropDirection)
        {
            case eDropDirection.SouthEast:
                Y -= DropDistance;
                break;
            case eDropDirection.NorthWest:
                Y += DropDistance;
                break;
            case eDropDirection.SouthWest:
                X -= DropDistance;
                break;
            case eDropDirection.NorthEast:
                X += DropDistance;
                break;
        }

        _DroppedCount += 1;
        _PreDropTime = Time.realtimeSinceStartup;
        // Each call that passes the delay spawns one unit before checking the count, so even a
        // Count of 0 or less produces one unit. The method returns true until Count units exist.
        return !IsNext();
    }

    public override bool IsNext()
    {
        return _DroppedCount >= Count ? true : false;
    }

    public override string GetComment()
    {
        return string.Format("{0} 유닛을 {1} 초마다 {2} 마리 X:{3} Y:{4}에서 부터 {5}간격 씩 생성한다.", UnitCode, Delay.ToString(), Count.ToString(), Point_x.ToString(), Point_y.ToString(), DropDistance.ToString());
    }
}


/// <summary>
/// One-shot action that asks the simulator to hand a building of the given kind at (X, Y) from
/// another user to the local user.
/// </summary>
public class PvPAction_ChangeBuildingTeam : EventTriggerSystem.Action
{
    public string BuildingCode = string.Empty;
    public int ChangeUserNumber = 2;

    public int X;
    public int Y;
    int _kind = -1;


    public override void OnActive()
    {
        // The building kind comes from the building table; it stays -1 until OnActive runs.
        _kind = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildingCode, NrBuildingInfoType.Code);
    }

    public override void Init()
    {
        // ChangeUserNumber is negated to form the other user's id, matching the -2 to -4 ids the
        // other actions use for users 2 to 4; the local UID is passed alongside.
        SimMsgChangeBuildingTeam msg = new SimMsgChangeBuildingTeam(SimBattleStage.simulator.curSimFrame + 2, -ChangeUserNumber, NrTSingleton<CUser>.Instance.UID, _kind, X, Y);
        SimBattleStage.simulator.EnqueSyncMessage(msg);

    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0}의 {1}건물을 내 건물로 바꾼다", ChangeUserNumber, BuildingCode);
    }

}

/// <summary>
/// One-shot action that queues a simulator message moving units from the negated ChangeUserNumber
/// id to the local user.
/// </summary>
public class PvPAction_ChangeUnitTeam : EventTriggerSystem.Action
{
    public int ChangeUserNumber = 2;

    int _kind = -1;


    public override void OnActive()
    {
    }

    public override void Init()
    {
        SimMsgChangeUnitTeam msg = new SimMsgChangeUnitTeam(SimBattleStage.simulator.curSimFrame + 2, -ChangeUserNumber, NrTSingleton<CUser>.Instance.UID);
        SimBattleStage.simulator.EnqueSyncMessage(msg);

    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0}의 모든 유닛을 내 유닛으로 바꾼다", ChangeUserNumber);
    }

}

/// <summary>
/// One-shot action that makes the camera select the local player's named general, as if the player
/// had selected it.
/// </summary>
public class PvPAction_GeneralSelect : EventTriggerSystem.Action
{
    public string UnitCode = string.Empty;

    int UnitKind;

    public override void OnActive()
    {
        UnitKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(UnitCode, NrUnitInfoType.Code);

    }

    public override void Init()
    {
        BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        Simulator.BattleUnit Bunit_general = player.GetGeneral(UnitKind);

        // The viewer unit is looked up by the simulator unit's ID; if it is missing, an error is
        // logged and nothing is selected.
        BattleUnitViewer unit = BattleRoomViewer.Instance.GetUnit(Bunit_general.ID);
        if (unit == null)
        {
            Debug.LogError(UnitCode + " Null~!!");
            return;
        }

        MainCameraController cam = GlobalFunc.GetCamera();

        // The current selection is cleared before the general's base object becomes the selected
        // object.
        cam.DeSelect_SelObj();
        cam.SelectGameObject = unit.get_obj().baseGO;

        // The full reselect runs only when the selection differs from the previous one or a
        // multi-selection list is active; then all other selections are cleared and the general is
        // selected alone.
        if (cam.Pre_SelectGameObject != cam.SelectGameObject || cam.GetCount_SelectGameObjList() > 0)
        {
            cam.DeSelect_PreSelObj();
            cam.Pre_SelectGameObject = cam.SelectGameObject;
            if (cam.SelectGameObject != null)
            {
                cam.DeSelect_AllObj();
                cam.Select_SelObj(cam.SelectGameObject, true);
            }
        }


    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }
    public override string GetComment()
    {
        return string.Format("{0}장수를 선택한다", UnitCode);
    }
}



/// <summary>
/// One-shot action that overwrites the production time of one building or unit kind in the shared
/// RAID_PVP make-unit table and the PvP building table.
/// </summary>
public class PvPAction_MakeTimeControl : EventTriggerSystem.Action
{
    public string Code = string.Empty;

    public int MakeTime;

    int kind;

    public override void OnActive()
    {
        // The code is tried against the building table first; only a negative result falls back to
        // the unit table.
        kind = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode(Code, NrBuildingInfoType.Code);

        if (kind < 0)
        {
            kind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(Code, NrUnitInfoType.Code);
        }
    }

    public override void Init()
    {
        Dictionary<int, NrPvPMakeUnitInfo> list;

        list = NrTSingleton<TablePvPMakeUnitInfo>.Instance.GetUnitList(eBattleType.RAID_PVP);
        // Dictionary keys are unique, so at most one entry matches. The entries are reference
        // types changed in place, so the new time stays in the shared tables after this action
        // ends.
        foreach (KeyValuePair<int, NrPvPMakeUnitInfo> pair in list)
        {
            if (pair.Key != kind)
                continue;

            // First time, current make time and remaining time are all set, so the new value
            // applies to the production in progress as well as later ones.
            pair.Value.firstmaketime = MakeTime;
            pair.Value.makeTime = MakeTime;
            pair.Value.RemainTime = MakeTime;
        }

        Dictionary<int, NrPvpBuilding> table;

        table = NrTSingleton<TablePvpBuildingInfo>.Instance.GetTable();
        foreach (KeyValuePair<int, NrPvpBuilding> pair in table)
        {
            if (pair.Key != kind)
                continue;

            // The PvP building table has its own maketime field, which is overwritten separately
            // from the make-unit table.
            pair.Value.maketime = MakeTime;
        }


    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0}의 생산시간을 {1}초로 제어한다.", Code, MakeTime);
    }
}



/// <summary>
/// One-shot action that sets the dialog's recon-control flag and then refreshes the magic UI for
/// the current building selection.
/// </summary>
public class PvPAction_Control_ReconUI : EventTriggerSystem.Action
{
    public bool IsLimit = true;

    public override void OnActive()
    {
    }

    public override void Init()
    {
        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)");
        dlg.quest_recon_control = IsLimit;

        TBaseObj obj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        // ShowMagicUI is called after the flag is set, with the building manager's current
        // selection, so that call sees the new value.
        dlg.ShowMagicUI(obj);
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }
    public override string GetComment()
    {
        // The description is formatted with the negation of IsLimit, so the default IsLimit of
        // true fills the placeholder with False.
        return string.Format("정찰하기 버튼을 {0} 시킨다.", !IsLimit);
    }
}

/*
 * Handles unit production, unit cancel and tech upgrade buttons in battle, and forwards them to
 * the MakeUnitDlg form "MakeUnit_New4" when BattleRoomViewer.IsRTS is false. In RTS mode a press
 * records InfoKind and the press time. Update then drives the AttackMainPvPDlg info panel: it is
 * shown after a hold of over one second, or for two seconds after a short tap. A release after a
 * long hold only hides the panel. Otherwise the release sends GS_PVP_UNIT_CREATE_REQ or
 * GS_PVP_UNIT_UPGRADE_REQ for the selected building, aimed two simulation frames ahead, and in
 * solo play also queues the same change on the local simulator.
 */
using UnityEngine;


public class UIEventMakeUnit : MonoBehaviour
{
    private static CTerritoryBuilding building_selected = null;
    private bool IsPressMake;
    private float IsPressStartTime;
    private int InfoKind;
    private bool IsReleaseMake;
    private float IsReleaseStartTime;
    /// <summary>
    /// Update sets this while a hold has lasted over one second. Release reads it to tell a long
    /// hold, which only closes the info panel, from a tap, which sends a request.
    /// </summary>
    private bool isPressShow = false;
    private UIPanel panel;

    void Start()
    {
    }
    void Update()
    {
        // All timing here uses Time.realtimeSinceStartup, which Time.timeScale does not affect.
        if (BattleRoomViewer.IsRTS == true)
        {
            AttackMainPvPDlg AttackMainDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

            // Worked example: for a press at 10.0 s, the panel opens on the first frame after 11.0
            // s and is re-sent every frame while the button is held. If the button is released at
            // 10.4 s instead, OnReleaseMake sets IsReleaseMake, and the branch below keeps the
            // panel shown until just after 12.4 s, then hides it and clears the flag.
            if (IsPressMake == true && Mathf.Abs(IsPressStartTime - Time.realtimeSinceStartup) > 1f)
            {
                AttackMainDlg.OnSelectInfo(InfoKind, true);

                isPressShow = true;
            }
            else
            {
                // Cleared on every frame without a long hold, so the flag reflects only the latest
                // frame.
                isPressShow = false;

                if (IsReleaseMake == true)
                {
                    if (Mathf.Abs(IsReleaseStartTime - Time.realtimeSinceStartup) > 2f)
                    {
                        AttackMainDlg.OnSelectInfo(InfoKind, false);
                        IsReleaseMake = false;
                    }
                    else
                    {
                        AttackMainDlg.OnSelectInfo(InfoKind, true);
                    }
                }
            }

        }
    }

    //--------------------------------------------------------------------
    void OnPressMake(GameObject sender)
    {
        if (BattleRoomViewer.IsRTS == true)
        {
            UIButtonEx Btn = sender.GetComponent<UIButtonEx>();            
            if (null == Btn)
            {
                return;
            }

            // An int payload is used as the kind directly; any other payload is cast to
            // NrPvpBuilding and its buildingkind is used.
            if (Btn.data is int)
            {
                InfoKind = (int)Btn.data;
            }
            else
            {
                BaseTable.NrPvpBuilding building = (BaseTable.NrPvpBuilding)Btn.data;
                InfoKind = building.buildingkind;
            }

            AttackMainPvPDlg AttackMainDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
            AudioManager.Instance.PlayUI(AttackMainDlg.UIObject, "ETC/UI_SFX_CLICK", AudioManager.ePlayType.NONE);

            IsPressMake = true;
            // Stops any running two-second tap display so that Update follows only this new press.
            IsReleaseMake = false;
            IsPressStartTime = Time.realtimeSinceStartup;
        }
        else
        {

            //타워 버튼 누를 때
            MakeUnitDlg kMakeUnitDlg = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4");
            if (null != kMakeUnitDlg)
            {
                kMakeUnitDlg.OnPressMake(sender);
            }
        }
    }

    //--------------------------------------------------------------------
    void OnReleaseMake(GameObject sender)
    {
        if (BattleRoomViewer.IsRTS == true)
        {
            UIButtonEx Btn = sender.GetComponent<UIButtonEx>();


            if (null == Btn)
            {
                return;
            }

            Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            AttackMainPvPDlg AttackMainDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
            IsPressMake = false;
            IsPressStartTime = 0.0f;

            // A tap starts the two-second display and goes on to send the request. After a long
            // hold, if the panel is still open, the release only closes it and sends nothing.
            if (isPressShow == false)
            {
                IsReleaseMake = true;
                IsReleaseStartTime = Time.realtimeSinceStartup;
            }
            else
            {
                if (AttackMainDlg.ActiveSelectInfo() == true)
                {
                    AttackMainDlg.OnSelectInfo(InfoKind, false);
                    return;
                }
            }

            if (Btn.data is int)
            {
                InfoKind = (int)Btn.data;
            }
            else
            {
                // Building buttons only record InfoKind for the info panel and never send a create
                // request.
                BaseTable.NrPvpBuilding building = (BaseTable.NrPvpBuilding)Btn.data;
                InfoKind = building.buildingkind;
                return;
            }

            int iKind = (int)Btn.data;
            BaseTable.NrPvpTech _kTech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(iKind, SimBattleStage.battleRoom.Type);

            // The request goes to the building currently selected in TSelectBuildingManager.
            // Nothing is sent when there is no selection or when the selected building is being
            // removed.
            TBuildingObj pBuilding = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
            if (pBuilding == null)
            {
                return;
            }

            if (pBuilding.GetBuildingState() == TBuildingObj.eBuildingState.BS_REMOVE)
                return;

            BaseTable.NrBuildingInfoType _kBuildType = BaseTable.NrBuildingInfoType.RTS;
            // Both table lookups fall back to the RTS info type when there is no battle room. A
            // missing building entry is logged but does not stop the request.
            if (SimBattleStage.battleRoom != null)
            {
                _kBuildType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
            }
            BaseTable.NrBuildingInfo _kBuild = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(pBuilding.kind, _kBuildType);
            if (_kBuild == null)
            {
                NDebug.LogError("Error Type!! {0}", pBuilding.kind);
            }

            BaseTable.NrUnitInfoType _kUnitType = BaseTable.NrUnitInfoType.RTS;
            if (SimBattleStage.battleRoom != null)
            {
                _kUnitType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
            }
            BaseTable.NrUnitInfo unit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(iKind, _kUnitType);
            if (unit != null)
            {
                // The selection voice plays only for Soldier and RANGER units and for kind 1016;
                // its sound name is built from unit.Code.
                if (unit.Type == (int)GameDef.eUnitType.Soldier || unit.Type == (int)GameDef.eUnitType.RANGER || iKind == 1016)
                {
                    string voice = string.Format("CHAR/{0}_vox_choice_01", unit.Code);
                    AudioManager.Instance.PlayUIIntervalOverlap(AttackMainDlg.UIObject, voice, false);
                }
            }

            PROTOCOL.GAME.GS_PVP_UNIT_CREATE_REQ req = new PROTOCOL.GAME.GS_PVP_UNIT_CREATE_REQ();
            // Type 0 asks to create; OnReleaseCancel sends the same packet with Type 1. Each
            // request is for one unit of iKind.
            req.Type = 0;
            req.i64BuildID = pBuilding.ID;
            req.i32Value = iKind;
            req.i32UnitCnt = 1;
            // The request names a frame two ahead of the current simulation frame, for example 502
            // when curSimFrame is 500. The solo-play path below queues SimMsgAddWaitUnit for that
            // same frame, with the same building, kind and count.
            req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
            req.i64HostID = -1;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_UNIT_CREATE_REQ, req);

            if (SimBattleStage.battleRoom.IsSoloPlay)
            {
                SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgAddWaitUnit(SimBattleStage.simulator.curSimFrame + 2, req.Type, pBuilding.ID, iKind, 1, -1));
            }

            AudioManager.Instance.PlayUI(AttackMainDlg.UIObject, "ETC/UI_SFX_CLICK", AudioManager.ePlayType.NONE);

            pBuilding.SetBuildingState(TBuildingObj.eBuildingState.BS_CREATE_UNIT);
        }
        else
        {
            //타워 버튼 뗄 때
            MakeUnitDlg kMakeUnitDlg = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4");
            if (null != kMakeUnitDlg)
            {
                kMakeUnitDlg.OnReleaseMake(sender);
            }
        }
    }
    //--------------------------------------------------------------------
    void OnPressCancel(GameObject sender)
    {
        // In RTS mode a cancel press does nothing; the cancel is sent entirely on release.
        if (BattleRoomViewer.IsRTS == true)
        {
            return;
        }
        else
        {
            //타워 버튼 누를 때
            MakeUnitDlg kMakeUnitDlg = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4");
            if (null != kMakeUnitDlg)
            {
                kMakeUnitDlg.OnPressCancel(sender);
            }
        }
    }
    //--------------------------------------------------------------------
    void OnReleaseCancel(GameObject sender)
    {
        if (BattleRoomViewer.IsRTS == true)
        {
            UIButtonEx Btn = sender.GetComponent<UIButtonEx>();
            if (null == Btn)
            {
                return;
            }
            // Unlike OnReleaseMake there is no hold timing here: the cancel goes out on every
            // release that passes the checks below.
            int iKind = (int)Btn.data;

            TBuildingObj pBuilding = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
            if (pBuilding == null)
            {
                return;
            }

            AttackMainPvPDlg AttackMainDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
            // A quest can lock the cancel button through this flag, and the release is then
            // dropped.
            if (AttackMainDlg.quest_limit_unitcancel_btn == true)
            {
                return;
            }

            // Here the building entry is always looked up with the RTS info type, not the room's
            // type.
            BaseTable.NrBuildingInfo _kBuild = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(pBuilding.kind, BaseTable.NrBuildingInfoType.RTS);
            if (_kBuild == null)
            {
                NDebug.LogError("Error Type!! {0}", pBuilding.kind);
            }

            PROTOCOL.GAME.GS_PVP_UNIT_CREATE_REQ req = new PROTOCOL.GAME.GS_PVP_UNIT_CREATE_REQ();
            // Type 1 asks to cancel one queued unit of iKind at the selected building. It uses the
            // same frame offset and solo-play queueing as creation.
            req.Type = 1;
            req.i64BuildID = pBuilding.ID;
            req.i32Value = iKind;
            req.i32UnitCnt = 1;
            req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
            req.i64HostID = -1;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_UNIT_CREATE_REQ, req);


            if (SimBattleStage.battleRoom.IsSoloPlay)
            {
                SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgAddWaitUnit(SimBattleStage.simulator.curSimFrame + 2, req.Type, pBuilding.ID, iKind, 1, -1));
            }
            AudioManager.Instance.PlayUI(AttackMainDlg.UIObject, "ETC/UI_SFX_CLICK", AudioManager.ePlayType.NONE);
        }
        else
        {

            //타워 버튼 뗄 때
            MakeUnitDlg kMakeUnitDlg = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4");
            if (null != kMakeUnitDlg)
            {
                kMakeUnitDlg.OnReleaseCancel(sender);
            }

        }
    }

    /// <summary>
    /// Does the same press bookkeeping as the RTS branch of OnPressMake, but with no mode check and
    /// no click sound.
    /// </summary>
    void OnPressTech(GameObject sender)
    {
        //타워 버튼 누를 때
        UIButtonEx Btn = sender.GetComponent<UIButtonEx>();
        if (null == Btn)
        {
            return;
        }
        int iKind = (int)Btn.data;
        AttackMainPvPDlg AttackMainDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

        InfoKind = iKind;

        IsPressMake = true;
        IsReleaseMake = false;
        IsPressStartTime = Time.realtimeSinceStartup;
    }

    void OnReleaseTech(GameObject sender)
    {
        UIButtonEx Btn = sender.GetComponent<UIButtonEx>();
        if (null == Btn)
        {
            return;
        }
        int iKind = (int)Btn.data;
        AttackMainPvPDlg AttackMainDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        if (AttackMainDlg.quest_limit_techcancel_btn == true)
        {
            return;
        }
        // The button's kind is mapped to the tech that is actually upgraded. This mapped kind is
        // both what a tap shows in the info panel and what the request names.
        int moveKind = AttackMainDlg.Get_UpgradeTech_Kind(iKind);

        IsPressMake = false;
        IsPressStartTime = 0.0f;
        // As in OnReleaseMake, a long hold with the panel open only closes it, while a tap also
        // sends the upgrade.
        if (isPressShow == false)
        {
            IsReleaseMake = true;
            IsReleaseStartTime = Time.realtimeSinceStartup;
            InfoKind = moveKind;
        }
        else
        {
            if (AttackMainDlg.ActiveSelectInfo() == true)
            {
                AttackMainDlg.OnSelectInfo(InfoKind, false);
                return;
            }
        }



        TBuildingObj pBuilding = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        if (pBuilding == null)
        {
            return;
        }

        if (pBuilding.GetBuildingState() == TBuildingObj.eBuildingState.BS_REMOVE)
            return;

        AttackMainDlg.ShowRemoveBuilding(false, string.Empty);



        PROTOCOL.GAME.GS_PVP_UNIT_UPGRADE_REQ req = new PROTOCOL.GAME.GS_PVP_UNIT_UPGRADE_REQ();
        req.i32RoomID = SimBattleStage.battleRoom.RoomID;
        req.i32BuildID = pBuilding.ID;
        req.i32TechKind = moveKind;
        // The two-frame offset matches the solo-play SimMsgUpgradeUnit below, which carries the
        // same building ID and tech kind.
        req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_UNIT_UPGRADE_REQ, req);

        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgUpgradeUnit(SimBattleStage.simulator.curSimFrame + 2, req.i32BuildID, req.i32TechKind));
        }
    }

    /// <summary>
    /// Skill info press and release are passed straight to AttackMainPvPDlg.
    /// </summary>
    void OnReleaseSkillInfo()
    {
        AttackMainPvPDlg AttackMainDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        AttackMainDlg.OnReleaseSkillInfo();
    }
    void OnPressSkillInfo()
    {
        AttackMainPvPDlg AttackMainDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        AttackMainDlg.OnPressSkillInfo();
    }

    //--------------------------------------------------------------------
    void OnClickMake(GameObject sender)
    {

    }

    //--------------------------------------------------------------------
    void OnClickCancel(GameObject sender)
    {
    }

    //--------------------------------------------------------------------
    void OnClickClose(GameObject sender)
    {
        // Clears the territory building selection before closing the panel that holds the button.
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        UITool.ClosePanel(sender);
    }


    //--------------------------------------------------------------------
    // Local Function
    //--------------------------------------------------------------------
    private UIPanel GetPanel()
    {
        return panel;
    }

    //--------------------------------------------------------------------
    public static void SelectBuilding(CTerritoryBuilding building)
    {
        // The field is static, so one selected building is shared by every instance.
        building_selected = building;
    }

    //--------------------------------------------------------------------
    public bool can_reserve_unit(CTerritoryBuilding building, int capaicty_unit, ref bool allbuilding_capacity_exceed, ref bool selectedbuilding_capacity_exceed)
    {
        // Worked example: say 10 units of this soldier type are training across all buildings, 40
        // are already counted in total, the request is for 3 and the maximum is 50. Then 10 + 3 +
        // 40 = 53 > 50 sets the all-building flag. If the chosen building trains 4 and holds 6,
        // then 4 + 3 = 7 > 6 sets the other flag. Both ref flags are always written, and the
        // result is true only when neither is set.
        GameDef.eSOLIDER_TYPE soliertype = BaseTable.TableBuildingInfo.get_soldier_type(building.kind);
        int allbuilding_capacity = NrTSingleton<CTerritory>.Instance.GetAllTrainingUnitCapacity(soliertype);
        int selectedbuilding_capacity = building.GetTrainigUnitCapacity();
        allbuilding_capacity_exceed = ((allbuilding_capacity + capaicty_unit + NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(soliertype)) > NrTSingleton<CTerritory>.Instance.GetMaxSoldier(soliertype));
        selectedbuilding_capacity_exceed = (selectedbuilding_capacity + capaicty_unit) > (building.GetCapacitySol());
        return !allbuilding_capacity_exceed && !selectedbuilding_capacity_exceed;
    }

    //--------------------------------------------------------------------
    public void OnClickClose()
    {
        // Unlike OnClickClose(GameObject), this re-selects the building instead of releasing the
        // selection, and it closes MakeUnitDlg by type.
        NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
        UIFormManager.Instance.CloseUIForm<MakeUnitDlg>();
    }
}

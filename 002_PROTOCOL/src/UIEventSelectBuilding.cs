/*
 * Handles UI events for a selected territory building. It opens the building info and upgrade
 * dialogs for a given building and shows one cached info panel per building kind. It passes
 * barricade-line select and rotate clicks to TSelectBuildingManager and fills a label with the
 * building's stored resource against its table capacity. It also asks the server to cancel the
 * building's current command. Both dictionaries are only read here, UpdateResourceInfo reads the
 * building_selected field, and the cancel handler takes the building index as a string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEventSelectBuilding : MonoBehaviour
{
    private CTerritoryBuilding building_selected;

    /// <summary>
    /// Maps a building kind to its info panel object; PanelOpen shows only the entry whose key
    /// equals the requested kind.
    /// </summary>
    private Dictionary<int, GameObject> buildinginfoobjects = new Dictionary<int, GameObject>();
    /// <summary>
    /// Keyed by "Building" plus the building kind, so kind 3 looks up "Building3";
    /// UpdateResourceInfo writes the stored-resource text into the matching label.
    /// </summary>
    private Dictionary<string, UILabel> lb_update_data = new Dictionary<string, UILabel>();
    
    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Activates the cached panel for kind, deactivates every other cached panel, then opens the
    /// BuildingInfo2_New panel; returns null when no entry matches kind, but the panel is opened
    /// anyway.
    /// </summary>
    private GameObject PanelOpen(int kind)
    {
        GameObject result = null;
        foreach (var data in buildinginfoobjects)
        {
            if (data.Key == kind)
            {
                data.Value.SetActive(true);
                result = data.Value;
            }
            else
            {
                data.Value.SetActive(false);
            }
        }
        
        UITool.OpenPanel("BuildingInfo2_New");
        return result;
    }

    private void SetBuildingInfo(CTerritoryBuilding NowLevel_building)
    {

        BuildingInfoDlg kUIForm = UIFormManager.Instance.OpenUIForm<BuildingInfoDlg>("BuildingInfo3_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        kUIForm.SetTerritoryBulding(NowLevel_building);
    }

    private void Upgrade(CTerritoryBuilding NowLevel_building)
    {

        if (NowLevel_building == null)
        {
            NDebug.LogWarning("_building is null");
            return;
        }

        // The same form instance returned by OpenUIForm first receives the building through
        // SelectBuilding, then has its upgrade info filled from it.
        BuildingUpgradeInfoDlg kUIForm = UIFormManager.Instance.OpenUIForm<BuildingUpgradeInfoDlg>("BuildingUpgradeInfo3_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        kUIForm.SelectBuilding(NowLevel_building);
        kUIForm.SetBuildingUpgradeInfo(NowLevel_building);



    }
    private void OnClickSelectLine(GameObject sender)
    {
        NrTSingleton<TSelectBuildingManager>.Instance.SelectBarricadeLine();
        CTerritoryBuilding building_selected = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building_selected == null)
        {
            return;
        }
    }
    private void OnClickRotate(GameObject sender)
    {
        NrTSingleton<TSelectBuildingManager>.Instance.RotateSelectBarricadeLine();
    }
    private void UpdateResourceInfo()
    {
        // 건물 테이블에서 이 건물 레벨에 저장될수 있는 금액 얻어옴
        BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building_selected.kind, building_selected.level);
        // Returns without touching any label when the table has no row for this kind and level.
        if (null == buildinginfo)
            return;

        string str = string.Format("Building{0}", building_selected.kind);
        if (!lb_update_data.ContainsKey(str))
            return;

        UILabel lb = lb_update_data[str];
        if (null == lb)
            return;

        long curCollectCount = building_selected.CollectCount;
        // {0,-13} left-aligns the caption in a 13-character field and N0 adds group separators, so
        // 1500 stored of 20000 shows as "1,500/20,000" after the caption under a culture that uses
        // commas.
        lb.text = string.Format("{0,-13}{1:N0}/{2:N0}", 
                                        ValtaNix.NTextManager . Instance . GetText( "Interface", "4", string . Empty ), 
                                        curCollectCount,
                                        buildinginfo . CapacityResource );
    }
    private void DeleUpgradeCancel(string userdata)
    {
        if (userdata == null)
        {
            NDebug.Log("null == userdata");
            return;
        }

        // userdata carries the building index as decimal text; Convert.ToInt64 throws
        // FormatException on non-numeric text.
        long bIDX = Convert.ToInt64(userdata);
        CTerritoryBuilding _building = NrTSingleton<CTerritory>.Instance.GetBuilding(bIDX);
        if (_building == null)
        {
            NDebug.Log("building is null.");
            return;
        }

        GameDef.eCOMMAND_TYPE CommandType = 0;
        bool is_building = _building.IsBuilding();
        bool is_upgrading = _building.IsUpgrading();
        bool is_reinforcing = _building.IsReinforcing();

        // Only one state is cancelled. Build takes precedence over upgrade, and upgrade over
        // reinforce. A building in none of these states sends nothing.
        if (is_building)
        {
            CommandType = GameDef.eCOMMAND_TYPE.BuildCancle;
        }
        else if (is_upgrading)
        {
            CommandType = GameDef.eCOMMAND_TYPE.UpgradeCancle;
        }
        else if (is_reinforcing)
        {
            CommandType = GameDef.eCOMMAND_TYPE.RepairCancle;
        }
        else
        {
            NDebug.Log("else DeleUpgradeCancel");
            return;
        }

        // 취소 보냄
        PROTOCOL.GAME.GS_COMMAND_CANCEL_REQ CancelMsg = new PROTOCOL.GAME.GS_COMMAND_CANCEL_REQ();
        CancelMsg.BIDX = _building.IDX;
        CancelMsg.CommandType = CommandType;

        // Tells the server which building and which command type to cancel; no local building
        // state is changed here.
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_CANCEL_REQ, CancelMsg);
        

    }
}

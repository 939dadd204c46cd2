/*
 * Handles clicks on the unit condition dialog. Each unit button carries a unit kind, and the
 * handler first has CTerritory confirm that the kind can be made. It then searches the territory's
 * buildings of one production kind for an idle one that can make the unit and has the least
 * remaining work. It selects that building, passes it to UIEventMakeUnit, opens the MakeUnit form
 * and closes the condition dialog. The four unit handlers differ only in the building kind they
 * search: workshop, horse house, forge or school. Other handlers open the condition dialog from
 * the sub-main one, open a market's inventory tab, or close the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEventUnitCondition : MonoBehaviour
{
    private DateTime _lastUpdated;

    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnClickUIOpen(GameObject sender)
    {
        UIFormManager.Instance.OpenUIForm<UnitConditionDlg>("UnitCondition_New2", TsLoadRequest.LoadType.None, "UI Root (2D)");
        UIFormManager.Instance.CloseUIForm<SubMainDlg>(string.Empty);
    }

    public void OnClickCommonUnit()
    {
        // UIButtonEx.current is the button that raised this click; the unit kind is stored in its
        // data field.
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx btnData = obj.GetComponent<UIButtonEx>();
        if (null == btnData)
        {
            return;
        }

        if (null == btnData.data)
        {
            return;
        }

        // data must hold a boxed int; any other type makes this cast throw InvalidCastException.
        int kind = (int)btnData.data;

        // This check applies to the kind as a whole; the per-building level check follows inside
        // the loop.
        bool isPossibleCreate = NrTSingleton<CTerritory>.Instance.IsCreateUnit(kind);
        if (isPossibleCreate == false)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager . Instance . GetText( "PvP", "626", string.Empty ), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }


        CTerritoryBuilding building = null;
        long targetRemainTime = 0;


        // Candidates are the territory's workshops that are not building, upgrading or reinforcing
        // and whose level allows this kind. Among them, the one whose current work has the least
        // remaining time wins.
        List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.GetBuildings(GameDef.KIND_WORKSHOP);
        foreach (CTerritoryBuilding each in buildings)
        {
            if (each.IsBuilding() || each.IsUpgrading() || each.IsReinforcing())
                continue;            

            bool isCreate = NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(each.level, kind);
            if (isCreate == false)
                continue;


            // The first qualifying building seeds the comparison, whatever its remaining time.
            if (building == null)
            {
                building = each;
                targetRemainTime = each.GetWorkRemainTime();
                continue;
            }

            long remainTime = each.GetWorkRemainTime();
            // Ties keep the earlier building: with remaining times 30, 10 and 10, the second
            // workshop is chosen, not the third.
            if (targetRemainTime <= remainTime)
                continue;

            building = each;
            targetRemainTime = remainTime;
        }

        // Reached when no building passed both filters, including when the territory has none of
        // this kind; the same message as the kind check is shown.
        if (building == null)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager . Instance . GetText( "PvP", "626", string.Empty ), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        // The chosen building is marked selected and handed to UIEventMakeUnit before the MakeUnit
        // form opens, and the condition dialog is closed last.
        building.buildingObj.Select(true);
        UIEventMakeUnit.SelectBuilding(building);
        UIFormManager.Instance.OpenUIForm<MakeUnitDlg>("MakeUnit_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
        UIFormManager.Instance.CloseUIForm<UnitConditionDlg>(string.Empty);
    }

    /// <summary>
    /// Same selection and hand-off as OnClickCommonUnit, drawn from buildings of
    /// GameDef.KIND_HORSEHOUSE.
    /// </summary>
    public void OnClickHorseUnit()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx btnData = obj.GetComponent<UIButtonEx>();
        if (null == btnData)
        {
            return;
        }

        if (null == btnData.data)
        {
            return;
        }

        int kind = (int)btnData.data;

        bool isPossibleCreate = NrTSingleton<CTerritory>.Instance.IsCreateUnit(kind);
        if (isPossibleCreate == false)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager . Instance . GetText( "PvP", "626", string.Empty ), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        CTerritoryBuilding building = null;
        long targetRemainTime = 0;
        List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.GetBuildings(GameDef.KIND_HORSEHOUSE);

        foreach (CTerritoryBuilding each in buildings)
        {
            if (each.IsBuilding() || each.IsUpgrading() || each.IsReinforcing())
                continue;

            bool isCreate = NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(each.level, kind);
            if (isCreate == false)
                continue;


            if (building == null)
            {
                building = each;
                targetRemainTime = each.GetWorkRemainTime();
                continue;
            }

            long remainTime = each.GetWorkRemainTime();
            if (targetRemainTime <= remainTime)
                continue;

            building = each;
            targetRemainTime = remainTime;
        }

        if (building == null)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager . Instance . GetText( "PvP", "626", string.Empty ), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        building.buildingObj.Select(true);
        UIEventMakeUnit.SelectBuilding(building);
        UIFormManager.Instance.OpenUIForm<MakeUnitDlg>("MakeUnit_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
        UIFormManager.Instance.CloseUIForm<UnitConditionDlg>(string.Empty);

    }

    /// <summary>
    /// Same selection and hand-off as OnClickCommonUnit, drawn from buildings of
    /// GameDef.KIND_FORGE.
    /// </summary>
    public void OnClickSpecialUnit()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx btnData = obj.GetComponent<UIButtonEx>();
        if (null == btnData)
        {
            return;
        }

        if (null == btnData.data)
        {
            return;
        }

        int kind = (int)btnData.data;
        bool isPossibleCreate = NrTSingleton<CTerritory>.Instance.IsCreateUnit(kind);
        if (isPossibleCreate == false)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager . Instance . GetText( "PvP", "626", string.Empty ), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        CTerritoryBuilding building = null;
        long targetRemainTime = 0;
        List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.GetBuildings(GameDef.KIND_FORGE);

        foreach (CTerritoryBuilding each in buildings)
        {
            if (each.IsBuilding() || each.IsUpgrading() || each.IsReinforcing())
                continue;

            bool isCreate = NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(each.level, kind);
            if (isCreate == false)
                continue;


            if (building == null)
            {
                building = each;
                targetRemainTime = each.GetWorkRemainTime();
                continue;
            }

            long remainTime = each.GetWorkRemainTime();
            if (targetRemainTime <= remainTime)
                continue;

            building = each;
            targetRemainTime = remainTime;
        }

        if (building == null)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager . Instance . GetText( "PvP", "626", string.Empty ), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        building.buildingObj.Select(true);
        UIEventMakeUnit.SelectBuilding(building);
        UIFormManager.Instance.OpenUIForm<MakeUnitDlg>("MakeUnit_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
        UIFormManager.Instance.CloseUIForm<UnitConditionDlg>(string.Empty);

    }

    /// <summary>
    /// Same selection and hand-off as OnClickCommonUnit, drawn from buildings of
    /// GameDef.KIND_SCHOOL.
    /// </summary>
    public void OnClickWeaponUnit()
    {
        GameObject obj = UIButtonEx.current.gameObject;
        UIButtonEx btnData = obj.GetComponent<UIButtonEx>();
        if (null == btnData)
        {
            return;
        }

        if (null == btnData.data)
        {
            return;
        }

        int kind = (int)btnData.data;
        bool isPossibleCreate = NrTSingleton<CTerritory>.Instance.IsCreateUnit(kind);
        if (isPossibleCreate == false)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager . Instance . GetText( "PvP", "626", string.Empty ), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        CTerritoryBuilding building = null;
        long targetRemainTime = 0;
        List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.GetBuildings(GameDef.KIND_SCHOOL);

        foreach (CTerritoryBuilding each in buildings)
        {
            if (each.IsBuilding() || each.IsUpgrading() || each.IsReinforcing())
                continue;

            bool isCreate = NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(each.level, kind);
            if (isCreate == false)
                continue;

            if (building == null)
            {
                building = each;
                targetRemainTime = each.GetWorkRemainTime();
                continue;
            }

            long remainTime = each.GetWorkRemainTime();
            if (targetRemainTime <= remainTime)
                continue;

            building = each;
            targetRemainTime = remainTime;
        }

        if (building == null)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager . Instance . GetText( "PvP", "626", string.Empty ), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        building.buildingObj.Select(true);
        UIEventMakeUnit.SelectBuilding(building);
        UIFormManager.Instance.OpenUIForm<MakeUnitDlg>("MakeUnit_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
        UIFormManager.Instance.CloseUIForm<UnitConditionDlg>(string.Empty);

    }

    private void OnClickGeneralUnit(GameObject sender)
    {

    }

    /// <summary>
    /// Takes the first market in list order that is not building, upgrading or reinforcing. There
    /// is no level or remaining-time comparison here. When no market qualifies, the method returns
    /// without a message and the dialog stays open.
    /// </summary>
    public void OnClickitem()
    {
        CTerritoryBuilding building = null;

        List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.GetBuildings(GameDef.KIND_MARKET);

        foreach (CTerritoryBuilding each in buildings)
        {
            if (each.IsBuilding() || each.IsUpgrading() || each.IsReinforcing())
                continue;

            if (null != each)
            {
                building = each;
                break;
            }
        }

        if (building == null)
        {
            return;
        }

        building.buildingObj.Select(true);

        // MarketDlg is fetched under its PREFNAME; the inventory tab is shown only if a form was
        // returned, but the condition dialog is closed either way.
        MarketDlg frm = UIFormManager.Inst.GetUIForm<MarketDlg>(MarketDlg.PREFNAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != frm)
            frm.ShowInventoryTap();

        UIFormManager.Instance.CloseUIForm<UnitConditionDlg>(string.Empty);
    }

    /// <summary>
    /// Parameterless entry for button bindings; it forwards UIButton.current's object to the
    /// overload that opens UnitConditionDlg and closes SubMainDlg.
    /// </summary>
    public void OnClickUIOpen()
    {
        GameObject obj = UIButton.current.gameObject;
        OnClickUIOpen(obj);
    }

    public void OnClickClose()
    {
        UIFormManager.Instance.CloseUIForm<UnitConditionDlg>(string.Empty);
    }
}

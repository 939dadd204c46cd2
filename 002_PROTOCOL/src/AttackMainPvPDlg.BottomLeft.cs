/*
 * Wires the bottom-left controls of the PvP attack screen into one BottomLeftCtrl, and switches
 * part of the screen off when the local player is out. SetControlBottomLeftPvp finds each control
 * by child name under the bottom-left section and attaches click handlers defined elsewhere in the
 * class. It also hides the context panels, so the section starts with nothing selected. GameOver
 * later turns off the production grids, the general panel and the top-right section. The control
 * set reaches the rest of the class only when it is stored at the end.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Binding of the bottom-left section (grids, selection panel, skill, smart ping, distribution,
/// production and building buttons, minimap) in SetControl, and the end of the local player's game.
/// </summary>
public partial class AttackMainPvPDlg : UIForm
{
    private void SetControlBottomLeftPvp()
    {
        // The BOTTOM_LEFT entry of _goSectionList must be in place before this runs, because every
        // lookup below starts from it.
        Transform trSection = _goSectionList[eSection.BOTTOM_LEFT].transform;
        BottomLeftCtrl ctrl = new BottomLeftCtrl();

        this.BindControl(trSection, ref ctrl.Sprite_backImagebar, "Sprite_BackImagebar");

        // One grid per selection type; the building grids are the ones the prefab settings of Init
        // fill.
        this.BindControl(trSection, ref ctrl._scrollView, "DragPanel_PvP");
        ctrl.GirdList = new Dictionary<eGridType, UIGrid>();
        ctrl.CancelGirdList = new Dictionary<eGridType, UIGrid>();
        // One local receives each grid in turn. Every Add stores the grid just bound before the
        // next bind overwrites the local, so each bind and Add must stay paired in this order.
        UIGrid grid = null;
        this.BindControl(ctrl._scrollView.transform, ref grid, "Building_Grid");
        // DEFAULT takes the child named Building_Grid, BUILDING takes MakeUnit_Barrack_Grid, and
        // GENERAL takes Distribute_General1021; entries are reached through these keys, not
        // through the child names.
        ctrl.GirdList.Add(eGridType.DEFAULT, grid);
        this.BindControl(ctrl._scrollView.transform, ref grid, "MakeUnit_Barrack_Grid");
        ctrl.GirdList.Add(eGridType.BUILDING, grid);
        this.BindControl(ctrl._scrollView.transform, ref grid, "Distribute_General1021");
        ctrl.GirdList.Add(eGridType.GENERAL, grid);
        // The cancel grid is looked up under the section, not under the drag panel, so it sits
        // outside the panel that holds the other grids.
        this.BindControl(trSection, ref grid, "Cancel_Barrack_Grid");
        ctrl.CancelGirdList.Add(eGridType.BUILDING, grid);

        // The selected general or building.
        Transform trGeneral = NkUtil.GetChildNoRecursive(trSection, "General_info");
        ctrl.Gameobj_General = trGeneral.gameObject;
        Transform trBasic = NkUtil.GetChildNoRecursive(trGeneral, "Button_Basic");
        ctrl.Gameobj_ButtonBasicInfo = trBasic.gameObject;
        // The HP bar, face, name and remaining time sit under Button_Basic, not directly under
        // General_info.
        this.BindControl(trBasic, ref ctrl.Progress_HPbar, "Foreground_HP");
        this.BindControl(trBasic, ref ctrl.Sprite_Face, "Sprite_Face");
        this.BindControl(trBasic, ref ctrl.Label_GeneralName, "Label_GeneralName");
        this.BindControl(trBasic, ref ctrl.Label_RemainTime, "Label_RemainTime");
        // Each panel is hidden at the end of its own block, so the section opens with nothing
        // selected; General_info itself is left active.
        ctrl.Gameobj_ButtonBasicInfo.SetActive(false);

        Transform trAll = NkUtil.GetChildNoRecursive(trSection, "General_All");
        ctrl.Gameobj_General_All = trAll.gameObject;
        this.BindControl(trAll, ref ctrl.Gird_GeneralAll_Info, "Grid_Info");
        this.BindControl(trAll, ref ctrl.Gird_GeneralAll_Skill, "Grid_Skill");
        ctrl.Gameobj_General_All.SetActive(false);

        // The skill of the selected unit: a click aims it.
        Transform trSkill = NkUtil.GetChildNoRecursive(trGeneral, "GeneralSkill");
        ctrl.Gameobj_GeneralSkill = trSkill.gameObject;
        // Btn_Skill is found twice: here as a Transform for its sprite, gauge and label, and below
        // as the button whose click is wired.
        Transform trBtnSkill = NkUtil.GetChildNoRecursive(trSkill, "Btn_Skill");
        ctrl.Gameobj_BtnSkill = trBtnSkill.gameObject;
        this.BindControl(trBtnSkill, ref ctrl.Sprite_Skill, "Sprite_Skill");
        this.BindControl(trBtnSkill, ref ctrl.fillsprite_generalSkill, "FilledSprite (GaugeBlackBack)");
        this.BindControl(trBtnSkill, ref ctrl.Label_Skill, "Label_Skill");
        UIButtonEx buttonSkill = null;
        this.BindControl(trSkill, ref buttonSkill, "Btn_Skill");
        BindEvent(buttonSkill, OnClickSkillButton);
        // Hiding GeneralSkill also hides the skill button, since the button is its child.
        ctrl.Gameobj_GeneralSkill.SetActive(false);

        // Smart ping: the on/off button, the type choice and its cancel.
        Transform trPing = NkUtil.GetChildNoRecursive(trSection, "SmartPing");
        this.BindControl(trPing, ref ctrl.Button_SmartPing, "Button_SmartPing");
        this.BindControl(trPing, ref ctrl.Trans_SmartPingOn, "SmartPingOn");
        this.BindControl(trPing, ref ctrl.Trans_SelectSmartPing, "SelectSmartPing");
        this.BindControl(ctrl.Trans_SelectSmartPing, ref ctrl.Button_SelectSmartPingCancel, "Button_Cancel");
        this.BindControl(ctrl.Trans_SelectSmartPing, ref ctrl.Trans_SelectSmartPingType, "SelectSmartPingType");
        // Each ping type child is bound twice, once as the button that takes the click and once as
        // the toggle kept in ctrl.
        this.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Button_SmartPingType_Omw, "Button_Omw");
        this.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Toggle_SmartPingType_Omw, "Button_Omw");
        this.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Button_SmartPingType_Warning, "Button_Warning");
        this.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Toggle_SmartPingType_Warning, "Button_Warning");
        this.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Button_SmartPingType_Attack, "Button_Attack");
        this.BindControl(ctrl.Trans_SelectSmartPingType, ref ctrl.Toggle_SmartPingType_Attack, "Button_Attack");
        this.BindControl(trPing, ref ctrl.Trans_SmartPingSystemMessage, "SmartPingSystemMessage");
        // Only the buttons get click handlers; the toggles get none here.
        BindEvent(ctrl.Button_SmartPing, OnClickSmartPing);
        BindEvent(ctrl.Button_SelectSmartPingCancel, OnClickSmartPingCancel);
        BindEvent(ctrl.Button_SmartPingType_Omw, OnClickSmartPingTypeOmw);
        BindEvent(ctrl.Button_SmartPingType_Warning, OnClickSmartPingTypeWarning);
        BindEvent(ctrl.Button_SmartPingType_Attack, OnClickSmartPingTypeAttack);
        // The ping button stays visible, while its on marker, the type choice and the system
        // message start hidden.
        ctrl.Trans_SmartPingOn.gameObject.SetActive(false);
        ctrl.Trans_SelectSmartPing.gameObject.SetActive(false);
        ctrl.Trans_SmartPingSystemMessage.gameObject.SetActive(false);

        // The production rates of the selected general.
        this.BindControl(trSection, ref ctrl.m_tDistribute.Trans_Distribute, "Distribute");
        // Plus, minus and save are found under the Distribute node, and each gets its own handler.
        this.BindControl(ctrl.m_tDistribute.Trans_Distribute, ref ctrl.m_tDistribute.Button_Plus, "Button_Plus");
        this.BindControl(ctrl.m_tDistribute.Trans_Distribute, ref ctrl.m_tDistribute.Button_Minus, "Button_Minus");
        this.BindControl(ctrl.m_tDistribute.Trans_Distribute, ref ctrl.m_tDistribute.Button_Save, "Button_Save");
        BindEvent(ctrl.m_tDistribute.Button_Plus, Onclick_Distribute_Plus);
        BindEvent(ctrl.m_tDistribute.Button_Minus, Onclick_Distribute_Minus);
        BindEvent(ctrl.m_tDistribute.Button_Save, OnClick_Distribute_Save);
        ctrl.m_tDistribute.Trans_Distribute.gameObject.SetActive(false);

        // Deselect.
        Transform trSelectCancel = NkUtil.GetChildNoRecursive(trSection, "SelectCancel");
        ctrl.Gameobj_SelectCancel = trSelectCancel.gameObject;
        this.BindControl(trSelectCancel, ref ctrl.Sprite_Cancel_Face, "Sprite_Face");
        UIButtonEx buttonDeSelect = null;
        // The button is looked up under the section by the name SelectCancel, the same node as
        // trSelectCancel.
        this.BindControl(trSection, ref buttonDeSelect, "SelectCancel");
        BindEvent(buttonDeSelect, OnClickDeSelect);
        ctrl.Gameobj_SelectCancel.SetActive(false);

        // Menu and automatic production.
        this.BindControl(trSection, ref ctrl.Button_Menu, "Button_Menu");
        this.BindControl(trSection, ref ctrl.Button_AutoMake, "Button_AutoMake");
        // The auto make sprite is looked up under the button, not the section.
        this.BindControl(ctrl.Button_AutoMake.transform, ref ctrl.Sprite_AutoMake, "Sprite_AutoMake");
        BindEvent(ctrl.Button_Menu, OnclickMenu);
        BindEvent(ctrl.Button_AutoMake, OnclickAutoMake);

        // The panels of the selected building: the production queue's background and the cancel
        // of a building or research.
        ctrl.Gameobj_AdditionalBg_Unit = NkUtil.GetChildNoRecursive(trSection, "AdditionalBg_Unit").gameObject;
        ctrl.Gameobj_AdditionalBg_Unit.SetActive(false);
        Transform trBuildingCancel = NkUtil.GetChildNoRecursive(trSection, "BuildingCancel");
        ctrl.Gameobj_BuildingCancel = trBuildingCancel.gameObject;
        this.BindControl(trBuildingCancel, ref ctrl.Button_BuildingCanel, "Button_BuildCancel");
        // The cancel button's face sprite and count label are looked up under the button itself.
        this.BindControl(ctrl.Button_BuildingCanel.transform, ref ctrl.Sprite_BuildingCancel, "Sprite_Face");
        this.BindControl(ctrl.Button_BuildingCanel.transform, ref ctrl.Label_BuildingCancel, "Label_Count");
        BindEvent(ctrl.Button_BuildingCanel, OnClickCancel);
        ctrl.Gameobj_BuildingCancel.SetActive(false);

        // The info of the pressed building, unit or skill.
        Transform trSelectedInfo = NkUtil.GetChildNoRecursive(trSection, "SelectedInfo");
        ctrl.GameObj_SelectedInfo = trSelectedInfo.gameObject;
        this.BindControl(trSelectedInfo, ref ctrl.Label_SelectedInfoTitle, "Label_Title");
        this.BindControl(trSelectedInfo, ref ctrl.Label_SelectedInfo, "Label_Info");
        ctrl.GameObj_SelectedInfo.SetActive(false);

        // Removing the selected building.
        this.BindControl(trSection, ref ctrl.Trans_RemoveBuilding, "RemoveBuilding");
        this.BindControl(ctrl.Trans_RemoveBuilding, ref ctrl.Button_RemoveBuilding, "Button_RemoveBuilding");
        this.BindControl(ctrl.Trans_RemoveBuilding, ref ctrl.Sprite_RemoveBuilding, "Sprite_Face");
        this.BindControl(ctrl.Trans_RemoveBuilding, ref ctrl.Label_RemoveBuilding, "Label_RemoveBuilding");
        // Label_RemoveBuilding is bound twice, as the text and as its blink, so both act on the
        // same node.
        this.BindControl(ctrl.Trans_RemoveBuilding, ref ctrl.Blink_RemoveBuilding, "Label_RemoveBuilding");
        BindEvent(ctrl.Button_RemoveBuilding, OnClickRemoveBuilding);
        ctrl.Trans_RemoveBuilding.gameObject.SetActive(false);

        // The minimap, shown and hidden with the command sections.
        ctrl.GameObj_Minimap = NkUtil.GetChildNoRecursive(trSection, "MiniMap").gameObject;

        // Stored last: until this line _bottomLeftCtrl still holds whatever it held before, so
        // anything that reads it earlier sees the old set.
        _bottomLeftCtrl = ctrl;
    }

    /// <summary>
    /// The local player is out of the battle: production and aiming stop and the command sections
    /// close; the map and the top bar stay for watching the rest.
    /// </summary>
    public void GameOver()
    {
        // Both auto production flags are cleared, the magic update callback is set to null, and
        // the effect on magicUseObj is turned off, all before any panel is hidden.
        IsAutoMake = false;
        CanUnitAutoMake = false;
        UpdateUnitUseMagic = null;
        DisableMagicUseEffect(magicUseObj);

        // Only the grids' drag panel and the general panel of this section go off; the minimap,
        // menu and ping controls stay active, while TOP_RIGHT goes off as a whole section.
        _bottomLeftCtrl._scrollView.gameObject.SetActive(false);
        _bottomLeftCtrl.Gameobj_General.SetActive(false);
        _goSectionList[eSection.TOP_RIGHT].SetActive(false);
    }
}

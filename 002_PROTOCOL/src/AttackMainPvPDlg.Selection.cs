/*
 * Handles player input and HUD state for a PvP battle dialog: cycling and drag-selecting mechanic
 * units, toggling smart-ping mode and its type buttons, jumping to or selecting a palace building,
 * building the multi-select info and skill panels for selected generals, and sending build-cancel
 * and demolish requests. Most handlers fetch the camera controller through GlobalFunc.GetCamera,
 * stop when DisableClientControl is set, and store it in the shared cam field. The index lookups
 * and selection checks later read that field. Selection flows through the camera's
 * single-selection object and its selection list, while the all-select panels keep their own copy
 * in ui_select_list and redraw from it. Server requests are stamped two simulation frames ahead,
 * and in solo play the same command is also queued directly into the local simulator.
 */
using System.Collections.Generic;
using ValtaNix;
using Simulator;
using UnityEngine;

public partial class AttackMainPvPDlg : UIForm
{
	/// <summary>
	/// Press handler for the mechanic button: it makes sure something is selected, then starts a
	/// mechanic drag by setting the drag flags and spawning the trail. In practice rooms, any entry
	/// in the quest's select-limit list blocks it. With no mechanics there is nothing to drag, so
	/// it returns.
	/// </summary>
	void OnPressMechanicSelect()
	{
        cam = GlobalFunc.GetCamera();
        if (cam.DisableClientControl == true)
        {
            return;
        }
        if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_PRACTICE)
        {
            List<int> selectLimitList = NrTSingleton<QuestManager>.Instance.GetSelectLimitList();
            if (selectLimitList.Count > 0)
            {
                return;
            }
        }

        if (player.GetMechanicList().Count <= 0)
        {
            return;
        }
        // Three cases. With no single selection and an empty group, it picks the next mechanic.
        // With no single selection but a group, it re-picks only when the group's first entry is a
        // unit whose unitInfo.Type is not 4. Otherwise the single selection becomes the sole
        // selected object. If the group's first entry is null, nothing is re-picked and the drag
        // starts on the current group.
        List<GameObject> selectGameObjList = cam.Get_SelectGameObjList();
        if (cam.SelectGameObject == null)
        {
            if (selectGameObjList.Count <= 0)
            {
                if (!MechanicSelect())
                {
                    return;
                }
            }
            else
            {
                TUnitObj tUnitObj = (selectGameObjList[0] != null) ? selectGameObjList[0].GetComponent<UnitController>().obj : null;
                if (tUnitObj != null && tUnitObj.unitInfo.Type != 4 && !MechanicSelect())
                {
                    return;
                }
            }
        }
        else
        {
            // Clearing first and then adding leaves the selection list holding exactly the
            // camera's current SelectGameObject.
            cam.DeSelect_AllObj();
            cam.Select_SelObj(cam.SelectGameObject, true);
            cam.Add_SelectGameObj(cam.SelectGameObject);
        }
        // Only the mechanic drag flag stays on, so both general drag modes are off while the trail
        // is drawn.
        this.isMechanicDrag = true;
        this.isAllGeneralDrag = false;
        this.isGeneralDrag = false;
        this.MakeLineRenderer();
    }

	/// <summary>
	/// Round-robin picker: click_mechanic_count is the index of the next mechanic to select, and it
	/// wraps to 0 once it reaches the list size. With three mechanics and the counter at 3, it
	/// resets to 0, picks mechanic 0 and leaves the counter at 1. It returns false only when
	/// control is disabled or the list is empty, and in the empty case the counter is reset too.
	/// </summary>
	bool MechanicSelect()
	{
		this.cam = GlobalFunc.GetCamera();
        if (cam.DisableClientControl == true)
        {
            return false;
        }
		if (this.player.GetMechanicList().Count <= 0)
		{
			this.click_mechanic_count = 0;
			return false;
		}
		if (this.click_mechanic_count >= this.player.GetMechanicList().Count)
		{
			this.click_mechanic_count = 0;
		}
		this.cam = GlobalFunc.GetCamera();
		this.mechanic_select_unit = this.player.GetMechanicList()[this.click_mechanic_count++];
		// The simulator unit is mapped to its viewer by ID, and the viewer's base GameObject
		// becomes the camera's single selection.
		GameObject gameObject = BattleRoomViewer.Instance.GetUnit(this.mechanic_select_unit.ID).get_obj().baseGO;
		this.cam.SelectGameObject = gameObject;
		// The selection visuals are rebuilt when the picked object differs from the last one, or
		// when a group selection exists that must collapse to this one object. Picking the same
		// object again with an empty group leaves the visuals as they are.
		if (this.cam.Pre_SelectGameObject != this.cam.SelectGameObject || this.cam.GetCount_SelectGameObjList() > 0)
		{
			this.cam.DeSelect_PreSelObj();
			this.cam.Pre_SelectGameObject = this.cam.SelectGameObject;
			if (this.cam.SelectGameObject != null)
			{
				this.cam.DeSelect_AllObj();
				this.cam.Select_SelObj(this.cam.SelectGameObject, true);
				this.cam.Add_SelectGameObj(this.cam.SelectGameObject);
			}
		}
		return true;
	}

	/// <summary>
	/// Release handler: a release that ends a drag does nothing. Otherwise it advances to the next
	/// mechanic through MechanicSelect, centres the camera on that unit's x and z position, and
	/// clears the mechanic drag flag.
	/// </summary>
	void OnReleaseMechanicSelect()
    {
        if (this.isMechanicDraging)
        {
            return;
        }
        if (!this.MechanicSelect())
        {
            return;
        }
        if (this.mechanic_select_unit != null)
        {
            this.cam.SetCameraPos(this.mechanic_select_unit.Pos.x, this.mechanic_select_unit.Pos.z);
        }
        this.isMechanicDrag = false;
    }

	/// <summary>
	/// Toggles smart-ping mode. The quest click counter rises on every toggle, both on and off.
	/// </summary>
	public void OnClickSmartPing()
    {
        this.cam = GlobalFunc.GetCamera();
        if (this.cam.DisableClientControl == true)
        {
            return;
        }

        this.m_bSmartPing = !this.m_bSmartPing;
        this.quest_ClickCount_SmartPing++;

        this._bottomLeftCtrl.Trans_SmartPingOn.gameObject.SetActive(this.m_bSmartPing);

        this._bottomLeftCtrl.Trans_SelectSmartPing.gameObject.SetActive(this.m_bSmartPing);

        this.SetSmartPingType(this.m_bSmartPing);

        // Turning the mode on starts in the attack ping type and the ready state. Allowing none
        // and clearing all three type toggles leaves no type button shown as chosen until the
        // player picks one.
        if (this.m_bSmartPing)
        {
            SmartPingManager.Instance.SetPingType(SmartPingManager.ePingType.PT_ATTACK);
            SmartPingManager.Instance.SetPingState(SmartPingManager.ePingState.PS_READY);
            this._bottomLeftCtrl.Toggle_SmartPingType_Omw.optionCanBeNone = this.m_bSmartPing;
            this._bottomLeftCtrl.Toggle_SmartPingType_Warning.optionCanBeNone = this.m_bSmartPing;
            this._bottomLeftCtrl.Toggle_SmartPingType_Attack.optionCanBeNone = this.m_bSmartPing;
            this._bottomLeftCtrl.Toggle_SmartPingType_Omw.value = !this.m_bSmartPing;
            this._bottomLeftCtrl.Toggle_SmartPingType_Warning.value = !this.m_bSmartPing;
            this._bottomLeftCtrl.Toggle_SmartPingType_Attack.value = !this.m_bSmartPing;
        }
        else
        {
            // Turning the mode off only resets the ping state; the ping type set earlier is left
            // as it was.
            SmartPingManager.Instance.SetPingState(SmartPingManager.ePingState.PS_NONE);
        }
    }

    /// <summary>
    /// Shows or hides the panel that holds the three ping type buttons.
    /// </summary>
    public void SetSmartPingType(bool bActive)
    {
        this._bottomLeftCtrl.Trans_SelectSmartPingType.gameObject.SetActive(bActive);
    }

    /// <summary>
    /// Each type button shows the system-message panel and changes only the ping type, not the ping
    /// state set when the mode was switched on.
    /// </summary>
    void OnClickSmartPingTypeOmw()
    {
        this._bottomLeftCtrl.Trans_SmartPingSystemMessage.gameObject.SetActive(true);
        SmartPingManager.Instance.SetPingType(SmartPingManager.ePingType.PT_ON_MY_WAY);
    }

    void OnClickSmartPingTypeWarning()
    {
        this._bottomLeftCtrl.Trans_SmartPingSystemMessage.gameObject.SetActive(true);
        SmartPingManager.Instance.SetPingType(SmartPingManager.ePingType.PT_WARNING);
    }

    void OnClickSmartPingTypeAttack()
    {
        this._bottomLeftCtrl.Trans_SmartPingSystemMessage.gameObject.SetActive(true);
        SmartPingManager.Instance.SetPingType(SmartPingManager.ePingType.PT_ATTACK);
    }

    /// <summary>
    /// Hides the type panel, then reuses the toggle, so from the on state it flips the mode off and
    /// sets the ping state to PS_NONE. The toggle also sets the type panel's visibility again from
    /// the new mode.
    /// </summary>
    void OnClickSmartPingCancel()
    {
        this._bottomLeftCtrl.Trans_SelectSmartPingType.gameObject.SetActive(false);
        OnClickSmartPing();
    }

    /// <summary>
    /// Builds the drag trail. It loads the trail prefab by path, instantiates a new copy into
    /// go_trailer on each call, and caches its direct children dm_trail (the LineRenderer) and
    /// Trail (the head). The drag's start point is the terrain point under the current input
    /// position, written into startPos.
    /// </summary>
    void MakeLineRenderer()
    {
        MainCameraController.Show_CameraPASSUI(true);
        this.cam = GlobalFunc.GetCamera();
        string text = "ArtResources/Effects/eff_trail/Trail_general";
        UnityEngine.Object @object = TsLoaderManager.Instance.Load_Object(text, TsLoadRequest.LoadType.None);
        this.go_trailer = (UnityEngine.Object.Instantiate(@object) as GameObject);
        Transform childNoRecursive = NkUtil.GetChildNoRecursive(this.go_trailer.transform, "dm_trail");
        this.line_renderer = childNoRecursive.GetComponent<LineRenderer>();
        this.line_renderer.gameObject.SetActive(true);
        this.trans_head = NkUtil.GetChildNoRecursive(this.go_trailer.transform, "Trail");
        this.trans_head.gameObject.SetActive(true);
        Vector3 inputPoint = this.cam.GetInputPoint();
        MainCameraController.PickTerrain(inputPoint, out this.startPos);
    }

    /// <summary>
    /// Shows or hides the top-right mechanic selection object.
    /// </summary>
    public void ActiveMechanicBtn(bool active)
    {
        AttackMainPvPDlg.TopRightCtrl topRightCtrl = this._topRightCtrl;
        topRightCtrl.Gameobj_SelectMechanic.SetActive(active);
    }

    /// <summary>
    /// Palace button: handles the first building in GetBuildingList(15) that has a viewer and that
    /// this method can act on. If that building is the selected one, the camera moves to its
    /// centre; if the camera is already exactly there, the loop moves on to the next building
    /// instead. Otherwise the building is selected through SelectPvPBuilding and selObj is cleared.
    /// The break after either branch means at most one building is handled per click.
    /// </summary>
    void OnClickMyPalaceBtn()
    {
        this.cam = GlobalFunc.GetCamera();
        if (this.cam.DisableClientControl == true)
        {
            return;
        }

        this.cam = GlobalFunc.GetCamera();
        List<Simulator.BattleUnit> buildingList = this.player.GetBuildingList(15);
        for (int i = 0; i < buildingList.Count; i++)
        {
            BattleUnitViewer unit = BattleRoomViewer.Instance.GetUnit(buildingList[i].ID);
            if (unit == null)
            {
                continue;
            }
            if (unit.get_obj() == NrTSingleton<TSelectBuildingManager>.Instance.SelectObj)
            {
                // The position match uses exact float equality on x and z and ignores y, so any
                // small offset counts as elsewhere and the camera is moved.
                if (this.cam.GetCameraPos().x == buildingList[i].CenterPos.x)
                {
                    if (this.cam.GetCameraPos().z == buildingList[i].CenterPos.z)
                    {
                        continue;
                    }
                }
                this.cam.SetCameraPos(buildingList[i].CenterPos.x, buildingList[i].CenterPos.z);
            }
            else
            {
                // Entries whose view object is not a TBuildingObj are skipped, and the search
                // continues with the next building.
                TBuildingObj tBuildingObj = unit.get_obj() as TBuildingObj;
                if (tBuildingObj == null)
                {
                    continue;
                }
                this.selObj = null;
                tBuildingObj.SelectPvPBuilding();
                this.cam.SetBeforeLandingTouch(false);
            }
            break;
        }
    }

    /// <summary>
    /// Returns the position in the camera's selection list of the first entry whose unit kind
    /// equals _kind, or -1 when cam is null or nothing matches. Null entries and entries without a
    /// UnitController or unit object are skipped, but they still count toward the index, so the
    /// result indexes the list as it stands.
    /// </summary>
    int GetSelectUnitIndexbyKind(int _kind)
    {
        if (this.cam == null)
        {
            return -1;
        }
        List<GameObject> selectGameObjList = this.cam.Get_SelectGameObjList();
        for (int i = 0; i < selectGameObjList.Count; i++)
        {
            if (selectGameObjList[i] == null)
            {
                continue;
            }
            UnitController component = selectGameObjList[i].GetComponent<UnitController>();
            // These null checks use Unity's overloaded comparison, so destroyed components are
            // skipped as well.
            if (!(component == null))
            {
                if (!(component.obj == null))
                {
                    int kind = component.obj.kind;
                    if (kind == _kind)
                    {
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Same search as GetSelectUnitIndexbyKind, but it matches the unit's ID; -1 means no match or
    /// no camera.
    /// </summary>
    int GetSelectUnitIndexbyID(short unit_id)
    {
        if (this.cam == null)
        {
            return -1;
        }
        List<GameObject> selectGameObjList = this.cam.Get_SelectGameObjList();
        for (int i = 0; i < selectGameObjList.Count; i++)
        {
            if (selectGameObjList[i] == null)
            {
                continue;
            }
            UnitController component = selectGameObjList[i].GetComponent<UnitController>();
            if (!(component == null))
            {
                if (!(component.obj == null))
                {
                    short iD = component.obj.ID;
                    if (iD == unit_id)
                    {
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Decides whether the all-general selection needs rebuilding. It returns true when
    /// isGeneralChange is pending, or when the current and previous selection lists differ in
    /// length. It also returns true when any non-null entry differs from the previous entry at the
    /// same index or is not a general, or when the selection size differs from general_list. For
    /// example, three generals selected in the same order as before, with no pending change, give
    /// false. Any true result consumes isGeneralChange.
    /// </summary>
    bool GeneralSelectUI_UpdateCheck(List<Simulator.BattleUnit> general_list)
    {
        bool result = false;
        List<GameObject> selectGameObjList = this.cam.Get_SelectGameObjList();
        List<GameObject> prevSelectGameObjList = this.cam.Get_Prev_SelectGameObjList();
        if (this.isGeneralChange)
        {
            result = true;
        }
        if (selectGameObjList.Count == prevSelectGameObjList.Count)
        {
            // prevSelectGameObjList is indexed only inside this branch, where both lists have the
            // same length, so i stays in range.
            for (int i = 0; i < selectGameObjList.Count; i++)
            {
                if (!(selectGameObjList[i] == null))
                {
                    if (!(selectGameObjList[i] == prevSelectGameObjList[i]))
                    {
                        result = true;
                        break;
                    }
                    UnitController component = selectGameObjList[i].GetComponent<UnitController>();
                    if (!(component == null))
                    {
                        if (!(component.obj == null))
                        {
                            int kind = component.obj.kind;
                            if (!GameDef.IsGeneral(kind))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            result = true;
        }
        if (general_list.Count != selectGameObjList.Count)
        {
            result = true;
        }
        if (result)
        {
            this.isGeneralChange = false;
        }
        return result;
    }

    /// <summary>
    /// Selects all of the player's generals as a group. The single selection is dropped before the
    /// check, so it is cleared even when the group is unchanged. The group is rebuilt only when
    /// GeneralSelectUI_UpdateCheck reports a change.
    /// </summary>
    void AllGeneralSelect()
    {
        this.cam = GlobalFunc.GetCamera();
        List<Simulator.BattleUnit> generalList = this.player.GetGeneralList();
        if (generalList.Count < 1)
        {
            return;
        }
        this.cam.DeSelect_SelObj();
        if (!this.GeneralSelectUI_UpdateCheck(generalList))
        {
            return;
        }
        this.cam.DeSelect_AllObj();
        this.cam.GroupSelect(generalList);
    }

    /// <summary>
    /// Opens the multi-select panel. It needs at least two selected units after subtracting the
    /// player's deceived generals: three selected with two deceived gives 1, and it returns. The
    /// list is copied into ui_select_list so that later deselect and refresh calls redraw from it.
    /// The single-general skill and scroll views are hidden in favour of the all-general panel.
    /// </summary>
    public void Open_AllSelect_UI(List<Simulator.BattleUnit> sel_list)
    {
        if (sel_list.Count - this.player.Deceived_GeneralList.Count < 2)
        {
            return;
        }
        this.ui_select_list.Clear();
        for (int i = 0; i < sel_list.Count; i++)
        {
            this.ui_select_list.Add(sel_list[i]);
        }
        this._bottomLeftCtrl.Gameobj_GeneralSkill.SetActive(false);
        this._bottomLeftCtrl._scrollView.gameObject.SetActive(false);
        this._bottomLeftCtrl.Gameobj_General_All.SetActive(true);
        UIGrid gird_GeneralAll_Info = this._bottomLeftCtrl.Gird_GeneralAll_Info;
        UIGrid gird_GeneralAll_Skill = this._bottomLeftCtrl.Gird_GeneralAll_Skill;
        UnityEngine.Object @object = this.Load_Non_Instantiate("Interface/PvPGeneral_MultiInfo", "UI Root (2D)", TsLoadRequest.LoadType.None);
        GameObject gameObject = @object as GameObject;
        UnityEngine.Object object2 = this.Load_Non_Instantiate("Interface/PvPGeneralSkill", "UI Root (2D)", TsLoadRequest.LoadType.None);
        GameObject gameObject2 = object2 as GameObject;
        // While a grid has fewer than four children, each call adds three more prefab copies, so
        // an empty grid gets three slots. Slots beyond the selection are hidden by the update
        // methods, not removed.
        if (gird_GeneralAll_Info.transform.childCount < 4)
        {
            for (int j = 0; j < 3; j++)
            {
                NGUITools.AddChild(gird_GeneralAll_Info.gameObject, gameObject);
            }
        }
        if (gird_GeneralAll_Skill.transform.childCount < 4)
        {
            for (int k = 0; k < 3; k++)
            {
                NGUITools.AddChild(gird_GeneralAll_Skill.gameObject, gameObject2);
            }
        }
        this.update_all_select_ui(sel_list);
    }

    /// <summary>
    /// Drops one unit from the stored selection and redraws both panels from the units that remain.
    /// </summary>
    public void update_deselect_ui(Simulator.BattleUnit _unit)
    {
        if (this.ui_select_list == null)
        {
            return;
        }
        this.ui_select_list.Remove(_unit);
        this.update_all_select_ui(this.ui_select_list);
    }

    /// <summary>
    /// Redraws both panels from the stored selection.
    /// </summary>
    public void update_all_select_ui()
    {
        if (this.ui_select_list == null)
        {
            return;
        }
        this.update_all_select_ui(this.ui_select_list);
    }

    /// <summary>
    /// The info and skill grids are filled from the same list, so slot i in each grid describes the
    /// same unit.
    /// </summary>
    public void update_all_select_ui(List<Simulator.BattleUnit> sel_list)
    {
        this.update_all_select_info_ui(sel_list);
        this.update_all_select_skill_ui(sel_list);
    }

    /// <summary>
    /// Fills each info slot with the unit's portrait sprite, localized name, HP bar and level.
    /// Portrait names follow Pot_{code}_attackMain and the level label follows Lv.{level}. The code
    /// comes from the unit table for this room type, and the level comes from MyInfoManager.
    /// </summary>
    private void update_all_select_info_ui(List<Simulator.BattleUnit> sel_list)
    {
        if (this.player == null || sel_list == null)
        {
            return;
        }
        UIGrid gird_GeneralAll_Info = this._bottomLeftCtrl.Gird_GeneralAll_Info;
        for (int i = 0; i < gird_GeneralAll_Info.transform.childCount; i++)
        {
            Transform child = gird_GeneralAll_Info.transform.GetChild(i);
            // Slots past the end of the selection are hidden. Slot i reads sel_list[i], so a
            // deceived unit hides only its own slot.
            if (i >= sel_list.Count)
            {
                child.gameObject.SetActive(false);
            }
            else
            {
                Simulator.BattleUnit battleUnit = sel_list[i];
                // The sliced all-select button is only switched on here, whenever a general sits
                // in a selection of more than two units; this method never switches it off.
                if (GameDef.IsGeneral(battleUnit.Kind) && sel_list.Count > 2)
                {
                    this._topRightCtrl.Gameobj_AllSelcetButton_Sliced.SetActive(true);
                }
                if (battleUnit == null)
                {
                    child.gameObject.SetActive(false);
                }
                else if (battleUnit.bedeceived)
                {
                    child.gameObject.SetActive(false);
                }
                else
                {
                    int kind = battleUnit.Kind;
                    BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, SimBattleStage.battleRoom.Type);
                    child.gameObject.SetActive(true);
                    UISprite uISprite = null;
                    this.BindControl<UISprite>(child, ref uISprite, "Sprite_Face", 0);
                    uISprite.spriteName = string.Format("Pot_{0}_attackMain", nrUnitInfo.Code);
                    UILabel uILabel = null;
                    this.BindControl<UILabel>(child, ref uILabel, "Label_GeneralName", 0);
                    string text = NTextManager.Instance.GetText(nrUnitInfo.NameLangType, nrUnitInfo.NameLangIDX, string.Empty);
                    uILabel.text = text;
                    UIProgressBar uIProgressBar = null;
                    this.BindControl<UIProgressBar>(child, ref uIProgressBar, "Foreground_HP", 0);
                    // HP bars are registered once per slot index; a later unit in the same slot
                    // reuses the bar registered first.
                    if (!this.generalallselect_hpbar_list.ContainsKey(i))
                    {
                        this.generalallselect_hpbar_list.Add(i, uIProgressBar);
                    }
                    UILabel uILabel2 = null;
                    this.BindControl<UILabel>(child, ref uILabel2, "Label_GeneralLv.", 0);
                    PVP_REINFORCEMENT_INFO info = NrTSingleton<MyInfoManager>.Instance.GetInfo(kind);
                    uILabel2.text = string.Format("Lv.{0}", info.Level);
                }
            }
        }
        gird_GeneralAll_Info.Reposition();
    }

    /// <summary>
    /// Fills each skill slot with a button bound to OnClickSkillButton, carrying the unit as its
    /// data. Slots for null or deceived units, and for units with no usable magic, are hidden.
    /// </summary>
    private void update_all_select_skill_ui(List<Simulator.BattleUnit> sel_list)
    {
        if (this.player == null || sel_list == null)
        {
            return;
        }
        UIGrid gird_GeneralAll_Skill = this._bottomLeftCtrl.Gird_GeneralAll_Skill;
        for (int i = 0; i < gird_GeneralAll_Skill.transform.childCount; i++)
        {
            Transform child = gird_GeneralAll_Skill.transform.GetChild(i);
            // This is the count of selected units that are not deceived. When it is exactly 1, the
            // shown unit's view object becomes selObj.
            int num = sel_list.Count - this.player.Deceived_GeneralList.Count;
            if (i >= sel_list.Count)
            {
                child.gameObject.SetActive(false);
            }
            else
            {
                Simulator.BattleUnit battleUnit = sel_list[i];
                if (battleUnit == null)
                {
                    child.gameObject.SetActive(false);
                }
                else if (battleUnit.bedeceived)
                {
                    child.gameObject.SetActive(false);
                }
                else
                {
                    if (num == 1)
                    {
                        this.selObj = BattleRoomViewer.Instance.GetUnit(battleUnit.ID).get_obj();
                    }
                    child.gameObject.SetActive(true);
                    int kind = battleUnit.Kind;
                    BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, SimBattleStage.battleRoom.Type);
                    BaseTable.NrMagicInfo useMagicInfo = battleUnit.GetUseMagicInfo();
                    if (useMagicInfo == null)
                    {
                        child.gameObject.SetActive(false);
                    }
                    else
                    {
                        UIButtonEx uIButtonEx = null;
                        this.BindControl<UIButtonEx>(child, ref uIButtonEx, "Btn_Skill", 0);
                        uIButtonEx.option = UIButton.ButtonOptions.PlaySoundEffect;
                        this.BindEvent(uIButtonEx, new EventDelegate.Callback(this.OnClickSkillButton));
                        uIButtonEx.data = battleUnit;
                        UIFilledSprite uIFilledSprite = null;
                        this.BindControl<UIFilledSprite>(uIButtonEx.transform, ref uIFilledSprite, "FilledSprite (GaugeBlackBack)", 0);
                        // The cooldown fill is registered once per slot and starts at 0 only on
                        // that first registration; later redraws keep whatever fill it has.
                        if (!this.allselect_skillcooltime_list.ContainsKey(i))
                        {
                            this.allselect_skillcooltime_list.Add(i, uIFilledSprite);
                            uIFilledSprite.fillAmount = 0f;
                        }
                        UISprite uISprite = null;
                        this.BindControl<UISprite>(uIButtonEx.transform, ref uISprite, "Sprite_Skill", 0);
                        UILabel uILabel = null;
                        this.BindControl<UILabel>(uIButtonEx.transform, ref uILabel, "Label_SkillName", 0);
                        // The shuttle get-off skill shows the portrait of the first ridden vehicle
                        // that is controllable and moves by air, taken from the attack portrait
                        // atlas. If no vehicle qualifies, the sprite and label keep their previous
                        // contents. Other skills use the item icon atlas and the magic's own image
                        // name.
                        if (useMagicInfo.MAGIC_NAME == "shuttle_GetOff")
                        {
                            for (int j = 0; j < battleUnit.vehicleRide.Count; j++)
                            {
                                if (battleUnit.vehicleRide[j].Info.canControl > 0 && battleUnit.vehicleRide[j].moveType == BaseTable.NrUnitInfo.eMoveType.AIR)
                                {
                                    uISprite.atlas = this.atlas_NewImageAtlasAttack;
                                    // m_sbTempString is a shared builder, so it is cleared before
                                    // each use.
                                    this.m_sbTempString.Length = 0;
                                    uISprite.spriteName = this.m_sbTempString.AppendFormat("Pot_{0}_attackMain", battleUnit.vehicleRide[j].Info.Code).ToString();
                                    uILabel.text = NTextManager.Instance.GetText(useMagicInfo.NAME_LANG_TYPE, useMagicInfo.NAME_LANG_IDX, string.Empty);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            uISprite.atlas = this.atlas_IconItemAtlas;
                            uISprite.spriteName = useMagicInfo.MAGIC_IMAGE;
                            uILabel.text = NTextManager.Instance.GetText(useMagicInfo.NAME_LANG_TYPE, useMagicInfo.NAME_LANG_IDX, string.Empty);
                        }
                    }
                }
            }
        }
        gird_GeneralAll_Skill.Reposition();
    }

    /// <summary>
    /// Shows the build-cancel button for a building kind. The building table type defaults to RTS
    /// when there is no battle room and otherwise follows the room type. The kind is stored on the
    /// button so OnClickCancel can read it back. The sprite name uses the lower-cased building code
    /// and a two-digit 1, so a code of ABC gives Body_abc_01.
    /// </summary>
    public void Init_Button_BuildCancel(int _kind)
    {
        this.InitGridList(AttackMainPvPDlg.eGridType.DEFAULT);
        AttackMainPvPDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrl;
        bottomLeftCtrl.Gameobj_BuildingCancel.SetActive(true);
        BaseTable.NrBuildingInfoType infoType = BaseTable.NrBuildingInfoType.RTS;
        if (SimBattleStage.battleRoom != null)
        {
            infoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        }
        BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(_kind, infoType);
        bottomLeftCtrl.Button_BuildingCanel.data = _kind;
        this.m_sbTempString.Length = 0;
        string strSpriteBuildingCancel = this.m_sbTempString.AppendFormat("Body_{0}_{1:D2}", nrBuildingInfo.Code.ToLower(), 1).ToString();
        bottomLeftCtrl.Sprite_BuildingCancel.spriteName = strSpriteBuildingCancel;
        bottomLeftCtrl.Label_BuildingCancel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the same cancel button for a tech. When isShow is false it hides the button and stops;
    /// otherwise it sets the tech's image and stores its kind.
    /// </summary>
    public void Show_Button_TechCancel(int _kind, bool isShow)
    {
        AttackMainPvPDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrl;
        bottomLeftCtrl.Gameobj_BuildingCancel.SetActive(isShow);
        if (isShow == false)
        {
            return;
        }
        BaseTable.NrPvpTech nrPvpTech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);
        bottomLeftCtrl.Button_BuildingCanel.data = _kind;
        bottomLeftCtrl.Sprite_BuildingCancel.spriteName = nrPvpTech.imageName;
        bottomLeftCtrl.Label_BuildingCancel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tech cancel button tied to one building: it acts only when selObj is set and its ID equals
    /// buildingID, so updates for other buildings leave the button alone.
    /// </summary>
    public void Show_MultiTech_CancelButton(long buildingID, int _kind, bool isShow)
    {
        if (this.selObj == null)
        {
            return;
        }
        if (this.selObj.ID != buildingID)
        {
            return;
        }
        AttackMainPvPDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrl;
        bottomLeftCtrl.Gameobj_BuildingCancel.SetActive(isShow);
        if (isShow == false)
        {
            return;
        }
        BaseTable.NrPvpTech nrPvpTech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);
        bottomLeftCtrl.Button_BuildingCanel.data = _kind;
        bottomLeftCtrl.Sprite_BuildingCancel.spriteName = nrPvpTech.imageName;
        bottomLeftCtrl.Label_BuildingCancel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancel button handler: reads the kind that the Init and Show methods stored in the button's
    /// data, and cancels it on the building selected in TSelectBuildingManager. Nothing happens
    /// when no building is selected.
    /// </summary>
    void OnClickCancel()
    {
        GameObject gameObject = UIButtonEx.current.gameObject;
        UIButtonEx component = gameObject.GetComponent<UIButtonEx>();
        int num = (int)component.data;
        TBaseObj selectObj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        if (selectObj == null)
        {
            return;
        }
        this._bottomLeftCtrl.Gameobj_BuildingCancel.SetActive(false);
        BaseTable.NrBuildingInfoType infoType = BaseTable.NrBuildingInfoType.RTS;
        if (SimBattleStage.battleRoom != null)
        {
            infoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        }
        BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(num, infoType);
        // Type is 0 when the kind is found in the building table for this room and 1 otherwise.
        // The tech cancel methods store tech kinds in the same button data.
        byte type = (nrBuildingInfo != null) ? (byte)0 : (byte)1;
        PROTOCOL.GAME.GS_PVP_BUILD_CANCEL_REQ gS_PVP_BUILD_CANCEL_REQ = new PROTOCOL.GAME.GS_PVP_BUILD_CANCEL_REQ();
        gS_PVP_BUILD_CANCEL_REQ.Type = type;
        gS_PVP_BUILD_CANCEL_REQ.i32RoomID = SimBattleStage.battleRoom.RoomID;
        gS_PVP_BUILD_CANCEL_REQ.i64BuildID = selectObj.ID;
        gS_PVP_BUILD_CANCEL_REQ.i32TechKind = num;
        // The command is stamped two simulation frames ahead, and the solo-play message below uses
        // the same frame number.
        gS_PVP_BUILD_CANCEL_REQ.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BUILD_CANCEL_REQ, gS_PVP_BUILD_CANCEL_REQ);
        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgBuildCancle(SimBattleStage.simulator.curSimFrame + 2, type, selectObj.ID, num));
        }
        // Only buildings have a state to reset; the state goes back to BS_NONE right after the
        // request is sent.
        if (selectObj is TBuildingObj)
        {
            TBuildingObj tBuildingObj = selectObj as TBuildingObj;
            tBuildingObj.SetBuildingState(TBuildingObj.eBuildingState.BS_NONE);
        }
    }

    /// <summary>
    /// Shows or hides the remove-building button and sets its sprite. In practice rooms, while
    /// IsQuestControl_RemoveBuilding is set, the call is ignored.
    /// </summary>
    public void ShowRemoveBuilding(bool bActive, string strSpriteName = "")
    {
        if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_PRACTICE && this.IsQuestControl_RemoveBuilding)
        {
            return;
        }
        this._bottomLeftCtrl.Trans_RemoveBuilding.gameObject.SetActive(bActive);
        this.SetRemoveBuildingSprite(strSpriteName);
    }

    /// <summary>
    /// This overload sets the building's own state instead of the button: BS_REMOVE when active and
    /// BS_NONE otherwise. It has the same practice-room guard, and a null building does nothing.
    /// </summary>
    public void ShowRemoveBuilding(TBuildingObj BuildingObj, bool bActive)
    {
        if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVP_PRACTICE && this.IsQuestControl_RemoveBuilding)
        {
            return;
        }
        if (BuildingObj != null)
        {
            if (bActive)
            {
                BuildingObj.SetBuildingState(TBuildingObj.eBuildingState.BS_REMOVE);
            }
            else
            {
                BuildingObj.SetBuildingState(TBuildingObj.eBuildingState.BS_NONE);
            }
        }
    }

    /// <summary>
    /// Switches the remove button label between two Interface text entries and makes it blink only
    /// while active.
    /// </summary>
    public void SetRemoveBuildingState(bool bActive)
    {
        string text = string.Empty;
        string key = string.Empty;
        if (bActive)
        {
            key = "1403";
        }
        else
        {
            key = "1404";
        }
        text = NTextManager.Instance.GetText("Interface", key, string.Empty);
        this._bottomLeftCtrl.Label_RemoveBuilding.text = text;
        this._bottomLeftCtrl.Blink_RemoveBuilding.enabled = bActive;
    }

    private void SetRemoveBuildingSprite(string strSpritename)
    {
        this._bottomLeftCtrl.Sprite_RemoveBuilding.spriteName = strSpritename;
    }

    /// <summary>
    /// Changes the distribute panel only when the panel exists and its hierarchy activity differs
    /// from the request.
    /// </summary>
    public void ShowDistribute(bool bActive)
    {
        if (this._bottomLeftCtrl.m_tDistribute.Trans_Distribute != null && this._bottomLeftCtrl.m_tDistribute.Trans_Distribute.gameObject.activeInHierarchy != bActive)
        {
            this._bottomLeftCtrl.m_tDistribute.Trans_Distribute.gameObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// The remove button toggles demolition. If the selected building is already in BS_REMOVE, it
    /// sends a cancel through RemoveBuildingCancel; otherwise it sends a Type 0 remove request for
    /// the selected object. Selections that are not buildings still get the remove request.
    /// </summary>
    void OnClickRemoveBuilding()
    {
        this.cam = GlobalFunc.GetCamera();
        if (this.cam.DisableClientControl == true)
        {
            return;
        }

        TBaseObj selectObj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        if (selectObj == null)
        {
            return;
        }

        TBuildingObj tBuildingObj = null;
        if (selectObj is TBuildingObj)
        {
            tBuildingObj = (selectObj as TBuildingObj);
        }
        if (tBuildingObj != null && tBuildingObj.GetBuildingState() == TBuildingObj.eBuildingState.BS_REMOVE)
        {
            this.RemoveBuildingCancel(tBuildingObj);
            return;
        }
        PROTOCOL.GAME.GS_PVP_BUILD_REMOVE_REQ gS_PVP_BUILD_REMOVE_REQ = new PROTOCOL.GAME.GS_PVP_BUILD_REMOVE_REQ();
        gS_PVP_BUILD_REMOVE_REQ.i32RoomID = SimBattleStage.battleRoom.RoomID;
        gS_PVP_BUILD_REMOVE_REQ.i32BuildID = selectObj.ID;
        gS_PVP_BUILD_REMOVE_REQ.Type = 0;
        gS_PVP_BUILD_REMOVE_REQ.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BUILD_REMOVE_REQ, gS_PVP_BUILD_REMOVE_REQ);
        // The remove button is held off for 0.5f after each request, in ButtonDelayManager's
        // units.
        ButtonDelayManager.Instance.StartDelay(0.5f, this._bottomLeftCtrl.Button_RemoveBuilding);
        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            // Solo play also queues the removal in the local simulator. The execution frame is the
            // demolish time constant times SIMULATOR_FPS past the current frame: with a constant
            // of 3 and SIMULATOR_FPS of 10, frame 100 gives frame 130. The int cast applies to
            // Value alone, before the multiply. If the constant is missing, the packet has already
            // been sent but no local message is queued.
            BaseTable.NrBattleConstant nrBattleConstant = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("PVP_DEMOLISH_TIME");
            if (nrBattleConstant == null)
            {
                return;
            }
            int executeSimFrame = (int)nrBattleConstant.Value * GameDef.SIMULATOR_FPS + SimBattleStage.simulator.curSimFrame;
            SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgBuildRemove(SimBattleStage.simulator.curSimFrame + 2, gS_PVP_BUILD_REMOVE_REQ.Type, executeSimFrame, selectObj.ID));
        }
    }

    /// <summary>
    /// Sends a Type 1 remove request for a building in BS_REMOVE, with the same button delay and
    /// solo-play queuing as OnClickRemoveBuilding. A building in any other state is ignored.
    /// </summary>
    private void RemoveBuildingCancel(TBuildingObj BuildingObj)
    {
        if (BuildingObj != null && BuildingObj.GetBuildingState() != TBuildingObj.eBuildingState.BS_REMOVE)
        {
            return;
        }
        PROTOCOL.GAME.GS_PVP_BUILD_REMOVE_REQ gS_PVP_BUILD_REMOVE_REQ = new PROTOCOL.GAME.GS_PVP_BUILD_REMOVE_REQ();
        gS_PVP_BUILD_REMOVE_REQ.i32RoomID = SimBattleStage.battleRoom.RoomID;
        gS_PVP_BUILD_REMOVE_REQ.i32BuildID = BuildingObj.ID;
        gS_PVP_BUILD_REMOVE_REQ.Type = 1;
        gS_PVP_BUILD_REMOVE_REQ.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BUILD_REMOVE_REQ, gS_PVP_BUILD_REMOVE_REQ);
        ButtonDelayManager.Instance.StartDelay(0.5f, this._bottomLeftCtrl.Button_RemoveBuilding);
        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            BaseTable.NrBattleConstant nrBattleConstant = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("PVP_DEMOLISH_TIME");
            if (nrBattleConstant == null)
            {
                return;
            }
            int executeSimFrame = (int)nrBattleConstant.Value * GameDef.SIMULATOR_FPS + SimBattleStage.simulator.curSimFrame;
            SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgBuildRemove(SimBattleStage.simulator.curSimFrame + 2, gS_PVP_BUILD_REMOVE_REQ.Type, executeSimFrame, BuildingObj.ID));
        }
    }

    public void ShowMiniMap(bool isshow)
    {
        this._bottomLeftCtrl.GameObj_Minimap.SetActive(isshow);
    }

    /// <summary>
    /// Sets the guide text and makes both the label and its window visible.
    /// </summary>
    public void set_narration_text(string msg)
    {
        AttackMainPvPDlg.Guide guide = this._Guide;
        guide.Label_GuideContents.text = msg;
        if (!guide.Label_GuideContents.gameObject.activeInHierarchy)
        {
            guide.Label_GuideContents.gameObject.SetActive(true);
        }
        if (!guide.Gameobj_Guide_WIN.activeInHierarchy)
        {
            guide.Gameobj_Guide_WIN.SetActive(true);
        }
    }

    /// <summary>
    /// Only raises IsNextNarration; whatever code reads the flag decides what happens next.
    /// </summary>
    private void NextNarration()
    {
        this.IsNextNarration = true;
    }

    /// <summary>
    /// Hides the guide label and window; the text stays set for the next time they are shown.
    /// </summary>
    public void inactive_narration_text()
    {
        AttackMainPvPDlg.Guide guide = this._Guide;
        guide.Label_GuideContents.gameObject.SetActive(false);
        guide.Gameobj_Guide_WIN.SetActive(false);
    }

    /// <summary>
    /// Shows the mission condition label and its window if they are hidden, then sets the text.
    /// </summary>
    public void set_mission_text(string msg)
    {
        AttackMainPvPDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrl;
        if (!topLeftCtrl.Label_GuideCondition.gameObject.activeInHierarchy)
        {
            topLeftCtrl.Label_GuideCondition.gameObject.SetActive(true);
        }
        if (!topLeftCtrl.Gameobj_GuideCondition_WIN.activeInHierarchy)
        {
            topLeftCtrl.Gameobj_GuideCondition_WIN.SetActive(true);
        }
        topLeftCtrl.Label_GuideCondition.text = msg;
    }

    /// <summary>
    /// Sets the mission info text and its visibility in one call.
    /// </summary>
    public void set_mission_info_text(string msg, bool active)
    {
        AttackMainPvPDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrl;
        topLeftCtrl.Label_GuideConditionInfo.text = msg;
        topLeftCtrl.Label_GuideConditionInfo.gameObject.SetActive(active);
    }
}

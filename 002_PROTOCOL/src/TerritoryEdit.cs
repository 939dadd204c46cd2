/*
 * Tracks which territory buildings have been pulled off the map into an edit-mode inventory and
 * keeps the edit dialog's button grid in step with it. Inventory counts live in a nested
 * dictionary keyed by kind and effective level: AddBuildingInfo puts a building in, parks it at
 * world origin and frees its map cells, and RemoveBuildingInfo takes one back out when OnSelect
 * picks it up for placing. OnUpdateUICheck watches the pointer so that a building reserved by a
 * button press is picked up once the drag leaves the dialog strip, and is then released or
 * returned to inventory on drop. OnSaveOk and OnClickExtendFinished check that nothing is left
 * unplaced or over its build or repair limit before sending every building's cell and subkind to
 * the server. TerritoryParameters separately sums storage capacities from the building list.
 */
using Teldetec.Framework.Stage;
using PROTOCOL.GAME;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton holding edit-mode state; InitEditMode must run first because most methods call into
/// EditModeUI, which it assigns.
/// </summary>
internal class CTerritoryEdit : NrTSingleton<CTerritoryEdit>
{
    private EditModeDlg EditModeUI;
    /// <summary>
    /// Inventory counts: kind, then effective level (see GetBuildingLevel), then how many buildings
    /// of that pair are off the map. A building counted here sits at x 0, z 0, and other methods
    /// use that position to find inventory buildings.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> _buildingList = new Dictionary<int, Dictionary<int, int>>();
    /// <summary>
    /// IDX of the building reserved by a button or by ShowOneMoveButton; OnSelect and the
    /// parameterless OnRemove consume it, and 0 means nothing is reserved.
    /// </summary>
    private long _selecteBuildingIDX;
    private bool _isEditMode;
    private bool _isExtendMod;
    private bool _isMovedBuilding;
    private bool _isSelectMoveOn;
    /// <summary>
    /// Set by OnSelect once a building is picked up from the inventory and cleared by
    /// OnUpdateUICheck after it is dropped; while set, pointer presses are ignored.
    /// </summary>
    private bool _isUIEvent;
    /// <summary>
    /// Set while a press lands inside the dialog strip, so OnUpdateUICheck knows to pick up the
    /// reserved building when the drag then leaves it.
    /// </summary>
    private bool _isUIIn;
    private string _strNotDeployName = string.Empty;

    private CTerritoryEdit()
    {
    }

    public void AddBuildingInfo(CTerritoryBuilding building)
    {
        // A null building is ignored, leaving counts and map untouched.
        if (building == null)
        {
            return;
        }
        // The effective level is taken before anything moves, so the key matches the one
        // RemoveBuildingInfo and the button data will use.
        int buildingLevel = this.GetBuildingLevel(building.level, building.status);
        if (!this._buildingList.ContainsKey(building.kind))
        {
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            this._buildingList.Add(building.kind, dictionary);
        }
        if (!this._buildingList[building.kind].ContainsKey(buildingLevel))
        {
            this._buildingList[building.kind].Add(buildingLevel, 0);
        }
        if (this._buildingList.ContainsKey(building.kind) && this._buildingList[building.kind].ContainsKey(buildingLevel))
        {
            // Frees the building's footprint on the map before parking it, using its current cell
            // and size.
            NrTSingleton<TerritoryMap>.Instance.RemoveBlock(building.cell, building.buildingObj.sizeX, building.buildingObj.sizeY);
            // Origin is the inventory marker that ClickBarricadeContinueButton, OnSelectReserved
            // and OnSaveOk look for.
            building.buildingObj.SetPosition(new Vector3(0f, 0f, 0f));
            building.buildingObj.ShowBuildUpWorkers(false);
            building.buildingObj.ShowUpgradeWorkers(false);
            // Rebinds the building to the cell at its new origin position; if that lookup fails
            // the old cell reference is kept.
            MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(building.buildingObj.Pos.x, building.buildingObj.Pos.z);
            if (cell != null)
            {
                building.cell = cell;
            }
            Dictionary<int, int> dictionary2 = this._buildingList[building.kind];
            dictionary2[buildingLevel]++;
        }
        building.buildingObj.SelectedPos = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Takes one building of this kind and effective level out of the inventory. The indexers
    /// assume the kind and level keys exist; a missing key raises KeyNotFoundException. A level
    /// entry whose count drops to zero or below is removed, but the kind entry stays even when
    /// empty.
    /// </summary>
    private void RemoveBuildingInfo(CTerritoryBuilding building)
    {
        if (building == null)
        {
            return;
        }
        int buildingLevel = this.GetBuildingLevel(building.level, building.status);
        Dictionary<int, int> dictionary = this._buildingList[building.kind];
        dictionary[buildingLevel]--;
        if (0 >= this._buildingList[building.kind][buildingLevel])
        {
            this._buildingList[building.kind].Remove(buildingLevel);
        }
    }

    private void AddButton()
    {
        this.EditModeUI.AddButton();
    }

    private void RemoveButton()
    {
        this.EditModeUI.RemoveButton();
    }

    private void SetButton(int index, int kind, int level)
    {
        // A kind and level not in the inventory shows a count of 0.
        int count = 0;
        if (this._buildingList.ContainsKey(kind) && this._buildingList[kind].ContainsKey(level))
        {
            count = this._buildingList[kind][level];
        }
        // ResetBuildingListUI and UpdateUI pass kind and level -1 for slots that hold no entry.
        this.EditModeUI.SetButtonTerritoryEdit(index, kind, level, count);
    }

    private void SetDragPanelEvent(bool isEnable)
    {
        // With an empty inventory the drag panel's event setting is left as it is.
        if (0 >= this._buildingList.Count)
        {
            return;
        }
        this.EditModeUI.SetDragPanelEvent(isEnable);
    }

    private void SetSelectMoveCheckBox(bool isChecked)
    {
        this.EditModeUI.SetSelectMoveCheckBox(isChecked);
    }

    public void ShowOneMoveButton(bool isShow, long idx)
    {
        this.EditModeUI.isShowButtonOneMove(isShow);
        // The idx is stored for a later OnSelect or OnRemove; callers hiding the button pass 0,
        // which clears the reservation.
        this._selecteBuildingIDX = idx;
    }

    /// <summary>
    /// Blanks the grid slots and then drops all inventory counts, including those for removable
    /// natural objects. Save and cancel paths call it before sending their request so no stale
    /// counts remain.
    /// </summary>
    public void ResetBuildingListUI()
    {
        int gridCount = this.EditModeUI.GetGridCount();
        int index = 0;
        foreach (int kind in this._buildingList.Keys)
        {
            // Removable natural objects get no grid button here, in UpdateUI, or in IsNotDeploy.
            if (GameDef.IsCanRemoveNaturalObj(kind))
            {
                continue;
            }
            foreach (int level in this._buildingList[kind].Keys)
            {
                if (0 < this._buildingList[kind][level])
                {
                    this.SetButton(index, -1, -1);
                    index++;
                }
            }
        }
        // Trims the grid back toward 12 buttons: with 20 buttons the loop removes 8; with 12 or
        // fewer it removes none.
        if (12 < gridCount + 1)
        {
            for (int i = 0; i < gridCount - 12; i++)
            {
                this.RemoveButton();
            }
        }
        // When no entry had a positive count, the first 12 slots are blanked instead.
        if (0 >= index)
        {
            for (int j = 0; j < 12; j++)
            {
                this.SetButton(j, -1, -1);
            }
        }
        this._buildingList.Clear();
    }

    /// <summary>
    /// Rebuilds the grid with one button per kind and level that has a positive count, in
    /// dictionary enumeration order, adding buttons when the entries outnumber the slots.
    /// </summary>
    public void UpdateUI()
    {
        int gridCount = this.EditModeUI.GetGridCount();
        int index = 0;
        foreach (int kind in this._buildingList.Keys)
        {
            if (GameDef.IsCanRemoveNaturalObj(kind))
            {
                continue;
            }
            foreach (int level in this._buildingList[kind].Keys)
            {
                if (0 >= this._buildingList[kind][level])
                {
                    continue;
                }
                // Grows the grid one button at a time as soon as the next entry has no slot.
                if (index >= gridCount)
                {
                    this.AddButton();
                }
                this.SetButton(index, kind, level);
                index++;
            }
        }
        // Grid size is read again because AddButton may have enlarged it.
        gridCount = this.EditModeUI.GetGridCount();
        // Slots past the last entry are blanked, and only the final slot is removed, and only when
        // its index is above 12. With 15 slots and 10 entries, slots 10 to 14 are blanked and the
        // button at 14 is removed, leaving 14.
        for (int i = index; i < gridCount; i++)
        {
            this.SetButton(i, -1, -1);
            if ((12 < i) && (i + 1 == gridCount))
            {
                this.RemoveButton();
            }
        }
    }

    /// <summary>
    /// Places the next inventory building of the same kind and effective level one cell beside the
    /// one just placed, in the given direction. With no inventory entry for that pair it only shows
    /// a system message.
    /// </summary>
    public void ClickBarricadeContinueButton(TBuildingObj selectobj, int kind, int level, GameDef.eDIRECTION _direction)
    {
        if (!this._buildingList.ContainsKey(kind) || !this._buildingList[kind].ContainsKey(level))
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", "1538", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
        }
        else if (null != NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, BaseTable.NrBuildingInfoType.NONE))
        {
            // Reserves the first building of this kind with a matching effective level that still
            // sits at the origin marker; if none matches, the previously stored IDX stays.
            foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.GetBuildings(kind))
            {
                if (building != null)
                {
                    int buildingLevel = this.GetBuildingLevel(building.level, building.status);
                    if ((level == buildingLevel) && (building.buildingObj.Pos.x == 0f) && (building.buildingObj.Pos.z == 0f) && this._buildingList.ContainsKey(building.kind) && this._buildingList[building.kind].ContainsKey(buildingLevel))
                    {
                        this.SelecteBuildiingIDX = building.IDX;
                        break;
                    }
                }
            }
            // The original position is read before CancelSelect, because the cancel changes the
            // selection whose position this reads.
            Vector3 selectObjOrgPos = NrTSingleton<TSelectBuildingManager>.Instance.SelectObjOrgPos;
            selectobj.CancelSelect();
            NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
            // OnSelect picks up the reserved building and makes it the new selection; it does
            // nothing while another building is still selected.
            this.OnSelect();
            selectobj = (TBuildingObj) NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
            if (selectobj != null)
            {
                // Offsets one unit on the ground plane: RIGHT x+1, LEFT x-1, UP z-1, DOWN z+1. Any
                // other direction keeps the original position.
                switch (_direction)
                {
                    case GameDef.eDIRECTION.RIGHT:
                        selectObjOrgPos.x += 1f;
                        break;

                    case GameDef.eDIRECTION.UP:
                        selectObjOrgPos.z -= 1f;
                        break;

                    case GameDef.eDIRECTION.LEFT:
                        selectObjOrgPos.x -= 1f;
                        break;

                    case GameDef.eDIRECTION.DOWN:
                        selectObjOrgPos.z += 1f;
                        break;
                }
                selectobj.SetPosition(selectObjOrgPos);
            }
        }
    }

    public void InitEditMode()
    {
        if (NrTSingleton<CTerritory>.Instance.GetSelectedBuilding() != null)
        {
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        }
        // The dialog is assigned before the IsSelectMoveOn setter and ResetBuildingListUI run,
        // because both call into it.
        this.EditModeUI = UIFormManager.Instance.GetUIForm<EditModeDlg>("EditMode_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
        this.EditModeUI.isShowLabelPos(false);
        this.IsSelectMoveOn = false;
        this.ResetBuildingListUI();
        this._selecteBuildingIDX = 0L;
        this._isUIEvent = false;
        this._isUIIn = false;
        this._isMovedBuilding = false;
        this.SetSelectMoveCheckBox(false);
        this.EditModeUI.ScrollViewResetPosition();
    }

    /// <summary>
    /// Buildings mid-extension count one level higher, so a level 3 building with status EXTENDING
    /// is keyed as level 4; any other status keeps the level.
    /// </summary>
    public int GetBuildingLevel(int level, CTerritoryBuilding.Status status)
    {
        int num = level;
        if (status == CTerritoryBuilding.Status.EXTENDING)
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// Sums every count in the inventory, natural objects included; with an empty inventory it
    /// returns 0.
    /// </summary>
    public int GetInvenBuildingCount()
    {
        int num = 0;
        foreach (int num2 in this._buildingList.Keys)
        {
            foreach (int num3 in this._buildingList[num2].Keys)
            {
                num += this._buildingList[num2][num3];
            }
        }
        return num;
    }

    public string GetNotDeployBuildingName()
    {
        return this._strNotDeployName;
    }

    /// <summary>
    /// Returns true when any non-natural building's kind and effective level still have a positive
    /// inventory count. The name stored for GetNotDeployBuildingName is that of the first such
    /// building in list order, and it is reset to empty on each call.
    /// </summary>
    public bool IsNotDeploy()
    {
        bool flag = false;
        this._strNotDeployName = string.Empty;
        foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.GetBuildingList())
        {
            if (building == null)
            {
                continue;
            }
            if (!GameDef.IsCanRemoveNaturalObj(building.kind))
            {
                int buildingLevel = this.GetBuildingLevel(building.level, building.status);
                if ((this._buildingList.ContainsKey(building.kind) && this._buildingList[building.kind].ContainsKey(buildingLevel)) && (0 < this._buildingList[building.kind][buildingLevel]))
                {
                    this._strNotDeployName = building.buildinginfo.Name;
                    flag = true;
                    break;
                }
            }
        }
        return flag;
    }

    public void OnClick(GameObject sender)
    {
        // Button presses are ignored while a building is selected.
        if (NrTSingleton<CTerritory>.Instance.GetSelectedBuilding() == null)
        {
            UIButtonEx component = sender.GetComponent<UIButtonEx>();
            if (null != component)
            {
                string data = (string) component.data;
                if (!string.IsNullOrEmpty(data))
                {
                    // Button data is expected as kind and level joined by an underscore, such as
                    // "12_3" giving kind 12 and level 3; other shapes are ignored, and non-numeric
                    // parts make Convert.ToInt32 throw.
                    string[] strArray = data.Split(new char[] { '_' });
                    if (strArray.Length == 2)
                    {
                        int kind = Convert.ToInt32(strArray[0]);
                        int level = Convert.ToInt32(strArray[1]);
                        if (null != NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, BaseTable.NrBuildingInfoType.NONE))
                        {
                            if (this._buildingList.ContainsKey(kind) && this._buildingList[kind].ContainsKey(level))
                            {
                                // A pressed button whose pair is in the inventory shows a notice
                                // and clears the in-UI flag, so OnUpdateUICheck will not pick it
                                // up on leaving the strip.
                                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "286", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0L);
                                this._isUIIn = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Leaves edit mode: drops any selection, discards inventory counts and asks the server to
    /// cancel the position edit.
    /// </summary>
    public void OnExit()
    {
        if (NrTSingleton<CTerritory>.Instance.GetSelectedBuilding() != null)
        {
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        }
        this.ResetBuildingListUI();
        GS_BUILD_POS_EDIT_CANCEL_REQ packet = new GS_BUILD_POS_EDIT_CANCEL_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_POS_EDIT_CANCEL_REQ, packet);
    }

    public void OnExtendExit()
    {
        // Clears the extend-confirmed flag, then asks for confirmation; the work happens in
        // OnClickExtendExit if the box's button is pressed.
        NrTSingleton<CTerritory>.Instance.IsSelectExtendOk = false;
        string strTitle = ValtaNix.NTextManager.Instance.GetText("System", "139", string.Empty);
        string strContext = string.Format(ValtaNix.NTextManager.Instance.GetText("System", "140", string.Empty), new object[0]);
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE4, new ButtnEventDelegate(this.OnClickExtendExit), null, strTitle, strContext, null);
    }

    public void OnClickExtendExit(string userdata)
    {
        NrTSingleton<CTerritoryEdit>.Instance.ResetBuildingListUI();
        GS_CASTLE_EXTEND_CANCEL_REQ packet = new GS_CASTLE_EXTEND_CANCEL_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASTLE_EXTEND_CANCEL_REQ, packet);
        // Once the cancel is sent, a move to a new TerritoryStage is reserved.
        StageSystem.ReserveMoveStage(new TerritoryStage());
    }

    public void OnExtendSaveOk()
    {
        // The extend-confirmed flag is set before the confirmation box, whose button runs
        // OnClickExtendFinished.
        NrTSingleton<CTerritory>.Instance.IsSelectExtendOk = true;
        string strTitle = ValtaNix.NTextManager.Instance.GetText("System", "143", string.Empty);
        string strContext = ValtaNix.NTextManager.Instance.GetText("System", "144", string.Empty);
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE4, new ButtnEventDelegate(this.OnClickExtendFinished), null, strTitle, strContext, null);
    }

    private void OnClickExtendFinished(string userdata)
    {
        string text = string.Empty;
        long idx = 0L;
        // Three outcomes: buildings still in inventory block the save with a message, a building
        // over its build or repair limit is pulled back into inventory, otherwise the layout is
        // sent.
        if (NrTSingleton<CTerritoryEdit>.Instance.IsNotDeploy())
        {
            string str3 = ValtaNix.NTextManager.Instance.GetText("System", "141", string.Empty);
            string src = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref src, new object[] { str3, "param", text });
            GlobalFunc.SetSystemMessage(src, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
        }
        else
        {
            bool flag = true;
            foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.GetBuildingList())
            {
                // Kind 0x11 and removable natural objects are skipped by this check.
                if ((building.kind != 0x11) && !GameDef.IsCanRemoveNaturalObj(building.kind))
                {
                    if (NrTSingleton<CTerritory>.Instance.IsBuildOver(building.IDX) || NrTSingleton<CTerritory>.Instance.IsRepairOver(building.IDX))
                    {
                        text = building.buildinginfo.Name;
                        flag = false;
                        idx = building.IDX;
                        break;
                    }
                }
            }
            if (!flag)
            {
                string str4 = ValtaNix.NTextManager.Instance.GetText("System", "142", string.Empty);
                string str5 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str5, new object[] { str4, "param", text });
                GlobalFunc.SetSystemMessage(str5, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
                // The first offending building goes back into the inventory, so the player must
                // place it again.
                NrTSingleton<CTerritoryEdit>.Instance.OnRemove(idx, true);
            }
            else
            {
                NrTSingleton<CTerritoryEdit>.Instance.ResetBuildingListUI();
                // Extension saves use ChangeMapUniq as the castle index, where OnSaveOk uses
                // MapUniq.
                GS_CASTLE_EXTEND_OK_REQ packet = new GS_CASTLE_EXTEND_OK_REQ {
                    CastleIDX = NrTSingleton<CTerritory>.Instance.ChangeMapUniq
                };
                int index = 0;
                // Unlike the same step in OnSaveOk, this loop does not filter by kind; it stops
                // after 250 entries.
                foreach (CTerritoryBuilding building2 in NrTSingleton<CTerritory>.Instance.GetBuildingList())
                {
                    if (index >= 250)
                    {
                        break;
                    }
                    // Each building's footprint is blocked on the map again at its current cell
                    // before its entry is written.
                    NrTSingleton<TerritoryMap>.Instance.AddBlock(building2.cell, building2.buildingObj.sizeX, building2.buildingObj.sizeY, building2.kind);
                    packet.BIDX[index] = building2.IDX;
                    packet.CellX[index] = (short) building2.cell.X;
                    packet.CellY[index] = (short) building2.cell.Y;
                    // Traps send the building's own subkind; other buildings send their object's
                    // subkind and copy it back onto the building so both agree.
                    if (building2.buildingObj.IsTrap())
                    {
                        packet.Subkind[index] = building2.subkind;
                    }
                    else
                    {
                        packet.Subkind[index] = building2.buildingObj.subkind;
                        building2.subkind = building2.buildingObj.subkind;
                    }
                    index++;
                }
                PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASTLE_EXTEND_OK_REQ, packet);
            }
        }
    }

    /// <summary>
    /// Returns the building reserved in _selecteBuildingIDX to the inventory; the overload below
    /// does the same for a given IDX.
    /// </summary>
    public void OnRemove()
    {
        // The moved flag is set even when the IDX resolves to no building.
        this.IsMovedBuilding = true;
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(this._selecteBuildingIDX);
        if (building != null)
        {
            if (building.tower_data != null)
            {
                building.tower_data.Clear();
            }
            if (building.doghouse_data != null)
            {
                building.doghouse_data.Clear();
            }
            // Kind 0x11 has its tower and doghouse data cleared but is neither counted in the
            // inventory nor refreshed in the grid.
            if (building.kind != 0x11)
            {
                this.AddBuildingInfo(building);
                this.UpdateUI();
                this.ShowOneMoveButton(false, 0L);
            }
        }
    }

    public void OnRemove(long buildingIdx, bool bAddBuildingInfo = true)
    {
        this.IsMovedBuilding = true;
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(buildingIdx);
        if (building != null)
        {
            if (building.tower_data != null)
            {
                building.tower_data.Clear();
            }
            if (building.doghouse_data != null)
            {
                building.doghouse_data.Clear();
            }
            if (building.kind != 0x11)
            {
                // With bAddBuildingInfo false, only the grid is refreshed and the one-move button
                // hidden; counts stay as they are.
                if (bAddBuildingInfo)
                {
                    this.AddBuildingInfo(building);
                }
                this.UpdateUI();
                this.ShowOneMoveButton(false, 0L);
            }
        }
    }

    /// <summary>
    /// Puts every non-natural building into the inventory. Counts for those kinds are dropped first
    /// and rebuilt from the building list, so a building already counted is not counted twice.
    /// </summary>
    public void OnRemoveAll()
    {
        if (NrTSingleton<CTerritory>.Instance.GetSelectedBuilding() != null)
        {
            NrTSingleton<TSelectBuildingManager>.Instance.CancleSelectBuilding();
            this.ShowOneMoveButton(false, 0L);
        }
        // Keys are collected first because removing from a dictionary while enumerating its Keys
        // throws InvalidOperationException.
        List<int> list = new List<int>();
        foreach (int num in this._buildingList.Keys)
        {
            if (!GameDef.IsCanRemoveNaturalObj(num))
            {
                list.Add(num);
                continue;
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            this._buildingList.Remove(list[i]);
        }
        this.SetSelectMoveCheckBox(false);
        foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.GetBuildingList())
        {
            if (building == null)
            {
                continue;
            }
            if (!GameDef.IsCanRemoveNaturalObj(building.kind))
            {
                if (building.tower_data != null)
                {
                    building.tower_data.Clear();
                }
                if (building.doghouse_data != null)
                {
                    building.doghouse_data.Clear();
                }
                // Kind 0x11 buildings have their data cleared but stay out of the inventory, as in
                // OnRemove.
                if (building.kind != 0x11)
                {
                    this.AddBuildingInfo(building);
                }
            }
        }
        this.UpdateUI();
    }

    /// <summary>
    /// Handles pointer input in edit and extend modes; it does nothing in any other mode.
    /// </summary>
    public void OnUpdateUICheck()
    {
        if (!NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode && !NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
        {
            return;
        }
        bool isPressed = false;
        float pointerY = 0f;
        // Mouse button 0 takes priority; otherwise the first touch supplies the pointer height.
        if (Input.GetMouseButton(0) || (0 < Input.touchCount))
        {
            isPressed = true;
            pointerY = Input.GetMouseButton(0) ? Input.mousePosition.y : Input.GetTouch(0).position.y;
        }
        if (isPressed)
        {
            // While a building picked up from the inventory is being dragged, presses are left to
            // the drag.
            if (this._isUIEvent)
            {
                return;
            }
            UIPanel panel = this.EditModeUI.GetPanel();
            if (null != panel)
            {
                UIPanel dragPanel = this.EditModeUI.GetDragPanel();
                if (null != dragPanel)
                {
                    // Top of the dialog strip: panel height plus the drag panel's clip height plus
                    // a 3-unit margin. A pointer above this is over the map.
                    float uiTop = panel.transform.localPosition.y + dragPanel.baseClipRegion.w + 3f;
                    if (uiTop < pointerY)
                    {
                        // A drag that began inside the strip and has now left it picks up the
                        // reserved building through OnSelect.
                        if (this._isUIIn)
                        {
                            this.OnSelect();
                            this._isUIIn = false;
                        }
                        // Only true here when OnSelect just picked a building up; the drag panel
                        // then stops scrolling until the drop.
                        if (this._isUIEvent)
                        {
                            this.SetDragPanelEvent(false);
                        }
                    }
                    else
                    {
                        this._isUIIn = true;
                        // While the pointer stays inside the strip the select-move checkbox is
                        // unchecked.
                        this.SetSelectMoveCheckBox(false);
                    }
                }
            }
        }
        else
        {
            // A release with no drag from the inventory needs no handling.
            if (!this._isUIEvent)
            {
                return;
            }
            TBuildingObj selectObj = (TBuildingObj) NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
            if (selectObj != null)
            {
                int kind = selectObj.kind;
                CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(selectObj.IDX);
                if (building != null)
                {
                    AudioManager.Instance.PlaySFX(selectObj.baseGO, string.Format("BUILDING/UI_SFX_DROP_{0}", AudioManager.Instance.ChangeBuildingCode(selectObj.code)), true, AudioManager.ePlayType.OVERLAP);
                    // A failed release cancels the selection and sends the building back into the
                    // inventory.
                    bool released = selectObj.Release();
                    if (!released)
                    {
                        selectObj.CancelSelect();
                        this.AddBuildingInfo(building);
                    }
                    MainCameraController camera = GlobalFunc.GetCamera();
                    if (null != camera)
                    {
                        camera.SetDragMode(MainCameraController.eDragMode.None);
                    }
                    NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
                    this.UpdateUI();
                    // Kinds 20 and 27 are selected again after the drop.
                    if ((kind == 20) || (kind == 27))
                    {
                        building.buildingObj.Select(true);
                    }
                }
            }
            // Re-enables the drag panel and ends the drag, even when no object was selected.
            this.SetDragPanelEvent(true);
            this._isUIEvent = false;
        }
    }

    /// <summary>
    /// Saves a position edit when no building remains unplaced and none is over its build limit.
    /// </summary>
    public void OnSaveOk()
    {
        bool flag = false;
        bool flag2 = false;
        string str = string.Empty;
        long buildIdx = 0L;
        foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.GetBuildingList())
        {
            if (building != null)
            {
                int buildingLevel = this.GetBuildingLevel(building.level, building.status);
                // Unlike IsNotDeploy, this first check includes natural objects and records no
                // name.
                if ((this._buildingList.ContainsKey(building.kind) && this._buildingList[building.kind].ContainsKey(buildingLevel)) && (0 < this._buildingList[building.kind][buildingLevel]))
                {
                    flag = true;
                    break;
                }
            }
        }
        foreach (CTerritoryBuilding building2 in NrTSingleton<CTerritory>.Instance.GetBuildingList())
        {
            // The second pass skips nulls, kind 0x11 and natural objects, and stops at the first
            // building over its build limit or still parked at the origin marker.
            if ((building2 == null) || (building2.kind == 0x11) || GameDef.IsCanRemoveNaturalObj(building2.kind))
            {
                continue;
            }
            if (NrTSingleton<CTerritory>.Instance.IsBuildOver(building2.IDX))
            {
                str = building2.buildinginfo.Name;
                flag2 = true;
                buildIdx = building2.IDX;
                break;
            }
            if ((building2.buildingObj.Pos.x == 0f) && (building2.buildingObj.Pos.z == 0f))
            {
                str = building2.buildinginfo.Name;
                flag = true;
                buildIdx = building2.IDX;
                break;
            }
        }
        // Unplaced buildings take priority over a build-limit message, so even when the second
        // pass found a building over its limit, message 141 is shown with that building's name
        // instead.
        if (flag)
        {
            string str3 = ValtaNix.NTextManager.Instance.GetText("System", "141", string.Empty);
            string src = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref src, new object[] { str3, "param", str });
            GlobalFunc.SetSystemMessage(src, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
        }
        else if (flag2)
        {
            string str5 = ValtaNix.NTextManager.Instance.GetText("System", "142", string.Empty);
            string str6 = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str6, new object[] { str5, "param", str });
            GlobalFunc.SetSystemMessage(str6, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
            // The building over its limit is sent back into the inventory.
            this.OnRemove(buildIdx, true);
        }
        else
        {
            this.ResetBuildingListUI();
            GS_BUILD_POS_EDIT_OK_REQ packet = new GS_BUILD_POS_EDIT_OK_REQ {
                CastleIDX = NrTSingleton<CTerritory>.Instance.MapUniq
            };
            int index = 0;
            // Entries are capped at 250, and only non-natural buildings use up a slot.
            foreach (CTerritoryBuilding building3 in NrTSingleton<CTerritory>.Instance.GetBuildingList())
            {
                if (index >= 250)
                {
                    break;
                }
                if (!GameDef.IsCanRemoveNaturalObj(building3.kind))
                {
                    NrTSingleton<TerritoryMap>.Instance.AddBlock(building3.cell, building3.buildingObj.sizeX, building3.buildingObj.sizeY, building3.kind);
                    packet.BIDX[index] = building3.IDX;
                    packet.CellX[index] = (short) building3.cell.X;
                    packet.CellY[index] = (short) building3.cell.Y;
                    if (building3.buildingObj.IsTrap())
                    {
                        packet.Subkind[index] = building3.subkind;
                    }
                    else
                    {
                        packet.Subkind[index] = building3.buildingObj.subkind;
                        building3.subkind = building3.buildingObj.subkind;
                    }
                    index++;
                }
            }
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_POS_EDIT_OK_REQ, packet);
        }
    }

    /// <summary>
    /// Picks up the reserved building for dragging; it does nothing if something is already
    /// selected or the reserved IDX resolves to no building.
    /// </summary>
    public void OnSelect()
    {
        if (NrTSingleton<CTerritory>.Instance.GetSelectedBuilding() == null)
        {
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(this._selecteBuildingIDX);
            if (building != null)
            {
                MainCameraController camera = GlobalFunc.GetCamera();
                if (null != camera)
                {
                    camera.SetDragMode(MainCameraController.eDragMode.PickBuilding);
                }
                NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding(building.buildingObj);
                // The reservation is consumed and the drag flag set, so OnUpdateUICheck will
                // handle the drop.
                this._selecteBuildingIDX = 0L;
                this._isUIEvent = true;
                this.RemoveBuildingInfo(building);
                if (building.tower_data != null)
                {
                    // Tower data is moved to the building's current cell and its object created
                    // again.
                    building.tower_data.ChangePosition(building.cell.X, building.cell.Y);
                    building.tower_data.CreateObject();
                }
                this.UpdateUI();
            }
        }
    }

    /// <summary>
    /// Reserves, but does not pick up, the first inventory building matching the pressed button;
    /// OnSelect picks it up later.
    /// </summary>
    public void OnSelectReserved(GameObject sender)
    {
        UIButtonEx component;
        if (NrTSingleton<CTerritory>.Instance.GetSelectedBuilding() != null)
        {
            NrTSingleton<TSelectBuildingManager>.Instance.CancleSelectBuilding();
            this.ShowOneMoveButton(false, 0L);
        }
        // Any earlier reservation is cleared, so a button with bad data leaves nothing reserved.
        if (0L < this._selecteBuildingIDX)
        {
            this._selecteBuildingIDX = 0L;
        }
        if (!(null == (component = sender.GetComponent<UIButtonEx>())))
        {
            string data = (string) component.data;
            if (!string.IsNullOrEmpty(data))
            {
                string[] strArray1 = data.Split(new char[] { '_' });
                if (strArray1.Length == 2)
                {
                    int kind = Convert.ToInt32(strArray1[0]);
                    int level = Convert.ToInt32(strArray1[1]);
                    if (null != NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, BaseTable.NrBuildingInfoType.NONE))
                    {
                        foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.GetBuildings(kind))
                        {
                            if (building != null)
                            {
                                int buildingLevel = this.GetBuildingLevel(building.level, building.status);
                                // A match needs the same effective level, the origin marker, and
                                // an inventory entry for that kind and level.
                                if ((level == buildingLevel) && (building.buildingObj.Pos.x == 0f) && (building.buildingObj.Pos.z == 0f) && this._buildingList.ContainsKey(building.kind) && this._buildingList[building.kind].ContainsKey(buildingLevel))
                                {
                                    this._selecteBuildingIDX = building.IDX;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both this property and SelectedBuildingIDX read and write the same field.
    /// </summary>
    public long SelecteBuildiingIDX
    {
        get
        {
            return this._selecteBuildingIDX;
        }
        set
        {
            this._selecteBuildingIDX = value;
        }
    }

    public long SelectedBuildingIDX
    {
        get
        {
            return this._selecteBuildingIDX;
        }
        set
        {
            this._selecteBuildingIDX = value;
        }
    }

    public bool IsEditMode
    {
        get
        {
            return this._isEditMode;
        }
        set
        {
            this._isEditMode = value;
        }
    }

    public bool IsExtendMode
    {
        get
        {
            return this._isExtendMod;
        }
        set
        {
            this._isExtendMod = value;
        }
    }

    public bool IsMovedBuilding
    {
        get
        {
            return this._isMovedBuilding;
        }
        set
        {
            this._isMovedBuilding = value;
        }
    }

    public bool IsSelectMoveOn
    {
        get
        {
            return this._isSelectMoveOn;
        }
        // Besides storing the value, the setter updates the dialog's label text and checkbox, and
        // skips both while no dialog is assigned.
        set
        {
            this._isSelectMoveOn = value;
            string str = string.Empty;
            if (this._isSelectMoveOn)
            {
                str = ValtaNix.NTextManager.Instance.GetText("System", "115", string.Empty);
            }
            else
            {
                str = ValtaNix.NTextManager.Instance.GetText("System", "116", string.Empty);
            }
            if (null != this.EditModeUI)
            {
                this.EditModeUI.SetLabelSelectMove(str);
                this.EditModeUI.SetSelectMoveCheckBox(this._isSelectMoveOn);
            }
        }
    }
}

/// <summary>
/// Capacity and worker figures derived from the current building list.
/// </summary>
internal class TerritoryParameters
{
    public TerritoryParameters()
    {
    }

    public int maxRice { get; private set; }

    public int maxTree { get; private set; }

    public int maxHorse { get; private set; }

    public int workers { get; private set; }

    /// <summary>
    /// Sums capacities across all buildings: kind 4 adds CapacityResource to maxRice, kind 5 to
    /// maxTree, and kind 40 adds CAPACITY_HORSE to maxHorse. Buildings whose info is missing for
    /// their stored level, or that are upgrading, add nothing.
    /// </summary>
    public void UpdateMaxResource()
    {
        this.maxRice = 0;
        this.maxTree = 0;
        this.maxHorse = 0;
        foreach (CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.GetBuildingList())
        {
            BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, BaseTable.NrBuildingInfoType.NONE);
            if ((null != info) && (building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.BUILDING_UPGRADE))
            {
                if (building.kind == 4)
                {
                    this.maxRice += info.CapacityResource;
                }
                if (building.kind == 5)
                {
                    this.maxTree += info.CapacityResource;
                }
                if (building.kind == 40)
                {
                    this.maxHorse += info.CAPACITY_HORSE;
                }
            }
        }
    }

    public void UpdateWorkers()
    {
        // The worker count is set to a fixed 3.
        this.workers = 3;
    }

    public void UpdateAll()
    {
        // Values are left unchanged in the battle scene.
        if (Scene.CurScene != Scene.Type.BATTLE)
        {
            this.UpdateWorkers();
            this.UpdateMaxResource();
        }
    }
}

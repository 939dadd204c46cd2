/*
 * Runs a single shared editor for laying out quest and PvP building maps, and keeps two stores in
 * step: _buildingList, every placed building by IDX, and _invBuildingList, per-kind and per-level
 * counts that fill the button grid of the edit dialog. InitEditMode must run before the UI-facing
 * methods, since it fetches EditModeUI and chooses between quest and PvP tables through ispvp. A
 * building is dragged out of the panel by OnSelectReserved, then OnUpdateUICheck calling OnSelect
 * on drag and releasing on drop. OnSaveOk packs the layout into GS_QUEST_BUILD_POS_EDIT_OK_REQ,
 * and OnExit sends the cancel request. Map blocking goes through TerritoryMap and scene objects
 * through TObjectManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameDef;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using BaseTable;

internal class CQuestTerritoryEdit : NrTSingleton<CQuestTerritoryEdit>
{
	/// <summary>
	/// Maps building kind to a map of level to count. Entries with a count of 0 still get a grid
	/// button, and ResetBuildingListUI empties the whole map.
	/// </summary>
	private Dictionary<int, Dictionary<int, int>> _invBuildingList = new Dictionary<int, Dictionary<int, int>>();

	/// <summary>
	/// Every building in the layout, keyed by IDX; OnSaveOk serialises these entries.
	/// </summary>
	private Dictionary<long, CTerritoryBuilding> _buildingList = new Dictionary<long, CTerritoryBuilding>();

	/// <summary>
	/// Holds either the IDX reserved for the next new building (set by OnSelectReserved) or the IDX
	/// bound to the one-move button (set by ShowOneMoveButton); 0 means neither.
	/// </summary>
	private long _selectedBuildingIDX;

	/// <summary>
	/// True from the moment OnSelect creates a building during a drag until the press is released
	/// in OnUpdateUICheck.
	/// </summary>
	private bool _isUIEvent;

	/// <summary>
	/// True once a press has been seen inside the building panel; a later press above the panel
	/// then counts as dragging a building out.
	/// </summary>
	private bool _isUIIn;

	private bool _isMovedBuilding;

	private bool _isSelecteMoveOn;

	/// <summary>
	/// Level and HP level shown in the dialog labels; the plus and minus handlers apply them to the
	/// selected building.
	/// </summary>
	private int _buildingLevel = 1;

	private int _buildingHpLevel = 1;

	/// <summary>
	/// Cycled through 1 to 11 by the colour buttons.
	/// </summary>
	private byte _buildingRoofColor = 5;

	private string _questKind = "000.00.000";

	private short MapUniq;

	private int PvPFileIndex;

	private bool bAllDataReceived;

	/// <summary>
	/// Scratch list for OnRemoveAll, so deletions happen after the loop over _buildingList ends.
	/// </summary>
	private List<long> _deleteIdxList = new List<long>();

	private bool ispvp;

	/// <summary>
	/// Kind and level chosen by OnSelectReserved, used by OnSelect when it builds the dragged
	/// building.
	/// </summary>
	private int _reservedKind;

	private int _reservedLevel;

	/// <summary>
	/// Last terrain position shown, so UpdateTerrainPosUI relabels only when it changes.
	/// </summary>
	private float _preTerrainPosX;

	private float _preTerrainPosY;

	private bool _isEditMode;

	/// <summary>
	/// Null until InitEditMode runs; the IsSelectMoveOn setter and most UI helpers dereference it.
	/// </summary>
	private EditModeDlg EditModeUI;

	private CQuestTerritoryEdit()
	{
	}

	public long SelectedBuildingIDX
	{
		get
		{
			return _selectedBuildingIDX;
		}
		set
		{
			_selectedBuildingIDX = value;
		}
	}

	public bool IsMovedBuilding
	{
		get
		{
			return _isMovedBuilding;
		}
		set
		{
			_isMovedBuilding = value;
		}
	}

	public bool IsSelectMoveOn
	{
		get
		{
			return _isSelecteMoveOn;
		}
		set
		{
			// Besides storing the flag, the setter swaps the dialog label between system texts 115
			// and 116, so it needs EditModeUI to be set.
			_isSelecteMoveOn = value;
			string level = string.Empty;
			if (_isSelecteMoveOn)
			{
				level = NTextManager.Instance.GetText("System", "115");
			}
			else
			{
				level = NTextManager.Instance.GetText("System", "116");
			}
			EditModeUI.SetLabelSelectMove(level);
		}
	}

	public bool AllDataReceived
	{
		get
		{
			return bAllDataReceived;
		}
		set
		{
			bAllDataReceived = value;
		}
	}

    public string QuestKind
    {
        get
        {
            return _questKind;
        }
        set
        {
            _questKind = value;
        }
    }

	public bool IsEditMode
	{
		get
		{
			return _isEditMode;
		}
		set
		{
			_isEditMode = value;
		}
	}

	/// <summary>
	/// Hides the base Initialize. It resets the map id, file index, received flag and PvP flag, and
	/// empties _buildingList without deleting any scene objects.
	/// </summary>
	public new bool Initialize()
	{
		MapUniq = 0;
		PvPFileIndex = 0;
		bAllDataReceived = false;
		ispvp = false;
		_buildingList.Clear();
		return true;
	}

	/// <summary>
	/// Sets up a fresh edit session: drops any selection, blanks the grid, zeroes the drag and
	/// level state, then fills the inventory from the quest or PvP table. QuestKind must already be
	/// set.
	/// </summary>
	public void InitEditMode()
	{
		if (GetSelectedBuilding() != null)
		{
			ReleaseSelectedBuilding();
		}
		EditModeUI = UIFormManager.Instance.GetUIForm<EditModeDlg>("EditMode_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		EditModeUI.Active_TopArea(true);
		EditModeUI.isShowLabelPos(true);
		ResetBuildingListUI();
		_selectedBuildingIDX = 0L;
		_isUIEvent = false;
		_isUIIn = false;
		_isMovedBuilding = false;
		SetSelectMoveCheckBox(false);
		_buildingLevel = 1;
		_buildingHpLevel = 1;
		UpdateBuildingLevelUI();
		UpdateBuildingHpLevelUI();
		_invBuildingList.Clear();
		// Package kinds below 11 use the quest inventory and panel; 11 and above switch to PvP.
		byte QUEST_PACKAGE_KIND_ = QuestManager.ParseQuestPackageKind(QuestKind);
		if (QUEST_PACKAGE_KIND_ < 11)
		{
			// InitInvBuildingList picks its table from ispvp, which is still the previous
			// session's value at this point, because ispvp is assigned only after the call.
			InitInvBuildingList();
			EditModeUI.Trans_PvP.gameObject.SetActive(false);
			EditModeUI.Trans_Quest.gameObject.SetActive(true);
			ispvp = false;
		}
		else
		{
			ispvp = true;
			PvPInitInvBuildingList();
			EditModeUI.Trans_PvP.gameObject.SetActive(true);
			EditModeUI.Trans_Quest.gameObject.SetActive(false);
		}
		_deleteIdxList.Clear();
		_reservedKind = 0;
		_reservedLevel = 0;
	}

	/// <summary>
	/// Gives every kind in the RTS table a level-1 entry with count 0, keeping any existing entry,
	/// then redraws the grid.
	/// </summary>
	private void PvPInitInvBuildingList()
	{
		foreach (int key2 in NrTSingleton<TableBuildingInfo>.Instance.GetBuildingTable(NrBuildingInfoType.RTS).Keys)
		{
			if (!_invBuildingList.ContainsKey(key2))
			{
				Dictionary<int, int> dictionary = new Dictionary<int, int>();
				_invBuildingList.Add(key2, dictionary);
			}
			if (!_invBuildingList[key2].ContainsKey(1))
			{
				_invBuildingList[key2][1] = 0;
			}
		}
		UpdateUI();
	}

	/// <summary>
	/// Same as the PvP version, but it skips kind 8 and any kind whose table lookup returns null.
	/// </summary>
	private void InitInvBuildingList()
	{
        NrBuildingInfoType _type = (ispvp ? NrBuildingInfoType.RTS : NrBuildingInfoType.SIEGE);
		foreach (int key in NrTSingleton<TableBuildingInfo>.Instance.GetBuildingTable(_type).Keys)
		{
			if (key == 8){
                continue;
            }
			NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(key, _type);
			if (buildingInfo == null)
			{
				continue;
			}
			if (!_invBuildingList.ContainsKey(key))
			{
				Dictionary<int, int> dictionary = new Dictionary<int, int>();
				_invBuildingList.Add(key, dictionary);
			}
			if (!_invBuildingList[key].ContainsKey(1))
			{
				_invBuildingList[key][1] = 0;
			}
		}
		UpdateUI();
	}

	/// <summary>
	/// Releases the selection and blanks the grid before telling the server the edit was cancelled.
	/// </summary>
	public void OnExit()
	{
		if (GetSelectedBuilding() != null)
		{
			ReleaseSelectedBuilding();
		}
		ResetBuildingListUI();
		GS_BUILD_POS_EDIT_CANCEL_REQ packet = new GS_BUILD_POS_EDIT_CANCEL_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUILD_POS_EDIT_CANCEL_REQ, packet);
	}

	public void OnRemove()
	{
		// Marks the layout as changed even when no building matches _selectedBuildingIDX.
		IsMovedBuilding = true;
		CTerritoryBuilding selectedBuilding = GetBuilding(_selectedBuildingIDX);
		if (selectedBuilding == null)
		{
			return;
		}
		DeleteBuilding(selectedBuilding.IDX);
		// Also resets _selectedBuildingIDX to 0 through ShowOneMoveButton.
		ShowOneMoveButton(false, 0L);
	}

	/// <summary>
	/// Deletes every building not parked at the origin. Buildings at Vector3.zero, where
	/// AddBuildingInfo puts inventory buildings, are kept.
	/// </summary>
	public void OnRemoveAll()
	{
		SetSelectMoveCheckBox(false);
		foreach (CTerritoryBuilding item in GetBuildingList().Values)
		{
			if (item == null)
			{
				continue;
			}
			NDebug.Log("building kind = " + item.kind);
			NDebug.Log("building IDX = " + item.IDX);
			if (Vector3.zero == item.buildingObj.Pos)
			{
				continue;
			}
			_deleteIdxList.Add(item.IDX);
		}
		// Deletes in a second pass because DeleteBuilding removes entries from _buildingList, and
		// changing a Dictionary while enumerating it throws InvalidOperationException.
		foreach (long deleteIdx in _deleteIdxList)
		{
			DeleteBuilding(deleteIdx);
		}
		_deleteIdxList.Clear();
	}

	/// <summary>
	/// Reserves a new building when a grid button is pressed. The button data must be "kind_level",
	/// for example "5_2" gives kind 5 and level 2, and the pair must exist in the active building
	/// table.
	/// </summary>
	public void OnSelectReserved(GameObject sender)
	{
		if (GetSelectedBuilding() != null)
		{
			ReleaseSelectedBuilding();
		}
		if (0 < _selectedBuildingIDX)
		{
			_selectedBuildingIDX = 0L;
		}
		UIButtonEx uibutton = sender.GetComponent<UIButtonEx>();
		if (null == uibutton)
		{
			return;
		}
		string data = (string)uibutton.data;
		if (string.IsNullOrEmpty(data))
		{
			return;
		}
		string[] dataSplit = data.Split('_');
		if (dataSplit.Length != 2)
		{
			return;
		}
		int kind = Convert.ToInt32(dataSplit[0]);
		int level = Convert.ToInt32(dataSplit[1]);
        NrBuildingInfoType _type = (ispvp ? NrBuildingInfoType.RTS : NrBuildingInfoType.SIEGE);
        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, _type);
		if (buildingInfo == null)
		{
			return;
		}
		// The reserved IDX is one past the largest existing IDX. For IDXs 3, 7 and 5 the result is
		// 8, and an empty list gives 1.
		long maxIDX = 0L;
		foreach (CTerritoryBuilding building in GetBuildingList().Values)
		{
			if (building == null)
			{
				continue;
			}
			if (maxIDX < building.IDX)
			{
				maxIDX = building.IDX;
				_selectedBuildingIDX = maxIDX + 1;
			}
		}
		if (0 >= GetBuildingList().Count)
		{
			_selectedBuildingIDX = 1L;
		}
		_reservedKind = kind;
		_reservedLevel = level;
	}

	/// <summary>
	/// Creates the reserved building only when nothing is selected, an IDX is reserved and no
	/// building already uses it. The building starts at cell (0,0) with subkind 0, and its HP level
	/// is set to the reserved level.
	/// </summary>
	public void OnSelect()
	{
		if (GetSelectedBuilding() != null)
		{
			return;
		}
		if (0 >= _selectedBuildingIDX)
		{
			return;
		}
		if (GetBuilding(_selectedBuildingIDX) != null)
		{
			return;
		}
		CTerritoryBuilding building = AddBuilding(_selectedBuildingIDX, _reservedKind, 0, _reservedLevel, 0, 0);
		if (building != null)
		{
			eBattleType b_type = eBattleType.INFINITE;
			// Uses eBattleType.INFINITE here even in PvP mode, unlike CreateAllBuildingObject and
			// ChangeBuildingObject.
			TBuildingObj buildingObj = TObjectManager.CreateBuilding(0L, -1, building.IDX, (float)building.cell.X, (float)building.cell.Y, building.kind, building.subkind, building.level, true, true, (int)b_type);
			buildingObj.kind = building.kind;
			building.SetObject(buildingObj);
			_buildingHpLevel = _reservedLevel;
			building.hplevel = _buildingHpLevel;
		}
		_buildingLevel = _reservedLevel;
		UpdateBuildingLevelUI();
		CTerritoryBuilding selectedBuilding = GetBuilding(_selectedBuildingIDX);
		if (selectedBuilding == null)
		{
			return;
		}
		MainCameraController mainCamCon = GlobalFunc.GetCamera();
		if (null != mainCamCon)
		{
			mainCamCon.SetDragMode(MainCameraController.eDragMode.PickBuilding);
		}
		NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding(selectedBuilding.buildingObj);
		// Clearing the reserved IDX means later frames of the same drag cannot create a second
		// building; _isUIEvent then marks the drag as in progress.
		_selectedBuildingIDX = 0L;
		_isUIEvent = true;
	}

	/// <summary>
	/// Called each frame in edit mode. It turns a press that starts inside the panel and moves
	/// above its top edge into a new building, and on release drops the dragged building. If the
	/// drop fails, the building is removed.
	/// </summary>
	public void OnUpdateUICheck()
	{
		if (!NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			return;
		}
		bool isPressed = false;
		float currentPosY = 0f;
		if (Input.GetMouseButton(0) || 0 < Input.touchCount)
		{
			isPressed = true;
			// The mouse takes priority; otherwise the first touch gives the vertical screen
			// position.
			currentPosY = (Input.GetMouseButton(0) ? Input.mousePosition.y : Input.GetTouch(0).position.y);
		}
		UIPanel uiPanel = EditModeUI.GetPanel();
		if (null == uiPanel)
		{
			return;
		}
		UIPanel uiPanelDrag = EditModeUI.GetDragPanel();
		if (null == uiPanelDrag)
		{
			return;
		}
		// The panel's top edge is its local Y plus the height stored in the drag panel's clip
		// region (w of baseClipRegion).
		float panelEndPosY = uiPanel.transform.localPosition.y + uiPanelDrag.baseClipRegion.w;
		if (isPressed)
		{
			if (_isUIEvent)
			{
				return;
			}
			// Pressing above the panel after a press inside it is the drag-out gesture. Once
			// OnSelect has started a drag, the panel's scrolling is switched off so it does not
			// move with the finger.
			if (panelEndPosY < currentPosY)
			{
				if (_isUIIn)
				{
					OnSelect();
					_isUIIn = false;
				}
				if (_isUIEvent)
				{
					SetDragPanelEvent(false);
				}
			}
			else
			{
				// A press inside the panel also unchecks select-move.
				_isUIIn = true;
				SetSelectMoveCheckBox(false);
			}
		}
		else
		{
			if (!_isUIEvent)
			{
				return;
			}
			if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null)
			{
				CTerritoryBuilding building = GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
				if (building != null)
				{
					AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, string.Format("BUILDING/UI_SFX_DROP_{0}", AudioManager.Instance.ChangeBuildingCode(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.code)), true, AudioManager.ePlayType.OVERLAP);
					
					// Release reports whether the building could be placed where it was dropped.
					// On failure the selection is cancelled and the building is deleted rather
					// than left unplaced.
					bool isSuccess = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.Release();
					if (!isSuccess)
					{
						NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.CancelSelect();
						NDebug.Log("DeleteBuilding(building.IDX)");
						DeleteBuilding(building.IDX);
					}
					MainCameraController mainCamCon = GlobalFunc.GetCamera();
					if (null != mainCamCon)
					{
						mainCamCon.SetDragMode(MainCameraController.eDragMode.None);
					}
					UpdateUI();
					// Resets the camera, redraws the grid and clears the selection list, so the
					// next press starts with nothing selected.
					NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
				}
			}
			SetDragPanelEvent(true);
			_isUIEvent = false;
		}
	}

	/// <summary>
	/// Refuses to save while any building reports IsBuildOver. It shows system text 117 with the
	/// first such building's name in its "param" slot. Otherwise it packs the layout and sends it.
	/// </summary>
	public void OnSaveOk()
	{
		bool errBuilding = false;
		string buildingName = string.Empty;
        NrBuildingInfoType _type = (ispvp ? NrBuildingInfoType.RTS : NrBuildingInfoType.SIEGE);
		foreach (CTerritoryBuilding building in GetBuildingList().Values)
		{
			if (building == null)
			{
				continue;
			}
			if (NrTSingleton<CTerritory>.Instance.IsBuildOver(building.IDX))
			{
				NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, _type);
				buildingName = buildingInfo.Name;
				errBuilding = true;
				break;
			}
		}
		if (errBuilding)
		{
			string text = NTextManager.Instance.GetText("System", "117");
			string szMessage = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szMessage, text, "param", buildingName);
			GlobalFunc.SetSystemMessage(szMessage, eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
		}
		else
		{
			ResetBuildingListUI();
			GS_QUEST_BUILD_POS_EDIT_OK_REQ packet = new GS_QUEST_BUILD_POS_EDIT_OK_REQ();
			TKString.StringChar(QuestKind, ref packet.QuestKind);
			packet.MapUniq = GetMapUniq();
			int totalBuilding = 0;
            byte QUEST_PACKAGE_KIND_ = QuestManager.ParseQuestPackageKind(QuestKind);
			// At most 250 buildings are written, in dictionary order. Quest layouts send HP level
			// and roof colour; PvP layouts send the team number as ALLY instead.
			if (!ispvp)
			{
                foreach (CTerritoryBuilding building2 in GetBuildingList().Values)
                {
                    if (totalBuilding >= 250)
                        break;
                    // SetSubkind runs first so that gate buildings send their gate number as
                    // Direction.
                    SetSubkind(building2);
                    packet.Kind[totalBuilding] = building2.kind;
                    packet.level[totalBuilding] = (short)building2.level;
                    packet.CellX[totalBuilding] = (short)building2.cell.X;
                    packet.CellY[totalBuilding] = (short)building2.cell.Y;
                    packet.HpLevel[totalBuilding] = (short)building2.hplevel;
                    packet.Status[totalBuilding] = (byte) building2.status;
                    packet.RoofColor[totalBuilding] = building2.RoofColor;
                    packet.Direction[totalBuilding] = (short) building2.subkind;
                    totalBuilding++;
                }
			}
			else
			{
				foreach (CTerritoryBuilding building2 in GetBuildingList().Values)
				{
					if (totalBuilding >= 250)
						break;
                    SetSubkind(building2);
					packet.Kind[totalBuilding] = building2.kind;
					packet.level[totalBuilding] = (short)building2.level;
					packet.CellX[totalBuilding] = (short)building2.cell.X;
					packet.CellY[totalBuilding] = (short)building2.cell.Y;
					packet.Status[totalBuilding] = (byte) building2.status;
                    packet.Direction[totalBuilding] = (short)building2.subkind;
					packet.ALLY[totalBuilding] = (byte)building2.TeamNumber;
					totalBuilding++;
				}
			}
			// 총 건물을 위한 리스트
            totalBuilding = 0;
			// 팀 1건물 리스트
            foreach (int kind in NrTSingleton<TableBuildingInfo>.Instance.GetKindList())
            {
                int count = 0;
                
                foreach (CTerritoryBuilding building in GetBuildingList().Values)
                {
                    if (kind == building.kind && building.TeamNumber == 1)
                    {
                        ++count;
                    }
                }

                if (count == 0)
                    continue;

                packet.Info_Kind[totalBuilding] = kind;
                packet.Info_Count[totalBuilding] = (short)count;
                packet.Info_MaxCount[totalBuilding] = 0;
				packet.Info_Ally[totalBuilding] = 1;
                totalBuilding++;
            }
			// 팀2건물 리스트
            foreach (int kind in NrTSingleton<TableBuildingInfo>.Instance.GetKindList())
            {
                int count = 0;
                
                foreach (CTerritoryBuilding building in GetBuildingList().Values)
                {
                    if (kind == building.kind && building.TeamNumber == 2)
                    {
                        ++count;
                    }
                }

                if (count == 0)
                    continue;

                packet.Info_Kind[totalBuilding] = kind;
                packet.Info_Count[totalBuilding] = (short)count;
                packet.Info_MaxCount[totalBuilding] = 0;
				packet.Info_Ally[totalBuilding] = 2;
                totalBuilding++;
            }

			// 팀 3건물 리스트
            foreach (int kind in NrTSingleton<TableBuildingInfo>.Instance.GetKindList())
            {
                int count = 0;
                
                foreach (CTerritoryBuilding building in GetBuildingList().Values)
                {
                    if (kind == building.kind && building.TeamNumber == 3)
                    {
                        ++count;
                    }
                }

                if (count == 0)
                    continue;

                packet.Info_Kind[totalBuilding] = kind;
                packet.Info_Count[totalBuilding] = (short)count;
                packet.Info_MaxCount[totalBuilding] = 0;
				packet.Info_Ally[totalBuilding] = 3;
                totalBuilding++;
            }

			// 팀 4건물 리스트
            foreach (int kind in NrTSingleton<TableBuildingInfo>.Instance.GetKindList())
            {
                int count = 0;
                
                foreach (CTerritoryBuilding building in GetBuildingList().Values)
                {
                    if (kind == building.kind && building.TeamNumber == 4)
                    {
                        ++count;
                    }
                }

                if (count == 0)
                    continue;

                packet.Info_Kind[totalBuilding] = kind;
                packet.Info_Count[totalBuilding] = (short)count;
                packet.Info_MaxCount[totalBuilding] = 0;
				packet.Info_Ally[totalBuilding] = 4;
                totalBuilding++;
            }

			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BUILD_POS_EDIT_OK_REQ, packet);
		}
	}

	/// <summary>
	/// Blanks one button for each inventory entry with a positive count, cuts the grid back to 12
	/// buttons if it holds 12 or more, and blanks the first 12 buttons when no count is positive.
	/// It then empties the inventory.
	/// </summary>
	private void ResetBuildingListUI()
	{
		int totalGrid = 0;
		totalGrid = EditModeUI.GetGridCount();
		int totalCount = 0;
		foreach (int kind in _invBuildingList.Keys)
		{
			foreach (int level in _invBuildingList[kind].Keys)
			{
				if (0 < _invBuildingList[kind][level])
				{
					SetButton(totalCount, -1, -1);
					++totalCount;
				}
			}
		}
		// The grid count was read before any removal, so for 15 buttons this removes 3.
		if (12 < totalGrid + 1)
		{
			for (int i = 0; i < totalGrid - 12; i++)
			{
				RemoveButton();
			}
		}
		if (0 >= totalCount)
		{
			for (int i = 0; i < 12; i++)
			{
				SetButton(i, -1, -1);
			}
		}
		_invBuildingList.Clear();
	}

	/// <summary>
	/// Writes one button per inventory entry, adding buttons when the grid is too short, then
	/// blanks the rest. Past index 12 it removes only the final spare button. For a grid of 15 with
	/// 3 entries, index 14 is removed and 14 buttons remain.
	/// </summary>
	private void UpdateUI()
	{
		int totalGrid = 0;
		int totalCount = 0;
		foreach (int kind in _invBuildingList.Keys)
		{
			foreach (int level in _invBuildingList[kind].Keys)
			{
				totalGrid = EditModeUI.GetGridCount();
				if (totalCount >= totalGrid)
				{
					AddButton();
				}
				SetButton(totalCount, kind, level);
				++totalCount;
			}
		}
		totalGrid = EditModeUI.GetGridCount();
		for (int i = totalCount; i < totalGrid; i++)
		{
			SetButton(i, -1, -1);
			if (12 < i && i + 1 == totalGrid)
			{
				RemoveButton();
			}
		}
	}

	/// <summary>
	/// Blank slots pass kind and level -1, which are not in the inventory, so their count is 0.
	/// </summary>
	private void SetButton(int index, int kind, int level)
	{
		int types = 0;
		if (_invBuildingList.ContainsKey(kind) && _invBuildingList[kind].ContainsKey(level))
		{
			types = _invBuildingList[kind][level];
		}
        if (ispvp)
        {
			EditModeUI.SetButtonPvPEdit(index, kind, level, types);
        }
        else
        {
			EditModeUI.SetButtonQuestEdit(index, kind, level, types);
        }
			
	}

	private void AddButton()
	{
		EditModeUI.AddButton();
	}

	private void RemoveButton()
	{
		EditModeUI.RemoveButton();
	}

	private void SetDragPanelEvent(bool isEnable)
	{
		EditModeUI.SetDragPanelEvent(isEnable);
	}

	/// <summary>
	/// Moves a placed building back into the inventory. It frees the building's cells on the map,
	/// parks its object at the origin, points its cell at the origin cell when that cell exists,
	/// and adds 1 to its kind and level count.
	/// </summary>
	private void AddBuildingInfo(CTerritoryBuilding building)
	{
		if (building == null)
		{
			return;
		}
		if (!_invBuildingList.ContainsKey(building.kind))
		{
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			_invBuildingList.Add(building.kind, dictionary);
		}
		if (!_invBuildingList[building.kind].ContainsKey(building.level))
		{
			_invBuildingList[building.kind].Add(building.level, 0);
		}
		if (_invBuildingList.ContainsKey(building.kind) && _invBuildingList[building.kind].ContainsKey(building.level))
		{
			NrTSingleton<TerritoryMap>.Instance.RemoveBlock(building.cell, building.buildingObj.sizeX, building.buildingObj.sizeY);
			building.buildingObj.SetPosition(new Vector3(0f, 0f, 0f));
			MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(building.buildingObj.Pos.x, building.buildingObj.Pos.z);
			if (cell != null)
			{
				building.cell = cell;
			}
			_invBuildingList[building.kind][building.level]++;
		}
	}

	public int GetInvenBuildingCount()
	{
		return _invBuildingList.Count;
	}

	/// <summary>
	/// Also sets _selectedBuildingIDX to idx. When isShow is true, a building must be selected,
	/// because the team label is read from it.
	/// </summary>
	public void ShowOneMoveButton(bool isShow, long idx)
	{
		EditModeUI.isShowButtonOneMove(isShow);
		_selectedBuildingIDX = idx;
		if (isShow)
		{
			EditModeDlg uIForm = UIFormManager.Instance.GetUIForm<EditModeDlg>("EditMode_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
            uIForm.Label_ALLY.text = string.Format("{0}", GetSelectedBuilding().TeamNumber);
        }
	}

	private void SetSelectMoveCheckBox(bool isChecked)
	{
		EditModeUI.SetSelectMoveCheckBox(isChecked);
	}

	/// <summary>
	/// Only acts when nothing is selected and the "kind_level" data matches both the table and an
	/// inventory entry. It then shows system text 286 and clears the reserved IDX, without placing
	/// anything.
	/// </summary>
	public void OnClick(GameObject sender)
	{
		if (GetSelectedBuilding() != null)
		{
			return;
		}
		UIButtonEx uibutton = sender.GetComponent<UIButtonEx>();
		if (null == uibutton)
		{
			return;
		}
		string data = (string)uibutton.data;
		if (string.IsNullOrEmpty(data))
		{
			return;
		}
		string[] array = data.Split('_');
        if (array.Length != 2)
		{
			return;
		}
		int kind = Convert.ToInt32(array[0]);
		int level = Convert.ToInt32(array[1]);
        NrBuildingInfoType _type = (ispvp ? NrBuildingInfoType.RTS : NrBuildingInfoType.SIEGE);
		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, _type);
		if (buildingInfo == null)
		{
			return;
		}
		if (!_invBuildingList.ContainsKey(kind))
		{
			return;
		}
		if (!_invBuildingList[kind].ContainsKey(level))
		{
			return;
		}

		GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "286"), eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
		_selectedBuildingIDX = 0L;
	}

	/// <summary>
	/// Builds a new building with status BUILDED at cell (posX, posY). It returns null and logs
	/// when that cell does not exist. A duplicate IDX is not added to the list.
	/// </summary>
	public CTerritoryBuilding AddBuilding(long idx, int kind, int subkind, int level, int posX, int posY)
	{
		CTerritoryBuilding building = new CTerritoryBuilding();
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(posX, posY);
		if (cell == null)
		{
			NDebug.Log("허용되지 않는 셀 좌표입니다. = {0}, {1}", new object[] { posX, posY });
			return null;
		}
		building.Set(idx, kind, subkind, level, cell, CTerritoryBuilding.Status.BUILDED, 0L);
		building.SetCollectCount(0L, 0L);
		AddBuildingList(building);
		return building;
	}

	/// <summary>
	/// Loads a building from server quest data, copying its HP level, roof colour and team. An
	/// invalid cell skips it without a log.
	/// </summary>
	public void AddBuilding(long idx, TARGET_QUEST_BUILD_INFO info)
	{
		CTerritoryBuilding building = new CTerritoryBuilding();
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(info.i16Cell_X, info.i16Cell_Y);
		if (cell == null)
		{
			return;
		}
		building.Set(idx, info.i32BuildKind, info.i32SubKind, info.i32Level, cell, (CTerritoryBuilding.Status)info.i8BuildStatus, 0L);
		building.SetCollectCount(0L, 0L);
		building.hplevel = info.i32HpLevel;
		building.RoofColor = info.iRoofColor;
		building.TeamNumber = info.TeamNumber;
		AddBuildingList(building);
	}

	/// <summary>
	/// Keeps the first building for an IDX; a duplicate is logged and rejected.
	/// </summary>
	private bool AddBuildingList(CTerritoryBuilding building)
	{
		if (_buildingList.ContainsKey(building.IDX))
		{
			NDebug.Log("이미 생성되어있는 건물입니다.");
			return false;
		}
		_buildingList.Add(building.IDX, building);
		return true;
	}

	/// <summary>
	/// Releases the selection first if it is this building, so the selection manager is not left
	/// holding an object that is about to be deleted.
	/// </summary>
	public void DeleteBuilding(long BIDX)
	{
		CTerritoryBuilding building = GetBuilding(BIDX);
		if (building == null)
		{
			return;
		}
		if (building == GetSelectedBuilding())
		{
			ReleaseSelectedBuilding();
		}
		DeleteBuildingList(building);
	}

	/// <summary>
	/// Besides removing the entry, it frees the map cells under the object's current position, but
	/// only when the kind and level exist in the active table, and then deletes the scene object.
	/// </summary>
	private bool DeleteBuildingList(CTerritoryBuilding building)
	{
		if (!_buildingList.ContainsKey(building.IDX))
		{
			return false;
		}
		_buildingList.Remove(building.IDX);
		NrBuildingInfoType buildType = (!ispvp ? NrBuildingInfoType.SIEGE : NrBuildingInfoType.RTS);
		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, buildType);
		if (buildingInfo != null)
		{
			NrTSingleton<TerritoryMap>.Instance.RemoveBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(building.buildingObj.Pos.x, building.buildingObj.Pos.z), building.buildingObj.sizeX, building.buildingObj.sizeY);
		}
		TObjectManager.DeleteBuilding(building.IDX);
		return true;
	}

	public void ReleaseSelectedBuilding()
	{
		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
	}

	/// <summary>
	/// Returns null unless the selection is a TBuildingObj whose IDX is in _buildingList.
	/// </summary>
	public CTerritoryBuilding GetSelectedBuilding()
	{
		if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null)
		{
			return null;
		}
		if (!(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj is TBuildingObj))
		{
			return null;
		}
		return GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
	}

	public CTerritoryBuilding GetBuilding(long BIDX)
	{
		if (!_buildingList.ContainsKey(BIDX))
		{
			return null;
		}
		return _buildingList[BIDX];
	}

	/// <summary>
	/// Returns null rather than an empty list when no building has this kind.
	/// </summary>
	public List<CTerritoryBuilding> GetBuildings(int kind)
	{
		List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
		foreach (CTerritoryBuilding building in _buildingList.Values)
		{
			if (kind != building.kind)
			{
				continue;
			}
			buildings.Add(building);
		}
		if (buildings.Count == 0)
		{
			return null;
		}
		return buildings;
	}

	/// <summary>
	/// Returns the live dictionary, not a copy, so callers must not delete buildings while
	/// enumerating it.
	/// </summary>
	public Dictionary<long, CTerritoryBuilding> GetBuildingList()
	{
		return _buildingList;
	}

	/// <summary>
	/// Creates a scene object for each loaded building, using PVP battle type when ispvp is set.
	/// _buildingRoofColor ends up holding the roof colour of the last building enumerated.
	/// </summary>
	public bool CreateAllBuildingObject()
	{
		foreach (CTerritoryBuilding building in _buildingList.Values)
		{
			eBattleType battleType = eBattleType.INFINITE;
			if (ispvp)
			{
				battleType = eBattleType.PVP;
			}
			TBuildingObj buildingObj = TObjectManager.CreateBuilding(0L, -1, building.IDX, (float)building.cell.X, (float)building.cell.Y, building.kind, building.subkind, building.level, true, true, (int)battleType);
			if (buildingObj != null)
			{
				buildingObj.kind = building.kind;
				building.SetObject(buildingObj);
				_buildingRoofColor = building.RoofColor;
			}
		}
		return true;
	}

	public short GetMapUniq()
	{
		return MapUniq;
	}

	public void SetMapUniq(short mapUniq)
	{
		MapUniq = mapUniq;
	}

	public int GetPvPFileIndex()
	{
		return PvPFileIndex;
	}

	public void SetPvPFileIndex(int pvpfileindex)
	{
		PvPFileIndex = pvpfileindex;
	}

	/// <summary>
	/// The next level is checked in the SIEGE table from building.level, while the new level comes
	/// from _buildingLevel. The two are expected to match, which OnSelect and SetBuildingLevelUI
	/// arrange.
	/// </summary>
	public void OnClickBuildingLevelPlus()
	{
		CTerritoryBuilding building = GetSelectedBuilding();
		if (building == null)
		{
			return;
		}
		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level + 1, NrBuildingInfoType.SIEGE);
		if (buildingInfo == null)
		{
			return;
		}
		_buildingLevel++;
		UpdateBuildingLevelUI();
		// The scene object is rebuilt because the level is passed only at creation.
		ChangeBuildingObject(building, _buildingLevel);
	}

	public void OnClickBuildingLevelMinus()
	{
		CTerritoryBuilding building = GetSelectedBuilding();
		if (building == null)
		{
			return;
		}
		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level - 1, NrBuildingInfoType.SIEGE);
		if (buildingInfo == null)
		{
			return;
		}
		_buildingLevel--;
		UpdateBuildingLevelUI();
		ChangeBuildingObject(building, _buildingLevel);
	}

	public void SetBuildingLevelUI(long idx)
	{
		CTerritoryBuilding building = GetBuilding(idx);
		if (building == null)
		{
			return;
		}
		_buildingLevel = building.level;
		_buildingHpLevel = building.hplevel;
		UpdateBuildingLevelUI();
		UpdateBuildingHpLevelUI();
	}

	private void UpdateBuildingLevelUI()
	{
		EditModeUI.SetLabelBuildingLevel(_buildingLevel);
	}

	/// <summary>
	/// The HP level is limited to levels the SIEGE table has for this kind, and the change is
	/// stored on the building straight away.
	/// </summary>
	public void OnClickBuildingHpLevelPlus()
	{
		CTerritoryBuilding building = GetSelectedBuilding();
		if (building == null)
		{
			return;
		}
		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, _buildingHpLevel + 1, NrBuildingInfoType.SIEGE);
		if (buildingInfo == null)
		{
			return;
		}
		_buildingHpLevel++;
		UpdateBuildingHpLevelUI();
		building.hplevel = _buildingHpLevel;
	}

    public void OnClicAllyPlus(){
        CTerritoryBuilding building = GetSelectedBuilding();
		if (building == null)
		{
			return;
		}
		// Team numbers stay within 1 to 4; ally minus keeps the same range from below.
		if (building.TeamNumber < 4){
			building.TeamNumber += 1;
		}
		EditModeDlg uIForm = UIFormManager.Instance.GetUIForm<EditModeDlg>("EditMode_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
            uIForm.Label_ALLY.text = string.Format("{0}", building.TeamNumber);
    }

	public void OnClicAllyMinus(){
        CTerritoryBuilding building = GetSelectedBuilding();
		if (building == null)
		{
			return;
		}
		if (building.TeamNumber > 1){
			building.TeamNumber -= 1;
		}
		EditModeDlg uIForm = UIFormManager.Instance.GetUIForm<EditModeDlg>("EditMode_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
            uIForm.Label_ALLY.text = string.Format("{0}", building.TeamNumber);
    }

	public void OnClickBuildingHpLevelMinus()
	{
		CTerritoryBuilding building = GetSelectedBuilding();
		if (building == null)
		{
			return;
		}
		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, _buildingHpLevel - 1, NrBuildingInfoType.SIEGE);
		if (buildingInfo == null)
		{
			return;
		}
		_buildingHpLevel--;
		UpdateBuildingHpLevelUI();
		building.hplevel = _buildingHpLevel;
	}

	public void UpdateBuildingHpLevelUI()
	{
		EditModeUI.SetLabelBuildingHpLevel(_buildingHpLevel);
	}

	/// <summary>
	/// Wraps from 11 to 1: 11 becomes 12, which resets to 1.
	/// </summary>
	public void OnClickBuildingColorNext()
	{
		_buildingRoofColor++;
        if (_buildingRoofColor > 11)
        {
            _buildingRoofColor = 1;
        }
        CTerritoryBuilding building = GetSelectedBuilding();
		if (building == null)
		{
			return;
		}
		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.SIEGE);
		if (buildingInfo == null)
		{
			return;
		}
	}

	public void OnClickBuildingColorPrev()
	{
		// Wraps from 1 to 11: 1 becomes 0, which resets to 11, and a value above 11 is first
		// clamped so that it steps to 10.
		if (_buildingRoofColor > 11)
        {
            _buildingRoofColor = 11;
        }
        _buildingRoofColor--;
        if (_buildingRoofColor < 1)
        {
            _buildingRoofColor = 11;
        }
        CTerritoryBuilding building = GetSelectedBuilding();
		if (building == null)
		{
			return;
		}
		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.SIEGE);
		if (buildingInfo == null)
		{
			return;
		}
	}

	public void OnClickBuildingStatus(bool isChecked)
	{
		CTerritoryBuilding building = GetSelectedBuilding();
		if (building == null)
		{
			return;
		}
		// Checked sets status value 2 and unchecked sets 0.
		CTerritoryBuilding.Status status = (CTerritoryBuilding.Status)(isChecked ? 2 : 0);
		building.SetStatus(status);
	}

	/// <summary>
	/// Replaces the scene object at the building's position, truncated to whole numbers, with one
	/// of the given level. It then reapplies the current HP level and reselects the new object so
	/// editing can continue.
	/// </summary>
	private void ChangeBuildingObject(CTerritoryBuilding building, int level)
	{
		if (building == null)
		{
			return;
		}
		building.level = level;
		int posX = (int)building.buildingObj.Pos.x;
		int posY = (int)building.buildingObj.Pos.z;
		TObjectManager.DeleteBuilding(building.IDX);
		eBattleType battleType = eBattleType.INFINITE;
		if (ispvp)
		{
			battleType = eBattleType.PVP;
		}
		TBuildingObj buildingObj = TObjectManager.CreateBuilding(0L, -1, building.IDX, (float)posX, (float)posY, building.kind, building.subkind, building.level, true, true, (int)battleType);
		if (buildingObj != null)
		{
			buildingObj.kind = building.kind;
			building.SetObject(buildingObj);
			building.hplevel = _buildingHpLevel;
			buildingObj.Select(true);
		}
	}

	/// <summary>
	/// Frees the footprint at the old cell before marking the same footprint, tagged with the kind,
	/// at cell (x, y).
	/// </summary>
	public void MoveBuilding(long BIDX, int x, int y)
	{
        CTerritoryBuilding building = GetBuilding(BIDX);
		if (building == null)
		{
			return;
		}
        NrBuildingInfoType buildType = (!ispvp ? NrBuildingInfoType.SIEGE : NrBuildingInfoType.RTS);
        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, buildType);
		if (buildingInfo == null)
		{
			return;
		}
		NrTSingleton<TerritoryMap>.Instance.RemoveBlock(building.cell, building.buildingObj.sizeX, building.buildingObj.sizeY);
		building.cell = NrTSingleton<TerritoryMap>.Instance.GetCell(x, y);
		NrTSingleton<TerritoryMap>.Instance.AddBlock(building.cell, building.buildingObj.sizeX, building.buildingObj.sizeY, building.kind);
	}

	/// <summary>
	/// Called each frame in edit mode; the label updates only when the terrain X or Z under the
	/// input changes.
	/// </summary>
	public void UpdateTerrainPosUI()
	{
		if (!NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			return;
		}
		Vector3 currentPosition = MainCameraController.GetTerrainPosFromInput();
		if (_preTerrainPosX == currentPosition.x && _preTerrainPosY == currentPosition.z)
		{
			return;
		}
		EditModeUI.SetLabelPos(currentPosition);
		_preTerrainPosX = currentPosition.x;
		_preTerrainPosY = currentPosition.z;
	}

	/// <summary>
	/// Only kind 17 is changed. Its object position, truncated to whole numbers, is matched against
	/// the four gate coordinates of the ground table, and subkind becomes the matching gate's
	/// number. With no match, subkind keeps its value.
	/// </summary>
	private void SetSubkind(CTerritoryBuilding building)
	{
		if (building.kind == 17)
		{
			short mapUniq = GetMapUniq();
			if (10000 <= mapUniq)
			{
				// Map ids of 10000 and above are shifted down by 9999 before the ground table
				// lookup, so 10003 becomes 4.
				mapUniq -= 9999;
			}
			int PositionX = (int)building.buildingObj.Pos.x;
			int PositionY = (int)building.buildingObj.Pos.z;
			NrGroundInfo groundInfo = NrTSingleton<TableGroundInfo>.Instance.Get(mapUniq);
			if (groundInfo != null)
			{
				if ((PositionX == groundInfo.GATE1_X) && (PositionY== groundInfo.GATE1_Y))
				{
					building.subkind = 1;
				}
				else if ((PositionX == groundInfo.GATE2_X) && (PositionY == groundInfo.GATE2_Y))
				{
					building.subkind = 2;
				}
				else if ((PositionX == groundInfo.GATE3_X) && (PositionY == groundInfo.GATE3_Y))
				{
					building.subkind = 3;
				}
				else if ((PositionX == groundInfo.GATE4_X) && (PositionY == groundInfo.GATE4_Y))
				{
					building.subkind = 4;
				}
			}
		}
	}
}

/*
 * Drives the building edit dialog: it binds named child controls of the UI object to fields, wires
 * each button and toggle to a handler, fills a horizontal grid of building slots, and forwards
 * user actions to the territory edit, quest edit and building selection singletons. BindUIControls
 * must run before BindUIEvents and before any setter, because every handler and setter reads the
 * bound fields. Handlers such as OnClickOnMove, OnClickSelectMove and OnClickBuildingSelect test
 * CTerritoryEdit and CQuestTerritoryEdit independently, so if both report edit mode, both receive
 * the call. The color, level, HP level, status and ally handlers forward only to
 * CQuestTerritoryEdit. Slot portraits loaded through load_portrait_png are recorded in
 * loaded_portrait_png so free_potrait_png can unload them together.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Relies on UIForm's BindControl and BindEvent helpers. The control fields have no initializers,
/// so they stay null until BindUIControls assigns them.
/// </summary>
public class EditModeDlg : UIForm
{
	private UIButtonEx Button_AllMove;

	private UIButtonEx Button_Exit;

	private UIButtonEx Button_OneMove;

	private UIButtonEx Button_Save;

	private UIToggle Checkbox_SelectMove;

	private UILabel Label_SelectMove;

	private UIPanel DragPanel;

	private UIScrollView ScrollView;

	private UIGrid BuildingListGrid;

	private Transform Trans_TopArea;

	/// <summary>
	/// Found under Trans_TopArea in BindUIControls, so hiding the top area with Active_TopArea also
	/// hides this panel.
	/// </summary>
	public Transform Trans_Quest;

	public Transform Trans_PvP;

	private UILabel Label_Pos;

	private UIButtonEx Button_Plus_Color;

	private UIButtonEx Button_Minus_Color;

	private UILabel Label_BuildingColor;

	private UIButtonEx Button_Plus_Level;

	private UIButtonEx Button_Minus_Level;

	private UILabel Label_BuildingLevel;

	private UIButtonEx Button_Plus_HP;

	private UIButtonEx Button_Minus_HP;

	private UILabel Label_BuildingHpLevel;

	private UIToggle Checkbox_SelectStatus;

	private UIButtonEx Button_Plus_ALLY;

	private UIButtonEx Button_Minus_ALLY;

	/// <summary>
	/// Set to "1" in BindUIControls. Nothing else in this class writes it; the ally plus and minus
	/// handlers only forward to CQuestTerritoryEdit.
	/// </summary>
	public UILabel Label_ALLY;

	/// <summary>
	/// Holds the bare file names of successful portrait loads. Each load appends a name, so loading
	/// the same image twice records it twice.
	/// </summary>
	private List<string> loaded_portrait_png = new List<string>();

	public override void BindUIControls()
	{
		// Each BindControl lookup is by child name under the given parent. The bottom-area
		// controls all hang under the direct child "BottomArea".
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(UIObject.transform, "BottomArea");
		BindControl(childNoRecursive, ref Button_AllMove, "Button_AllMove");
		BindControl(childNoRecursive, ref Button_OneMove, "Button_OneMove");
		BindControl(childNoRecursive, ref Checkbox_SelectMove, "Checkbox_SelectMove");
		BindControl(childNoRecursive, ref Label_SelectMove, "Label");
		BindControl(childNoRecursive, ref DragPanel, "DragPanel");
		// DragPanel and ScrollView bind to the same "DragPanel" object and take different
		// component types from it, a UIPanel and a UIScrollView.
		BindControl(childNoRecursive, ref ScrollView, "DragPanel");
		// The grid's direct children are the building slots that GetGridCount counts and the
		// SetButton methods fill.
		BindControl(childNoRecursive, ref BuildingListGrid, "BuildingListDragPanel");
		BindControl(childNoRecursive, ref Button_Save, "Button_Save");
		Trans_TopArea = NkUtil.GetChildNoRecursive(UIObject.transform, "TopArea");
		// Forced active while binding. Open then calls Active_TopArea(false), so the top area
		// starts hidden each time the dialog opens.
		Trans_TopArea.gameObject.SetActive(value: true);
		BindControl(Trans_TopArea, ref Label_Pos, "Label");
		Trans_Quest = NkUtil.GetChildNoRecursive(Trans_TopArea, "Quest");
		Trans_PvP = NkUtil.GetChildNoRecursive(Trans_TopArea, "PvP");
		// The color, level and HP level groups each hold children named "Button_Plus" and
		// "Button_Minus". The parent is reassigned to each group before binding so every lookup
		// resolves inside the right group.
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(Trans_Quest, "BuildingColorConfirm");
		BindControl(childNoRecursive2, ref Button_Plus_Color, "Button_Plus");
		BindControl(childNoRecursive2, ref Button_Minus_Color, "Button_Minus");
		BindControl(childNoRecursive2, ref Label_BuildingColor, "Label_BuildingColor");
		childNoRecursive2 = NkUtil.GetChildNoRecursive(Trans_Quest, "BuildingLevelConfirm");
		BindControl(childNoRecursive2, ref Button_Plus_Level, "Button_Plus");
		BindControl(childNoRecursive2, ref Button_Minus_Level, "Button_Minus");
		BindControl(childNoRecursive2, ref Label_BuildingLevel, "Label_BuildingLevel");
		childNoRecursive2 = NkUtil.GetChildNoRecursive(Trans_Quest, "BuildingHpLevelConfirm");
		BindControl(childNoRecursive2, ref Button_Plus_HP, "Button_Plus");
		BindControl(childNoRecursive2, ref Button_Minus_HP, "Button_Minus");
		BindControl(childNoRecursive2, ref Label_BuildingHpLevel, "Label_BuildingHpLevel");
		BindControl(Trans_Quest, ref Checkbox_SelectStatus, "Checkbox_SelectStatus");
		childNoRecursive2 = NkUtil.GetChildNoRecursive(Trans_PvP, "AllyConfirm");
		BindControl(childNoRecursive2, ref Button_Plus_ALLY, "Button_Plus");
		BindControl(childNoRecursive2, ref Button_Minus_ALLY, "Button_Minus");
		BindControl(childNoRecursive2, ref Label_ALLY, "Label_Ally");
		Label_ALLY.text = "1";
		// The exit button sits under a separate "Win" child rather than the bottom area.
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(childNoRecursive3, ref Button_Exit, "Button_Exit");
	}

	/// <summary>
	/// Each bound control gets one handler. Any field left null by BindUIControls would reach
	/// BindEvent as null.
	/// </summary>
	public override void BindUIEvents()
	{
		BindEvent(Button_AllMove, (EventDelegate.Callback)OnClickAllMove);
		BindEvent(Button_Exit, (EventDelegate.Callback)OnClickExit);
		// The one-move button maps to OnClickOnMove, which calls OnRemove on the active editors
		// and clears the building selection.
		BindEvent(Button_OneMove, (EventDelegate.Callback)OnClickOnMove);
		BindEvent(Button_Save, (EventDelegate.Callback)OnClickSave);
		BindEvent(Checkbox_SelectMove, (EventDelegate.Callback)OnClickSelectMove);
		BindEvent(Button_Plus_Color, (EventDelegate.Callback)OnClickBuildingColorNext);
		BindEvent(Button_Minus_Color, (EventDelegate.Callback)OnClickBuildingColorPrev);
		BindEvent(Button_Plus_Level, (EventDelegate.Callback)OnClickBuildingLevelPlus);
		BindEvent(Button_Minus_Level, (EventDelegate.Callback)OnClickBuildingLevelMinus);
		BindEvent(Button_Plus_HP, (EventDelegate.Callback)OnClickBuildingHpLevelPlus);
		BindEvent(Button_Minus_HP, (EventDelegate.Callback)OnClickBuildingHpLevelMinus);
		BindEvent(Checkbox_SelectStatus, (EventDelegate.Callback)OnClickBuildingStatus);
		BindEvent(Button_Plus_ALLY, (EventDelegate.Callback)OnClicAllyPlus);
		BindEvent(Button_Minus_ALLY, (EventDelegate.Callback)OnClicAllyMinus);
	}

	public override void SetControl()
	{
	}

	public override void Open()
	{
		// Calls base.Open first, then hides the top area that BindUIControls made active.
		base.Open();
		Active_TopArea(active: false);
	}

	public void SetLabelSelectMove(string msg)
	{
		Label_SelectMove.text = msg;
	}

	public UIPanel GetDragPanel()
	{
		return DragPanel;
	}

	/// <summary>
	/// Returns the panel on the dialog's root object, which is a different panel from the bound
	/// DragPanel.
	/// </summary>
	public UIPanel GetPanel()
	{
		return UIObject.GetComponent<UIPanel>();
	}

	/// <summary>
	/// Equals the number of direct children of the grid, so AddButton and RemoveButton each change
	/// it by one.
	/// </summary>
	public int GetGridCount()
	{
		return BuildingListGrid.transform.childCount;
	}

	/// <summary>
	/// Fills the slot at index. It looks up the building table entry for kind and level, takes the
	/// slot's two UIButtonEx components, stores "kind_level" in the first button's data and loads
	/// the body portrait. For example, kind 12 at level 3 stores "12_3" and shows "Lv.3". GetChild
	/// throws for an index outside 0 to GetGridCount()-1, so enough slots must exist first.
	/// </summary>
	public void SetButtonTerritoryEdit(int index, int kind, int level, int count)
	{
		string imgname = string.Empty;
		BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level);
		if (nrBuildingInfo != null)
		{
			imgname = $"Body_{nrBuildingInfo.Code.ToLower()}_{nrBuildingInfo.IMG_NUM:D2}";
		}
		Transform child = BuildingListGrid.transform.GetChild(index);
		if (!(child == null))
		{
			UIButtonEx uIButtonEx = null;
			UIButtonEx uIButtonEx2 = null;
			// The slot prefab must carry at least two UIButtonEx components. Index 0 becomes the
			// radio select button and index 1 the check button. With fewer than two, this indexing
			// throws IndexOutOfRangeException.
			uIButtonEx = child.GetComponents<UIButtonEx>()[0];
			uIButtonEx2 = child.GetComponents<UIButtonEx>()[1];
			UILabel component = null;
			UILabel component2 = null;
			UITexture component3 = null;
			BindControl(child, ref component, "Label_Level");
			BindControl(child, ref component2, "Label_Count");
			BindControl(child, ref component3, "Sprite_BuildingImage");
			uIButtonEx.option = UIButton.ButtonOptions.Radio;
			BindEvent(uIButtonEx, (EventDelegate.Callback)OnClickBuildingSelect);
			uIButtonEx2.option = UIButton.ButtonOptions.Check;
			BindEvent(uIButtonEx2, (EventDelegate.Callback)OnClick);
			// The selection handlers receive this button's GameObject, and this "kind_level"
			// string is how that object identifies the building.
			uIButtonEx.data = $"{kind}_{level}";
			if (nrBuildingInfo != null)
			{
				// Uses the table code as stored and pads IMG_NUM to two digits. For example, code
				// "Abc" with IMG_NUM 7 loads "body_Abc_07.png".
				component3.mainTexture = load_portrait_png($"body_{nrBuildingInfo.Code}_{nrBuildingInfo.IMG_NUM:D2}.png");
				component3.gameObject.SetActive(value: true);
			}
			else
			{
				component3.gameObject.SetActive(value: false);
			}
			component.text = $"Lv.{level}";
			// The level label appears only when the table has an entry for kind and level.
			component.gameObject.SetActive(null != nrBuildingInfo);
			component2.text = $"{count}";
			// The count label shows when there is a table entry or the count exceeds one. For
			// example, count 3 with no entry still shows "3", but count 1 with no entry is hidden.
			component2.gameObject.SetActive(1 < count || null != nrBuildingInfo);
		}
	}

	/// <summary>
	/// Sets up the slot the same way as SetButtonTerritoryEdit, but the portrait comes from
	/// imgname, built with the lowercased code and a ".png" suffix. For example, code "Abc" with
	/// IMG_NUM 7 gives "Body_abc_07.png". The level and count labels are always hidden.
	/// </summary>
	public void SetButtonPvPEdit(int index, int kind, int level, int count)
	{
		string imgname = string.Empty;
		BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level);
		if (nrBuildingInfo != null)
		{
			imgname = $"Body_{nrBuildingInfo.Code.ToLower()}_{nrBuildingInfo.IMG_NUM:D2}.png";
		}
		Transform child = BuildingListGrid.transform.GetChild(index);
		if (!(child == null))
		{
			UIButtonEx uIButtonEx = null;
			UIButtonEx uIButtonEx2 = null;
			uIButtonEx = child.GetComponents<UIButtonEx>()[0];
			uIButtonEx2 = child.GetComponents<UIButtonEx>()[1];
			UILabel component = null;
			UILabel component2 = null;
			UITexture component3 = null;
			BindControl(child, ref component, "Label_Level");
			BindControl(child, ref component2, "Label_Count");
			BindControl(child, ref component3, "Sprite_BuildingImage");
			uIButtonEx.option = UIButton.ButtonOptions.Radio;
			BindEvent(uIButtonEx, (EventDelegate.Callback)OnClickBuildingSelect);
			uIButtonEx2.option = UIButton.ButtonOptions.Check;
			BindEvent(uIButtonEx2, (EventDelegate.Callback)OnClick);
			uIButtonEx.data = $"{kind}_{level}";
			if (nrBuildingInfo != null)
			{
				component3.mainTexture = load_portrait_png(imgname);
				component3.gameObject.SetActive(value: true);
			}
			else
			{
				component3.gameObject.SetActive(value: false);
			}
			component.text = $"Lv.{level}";
			component.gameObject.SetActive(value: false);
			component2.text = $"{count}";
			component2.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Sets up the slot the same way again, but the portrait name also depends on the unit table
	/// entry for kind. If the unit entry is missing while the building entry exists, text keeps the
	/// "Body_&lt;lowercase code&gt;_NN" value with no extension, and that is the name that gets
	/// loaded.
	/// </summary>
	public void SetButtonQuestEdit(int index, int kind, int level, int count)
	{
		string text = string.Empty;
		BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level);
		if (nrBuildingInfo != null)
		{
			text = $"Body_{nrBuildingInfo.Code.ToLower()}_{nrBuildingInfo.IMG_NUM:D2}";
		}
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
		if (nrUnitInfo != null && nrBuildingInfo != null)
		{
			// Unit types 5 and 6 use an "icon_" file name with no image number; other types use
			// the body portrait. Both branches read nrBuildingInfo, so this is skipped when no
			// building entry exists for this kind and level.
			text = ((nrUnitInfo.Type != 5 && nrUnitInfo.Type != 6) ? $"body_{nrBuildingInfo.Code}_{nrBuildingInfo.IMG_NUM:D2}.png" : $"icon_{nrBuildingInfo.Code}.png");
		}
		Transform child = BuildingListGrid.transform.GetChild(index);
		if (!(child == null))
		{
			UIButtonEx uIButtonEx = null;
			UIButtonEx uIButtonEx2 = null;
			uIButtonEx = child.GetComponents<UIButtonEx>()[0];
			uIButtonEx2 = child.GetComponents<UIButtonEx>()[1];
			UILabel component = null;
			UILabel component2 = null;
			UITexture component3 = null;
			BindControl(child, ref component, "Label_Level");
			BindControl(child, ref component2, "Label_Count");
			BindControl(child, ref component3, "Sprite_BuildingImage");
			uIButtonEx.option = UIButton.ButtonOptions.Radio;
			BindEvent(uIButtonEx, (EventDelegate.Callback)OnClickBuildingSelect);
			uIButtonEx2.option = UIButton.ButtonOptions.Check;
			BindEvent(uIButtonEx2, (EventDelegate.Callback)OnClick);
			uIButtonEx.data = $"{kind}_{level}";
			if (nrBuildingInfo != null)
			{
				component3.mainTexture = load_portrait_png(text);
				component3.gameObject.SetActive(value: true);
			}
			else
			{
				component3.gameObject.SetActive(value: false);
			}
			component.text = $"Lv.{level}";
			component.gameObject.SetActive(value: false);
			component2.text = $"{count}";
			component2.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Loads the slot prefab without instantiating it, clones it under the grid, and places the
	/// clone along x at 110 units per slot. Returns without changes if the prefab or the clone is
	/// null.
	/// </summary>
	public void AddButton()
	{
		string filename = "Interface/EditMode_Building_New2";
		Object obj = Load_Non_Instantiate(filename, "UI Root (2D)");
		if (null == obj)
		{
			return;
		}
		// Read before the clone is parented, so the value is the new slot's zero-based index. With
		// 3 slots already present, the new one lands at x = 330.
		int gridCount = GetGridCount();
		GameObject gameObject = Object.Instantiate(obj) as GameObject;
		if (!(null == gameObject))
		{
			gameObject.transform.parent = BuildingListGrid.transform;
			// Assigning parent keeps the object's world transform, so the scale and position are
			// then set explicitly in the grid's local space.
			gameObject.transform.localScale = BuildingListGrid.transform.localScale;
			Vector3 zero = Vector3.zero;
			zero.x = (float)gridCount * 110f;
			gameObject.transform.localPosition = zero;
		}
	}

	/// <summary>
	/// Removes the last slot. With no slots the index is -1 and the method returns.
	/// DestroyImmediate makes the removal visible to GetGridCount at once, whereas Destroy would
	/// defer it to the end of the frame.
	/// </summary>
	public void RemoveButton()
	{
		int gridCount = GetGridCount();
		int index = gridCount - 1;
		if (0 > index)
		{
			return;
		}
		Transform child = BuildingListGrid.transform.GetChild(index);
		if (!(null == child))
		{
			Object.DestroyImmediate(child.gameObject);
		}
	}

	/// <summary>
	/// Passes the flag to RestrictWithinBounds and enables or disables every slot's
	/// UIDragScrollView. Slots without that component are skipped.
	/// </summary>
	public void SetDragPanelEvent(bool isEnable)
	{
		ScrollView.RestrictWithinBounds(isEnable);
		int gridCount = GetGridCount();
		for (int i = 0; i < gridCount; i++)
		{
			Transform child = BuildingListGrid.transform.GetChild(i);
			if (!(null == child))
			{
				UIDragScrollView component = child.GetComponent<UIDragScrollView>();
				if (!(null == component))
				{
					component.enabled = isEnable;
				}
			}
		}
	}

	public void ScrollViewResetPosition()
	{
		ScrollView.ResetPosition();
	}

	public void isShowButtonOneMove(bool isShow)
	{
		Button_OneMove.gameObject.SetActive(isShow);
	}

	public void SetSelectMoveCheckBox(bool isChecked)
	{
		// Set before the value so the toggle accepts being switched off.
		Checkbox_SelectMove.optionCanBeNone = true;
		Checkbox_SelectMove.value = isChecked;
	}

	public void SetLabelBuildingLevel(int level)
	{
		Label_BuildingLevel.text = $"{level}";
	}

	public void SetLabelBuildingHpLevel(int hp)
	{
		Label_BuildingHpLevel.text = $"{hp}";
	}

	public void SetLabelPos(Vector3 pos)
	{
		// Shows the x and z components to two decimals and labels z as "y". For example, (1.5, 0,
		// -2) shows "X : 1.50, y : -2.00".
		Label_Pos.text = $"X : {pos.x:F2}, y : {pos.z:F2}";
	}

	public void isShowLabelPos(bool show)
	{
		Label_Pos.gameObject.SetActive(show);
	}

	/// <summary>
	/// In territory edit or extend mode, the confirmation shows only when deployable buildings
	/// minus inventory buildings is positive. For example, 10 deployable and 4 in inventory gives
	/// 6, which shows the box and returns. A result of 0 or less falls through to the quest check,
	/// which always asks. Confirming runs OnRemoveAllYes.
	/// </summary>
	private void OnClickAllMove()
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			int num = NrTSingleton<CTerritory>.Instance.GetBuildingCountDeployable() - NrTSingleton<CTerritoryEdit>.Instance.GetInvenBuildingCount();
			if (0 < num)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnRemoveAllYes, null, ValtaNix.NTextManager.Instance.GetText("Interface", "1545"), ValtaNix.NTextManager.Instance.GetText("Interface", "1546"));
				return;
			}
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnRemoveAllYes, null, ValtaNix.NTextManager.Instance.GetText("Interface", "1545"), ValtaNix.NTextManager.Instance.GetText("Interface", "1546"));
		}
	}

	private void OnRemoveAllYes(string userData)
	{
		// Modes are re-read when the user confirms, so an editor whose mode ended while the box
		// was open is skipped.
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnRemoveAll();
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnRemoveAll();
		}
	}

	/// <summary>
	/// In territory edit mode, exit is refused with a system message while GetTerritoryChange is
	/// true. Otherwise moved buildings require confirmation through OnExitYes, and without them
	/// OnExit runs at once. Quest edit follows the same confirm-or-exit path. Extend mode exits
	/// through OnExtendExit only when no earlier branch returned.
	/// </summary>
	private void OnClickExit()
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			if (NrTSingleton<CTerritory>.Instance.GetTerritoryChange())
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", 381), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
				return;
			}
			if (NrTSingleton<CTerritoryEdit>.Instance.IsMovedBuilding)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnExitYes, null, ValtaNix.NTextManager.Instance.GetText("Interface", "1547"), ValtaNix.NTextManager.Instance.GetText("Interface", "1548"));
				return;
			}
			else
			{
				NrTSingleton<CTerritoryEdit>.Instance.OnExit();
			}
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsMovedBuilding)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnExitYes, null, ValtaNix.NTextManager.Instance.GetText("Interface", "1547"), ValtaNix.NTextManager.Instance.GetText("Interface", "1548"));
				return;
			}
			else
			{
				NrTSingleton<CQuestTerritoryEdit>.Instance.OnExit();
			}
		}
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnExtendExit();
		}
	}

	/// <summary>
	/// Handles only edit modes. Extend mode never reaches a confirmation here, because OnClickExit
	/// exits it directly.
	/// </summary>
	private void OnExitYes(string userData)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnExit();
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnExit();
		}
	}

	private void OnClickOnMove()
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnRemove();
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnRemove();
		}
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
	}

	/// <summary>
	/// Uses the same pattern as OnClickExit, minus the territory-change check. Moved buildings
	/// require confirmation through OnSaveYes, otherwise OnSaveOk runs immediately. Extend mode
	/// saves through OnExtendSaveOk when nothing earlier returned.
	/// </summary>
	private void OnClickSave()
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			if (NrTSingleton<CTerritoryEdit>.Instance.IsMovedBuilding)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnSaveYes, null, ValtaNix.NTextManager.Instance.GetText("Interface", "1550"), ValtaNix.NTextManager.Instance.GetText("Interface", "1549"));
				return;
			}
			else
			{
				NrTSingleton<CTerritoryEdit>.Instance.OnSaveOk();
			}
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsMovedBuilding)
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnSaveYes, null, ValtaNix.NTextManager.Instance.GetText("Interface", "1550"), ValtaNix.NTextManager.Instance.GetText("Interface", "1549"));
				return;
			}
			else
			{
				NrTSingleton<CQuestTerritoryEdit>.Instance.OnSaveOk();
			}
		}
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnExtendSaveOk();
		}
	}

	private void OnSaveYes(string userData)
	{
		if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnSaveOk();
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnSaveOk();
		}
	}

	private void OnClickSelectMove()
	{
		// UIToggle.current is the toggle that raised this event. Its value is captured and then
		// copied to IsSelectMoveOn on each editor whose mode is active.
		bool value = UIToggle.current.value;
		UIToggle.current.optionCanBeNone = true;
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.IsSelectMoveOn = value;
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.IsSelectMoveOn = value;
		}
	}

	private void OnClickBuildingColorNext()
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingColorNext();
		}
	}

	private void OnClickBuildingColorPrev()
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingColorPrev();
		}
	}

	private void OnClickBuildingLevelPlus()
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingLevelPlus();
		}
	}

	private void OnClickBuildingLevelMinus()
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingLevelMinus();
		}
	}

	private void OnClickBuildingHpLevelPlus()
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingHpLevelPlus();
		}
	}

	private void OnClickBuildingHpLevelMinus()
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingHpLevelMinus();
		}
	}

	public void OnClickBuildingStatus()
	{
		// Same pattern as OnClickSelectMove. The toggle state is handed to the quest editor as the
		// building status flag.
		bool active = UIToggle.current.value;
		UIToggle.current.optionCanBeNone = true;
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClickBuildingStatus(active);
		}
	}

	private void OnClicAllyPlus()
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClicAllyPlus();
		}
	}

	private void OnClicAllyMinus()
	{
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClicAllyMinus();
		}
	}

	private void OnClickBuildingSelect()
	{
		// The sender is a slot's radio button, whose data holds the "kind_level" string set by the
		// SetButton methods.
		GameObject gameObject = UIButtonEx.current.gameObject;
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnSelectReserved(gameObject);
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnSelectReserved(gameObject);
		}
	}

	private void OnClick()
	{
		// Both UIButtonEx components sit on the same slot object, so this handler and
		// OnClickBuildingSelect pass the same GameObject. The editors tell them apart only by
		// which method is called.
		GameObject gameObject = UIButtonEx.current.gameObject;
		if (NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode || NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnClick(gameObject);
		}
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
		{
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnClick(gameObject);
		}
	}

	/// <summary>
	/// Unloads each recorded name through TsLoaderManager, then clears the list so a second call
	/// has nothing to unload.
	/// </summary>
	private void free_potrait_png()
	{
		if (loaded_portrait_png.Count <= 0)
		{
			return;
		}
		foreach (string item in loaded_portrait_png)
		{
			TsLoaderManager.Instance.Unload(item);
		}
		loaded_portrait_png.Clear();
	}

	/// <summary>
	/// Prefixes the name with the portraits folder, so "body_Abc_07.png" becomes
	/// "artresources/ui/BodyPortraits/body_Abc_07.png". Only non-null loads are recorded. The
	/// result is null when the loader returns null or when the loaded object is not a Texture.
	/// </summary>
	private Texture load_portrait_png(string filename)
	{
		string filename2 = $"artresources/ui/BodyPortraits/{filename}";
		Object @object = TsLoaderManager.Instance.Load_Resouce(filename2);
		if (null == @object)
		{
			return null;
		}
		loaded_portrait_png.Add(filename);
		return @object as Texture;
	}

	public void Active_TopArea(bool active)
	{
		// Trans_Quest and Trans_PvP are children of this area, so both follow its visibility.
		Trans_TopArea.gameObject.SetActive(active);
	}
}

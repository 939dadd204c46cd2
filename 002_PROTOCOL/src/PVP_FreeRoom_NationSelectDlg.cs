/*
 * Fills three rows of general buttons from each button's data value and, on a click, sends that
 * general to the server as a type change for one room slot, then closes. Rows are filled in Init
 * and again on each Open: a button stays shown only if it carries data and MyInfoManager has info
 * for that general, and then it gets a name and portrait from the unit table. EnableFromUserIndex
 * has to set the slot first, since the packet carries UserSlotPos, which starts at -1.
 */
using UnityEngine;
using System;
using BaseTable;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class PVP_FreeRoom_NationSelectDlg : UIForm
{
	public class cNation_Btns
	{
		public Transform _trans;

		public UIButtonEx Btn_Gogurye;

		public UIButtonEx Btn_Bakje;

		public UIButtonEx Btn_Shinra;
	}

	private UIGrid Grid_TeamList;

	private UIButtonEx Btn;

	private int UserSlotPos = -1;

	private cNation_Btns[] Btn_Nations = new cNation_Btns[5];

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init()
	{
		NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_FreeRoom_NationSelect2", "Grid_Row1", "OnClick_SelBtn");
		NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_FreeRoom_NationSelect2", "Grid_Row2", "OnClick_SelBtn");
		NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_FreeRoom_NationSelect2", "Grid_Row3", "OnClick_SelBtn");
		UpdateGeneralList();
	}

	public override void Open()
	{
		base.Open();
		UpdateGeneralList();
	}

	public override void SetControl()
	{
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(UIObject.transform, "PVP_FreeRoom_GeneralSelect");
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(UIObject.transform, "Btn");
		UIButtonEx component = null;
		BindControl(childNoRecursive2, ref component, "Btn");
		BindEvent(component, Close);
	}

	public override void Update()
	{
		if (UIObject.activeInHierarchy)
		{
		}
	}

	public void UpdateGeneralList()
	{
		UpdateGeneralList("Grid_Row1");
		UpdateGeneralList("Grid_Row2");
		UpdateGeneralList("Grid_Row3");
	}

	public void UpdateGeneralList(string str)
	{
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(UIObject.transform, "PVP_FreeRoom_GeneralSelect");
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(childNoRecursive, str);
		// Each child is shown first and hidden again when it lacks data or general info, so a
		// rebuild undoes states left from earlier fills.
		for (int i = 0; i < childNoRecursive2.childCount; i++)
		{
			Transform child = childNoRecursive2.GetChild(i);
			child.gameObject.SetActive(value: true);
			UIButtonEx component = child.GetComponent<UIButtonEx>();
			if (component.data == null)
			{
				child.gameObject.SetActive(value: false);
				continue;
			}
			BindEvent(component, OnClick_SelBtn);
			// The button data is unboxed as an int general kind; a boxed value of another type
			// throws InvalidCastException.
			int num = (int)component.data;
			Simulator.PVP_REINFORCEMENT_INFO generalInfo = NrTSingleton<MyInfoManager>.Instance.GetGeneralInfo(num);
			if (generalInfo == null)
			{
				child.gameObject.SetActive(value: false);
				continue;
			}
			BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(num, BaseTable.NrUnitInfoType.NONE);
			UILabel component2 = null;
			BindControl(child, ref component2, "Label_name");
			component2.text = nrUnitInfo.Name;
			UISprite component3 = null;
			BindControl(child, ref component3, "Sprite_pot");
			// Portrait sprite names follow the unit code, so code X gives Pot_X_attackMain.
			component3.spriteName = $"Pot_{nrUnitInfo.Code}_attackMain";
		}
		// Repositions the row after the visibility changes above.
		childNoRecursive2.gameObject.GetComponent<UIGrid>().Reposition();
	}

	public override void Close()
	{
		base.Close();
	}

	public void EnableFromUserIndex(int Index)
	{
		// Indexes 5 and above are ignored and leave the earlier slot in place.
		if (Index >= 5)
		{
			return;
		}
		SetUserSlotPos(Index);
	}

	private void SetUserSlotPos(int slotpos)
	{
		UserSlotPos = slotpos;
	}

	public void OnClick_SelBtn()
	{
		int num = (int)UIButtonEx.current.data;
		// Change type 1 with the clicked general's kind, sent for the slot set by
		// EnableFromUserIndex.
		SendPacket_TypeChange(1, num);
		Close();
	}

	private void SendPacket_TypeChange(int changetype, int selectindex)
	{
		GS_PVP_TYPE_CHANGE_REQ gS_PVP_TYPE_CHANGE_REQ = new GS_PVP_TYPE_CHANGE_REQ();
		gS_PVP_TYPE_CHANGE_REQ.i32RoomChangeType = changetype;
		// UserSlotPos is cast to a byte, so the initial -1 would go out as 255.
		gS_PVP_TYPE_CHANGE_REQ.bySlotPos = (byte)UserSlotPos;
		gS_PVP_TYPE_CHANGE_REQ.i32SelectIndex = selectindex;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ, gS_PVP_TYPE_CHANGE_REQ);
	}
}

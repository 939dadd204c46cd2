/*
 * Shows a team picker for one player slot of a free PvP room and sends the chosen team to the
 * server. BindUIControls finds four panels, one per slot, each with four team buttons.
 * BindUIEvents tags those buttons with team numbers 1 to 4. EnableFromUserIndex then shows only
 * the panel for the given slot and stores that slot, so it must run before any team click. Each
 * team click sends a type-change request and closes the dialog, while the background button only
 * closes it.
 */
using GAME;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PVP_FreeRoom_TeamSelectDlg : UIForm
{
	/// <summary>
	/// Root transform and four team buttons of one slot's panel.
	/// </summary>
	public class cTeam_Btns
	{
		public Transform _trans;

		public UIButtonEx Btn_1Blue;

		public UIButtonEx Btn_2Black;

		public UIButtonEx Btn_3Red;

		public UIButtonEx Btn_4Purple;
	}

	private UIGrid Grid_TeamList;

	private UIButtonEx Btn;

	private int UserSlotPos = -1;

	/// <summary>
	/// One entry for each slot from 0 to 3. Entry i-1 is built from the panel whose name ends in i.
	/// </summary>
	private cTeam_Btns[] Btn_Teams = new cTeam_Btns[4];

	public override void BindUIControls()
	{
		UIObject.SetActive(true);
		BindControl(UIObject.transform, ref Grid_TeamList, "Grid_TeamList");
		int childCount = Grid_TeamList.transform.childCount;
		Transform transform = Grid_TeamList.transform;
		// i runs from 1 to 4 to match the panel names, so slot 0 uses PVP_FreeRoom_TeamSelect1 and
		// slot 3 uses PVP_FreeRoom_TeamSelect4.
		for (int i = 1; i < 5; i++)
		{
			Btn_Teams[i - 1] = new cTeam_Btns();
			string name = $"PVP_FreeRoom_TeamSelect{i}";
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(UIObject.transform, name);
			// Each panel starts hidden until EnableFromUserIndex shows one.
			childNoRecursive.gameObject.SetActive(false);
			if (null == childNoRecursive)
			{
				continue;
			}
			Btn_Teams[i - 1]._trans = childNoRecursive;
			Transform child = NkUtil.GetChild(Btn_Teams[i - 1]._trans, "Label_1Blue");
			BindControl(child, ref Btn_Teams[i - 1].Btn_1Blue, "Sprite_able");
			Transform child2 = NkUtil.GetChild(Btn_Teams[i - 1]._trans, "Label_2Green");
			BindControl(child2, ref Btn_Teams[i - 1].Btn_2Black, "Sprite_able");
			Transform child3 = NkUtil.GetChild(Btn_Teams[i - 1]._trans, "Label_3Red");
			BindControl(child3, ref Btn_Teams[i - 1].Btn_3Red, "Sprite_able");
			Transform child4 = NkUtil.GetChild(Btn_Teams[i - 1]._trans, "Label_4Purple");
			BindControl(child4, ref Btn_Teams[i - 1].Btn_4Purple, "Sprite_able");
		}
		BindControl(UIObject.transform, ref Btn, "Btn");
	}

	public override void BindUIEvents()
	{
		for (int i = 0; i < 4; i++)
		{
			BindEvent(Btn_Teams[i].Btn_1Blue, OnClickBlue);
			BindEvent(Btn_Teams[i].Btn_2Black, OnClickGreen);
			BindEvent(Btn_Teams[i].Btn_3Red, OnClickRed);
			BindEvent(Btn_Teams[i].Btn_4Purple, OnClickPurple);
			BindEvent(Btn, OnClickBackGround);
			// The data value is the team number sent as the select index. It runs from 1 to 4 and
			// is the same in every slot's panel.
			Btn_Teams[i].Btn_1Blue.data = 1;
			Btn_Teams[i].Btn_2Black.data = 2;
			Btn_Teams[i].Btn_3Red.data = 3;
			Btn_Teams[i].Btn_4Purple.data = 4;
		}
	}

	public override void Init()
	{
	}

	public void EnableFromUserIndex(int Index)
	{
		// An index of 4 or more is ignored and leaves all panels and the stored slot unchanged. A
		// negative index hides every panel but is still stored.
		if (Index >= 4)
		{
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			if (i == Index)
			{
				Btn_Teams[i]._trans.gameObject.SetActive(true);
			}
			else
			{
				Btn_Teams[i]._trans.gameObject.SetActive(false);
			}
		}
		SetUserSlotPos(Index);
	}

	private void SetUserSlotPos(int slotpos)
	{
		UserSlotPos = slotpos;
	}

	private void SendPacket_TypeChange(int changetype, int selectindex)
	{
		GS_PVP_TYPE_CHANGE_REQ gS_PVP_TYPE_CHANGE_REQ = new GS_PVP_TYPE_CHANGE_REQ();
		gS_PVP_TYPE_CHANGE_REQ.i32RoomChangeType = changetype;
		// Slot set by EnableFromUserIndex. The default -1 is sent as byte 255.
		gS_PVP_TYPE_CHANGE_REQ.bySlotPos = (byte)UserSlotPos;
		gS_PVP_TYPE_CHANGE_REQ.i32SelectIndex = selectindex;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ, gS_PVP_TYPE_CHANGE_REQ);
	}

	private void OnClickBlue()
	{
		// All four team handlers send change type 2 with the clicked button's team number and then
		// close. They differ only in name.
		SendPacket_TypeChange(2, (int)UIButtonEx.current.data);
		Close();
	}

	private void OnClickGreen()
	{
		SendPacket_TypeChange(2, (int)UIButtonEx.current.data);
		Close();
	}

	private void OnClickRed()
	{
		SendPacket_TypeChange(2, (int)UIButtonEx.current.data);
		Close();
	}

	private void OnClickPurple()
	{
		SendPacket_TypeChange(2, (int)UIButtonEx.current.data);
		Close();
	}

	private void OnClickBackGround()
	{
		Close();
	}
}

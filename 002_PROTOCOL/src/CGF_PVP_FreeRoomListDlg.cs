/*
 * Fills one row of the free PvP room list from a PVP_ROOM_INFO and forwards clicks on that row to
 * the PVP_FreeRoomList2 list dialog. SetGridData keeps the room in m_data, and OnClick_Room later
 * hands it to that dialog.
 */
using UnityEngine;
using ValtaNix;
using BaseTable;
using static GameDef;
using PROTOCOL;
using PROTOCOL.COMMON;
using RPU;
using PROTOCOL.GAME;

public class CGF_PVP_FreeRoomListDlg : CustomGridFunction
{
	#region ENUM
	#endregion
		
	#region VARIABLE
	private RoomInfo_UI						m_roomInfo			= null;
	/// <summary>
	/// Room from the last SetGridData call; the click handler uses this rather than the button's
	/// data.
	/// </summary>
	PROTOCOL.COMMON.PVP_ROOM_INFO			m_data;
	#endregion

	#region PROPERTY
	#endregion


	#region FUNCTION
	public CGF_PVP_FreeRoomListDlg() : base() { }

	protected override void BindControls()
	{
		base.BindControls();

		/* 전체 Root */
		m_roomInfo								= new RoomInfo_UI();
		m_roomInfo.GameObj_Root					= this.gameObject;

		/* Btn 정보 */
		m_roomInfo.Btn_RoomList					= GetComponent<UIButtonEx>();

		/* 전체 UI */
		BindControl(transform, ref m_roomInfo.Sprite_Face, "Sprite_Face");
		BindControl(transform, ref m_roomInfo.Sprite_Lock, "Sprite_Lock");
		BindControl(transform, ref m_roomInfo.Label_Name, "Label_Name");
		BindControl(transform, ref m_roomInfo.Label_Map, "Label_Map");
		BindControl(transform, ref m_roomInfo.Label_Num, "Label_Num");
	}

	protected override void BindEvents()
	{
		base.BindEvents();
		BindEvent(m_roomInfo.Btn_RoomList, OnClick_Room);
	}
	
	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);
		var data = ((PVP_ROOM_INFO)obj[1]);
		m_data = data;
		// A chief UID of 0 marks an empty entry, and the whole row is hidden.
		if (data.ChiefUID == 0)
		{
			m_roomInfo.GameObj_Root.SetActive(false);
		}
		else
		{
			m_roomInfo.GameObj_Root.SetActive(true);
			m_roomInfo.Btn_RoomList.data = data.RoomID;

			m_roomInfo.Label_Name.gameObject.SetActive(true);
			m_roomInfo.Sprite_Face.gameObject.SetActive(true);
			m_roomInfo.Label_Map.gameObject.SetActive(true);
			m_roomInfo.Label_Num.gameObject.SetActive(true);

			if (data.IsPassword == 1)
			{
				m_roomInfo.Sprite_Lock.gameObject.SetActive(true);
			}
			else
			{
				m_roomInfo.Sprite_Lock.gameObject.SetActive(false);
			}

			int emptyCount = 0;
			int currentUserInSlot = 0;
			// Reads exactly five slots, so PVPUserInfos needs at least five entries.
			// currentUserInSlot counts slots flagged IsSlotInPlayer, and emptyCount counts those
			// of them with a nonzero UID. Example: three open slots, two of them filled, gives
			// "2/3".
			for (int i = 0; i < 5; ++i)
			{
				if (data.PVPUserInfos[i].IsSlotInPlayer)
				{
					++currentUserInSlot;
					if (data.PVPUserInfos[i].UID != 0)
						++emptyCount;
				}

				// The chief's nickname and the room's map name come from the slot whose UID
				// matches ChiefUID.
				if (data.PVPUserInfos[i].UID == data.ChiefUID)
				{
					m_roomInfo.Set_Name(data.PVPUserInfos[i].NickName);
					m_roomInfo.Set_MapName(data.GroundMapKind);
				}
			}

			// Battle type 1 always shows a fixed "4/4", whatever the slots hold.
			if (data.BattleType == 1)
			{
				m_roomInfo.Set_EmptyCount(4, 4);
			}
			else
			{
				m_roomInfo.Set_EmptyCount(emptyCount, currentUserInSlot);
			}
		}
	}

	#region EVENT
	void OnClick_Room()
	{
		var UI = UIFormManager.Instance.FindUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2");
		// If the list dialog does not report a double click for this room ID, the click marks the
		// room and shows its info. A later click that the dialog does report as a double click
		// enters the room.
		if (!UI.IsDoubleClick(m_data.RoomID))
		{
			UI.Active_DoubleClick(m_data.RoomID);
			UI.Active_Roomin_Info(true);
			UI.Set_CurrRoom_Info(m_data);
		}
		else
		{
			UI.Event_Enter_Room();
		}

	}
	
	#endregion
	#endregion

	private class RoomInfo_UI
	{
		public GameObject								GameObj_Root;
		public UIButtonEx								Btn_RoomList;
		public UILabel									Label_Name;
		public UISprite									Sprite_Face;
		public UISprite									Sprite_Lock;
		public UILabel									Label_Map;
		public UILabel									Label_Num;

		public void Set_Name(char[] a_cNickName)
		{
			Label_Name.text = TKString.NEWString(a_cNickName);
		}
		
		public void Set_MapName(int a_nMapkind)
		{
			BaseTable.NrPvpMapInfo mapInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(a_nMapkind);
			if (null != mapInfo)
			{
				Label_Map.text = NTextManager.Instance.GetText(mapInfo.title_type, mapInfo.title_idx);
			}
		}

		public void Set_EmptyCount(int a_nCurrCnt, int a_nMaxCnt)
		{
			Label_Num.text = string.Format("{0}/{1}", a_nCurrCnt, a_nMaxCnt);
		}
	}
}

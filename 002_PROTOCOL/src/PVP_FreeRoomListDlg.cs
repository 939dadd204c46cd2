/*
 * Shows the PvP room list as a scrolling grid filtered by map type (all, normal, use-map), pages
 * through it by asking the server for one page at a time, and lets the player enter a chosen room,
 * quick-start or go to room creation. Every list request ends in the four-argument
 * Send_GS_PVP_ROOMLIST_REQ, which only records in m_bIsRemovelist whether the next reply replaces
 * or extends the grid. Update_UI takes the reply, stores its page counts per map type in
 * dic_PageInfo, sets m_CurrState and passes the rooms to Set_Room_Info. Event_Enter_Room reads
 * m_CurrRoomInfo, so Set_CurrRoom_Info has to run first. The dialog also mirrors the current chat
 * list into its own text list.
 */
using UnityEngine;
using BaseTable;
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class PVP_FreeRoomListDlg : UIForm
{
	private UILabel Label_Title;

	private UISprite Sprite_Map;

	private UILabel Label_NoRoomGuide;

	private UILabel Label_Info1;

	private UILabel Label_Info2;

	private UILabel Label_Info3;

	private UIButtonEx Btn_NextPage;

	private UIButtonEx Btn_PreviousPage;

	private UILabel Label_Page;

	private UIToggle Toggle_All;

	private UIToggle Toggle_Usemap;

	private UIToggle Toggle_Normal;

	private UIButtonEx Btn_All;

	private UIButtonEx Btn_Usemap;

	private UIButtonEx Btn_Normal;

	private UIButtonEx Btn_Enter;

	private UIButtonEx Btn_See;

	private UIButtonEx Btn_FastEnter;

	private UIButtonEx Btn_RoomMake;

	private UIButtonEx Btn_Close;

	private UIButtonEx Btn_Party;

	private UIButtonEx Btn_Pre;

	private UIButtonEx Btn_Help2;

	private UIButtonEx Btn_ResultRefresh;

	private UIToggle Toggle_FindEnterRoom;

	private UIButton Btn_FindEnterRoom;

	private UITextList ChatTestList;

	private UIProgressBar ChatProgressBar;

	private UILabel Label_ChatText;

	private UIButtonEx Btn_OpenChat;

	/// <summary>
	/// Guard set by Get_IsAlreadyClick and cleared by Update_UI through Set_Click_Check, so a
	/// refresh can't be sent again until a list reply has been applied.
	/// </summary>
	private bool m_bIsBtnCheck;
   
	/// <summary>
	/// Map type of the last reply applied by Update_UI; paging and refresh reuse it, so they act on
	/// the filter the server last answered for.
	/// </summary>
	private GameDef.E_PVP_MAPTYPE m_CurrState;

	private UIScrollViewEx ScrollViewEx_RoomList;

	private ScrollGrid.CustomGrid Grid_RoomList;

	private GameObject Grid_Root_RoomList;

	private DoubleClick_Check m_DoubleClick = new DoubleClick_Check();

	/// <summary>
	/// Page counters kept per map type; only the three keys added in BindUIControls exist, so
	/// indexing with any other map type throws KeyNotFoundException.
	/// </summary>
	private Dictionary<GameDef.E_PVP_MAPTYPE, PageInfo> dic_PageInfo = new Dictionary<GameDef.E_PVP_MAPTYPE, PageInfo>();

	/// <summary>
	/// Room last shown by Set_CurrRoom_Info; Event_Enter_Room reads its battle type, password flag
	/// and ID.
	/// </summary>
	private PVP_ROOM_INFO m_CurrRoomInfo;

	/// <summary>
	/// Search filter sent as byFindEnterRoom with every list request unless a caller passes a value
	/// explicitly.
	/// </summary>
	private bool m_bFindEnterRoom;

	/// <summary>
	/// Set by Set_Init_Page so the next Set_Room_Info resets the scroll position, then cleared
	/// there.
	/// </summary>
	private bool m_bIsFirst;

	/// <summary>
	/// Set with each request and read when the reply reaches Set_Room_Info: true clears the grid
	/// before inserting, false appends after the existing rows.
	/// </summary>
	private bool m_bIsRemovelist;

	/// <summary>
	/// Remembers the last clicked room so a second click on the same room can be told from a first;
	/// -1 means no room.
	/// </summary>
	private class DoubleClick_Check
	{
		public int m_nCurrRoomID;

		public bool m_bIsNowClick;

		public DoubleClick_Check()
		{
			Clear();
		}

		public void Clear()
		{
			m_nCurrRoomID = -1;
			m_bIsNowClick = false;
		}

		/// <summary>
		/// True only when a_nRoomID matches the stored room and a click was registered; after
		/// Active_DoubleClick(7), Is_DoubleClick(7) is true and Is_DoubleClick(8) is false.
		/// </summary>
		public bool Is_DoubleClick(int a_nRoomID)
		{
			if (m_nCurrRoomID != -1 && m_nCurrRoomID == a_nRoomID)
			{
				return m_bIsNowClick;
			}
			return false;
		}

		/// <summary>
		/// Both branches leave m_bIsNowClick true; a new room ID replaces the stored one, so
		/// clicking room 3 then room 5 leaves only room 5 counting.
		/// </summary>
		public void Active_DoubleClick(int a_nRoomID)
		{
			if (m_nCurrRoomID == a_nRoomID)
			{
				m_bIsNowClick = true;
			}
			else
			{
				m_nCurrRoomID = a_nRoomID;
				m_bIsNowClick = true;
			}
		}
	}

	private class PageInfo
	{
		public int CurPage;

		public int TotalPage;
	}

	/// <summary>
	/// Test-and-set: the first call returns false and sets the guard, later calls return true until
	/// Set_Click_Check(false) clears it.
	/// </summary>
	public bool Get_IsAlreadyClick()
	{
		if (m_bIsBtnCheck)
		{
			NDebug.Log("Already Click");
			return true;
		}
		m_bIsBtnCheck = true;
		return false;
	}

	public void Set_Click_Check(bool a_bValue)
	{
		m_bIsBtnCheck = a_bValue;
	}

	public override void BindUIControls()
	{
		dic_PageInfo.Add(GameDef.E_PVP_MAPTYPE.E_PVP_MAPTYPE_NONE, new PageInfo());
		dic_PageInfo.Add(GameDef.E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL, new PageInfo());
		dic_PageInfo.Add(GameDef.E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP, new PageInfo());
		BindControl(UIObject.transform, ref Sprite_Map, "Sprite_Map", 0);
		BindControl(UIObject.transform, ref Label_Info1, "Label_Info1", 0);
		BindControl(UIObject.transform, ref Label_Info2, "Label_Info2", 0);
		BindControl(UIObject.transform, ref Label_Info3, "Label_Info3", 0);
		BindControl(UIObject.transform, ref Btn_Enter, "Btn_Enter", 0);
		BindControl(UIObject.transform, ref Btn_FastEnter, "Btn_FastEnter", 0);
		BindControl(UIObject.transform, ref Btn_RoomMake, "Btn_RoomMake", 0);
		BindControl(UIObject.transform, ref Btn_NextPage, "Button_NextPage", 0);
		BindControl(UIObject.transform, ref Btn_PreviousPage, "Button_PreviousPage", 0);
		BindControl(UIObject.transform, ref Label_Page, "Label_Page", 0);
		BindControl(UIObject.transform, ref Btn_ResultRefresh, "Btn_ResultRefresh", 0);
		BindControl(UIObject.transform, ref Label_Title, "Label_Title", 0);
		// Each checkbox object is bound twice, as a button for click events and as a toggle for
		// its checked state; the search checkbox below is bound the same way.
		BindControl(UIObject.transform, ref Btn_All, "Checkbox_All", 0);
		BindControl(UIObject.transform, ref Btn_Normal, "Checkbox_Friend", 0);
		BindControl(UIObject.transform, ref Btn_Usemap, "Checkbox_Free", 0);
		BindControl(UIObject.transform, ref Toggle_All, "Checkbox_All", 0);
		BindControl(UIObject.transform, ref Toggle_Normal, "Checkbox_Friend", 0);
		BindControl(UIObject.transform, ref Toggle_Usemap, "Checkbox_Free", 0);

		Transform childNoRecursive = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(childNoRecursive, ref Btn_Close, "Button_Close", 0);
		BindControl(childNoRecursive, ref Btn_Party, "Button_Party", 0);
		Btn_Party.gameObject.SetActive(value: false);
		BindControl(childNoRecursive, ref Btn_Pre, "Button_Pre", 0);

		Transform transform = UIObject.transform.FindChild("RoomListArea");
		BindControl(transform, ref Btn_Help2, "Btn_Help2", 0);
		Btn_Help2.gameObject.SetActive(value: false);
		BindControl(transform, ref Btn_FindEnterRoom, "Checkbox_SearchRoom", 0);
		BindControl(transform, ref Toggle_FindEnterRoom, "Checkbox_SearchRoom", 0);
		// Lets the search toggle sit in the off state, since OnClick_FindEnterRoom switches it
		// both ways.
		Toggle_FindEnterRoom.optionCanBeNone = true;

		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(transform, "DragPanel_Room");
		BindControl(transform, ref Label_NoRoomGuide, "Label_NoRoomGuide", 0);
		BindControl(UIObject.transform, ref ChatTestList, "DragPanel", 0);
		BindControl(UIObject.transform, ref ChatProgressBar, "ScrollBar", 0);
		BindControl(UIObject.transform, ref Label_ChatText, "Label_ChatText", 0);
		BindControl(UIObject.transform, ref Btn_OpenChat, "Button_OpenChat", 0);

		ScrollViewEx_RoomList = childNoRecursive2.GetComponent<UIScrollViewEx>();
		Transform childNoRecursive5 = NkUtil.GetChildNoRecursive(childNoRecursive2, "Grid_RoomList");
		Grid_RoomList = childNoRecursive5.GetComponent<ScrollGrid.CustomGrid>();
		// The PvpRoomList child is the row template handed to Grid_RoomList.Init in
		// OpenInitialize; it is hidden so only grid rows show.
		Grid_Root_RoomList = NkUtil.GetChildNoRecursive(childNoRecursive5, "PvpRoomList").gameObject;
		Grid_Root_RoomList.AddComponent<CGF_PVP_FreeRoomListDlg>();
		Grid_Root_RoomList.SetActive(value: false);
	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_Enter, OnClickEnter);
		BindEvent(Btn_FastEnter, OnClickFastEnter);
		BindEvent(Btn_RoomMake, OnClickRoomMake);
		BindEvent(Btn_NextPage, OnClickNextPage);
		BindEvent(Btn_PreviousPage, OnClickPreviousPage);
		BindEvent(Btn_ResultRefresh, OnClickResultRefresh);
		BindEvent(Btn_Close, Close);
		BindEvent(Btn_Party, OnClickParty);
		BindEvent(Btn_Pre, OnClickPre);
		BindEvent(Btn_Help2, OnClickHelp);
		BindEvent(Btn_OpenChat, OnClickOpenChat);
		BindEvent(Btn_All, OnClick_AllRoomList);
		BindEvent(Btn_Normal, OnClick_NormalList);
		BindEvent(Btn_Usemap, OnClick_UsemapList);
		BindEvent(Btn_FindEnterRoom, OnClick_FindEnterRoom);
	}

	public override void Init()
	{
		Sprite_Map.gameObject.SetActive(value: false);
		Btn_Enter.gameObject.SetActive(value: false);
		Label_Info1.text = string.Empty;
		Label_Info2.text = string.Empty;
		Label_Info3.text = string.Empty;
		// {0:N0} applied to a string just inserts the text; the bracket codes are colour markup
		// for the label.
		Label_Title.text = string.Format("[cec820]{0:N0}[-]", "전투방 목록");
	}

	public override void OpenInitialize()
	{
		base.OpenInitialize();

		List<object> data = new List<object>();
		Grid_RoomList.Init(data, Grid_Root_RoomList);
		// When the grid signals its limit, OnClickNextPage requests the next page, which appends
		// because that path passes a_bIsRemovelist false.
		Grid_RoomList.SetLimitOverCallback(null, OnClickNextPage);
	}

	public override void Open()
	{
		base.Open();
		List<ChatManager.tChatInfo> currentChatList = ChatManager.Instance.GetCurrentChatList();
		DisplayChatList(currentChatList);
		// The request goes out before m_bFindEnterRoom is reset below, so it carries the flag
		// value left from the previous opening.
		Set_Init_Page(GameDef.E_PVP_MAPTYPE.E_PVP_MAPTYPE_NONE);
		Toggle_All.value = true;
		m_bFindEnterRoom = false;
		Toggle_FindEnterRoom.value = m_bFindEnterRoom;
	}

	public override void Close()
	{
		base.Close();
		// OnClickPre closes the form again, then re-enables the guide button and checks for new
		// mail.
		OnClickPre();
	}

	private void OnClick_AllRoomList()
	{
		// Clicking the filter that is already active returns without reloading the list.
		if (Toggle_All.value)
		{
			NDebug.LogError("튕김여");
			return;
		}
		Set_Init_Page(GameDef.E_PVP_MAPTYPE.E_PVP_MAPTYPE_NONE);
		Toggle_All.value = true;
	}

	private void OnClick_NormalList()
	{
		if (!Toggle_Normal.value)
		{
			Set_Init_Page(GameDef.E_PVP_MAPTYPE.E_PVP_MAPTYPE_NORMAL);
			Toggle_Normal.value = true;
		}
	}

	private void OnClick_UsemapList()
	{
		if (!Toggle_Usemap.value)
		{
			Set_Init_Page(GameDef.E_PVP_MAPTYPE.E_PVP_MAPTYPE_USEMAP);
			Toggle_Usemap.value = true;
		}
	}

	private void OnClickObserveEnter()
	{
		EventEnterObserverRoom();
	}

	private void OnClickPre()
	{
		base.Close();
		NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();
		NrTSingleton<MailDetector>.Instance.checkNewMail();
	}

	private void OnClickInvite()
	{
	}

	private void OnClick_FindEnterRoom()
	{
		// Flips the search filter and reloads page 1 of the current map type with the grid
		// cleared, passing the new flag directly.
		m_bFindEnterRoom = !m_bFindEnterRoom;
		Toggle_FindEnterRoom.value = m_bFindEnterRoom;
		Send_GS_PVP_ROOMLIST_REQ(m_CurrState, 1, Toggle_FindEnterRoom.value, true);
	}

	/// <summary>
	/// Three outcomes from m_CurrRoomInfo: battle type 1 only shows a system message, a password
	/// room opens the password dialog with the room ID, anything else sends an enter request with
	/// the selected general and that general's nation from the PvP unit table.
	/// </summary>
	public void Event_Enter_Room()
	{
		int kind = GlobalFunc.Get_PVP_SelectGeneralKind();
		// A selected kind of zero or below falls back to kind 1021.
		if (kind <= 0)
		{
			kind = 1021;
		}
		if (m_CurrRoomInfo.BattleType == 1)
		{
			string text = ValtaNix.NTextManager.Instance.GetText("PvP", 641);
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
		}
		else if (m_CurrRoomInfo.IsPassword == 1)
		{
			CharacterNameInsertDlg characterNameInsertDlg = UIFormManager.Instance.OpenUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2", TsLoadRequest.LoadType.None);
			if (characterNameInsertDlg != null)
			{
				characterNameInsertDlg.SetType(CharacterNameInsertDlg.eType.RoomPassword);
				characterNameInsertDlg.SetRoomID(m_CurrRoomInfo.RoomID);
			}
		}
		else
		{
			BaseTable.NrPvPMakeUnitInfo nrPvPMakeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(kind, GameDef.eBattleType.PVP);
			GS_PVP_ENTERROOM_REQ gS_PVP_ENTERROOM_REQ = new GS_PVP_ENTERROOM_REQ();
			gS_PVP_ENTERROOM_REQ.i32RoomID = m_CurrRoomInfo.RoomID;
			gS_PVP_ENTERROOM_REQ.i32SelectGeneral = kind;
			gS_PVP_ENTERROOM_REQ.bySelectGeneral_Nation = (byte)nrPvPMakeUnitInfo.nation;
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_ENTERROOM_REQ, gS_PVP_ENTERROOM_REQ);
		}
	}

	private void OnClickEnter()
	{
		Event_Enter_Room();
	}

	private void OnClickFastEnter()
	{
		int num = GlobalFunc.Get_PVP_SelectGeneralKind();
		// Only exactly zero falls back to 1021 here, unlike the <= 0 check in Event_Enter_Room.
		if (num == 0)
		{
			num = 1021;
		}
		// Player count type 0 is passed for every quick start from this dialog.
		_Send_GS_PVP_QUICKSTART_REQ(0, num);
	}

	private void _Send_GS_PVP_QUICKSTART_REQ(byte PlayerCountType, int l_nSelectGeneralKind)
	{
		BaseTable.NrPvPMakeUnitInfo nrPvPMakeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(l_nSelectGeneralKind, GameDef.eBattleType.PVP);
		GS_PVP_QUICKSTART_REQ gS_PVP_QUICKSTART_REQ = new GS_PVP_QUICKSTART_REQ();
		gS_PVP_QUICKSTART_REQ.byPlayerCountType = PlayerCountType;
		gS_PVP_QUICKSTART_REQ.i32SelectGeneral = l_nSelectGeneralKind;
		gS_PVP_QUICKSTART_REQ.bySelectGeneral_Nation = (byte)nrPvPMakeUnitInfo.nation;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_QUICKSTART_REQ, gS_PVP_QUICKSTART_REQ);
	}

	private void OnClickRoomMake()
	{
		// Hides this list before opening the room-creation form; the tutorial step advances only
		// when that form is found.
		base.Close();
		PVP_MakeRoomDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_MakeRoomDlg>("PVP_MakeRoom2");
		if (uIForm != null)
		{
			uIForm.Open();
			NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
		}
	}

	public void Set_Init_Page(GameDef.E_PVP_MAPTYPE a_eMaptype)
	{
		// Resets click tracking and marks the next reply as first; m_CurrState changes only when
		// the reply for a_eMaptype reaches Update_UI.
		m_DoubleClick.Clear();
		m_bIsFirst = true;
		Send_GS_PVP_ROOMLIST_REQ(a_eMaptype, 1, true);
	}

	private void OnClickNextPage()
	{
		// Pages are 1-based; with CurPage 2 and TotalPage 3 this asks for page 3, and at 3 of 3
		// nothing is sent.
		if (dic_PageInfo[m_CurrState].CurPage < dic_PageInfo[m_CurrState].TotalPage)
		{
			Send_GS_PVP_ROOMLIST_REQ(m_CurrState, dic_PageInfo[m_CurrState].CurPage + 1);
		}
	}

	private void OnClickPreviousPage()
	{
		// Stops at page 1; the request appends rather than clears, because the two-argument
		// overload passes false.
		if (dic_PageInfo[m_CurrState].CurPage > 1)
		{
			Send_GS_PVP_ROOMLIST_REQ(m_CurrState, dic_PageInfo[m_CurrState].CurPage - 1);
		}
	}

	private void OnClickResultRefresh()
	{
		// Ignored while an earlier refresh still waits for Update_UI to clear the guard.
		if (!Get_IsAlreadyClick())
		{
			m_DoubleClick.Clear();
			Send_GS_PVP_ROOMLIST_REQ(m_CurrState, 1, true);
		}
	}

	public void Send_GS_PVP_ROOMLIST_REQ(GameDef.E_PVP_MAPTYPE a_eMapType, int CurrPage)
	{
		Send_GS_PVP_ROOMLIST_REQ(a_eMapType, CurrPage, false);
	}

	public void Send_GS_PVP_ROOMLIST_REQ(GameDef.E_PVP_MAPTYPE a_eMapType, int CurrPage, bool a_bIsRemovelist)
	{
		Send_GS_PVP_ROOMLIST_REQ(a_eMapType, CurrPage, m_bFindEnterRoom, a_bIsRemovelist);
	}

	/// <summary>
	/// Sends the request and only records a_bIsRemovelist; the grid does not change until the reply
	/// reaches Set_Room_Info.
	/// </summary>
	public void Send_GS_PVP_ROOMLIST_REQ(GameDef.E_PVP_MAPTYPE a_eMapType, int CurrPage, bool a_bFindEnterRoom, bool a_bIsRemovelist)
	{
		GS_PVP_ROOMLIST_REQ gS_PVP_ROOMLIST_REQ = new GS_PVP_ROOMLIST_REQ();
		gS_PVP_ROOMLIST_REQ.byMapType = (byte)a_eMapType;
		gS_PVP_ROOMLIST_REQ.byFindEnterRoom = (byte)(a_bFindEnterRoom ? 1 : 0);
		gS_PVP_ROOMLIST_REQ.i32CurPage = CurrPage;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_ROOMLIST_REQ, gS_PVP_ROOMLIST_REQ);
		m_bIsRemovelist = a_bIsRemovelist;
	}

	private void OnClickParty()
	{
		UIFormManager.Instance.OpenUIForm<PVP_PartyInviteDlg>("PVP_PartyInvite2");
	}

	private void OnClickHelp()
	{
		Debug.Log("OnClickHelp");
		WebNotice webNotice = new WebNotice();
		webNotice.OnOpenBattleGuideView();
	}

	private void OnClickOpenChat()
	{
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL);
	}

	public bool IsDoubleClick(int a_nCurrRoomID)
	{
		return m_DoubleClick.Is_DoubleClick(a_nCurrRoomID);
	}

	public void Active_DoubleClick(int a_nCurrRoomID)
	{
		m_DoubleClick.Active_DoubleClick(a_nCurrRoomID);
	}

	public void Update_UI(PVP_ROOM_INFO[] infos, GameDef.E_PVP_MAPTYPE a_eMapType, int curpage, int totalpage)
	{
		// Applies one server page: clears the refresh guard, adopts a_eMapType as the current
		// filter and stores its counts, so curpage 2 and totalpage 5 show as 2/5.
		Set_Click_Check(false);
		m_CurrState = a_eMapType;
		dic_PageInfo[a_eMapType].CurPage = curpage;
		dic_PageInfo[a_eMapType].TotalPage = totalpage;
		// Restores the list title, which Set_CurrRoom_Info replaces with a room owner's name.
		Label_Title.text = string.Format("[cec820]{0:N0}[-]", "전투방 목록");
		Label_Page.text = string.Format("{0}/{1}", dic_PageInfo[a_eMapType].CurPage, dic_PageInfo[a_eMapType].TotalPage);
		Set_Room_Info(infos);
	}

	public void Set_Room_Info(PVP_ROOM_INFO[] infos)
	{
		List<object> list = new List<object>();
		bool flag = false;
		for (int i = 0; i < infos.Length; i++)
		{
			// Entries with ChiefUID 0 are skipped; flag records whether this reply held any room
			// with a nonzero ChiefUID.
			if (infos[i].ChiefUID != 0)
			{
				flag = true;
				list.Add(infos[i]);
			}
		}
		if (Grid_RoomList != null && Grid_RoomList._dataManager != null)
		{
			// A clearing request removes every row first, so refreshes and filter changes replace
			// the list while next-page replies insert after the last row.
			if (m_bIsRemovelist)
			{
				NDebug.LogError("방리스트 삭제");
				Grid_RoomList.RemoveRange(0, Grid_RoomList._dataManager._TotalDataCount);
			}
			Grid_RoomList.InsertRange(Grid_RoomList._dataManager._TotalDataCount, list);
		}
		// The scroll view is reset only on the first reply after Set_Init_Page or on a clearing
		// reply, so appended pages keep the current view.
		if (m_bIsFirst || m_bIsRemovelist)
		{
			ScrollViewEx_RoomList.ResetPosition();
			Grid_RoomList.Reposition();
			m_bIsFirst = false;
		}
		// The guide reflects only the rooms in this reply, not the rows already in the grid.
		Label_NoRoomGuide.gameObject.SetActive(!flag);
	}

	public void Set_CurrRoom_Info(PVP_ROOM_INFO a_data)
	{
		// Takes the title name from the first entry of PVPUserInfos; map labels and image change
		// only when the map table has GroundMapKind, otherwise the previous room's map details
		// stay.
		m_CurrRoomInfo = a_data;
		Label_Title.text = string.Format("[cec820]{0:N0} [-]님의 게임", TKString.NEWString(a_data.PVPUserInfos[0].NickName));
		BaseTable.NrPvpMapInfo nrPvpMapInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(a_data.GroundMapKind);
		if (nrPvpMapInfo != null)
		{
			string text = NTextManager.Instance.GetText(nrPvpMapInfo.title_type, nrPvpMapInfo.title_idx);
			string text2 = NTextManager.Instance.GetText(nrPvpMapInfo.size_type, nrPvpMapInfo.size_idx);
			string text3 = NTextManager.Instance.GetText(nrPvpMapInfo.explain_type, nrPvpMapInfo.explain_idx);
			Label_Info1.text = $"{text}";
			Label_Info2.text = $"{text2}";
			Label_Info3.text = $"{text3}";
			Sprite_Map.spriteName = nrPvpMapInfo.image;
		}
	}

	public void Active_Roomin_Info(bool active)
	{
		// Shows or hides the enter button, map image and info labels together; Init starts the
		// button and image hidden and the labels empty.
		Btn_Enter.gameObject.SetActive(active);
		Sprite_Map.gameObject.SetActive(active);
		Label_Info1.gameObject.SetActive(active);
		Label_Info2.gameObject.SetActive(active);
		Label_Info3.gameObject.SetActive(active);
	}

	public void DisplayChatList(List<ChatManager.tChatInfo> Chat_InfoList)
	{
		// Rebuilds the chat view from scratch by clearing it and re-adding each entry.
		ChatTestList.Clear();
		for (int i = 0; i < Chat_InfoList.Count; i++)
		{
			DisplayChatList(Chat_InfoList[i]);
		}
	}

	public void DisplayChatList(ChatManager.tChatInfo Chat_Info)
	{
		// Binds the scroll bar on first use when none is assigned.
		if (null == ChatTestList.scrollBar)
		{
			UIProgressBar component = null;
			BindControl(ChatTestList.transform, ref component, "ScrollBar", 0);
			ChatTestList.scrollBar = component;
		}
		ChatTestList.scrollBar.enabled = true;
		// The bar goes to 0 before the add and to 1 after it; an entry without a user name returns
		// here after the reset to 0 and adds nothing.
		ChatTestList.scrollBar.value = 0f;
		string text = string.Empty;
		string text2 = string.Empty;
		string empty = string.Empty;
		if (Chat_Info.UserName == null)
		{
			return;
		}
		text = $"[ {TKString.NEWString(Chat_Info.UserName)} ]";
		text2 = TKString.NEWString(Chat_Info.szMsg);
		// Name and message are each coloured for the chat type before being joined with a space.
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref text);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref text2);
		empty = $"{text} {text2}";
		ChatTestList.Add(empty);
		ChatTestList.scrollBar.value = 1f;
	}

	public void EventEnterObserverRoom()
	{
	}
}

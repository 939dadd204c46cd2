/*
 * Runs the lobby dialog for a free PvP room. It binds its controls once, builds five member rows
 * from a prefab, and redraws those rows from a five-entry array of server-sent user info. Callers
 * store members with AddMemberInfo or SetUserInfo and set the leader and map with SetChiefUID and
 * SetGroundMapKind, then call UpdateUI. That order matters because UpdateUI reads all of these.
 * Row buttons carry their slot index and send type-change requests, guarded by a one-shot click
 * latch. Starting a game goes through a leader-side check, a countdown request, a self-invoking
 * one-second countdown and a final start request; battle type 4 switches every step to the
 * "usemap" rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BaseTable;
using static GameDef;
using ValtaNix;
using UnityEngine;

public class PVP_FreeRoomDlg : UIForm
{
	/// <summary>
	/// Holds the bound widgets of one member row and the UID the row currently shows.
	/// UpdateUserPortrait finds the row for a downloaded portrait by matching this UserID.
	/// </summary>
	public class MemberInfo_UI
	{
		/// <summary>
		/// Update_UI sets this for occupied slots, and Show_Slot_UI sets it to 0 for empty ones. A
		/// portrait that arrives after its player has left therefore finds no row.
		/// </summary>
		public long UserID;

		public Transform Trans_Root;

		public UISprite Sprite_UserPot;

		public UITexture Texture_UserPot;

		public UILabel Label_Ready;

		public UILabel Label_Name;

		public UISprite Sprite_BossIcon;

		public Transform Trans_SelectGeneral;

		public UILabel Label_Nation;

		public UISprite Sprite_General;

		public UIButtonEx Btn_General;

		public Transform Trans_Team;

		public UISprite Team_Sprite_disable;

		public UISprite Team_Sprite_able;

		public UILabel Team_Label_Purple;

		public UILabel Team_Label_Black;

		public UILabel Team_Label_Red;

		public UILabel Team_Label_Blue;

		public UILabel Team_Label_PurpleNum;

		public UILabel Team_Label_BlackNum;

		public UILabel Team_Label_RedNum;

		public UILabel Team_Label_BlueNum;

		public UIButtonEx Btn_Team;

		public Transform Trans_In;

		public UIButtonEx Btn_In;

		public Transform Trans_Out;

		public UIButtonEx Btn_Out;

		public Transform Trans_OpenSlot;

		public UILabel Label_Npc;

		public UILabel Label_User;

		public UIButtonEx Btn_Npc;

		public UIButtonEx Btn_User;

		public UIToggle Toggle_Npc;

		public UIToggle Toggle_User;

		public Transform Trans_CloseSlot;

		public UILabel Label_Name_ing;

		public UISlicedSprite FilledSprite;

		public Transform Trans_Guide;

		public Transform Trans_Role;

		public UIButtonEx Btn_Role;

		public UILabel Label_Role;

		/// <summary>
		/// optionCanBeNone is set before both values are cleared, so both toggles can be off
		/// together. Each redraw of an empty slot starts with neither the NPC nor the User choice
		/// selected.
		/// </summary>
		private void Set_Toggle_Init()
		{
			Toggle_Npc.optionCanBeNone = true;
			Toggle_User.optionCanBeNone = true;
			Toggle_Npc.value = false;
			Toggle_User.value = false;
		}

		/// <summary>
		/// Hides all four colour label pairs, then shows only the pair for the given team. A team
		/// value outside the four cases leaves every label hidden. eGreen drives the "Black"
		/// fields, which are bound to the "Label_Green" nodes.
		/// </summary>
		private void Set_Team_UI(E_TeamType team)
		{
			Trans_Team.gameObject.SetActive(true);
			Btn_Team.gameObject.SetActive(true);
			Team_Label_Purple.gameObject.SetActive(false);
			Team_Label_Black.gameObject.SetActive(false);
			Team_Label_Red.gameObject.SetActive(false);
			Team_Label_Blue.gameObject.SetActive(false);
			Team_Label_PurpleNum.gameObject.SetActive(false);
			Team_Label_BlackNum.gameObject.SetActive(false);
			Team_Label_RedNum.gameObject.SetActive(false);
			Team_Label_BlueNum.gameObject.SetActive(false);
			switch (team)
			{
			case E_TeamType.eBlue:
				Team_Label_Blue.gameObject.SetActive(true);
				Team_Label_BlueNum.gameObject.SetActive(true);
				break;
			case E_TeamType.eGreen:
				Team_Label_Black.gameObject.SetActive(true);
				Team_Label_BlackNum.gameObject.SetActive(true);
				break;
			case E_TeamType.eRed:
				Team_Label_Red.gameObject.SetActive(true);
				Team_Label_RedNum.gameObject.SetActive(true);
				break;
			case E_TeamType.ePurple:
				Team_Label_Purple.gameObject.SetActive(true);
				Team_Label_PurpleNum.gameObject.SetActive(true);
				break;
			}
		}

		/// <summary>
		/// The chosen unit is shown only when the slot is on the local user's team and holds a real
		/// user (UID above 0). Every other case shows the help sprite and hides the nation label.
		/// For example, local TeamID 2, slot team 2, UID 1001 and kind 5 give
		/// "Pot_&lt;code&gt;_attackMain". If a table lookup returns null, the previous sprite or
		/// text stays.
		/// </summary>
		private void Set_General_UI(int _kind, byte _team, long UID)
		{
			Trans_SelectGeneral.gameObject.SetActive(true);
			bool flag = NrTSingleton<CUser>.Instance.TeamID == _team && UID > 0;
			if (flag)
			{
				NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(_kind, NrUnitInfoType.RTS);
				if (nrUnitInfo != null)
				{
					Sprite_General.spriteName = string.Format("Pot_{0}_attackMain", nrUnitInfo.Code);
				}
				Label_Nation.gameObject.SetActive(true);
				NrPvPMakeUnitInfo nrPvPMakeUnitInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(_kind, eBattleType.BT_TEAM_PVP);
				if (nrPvPMakeUnitInfo != null)
				{
					Label_Nation.text = NTextManager.Instance.GetText("PvP", nrPvPMakeUnitInfo.text_nation, string.Empty);
				}
			}
			else
			{
				Sprite_General.spriteName = "Btn_help";
				Label_Nation.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Shows the guide only on the local user's own row, and only while the global selected
		/// general kind is still 0.
		/// </summary>
		private void Show_Guide_UI(long a_lUID)
		{
			bool flag = a_lUID == NrTSingleton<CUser>.Instance.UID && GlobalFunc.Get_PVP_SelectGeneralKind() == 0;
			Trans_Guide.gameObject.SetActive(flag);
		}

		private void Show_Guide_UI(bool a_bIsActive)
		{
			Trans_Guide.gameObject.SetActive(a_bIsActive);
		}

		/// <summary>
		/// A zero or positive UID shows the nickname, and a negative UID shows "NPC". Elsewhere the
		/// code counts real users by UID above 0, so negative UIDs stand for NPC slots.
		/// </summary>
		private void Set_UserName_UI(long a_lUID, string NickName)
		{
			Label_Name.gameObject.SetActive(true);
			if (a_lUID > 0 || a_lUID == 0)
			{
				Label_Name.text = NickName;
			}
			else if (a_lUID < 0)
			{
				Label_Name.text = "NPC";
			}
		}

		private void Show_Ready_UI(bool a_bIsActive)
		{
			Label_Ready.gameObject.SetActive(a_bIsActive);
		}

		/// <summary>
		/// In an occupied slot, usemap mode shows only the role picker, and normal mode shows the
		/// general and team pickers instead. In an empty slot all three are hidden.
		/// </summary>
		private void Show_Type_UI(bool a_bIsUsemap, bool a_bIsSlotInPlayer)
		{
			bool flag = true;
			bool active = a_bIsUsemap && a_bIsSlotInPlayer == flag;
			Trans_Role.gameObject.SetActive(active);
			bool active2 = !a_bIsUsemap && a_bIsSlotInPlayer == flag;
			Trans_SelectGeneral.gameObject.SetActive(active2);
			Trans_Team.gameObject.SetActive(active2);
		}

		/// <summary>
		/// Returns whether the slot is occupied, so that Update_UI can stop early on empty slots.
		/// An empty slot shows the open-slot panel with the NPC and User choices, and its UserID is
		/// cleared.
		/// </summary>
		private bool Show_Slot_UI(bool a_bIsUsemap, bool a_bIsSlotInPlayer)
		{
			if (!a_bIsSlotInPlayer)
			{
				UserID = 0L;
			}
			Set_Toggle_Init();
			Trans_OpenSlot.gameObject.SetActive(!a_bIsSlotInPlayer);
			Trans_CloseSlot.gameObject.SetActive(a_bIsSlotInPlayer);
			Sprite_UserPot.gameObject.SetActive(a_bIsSlotInPlayer);
			Label_Name.gameObject.SetActive(a_bIsSlotInPlayer);
			Sprite_BossIcon.gameObject.SetActive(a_bIsSlotInPlayer);
			Show_Type_UI(a_bIsUsemap, a_bIsSlotInPlayer);
			return a_bIsSlotInPlayer;
		}

		public void Show_OutBtn_UI(bool a_bIsChief, bool a_bIsSlotInPlayer)
		{
			bool active = a_bIsChief && a_bIsSlotInPlayer;
			Trans_Out.gameObject.SetActive(active);
		}

		/// <summary>
		/// For slots below the map's player limit, the kick button appears only when a real user
		/// (UID above 0) sits there. Later slots can be kicked whenever they are occupied. For
		/// example, with playerNum 2 the leader sees no kick button on slot 1 holding an NPC, but
		/// does see one on slot 3 holding an NPC.
		/// </summary>
		public void Show_OutBtn_UI_Usemap(bool a_bIsChief, bool a_bIsSlotInPlayer, bool a_bIsSlotInUser, bool a_bIsOpenlimit)
		{
			bool active = false;
			if (a_bIsOpenlimit)
			{
				active = (a_bIsChief && a_bIsSlotInPlayer && a_bIsSlotInUser);
			}
			else
			{
				active = (a_bIsChief && a_bIsSlotInPlayer);
			}
			Trans_Out.gameObject.SetActive(active);
		}

		private void Set_User_ID(long a_nUID)
		{
			UserID = a_nUID;
		}

		/// <summary>
		/// On the leader's own row this hides the kick button. It runs after UpdateUI has called
		/// Show_OutBtn_UI, so it overrides that result and the leader is never offered a kick on
		/// themselves.
		/// </summary>
		private void Show_Chief_UI(long a_nUID, long a_nCheifUID)
		{
			if (a_nUID == a_nCheifUID)
			{
				Sprite_BossIcon.gameObject.SetActive(true);
				Trans_Out.gameObject.SetActive(false);
			}
			else
			{
				Sprite_BossIcon.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Show_Slot_UI runs first because it resets the row's visibility and reports whether
		/// anything more should be drawn. The remaining steps then fill in name, leader icon and
		/// ready state, followed by either the usemap role or the normal team and general widgets.
		/// </summary>
		public void Update_UI(byte a_eType, PROTOCOL.COMMON.PVP_USER_INFO data, int a_nIndex, long a_nCheifUID)
		{
			// A value of 4 is the same battle type that CPvproom reports for usemap rooms.
			bool flag = a_eType == 4;
			if (!Show_Slot_UI(flag, data.IsSlotInPlayer))
			{
				return;
			}
			Set_User_ID(data.UID);
			Show_Chief_UI(data.UID, a_nCheifUID);
			Set_UserName_UI(data.UID, TKString.NEWString(data.NickName));
			Show_Ready_UI(data.IsReady == 1);
			if (flag)
			{
				// Usemap rows never show the guide, and their role text comes from the
				// player-setting table for that slot.
				Show_Guide_UI(false);
				Update_Usemap_UI(data.bySlotIndex);
			}
			else
			{
				Update_Normal_UI(data);
			}
		}

		public void Update_Normal_UI(PROTOCOL.COMMON.PVP_USER_INFO data)
		{
			Set_Team_UI((E_TeamType)data.Team);
			Set_General_UI((int)data.Kind, data.Team, data.UID);
			Show_Guide_UI(data.UID);
		}

		public void Update_Usemap_UI(int SlotIndex)
		{
			// The player-setting table is indexed by slot position. A missing row logs an error
			// and leaves the previous role text in place.
			NrTableUsemapPlayerSetting nrTableUsemapPlayerSetting = NrTSingleton<TableUsemapPlayerSetting>.Instance.Get(SlotIndex);
			if (nrTableUsemapPlayerSetting == null)
			{
				NDebug.LogError("NrTableUsemapPlayerSetting is null");
				return;
			}
			Label_Role.text = NTextManager.Instance.GetText("usemap", nrTableUsemapPlayerSetting.cpuName, string.Empty);
		}
	}

	private const string UI_PREFAB_NAME = "RoomMember2";

	/// <summary>
	/// The handlers compare this with the local UID to decide what only the leader may do. It
	/// changes only through SetChiefUID.
	/// </summary>
	private long ChiefUID;

	/// <summary>
	/// One entry per slot. Rows display all five up to the map's maxroomuser, but the start checks
	/// scan only indices 0 to 3.
	/// </summary>
	private PROTOCOL.COMMON.PVP_USER_INFO[] m_Member_Data = new PROTOCOL.COMMON.PVP_USER_INFO[5];

	/// <summary>
	/// Key into TablePvpMapInfo for UpdateUI. Init resets it to the default, and SetGroundMapKind
	/// changes it.
	/// </summary>
	private int m_nGroundMapKind = DEFINE.GameDefine.PVP_DEFAULT_GROUNDMAPKIND;

	/// <summary>
	/// Set only by SetGroundMapKind in battle type 4. The usemap player-count check and UpdateUI's
	/// open limit read it, so in usemap rooms SetGroundMapKind must run before either of them.
	/// </summary>
	private NrTableUsemapControl m_UsemapNdtInfo;

	private UIButtonEx Btn_Pre;

	private UIButtonEx Btn_Close;

	private UIButtonEx Btn_Party;

	private UISprite Sprite_MiniMap;

	private UILabel Label_MapArea;

	private UILabel Label_MapName;

	private UILabel Label_Info;

	private UIGrid Grid_TeamList;

	private UIButtonEx Btn_Start;

	private UIButtonEx Btn_Invite;

	private UILabel Label_Start;

	private UILabel Label_Time;

	private UILabel Label_Time_Title;

	private UILabel Label_Title;

	private UITextList m_TextList_Chat;

	private UIButtonEx m_Button_ChatOpen;

	private Transform Trans_Count;

	private UILabel Label_CountNum;

	private GameObject EffectObj;

	/// <summary>
	/// Seconds left in the start countdown. Init_GameStart_CountDown sets it to 5, and each tick
	/// lowers it by one.
	/// </summary>
	private int m_nGameStart_CountNum;

	/// <summary>
	/// Read at every countdown tick. Setting it to true ends the countdown at the next tick and
	/// re-enables Start and Back.
	/// </summary>
	public bool m_bCountCancel;

	/// <summary>
	/// True while a countdown runs. It blocks Start, kick, NPC, nation, role and team clicks, and
	/// it stops Receive_GameStart_Count from starting a second countdown.
	/// </summary>
	public bool m_bCountStart;

	/// <summary>
	/// One-shot latch for type-change requests. After one is sent, later ones are dropped until
	/// Set_Click_Check(false) clears the latch.
	/// </summary>
	private bool ClickCheck;

	/// <summary>
	/// Keyed by slot index 0 to 4 and filled by SetControl_AddPrefab. UpdateUI indexes all five
	/// keys directly, so Init must have built every row first.
	/// </summary>
	private Dictionary<int, MemberInfo_UI> dic_MemberInfo_UI = new Dictionary<int, MemberInfo_UI>();

	public override void BindUIControls()
	{
		// Controls are looked up by child name under fixed panels. The party button and the count
		// label start hidden, and the team grid is emptied of its existing children before Init
		// adds rows.
		Transform child = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Win");
		BindControl(child, ref Btn_Pre, "Button_Pre");
		BindControl(child, ref Btn_Close, "Button_Close");
		BindControl(child, ref Btn_Party, "Button_Party");
		Btn_Party.gameObject.SetActive(false);
		BindControl(child, ref Label_Title, "Label_Title");
		Transform child2 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "RoomInfo");
		BindControl(child2, ref Label_Info, "Label_Info");
		BindControl(child2, ref Label_MapName, "Label_Info1");
		BindControl(child2, ref Label_MapArea, "Label_Info2");
		BindControl(child2, ref Sprite_MiniMap, "Sprite_Map");
		Sprite_MiniMap.gameObject.SetActive(true);
		Transform child3 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Team");
		BindControl(child3, ref Grid_TeamList, "Grid_TeamList");
		BindControl(base.UIObject.transform, ref Btn_Start, "Btn_Start");
		BindControl(base.UIObject.transform, ref Btn_Invite, "Btn_Invite");
		Transform child4 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Btn_Start");
		BindControl(child4, ref Label_Start, "Label");
		Transform child5 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Timer");
		BindControl(child5, ref Label_Time, "Label_Time");
		BindControl(child5, ref Label_Time_Title, "Label_Title");
		Trans_Count = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Count");
		BindControl(Trans_Count, ref Label_CountNum, "Label_CountNum");
		Label_CountNum.gameObject.SetActive(false);
		Transform child6 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Chat");
		BindControl(child6, ref m_Button_ChatOpen, "Button_OpenChat");
		Transform child7 = NkUtil.GetChildNoRecursive(child6, "DragPanel");
		m_TextList_Chat = child7.GetComponent<UITextList>();
		SetControl_GridTeamList(Grid_TeamList.transform);
	}

	/// <summary>
	/// Each child is deactivated before it is destroyed. Unity's destroy takes effect only at the
	/// end of the frame, and deactivating hides the child at once.
	/// </summary>
	private void SetControl_GridTeamList(Transform Trans_TeamList)
	{
		Transform transform = Trans_TeamList;
		int childCount = transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (null == child)
			{
				continue;
			}
			child.gameObject.SetActive(false);
			UnityEngine.Object.DestroyObject(child.gameObject);
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_Pre, OnClickPre);
		BindEvent(Btn_Close, Close);
		BindEvent(Btn_Party, OnClickParty);
		BindEvent(Btn_Start, OnClickStart);
		BindEvent(Btn_Invite, OnClickInvite);
		BindEvent(m_Button_ChatOpen, OnClickChatOpen);
	}

	/// <summary>
	/// Gives every slot an empty user info and its own row. This keeps the data array and the row
	/// dictionary complete before any redraw.
	/// </summary>
	public override void Init()
	{
		Label_Time.gameObject.SetActive(false);
		Label_Time_Title.gameObject.SetActive(false);
		m_nGroundMapKind = DEFINE.GameDefine.PVP_DEFAULT_GROUNDMAPKIND;
		for (int i = 0; i < 5; i++)
		{
			m_Member_Data[i] = new PROTOCOL.COMMON.PVP_USER_INFO();
			SetControl_AddPrefab(i);
		}
	}

	/// <summary>
	/// Instantiates one member row, binds its widgets and hooks its buttons to the dialog's
	/// handlers. Each button's data holds the slot index, which the handlers read from
	/// UIButtonEx.current.
	/// </summary>
	private void SetControl_AddPrefab(int index)
	{
		string name = string.Format("Interface/{0}", UI_PREFAB_NAME);
		UnityEngine.Object @object = Load_Non_Instantiate(name, "UI Root (2D)");
		if (null == @object)
		{
			Debug.LogWarning("AddMemberPrefab null == prefab");
			return;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(@object) as GameObject;
		if (null == gameObject)
		{
			Debug.LogWarning("AddMemberPrefab null == go");
			return;
		}
		Vector3 zero = Vector3.zero;
		// Rows stack downward: index 2 with a cellHeight of 80 lands at y = -160.
		zero.y = (float)(-index) * Grid_TeamList.cellHeight;
		gameObject.transform.parent = Grid_TeamList.transform;
		gameObject.transform.localScale = Grid_TeamList.transform.localScale;
		gameObject.transform.localPosition = zero;
		gameObject.name = string.Format("{0}_{1:D2}", UI_PREFAB_NAME, index);
		gameObject.SetActive(true);
		MemberInfo_UI memberInfo_UI = new MemberInfo_UI();
		memberInfo_UI.Trans_Root = gameObject.transform;
		BindControl(memberInfo_UI.Trans_Root, ref memberInfo_UI.Sprite_UserPot, "Sprite_Face");
		// A UITexture is added to the face sprite's object and matched to its pivot, depth and
		// size. A downloaded portrait then covers the same area, and UpdateUserPortrait switches
		// between the texture and the sprite.
		if (memberInfo_UI.Sprite_UserPot != null)
		{
			memberInfo_UI.Texture_UserPot = memberInfo_UI.Sprite_UserPot.gameObject.GetComponent<UITexture>();
			if (memberInfo_UI.Texture_UserPot == null)
			{
				memberInfo_UI.Texture_UserPot = memberInfo_UI.Sprite_UserPot.gameObject.AddComponent<UITexture>();
			}
			memberInfo_UI.Texture_UserPot.pivot = memberInfo_UI.Sprite_UserPot.pivot;
			memberInfo_UI.Texture_UserPot.depth = memberInfo_UI.Sprite_UserPot.depth;
			memberInfo_UI.Texture_UserPot.SetDimensions(memberInfo_UI.Sprite_UserPot.width, memberInfo_UI.Sprite_UserPot.height);
		}
		BindControl(memberInfo_UI.Trans_Root, ref memberInfo_UI.Label_Name, "Label_Name");
		BindControl(memberInfo_UI.Trans_Root, ref memberInfo_UI.Sprite_BossIcon, "Sprite_BossIcon");
		Transform child = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_Root, "Sprite_Face");
		BindControl(child, ref memberInfo_UI.Label_Ready, "Label_Ready");
		memberInfo_UI.Trans_SelectGeneral = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_Root, "Sprite_Nation");
		BindControl(memberInfo_UI.Trans_SelectGeneral, ref memberInfo_UI.Label_Nation, "Label_Nation");
		BindControl(memberInfo_UI.Trans_SelectGeneral, ref memberInfo_UI.Sprite_General, "Sprite_Selected");
		BindControl(memberInfo_UI.Trans_SelectGeneral, ref memberInfo_UI.Btn_General, "Sprite_Btn");
		// This button is bound only so it can be disabled. It is not stored in the row.
		UIButtonEx component = null;
		BindControl(memberInfo_UI.Trans_SelectGeneral, ref component, "Sprite_SelBtn");
		component.isEnabled = false;
		memberInfo_UI.Trans_Team = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_Root, "Sprite_Team");
		BindControl(memberInfo_UI.Trans_Team, ref memberInfo_UI.Team_Sprite_disable, "Sprite_disable");
		BindControl(memberInfo_UI.Trans_Team, ref memberInfo_UI.Btn_Team, "Sprite_able");
		BindControl(memberInfo_UI.Trans_Team, ref memberInfo_UI.Team_Label_Purple, "Label_Purple");
		BindControl(memberInfo_UI.Trans_Team, ref memberInfo_UI.Team_Label_Black, "Label_Green");
		BindControl(memberInfo_UI.Trans_Team, ref memberInfo_UI.Team_Label_Red, "Label_Red");
		BindControl(memberInfo_UI.Trans_Team, ref memberInfo_UI.Team_Label_Blue, "Label_Blue");
		BindControl(memberInfo_UI.Trans_Team, ref memberInfo_UI.Team_Label_PurpleNum, "Label_PurpleNum");
		BindControl(memberInfo_UI.Trans_Team, ref memberInfo_UI.Team_Label_BlackNum, "Label_GreenNum");
		BindControl(memberInfo_UI.Trans_Team, ref memberInfo_UI.Team_Label_RedNum, "Label_RedNum");
		BindControl(memberInfo_UI.Trans_Team, ref memberInfo_UI.Team_Label_BlueNum, "Label_BlueNum");
		memberInfo_UI.Trans_Role = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_Root, "Sprite_Role");
		BindControl(memberInfo_UI.Trans_Role, ref memberInfo_UI.Btn_Role, "Sprite_able");
		BindControl(memberInfo_UI.Trans_Role, ref memberInfo_UI.Label_Role, "Label_BlueRole");
		memberInfo_UI.Trans_In = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_Root, "Sprite_In");
		BindControl(memberInfo_UI.Trans_In, ref memberInfo_UI.Btn_In, "Sprite");
		memberInfo_UI.Trans_In.gameObject.SetActive(false);
		memberInfo_UI.Trans_Out = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_Root, "Sprite_Out");
		BindControl(memberInfo_UI.Trans_Out, ref memberInfo_UI.Btn_Out, "Sprite");
		memberInfo_UI.Trans_OpenSlot = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_Root, "OpenSlot");
		BindControl(memberInfo_UI.Trans_OpenSlot, ref memberInfo_UI.Label_Npc, "Label_Npc");
		BindControl(memberInfo_UI.Trans_OpenSlot, ref memberInfo_UI.Label_User, "Label_User");
		Transform child2 = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_OpenSlot, "Label_Npc");
		Transform child3 = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_OpenSlot, "Label_User");
		BindControl(child2, ref memberInfo_UI.Btn_Npc, "Sprite_Bg");
		// The same "Sprite_Bg" node is bound both as a button and as a toggle. One click therefore
		// runs the handler and flips the toggle, which OnClickNpc and OnClickUser undo for
		// non-leaders.
		BindControl(child2, ref memberInfo_UI.Toggle_Npc, "Sprite_Bg");
		BindControl(child3, ref memberInfo_UI.Btn_User, "Sprite_Bg");
		BindControl(child3, ref memberInfo_UI.Toggle_User, "Sprite_Bg");
		memberInfo_UI.Trans_CloseSlot = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_Root, "CloseSlot");
		BindControl(memberInfo_UI.Trans_CloseSlot, ref memberInfo_UI.FilledSprite, "FilledSprite");
		memberInfo_UI.FilledSprite.gameObject.SetActive(false);
		BindControl(memberInfo_UI.Trans_CloseSlot, ref memberInfo_UI.Label_Name_ing, "Label_Name_ing");
		memberInfo_UI.Label_Name_ing.gameObject.SetActive(false);
		memberInfo_UI.Trans_Guide = NkUtil.GetChildNoRecursive(memberInfo_UI.Trans_Root, "Label_Guide");
		memberInfo_UI.Trans_Guide.gameObject.SetActive(false);
		BindEvent(memberInfo_UI.Btn_In, OnClickIn);
		BindEvent(memberInfo_UI.Btn_Out, OnClickOut);
		BindEvent(memberInfo_UI.Btn_Npc, OnClickNpc);
		BindEvent(memberInfo_UI.Btn_User, OnClickUser);
		BindEvent(memberInfo_UI.Btn_General, OnClickNation);
		BindEvent(memberInfo_UI.Btn_Team, OnClickTeam);
		BindEvent(memberInfo_UI.Btn_Role, OnClickRole);
		// The handlers cast UIButtonEx.current.data back to int to learn which slot was clicked.
		memberInfo_UI.Btn_In.data = index;
		memberInfo_UI.Btn_Out.data = index;
		memberInfo_UI.Btn_Npc.data = index;
		memberInfo_UI.Btn_User.data = index;
		memberInfo_UI.Btn_General.data = index;
		memberInfo_UI.Btn_Team.data = index;
		memberInfo_UI.Btn_Role.data = index;
		memberInfo_UI.Label_Name.text = string.Empty;
		// Removing an existing key first keeps Add from throwing if rows are built a second time.
		if (dic_MemberInfo_UI.ContainsKey(index))
		{
			dic_MemberInfo_UI.Remove(index);
		}
		dic_MemberInfo_UI.Add(index, memberInfo_UI);
	}

	/// <summary>
	/// Leaving sends the leave-room request and then asks for page 1 of the room list. It also
	/// clears the chat, and for master level 97 it turns observe mode off.
	/// </summary>
	public override void Close()
	{
		base.Close();
		Destroy_CountDownObj();
		PROTOCOL.GAME.GS_PVP_LEAVEROOM_REQ gS_PVP_LEAVEROOM_REQ = new PROTOCOL.GAME.GS_PVP_LEAVEROOM_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_LEAVEROOM_REQ, gS_PVP_LEAVEROOM_REQ);
		PROTOCOL.GAME.GS_PVP_ROOMLIST_REQ gS_PVP_ROOMLIST_REQ = new PROTOCOL.GAME.GS_PVP_ROOMLIST_REQ();
		gS_PVP_ROOMLIST_REQ.i32CurPage = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ROOMLIST_REQ, gS_PVP_ROOMLIST_REQ);
		Clear_ChatList();
		if (NrTSingleton<CUser>.Instance.MasterLevel == 97)
		{
			NrTSingleton<CUser>.Instance.IsObserveMode = false;
		}
	}

	/// <summary>
	/// CancelInvoke stops any countdown tick still pending from an earlier open. The invite button
	/// is shown and enabled only for the leader or in observe mode, so ChiefUID must already be
	/// set.
	/// </summary>
	public override void Open()
	{
		base.Open();
		m_bCountStart = false;
		CancelInvoke("GameStart_CountUI");
		Init_GameStart_CountDown();
		bool flag = this.ChiefUID == NrTSingleton<CUser>.Instance.UID || NrTSingleton<CUser>.Instance.IsObserveMode;
		Active_InviteButton(flag);
		Btn_Invite.gameObject.SetActive(flag);
	}

	public void Active_InviteButton(bool a_bIsActive)
	{
		Btn_Invite.isEnabled = a_bIsActive;
	}

	/// <summary>
	/// Calls base.Close so that the overridden Close, with its room-list request and chat clearing,
	/// does not run. It leaves the room and returns to the make-room dialog.
	/// </summary>
	private void OnClickPre()
	{
		base.Close();
		Destroy_CountDownObj();
		PROTOCOL.GAME.GS_PVP_LEAVEROOM_REQ gS_PVP_LEAVEROOM_REQ = new PROTOCOL.GAME.GS_PVP_LEAVEROOM_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_LEAVEROOM_REQ, gS_PVP_LEAVEROOM_REQ);
		UIFormManager.Instance.OpenUIForm<PVP_MakeRoomDlg>("PVP_MakeRoom2");
	}

	private void OnClickParty()
	{
		UIFormManager.Instance.OpenUIForm<PVP_PartyInviteDlg>("PVP_PartyInvite2");
	}

	/// <summary>
	/// Counts ready real users (UID above 0) over all five slots. More than one sends the boss
	/// start; otherwise a CPU battle starts. For example, one user with NPCs gives a CPU battle.
	/// </summary>
	private bool IsMultiPlay()
	{
		int num = 0;
		for (int i = 0; i < 5; i++)
		{
			if (m_Member_Data[i].IsReady == 1 && m_Member_Data[i].UID > 0)
			{
				num++;
			}
		}
		if (num > 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both modes run the ready check first and the empty-slot check last. Usemap rooms compare
	/// player counts against the map's table limits, and normal rooms need two players and two
	/// teams. Every check except the ready check shows a system message when it fails.
	/// </summary>
	private bool GameStartCheck()
	{
		if (NrTSingleton<CPvproom>.Instance.BattleType == 4)
		{
			if (!GameStartCheck_ReadyCheck())
			{
				return false;
			}
			if (!GameStartCheck_PlayerCount_Usemap())
			{
				return false;
			}
			if (!GameStartCheck_EmptySlotCount())
			{
				return false;
			}
		}
		else
		{
			if (!GameStartCheck_ReadyCheck())
			{
				return false;
			}
			if (!GameStartCheck_PlayerCount())
			{
				return false;
			}
			if (!GameStartCheck_TeamCount())
			{
				return false;
			}
			if (!GameStartCheck_EmptySlotCount())
			{
				return false;
			}
		}
		return true;
	}

	private bool GameStartCheck_PlayerCount_Usemap()
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < 4; i++)
		{
			// Slots that are not ready, have byUserType 2, or have UID 0 are skipped. num counts
			// users and NPCs, and num2 counts only real users.
			if (m_Member_Data[i].IsReady != 1 || m_Member_Data[i].byUserType == 2 || m_Member_Data[i].UID == 0L)
			{
				continue;
			}
			if (m_Member_Data[i].UID > 0)
			{
				num2++;
			}
			num++;
		}
		// For example, with playerNum 2 and total_playerNum 3, two ready users plus one ready NPC
		// pass. One user plus two NPCs fail on num2.
		if (num2 < m_UsemapNdtInfo.playerNum || num < m_UsemapNdtInfo.total_playerNum)
		{
			string text = NTextManager.Instance.GetText("PvP", 283);
			GlobalFunc.SetSystemMessage(text);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fails without a message if any occupied slot, NPCs included, is not ready.
	/// </summary>
	private bool GameStartCheck_ReadyCheck()
	{
		for (int i = 0; i < 4; i++)
		{
			if (m_Member_Data[i].UID != 0L && m_Member_Data[i].IsReady != 1)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Needs at least two ready occupants that are not byUserType 2; NPCs count toward this.
	/// </summary>
	private bool GameStartCheck_PlayerCount()
	{
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			if (m_Member_Data[i].IsReady == 1 && m_Member_Data[i].byUserType != 2 && m_Member_Data[i].UID != 0L)
			{
				num++;
			}
		}
		if (num < 2)
		{
			string text = NTextManager.Instance.GetText("PvP", 283);
			GlobalFunc.SetSystemMessage(text);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fails when a slot is flagged as occupied and ready but holds UID 0.
	/// </summary>
	private bool GameStartCheck_EmptySlotCount()
	{
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			if (m_Member_Data[i].IsReady == 1 && m_Member_Data[i].byUserType != 2 && m_Member_Data[i].UID == 0L && m_Member_Data[i].IsSlotInPlayer)
			{
				num++;
			}
		}
		if (num > 0)
		{
			string text = NTextManager.Instance.GetText("PvP", 285);
			GlobalFunc.SetSystemMessage(text);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Counts how many teams have at least one ready member and requires two. For example, counts
	/// [2,1,0,0] give two teams and pass.
	/// </summary>
	private bool GameStartCheck_TeamCount()
	{
		int[] array = GameStartCheck_GetTeamCnt();
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			if (array[i] > 0)
			{
				num++;
			}
		}
		if (num < 2)
		{
			string text = NTextManager.Instance.GetText("PvP", 284);
			GlobalFunc.SetSystemMessage(text);
			return false;
		}
		return true;
	}

	private int[] GameStartCheck_GetTeamCnt()
	{
		int[] array = new int[4];
		for (int i = 0; i < 4; i++)
		{
			if (m_Member_Data[i].IsReady == 1 && m_Member_Data[i].byUserType != 2)
			{
				// Team is 1-based, so Team 1 is counted at index 0 and Team 4 at index 3.
				array[m_Member_Data[i].Team - 1]++;
			}
		}
		return array;
	}

	/// <summary>
	/// A true argument sends the boss game start for the room, and false sends a CPU battle request
	/// with type 1.
	/// </summary>
	private void Send_GameStart(bool isMultyGame)
	{
		if (isMultyGame)
		{
			PROTOCOL.GAME.GS_PVP_BOSS_GAMESTART_REQ gS_PVP_BOSS_GAMESTART_REQ = new PROTOCOL.GAME.GS_PVP_BOSS_GAMESTART_REQ();
			gS_PVP_BOSS_GAMESTART_REQ.RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BOSS_GAMESTART_REQ, gS_PVP_BOSS_GAMESTART_REQ);
		}
		else
		{
			PROTOCOL.GAME.GS_PVP_CPUBATTLE_REQ gS_PVP_CPUBATTLE_REQ = new PROTOCOL.GAME.GS_PVP_CPUBATTLE_REQ();
			gS_PVP_CPUBATTLE_REQ.i32Type = 1;
			gS_PVP_CPUBATTLE_REQ.i32RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CPUBATTLE_REQ, gS_PVP_CPUBATTLE_REQ);
		}
	}

	/// <summary>
	/// Only sends the request with the local UID as leader. The countdown itself starts in
	/// Receive_GameStart_Count.
	/// </summary>
	private void Send_GameStart_Count_Request()
	{
		PROTOCOL.GAME.GS_PVP_GAMESTART_COUNTDOWN_REQ gS_PVP_GAMESTART_COUNTDOWN_REQ = new PROTOCOL.GAME.GS_PVP_GAMESTART_COUNTDOWN_REQ();
		gS_PVP_GAMESTART_COUNTDOWN_REQ.i64ChiefUID = NrTSingleton<CUser>.Instance.UID;
		gS_PVP_GAMESTART_COUNTDOWN_REQ.i32RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_REQ, gS_PVP_GAMESTART_COUNTDOWN_REQ);
	}

	/// <summary>
	/// The m_bCountStart guard ignores repeat notices while a countdown runs. Start and Back are
	/// disabled, the count panel and effect are shown, and the first tick runs at once.
	/// </summary>
	public void Receive_GameStart_Count()
	{
		if (!m_bCountStart)
		{
			m_bCountStart = true;
			Init_GameStart_CountDown();
			Active_StartButton(false);
			Trans_Count.gameObject.SetActive(true);
			Load_CountDownObj();
			GameStart_CountUI();
		}
	}

	private void Active_StartButton(bool a_bIsActive)
	{
		Btn_Start.isEnabled = a_bIsActive;
		Btn_Pre.isEnabled = a_bIsActive;
	}

	/// <summary>
	/// The effect is parented under InstantObjectManager's root at the world origin. It is kept in
	/// EffectObj so that Destroy_CountDownObj can remove it.
	/// </summary>
	private void Load_CountDownObj()
	{
		string name = "Prefabs/Effects/eff_ui_countdown";
		Vector3 position = Vector3.zero;
		GameObject root = InstantObjectManager.GetRoot();
		UnityEngine.Object original = TsLoaderManager.Instance.Load_Object(name);
		EffectObj = (UnityEngine.Object.Instantiate(original) as GameObject);
		EffectObj.transform.parent = root.transform;
		EffectObj.transform.position = position;
	}

	/// <summary>
	/// m_bCountStart is cleared only when an effect exists to destroy. Unity's overloaded null
	/// check treats a destroyed object as null, so repeat calls do nothing.
	/// </summary>
	public void Destroy_CountDownObj()
	{
		if (EffectObj != null)
		{
			m_bCountStart = false;
			UnityEngine.Object.DestroyObject(EffectObj);
		}
	}

	/// <summary>
	/// Reschedules itself by name with Invoke, so renaming the method breaks both the tick and
	/// Open's CancelInvoke. Starting from 5, the calls at 5, 4, 3, 2 and 1 play the sound and
	/// decrement, and the sixth call, about five seconds after the first, takes the zero branch.
	/// </summary>
	private void GameStart_CountUI()
	{
		if (m_bCountCancel)
		{
			Init_GameStart_CountDown();
			Active_StartButton(true);
			Destroy_CountDownObj();
			return;
		}
		// At zero, only the room leader re-runs the start checks and sends the start request.
		// Other members stop ticking with their Start and Back on again, to leave if no start comes.
		if (m_nGameStart_CountNum <= 0)
		{
			if (ChiefUID == NrTSingleton<CUser>.Instance.UID)
			{
				if (GameStartCheck())
				{
					bool isMultyGame = IsMultiPlay();
					Send_GameStart(isMultyGame);
				}
				else
				{
					Init_GameStart_CountDown();
					Active_StartButton(true);
					Destroy_CountDownObj();
				}
			}
			else
			{
				Active_StartButton(true);
			}
			return;
		}
		AudioManager.Instance.PlayUI(base.UIObject, "ETC/UI_SFX_LONGBATTLE_COUNT");
		m_nGameStart_CountNum--;
		Invoke("GameStart_CountUI", 1f);
	}

	/// <summary>
	/// Does not cancel a pending Invoke; Open does that separately.
	/// </summary>
	private void Init_GameStart_CountDown()
	{
		m_bCountCancel = false;
		Trans_Count.gameObject.SetActive(false);
		m_nGameStart_CountNum = 5;
	}

	/// <summary>
	/// A non-leader sends change type 7 for the slot holding the local UID. The click latch lets
	/// only the first send through.
	/// </summary>
	private void SetReady()
	{
		for (int i = 0; i < 5; i++)
		{
			if (m_Member_Data[i].UID == NrTSingleton<CUser>.Instance.UID)
			{
				_Send_Packet_TypeChange(7, 0, i);
			}
		}
	}

	private void OnClickChatOpen()
	{
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
	}

	/// <summary>
	/// Only the leader or an observer can invite. If CPvproom reports no empty user slot, a message
	/// is shown instead of the invite dialog.
	/// </summary>
	private void OnClickInvite()
	{
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID && !NrTSingleton<CUser>.Instance.IsObserveMode)
		{
			return;
		}
		if (!NrTSingleton<CPvproom>.Instance.GetEmptyUserSlot())
		{
			string text = NTextManager.Instance.GetText("PvP", 759);
			GlobalFunc.SetSystemMessage(text);
		}
		else
		{
			UIFormManager.Instance.OpenUIForm<PVP_PartyInviteDlg>("PVP_PartyInvite2");
		}
	}

	/// <summary>
	/// The leader validates the room and requests a countdown, while anyone else sends a ready
	/// change. The start sound plays even when validation fails.
	/// </summary>
	private void OnClickStart()
	{
		if (m_bCountStart)
		{
			return;
		}
		if (ChiefUID == NrTSingleton<CUser>.Instance.UID)
		{
			if (GameStartCheck())
			{
				Send_GameStart_Count_Request();
			}
		}
		else
		{
			SetReady();
		}
		AudioManager.Instance.PlayUI(base.UIObject.gameObject, "ETC/UI_SFX_LONGBATTLE_START");
	}

	private void OnClickIn()
	{
		// Sends change type 4 for the clicked slot.
		_Send_Packet_TypeChange(4, 0, (int)UIButtonEx.current.data);
	}

	private void OnClickOut()
	{
		if (!m_bCountStart)
		{
			_Send_Packet_TypeChange(3, 0, (int)UIButtonEx.current.data);
		}
	}

	/// <summary>
	/// For a non-leader, both toggles are cleared after the message, undoing the flip caused by the
	/// shared Sprite_Bg click. The leader sends change type 5 for the slot.
	/// </summary>
	private void OnClickNpc()
	{
		if (m_bCountStart)
		{
			return;
		}
		int num = (int)UIButtonEx.current.data;
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID)
		{
			string text = NTextManager.Instance.GetText("PvP", 286);
			GlobalFunc.SetSystemMessage(text);
			dic_MemberInfo_UI[num].Toggle_Npc.optionCanBeNone = true;
			dic_MemberInfo_UI[num].Toggle_User.optionCanBeNone = true;
			dic_MemberInfo_UI[num].Toggle_Npc.value = false;
			dic_MemberInfo_UI[num].Toggle_User.value = false;
		}
		else
		{
			_Send_Packet_TypeChange(5, 0, num);
		}
	}

	/// <summary>
	/// Same pattern as OnClickNpc, but the leader sends change type 6.
	/// </summary>
	private void OnClickUser()
	{
		int num = (int)UIButtonEx.current.data;
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID)
		{
			string text = NTextManager.Instance.GetText("PvP", 286);
			GlobalFunc.SetSystemMessage(text);
			dic_MemberInfo_UI[num].Toggle_Npc.optionCanBeNone = true;
			dic_MemberInfo_UI[num].Toggle_User.optionCanBeNone = true;
			dic_MemberInfo_UI[num].Toggle_Npc.value = false;
			dic_MemberInfo_UI[num].Toggle_User.value = false;
		}
		else
		{
			_Send_Packet_TypeChange(6, 0, num);
		}
	}

	/// <summary>
	/// Acts only on the local user's own row. A ready non-leader is told to unready first, while
	/// the leader may change even when ready. It opens the ranking-start dialog in free-battle mode
	/// for that slot.
	/// </summary>
	private void OnClickNation()
	{
		if (m_bCountStart)
		{
			return;
		}
		int num = (int)UIButtonEx.current.data;
		if (m_Member_Data[num].UID == NrTSingleton<CUser>.Instance.UID)
		{
			if (m_Member_Data[num].IsReady == 1 && ChiefUID != NrTSingleton<CUser>.Instance.UID)
			{
				string text = NTextManager.Instance.GetText("PvP", 602);
				GlobalFunc.SetSystemMessage(text);
				return;
			}
			PVP_RankingStartDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlg>("pvp_rankingstart");
			uIForm.Set_DlgType(PVP_RankingStartDlg.E_DlgType.E_FREE_BATTLE);
			uIForm.EnableFromUserIndex(num);
			uIForm.Open();
		}
	}

	/// <summary>
	/// Only the leader can open the role picker. It receives the slot index and the room's
	/// MaxRoomUser.
	/// </summary>
	private void OnClickRole()
	{
		if (m_bCountStart)
		{
			return;
		}
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID)
		{
			string text = NTextManager.Instance.GetText("PvP", 286);
			GlobalFunc.SetSystemMessage(text);
			return;
		}
		int num = (int)UIButtonEx.current.data;
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID && m_Member_Data[num].UID != NrTSingleton<CUser>.Instance.UID && m_Member_Data[num].IsReady == 1 && m_Member_Data[num].UID > 0)
		{
			string text2 = NTextManager.Instance.GetText("PvP", 287);
			GlobalFunc.SetSystemMessage(text2);
			return;
		}
		PVP_FreeRoom_RoleSelectDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_FreeRoom_RoleSelectDlg>("pvp_freeroom_roleselect");
		if (uIForm != null)
		{
			uIForm.Set_Info(num, NrTSingleton<CPvproom>.Instance.MaxRoomUser);
			uIForm.Open();
		}
	}

	/// <summary>
	/// Only the leader can open the team picker, and it is opened for the clicked slot.
	/// </summary>
	private void OnClickTeam()
	{
		if (m_bCountStart)
		{
			return;
		}
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID)
		{
			string text = NTextManager.Instance.GetText("PvP", 286);
			GlobalFunc.SetSystemMessage(text);
			return;
		}
		int num = (int)UIButtonEx.current.data;
		if (ChiefUID != NrTSingleton<CUser>.Instance.UID && m_Member_Data[num].UID != NrTSingleton<CUser>.Instance.UID && m_Member_Data[num].IsReady == 1 && m_Member_Data[num].UID > 0)
		{
			string text2 = NTextManager.Instance.GetText("PvP", 287);
			GlobalFunc.SetSystemMessage(text2);
			return;
		}
		PVP_FreeRoom_TeamSelectDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_FreeRoom_TeamSelectDlg>("PVP_FreeRoom_TeamSelect");
		uIForm.EnableFromUserIndex(num);
		uIForm.Open();
	}

	/// <summary>
	/// Stores the reference without redrawing, so UpdateUI must follow. Indexes of 5 or more are
	/// ignored.
	/// </summary>
	public void AddMemberInfo(PROTOCOL.COMMON.PVP_USER_INFO info, int Index)
	{
		if (Index < 5)
		{
			m_Member_Data[Index] = info;
		}
	}

	/// <summary>
	/// slotpos is a byte and cannot be negative, so the &lt; 5 test keeps it within the array.
	/// </summary>
	public void SetUserInfo(PROTOCOL.COMMON.PVP_USER_INFO info, byte slotpos)
	{
		if (slotpos < 5)
		{
			m_Member_Data[slotpos] = info;
		}
	}

	/// <summary>
	/// Test-and-set: the first call returns false and sets the latch, and later calls return true
	/// until it is reset.
	/// </summary>
	public bool Get_IsAlreadyClick()
	{
		if (ClickCheck)
		{
			return true;
		}
		ClickCheck = true;
		return false;
	}

	public void Set_Click_Check(bool a_bValue)
	{
		ClickCheck = a_bValue;
	}

	/// <summary>
	/// Change types used in this class are 3 from the out button, 4 from in, 5 from NPC, 6 from
	/// User and 7 from SetReady; selectindex is always 0 here.
	/// </summary>
	private void _Send_Packet_TypeChange(int changetype, int selectindex, int slotpos)
	{
		if (Get_IsAlreadyClick())
		{
			return;
		}
		PROTOCOL.GAME.GS_PVP_TYPE_CHANGE_REQ gS_PVP_TYPE_CHANGE_REQ = new PROTOCOL.GAME.GS_PVP_TYPE_CHANGE_REQ();
		gS_PVP_TYPE_CHANGE_REQ.i32RoomChangeType = changetype;
		gS_PVP_TYPE_CHANGE_REQ.bySlotPos = (byte)slotpos;
		gS_PVP_TYPE_CHANGE_REQ.i32SelectIndex = selectindex;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ, gS_PVP_TYPE_CHANGE_REQ);
	}

	/// <summary>
	/// In usemap rooms the table index is the kind mod 1,000,000, so 3000012 looks up 12. If that
	/// lookup fails, the method returns before storing the kind, and both m_nGroundMapKind and the
	/// room's GroundKind keep their old values.
	/// </summary>
	public void SetGroundMapKind(int groundmapkind)
	{
		if (NrTSingleton<CPvproom>.Instance.BattleType == 4)
		{
			int index = groundmapkind % 1000000;
			NrTableUsemapControl nrTableUsemapControl = NrTSingleton<TableUsemapControl>.Instance.Get(index);
			if (nrTableUsemapControl == null)
			{
				NDebug.LogError("ndt is null");
				return;
			}
			m_UsemapNdtInfo = nrTableUsemapControl;
		}
		m_nGroundMapKind = groundmapkind;
		NrTSingleton<CPvproom>.Instance.GroundKind = groundmapkind;
	}

	/// <summary>
	/// Copies the local user's team into CUser.TeamID. UpdateUI runs this before drawing rows
	/// because Set_General_UI compares slots against it.
	/// </summary>
	private void _Set_MyTeam()
	{
		for (int i = 0; i < 5; i++)
		{
			if (NrTSingleton<CUser>.Instance.UID == m_Member_Data[i].UID)
			{
				NrTSingleton<CUser>.Instance.TeamID = m_Member_Data[i].Team;
			}
		}
	}

	private void _Set_MapInfo(NrPvpMapInfo map1_info)
	{
		Label_MapName.text = NTextManager.Instance.GetText(map1_info.title_type, map1_info.title_idx);
		Label_MapArea.text = NTextManager.Instance.GetText(map1_info.size_type, map1_info.size_idx);
		Label_Info.text = NTextManager.Instance.GetText(map1_info.explain_type, map1_info.explain_idx);
		Sprite_MiniMap.spriteName = string.Format("{0}", map1_info.image);
	}

	/// <summary>
	/// An unknown map kind stops the redraw before anything changes. Rows past the map's
	/// maxroomuser are hidden, the others are redrawn, and then portraits and the Start button are
	/// updated.
	/// </summary>
	public void UpdateUI()
	{
		_Set_MyTeam();
		NrPvpMapInfo nrPvpMapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(m_nGroundMapKind);
		if (nrPvpMapInfo == null)
		{
			return;
		}
		_Set_MapInfo(nrPvpMapInfo);
		int num = _Get_ActiveSlotCount(nrPvpMapInfo.maxroomuser);
		int num2 = _Get_ReadyCount(nrPvpMapInfo.maxroomuser);
		bool flag = (ChiefUID == NrTSingleton<CUser>.Instance.UID) ? true : false;
		for (int i = 0; i < 5; i++)
		{
			// Every row is activated first, so a row hidden by an earlier smaller map reappears
			// when the limit grows.
			dic_MemberInfo_UI[i].Trans_Root.gameObject.SetActive(true);
			if (i >= nrPvpMapInfo.maxroomuser)
			{
				dic_MemberInfo_UI[i].Trans_Root.gameObject.SetActive(false);
				continue;
			}
			if (NrTSingleton<CPvproom>.Instance.BattleType == 4)
			{
				bool a_bIsSlotInUser = (m_Member_Data[i].UID > 0) ? true : false;
				bool a_bIsOpenlimit = (i < m_UsemapNdtInfo.playerNum) ? true : false;
				dic_MemberInfo_UI[i].Show_OutBtn_UI_Usemap(flag, m_Member_Data[i].IsSlotInPlayer, a_bIsSlotInUser, a_bIsOpenlimit);
			}
			else
			{
				dic_MemberInfo_UI[i].Show_OutBtn_UI(flag, m_Member_Data[i].IsSlotInPlayer);
			}
			dic_MemberInfo_UI[i].Update_UI(NrTSingleton<CPvproom>.Instance.BattleType, m_Member_Data[i], i, ChiefUID);
			// A non-leader's Start label reads text 604 when ready and 603 when not ready, and the
			// button stays enabled so it can toggle.
			if (!flag && m_Member_Data[i].UID == NrTSingleton<CUser>.Instance.UID)
			{
				int num3 = (m_Member_Data[i].IsReady != 0) ? 604 : 603;
				Label_Start.text = string.Format(NTextManager.Instance.GetText("PvP", num3));
				Btn_Start.isEnabled = true;
			}
		}
		_Set_User_Portrait(nrPvpMapInfo.maxroomuser);
		if (flag)
		{
			Label_Start.text = string.Format(NTextManager.Instance.GetText("PvP", 330));
			bool isEnabled = false;
			// For the leader, Start needs every occupied slot to be ready, and normal rooms also
			// need more than one occupied slot. For example, 3 occupied with 3 ready enables it in
			// both modes, while 1 occupied with 1 ready enables it only in usemap rooms.
			isEnabled = ((NrTSingleton<CPvproom>.Instance.BattleType != 4) ? (num == num2 && num != 1) : (num == num2 ? true : false));
			Btn_Start.isEnabled = isEnabled;
		}
	}

	/// <summary>
	/// Each visible row is first reset to show the sprite. Real users then request their portrait
	/// with a download callback and a cache callback, which is skipped in the editor. Other slots
	/// clear the texture and drop any cached portrait for that UID.
	/// </summary>
	private void _Set_User_Portrait(int a_nMaxRoomCnt)
	{
		for (int i = 0; i < 5; i++)
		{
			if (i >= a_nMaxRoomCnt)
			{
				continue;
			}
			dic_MemberInfo_UI[i].Texture_UserPot.enabled = false;
			dic_MemberInfo_UI[i].Sprite_UserPot.enabled = true;
			if (m_Member_Data[i].UID > 0)
			{
				if (!TsPlatform.IsEditor)
				{
					NrTSingleton<PortraitManager>.Instance.SetUserPortrait(m_Member_Data[i].UID, DownloadUserPortrait, UpdateUserPortrait);
				}
				continue;
			}
			dic_MemberInfo_UI[i].Texture_UserPot.mainTexture = null;
			NrTSingleton<PortraitManager>.Instance.RemovePortrait(m_Member_Data[i].UID);
		}
	}

	/// <summary>
	/// Counts ready slots among the visible, occupied ones.
	/// </summary>
	private int _Get_ReadyCount(int a_nMaxRoomCnt)
	{
		int num = 0;
		for (int i = 0; i < 5; i++)
		{
			if (i >= a_nMaxRoomCnt)
			{
				continue;
			}
			if (m_Member_Data[i].IsSlotInPlayer)
			{
				if (m_Member_Data[i].IsReady == 1)
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Counts occupied visible slots, NPCs included.
	/// </summary>
	private int _Get_ActiveSlotCount(int a_nMaxRoomCnt)
	{
		int num = 0;
		for (int i = 0; i < 5; i++)
		{
			if (i >= a_nMaxRoomCnt)
			{
				continue;
			}
			if (m_Member_Data[i].IsSlotInPlayer)
			{
				num++;
			}
		}
		return num;
	}

	public long GetChiefUID()
	{
		return ChiefUID;
	}

	/// <summary>
	/// Finds the leader among the stored members and builds the title from text 605, with "param"
	/// replaced by the leader's nickname. If the leader is not in the data, the title is unchanged,
	/// so member info should be stored first.
	/// </summary>
	public void SetChiefUID(long uid)
	{
		ChiefUID = uid;
		for (int i = 0; i < 5; i++)
		{
			if (m_Member_Data[i].UID == ChiefUID)
			{
				string text = NTextManager.Instance.GetText("PvP", 605);
				string src = string.Empty;
				CTextParser instance = NrTSingleton<CTextParser>.Instance;
				object[] param = new object[3]
				{
					text,
					"param",
					TKString.NEWString(m_Member_Data[i].NickName)
				};
				instance.ReplaceParam(ref src, param);
				Label_Title.text = src;
				break;
			}
		}
	}

	/// <summary>
	/// The UID is parsed from the request URL. On error the row is passed a null texture and falls
	/// back to the sprite; on success the texture is also cached in PortraitManager.
	/// </summary>
	public IEnumerator DownloadUserPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		UpdateUserPortrait(userID, texture, error);
		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		yield break;
	}

	/// <summary>
	/// Unity's overloaded == makes null == this true once the dialog is destroyed, so late
	/// callbacks stop there. Because flag is true, the sprite is enabled only on error, which keeps
	/// the texture and the sprite mutually exclusive. A texture is assigned only on success, with a
	/// positive UID and a non-null texture.
	/// </summary>
	public void UpdateUserPortrait(long userID, Texture texture, bool error)
	{
		bool flag = true;
		if (null == this)
		{
			return;
		}
		MemberInfo_UI memberInfo_UI = null;
		// A slot that does not match is cleared, so the null check below catches no match.
		for (int i = 0; i < 5; i++)
		{
			memberInfo_UI = dic_MemberInfo_UI[i];
			if (memberInfo_UI != null && userID == memberInfo_UI.UserID)
			{
				break;
			}
			memberInfo_UI = null;
		}
		if (memberInfo_UI == null)
		{
			return;
		}
		UITexture texture_UserPot = null;
		UISprite sprite_UserPot = null;
		texture_UserPot = memberInfo_UI.Texture_UserPot;
		sprite_UserPot = memberInfo_UI.Sprite_UserPot;
		texture_UserPot.enabled = !error;
		sprite_UserPot.enabled = (flag == error);
		if (!error && 0 < userID && !(null == texture))
		{
			texture_UserPot.mainTexture = texture;
		}
	}

	/// <summary>
	/// The list is cleared, the scroll bar is bound on first use, each entry is appended, and the
	/// scroll value is set to 1 at the end.
	/// </summary>
	public void DisplayChatList(List<ChatManager.tChatInfo> Chat_Info_List)
	{
		m_TextList_Chat.Clear();
		if (null == m_TextList_Chat.scrollBar)
		{
			UIProgressBar component = null;
			BindControl(m_TextList_Chat.transform, ref component, "ScrollBar");
			m_TextList_Chat.scrollBar = component;
		}
		m_TextList_Chat.scrollBar.enabled = true;
		m_TextList_Chat.scrollBar.value = 0f;
		foreach (ChatManager.tChatInfo Chat_Info in Chat_Info_List)
		{
			DisplayChatList(Chat_Info);
		}
		m_TextList_Chat.scrollBar.value = 1f;
	}

	/// <summary>
	/// Entries with a null UserName are skipped. The name is wrapped in brackets, name and message
	/// are each coloured by chat type, and they are joined with a space.
	/// </summary>
	public void DisplayChatList(ChatManager.tChatInfo Chat_Info)
	{
		if (Chat_Info.UserName == null)
		{
			return;
		}
		if (null == m_TextList_Chat.scrollBar)
		{
			UIProgressBar component = null;
			BindControl(m_TextList_Chat.transform, ref component, "ScrollBar");
			m_TextList_Chat.scrollBar = component;
		}
		m_TextList_Chat.scrollBar.enabled = true;
		m_TextList_Chat.scrollBar.value = 0f;
		string text = string.Empty;
		string text2 = string.Empty;
		string text3 = string.Empty;
		text = string.Format("[ {0} ]", TKString.NEWString(Chat_Info.UserName));
		text2 = TKString.NEWString(Chat_Info.szMsg);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref text);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref text2);
		text3 = string.Format("{0} {1}", text, text2);
		m_TextList_Chat.Add(text3);
		m_TextList_Chat.scrollBar.value = 1f;
	}

	/// <summary>
	/// Clears both the on-screen list and the ChatManager list for channel 3.
	/// </summary>
	public void Clear_ChatList()
	{
		m_TextList_Chat.Clear();
		ChatManager.Instance.ClearChatList(3);
	}
}

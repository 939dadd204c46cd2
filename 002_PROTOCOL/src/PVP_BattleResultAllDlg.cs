/*
 * Drives the post-match PvP result dialog: it binds the scene controls, builds five member rows
 * from a prefab, fills them from the room, user and battle-simulation singletons, and handles the
 * result buttons. AddMemberPrefab must run before updateui or Show_Elevate_Result, because both
 * read _MemberList by keys 0 to 4. Init should run before updateui so that every reward slot holds
 * an object. Reward data arrives per slot through SetRewardInfo, and chat lines arrive through
 * DisplayChatList. Battle type 1 selects the ranking prefab and turns on the league-point and star
 * displays; other types hide them.
 */
using System.Collections.Generic;
using BaseTable;
using ValtaNix;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Simulator;
using UnityEngine;

public class PVP_BattleResultAllDlg : UIForm
{
	private const string UI_PREFAB_FREE_NAME = "PVP_MemberResult_Free";

	private const string UI_PREFAB_RANKING_NAME = "PVP_MemberResult_Ranking";

	/// <summary>
	/// Holds the bound controls of one member row created by AddMemberPrefab. The LP fields stay
	/// null unless the room's battle type was 1 when the row was built.
	/// </summary>
	public class MemberInfo
	{
		public Transform Trans_root;

		public UILabel Label_Team_Text;

		public UILabel Label_Team_Num;

		public UISprite Sprite_Face;

		public UILabel Label_Name;

		public Transform Trans_LP;

		public UILabel Label_Lp;

		public UILabel Label_NumUp;

		public UILabel Label_NumDown;

		public Transform _trans_generalkillnum;

		public UILabel Label_Num;

		public UILabel Label_Text;

		public Transform Trans_reward_Cash;

		public UILabel Label_Reward_Cash;

		public Transform Trans_reward_Exploit;

		public UILabel Label_Reward_Exploit;

		public UISprite Sprite_Reward;

		public Transform Trans_reward_NoneUse;

		public UIButtonEx Btn_UserInfo;

		/// <summary>
		/// A negative UID or the local player's own UID disables the profile button. Any other UID,
		/// including 0, enables it and is stored in the button's data, where OnClick_UserInfo reads
		/// it back. Rows with UID 0 are hidden later by updateui.
		/// </summary>
		public void Set_UID(long UID)
		{
			if (UID < 0 || UID == NrTSingleton<CUser>.Instance.UID)
			{
				SetButtonDisable(Btn_UserInfo, false);
				return;
			}
			SetButtonDisable(Btn_UserInfo, true);
			Btn_UserInfo.data = UID;
		}

		/// <summary>
		/// Turns the collider off together with the visual state, so a disabled button also stops
		/// receiving clicks.
		/// </summary>
		private void SetButtonDisable(UIButtonEx Button, bool bActive)
		{
			BoxCollider component = ((Component)Button).GetComponent<BoxCollider>();
			((Collider)component).enabled = bActive;
			if (bActive)
			{
				((UIButton)Button).SetState(UIButtonColor.State.Normal, true);
			}
			else
			{
				((UIButton)Button).SetState(UIButtonColor.State.Disabled, true);
			}
		}
	}

	public Transform _trans_up_lp_info;

	private UILabel Label_RoomInfo;

	private UILabel Label_RoomInfoText;

	private Transform[] Trans_Star;

	private Transform[] Trans_Star_BG;

	private GameObject GameObj_StarEffect;

	private UIGrid Grid_TeamList;

	private UILabel Label_ChatText;

	private UITextList m_TextList_Chat;

	private GameObject Gameobj_Victory;

	private GameObject Gameobj_VitoryBg;

	private GameObject Gameobj_Defeat;

	private GameObject Gameobj_DefeatBg;

	private UIButtonEx Btn_MoreResult;

	private UIButtonEx Btn_Ok;

	private UIButtonEx Btn_OneMore;

	private UIButtonEx Btn_OpenChat;

	/// <summary>
	/// One reward record per member slot, indexed the same way as _MemberList. Init fills it with
	/// defaults, and SetRewardInfo replaces single entries.
	/// </summary>
	private PVP_REWARD_INFO[] sRewardInfos = new PVP_REWARD_INFO[5];

	/// <summary>
	/// Maps a slot index from 0 to 4 to its row controls. AddMemberPrefab rebuilds it from scratch.
	/// </summary>
	private Dictionary<int, MemberInfo> _MemberList = new Dictionary<int, MemberInfo>();

	public override void Close()
	{
		base.Close();
	}

	public override void BindUIControls()
	{
		// Each section is found by name under the dialog root, and its controls are bound relative
		// to that section. A renamed prefab child would leave the field unbound.
		Transform transform = UIObject.transform.FindChild("Up_Info");
		((UIForm)this).BindControl<UILabel>(transform, ref Label_RoomInfo, "Label_RoomInfo", 0);
		_trans_up_lp_info = UIObject.transform.FindChild("Up_LP_Info");
		((UIForm)this).BindControl<UILabel>(_trans_up_lp_info, ref Label_RoomInfoText, "Label_RoominfoText", 0);
		Set_Control_Star(_trans_up_lp_info);
		Transform transform2 = UIObject.transform.FindChild("TeamResult");
		((UIForm)this).BindControl<UIGrid>(transform2, ref Grid_TeamList, "Grid_TeamList", 0);
		Transform transform3 = UIObject.transform.FindChild("Chat");
		Transform transform4 = transform3.FindChild("DragPanel");
		((UIForm)this).BindControl<UIButtonEx>(transform3, ref Btn_OpenChat, "Button_OpenChat", 0);
		((UIForm)this).BindControl<UILabel>(transform4, ref Label_ChatText, "Label_ChatText", 0);
		((UIForm)this).BindControl<UITextList>(transform4, ref m_TextList_Chat, "DragPanel", 0);
		Transform transform5 = UIObject.transform.FindChild("Up_Result");
		Gameobj_Victory = ((Component)NkUtil.GetChildNoRecursive(transform5, "Sprite_Victory")).gameObject;
		Gameobj_VitoryBg = ((Component)NkUtil.GetChildNoRecursive(transform5, "Sprite_VitoryBg")).gameObject;
		Gameobj_Defeat = ((Component)NkUtil.GetChildNoRecursive(transform5, "Sprite_Defeat")).gameObject;
		Gameobj_DefeatBg = ((Component)NkUtil.GetChildNoRecursive(transform5, "Sprite_DefeatBg")).gameObject;
		((UIForm)this).BindControl<UIButtonEx>(UIObject.transform, ref Btn_MoreResult, "Btn_MoreResult", 0);
		((UIForm)this).BindControl<UIButtonEx>(UIObject.transform, ref Btn_OneMore, "Btn_OneMore", 0);
		((UIForm)this).BindControl<UIButtonEx>(UIObject.transform, ref Btn_Ok, "Btn_Ok", 0);
		((Component)Btn_MoreResult).gameObject.SetActive(false);
		((Component)Btn_OneMore).gameObject.SetActive(false);
		// Removes any rows left in the grid from the prefab. Unity destroys objects at the end of
		// the frame, so childCount stays valid through the loop. SetActive(false) hides each row
		// at once, before the destroy takes effect.
		int childCount = ((Component)Grid_TeamList).transform.childCount;
		Transform transform6 = ((Component)Grid_TeamList).transform;
		for (int i = 0; i < childCount; i++)
		{
			Transform child = transform6.GetChild(i);
			if ((Object)null != (Object)child)
			{
				((Component)child).gameObject.SetActive(false);
				Object.DestroyObject((Object)((Component)child).gameObject);
			}
		}
	}

	/// <summary>
	/// Expects children named Sprite_Star1 to Sprite_Star5 and Sprite_Star1Bg to Sprite_Star5Bg.
	/// Index i holds star i+1, and both arrays always have length 5.
	/// </summary>
	private void Set_Control_Star(Transform Trans_Child)
	{
		Trans_Star = new Transform[5];
		Trans_Star_BG = new Transform[5];
		for (int i = 0; i < Trans_Star.Length; i++)
		{
			string name = $"Sprite_Star{i + 1}";
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(Trans_Child, name);
			string name2 = $"Sprite_Star{i + 1}Bg";
			Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(Trans_Child, name2);
			Trans_Star[i] = childNoRecursive;
			Trans_Star_BG[i] = childNoRecursive2;
		}
	}

	private void Active_Star(bool a_bIsActive)
	{
		for (int i = 0; i < Trans_Star.Length; i++)
		{
			((Component)Trans_Star[i]).gameObject.SetActive(a_bIsActive);
		}
	}

	/// <summary>
	/// Shows the first a_nStarCount stars and plays the effect on the last one shown, but only on a
	/// win. For example, with a count of 3 and a win, stars 0 to 2 are shown and the effect is
	/// attached to index 2. A count of 0 shows none and plays no effect.
	/// </summary>
	private void Active_Star(int a_nStarCount, bool a_bIsWin)
	{
		for (int i = 0; i < Trans_Star.Length; i++)
		{
			bool active = i < a_nStarCount;
			((Component)Trans_Star[i]).gameObject.SetActive(active);
			if (i == a_nStarCount - 1 && a_bIsWin)
			{
				ShowStarEffect(Trans_Star[i]);
			}
		}
	}

	private void Active_Star_BG(bool a_bIsActive)
	{
		for (int i = 0; i < Trans_Star.Length; i++)
		{
			((Component)Trans_Star_BG[i]).gameObject.SetActive(a_bIsActive);
		}
	}

	/// <summary>
	/// Shows the first a_nStarCount backgrounds and hides the rest; for example, a count of 3
	/// leaves backgrounds 3 and 4 hidden.
	/// </summary>
	private void Active_Star_BG(int a_nStarCount)
	{
		for (int i = 0; i < Trans_Star.Length; i++)
		{
			bool active = i < a_nStarCount;
			((Component)Trans_Star_BG[i]).gameObject.SetActive(active);
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_MoreResult, OnClickMoreResult);
		BindEvent(Btn_OneMore, OnClickOneMore);
		BindEvent(Btn_Ok, OnClickOK);
		BindEvent(Btn_OpenChat, OnClickOpenChat);
	}

	public override void Init()
	{
		// Gives every slot a default record so that updateui can read Update_Reward1 even for
		// slots that SetRewardInfo never set.
		for (int i = 0; i < 5; i++)
		{
			sRewardInfos[i] = new PVP_REWARD_INFO();
		}
	}

	private void OnClickMoreResult()
	{
	}

	private void OnClickOneMore()
	{
	}

	public void OnClickOpenChat()
	{
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
	}

	/// <summary>
	/// Posts the quit notice to battle-room chat first. It then sends the exit request with the
	/// local UID, reserves the move to the PvP stage and closes the dialog.
	/// </summary>
	public void OnClickOK()
	{
		_Send_Quit_ChatMessage();
		GS_PVP_PLUNDER_RESULT_EXIT_REQ gS_PVP_PLUNDER_RESULT_EXIT_REQ = new GS_PVP_PLUNDER_RESULT_EXIT_REQ();
		gS_PVP_PLUNDER_RESULT_EXIT_REQ.i64UID = NrTSingleton<CUser>.Instance.UID;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_PLUNDER_RESULT_EXIT_REQ, gS_PVP_PLUNDER_RESULT_EXIT_REQ);
		StageSystem.ReserveMoveStage(new PvPStage());
		Close();
	}

	public void _Send_Quit_ChatMessage()
	{
		// Fills the "username" parameter of PvP text 770 with the local character name.
		string message = GlobalFunc.Get_TextMsg("PvP", 770, "username", NrTSingleton<CUser>.Instance.CharName);
		ChatManager.Instance.SendChatMassage(message, ChatManager.eChatType.CT_BATTLEROOM_NOTIFY);
	}

	/// <summary>
	/// Ignores slot positions of 5 or more, so the array never goes out of range. A later call for
	/// the same slot overwrites the earlier record.
	/// </summary>
	public void SetRewardInfo(PVP_REWARD_INFO info, byte slotpos)
	{
		if (slotpos >= 5)
		{
			return;
		}
		sRewardInfos[slotpos] = info;
	}

	/// <summary>
	/// For type 1, hides the whole LP and star panel; the star methods may reopen it later for the
	/// local player. For other types, the panel stays as it is, but its stars and star backgrounds
	/// are hidden.
	/// </summary>
	public void Show_BattleType_UI()
	{
		if (NrTSingleton<CPvproom>.Instance.BattleType == 1)
		{
			((Component)_trans_up_lp_info).gameObject.SetActive(false);
			return;
		}
		Active_Star(false);
		Active_Star_BG(false);
	}

	/// <summary>
	/// Returns a fixed label for each of the four listed battle types and an empty string for any
	/// other value.
	/// </summary>
	public string Get_BattleType_Name()
	{
		string result = string.Empty;
		switch ((GameDef.E_PVP_BattleType)NrTSingleton<CPvproom>.Instance.BattleType)
		{
		case GameDef.E_PVP_BattleType.eFreeBattle:
			result = "자유전투";
			break;
		case GameDef.E_PVP_BattleType.eRankBattle:
			result = "랭킹전투";
			break;
		case GameDef.E_PVP_BattleType.PVP_BATTLE_STRATEGY:
			result = "전략대전";
			break;
		case GameDef.E_PVP_BattleType.eUseMapBattle:
			result = "커스텀전투";
			break;
		}
		return result;
	}

	/// <summary>
	/// Compares the local player's team with the winner team. If the local UID is not in the battle
	/// room, neither banner is changed.
	/// </summary>
	public void Show_WinAndDefeat_UI()
	{
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		if (player != null)
		{
			if (player.teamID == NrTSingleton<CPvproom>.Instance.WinnerTeamID)
			{
				Gameobj_Victory.SetActive(true);
				Gameobj_VitoryBg.SetActive(true);
				Gameobj_Defeat.SetActive(false);
				Gameobj_DefeatBg.SetActive(false);
			}
			else
			{
				Gameobj_Victory.SetActive(false);
				Gameobj_VitoryBg.SetActive(false);
				Gameobj_Defeat.SetActive(true);
				Gameobj_DefeatBg.SetActive(true);
			}
		}
	}

	public void Show_DefeatUI()
	{
		Gameobj_Victory.SetActive(false);
		Gameobj_VitoryBg.SetActive(false);
		Gameobj_Defeat.SetActive(true);
		Gameobj_DefeatBg.SetActive(true);
	}

	/// <summary>
	/// Builds a three-line label: the map title from the text table, then the battle type name,
	/// then the elapsed time. If the map kind has no table entry, the method logs an error and
	/// leaves the label unchanged.
	/// </summary>
	public void Set_MapName(string battletypename, string remaintime)
	{
		NrPvpMapInfo nrPvpMapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(NrTSingleton<CPvproom>.Instance.PvpMapKind);
		if (nrPvpMapInfo == null)
		{
			NDebug.LogError("NrPvpMapInfo is null");
			return;
		}
		string text = NTextManager.Instance.GetText(nrPvpMapInfo.title_type, nrPvpMapInfo.title_idx);
		Label_RoomInfo.text = $"{text}\n{battletypename}\n{remaintime}";
	}

	/// <summary>
	/// Runs for every slot in a type 1 battle, including empty ones. It shows the LP block with
	/// zero values and picks the up or down label by the row's team. For the local player,
	/// updateui_RankBattle_Status_UI then overwrites these values; for other players with a battle
	/// entry, it hides them.
	/// </summary>
	private void updateui_RankBattle_LP_UI(PVP_USER_INFO info, MemberInfo UI_Info)
	{
		if (NrTSingleton<CPvproom>.Instance.BattleType != 1)
		{
			return;
		}
		((Component)UI_Info.Trans_LP).gameObject.SetActive(true);
		UI_Info.Label_Lp.text = $"{0}";
		if (NrTSingleton<CPvproom>.Instance.WinnerTeamID == info.Team)
		{
			((Component)UI_Info.Label_NumUp).gameObject.SetActive(true);
			((Component)UI_Info.Label_NumDown).gameObject.SetActive(false);
			UI_Info.Label_NumUp.text = $"(+{0})";
			return;
		}
		// The losing branch needs Label_NumUp to exist before it toggles the two labels.
		if ((Object)UI_Info.Label_NumUp == (Object)null)
		{
			return;
		}
		((Component)UI_Info.Label_NumUp).gameObject.SetActive(false);
		((Component)UI_Info.Label_NumDown).gameObject.SetActive(true);
		UI_Info.Label_NumDown.text = $"(+{0})";
	}

	/// <summary>
	/// Only the local player's row keeps the LP block. It shows the total league points and the
	/// latest change, with N0 grouping. A positive change goes to the up label with a plus sign.
	/// Zero or a negative change goes to the down label without a sign; for example, -12 becomes
	/// "(-12)".
	/// </summary>
	private void updateui_RankBattle_Status_UI(PVP_USER_INFO info, MemberInfo UI_Info, BattlePlayer player)
	{
		if (player.uid != NrTSingleton<CUser>.Instance.UID)
		{
			((Component)UI_Info.Trans_LP).gameObject.SetActive(false);
			return;
		}
		((Component)UI_Info.Trans_LP).gameObject.SetActive(true);
		UI_Info.Label_Lp.text = $"{NrTSingleton<CUser>.Instance.LeaguePoint:N0}";
		if (NrTSingleton<CUser>.Instance.GetLeaguePoint > 0)
		{
			((Component)UI_Info.Label_NumUp).gameObject.SetActive(true);
			((Component)UI_Info.Label_NumDown).gameObject.SetActive(false);
			UI_Info.Label_NumUp.text = $"(+{NrTSingleton<CUser>.Instance.GetLeaguePoint:N0})";
		}
		else
		{
			((Component)UI_Info.Label_NumUp).gameObject.SetActive(false);
			((Component)UI_Info.Label_NumDown).gameObject.SetActive(true);
			UI_Info.Label_NumDown.text = $"({NrTSingleton<CUser>.Instance.GetLeaguePoint:N0})";
		}
	}

	/// <summary>
	/// Works only on the local player's row. If TotalRankBattleCnt is 5 or less, the placement
	/// stars show when the grade is 0 and the count is below 5, or when the count is exactly 5; a
	/// count of 3 at grade 2 shows nothing. Any count above 5 goes to the promotion display.
	/// </summary>
	private void Set_Star_UI(long UID, MemberInfo UI_Info, bool a_bIsWin)
	{
		if (UID == NrTSingleton<CUser>.Instance.UID)
		{
			bool flag = NrTSingleton<CUser>.Instance.TotalRankBattleCnt <= 5;
			if (flag)
			{
				bool flag2 = NrTSingleton<CUser>.Instance.Grade == 0 && NrTSingleton<CUser>.Instance.TotalRankBattleCnt < 5;
				bool flag3 = NrTSingleton<CUser>.Instance.TotalRankBattleCnt == 5;
				if (flag2 || flag3)
				{
					Set_Star_UI_RankBatch(UI_Info, a_bIsWin);
				}
			}
			else
			{
				Set_Star_UI_Common(UI_Info, a_bIsWin);
			}
		}
	}

	/// <summary>
	/// Hides the row's LP block and shows the top panel with interface text 1836. Its param1
	/// becomes the battles played and param2 the fixed total of 5. The five backgrounds are shown,
	/// with one star per ranking win.
	/// </summary>
	private void Set_Star_UI_RankBatch(MemberInfo UI_Info, bool a_bIsWin)
	{
		((Component)_trans_up_lp_info).gameObject.SetActive(true);
		((Component)UI_Info.Trans_LP).gameObject.SetActive(false);
		string text = NTextManager.Instance.GetText("interface", 1836);
		string empty = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[5]
		{
			text,
			"param1",
			NrTSingleton<CUser>.Instance.TotalRankBattleCnt,
			"param2",
			5
		});
		((Component)Label_RoomInfoText).gameObject.SetActive(true);
		Label_RoomInfoText.text = empty;
		Active_Star_BG(5);
		Active_Star(NrTSingleton<CUser>.Instance.WinRankBattleCnt, a_bIsWin);
	}

	/// <summary>
	/// Does nothing while ElevateTotalCnt is 0. Otherwise it looks up the MMR row for the user's
	/// grade: grade 1 shows PvP text 632 over five backgrounds, and any other grade shows text 633
	/// over three. In both cases, stars equal ElevateWinCnt.
	/// </summary>
	private void Set_Star_UI_Common(MemberInfo UI_Info, bool a_bIsWin)
	{
		if (NrTSingleton<CUser>.Instance.ElevateTotalCnt != 0)
		{
			((Component)_trans_up_lp_info).gameObject.SetActive(true);
			((Component)UI_Info.Trans_LP).gameObject.SetActive(false);
			((Component)Label_RoomInfoText).gameObject.SetActive(true);
			NrPvPMMR nrPvPMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Grade);
			if (nrPvPMMR.grade == 1)
			{
				Label_RoomInfoText.text = NTextManager.Instance.GetText("PvP", 632);
				Active_Star_BG(5);
				Active_Star(NrTSingleton<CUser>.Instance.ElevateWinCnt, a_bIsWin);
			}
			else
			{
				Label_RoomInfoText.text = NTextManager.Instance.GetText("PvP", 633);
				Active_Star_BG(3);
				Active_Star(NrTSingleton<CUser>.Instance.ElevateWinCnt, a_bIsWin);
			}
		}
	}

	/// <summary>
	/// Refreshes the whole dialog. It hides the LP panel first so that only the later star calls
	/// can reopen it, then fills the header and banners, then each of the five slots.
	/// </summary>
	public void updateui()
	{
		((Component)_trans_up_lp_info).gameObject.SetActive(false);
		string timetext = string.Empty;
		if (SimBattleStage.battleRoom != null)
		{
			// Elapsed time is truncated to whole units before it is formatted.
			timetext = PublicMethod.ConvertTimeShortString((int)SimBattleStage.battleRoom.ElapsedTime, true);
		}
		else
		{
			NDebug.LogError("NULL SimBattleStage.battleRoom");
		}
		string battletypename = Get_BattleType_Name();
		Set_MapName(battletypename, timetext);
		Show_BattleType_UI();
		Show_WinAndDefeat_UI();
		for (int i = 0; i < 5; i++)
		{
			PVP_USER_INFO userInfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
			// Throws if AddMemberPrefab did not create this slot.
			MemberInfo memberInfo = _MemberList[i];
			memberInfo.Set_UID(userInfo.UID);
			updateui_RankBattle_LP_UI(userInfo, memberInfo);
			((Component)memberInfo.Trans_reward_Cash).gameObject.SetActive(false);
			// Slots with UID 0 or without a player are hidden. Their LP and button state have
			// already been set above, so hidden rows still carry that state.
			if (userInfo.UID == 0L || !userInfo.IsSlotInPlayer)
			{
				((Component)memberInfo.Trans_root).gameObject.SetActive(false);
				continue;
			}
			((Component)memberInfo.Trans_root).gameObject.SetActive(true);
			memberInfo.Label_Team_Num.text = $"{userInfo.Team}";
			memberInfo.Label_Name.text = TKString.NEWString(userInfo.NickName);
			// Starts at zero so that a slot with no battle-room player still shows a count.
			memberInfo.Label_Num.text = $"{0}";
			BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(userInfo.UID);
			if (player != null)
			{
				// The kill count is the sum of boss, helper, soldier and tower kills; for example,
				// 1+0+12+2 gives 15.
				int num = player.GetKillUnit(GameDef.eUnitType.BOSS) + player.GetKillUnit(GameDef.eUnitType.HELPER) + player.GetKillUnit(GameDef.eUnitType.Soldier) + player.GetKillUnit(GameDef.eUnitType.TOWER);
				memberInfo.Label_Num.text = $"{num}";
				if (NrTSingleton<CPvproom>.Instance.BattleType == 1)
				{
					updateui_RankBattle_Status_UI(userInfo, memberInfo, player);
					// True only when this row's team equals the winner team.
					bool a_bIsWin = (NrTSingleton<CPvproom>.Instance.WinnerTeamID != userInfo.Team) ? false : true;
					Set_Star_UI(player.uid, memberInfo, a_bIsWin);
				}
			}
			// The cash reward comes from the slot record that SetRewardInfo stored at the same
			// index.
			memberInfo.Label_Reward_Cash.text = $"{sRewardInfos[i].Update_Reward1:N0}";
			// Type 3 shows the guild LP reward with the guild icon. Every other type shows base
			// exploit plus buff exploit; for example, 300+50 is shown as 350 with the PvP icon.
			if (NrTSingleton<CPvproom>.Instance.BattleType == 3)
			{
				memberInfo.Label_Reward_Exploit.text = $"{NrTSingleton<CPvproom>.Instance.GetRewardGuildLP(i):N0}";
				memberInfo.Sprite_Reward.spriteName = "Icon_Score_GuildPVP";
			}
			else
			{
				memberInfo.Label_Reward_Exploit.text = $"{NrTSingleton<CPvproom>.Instance.GetRewardExploit(i) + NrTSingleton<CPvproom>.Instance.GetRewardBuffExploit(i):N0}";
				memberInfo.Sprite_Reward.spriteName = "Icon_Score_PVP";
			}
		}
	}

	/// <summary>
	/// Binds the scrollbar on first use. The value is set to 0 before the line is added and to 1
	/// after it, which moves the list to its end. A chat entry without a user name is dropped after
	/// the scrollbar reset.
	/// </summary>
	public void DisplayChatList(ChatManager.tChatInfo Chat_Info)
	{
		if ((Object)null == (Object)m_TextList_Chat.scrollBar)
		{
			UIProgressBar component = null;
			((UIForm)this).BindControl<UIProgressBar>(((Component)m_TextList_Chat).transform, ref component, "ScrollBar", 0);
			m_TextList_Chat.scrollBar = component;
		}
		((Behaviour)m_TextList_Chat.scrollBar).enabled = true;
		m_TextList_Chat.scrollBar.value = 0f;
		string text = string.Empty;
		string message = string.Empty;
		string value = string.Empty;
		if (Chat_Info.UserName == null)
		{
			return;
		}
		// Produces "[ name ] message", with both parts colored by the chat type.
		text = $"[ {TKString.NEWString(Chat_Info.UserName)} ]";
		message = TKString.NEWString(Chat_Info.szMsg);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref text);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref message);
		value = $"{text} {message}";
		m_TextList_Chat.Add(value);
		m_TextList_Chat.scrollBar.value = 1f;
	}

	/// <summary>
	/// Destroys any existing rows and builds five new ones. The isrankingbattle argument only
	/// appears in the warning; the prefab is chosen from the room's current battle type.
	/// </summary>
	public void AddMemberPrefab(byte isrankingbattle)
	{
		_MemberList.Clear();
		int childCount = ((Component)Grid_TeamList).transform.childCount;
		Transform transform = ((Component)Grid_TeamList).transform;
		for (int i = 0; i < childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if ((Object)null != (Object)child)
			{
				((Component)child).gameObject.SetActive(false);
				Object.DestroyObject((Object)((Component)child).gameObject);
			}
		}
		string arg = UI_PREFAB_FREE_NAME;
		if (NrTSingleton<CPvproom>.Instance.BattleType == 1)
		{
			arg = UI_PREFAB_RANKING_NAME;
		}
		string path = $"Interface/{arg}";
		for (int j = 0; j < 5; j++)
		{
			// A missing prefab stops the build, and _MemberList keeps only the rows created so
			// far.
			Object @object = Load_Non_Instantiate(path, "UI Root (2D)", TsLoadRequest.LoadType.None);
			if ((Object)null == @object)
			{
				Debug.LogWarning((object)("AddMemberPrefab null == prefab isrankingbattle = " + isrankingbattle));
				return;
			}
			GameObject gameObject = Object.Instantiate(@object) as GameObject;
			if ((Object)null == (Object)gameObject)
			{
				Debug.LogWarning((object)"AddMemberPrefab null == go");
				break;
			}
			Vector3 zero = Vector3.zero;
			// Each row sits one cell height lower than the previous one; for example, with a
			// cellHeight of 80, row 2 is placed at y = -160.
			zero.y = (float)(-j) * Grid_TeamList.cellHeight;
			gameObject.transform.parent = ((Component)Grid_TeamList).transform;
			gameObject.transform.localScale = ((Component)Grid_TeamList).transform.localScale;
			gameObject.transform.localPosition = zero;
			((Object)gameObject).name = $"{arg}{j:D2}";
			gameObject.SetActive(true);
			MemberInfo memberInfo = new MemberInfo();
			memberInfo.Trans_root = gameObject.transform;
			Transform transform2 = gameObject.transform.FindChild("Sprite_Team");
			((UIForm)this).BindControl<UILabel>(transform2, ref memberInfo.Label_Team_Num, "Label_Team_Num", 0);
			((UIForm)this).BindControl<UILabel>(transform2, ref memberInfo.Label_Team_Text, "Label_Team_Text", 0);
			((UIForm)this).BindControl<UISprite>(gameObject.transform, ref memberInfo.Sprite_Face, "Sprite_Face", 0);
			((UIForm)this).BindControl<UILabel>(gameObject.transform, ref memberInfo.Label_Name, "Label_Name", 0);
			// The LP controls exist only in the ranking prefab, so they are bound only for type 1
			// and left null otherwise.
			if (NrTSingleton<CPvproom>.Instance.BattleType == 1)
			{
				memberInfo.Trans_LP = gameObject.transform.FindChild("LP");
				((UIForm)this).BindControl<UILabel>(memberInfo.Trans_LP, ref memberInfo.Label_Lp, "Label_Lp", 0);
				((UIForm)this).BindControl<UILabel>(memberInfo.Trans_LP, ref memberInfo.Label_NumUp, "Label_NumUp", 0);
				((UIForm)this).BindControl<UILabel>(memberInfo.Trans_LP, ref memberInfo.Label_NumDown, "Label_NumDown", 0);
			}
			memberInfo._trans_generalkillnum = gameObject.transform.FindChild("GeneralKillNum");
			((UIForm)this).BindControl<UILabel>(memberInfo._trans_generalkillnum, ref memberInfo.Label_Num, "Label_Num", 0);
			((UIForm)this).BindControl<UILabel>(memberInfo._trans_generalkillnum, ref memberInfo.Label_Text, "Label_Text", 0);
			Transform transform3 = gameObject.transform.FindChild("RewardGrid");
			memberInfo.Trans_reward_Cash = transform3.FindChild("Reward_1");
			((UIForm)this).BindControl<UILabel>(memberInfo.Trans_reward_Cash, ref memberInfo.Label_Reward_Cash, "Label_1", 0);
			memberInfo.Trans_reward_Exploit = transform3.FindChild("Reward_2");
			((UIForm)this).BindControl<UILabel>(memberInfo.Trans_reward_Exploit, ref memberInfo.Label_Reward_Exploit, "Label_1", 0);
			((UIForm)this).BindControl<UISprite>(memberInfo.Trans_reward_Exploit, ref memberInfo.Sprite_Reward, "Sprite_1", 0);
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(gameObject.transform, "MoreUserInfo");
			((UIForm)this).BindControl<UIButtonEx>(childNoRecursive, ref memberInfo.Btn_UserInfo, "Btn_UserInfo", 0);
			// Every row's button shares one handler, which tells rows apart by the UID that
			// Set_UID stored in the button data.
			BindEvent(memberInfo.Btn_UserInfo, OnClick_UserInfo);
			memberInfo.Trans_reward_NoneUse = transform3.FindChild("Reward_3");
			((Component)memberInfo.Trans_reward_NoneUse).gameObject.SetActive(false);
			// _MemberList was cleared above, so this guard only matters if a key repeats within
			// this loop.
			if (_MemberList.ContainsKey(j))
			{
				_MemberList.Remove(j);
			}
			_MemberList.Add(j, memberInfo);
		}
	}

	public void OnClick_UserInfo()
	{
		// Reads the UID that Set_UID stored on the clicked button. It repeats Set_UID's check, so
		// no request is sent for the local player or for a negative UID.
		long num = (long)UIButtonEx.current.data;
		NDebug.LogError("TargetUID : {0}", num);
		if (num >= 0 && num != NrTSingleton<CUser>.Instance.UID)
		{
			GS_PVP_TARGET_USERINFO_GET_REQ gS_PVP_TARGET_USERINFO_GET_REQ = new GS_PVP_TARGET_USERINFO_GET_REQ();
			gS_PVP_TARGET_USERINFO_GET_REQ.i64TargetUID = num;
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_TARGET_USERINFO_GET_REQ, gS_PVP_TARGET_USERINFO_GET_REQ);
		}
	}

	/// <summary>
	/// Hides every row's LP block and shows the top panel. Step 1 shows text 632 with five
	/// backgrounds and three stars; any other step shows text 633 with three backgrounds and two
	/// stars. The last star gets the effect in both cases.
	/// </summary>
	public void Show_Elevate_Result(int Step)
	{
		for (int i = 0; i < 5; i++)
		{
			((Component)_MemberList[i].Trans_LP).gameObject.SetActive(false);
		}
		((Component)_trans_up_lp_info).gameObject.SetActive(true);
		if (Step == 1)
		{
			Label_RoomInfoText.text = NTextManager.Instance.GetText("PvP", 632);
			Active_Star_BG(5);
			Active_Star(3, true);
		}
		else
		{
			Label_RoomInfoText.text = NTextManager.Instance.GetText("PvP", 633);
			Active_Star_BG(3);
			Active_Star(2, true);
		}
	}

	/// <summary>
	/// Keeps a single effect instance, created on first use and moved under whichever star calls
	/// this last. If loading fails, the method returns without caching, so the next call tries
	/// again. A star without a UISprite only logs an error.
	/// </summary>
	private void ShowStarEffect(Transform Trans_Star)
	{
		if ((Object)null == (Object)GameObj_StarEffect)
		{
			GameObj_StarEffect = BundleLoad_Star();
			if ((Object)null == (Object)GameObj_StarEffect)
			{
				return;
			}
		}
		UISprite component = ((Component)Trans_Star).GetComponent<UISprite>();
		if ((Object)component == (Object)null)
		{
			NDebug.LogError("l_Sprite_Star is null");
		}
		else
		{
			GameObj_StarEffect.transform.parent = Trans_Star;
			GameObj_StarEffect.transform.localPosition = Vector3.zero;
			GameObj_StarEffect.SetActive(true);
			AudioManager.Instance.PlayUI(UIObject.gameObject, "ETC/UI_SFX_TASK_COMPLETE", AudioManager.ePlayType.OVERLAP);
		}
	}

	/// <summary>
	/// Loads the effect prefab and returns a new instance, or null if the load fails.
	/// </summary>
	private GameObject BundleLoad_Star()
	{
		string path = "Prefabs/Effects/eff_ui_questachievement";
		Object @object = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
		if ((Object)null == @object)
		{
			return null;
		}
		return Object.Instantiate(@object) as GameObject;
	}
}

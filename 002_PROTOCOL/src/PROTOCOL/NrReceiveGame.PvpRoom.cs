/*
 * Handles server packets for in-game notifications, the nickname result, PvP rooms, ranked
 * matchmaking, post-match score refresh and room invitations. Each handler first pulls its typed
 * packet from the NkDeserializePacket, then writes into shared singletons such as CUser and
 * CPvproom, and only then refreshes or opens UI forms through UIFormManager, so dialogs read the
 * new values. SimBattleStage.battleRoom and SimBattleStage.simulator tie these handlers to a
 * running battle. Invitations go both ways: GS_PVP_INVITE_ACK packs the room data into a string
 * for a message box, and OnClickInviteOK or OnClickInviteNO split that string to build the
 * enter-room or refuse request they send.
 */
using UnityEngine;

using System;

using BaseTable;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Teldetec.Framework.Stage;

namespace PROTOCOL
{
    partial class NrReceiveGame
    {
        /// <summary>
        /// Shows a system message and/or starts a mail check, chosen by the message type in the
        /// header that follows the notification packet. Most mail-related types do both. The
        /// storage case only shows text and the event-package case only checks mail.
        /// </summary>
        public static void GS_MESSAGE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_MESSAGE_NFY pkGS_MESSAGE_NFY = kDeserializePacket.GetPacket<GS_MESSAGE_NFY>();
            MESSAGE_HEADER pkMSGHeader = kDeserializePacket.GetPacket<MESSAGE_HEADER>();

            // The header's i16Type is cast straight to the message enum. A value that matches no
            // case below leaves the switch without any effect.
            MESSAGE.ID.eMESSAGE_ID messageID = (MESSAGE.ID.eMESSAGE_ID)pkMSGHeader.i16Type;

            // The first two cases and the beacon-reward case use "System" text keys, while the
            // other cases take their text from the "Notify" or "Interface" tables. The text key is
            // the only difference between the otherwise identical message-and-mail cases.
            switch(messageID)
            {
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_MAIL:
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "310"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
				NrTSingleton<MailDetector>.Instance.checkNewMail();
			}
			break;

			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_QUEST_MAIL:
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "311"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
                NrTSingleton<MailDetector>.Instance.checkNewMail();
			}
			break;

			// This case shows its message but does not call checkNewMail, unlike the other mail
			// cases.
			case MESSAGE.ID.eMESSAGE_ID.MESSAGE_FULL_RICE_STORAGE_GET_MAIL:
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "312"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);                
			}
            break;

            case MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_BEACON_REWARD_MAIL:
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "310"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
                NrTSingleton<MailDetector>.Instance.checkNewMail();
            }
            break;

            case MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_LOCAL_COMMUNITY_JOIN_REWARD_MAIL:
            {
                string szMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "196");
                GlobalFunc.SetSystemMessage(szMessage, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
                NrTSingleton<MailDetector>.Instance.checkNewMail();
            }
            break;

            case MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_TIME_SUBTRACT:
            {
                string szMessage = ValtaNix.NTextManager.Instance.GetText("Notify", "222");
                GlobalFunc.SetSystemMessage(szMessage, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
                NrTSingleton<MailDetector>.Instance.checkNewMail();
            }
            break;

            // This case shows no system message and only asks the mail detector to check for new
            // mail.
            case MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_EVENT_PACKAGE_GOODS:
            {
                NrTSingleton<MailDetector>.Instance.checkNewMail();
            }
            break;

            case MESSAGE.ID.eMESSAGE_ID.MESSAGE_NEW_GOOGLE_PROMOCODE:
            {
                string szMessage = ValtaNix.NTextManager.Instance.GetText("Interface", "2056");
                GlobalFunc.SetSystemMessage(szMessage, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
                NrTSingleton<MailDetector>.Instance.checkNewMail();
            }
            break;

            }
        }

        /// <summary>
        /// Applies the result of a nickname request. Result 0 stores the name, resets UserStatus,
        /// refreshes every open view that shows the name and then opens the attendance dialog.
        /// Every other result only shows a message box whose body text depends on the code.
        /// </summary>
        public static void GS_NICKNAME_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NICKNAME_SET_ACK pkRecv = kDeserializePacket.GetPacket<GS_NICKNAME_SET_ACK>();
            if (pkRecv.Result == 0)
            {
                // The name is stored on CUser before any dialog is refreshed, because the PvP main
                // UI and the main UI below read CharName back from CUser.
                NrTSingleton<CUser>.Instance.CharName = TKString.NEWString(pkRecv.NickName);
                NrTSingleton<CUser>.Instance.UserStatus = 0;
                NrTSingleton<CTerritory>.Instance.UpdateUI();

                // CloseUIForm returns the closed form instance, or null if it was not found. The
                // type is then switched to NickName only when an instance came back.
                var form = UIFormManager.Instance.CloseUIForm<CharacterNameInsertDlg>();
                if (form != null)
                {
                    form.SetType(CharacterNameInsertDlg.eType.NickName);
                }

                // GetUIForm takes a prefab name and a root name, and it may return null. For that
                // reason each refreshed form is checked before use.
                PVP_MainUIDlg kPvpMain = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6", "UI Root (2D)");
                if (null != kPvpMain)
                {
                    kPvpMain.SetNickName(NrTSingleton<CUser>.Instance.CharName, NrTSingleton<CUser>.Instance.Grade);
                }

                MainDlg mainui = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6", "UI Root (2D)");
                if (null != mainui)
                {
                    mainui.SetUserName(NrTSingleton<CUser>.Instance.CharName);
                    mainui.ShowUserName(true);
                }

                // The attendance dialog is opened without a null check, unlike the forms above.
                // This handler therefore relies on GetUIForm returning an instance for
                // AttendanceDlg.PREFABNAME.
                UIFormManager.Instance.GetUIForm<AttendanceDlg>(AttendanceDlg.PREFABNAME, "UI Root (2D)").Open();
            }
            else if (pkRecv.Result == -1)
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null,
                                                                ValtaNix.NTextManager.Instance.GetText("System", "26"),
                                                                ValtaNix.NTextManager.Instance.GetText("System", "27"));
            }
            else if (pkRecv.Result == -8 ||
                     pkRecv.Result == -9)
            {
                // Result codes -8 and -9 share one message. Any code other than 0, -1, -8 or -9
                // falls to the generic login-table text in the last branch.
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null,
                                                                ValtaNix.NTextManager.Instance.GetText("System", "26"),
                                                                ValtaNix.NTextManager.Instance.GetText("System", "427"));
            }
            else
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null,
                                                                ValtaNix.NTextManager.Instance.GetText("System", "26"),
                                                                ValtaNix.NTextManager.Instance.GetText("Systemlogin", "41"));
            }
        }

        /// <summary>
        /// Reports a hash-key mismatch during a PvP battle. It queues the failure for the simulator
        /// and then shows a PvP system message.
        /// </summary>
        public static void GS_PVP_HASHKEY_FAILED_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_HASHKEY_FAILED_NFY packet = kDeserializePacket.GetPacket<GS_PVP_HASHKEY_FAILED_NFY>();

            // The server frame and the failing user's id go into the simulator's sync queue rather
            // than being acted on here. The simulator then handles the failure in frame order with
            // its other sync messages.
            SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgHashkeyFailed(packet.serverframe, packet.failed_uid));            

            string szMessage = ValtaNix.NTextManager.Instance.GetText("PvP", 481);
            GlobalFunc.SetSystemMessage(szMessage, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
        }

		/// <summary>
		/// Runs after a PvP match. It computes the league-point and battle-point gains, stores the
		/// new ranking values on CUser, and fires placement events at certain grades. If a battle
		/// room exists, it also closes the battle HUD and fills in and opens the result dialog.
		/// </summary>
		public static void GS_PVP_PANELTY_REFRESH_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_PANELTY_REFRESH_NFY pkRecv = kDeserializePacket.GetPacket<GS_PVP_PANELTY_REFRESH_NFY>();
            
            // The gains must be computed before CUser is overwritten below, because each one is
            // the new value minus the stored old value. Example: server leaguepoint 1200 with 1180
            // stored gives a gain of 20. A server value of 0 leaves the gain at 0.
            int szGetLeaguePoint = 0;
			if(pkRecv.leaguepoint != 0)
			{
                szGetLeaguePoint = pkRecv.leaguepoint - NrTSingleton<CUser>.Instance.LeaguePoint;
				
			}

			// The buff share is taken out so that only the match's own gain remains. Example:
			// exploit 500, buff 30 and 400 stored give 500 - 30 - 400 = 70. An exploit of 0 or
			// less leaves the gain at 0.
			int szGetBattlePoint = 0;
            if (pkRecv.exploit > 0)
            {
                szGetBattlePoint = pkRecv.exploit - pkRecv.i32BuffExploit - NrTSingleton<CUser>.Instance.Exploit;
            }

            NrTSingleton<CUser>.Instance.LeaguePoint = pkRecv.leaguepoint;
            NrTSingleton<CUser>.Instance.GetLeaguePoint = szGetLeaguePoint;
            NrTSingleton<CUser>.Instance.MatchMarkingRating = pkRecv.matchmakingpoint;
            NrTSingleton<CUser>.Instance.Exploit = pkRecv.exploit;
            NrTSingleton<CUser>.Instance.ElevateTotalCnt = pkRecv.elevatetotalcount;
            NrTSingleton<CUser>.Instance.ElevateWinCnt = pkRecv.elevatewincount;
			NrTSingleton<CUser>.Instance.Grade = pkRecv.grade;
			NrTSingleton<CUser>.Instance.GradeGroup = pkRecv.gradegroup;
            NrTSingleton<CUser>.Instance.TotalRankBattleCnt = pkRecv.totalpvpcount;

            // PVP_MyInfo is refreshed only when it exists, after the CUser fields it displays have
            // been updated.
            PVP_MyInfoDlg kMyInfo = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>("PVP_MyInfo", "UI Root (2D)");
			if (kMyInfo != null)
			{
				kMyInfo.UpdateResource();
			}
            
			NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = 0;

            // 5rocks event(first rank register)
            if (NrTSingleton<CUser>.Instance.Grade == 5)
            {
                NrTSingleton<FiveRocksEventManager>.Instance.Placement("pvpclass_2");
            }
            else if (NrTSingleton<CUser>.Instance.Grade == 7)
            {
                NrTSingleton<FiveRocksEventManager>.Instance.Placement("pvpclass_3");
            }
            else if (NrTSingleton<CUser>.Instance.Grade == 11)
            {
                NrTSingleton<FiveRocksEventManager>.Instance.Placement("pvpclass_4");
            }
            else if (NrTSingleton<CUser>.Instance.Grade == 16)
            {
                NrTSingleton<FiveRocksEventManager>.Instance.Placement("pvpclass_5");
            }
            else if (NrTSingleton<CUser>.Instance.Grade == 21)
            {
                NrTSingleton<FiveRocksEventManager>.Instance.Placement("pvpclass_6");
            }
            else if (NrTSingleton<CUser>.Instance.Grade == 26)
            {
                NrTSingleton<FiveRocksEventManager>.Instance.Placement("pvpclass_7");
            }

            // The slot info is read before the battle-room check. Its Team serves as the fallback
            // team when the simulator has no player entry for this user.
            PROTOCOL.COMMON.PVP_USER_INFO myinfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(NrTSingleton<CUser>.Instance.UID);

            // 배틀방이 아직 없으면 이후 로직 진행 하지 않는다.
            if( SimBattleStage.battleRoom == null )
                return;

            // A team id from the live battle room overrides the room-slot team whenever the
            // simulator knows this player.
            int myTeam = myinfo.Team;
            Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            if( player != null )
                myTeam = player.teamID;

            // The battle HUD is closed only if it is found and currently visible, so that the
            // result dialog opens over a clean screen.
            AttackMainPvPDlg attackMainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
			if(attackMainDlg != null && attackMainDlg.Visible == true)
				attackMainDlg.Close();

			NrTSingleton<CPvproom>.Instance.WinnerTeamID = 0;

			// The per-slot rewards are written only when this user has a slot in CPvproom. A slot
			// index of -1 skips them but still opens the result dialog.
			PVP_BattleResultDlg kBattleResult = UIFormManager.Instance.GetUIForm<PVP_BattleResultDlg>("PVP_BattleResult6", "UI Root (2D)");
			if (kBattleResult != null)
			{
				int index = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(NrTSingleton<CUser>.Instance.UID);

				if (index != -1)
				{
					NrTSingleton<CPvproom>.Instance.SetRewardGuildLP(index, pkRecv.i32Update_GuildLP);
					NrTSingleton<CPvproom>.Instance.SetRewardExploit(index, szGetBattlePoint);
					NrTSingleton<CPvproom>.Instance.SetRewardBuffExploit(index, pkRecv.i32BuffExploit);

					int entry_exploit = 0;
					int exploit = 0;
					int BuffExploit = 0;

					// In a guild battle the reward column shows the guild league-point update with
					// no buff. In every other battle type it shows the computed battle-point gain
					// and the server's buff value.
					if (pkRecv.ByBattleType == (int)BATTLE_TYPE.GUILD)  //-- 문파전.
					{
						exploit = pkRecv.i32Update_GuildLP;
					}
					else
					{
						exploit = szGetBattlePoint;
						BuffExploit = pkRecv.i32BuffExploit;
					}

					// The zeros passed here are arguments of SetReward whose meaning is defined in
					// PVP_BattleResultDlg. entry_exploit is always 0 in this handler.
					kBattleResult.SetReward(0, myTeam, 0, 0, exploit, entry_exploit, BuffExploit);
				}

				int tempExploit = NrTSingleton<CUser>.Instance.Exploit;
				if (0 < NrTSingleton<CUser>.Instance.Exploit - tempExploit)
				{
					NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("battlepoint", "inflow", NrTSingleton<CUser>.Instance.Exploit - tempExploit);
				}
				// The result dialog opens in the normal PvP mode after its reward values are set.
				kBattleResult.Open(PVP_BattleResultDlg.E_BATTLERESULT_TYPE.E_PVPBATTLE_NORMAL);
			}
		}

        /// <summary>
        /// Shows a server notice, either as a system message (output_mode 0) or in a message box
        /// (any other mode). Server flags then decide whether it is also logged to chat, whether
        /// the loading spinner is hidden and which form is closed.
        /// </summary>
        public static void GS_NOTICE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_NOTICE_NFY pkRecv = kDeserializePacket.GetPacket<GS_NOTICE_NFY>();

            string szMsg = TKString.NEWString(pkRecv.Notice);
            if (pkRecv.output_mode == 0)
                GlobalFunc.SetSystemMessage(szMsg, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            else
                NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null,
                                                ValtaNix.NTextManager.Instance.GetText("Systemlogin", "43"),
                                                szMsg);

            // When logged, the notice goes into chat with UserID 0, an interface-text sender name
            // and the server timestamp. The chat list is then re-rendered so that the entry shows
            // at once.
            if (pkRecv.dontInsertChatWindow == false)
            {
                byte i = 0;
                ChatManager.tChatInfo sChatInfo;
                sChatInfo = new ChatManager.tChatInfo();
                sChatInfo.UserID = 0;
                sChatInfo.UserName = TKString.StringChar(ValtaNix.NTextManager.Instance.GetText("Interface", "397"));
                sChatInfo.szMsg = TKString.StringChar(szMsg);
                sChatInfo.iTime = pkRecv.i64Time;
                // iType 1 marks the entry as a chat-style line, as the Korean comment notes.
                sChatInfo.iType = 1;		// 채팅형식.
                ChatManager.Instance.AddChatList(sChatInfo);
                ChatManager.Instance.RenderCurrentChatList(true);
            }

            if (pkRecv.closeLoadingSpin == true)
            {
                GlobalFunc.ShowLoadingSpin(false);
            }

            // The server can name one UI form to close together with the notice. The form is
            // closed only when the decoded name is not equal to string.Empty.
            string szCloseUIName = TKString.NEWString(pkRecv.closeUIName);

            if (szCloseUIName != string.Empty)

                UIFormManager.Instance.CloseUIForm(szCloseUIName);
        }

        /// <summary>
        /// Passes the server's array of action flags to CUser.SetActionFlag as received.
        /// </summary>
        public static void GS_USER_ACTION_FLAG_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_USER_ACTION_FLAG_NFY pkRecv = kDeserializePacket.GetPacket<GS_USER_ACTION_FLAG_NFY>();

            NrTSingleton<CUser>.Instance.SetActionFlag(pkRecv.bFlag);

            int index = 0;

            foreach (bool item in pkRecv.bFlag)
            {
                index = index + 1;
            }
        }

        /// <summary>
        /// Handles the answer to a ranked-match request. A byCancel of 0 means the request was
        /// accepted: the waiting dialog opens, the PvP tutorial advances and the start dialog
        /// closes. Any other value only re-enables the start dialog's buttons so that the user can
        /// try again.
        /// </summary>
        public static void GS_PVP_RANKINGBATTLE_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_RANKINGBATTLE_ACK packet = kDeserializePacket.GetPacket<GS_PVP_RANKINGBATTLE_ACK>();
            if (packet.byCancel == 0)
            {
                // An MMR table row must exist for the user's current grade. Without one, the
                // handler logs and returns before any UI changes, so the waiting dialog never
                // opens.
                BaseTable.NrPvPMMR info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Grade);
                if (info == null)
                {
                    Debug.Log("GS_PVP_RANKINGBATTLE_ACK() null == mmr_info");
                    return;
                }

                // The waiting dialog is opened before the tutorial step advances, so that the step
                // can act on it.
                UIFormManager.Instance.OpenUIForm<PVP_WaitingRankingBattleDlg>("PVP_WaitingRankingBattle");

                //튜토리얼 PvP
                NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();

                var start_pvp = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlg>("pvp_rankingstart");
                if (start_pvp != null)
                {
                    start_pvp.Close();
                }
            }
            else
            {
                var pvpstart = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlg>("pvp_rankingstart");
                if (pvpstart != null)
                {
                    //기다리기 버튼만 열어주면 됨.
                    pvpstart.Refresh_BtnActive();    //random match btn 재 활성화
                }
            }
        }

        /// <summary>
        /// Opens the ranked-battle invitation dialog when the advice timer allows it, the user has
        /// asked for advice and the quest given by the open-limit lookup for 10000 is complete.
        /// </summary>
        public static void GS_PVP_RANKINGBATTLE_ADVICE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_RANKINGBATTLE_ADVICE_NFY packet = kDeserializePacket.GetPacket<GS_PVP_RANKINGBATTLE_ADVICE_NFY>();
            PVP_RankingStartDlg StartDlg = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlg>("pvp_rankingstart");
            SelectModeDlg SelectModeDlg = UIFormManager.Instance.FindUIForm<SelectModeDlg>("SelectMode_New");
            // Get_OpenLimitNum returns the quest key that IsQuestComplete then checks. Both this
            // handler and GS_PVP_INVITE_ACK use the same lookup value 10000.
            string StrQuestFromPvPTutorialClear = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(10000); // if Quest 'Clear'

            // CheckAdviceTime receives Time.realtimeSinceStartup, the real time since startup, so
            // the spacing between advice prompts is measured in real seconds.
            if (RankingBattleAdviceManager.Instance.CheckAdviceTime(Time.realtimeSinceStartup) == true &&
                RankingBattleAdviceManager.Instance.GetWantAdvice() &&
                NrTSingleton<QuestManager>.Instance.IsQuestComplete(StrQuestFromPvPTutorialClear))
            {
                // The invitation is held back while the mode-select or ranking-start dialog is
                // visible. It is also held back while a battle room exists, so that it never
                // covers those screens or a battle.
                if (SelectModeDlg != null)
                {
                    if (SelectModeDlg.Visible == true)
                    {
                        return;
                    }
                }

                if (StartDlg != null)
                {
                    if (StartDlg.Visible == true)
                    {
                        return;
                    }
                }

                if (SimBattleStage.battleRoom != null)
                    return;

                UIFormManager.Instance.OpenUIForm<InviteRankingBattleDlg>("InviteRankingBattle");
            }
        }

        /// <summary>
        /// Rebuilds the local copy of a PvP room from the server's room info. The slot whose UID
        /// equals the chief UID creates the room, and every other slot with a non-zero UID is added
        /// as a member.
        /// </summary>
        public static void GS_PVP_ENTERROOM_INFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_ENTERROOM_INFO_NFY pkInfo = kDeserializePacket.GetPacket<GS_PVP_ENTERROOM_INFO_NFY>();
            // Initialize clears the previous room before the five slots are read. This keeps
            // members of an earlier room from carrying over.
            NrTSingleton<CPvproom>.Instance.Initialize();

            for (int i = 0; i < 5; i++)
            {
                // The room is created with room id 0 here, from the chief's nickname and the room
                // settings in the packet.
                if (pkInfo.sRoomInfo.ChiefUID == pkInfo.sRoomInfo.PVPUserInfos[i].UID)
                {
                    string szName = TKString.NEWString(pkInfo.sRoomInfo.PVPUserInfos[i].NickName);
                    NrTSingleton<CPvproom>.Instance.CreatePvpRoom(0, pkInfo.sRoomInfo.PVPUserInfos[i].UID, szName,
                                                                    pkInfo.sRoomInfo.BattleType, pkInfo.sRoomInfo.PlayerCountType, pkInfo.sRoomInfo.RoomType,
                                                                    pkInfo.sRoomInfo.TeamType, pkInfo.sRoomInfo.PvpMapKind, pkInfo.sRoomInfo.GroundMapKind, pkInfo.sRoomInfo.i32MaxRoomUser);
                }
                else if (pkInfo.sRoomInfo.PVPUserInfos[i].UID != 0)
                {
                    NrTSingleton<CPvproom>.Instance.AddUser(pkInfo.sRoomInfo.PVPUserInfos[i]);
                }
            }
        }

        /// <summary>
        /// Prepares the client for a matched battle. For random or guild battles it rebuilds the
        /// room from the five slots. It then flags the server move, stores the map hash, clears the
        /// UI and opens the loading screen. For custom battles it also records the other players as
        /// recent opponents.
        /// </summary>
        public static void GS_PVP_MATCHBATTLE_USERINFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_MATCHBATTLE_USERINFO_NFY pkInfo = kDeserializePacket.GetPacket<GS_PVP_MATCHBATTLE_USERINFO_NFY>();            

            // Random and guild matches both create the room with BATTLE_TYPE.RANDOM, five players,
            // new room and team types, and the ground map kind as both map arguments.
            if (pkInfo.byBattleType == (byte)BATTLE_TYPE.RANDOM || pkInfo.byBattleType == (byte)BATTLE_TYPE.GUILD)
            {
                NrTSingleton<CPvproom>.Instance.Initialize();
                NrTSingleton<CPvproom>.Instance.CreatePvpRoom(pkInfo.i32RoomID, pkInfo.SlotInfo[0].UID, TKString.NEWString(pkInfo.SlotInfo[0].NickName), (int)BATTLE_TYPE.RANDOM,
                        (int)E_PlayerCountType.eFive, (int)ROOM_TYPE.NEW, (int)TEAM_TYPE.NEW, pkInfo.i32GroundMapKind, pkInfo.i32GroundMapKind);

                // Each of the five slots is copied by index, empty slots included, so CPvproom's
                // slot order matches the server's SlotInfo order.
                for (ushort i = 0; i < 5; i++)
                {
                    NrTSingleton<CPvproom>.Instance.SetUserInfo(pkInfo.SlotInfo[i], (int)i);
                }

                // Achievement : PvP플레이 횟수
                NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.PVP, 1);
            }

            // IsNowMovingServer and MapVersionHash are set before the UI is torn down, for every
            // battle type including those that skip the room rebuild above.
            NrTSingleton<CPvproom>.Instance.IsNowMovingServer = true;

            GlobalFunc.MapVersionHash = pkInfo.i32MapHashKey;

            NDebug.LogWarning("GS_PVP_MATCHBATTLE_USERINFO_NFY - 유저 정보 받음");
			
            PVP_FreeRoomDlg pvpfreeroomdlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");
            if (pvpfreeroomdlg != null)
            {
                            
                if (pvpfreeroomdlg.Visible == true)
                    pvpfreeroomdlg.Close();
            }

            // The general-pot bundle is unloaded and every form is closed before the loading
            // dialog opens. Otherwise the loading dialog would also be closed.
            GlobalFunc.Unload_GeneralPotBundle();
            UIFormManager.Instance.CloseUIFormAll();

            // Guild annihilation battles get no PVP_Loading2 screen. All other types open it with
            // a spinner and the map and slot data.
            if (pkInfo.byBattleType != (byte)BATTLE_TYPE.GUILD_ANNIHILATION){
                PVP_LoadingDlg pvploadingdlg = UIFormManager.Instance.GetUIForm<PVP_LoadingDlg>("PVP_Loading2", "UI Root (2D)");
                if (pvploadingdlg != null)
                {
                    pvploadingdlg.Open();
                    pvploadingdlg.ShowLoadingSpin(true);
                    pvploadingdlg.InitLoadingData(pkInfo.i32GroundMapKind, pkInfo.SlotInfo, false);
                }
            }

            // For custom battles, each occupied slot other than the local user is added to
            // MainFramework's list of recent battle players by nickname.
            if (pkInfo.byBattleType == (byte)BATTLE_TYPE.CUSTOM)
            {
                GameObject tempObj2 = GameObject.Find("@MainFrameWork");
                MainFramework tempframe2 = tempObj2.GetComponent<MainFramework>();
                for (int i = 0; i < 5; i++)
                {
                    if (pkInfo.SlotInfo[i].UID > 0 && pkInfo.SlotInfo[i].UID != NrTSingleton<CUser>.Instance.UID)
                    {

                        tempframe2.AddRecentBattlePlayUser(TKString.NEWString(pkInfo.SlotInfo[i].NickName));
                    }
                }
            }
        }

        //-- 친구방에서 초대 거부.
        public static void GS_PVP_INVITE_REFUSE_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Shows a notify message built by replacing the username parameter with the nickname
            // of the user who declined the invitation.
            GS_PVP_INVITE_REFUSE_ACK pkRecv = kDeserializePacket.GetPacket<GS_PVP_INVITE_REFUSE_ACK>();
            string szMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "248");
            string szTmp = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szTmp, szMsg,
                                                    "username", TKString.NEWString(pkRecv.SendNick));
            GlobalFunc.SetSystemMessage(szTmp);
        }

        //-- 초대한 사람한테 보내는 ACK.
        public static void GS_PVP_INVITE_ACK(NkDeserializePacket kDeserializePacket)
        {
            // The same ACK reaches both sides of an invitation. The inviter, whose UID equals
            // i64SendUID, sees a result message, and the invitee may be shown an accept/decline
            // box.
            GS_PVP_INVITE_ACK pkRecv = kDeserializePacket.GetPacket<GS_PVP_INVITE_ACK>();

            if (NrTSingleton<CUser>.Instance.UID == pkRecv.i64SendUID)
            {

                // SEND_USER_SELF selects its own notify text. Every other InviteFlag value shows
                // the same PvP text.
                if (pkRecv.InviteFlag == (int)INVITE_ERROR_TYPE.SEND_USER_SELF)
                {
                    string szMsg = ValtaNix.NTextManager.Instance.GetText("Notify", 249);
                    GlobalFunc.SetSystemMessage(szMsg);
                }
                else
                {
                    string szMsg = ValtaNix.NTextManager.Instance.GetText("PvP", 764);
                    GlobalFunc.SetSystemMessage(szMsg);
                }
            }
            else
            {
                // The invitee side drops the invitation without notice while the hunter dialog is
                // active, during either tutorial or in battle and practice scenes.
                string StrQuestFromPvPTutorialClear = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(10000); // if Quest 'Clear'
                HunterDlg hunterDlg = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName, "UI Root (2D)");
                if (hunterDlg.UIObject.activeInHierarchy == true)
                    return;

                if (NrTSingleton<PVP_UITutorial_Manager>.Instance.IsTutorial() == true)
                    return;

                if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true)
                    return;

                if (Scene.CurScene == Scene.Type.BATTLE ||
                    Scene.CurScene == Scene.Type.ANNIHILATION_BATTLE ||
                    Scene.CurScene == Scene.Type.PRACTICE)
                {
                    return;
                }

                // The accept/decline box needs the advice setting and completion of quest
                // "012.01.002". Otherwise the invitation is only logged.
                if (RankingBattleAdviceManager.Instance.GetWantAdvice() && NrTSingleton<QuestManager>.Instance.IsQuestComplete("012.01.002"))
                {
                    // Room id, password and sender nickname are joined with underscores. Example:
                    // room 42, password "abc", sender "Hero" give "42_abc_Hero", which the two
                    // callbacks later split back into three parts.
                    string strData = string.Format("{0}_{1}_{2}", pkRecv.i32RoomID, TKString.NEWString(pkRecv.Password), TKString.NEWString(pkRecv.SendNick));
                    SpecialMsgBoxDlg specialMsgBoxDlg = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>("SpecialPanel", "UI Root (2D)");
                    if (specialMsgBoxDlg != null)
                    {
                        specialMsgBoxDlg.Set_StrData(TKString.NEWString(pkRecv.SendNick));
                        // The callbacks receive strData unchanged when the user presses a button,
                        // so the room data travels with the box instead of being kept in a field.
                        specialMsgBoxDlg.Set_Delegate(OnClickInviteOK, OnClickInviteNO, strData);
                        specialMsgBoxDlg.Open(2);
                    }
                }
                else
                {
                    NDebug.LogWarning("invite msg return");
                }
            }
        }

        /// <summary>
        /// Sends an invitation refusal. The local user is the sender, and the inviter's nickname
        /// comes from the third underscore-separated part of strData.
        /// </summary>
        static void OnClickInviteNO(string strData)
        {
            string[] values = strData.Split('_');

            GS_PVP_INVITE_REFUSE_REQ pkReq = new GS_PVP_INVITE_REFUSE_REQ();
            pkReq.i64SendUID = NrTSingleton<CUser>.Instance.UID;
            TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref pkReq.SendNick);
            // values[2] is the sender nickname placed last by GS_PVP_INVITE_ACK. With
            // "42_abc_Hero" it is "Hero".
            TKString.StringChar(values[2], ref pkReq.RecvNick);

            SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_INVITE_REFUSE_REQ, pkReq);
        }

        /// <summary>
        /// Accepts an invitation. It deletes every form except those named in hideName, then sends
        /// an enter-room request built from the room id and password in strData.
        /// </summary>
        static void OnClickInviteOK(string strData)
        {
            // Forms in this list survive DeleteAllForm. Every other open form is removed before
            // the room is joined.
            string[] hideName = new string[] { "AllBlackBackGround", "LoadingNew", "AttackMain_New5", "yMainUI_New6", "SelectMode_New", "PVP_MainUI6", "PVP_FreeRoom2" };
            UIFormManager.Instance.DeleteAllForm(hideName);
            NDebug.LogWarning("OnClickInviteOK strData = " + strData);

            string[] values = strData.Split('_');

            GS_PVP_ENTERROOM_REQ pkReq = new GS_PVP_ENTERROOM_REQ();
            // values[0] is parsed as the room id, so "42_abc_Hero" gives 42. values[1] becomes the
            // password.
            pkReq.i32RoomID = System.Convert.ToInt32(values[0]);
            TKString.StringChar(values[1], ref pkReq.Password);

            SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_ENTERROOM_REQ, pkReq);
        }

        /// <summary>
        /// Handles successful room creation by the local user. It rebuilds CPvproom with the local
        /// user as chief, stores the password, closes the make-room dialog and, when the free-room
        /// dialog exists, fills its five slots and opens it.
        /// </summary>
        public static void GS_PVP_CREATEROOM_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PVP_CREATEROOM_ACK pkInfo = kDeserializePacket.GetPacket<GS_PVP_CREATEROOM_ACK>();

            // Initialize runs before CreatePvpRoom so that no members from an earlier room stay in
            // the new one.
            NrTSingleton<CPvproom>.Instance.Initialize();
            NrTSingleton<CPvproom>.Instance.CreatePvpRoom(pkInfo.i32RoomID, NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.CharName,
                                                    pkInfo.byUserType, pkInfo.byBattleType, pkInfo.byPlayerCountType, pkInfo.byRoomType, pkInfo.byTeamType,
                                                    pkInfo.i32PvpMapKind, pkInfo.i32GroundMapKind, pkInfo.i32MaxRoomUser, pkInfo.i32SelectGeneral, pkInfo.bySelectGeneral_Nation);

            NrTSingleton<CPvproom>.Instance.PassWord = TKString.NEWString(pkInfo.Password);

            UIFormManager.Instance.CloseUIForm<PVP_MakeRoomDlg>();
                        
            PVP_FreeRoomDlg pvpfreeroomdlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2", "UI Root (2D)");
            if (pvpfreeroomdlg != null)
            {

                PROTOCOL.COMMON.PVP_USER_INFO user = new PROTOCOL.COMMON.PVP_USER_INFO();

                // Each of the five slots is read back from CPvproom by index and handed to the
                // dialog at the same position, so the dialog mirrors the room's slot order.
                for (ushort i = 0; i < 5; i++)
                {
                    user = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
                    pvpfreeroomdlg.AddMemberInfo(user, (int)i);
                }

                // The chief UID and ground map are set before Open and UpdateUI, so that the first
                // draw already shows them. The tutorial step advances only when this dialog
                // exists.
                pvpfreeroomdlg.SetChiefUID(NrTSingleton<CUser>.Instance.UID);
                pvpfreeroomdlg.SetGroundMapKind(pkInfo.i32GroundMapKind);
                pvpfreeroomdlg.Open();
                pvpfreeroomdlg.UpdateUI();

                // 튜토리얼 //
                NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
                // 튜토리얼 //
            }
        }
    }
}

/*
 * Static network handlers for PvP battles and the PvP lobby. Each one reads a typed packet from
 * the NkDeserializePacket with GetPacket. In-battle commands become sync messages queued on
 * SimBattleStage.simulator, stamped with the server frame from the packet. Result, grade and lobby
 * packets update the CUser and CPvproom singletons and their dialogs instead. Battle-start
 * handlers store the packet, the deserializer and a mode string in GlobalFunc statics before
 * reserving a SimBattleStage move. Handlers with variable-length payloads read a header first and
 * then one GetPacket per record, so the order of reads must match the stream.
 */
using System.Collections.Generic;
using System.Text;
using Teldetec.Framework.Stage;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Copies the server frame, type, build ID and tech kind unchanged into a build-cancel sync
		/// message. The simulator is dereferenced directly, so this only runs while a battle
		/// simulator exists.
		/// </summary>
		public static void GS_PVP_BUILD_CANCEL_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_BUILD_CANCEL_NFY cs_pvp_build_cancel_nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_BUILD_CANCEL_NFY >();
			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgBuildCancle( cs_pvp_build_cancel_nfy.i32SrvFrame, cs_pvp_build_cancel_nfy.Type, cs_pvp_build_cancel_nfy.i64BuildID, cs_pvp_build_cancel_nfy.i32TechKind ) );
		}
		
		public static void GS_PVP_BUILD_REMOVE_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_BUILD_REMOVE_NFY cs_pvp_build_remove_nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_BUILD_REMOVE_NFY >();
			
			// Schedules removal at a future frame taken from the PVP_DEMOLISH_TIME constant, not
			// at the frame the packet arrived.
			int DestroyTime = 0;
			
			BaseTable.NrBattleConstant data = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("PVP_DEMOLISH_TIME");
			// If the constant row is missing, the notification is dropped and no remove message is
			// queued.
			if( null == data )
				return;
			
			// The cast applies to data.Value before the multiply, so any fraction is dropped
			// first. For example, Value 3 at server frame 100 gives 3*20+100 = 160; Value 2.5 also
			// gives 40+100 = 140.
			DestroyTime = ( int )data.Value * 20 + cs_pvp_build_remove_nfy.i32SrvFrame;
			
			// The packet carries a 32-bit build ID, widened here to the long ID the message takes.
			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgBuildRemove( cs_pvp_build_remove_nfy.i32SrvFrame, cs_pvp_build_remove_nfy.Type, DestroyTime, ( long )cs_pvp_build_remove_nfy.i32BuildID ) );
		}
		
		public static void GS_PVP_BUILD_NFY(global::PROTOCOL.NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_BUILD_NFY cs_pvp_build_nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_BUILD_NFY >();
			
			
			// The building table lookup below needs the room's Type, so nothing is queued before a
			// battle room exists.
			if(null == global::SimBattleStage.battleRoom)
				return;
			
			int MakeTime = 0;
			
			// The row is keyed by both build kind and room type; a kind with no row for this room
			// type drops the packet.
			BaseTable.NrPvpBuilding data = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Get(cs_pvp_build_nfy.i32BuildKind, global::SimBattleStage.battleRoom.Type);
			if( null == data )
				return;
			
			// Completion frame is maketime scaled by 20 plus the server frame; for example,
			// maketime 5 at frame 200 gives 300.
			MakeTime = ( int )data.maketime * 20 + cs_pvp_build_nfy.i32SrvFrame;

			// Only the frames, owner, position and build kind come from the packet. The other
			// arguments are fixed literals, with the status set to eBUILD_STATUS.BUILDING.
			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimAddBuilding(cs_pvp_build_nfy.i32SrvFrame, MakeTime, cs_pvp_build_nfy.i64OwnerUID, 0 /*containerid*/, cs_pvp_build_nfy.i16PosX, cs_pvp_build_nfy.i16PosY, cs_pvp_build_nfy.i32BuildKind, 1, (byte)GameDef.eBUILD_STATUS.BUILDING, 0, 0, 1, false) );
		}
		

		public static void GS_PVP_UNIT_CREATE_NFY(global::PROTOCOL.NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_UNIT_CREATE_NFY cs_pvp_unit_create_nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_UNIT_CREATE_NFY >();

			// Forwards the build ID, unit kind, count and host ID unchanged into a waiting-unit
			// message.
			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgAddWaitUnit( cs_pvp_unit_create_nfy.i32SrvFrame, cs_pvp_unit_create_nfy.Type, cs_pvp_unit_create_nfy.i64BuildID, cs_pvp_unit_create_nfy.i32UnitKind, cs_pvp_unit_create_nfy.i32UnitCnt, cs_pvp_unit_create_nfy.i64HostID ) );
		}
		
		public static void GS_PVP_GENERAL_TARGETING_NFY(global::PROTOCOL.NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_NFY cs_pvp_general_targeting_nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_NFY >();

			// Single-target form: one unit, its selected target unit and an x/y point become one
			// targeting message.
			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgUnitTargeting( cs_pvp_general_targeting_nfy.i32SrvFrame, cs_pvp_general_targeting_nfy.i32UnitID, cs_pvp_general_targeting_nfy.i32SelUnitID, cs_pvp_general_targeting_nfy.x, cs_pvp_general_targeting_nfy.y ) );
		}

		public static void GS_PVP_GENERAL_TARGETING2_NFY(global::PROTOCOL.NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING2_NFY cs_pvp_general_targeting_nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING2_NFY>();

			// The batched form always scans 10 slots. A slot with i32UnitID -1 is empty and
			// skipped. Each used slot becomes its own message, in slot order, all sharing the
			// packet's one server frame.
			for (int i = 0; i < 10; ++i)
			{
				if( -1 != cs_pvp_general_targeting_nfy.general_targeting[i].i32UnitID )
				{
					global::SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgUnitTargeting(cs_pvp_general_targeting_nfy.i32SrvFrame, cs_pvp_general_targeting_nfy.general_targeting[i].i32UnitID, cs_pvp_general_targeting_nfy.general_targeting[i].i32SelUnitID, cs_pvp_general_targeting_nfy.general_targeting[i].x, cs_pvp_general_targeting_nfy.general_targeting[i].y));
				}
			}
		}

		public static void GS_PVP_UNIT_UPGRADE_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_UNIT_UPGRADE_NFY cs_pvp_unit_upgrade_nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_UNIT_UPGRADE_NFY>();

			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgUpgradeUnit( cs_pvp_unit_upgrade_nfy.i32SrvFrame, cs_pvp_unit_upgrade_nfy.i32BuildID, cs_pvp_unit_upgrade_nfy.i32TechKind ) );
		}

		public static void GS_PVP_ITEM_USE_ACK(global::PROTOCOL.NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_ITEM_USE_ACK cs_pvp_ITEM_USE_ack = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_ITEM_USE_ACK >();
			
			// The reserve unit type comes from the local BattleRoomViewer selection, not from the
			// packet. Every other value is the server's.
			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgDrop( cs_pvp_ITEM_USE_ack.i32SrvFrame, cs_pvp_ITEM_USE_ack.i64OwnerUID, ( int )BattleRoomViewer.GetSelectReserveUnitType(), cs_pvp_ITEM_USE_ack.ItemKind, cs_pvp_ITEM_USE_ack.ItemLevel, cs_pvp_ITEM_USE_ack.i16PosX, cs_pvp_ITEM_USE_ack.i16PosY, true ) );
		}

		public static void GS_PVP_CAMPUNITPLAN_NFY(global::PROTOCOL.NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_CAMPUNITPLAN_NFY cs_NOT = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_CAMPUNITPLAN_NFY >();

			// Scans 20 fixed slots, skipping those whose unit kind is 0. Each used slot queues one
			// probability message pairing that unit kind with the rate at the same index.
			for(int i = 0; i < 20; ++i)
			{
				if(0 != cs_NOT.i32UnitKind[i])
				{
					// This message takes the user ID before the server frame, unlike the other
					// messages in this file.
					global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgGeneralUnitProbability( cs_NOT.i64UserID, cs_NOT.i32SrvFrame, cs_NOT.i32GeneralKind, cs_NOT.i32UnitKind[i], cs_NOT.i16Rate[i] ) );
				}
			}
		}

		public static void GS_UNIT_CALL_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_UNIT_CALL_NFY cs_NOT = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_UNIT_CALL_NFY >();
			// Queues a unit-call message from the frame and unit ID.
			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgUnitCall( cs_NOT.SrvFrame, cs_NOT.UnitID ) );
		}

		public static void GS_PVP_CPUMODE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_CPUMODE_ACK cs_pvp_cpumode_ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_CPUMODE_ACK>();
			// Passes the owner and the iscpumode flag through with the server frame.
			global::SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimCPUMode(cs_pvp_cpumode_ack.i32SrvFrame, cs_pvp_cpumode_ack.i64OwnerUID, cs_pvp_cpumode_ack.iscpumode));
		}

		public static void GS_PVP_GM_COMMAND_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_GM_COMMAND_NFY cs_pvp_gm_command_nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_GM_COMMAND_NFY >();

			// Queues the command index as a sync message, so it runs on the simulator's frame
			// schedule like other commands.
			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgGMCommand( cs_pvp_gm_command_nfy.i32SrvFrame, cs_pvp_gm_command_nfy.CommandIDX ) );
		}

		

		public static void GS_PVP_MACRO_ALLMASTER_RANKINGBATTLE_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_MACRO_ALLMASTER_RANKINGBATTLE_NFY cs_pvp_macro_allmaster_rankingbattle_nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_MACRO_ALLMASTER_RANKINGBATTLE_NFY >();

			// Acts only on result 1 while the PVP_MainUI6 dialog is active in the hierarchy; any
			// other case does nothing.
			if (cs_pvp_macro_allmaster_rankingbattle_nfy.result == 1)
			{
				PVP_MainUIDlg dlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6");
				if (dlg != null && dlg.gameObject.activeInHierarchy)
				{
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "395"), (GameDef.eSYSTEM_MESSAGE_TYPE)0, 0);

					// Macro start is set before its state, so the state switches to ranking-battle
					// matching on an already running macro.
					DebugMacro.Instance.Set_Macro_Start(true);
					DebugMacro.Instance.Set_State(DebugMacro.E_MacroState.E_MATCHING_RANKINGBATTLE);
				}
			}
		}

		public static void GS_USE_MAGIC_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_USE_MAGIC_NFY cs_NOT = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_USE_MAGIC_NFY >();
			// Passes the caster, magic number, target position and target ID through unchanged.
			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgUseMagic( cs_NOT.SrvFrame, cs_NOT.UnitID, cs_NOT.MagicNum, cs_NOT.MagicPosX, cs_NOT.MagicPosY, cs_NOT.TargetID ) );
		}

		public static void GS_USE_SMART_PING_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_USE_SMART_PING_ACK cs_NOT = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_USE_SMART_PING_ACK>();
			// The UID passes through int before long, so only its low 32 bits, sign-extended,
			// reach the message.
			global::SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgUseSmartPing(cs_NOT.SrvFrame, (long)(int)cs_NOT.i64UID, cs_NOT.i32Type, cs_NOT.fPingPosX, cs_NOT.fPingPosY));

			// The local ping state goes back to PS_NONE only after the acknowledged ping has been
			// queued.
			global::SmartPingManager.Instance.SetPingState(SmartPingManager.ePingState.PS_NONE);
		}

		public static void GS_PVP_UNIT_CALL_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Reads the same GS_UNIT_CALL_NFY packet type and queues the same message as
			// GS_UNIT_CALL_NFY above.
			global::PROTOCOL.GAME.GS_UNIT_CALL_NFY cs_pvp_unit_call_nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_UNIT_CALL_NFY >();

			global::SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgUnitCall( cs_pvp_unit_call_nfy.SrvFrame, cs_pvp_unit_call_nfy.UnitID ) );
		}

		public static void GS_PVP_ELEVATE_NOTIFY_NFY(NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_ELEVATE_NOTIFY_NFY cs_pvp_elevate_notify_nfy = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_ELEVATE_NOTIFY_NFY >();

			// Keeps the whole packet in a GlobalFunc static for code that reads it later, then
			// copies grade and elevate counters onto CUser.
			GlobalFunc.gs_pvp_elevate_notify_nfy = cs_pvp_elevate_notify_nfy;

			NrTSingleton<CUser>.Instance.Grade = cs_pvp_elevate_notify_nfy.i16grade;
			NrTSingleton<CUser>.Instance.ElevateTotalCnt = cs_pvp_elevate_notify_nfy.byelevatetotalcnt;
			NrTSingleton<CUser>.Instance.ElevateWinCnt = cs_pvp_elevate_notify_nfy.byelevatewincount;
			NrTSingleton<CUser>.Instance.ElevateStatus = cs_pvp_elevate_notify_nfy.byelevatestatus;

            // Placements fire only when the new grade equals exactly 5, 7, 11, 16, 21 or 26,
            // mapping in order to pvpclass_2 through pvpclass_7. For example, grade 11 sends
            // pvpclass_4; any other grade sends nothing.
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
		}

		public static void GS_PVP_PLUNDER_RESULT_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_SET_NFY cs_pvp_plunder_result = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_SET_NFY>();
            string logstr = "GS_PVP_PLUNDER_RESULT_SET_NFY - Result : " + cs_pvp_plunder_result.i32Result + " WinTeam : " + cs_pvp_plunder_result.byWinnerTeam;
            global::MPLOG.Log(logstr);
			PROTOCOL.COMMON.PVP_USER_INFO userinfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(NrTSingleton<CUser>.Instance.UID);
            // Team defaults to the room's user info, or 0 without it. The simulator's player
            // record overrides it when one exists.
            int MyTeam = (null != userinfo) ? userinfo.Team : 0;

            // battleRoom is dereferenced without a check here, so this handler expects to run
            // inside a battle stage.
            Simulator.BattlePlayer battlePlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            if (battlePlayer != null) { MyTeam = battlePlayer.teamID; }

            AttackMainPvPDlg pvpAttackMainDlg = global::UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
            // The in-battle attack dialog is closed before the result dialog opens.
            if (pvpAttackMainDlg != null && pvpAttackMainDlg.UIObject.activeInHierarchy)
                pvpAttackMainDlg.Close();

			bool IsWin = false;

			// The winner is stored on the room before the result dialog is filled, so dialog code
			// reading WinnerTeamID sees this match.
			NrTSingleton<CPvproom>.Instance.WinnerTeamID = cs_pvp_plunder_result.byWinnerTeam;

            PVP_BattleResultDlg dlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultDlg>("PVP_BattleResult6");

            if (dlg != null)
            {
				// The reward arrays are indexed by room slot. If the user has no slot (-1),
				// SetReward is skipped, but the per-slot loop below still runs.
				int MyUserSlotIdx = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(NrTSingleton<CUser>.Instance.UID);
                if (-1 != MyUserSlotIdx)
                    dlg.SetReward(cs_pvp_plunder_result.byWinnerTeam, MyTeam,
                        0, 0
                        , cs_pvp_plunder_result.i32RewardExploit[MyUserSlotIdx], cs_pvp_plunder_result.i32guildleaguepoint[MyUserSlotIdx], cs_pvp_plunder_result.i32BuffExploit[MyUserSlotIdx]);

                // The exploit value before the update is captured so the gain can be measured
                // after the loop.
                int OldExploit = NrTSingleton<CUser>.Instance.Exploit;
                // Five slots are copied into the room's reward tables. The local user's totals are
                // found by matching UID in i64UIDs, not by MyUserSlotIdx.
                for (int i = 0; i < 5; ++i)
                {
                    NrTSingleton<CPvproom>.Instance.SetRewardExploit(i, cs_pvp_plunder_result.i32RewardExploit[i]);
					NrTSingleton<CPvproom>.Instance.SetRewardBuffExploit(i, cs_pvp_plunder_result.i32BuffExploit[i]);
                    NrTSingleton<CPvproom>.Instance.SetRewardGuildLP(i, cs_pvp_plunder_result.i32guildleaguepoint[i]);
                    if (NrTSingleton<CUser>.Instance.UID == cs_pvp_plunder_result.i64UIDs[i])
                    {
                        NrTSingleton<CUser>.Instance.LeaguePoint = cs_pvp_plunder_result.i32Total_LeaguePoint[i];
                        NrTSingleton<CUser>.Instance.GetLeaguePoint = cs_pvp_plunder_result.i32GetLeaguePoint[i];

                        NrTSingleton<CUser>.Instance.ElevateTotalCnt = cs_pvp_plunder_result.byElevateTotalCnt[i];
                        NrTSingleton<CUser>.Instance.ElevateWinCnt = cs_pvp_plunder_result.byElevateWinCnt[i];
                        NrTSingleton<CUser>.Instance.ElevateStatus = cs_pvp_plunder_result.byElevateStatus[i];

                        NrTSingleton<CUser>.Instance.Exploit = cs_pvp_plunder_result.i32TotalExploit[i];
                        NrTSingleton<CUser>.Instance.TotalRankBattleCnt = cs_pvp_plunder_result.i32TotalRankBattleCnt[i];
                        NrTSingleton<CUser>.Instance.WinRankBattleCnt = cs_pvp_plunder_result.i32WinRankBattleCnt[i];

                        PVP_MyInfoDlg myinfo = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>("PVP_MyInfo");
                        // The resource display is refreshed right after this user's exploit and
                        // league values change.
                        myinfo.UpdateResource();

                        if (battlePlayer != null)
                        {
                            // IsWin is set only here. It stays false when the dialog is missing,
                            // no slot matches the UID, or the simulator has no player.
                            IsWin = (battlePlayer.teamID == cs_pvp_plunder_result.byWinnerTeam);
                        }
                        else
                        {
                            UnityEngine.Debug.LogError(" UID " + NrTSingleton<CUser>.Instance.UID + " 를 가진 플레이어가 없습니다.");
                        }
                    }
                }
                // For example, exploit 100 before and 130 after sends a battlepoint inflow of 30.
                // A zero or negative change sends no event.
                if (0 < NrTSingleton<CUser>.Instance.Exploit - OldExploit)
                    NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("battlepoint", "inflow", NrTSingleton<CUser>.Instance.Exploit - OldExploit);

                // The dialog opens only after all reward and user fields are set.
                dlg.Open(PVP_BattleResultDlg.E_BATTLERESULT_TYPE.E_PVPBATTLE_NORMAL);
            }

            if( DebugMacro.Instance.Get_IsMacro() )
            {
                DebugMacro.Instance.Set_State(DebugMacro.E_MacroState.E_END_RANKINGBATTLE);
            }

			

            // Achievement and leaderboard credit require both a NORMAL battle type and a confirmed
            // win.
            if(NrTSingleton<CPvproom>.Instance.BattleType == (int) GameDef.E_PVP_BattleType.NORMAL && (true == IsWin))
            {
                NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.PVP_WIN, 1);
                NrTSingleton<SocialServiceManager>.Instance.LeaderboardSetting(BaseTable.TableLeaderboard.eLeaderboardKind.LK_BATTLE_RTS_RANKING_WIN, 1);
            }

            if (userinfo != null)
            {
                // The win or lose sound compares the room's team, not the simulator's, against the
                // winner.
                AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, userinfo.Team == cs_pvp_plunder_result.byWinnerTeam ? "ETC/UI_SFX_WIN" : "ETC/UI_SFX_LOSE", AudioManager.ePlayType.FORCE);
            }
            else
            {
                NDebug.LogError("NULL userinfo");
            }

			// The disconnect tick counter and stored battle records are reset once the match is
			// over.
			NrTSingleton<CAutoRelogin>.Instance.m_lPVP_DisConnectTickCount = 0;
            NrTSingleton<PVP_BattleRecordManager>.Instance.clear();

            // Use-map battles request the achievement list again right after the result.
            if(NrTSingleton<CPvproom>.Instance.BattleType == (int) GameDef.E_PVP_BattleType.eUseMapBattle)
            {
                NDebug.Log("유즈맵 달성도 재요청");

                PROTOCOL.GAME.GS_PVP_USEMAP_ACHIEVELIST_GET_REQ packet = new PROTOCOL.GAME.GS_PVP_USEMAP_ACHIEVELIST_GET_REQ();

			    SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_USEMAP_ACHIEVELIST_GET_REQ, packet );
            }


			// Fills the "username" parameter of PvP text 769 with this character's name and posts
			// it as a battle room notice.
			string InGameText = GlobalFunc.Get_TextMsg("PvP", 769, "username", NrTSingleton<CUser>.Instance.CharName);

			ChatManager.Instance.SendChatMassage(InGameText, ChatManager.eChatType.CT_BATTLEROOM_NOTIFY);
		}

		/// <summary>
		/// The observer result header gives a count of OBSERVE_USER_INFO records that follow in the
		/// same stream. They are read only when the observe dialog is found.
		/// </summary>
		public static void GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY cs_pvp_plunder_result_observe = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_SET_OBSERVE_NFY>();

			PVP_ObserveMainDlg dlg = UIFormManager.Instance.FindUIForm<PVP_ObserveMainDlg>("pvp_specmode2");
			if(dlg != null)
			{
				List<string> lstWinnerName = new List<string>();
				// Each record must be read in turn to reach the next one. Only players on the
				// winning team with a positive UID are named.
				for(int i = 0; i < cs_pvp_plunder_result_observe.i32UserInfoCnt; ++i)
				{
					PROTOCOL.COMMON.OBSERVE_USER_INFO userinfo = kDeserializePacket.GetPacket< PROTOCOL.COMMON.OBSERVE_USER_INFO >();
					if(cs_pvp_plunder_result_observe.byWinnerTeam == userinfo.i32UsersTeamID)
					{
						if(0 < userinfo.i64UID)
						{
							lstWinnerName.Add(TKString.NEWString(userinfo.NickName));
						}
					}
				}

				// Names are joined with commas inside brackets; for example, A and B give "[ A,B
				// ]", and no winners give "[  ]".
				StringBuilder strWinnerNameBuilder = new StringBuilder();
				strWinnerNameBuilder.Append("[ ");
				for(int i = 0; i < lstWinnerName.Count; ++i)
				{
					string strUserName = "";
					if(0 == i)
					{
						strUserName += lstWinnerName[i];
					}
					else
					{
						strUserName += ",";
						strUserName += lstWinnerName[i];
					}

					strWinnerNameBuilder.Append(strUserName);
				}
				strWinnerNameBuilder.Append(" ]");

				//[팀명(ID)]님의 승리!
				string strInfo = ValtaNix.NTextManager.Instance.GetText("interface", 1632);
				string strFinalInfo = string.Empty;
				// The "param" placeholder in interface text 1632 is replaced with the bracketed
				// winner list.
				NkUtil.TextRePlaceParam(ref strFinalInfo, strInfo, "param", strWinnerNameBuilder.ToString());
				string strMessage = ValtaNix.NTextManager.Instance.GetText("System", 19);

				// The message box calls OnClickObservePVPStage when confirmed, which takes the
				// observer out of the battle.
				NrTSingleton<MessageBox>.Instance.SetMessage(global::MessageBox.Type.MESSAGEBOX_TYPE2, OnClickObservePVPStage, null, strMessage, strFinalInfo);
			}
		}

		/// <summary>
		/// Sends the result-exit request, then the scene-position notice for the PvP channel, then
		/// reserves the move to PvPStage. The two packets are sent before the stage change is
		/// queued.
		/// </summary>
		private static void OnClickObservePVPStage(string strData)
		{
			PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_EXIT_REQ packet = new PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_EXIT_REQ();
			packet.i64UID = NrTSingleton<CUser>.Instance.UID;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_RESULT_EXIT_REQ, packet );

			PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY login_move_pos_packet = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
			login_move_pos_packet.ScenePos = (int)eCHANNEL_KIND.CK_PVP;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, login_move_pos_packet );

			StageSystem.ReserveMoveStage( new PvPStage() );
		}


		public static void GS_PVP_CPUBATTLE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_CPUBATTLE_ACK cs_battle_ack = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_CPUBATTLE_ACK >();
            NDebug.Log(string.Format("GS_PVP_CPUBATTLE_ACK : {0}",(GameDef.E_PVP_BattleType)cs_battle_ack.byBattleType));
            // The battle type is stored on the room first; result handling later branches on it.
            NrTSingleton<CPvproom>.Instance.BattleType = cs_battle_ack.byBattleType;

			// Clears the PvP battle info so that only the CPU-battle packet is set. The stored
			// deserializer lets the battle stage read the rest of the payload.
			GlobalFunc.gs_pvp_users_battleinfo_nfy = null;
			GlobalFunc.gs_pvp_cpubattle_ack = cs_battle_ack;
            GlobalFunc.MapVersionHash = cs_battle_ack.MapHash;
			GlobalFunc.battle_packet = kDeserializePacket;
			GlobalFunc.battle_mode = "cpu_battle";
			GlobalFunc.init_rid = cs_battle_ack.i32RoomId;
			// The general pot bundle is unloaded before the battle stage is reserved.
			GlobalFunc.Unload_GeneralPotBundle();
			
			PVP_FreeRoomDlg dlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");
			if(dlg != null)
			{
				if(dlg.Visible == true)
				{
					// Hidden as the other battle starts hide it: the dialog's own Close leaves the
					// room, whose players the battle's result lists.
					UIFormManager.Instance.CloseUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");
				}
			}

            // Map kinds above 1000000 override the "cpu_battle" mode just set with "usemap".
            if (cs_battle_ack.GroundMapKind > 1000000)
            {
                GlobalFunc.battle_mode = "usemap";
            }
            
            // The CPU path constructs SimBattleStage with false, while the PvP and use-map paths
            // below pass true.
            StageSystem.ReserveMoveStage(new SimBattleStage(false));
		}

		public static void GS_PVP_USERS_BATTLEINFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			// Mirrors the CPU-battle handler with the roles swapped: this packet is kept and the
			// CPU ack is cleared.
			DebugMSG.Log("GS_PVP_USERS_BATTLEINFO_NFY - 채널이동 완료 전투 시작");

			PROTOCOL.GAME.GS_PVP_USERS_BATTLEINFO_NFY battle_info = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_USERS_BATTLEINFO_NFY >();

			GlobalFunc.gs_pvp_users_battleinfo_nfy = battle_info;
			GlobalFunc.gs_pvp_cpubattle_ack = null;
			GlobalFunc.battle_packet = kDeserializePacket;
			GlobalFunc.battle_mode = "pvp_battle";
			GlobalFunc.init_rid = battle_info.i32RoomId;
			// Clears the server-moving flag now that battle info has arrived on the new channel.
			NrTSingleton<CPvproom>.Instance.IsNowMovingServer = false;


            // The same map-kind threshold as the CPU path switches the mode to "usemap".
            if (battle_info.GroundMapKind > 1000000)
            {
                GlobalFunc.battle_mode = "usemap";
            }

			StageSystem.ReserveMoveStage( new SimBattleStage(true) );
		}

		public static void GS_USEMAP_BATTLEINFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_USEMAP_BATTLEINFO_NFY battle_info = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_USEMAP_BATTLEINFO_NFY >();
			
			// Closes the free room dialog by type alone, without checking whether it is shown,
			// before storing the use-map packet and deserializer.
			UIFormManager.Instance.CloseUIForm<PVP_FreeRoomDlg>();

			GlobalFunc.gs_usemap_battleinfo_nfy = battle_info;
			GlobalFunc.battle_packet = kDeserializePacket;
			GlobalFunc.battle_mode = "usemap";
						
			// Neither of the other stored battle packets is cleared here; only battle_mode and the
			// use-map packet change.
			StageSystem.ReserveMoveStage( new SimBattleStage(true) );
		}

		

		public static void GS_RECENT_BATTLE_USERLIST_ONLINE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_RECENT_BATTLE_USERLIST_ONLINE_ACK packet = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_RECENT_BATTLE_USERLIST_ONLINE_ACK >();

			// The recent-player list goes to the invite dialog only when it can be found;
			// otherwise the packet is dropped.
			PVP_PartyInviteDlg invitedlg = UIFormManager.Instance.FindUIForm<PVP_PartyInviteDlg>("PVP_PartyInvite2");
			if( null != invitedlg )
			{
				invitedlg.UpdateRecentBattlePlayer( packet );
			}
		}

		public static void GS_GPS_NEAR_USERLIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_GPS_NEAR_USERLIST_ACK packet = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_GPS_NEAR_USERLIST_ACK >();
			
			PVP_PartyInviteDlg invitedlg = UIFormManager.Instance.GetUIForm<PVP_PartyInviteDlg>("PVP_PartyInvite2");
			// Without the invite dialog, the handler logs and returns before reading any GPS
			// records.
			if( null == invitedlg )
			{
				NDebug.LogError("GS_GPS_NEAR_USERLIST_ACK null == invitedlg");
				return;
			}
			// Existing entries are cleared so the list shows only this response.
			invitedlg.ClearAllInfo();

			List<PROTOCOL.COMMON.GPS_USERINFO> GPSDistancelist = new List<PROTOCOL.COMMON.GPS_USERINFO>();

			for(int i = 0; i < packet.NearUserCnt; ++i)
			{
				PROTOCOL.COMMON.GPS_USERINFO gpsinfo = kDeserializePacket.GetPacket< PROTOCOL.COMMON.GPS_USERINFO >();
				
				// Only the first 4 users are measured and listed, but every record is still read
				// to keep the stream aligned. Users at exactly the same distance are all kept.
				if(null != invitedlg && i < 4)
				{
					double db = PublicMethod.GetGPSDistance(global::NrTSingleton<CUser>.Instance.Latitude, global::NrTSingleton<CUser>.Instance.Longitude, gpsinfo.latitude, gpsinfo.longitude);
					// Both coordinates are overwritten with the distance, so longitude below
					// carries the distance, truncated to int, into the dialog. The list is
					// sorted by distance so the nearest user comes first.
					gpsinfo.latitude = db;
					gpsinfo.longitude = db;

					GPSDistancelist.Add(gpsinfo);
				}
				
			}
			// Sorts ascending by longitude, which now holds the distance, before rows are added.
			GPSDistancelist.Sort((a, b) => a.longitude.CompareTo(b.longitude));
			
			int idx = 0;
			foreach(PROTOCOL.COMMON.GPS_USERINFO distinfo in GPSDistancelist)
			{
				// Row indexes run from 0 in sorted order. The name comes from TKString.NEWString
				// on the ID field, and the distance is truncated to int.
				invitedlg.AddInvitePartyInfo( idx, TKString.NEWString( distinfo.ID ), 1, ( int )distinfo.longitude );
				idx++;
			}
		}

		public static void GS_PVP_ROOMLIST_ACK(global::PROTOCOL.NkDeserializePacket kDeserializePacket)
		{
			global::PROTOCOL.GAME.GS_PVP_ROOMLIST_ACK cs_pvp_roomlist_ack = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_ROOMLIST_ACK >();

			// The room list is applied only when the list dialog is found; the room-in info panel
			// is hidden before the update.
			PVP_FreeRoomListDlg dlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2");
			if(dlg != null)
			{
				dlg.Active_Roomin_Info( false );
				dlg.Update_UI( cs_pvp_roomlist_ack.sRoomInfos, ( GameDef.E_PVP_MAPTYPE )cs_pvp_roomlist_ack.byMapType, cs_pvp_roomlist_ack.i32CurPage, cs_pvp_roomlist_ack.i32MaxPage );
			}
		}

		public static void GS_BARRICADE_LINE_MOVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BARRICADE_LINE_MOVE_ACK cs_barricade_line_move_ack = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_BARRICADE_LINE_MOVE_ACK >();

			// Result 0 means the move succeeded; anything else only shows system text 396.
			if(0 == cs_barricade_line_move_ack.Result)
			{
				// Up to 50 entries, stopping at the first building index of 0. For example, bidx
				// {7, 9, 0, ...} moves two buildings.
				for(int i = 0; i < 50; ++i)
				{
					if(0 == cs_barricade_line_move_ack.bidx[i])
						break;

					NrTSingleton<CTerritory>.Instance.MoveBuilding(cs_barricade_line_move_ack.bidx[i], cs_barricade_line_move_ack.cell_x[i], cs_barricade_line_move_ack.cell_y[i]);
				}
			}
			else
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "396"), (GameDef.eSYSTEM_MESSAGE_TYPE)0, 0);
			}
		}

		public static void GS_PVP_PLUNDER_DROPOUT_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_NFY cs_pvp_plunder_dropout_notify = kDeserializePacket.GetPacket< PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_NFY >();

			// Drop-out notices are ignored when no simulator exists.
			if(null == SimBattleStage.simulator)
				return;

			// When the local user dropped out, RTS viewing is switched off, and an observer also
			// leaves for PvPStage. Any other player's drop-out is queued for the simulator at
			// i32FrameSync.
			if(NrTSingleton<CUser>.Instance.UID == cs_pvp_plunder_dropout_notify.UID)
			{
				BattleRoomViewer.IsRTS = false;

				if(NrTSingleton<CUser>.Instance.IsObserveMode)
				{
					PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_EXIT_REQ packet = new PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_EXIT_REQ();
					packet.i64UID = NrTSingleton<CUser>.Instance.UID;
					SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_RESULT_EXIT_REQ, packet );

					StageSystem.ReserveMoveStage( new PvPStage() );
				}
			}
			else
			{
				SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgPlunderDropOut( cs_pvp_plunder_dropout_notify.i32FrameSync, cs_pvp_plunder_dropout_notify.UID ) );
			}
		}
	}
}

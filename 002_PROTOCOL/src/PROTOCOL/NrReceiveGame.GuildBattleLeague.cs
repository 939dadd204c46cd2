/*
 * Handles server packets for castle unit training, account restart, PvP re-entry, time-reduction
 * items and the guild battle league. Each public static handler first pulls its fixed header from
 * the NkDeserializePacket with GetPacket. Several then read a counted run of follow-up records
 * from the same deserializer, so those reads must stay in order and match the header's count.
 * Server times arrive as offsets and become absolute by adding PublicMethod.time(). Results go
 * into shared singletons such as CTerritory, LoginStageWorker and PVP_GuildBattleManager, and open
 * dialogs found by name through UIFormManager are then refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.COMMON;

namespace PROTOCOL
{
    internal partial class NrReceiveGame
	{
        /// <summary>
        /// Applies a cash-paid finish of unit training on one building. It resets that building's
        /// training worker from the packet, adds any finished units to the camp, updates the
        /// training dialog and the cash total, and reports the spend. If the building or its worker
        /// is not found, it returns before touching cash or units.
        /// </summary>
        public static void GS_UNIT_TRAINING_CASH_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_UNIT_TRAINING_CASH_COMPLETE_ACK kPacket = kDeserializePacket.GetPacket<GS_UNIT_TRAINING_CASH_COMPLETE_ACK>();

            CTerritoryBuilding kTerritoryBasic = NrTSingleton<CTerritory>.Instance.GetBuilding(kPacket.buildID);
            if (kTerritoryBasic == null)
                return;

            TerritoryUnitTrainingWorker kUnitTrainingWorker = kTerritoryBasic.getUnitTrainingWorker();
            if (kUnitTrainingWorker == null)
                return;

            long CurrentServerTime = PublicMethod.time();

            // Both times are offsets from the current server time. For example, an offset of 0 at
            // time 1000 gives 1000, meaning the queue finishes now.
            long latestTrainingCompleted = kPacket.latestTrainingCompleted + CurrentServerTime;
            long beginTrainingTime = kPacket.beginTrainingTime + CurrentServerTime;
            kUnitTrainingWorker.Set(latestTrainingCompleted, beginTrainingTime);

            // The worker is emptied after its times are set and before the loop below refills it,
            // so its unit list ends up matching the packet's arrays rather than being appended to
            // the old list.
            kUnitTrainingWorker.Clear();

            // The training arrays hold at most 30 slots, and a kind of 0 ends the list early. Each
            // remaining entry's build time comes from the unit table at the level CTerritory
            // reports for that kind.
            for (int i = 0; i < 30; ++i)
            {
                if (kPacket.unitKind_training[i] == 0)
                    break;
                BaseTable.NrUnitInfo kUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kPacket.unitKind_training[i], NrTSingleton<CTerritory>.Instance.GetUnitLevel(kPacket.unitKind_training[i]), BaseTable.NrUnitInfoType.NONE);
                kUnitTrainingWorker.AddUnit(kPacket.unitKind_training[i], kPacket.unitNum_training[i], kUnitInfo.MakeTime);
            }

            // The unitNum UNIT_INFO records follow the header in the same buffer and must be read
            // one after another.
            for (int i = 0; i < kPacket.unitNum; ++i)
            {
                UNIT_INFO kUnitInfo = kDeserializePacket.GetPacket<UNIT_INFO>();

                // i32Cnt is the server's total for the kind, so only the difference is added. For
                // example, a total of 12 with 9 held locally adds 3 camp units. A zero or negative
                // difference adds none and removes nothing.
                int AddTrainingUnitCount = (kUnitInfo.i32Cnt - NrTSingleton<CTerritory>.Instance.GetUnitCount(kUnitInfo.i32UnitKind));
                for (int j = 0; j < AddTrainingUnitCount; ++j)
                {
                    NrTSingleton<CTerritory>.Instance.AddCampUnit(kUnitInfo.i32UnitKind, kTerritoryBasic, false);
                }

                // The training-complete event and the guide check run once per received record,
                // even when no new unit was added for it.
                EventTriggerSystem.EventTriggerManager.Instance.OnEvent(
                    typeof(Event_UnitTrainingComplete),
                    new object[] { kUnitInfo.i32UnitKind });
                NrTSingleton<NpcGuide>.Instance.CheckCondition();
            }

            // Once no kinds remain in training, the make-unit dialog switches to its idle mode,
            // but only when it is showing this same building.
            if (0 >= kUnitTrainingWorker.getTrainingUnitKindNum())
            {
                MakeUnitDlg kMakeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4") as MakeUnitDlg;
                if (null != kMakeUnitDlg && kMakeUnitDlg.GetSelectedBuilding() == kTerritoryBasic)
                    kMakeUnitDlg.switchUnitTrainingNoneMode();
            }

            // The old cash is read before SetCash so the change can be reported. For example,
            // going from 500 to 420 sends -(500-420) = -80 as the consume amount.
            int oldCash = NrTSingleton<CUser>.Instance.Cash;
            NrTSingleton<CTerritory>.Instance.SetCash(kPacket.cash);
            AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_JEWEL_USE", AudioManager.ePlayType.OVERLAP);

            NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "castlemode", (long)(-(oldCash - kPacket.cash)));
        }

		/// <summary>
		/// Resets the client for a fresh start. It clears the intro flag, cached generals, stored
		/// auth data and saved login fields, marks the next login as a relogin, reserves a move to
		/// LoginStage, quits the game connection, turns off auto relogin, and signs out of the
		/// social service.
		/// </summary>
		public static void GS_USER_RESTART_ACK(NkDeserializePacket kDeserializePacket)
		{	
			GS_USER_RESTART_ACK kPacket = kDeserializePacket.GetPacket<GS_USER_RESTART_ACK>();

			GameObject goMainFramework = GameObject.Find("@MainFrameWork");

            MainFramework kMainFrameWork = goMainFramework.GetComponent<MainFramework>();

            // 인트로 재생 여부 초기화
            string introKey = string.Format("{0}{1}", "INTRO_MOVIE_", NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID().GetHashCode());
            // The key is built from the login ID that LoginStageWorker still holds. This step must
            // stay before SetUserLoginID clears the ID below; otherwise the key would come from an
            // empty ID and the user's own flag would be left set.
            PlayerPrefs.SetInt(introKey, 0);

            //장수 정보 삭제
            NrTSingleton<OwnedGenerals>.Instance.Clear();

            NrTSingleton<NpcGuide>.Instance.ResetCoolTime();
            // These stored values are blanked rather than deleted, so later reads find an empty
            // string instead of a missing key.
            PlayerPrefs.SetString("AuthKey", string.Empty);
            PlayerPrefs.SetString("UserSN", string.Empty);
            PlayerPrefs.SetString("newuserid", string.Empty);
            PlayerPrefs.SetInt("ShowComicGuidePve", 0);
            ChatManager.Instance.SetGuildChatCheckTime(0);
            BridgemodeManager.Instance.SaveAllPlayerPrefs(0);

            GameObject MainFramework2 = GameObject.Find("@MainFrameWork");
            MainFramework kMainFrameWork2 = MainFramework2.GetComponent<MainFramework>();

            NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID(string.Empty);
            NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(string.Empty);
            NrTSingleton<LoginStageWorker>.Instance.SetAuthKey(string.Empty);
            NrTSingleton<LoginStageWorker>.Instance.SetAutoLogin(false);
            NrTSingleton<LoginStageWorker>.Instance.SetAuthLogin(false);
            // SetRelogin(true) and SetFirstLoading(false) make the next pass through the login
            // stage count as a return rather than a first start.
            NrTSingleton<LoginStageWorker>.Instance.SetRelogin(true);
            NrTSingleton<LoginStageWorker>.Instance.SetFirstLoading(false);

            kMainFrameWork2.IsGameSrvConnecting = false;
			NrTSingleton<CUser>.Instance.LoginFailedResult = -1;

			// The stage change is only reserved here. The connection is closed right after, within
			// this same handler.
			StageSystem.ReserveMoveStage(new LoginStage());
            BaseNet_Game.GetInstance().Quit();
            NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);

            NrTSingleton<NewGuildManager>.Instance.Clear();
            NrTSingleton<MyInfoManager>.Instance.Clear();

            NrTSingleton<SocialServiceManager>.Instance.SignOut();
        }

		/// <summary>
		/// Handles the server's answer to rejoining a PvP room. The answer is ignored when there is
		/// no room singleton or when the room ID differs from the current room. Result 0 sends a
		/// frame-sync report back. Results 23 and 24 show a message box whose Yes button leads to
		/// the PvP lobby. Any other result does nothing.
		/// </summary>
		public static void GS_PVP_REENTER_ACK(NkDeserializePacket kDeserializePacket)
		{
            GS_PVP_REENTER_ACK kPacket = kDeserializePacket.GetPacket<GS_PVP_REENTER_ACK>();

            if (NrTSingleton<CPvproom>.Instance == null)
                return;

            if (kPacket.Room_ID != NrTSingleton<CPvproom>.Instance.RoomID)
                return;

			switch(kPacket.Result)
			{
				case 0:
					// The report pairs the last server-synced frame with the client's current
					// simulation frame. The server can then compare them.
					CLIENT_GS_FRAME_SYNC_NFY kCLIENT_GS_FRAME_SYNC_NFY = new CLIENT_GS_FRAME_SYNC_NFY();
					kCLIENT_GS_FRAME_SYNC_NFY.i64ChiefUID = NrTSingleton<CPvproom>.Instance.ChiefUid;
					kCLIENT_GS_FRAME_SYNC_NFY.i32RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
                    kCLIENT_GS_FRAME_SYNC_NFY.i32SrvFrame = SimBattleStage.battleRoom.recentsyncframe;
                    kCLIENT_GS_FRAME_SYNC_NFY.i32ClientFrame = SimBattleStage.battleRoom.SimFrame;
                    // The simulator fills the hash fields by reference for the server frame, not
                    // the client frame, so both sides compare state at the same frame.
                    SimBattleStage.battleRoom.GetSimulatorHashValue(kCLIENT_GS_FRAME_SYNC_NFY.i32SrvFrame, ref kCLIENT_GS_FRAME_SYNC_NFY.i64HashValue, ref kCLIENT_GS_FRAME_SYNC_NFY.fHashPos, ref kCLIENT_GS_FRAME_SYNC_NFY.i32HashState, ref kCLIENT_GS_FRAME_SYNC_NFY.i32HashAmount, ref kCLIENT_GS_FRAME_SYNC_NFY.i32HashUsemap, ref kCLIENT_GS_FRAME_SYNC_NFY.i32HashMsgcnt, ref kCLIENT_GS_FRAME_SYNC_NFY.i32HashRandNum);

					SendPacket.GetInstance().SendObject(ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY, kCLIENT_GS_FRAME_SYNC_NFY);
					break;
				
				// Cases 23 and 24 differ only in the second text line. Both set the
				// disconnect-message flag, keep only the Yes button, and route it to
				// OnMovePVPLobbyScene. This leaves the user no way to close the box other than
				// going to the lobby.
				case 23:	
					{
						GlobalFunc.SetIsOpenDisconnectMsg(true);

						string Message1 = NTextManager.Instance.GetText("PvP", "615");
						string Message2 = NTextManager.Instance.GetText("PvP", "616");
						NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2
							, OnMovePVPLobbyScene
							, null
							, Message1
							, Message2);

						NrTSingleton<MessageBox>.Instance.ActiveYesButton(MessageBox.Type.MESSAGEBOX_TYPE2, true);
						NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
					}
					break;
				
				case 24:
					{
						GlobalFunc.SetIsOpenDisconnectMsg(true);

						string Message1 = NTextManager.Instance.GetText("PvP", "615");
						string Message2 = NTextManager.Instance.GetText("PvP", "613");
						NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2
							, OnMovePVPLobbyScene
							, null
							, Message1
							, Message2);

						NrTSingleton<MessageBox>.Instance.ActiveYesButton(MessageBox.Type.MESSAGEBOX_TYPE2, true);
						NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
					}
					break;
			}
		}

		/// <summary>
		/// Yes-button callback for the re-entry failure box. It clears the disconnect-message flag
		/// set by GS_PVP_REENTER_ACK, turns off RTS viewing, and reserves a move to PvPStage. The
		/// userData argument is not read.
		/// </summary>
		static void OnMovePVPLobbyScene(string userData)
		{
			GlobalFunc.SetIsOpenDisconnectMsg(false);
			BattleRoomViewer.IsRTS		= false;
            StageSystem.ReserveMoveStage(new PvPStage());
		}

        /// <summary>
        /// Shows system text 398 when the push setting result is 0, and text 399 for any other
        /// result.
        /// </summary>
        public static void GS_GM_PUSH_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_GM_PUSH_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_GM_PUSH_SET_ACK>();
            if (kRecvPacket.result == 0)
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "398"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            }
            else
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "399"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            }
        }

        /// <summary>
        /// On a server logout notice, logs the character name at error level and quits the game
        /// connection. No other state is cleared here.
        /// </summary>
        public static void GS_LOGOUT_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_LOGOUT_NFY kUserLogOut = kDeserializePacket.GetPacket<GS_LOGOUT_NFY>();
            NDebug.LogError("Logout UserID : {0}", NrTSingleton<CUser>.Instance.CharName);
            BaseNet_Game.GetInstance().Quit();
        }

        /// <summary>
        /// Applies a time-reduction item to a building's current work. A nonzero result is logged
        /// and nothing changes. Otherwise the new completion time is set, the mailbox view is
        /// refreshed if visible, and the time-reduction dialog is told the item was used.
        /// </summary>
        public static void GS_TIMESUBTRACT_BUILD_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_TIMESUBTRACT_BUILD_ACK kGS_TIMESUBTRACT_BUILD_ACK = kDeserializePacket.GetPacket<GS_TIMESUBTRACT_BUILD_ACK>();

            if (kGS_TIMESUBTRACT_BUILD_ACK.result != 0)
            {
                NDebug.LogWarning("ACK.result : {0}", kGS_TIMESUBTRACT_BUILD_ACK.result);
                return;
            }

            int buildID = kGS_TIMESUBTRACT_BUILD_ACK.buildID;
            int workID = kGS_TIMESUBTRACT_BUILD_ACK.workID;

            //RefreshMailbox
            CTerritoryBuilding kTerBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding((long)buildID);
            if (kTerBuilding == null)
                return;
            CWork kWork = kTerBuilding.GetWork();
            if (kWork == null)
                return;

            // The packet is dropped when the building's current work is no longer the one the item
            // was used on. This way a late answer cannot move the finish time of a different job.
            if (kWork.GetIdx() != workID)
                return;

            // new_completeTime is a remaining-time offset. For example, 120 at time 5000 sets
            // completion to 5120.
            kWork.SetCompleteTime(kGS_TIMESUBTRACT_BUILD_ACK.new_completeTime + PublicMethod.time());

            // The mailbox is refreshed only while it is visible. A hidden one keeps its old
            // contents until it rebuilds itself.
            MailBoxDlg kMailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
            if (null != kMailBoxDlg && kMailBoxDlg.Visible)
            {
                kMailBoxDlg.SetReceiveMailUI();
            }

            // The time-reduction dialog is notified even when it is not visible, as long as it
            // exists.
            TimeSubtractDlg kTimeSubtractDlg = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
            if (kTimeSubtractDlg != null)
                kTimeSubtractDlg.OnTimeSubtractUsed();
        }

        /// <summary>
        /// Same flow as GS_TIMESUBTRACT_BUILD_ACK, for a unit-upgrade work. The same work-index
        /// check ignores answers for work that has since changed.
        /// </summary>
        public static void GS_TIMESUBTRACT_UNITUPGRADE_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_TIMESUBTRACT_UNITUPGRADE_ACK kGS_TIMESUBTRACT_UNITUPGRADE_ACK = kDeserializePacket.GetPacket<GS_TIMESUBTRACT_UNITUPGRADE_ACK>();

            if (kGS_TIMESUBTRACT_UNITUPGRADE_ACK.result != 0)
            {
                NDebug.LogWarning("GS_TIMESUBTRACT_UNITUPGRADE_ACK ACK.result : {0}", kGS_TIMESUBTRACT_UNITUPGRADE_ACK.result);
                return;
            }

            int buildID = kGS_TIMESUBTRACT_UNITUPGRADE_ACK.buildID;
            int workID = kGS_TIMESUBTRACT_UNITUPGRADE_ACK.workID;

            //RefreshMailbox
            CTerritoryBuilding kTerBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding((long)buildID);
            if (kTerBuilding == null)
                return;
            CWork kWork = kTerBuilding.GetWork();
            if (kWork == null)
                return;

            if (kWork.GetIdx() != workID)
                return;
            kWork.SetCompleteTime(kGS_TIMESUBTRACT_UNITUPGRADE_ACK.new_completeTime + PublicMethod.time());

            MailBoxDlg kMailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
            if (null != kMailBoxDlg && kMailBoxDlg.Visible)
            {
                kMailBoxDlg.SetReceiveMailUI();
            }

            TimeSubtractDlg kTimeSubtractDlg = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
            if (kTimeSubtractDlg != null)
                kTimeSubtractDlg.OnTimeSubtractUsed();
        }

        /// <summary>
        /// Same flow as GS_TIMESUBTRACT_BUILD_ACK, for a siege-upgrade work, including the
        /// work-index check and the offset-plus-now completion time.
        /// </summary>
        public static void GS_TIMESUBTRACT_SIEGEUPGRADE_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_TIMESUBTRACT_SIEGEUPGRADE_ACK kGS_TIMESUBTRACT_SIEGEUPGRADE_ACK = kDeserializePacket.GetPacket<GS_TIMESUBTRACT_SIEGEUPGRADE_ACK>();

            if (kGS_TIMESUBTRACT_SIEGEUPGRADE_ACK.result != 0)
            {
                NDebug.LogWarning("GS_TIMESUBTRACT_SIEGEUPGRADE_ACK ACK.result : {0}", kGS_TIMESUBTRACT_SIEGEUPGRADE_ACK.result);
                return;
            }

            int buildID = kGS_TIMESUBTRACT_SIEGEUPGRADE_ACK.buildID;
            int workID = kGS_TIMESUBTRACT_SIEGEUPGRADE_ACK.workID;

            //RefreshMailbox
            CTerritoryBuilding kTerBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding((long)buildID);
            if (kTerBuilding == null)
                return;
            CWork kWork = kTerBuilding.GetWork();
            if (kWork == null)
                return;

            if (kWork.GetIdx() != workID)
                return;
            kWork.SetCompleteTime(kGS_TIMESUBTRACT_SIEGEUPGRADE_ACK.new_completeTime + PublicMethod.time());

            MailBoxDlg kMailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
            if (null != kMailBoxDlg && kMailBoxDlg.Visible)
            {
                kMailBoxDlg.SetReceiveMailUI();
            }

            TimeSubtractDlg kTimeSubtractDlg = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
            if (kTimeSubtractDlg != null)
                kTimeSubtractDlg.OnTimeSubtractUsed();
        }

        /// <summary>
        /// Applies a time-reduction item to a general's treatment. The unit group is looked up by
        /// general kind instead of by building and work.
        /// </summary>
        public static void GS_TIMESUBTRACT_GENERALTREAT_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_TIMESUBTRACT_GENERALTREAT_ACK kGS_TIMESUBTRACT_GENERALTREAT_ACK = kDeserializePacket.GetPacket<GS_TIMESUBTRACT_GENERALTREAT_ACK>();

            if (kGS_TIMESUBTRACT_GENERALTREAT_ACK.result != 0)
            {
                NDebug.LogWarning("GS_TIMESUBTRACT_GENERALTREAT_ACK ACK.result : {0}", kGS_TIMESUBTRACT_GENERALTREAT_ACK.result);
                return;
            }

            int generalKind = kGS_TIMESUBTRACT_GENERALTREAT_ACK.generalKind;
            CTerritoryUnitGroup group = NrTSingleton<CTerritory>.Instance.GetUnitGroup(generalKind);
            // treatTime is passed to the group as received, with no current time added. This
            // differs from the building handlers above.
            group.SetTreatmentCompleteSec(kGS_TIMESUBTRACT_GENERALTREAT_ACK.treatTime);

            //RefreshMailbox
            MailBoxDlg kMailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
            if (null != kMailBoxDlg && kMailBoxDlg.Visible)
            {
                kMailBoxDlg.SetReceiveMailUI();
            }

            TimeSubtractDlg kTimeSubtractDlg = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
            if (kTimeSubtractDlg != null)
                kTimeSubtractDlg.OnTimeSubtractUsed();
        }

        /// <summary>
        /// Applies a time-reduction item to a building's unit training queue. It updates only the
        /// worker's completion and start times and leaves the queued units as they are.
        /// </summary>
        public static void GS_TIMESUBTRACT_UNITTRAINING_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_TIMESUBTRACT_UNITTRAINING_ACK kGS_TIMESUBTRACT_UNITTRAINING_ACK = kDeserializePacket.GetPacket<GS_TIMESUBTRACT_UNITTRAINING_ACK>();

            if (kGS_TIMESUBTRACT_UNITTRAINING_ACK.result != 0)
            {
                NDebug.LogWarning("GS_TIMESUBTRACT_GENERALTREAT_ACK ACK.result : {0}", kGS_TIMESUBTRACT_UNITTRAINING_ACK.result);
                return;
            }

            CTerritoryBuilding TerBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(kGS_TIMESUBTRACT_UNITTRAINING_ACK.buildID);
            TerritoryUnitTrainingWorker worker = TerBuilding.getUnitTrainingWorker();

            // As in the cash-complete handler, these times are offsets from now.
            worker.Set(kGS_TIMESUBTRACT_UNITTRAINING_ACK.latestTrainingCompleted_new + PublicMethod.time(), kGS_TIMESUBTRACT_UNITTRAINING_ACK.beginTrainingTime_new + PublicMethod.time());

            //RefreshMailbox
            MailBoxDlg kMailBoxDlg = UIFormManager.Instance.FindUIForm<MailBoxDlg>("Mail_New");
            if (null != kMailBoxDlg && kMailBoxDlg.Visible)
            {
                kMailBoxDlg.SetReceiveMailUI();
            }

            TimeSubtractDlg kTimeSubtractDlg = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>("TimeSubtract");
            if (kTimeSubtractDlg != null)
                kTimeSubtractDlg.OnTimeSubtractUsed();
        }

        /// <summary>
        /// Handles the result of a guild's request to enter or leave the guild battle. It releases
        /// the join button lock, sets the guild's join flag, refreshes the guild war dialog, and
        /// shows a system message. Unlisted result codes leave the message empty and the flag
        /// false.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_JOIN_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_GUILDBATTLE_JOIN_NFY kGS_PVP_GUILDBATTLE_JOIN_NFY = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_JOIN_NFY>();

			string Message = string.Empty;
			GameDef.eSYSTEM_MESSAGE_TYPE Type = GameDef.eSYSTEM_MESSAGE_TYPE.WHITE;

			if(NrTSingleton<PVP_ButtonManager>.Instance != null)
				NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck((int)PVP_ButtonManager.PvP_BtnType.GUILDBATTLE_JOIN);

            // The flag is reset before the switch, so every non-success result, including -1,
            // leaves the guild marked as not joined.
            NrTSingleton<PVP_GuildBattleManager>.Instance.IsMyGuildJoin = false;

			switch(kGS_PVP_GUILDBATTLE_JOIN_NFY.i32Result)
			{
				case 0:
                    // bCancel is true when byCancel is 0. In this code a true bCancel marks the
                    // guild as joined, which selects text 689 and the DEFAULT message colour;
                    // false selects text 690.
                    bool bCancel = kGS_PVP_GUILDBATTLE_JOIN_NFY.byCancel == 0 ? (true) : (false);
                    NrTSingleton<PVP_GuildBattleManager>.Instance.IsMyGuildJoin = bCancel;
                    string GuildName = NrTSingleton<NewGuildManager>.Instance.GetGuildName();

					if(bCancel == true)
					{
						Type = GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT;

						string StringID = NTextManager.Instance.GetText("PvP", 689);
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Message, StringID, "username", GuildName);
					}
					else
					{
						string StringID = NTextManager.Instance.GetText("PvP", 690);
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Message, StringID, "username", GuildName);
					}

                    PVP_GuildBattleDlg gvgDlg2 = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
                    if(gvgDlg2 != null)
                    {
                        // Officer-or-higher members get the join and cancel buttons set from the
                        // new state. Others always get (false, true), and only the label reflects
                        // the state.
                        bool is_button_act = NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID);

                        if (is_button_act == true)
                        {
                            gvgDlg2.Active_Join_GuildBattle_Btn(!bCancel, (bCancel));
                            gvgDlg2.Set_Label_UI(bCancel, is_button_act);
                        }
                        else
                        {
                            gvgDlg2.Active_Join_GuildBattle_Btn(false, true);
                            gvgDlg2.Set_Label_UI(bCancel, is_button_act);
                        }
                    }

					// Only the client whose user UID matches the packet's UID sends the guild chat
					// line, which names this user's character.
					if(kGS_PVP_GUILDBATTLE_JOIN_NFY.i64UID == NrTSingleton<CUser>.Instance.UID)
					{
						NParamString Param = new NParamString();
						if(bCancel == true)
						{
							Param.SetFormat("PvP", "689");
							Param.AddParam("@username@", NrTSingleton<CUser>.Instance.CharName);
						}
						else
						{
							Param.SetFormat("PvP", "690");
							Param.AddParam("@username@", NrTSingleton<CUser>.Instance.CharName);
						}

						ChatManager.Instance.SendChatMassage(Param.ToString(), ChatManager.eChatType.CT_GUILD_TEXT_KEY);
					}
					break;

				// -1 also refreshes the dialog to the joined layout. Both rank branches pass the
				// same arguments, so rank changes nothing here.
				case -1:

					Message = "동맹대전을 이미 신청하였습니다";


                    PVP_GuildBattleDlg gvgDlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
                    if (gvgDlg != null)
                    {
                        bool is_button_act = NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID);

                        if (is_button_act == true)
                        {
                            gvgDlg.Active_Join_GuildBattle_Btn(false, true);
                            gvgDlg.Set_Label_UI(true, is_button_act);
                        }
                        else
                        {
                            gvgDlg.Active_Join_GuildBattle_Btn(false, true);
                            gvgDlg.Set_Label_UI(true, is_button_act);
                        }
                    }

					break;

				case -2:

					Message = "동맹대전을 이미 신청하셨습니다";
					break;

				case -3:

					Message = "동맹대전을 이미 취소하셨습니다";
					break;

				case -4:

					Message = "동맹대전 DB요청 실패";
					break;

				case -5:
					
					Message = "동맹대전 신청기간이 아닙니다";
					break;
			}
			
			// Called for every result, so an unlisted code passes an empty message, with a 2000
			// display duration.
			GlobalFunc.SetSystemMessage(Message, Type, 2000);
		}
        
		/// <summary>
		/// Applies a league state change pushed by the server. The new state is stored in
		/// PVP_GuildBattleManager first, so the messages and dialog refresh that follow already see
		/// it.
		/// </summary>
		public static void GS_PVP_GUILDBATTLE_LEAGUE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_GUILDBATTLE_LEAGUE_NFY kGS_PVP_GUILDBATTLE_LEAGUE_NFY = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_LEAGUE_NFY>();
					
			NrTSingleton<PVP_GuildBattleManager>.Instance.Set_State(kGS_PVP_GUILDBATTLE_LEAGUE_NFY.i64BaseTime, kGS_PVP_GUILDBATTLE_LEAGUE_NFY.byType, kGS_PVP_GUILDBATTLE_LEAGUE_NFY.i64GuildBattleTime);
			
			int System_MessageID = 0;
			string Message = string.Empty;

			// Only four states do anything more than set the state. E_NOW_JOIN clears all stored
			// battle data and shows a fixed start text. PRE shows system message 5 and asks
			// whether this user's guild has joined. E_BATTLE_START shows 7, and E_END shows 8.
			// Other values show nothing.
			switch((GameDef.E_PVP_GUILDBATTLE_STATE)kGS_PVP_GUILDBATTLE_LEAGUE_NFY.byType)
			{
				case GameDef.E_PVP_GUILDBATTLE_STATE.E_NOW_JOIN:
					NrTSingleton<PVP_GuildBattleManager>.Instance.ClearAll();
					
					Message = string.Format("동맹대전 참가신청 시작");
					break;

				case GameDef.E_PVP_GUILDBATTLE_STATE.PRE:
					System_MessageID = 5;
					NrTSingleton<PVP_GuildBattleManager>.Instance.Send_GuildBattle_IsJoin_MyGuild();
					break;

				case GameDef.E_PVP_GUILDBATTLE_STATE.E_BATTLE_START:
					System_MessageID = 7;
					break;
				
				case GameDef.E_PVP_GUILDBATTLE_STATE.E_END:
					System_MessageID = 8;
					break;
			}

			// At most one of these two messages is shown, because each case sets either the text
			// or the message ID, never both.
			if(Message != string.Empty)
				GlobalFunc.SetSystemMessage(Message, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 4000);

			if(System_MessageID > 0)
				GlobalFunc.SetSystemMessage(System_MessageID);

			PVP_GuildBattleDlg gvgDlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
			// The dialog is redrawn only when it is active in the hierarchy. An inactive one is
			// expected to read the stored state when shown.
			if(gvgDlg != null && gvgDlg.gameObject.activeInHierarchy == true)
			{
				gvgDlg.Update_UI();
			}
		}

		/// <summary>
		/// Shows a notice naming the guild battle state a GM switched to. Values at or above
		/// E_MAX_SIZE are dropped before the enum cast, so only named states are printed.
		/// </summary>
		public static void GS_GM_PVP_GUILDBATTLE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_GM_PVP_GUILDBATTLE_NFY kGS_GM_PVP_GUILDBATTLE_NFY = kDeserializePacket.GetPacket<GS_GM_PVP_GUILDBATTLE_NFY>();
			
			if(kGS_GM_PVP_GUILDBATTLE_NFY.byGuildBattleType >= (int)GameDef.E_PVP_GUILDBATTLE_STATE.E_MAX_SIZE)
				return;

			string Message = string.Format("GM Control : 동맹대전 상태변환 - {0}", (GameDef.E_PVP_GUILDBATTLE_STATE)kGS_GM_PVP_GUILDBATTLE_NFY.byGuildBattleType);
			GlobalFunc.SetSystemMessage(Message, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 4000);
		}

        /// <summary>
        /// Passes an in-battle system message to the running simulator, tagged with the frame it
        /// belongs to. The message is discarded when no simulator exists.
        /// </summary>
        public static void GS_GAME_MESSAGE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_GAME_MESSAGE_NFY kMsgPacket = kDeserializePacket.GetPacket<GS_GAME_MESSAGE_NFY>();

            if (SimBattleStage.simulator != null)
            {
                // Queuing by i32FrameSync lets the simulator show the message on its matching
                // frame, with the given delay, instead of when the packet arrives.
                SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgSystemMessage(kMsgPacket.i32FrameSync, kMsgPacket.i64UID, kMsgPacket.i32MsgType, kMsgPacket.i32MsgDelay, TKString.NEWString(kMsgPacket.msg)));
            }
        }

        /// <summary>
        /// Handles the result of this user's own guild battle entry or cancellation. The button
        /// lock is released and the user's join flag is reset before the result is checked, so a
        /// failure leaves the user marked as not joined.
        /// </summary>
        public static void GS_PVP_GUILDBATTLE_USERJOIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_GUILDBATTLE_USERJOIN_ACK kGS_PVP_GUILDBATTLE_USERJOIN_ACK = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_USERJOIN_ACK>();
			
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck((int)PVP_ButtonManager.PvP_BtnType.GUILDBATTLE_JOIN);

            NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin = false;

            if (kGS_PVP_GUILDBATTLE_USERJOIN_ACK.i32Result == 0)
			{
                // As in the guild join handler, a true bCancel marks the user as joined. The same
                // byCancel value then decides between the registration and cancellation messages.
                bool bCancel = kGS_PVP_GUILDBATTLE_USERJOIN_ACK.byCancel == 0 ? (true) : (false);
                NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin = bCancel;

                PVP_GuildBattleDlg gvgDlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
				if(gvgDlg != null)
				{
					gvgDlg.Set_Active_Check_UserJoin(bCancel);
				}

                if (kGS_PVP_GUILDBATTLE_USERJOIN_ACK.byCancel == 0)
				{
                    //장수 신청 성공
					BaseTable.NrUnitInfo UnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kGS_PVP_GUILDBATTLE_USERJOIN_ACK.i32SelectGeneral, BaseTable.NrUnitInfoType.RTS) ;
					// The general is looked up in the RTS table, and its name is shown along with
					// the selection in the dialog.
					string Message = string.Format("장수 신청 - {0}", UnitInfo.Name);
					GlobalFunc.SetSystemMessage(Message, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);

					if(gvgDlg != null)
					{
						gvgDlg.Set_SelectGeneral_Info(kGS_PVP_GUILDBATTLE_USERJOIN_ACK.i32SelectGeneral);
					}
				}
				else
				{
                    //장수 신청 취소
                    GlobalFunc.SetSystemMessage("동맹대전 참가 취소", GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
				}
			}
			else
			{
                //장수 신청 실패
                GlobalFunc.SetSystemMessage("장수 신청 실패", GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);

                NDebug.LogError("실패 : {0}", kGS_PVP_GUILDBATTLE_USERJOIN_ACK.i32Result);
			}
		}

		/// <summary>
		/// Receives one page of the league table. Types of 3 or more carry page_leaguetable_num
		/// rows after the header. Lower types report a failure to the manager, and no rows are
		/// read.
		/// </summary>
		public static void GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK kGS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK>();
			
			if(kGS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK.byType >= 3)
			{
				List<PVP_GUILDBATTLE_LEAGUETABLE_INFO> LeagueTableInfo = new List<PVP_GUILDBATTLE_LEAGUETABLE_INFO>();

				// Rows are read in sequence from the same buffer. The count must match what the
				// server wrote, or later reads would misalign.
				for(int i = 0; i < kGS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK.page_leaguetable_num; ++i )
				{
					PVP_GUILDBATTLE_LEAGUETABLE_INFO LeagueTable = kDeserializePacket.GetPacket< PVP_GUILDBATTLE_LEAGUETABLE_INFO >();
					LeagueTableInfo.Add(LeagueTable);
				}

				// The total row count and page number are passed along so the manager can place
				// this page within the whole table.
				NrTSingleton<PVP_GuildBattleManager>.Instance.set_LeagueTable_data(kGS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK.total_leaguetable_num, kGS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK.page, LeagueTableInfo);
			}
			else
			{
				NrTSingleton<PVP_GuildBattleManager>.Instance.Failed_LeagueTable_data();
			}
		}

		/// <summary>
		/// Receives the current league state on request. It stores the state through the same
		/// Set_State call as the league push handler, loads the league info, and then asks whether
		/// this user's guild has joined.
		/// </summary>
		public static void GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK kGS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK>();
		
            NDebug.Log("CurrState : {0} remainTime : {1}", (GameDef.E_PVP_GUILDBATTLE_STATE)kGS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK.byType, kGS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK.i64GuildBattleTime);

			NrTSingleton<PVP_GuildBattleManager>.Instance.Set_State(kGS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK.i64BaseTime, kGS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK.byType, kGS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK.i64GuildBattleTime);

			NrTSingleton<PVP_GuildBattleManager>.Instance.Set_LeagueInfo_Data();
            NrTSingleton<PVP_GuildBattleManager>.Instance.Send_GuildBattle_IsJoin_MyGuild();
        }

		/// <summary>
		/// Receives today's guild battle result with i32UserCount per-user rows, stores it, and,
		/// when there is at least one user row, sends an empty reward-set request.
		/// </summary>
		public static void GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK kGS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK = kDeserializePacket.GetPacket<GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK>();
			
			List<PVP_GUILDBATTLE_RESULT_USER_INFO> UserInfo = new List<PVP_GUILDBATTLE_RESULT_USER_INFO>();

			for(int i = 0; i < kGS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK.i32UserCount; ++i)
			{
				PVP_GUILDBATTLE_RESULT_USER_INFO list = kDeserializePacket.GetPacket<PVP_GUILDBATTLE_RESULT_USER_INFO>();
				UserInfo.Add(list);
			}

			NrTSingleton<PVP_GuildBattleManager>.Instance.Set_Today_Result_Data(kGS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK.ResultInfo, UserInfo);

			// With zero user rows, the result is still stored, but no reward request is sent.
			if(kGS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_ACK.i32UserCount > 0)
			{
				GS_PVP_GUILDBATTLE_REWARD_SET_REQ kGS_PVP_GUILDBATTLE_REWARD_SET_REQ = new GS_PVP_GUILDBATTLE_REWARD_SET_REQ();
				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GUILDBATTLE_REWARD_SET_REQ, kGS_PVP_GUILDBATTLE_REWARD_SET_REQ);
			}
		}
         
	}
}

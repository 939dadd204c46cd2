/*
 * Handles server replies and notices for territory beacons, building layout editing, PvP and
 * battlefield rankings, and the story chat board. Each handler first reads its fixed header with
 * GetPacket. Where the header carries a count, the handler either reads that many follow-on
 * records from the same deserializer in order, or passes the deserializer to a ranking manager
 * that reads them. Results are written into shared NrTSingleton state (CTerritory, CStoryChat,
 * CUser and others), and any matching dialog is refreshed only if UIFormManager finds it open. The
 * last seen story comment id is kept across sessions in PlayerPrefs under "LastCommentID".
 */
using UnityEngine;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// On Result 0 this updates the beacon unit count, friend entry and support time in
		/// CTerritory, refreshes the beacon dialog if it is open, then announces the send. Result
		/// -9 shows the "Notify"/"200" text, and any other result is ignored.
		/// </summary>
		public static void GS_BEACON_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BEACON_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BEACON_SET_ACK>();
			if (packet.Result == 0)
			{
				NrTSingleton<CTerritory>.Instance.UpdateUnitCount((int)packet.SendUnitKind, (int)packet.UnitCnt_Cur);
				NrTSingleton<CTerritory>.Instance.SetBeaconFriendUnitInfo(packet.UID, packet.BeaconLevel, packet.TotalCapacity);
				NrTSingleton<CTerritory>.Instance.SetBeaconSupportedTime(packet.UID, packet.SendTime);
				BeaconSettingDlg uIForm = UIFormManager.Instance.GetUIForm<BeaconSettingDlg>("Beacon_Setting_New3", "UI Root (2D)");
				if (null != uIForm)
				{
					uIForm.UpdateBeaconFriendList();
				}
				// The friend name stays empty when CTerritory has no entry for packet.UID, so the
				// message can still be shown with a blank name.
				string text = string.Empty;
				PROTOCOL.COMMON.BEACON_FRIEND_INFO bEACON_FRIEND_INFO = NrTSingleton<CTerritory>.Instance.GetBeaconFriendInfo(packet.UID);
				if (bEACON_FRIEND_INFO != null)
				{
					text = TKString.NEWString(bEACON_FRIEND_INFO.ID);
				}
				string text2 = string.Empty;
				BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)packet.SendUnitKind, BaseTable.NrUnitInfoType.None);
				// The notice is shown only when the unit kind exists in the unit table; for an
				// unknown kind the state is still updated but nothing is shown.
				if (nrUnitInfo != null)
				{
					text2 = nrUnitInfo.Name;
					int num = 0;
					num = nrUnitInfo.i32BeaconUnitNum;
					string text3 = ValtaNix.NTextManager.Instance.GetText("Notify", "159");
					string text4 = string.Empty;
					// ReplaceParam takes the template followed by name/value pairs and writes the
					// result into text4. N0 adds group separators, so a beacon unit number of 1500
					// appears as "1,500" in a culture that uses commas.
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text4, new object[]
					{
						text3,
						"param1",
						text,
						"param2",
						text2,
						"param3",
						string.Format("{0:N0}", num)
					});
					GlobalFunc.SetSystemMessage(text4, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				}
			}
			else if (packet.Result == -9)
			{
				string text5 = ValtaNix.NTextManager.Instance.GetText("Notify", "200");
				GlobalFunc.SetSystemMessage(text5, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			}
		}

		/// <summary>
		/// The stored limit list is cleared, then a single entry built from the packet's UnitKind
		/// and Count is added under that unit kind.
		/// </summary>
		public static void GS_BEACON_LIMITINFO_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BEACON_LIMITINFO_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BEACON_LIMITINFO_SET_ACK>();
			NrTSingleton<CTerritory>.Instance.ClearBeaconUnitLimitList();
			NrTSingleton<CTerritory>.Instance.ClearBeaconUnitLimitList();
			PROTOCOL.COMMON.BEACONUNIT_LIMITINFO bEACONUNIT_LIMITINFO = new PROTOCOL.COMMON.BEACONUNIT_LIMITINFO();
			bEACONUNIT_LIMITINFO.UnitKind = packet.UnitKind;
			bEACONUNIT_LIMITINFO.Count = packet.Count;
			NrTSingleton<CTerritory>.Instance.AddBeaconUnitLimitInfo(bEACONUNIT_LIMITINFO.UnitKind, bEACONUNIT_LIMITINFO);
			string text = string.Empty;
			BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)packet.UnitKind, BaseTable.NrUnitInfoType.None);
			if (nrUnitInfo != null)
			{
				text = nrUnitInfo.Name;
			}
			// The "Notify"/"158" template has one "param" slot, which takes the unit name; the
			// name is blank if the unit kind is not in the table.
			string text2 = ValtaNix.NTextManager.Instance.GetText("Notify", "158");
			string text3 = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text3, new object[]
			{
				text2,
				"param",
				text
			});
			GlobalFunc.SetSystemMessage(text3, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
		}

		public static void GS_GENERAL_CASH_TREAT_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_GENERAL_CASH_TREAT_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GENERAL_CASH_TREAT_ACK>();
			// A failed treatment changes nothing, and the player gets no message.
			if (packet.Result != 0)
			{
				return;
			}
			NrTSingleton<CTerritory>.Instance.on_general_treated(packet.kind);
			// The previous balance comes from CUser before the territory cash is set to
			// packet.cash_cur. A drop, for example from 100 to 70, is logged as a consume event
			// with value -30. An unchanged or higher balance logs nothing.
			int cash = NrTSingleton<CUser>.Instance.Cash;
			if (0 < cash - packet.cash_cur)
			{
				NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "castlemode", (long)(-(long)(cash - packet.cash_cur)));
			}
			// The server's post-treatment totals are applied before UpdateMainResourceUI, so the
			// resource display reads the new values.
			NrTSingleton<CTerritory>.Instance.SetRice(packet.gold_cur, null, true);
			NrTSingleton<CTerritory>.Instance.SetCash(packet.cash_cur);
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
			NrTSingleton<CTerritory>.Instance.ShowUnitConditionButtonNotice(false);
		}

		public static void GS_CAMPUNITPLAN_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_CAMPUNITPLAN_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CAMPUNITPLAN_SET_ACK>();
			// The save message and the camp unit repositioning happen only when user_saved is
			// positive; otherwise the reply is ignored.
			if (packet.user_saved > 0)
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "303"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				NrTSingleton<CTerritory>.Instance.RepositionCampUnit();
			}
		}

		public static void GS_PLUNDER_REVENGE_UPDATE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// The packet is read and discarded, and no state is changed.
			kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PLUNDER_REVENGE_UPDATE_ACK>();
		}

		public static void GS_PROTECTTIME_BUY_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PROTECTTIME_BUY_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PROTECTTIME_BUY_ACK>();
			if (packet.Result != 0)
			{
				// Result 25 is the only failure with its own message; other failures return
				// silently.
				if (packet.Result == 25)
				{
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", 452), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				}
				return;
			}
			// The guard end time is the current time from PublicMethod.time() plus
			// protecttime_new, for example now + 3600. A value of zero or less stores 0.
			long num = 0L;
			if (packet.protecttime_new > 0L)
			{
				num = packet.protecttime_new + PublicMethod.time();
			}
			NrTSingleton<CTerritory>.Instance.SetGuardTime(num);
			NrTSingleton<CTerritory>.Instance.SetCash(packet.cash_cur);
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "304"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			// The purchase event is logged with value 0, whatever the amount of cash spent.
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "castlemode", 0L);
		}

		public static void GS_BATTLEFIELD_RANKING_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BATTLEFIELD_RANKING_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BATTLEFIELD_RANKING_ACK>();
			// A battlefield_closed value above zero means closed. The deserializer is handed on so
			// RankingManager can read the packet.num entries that follow the header.
			NrTSingleton<RankingManager>.Instance.OnReceived_BattleFieldRanking_Ranking((packet.battlefield_closed <= 0) ? false : true, packet.groupkind, packet.num, kDeserializePacket);
		}

		public static void GS_PVP_BATTLEFIELD_RANKING_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_BATTLEFIELD_RANKING_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_BATTLEFIELD_RANKING_ACK>();
			// PVP_RankingManager reads the packet.num ranking entries that follow from the
			// deserializer.
			NrTSingleton<PVP_RankingManager>.Instance.OnReceived_MyRanking_Ranking(packet.num, kDeserializePacket);
		}

		public static void GS_PVP_TOP_RANKING_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_TOP_RANKING_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_TOP_RANKING_ACK>();
			NrTSingleton<PVP_RankingManager>.Instance.OnReceived_TopRanking_Ranking(packet.i32TotalCount, kDeserializePacket);
		}

		public static void GS_PVP_TOP_GRADE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_TOP_GRADE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_TOP_GRADE_ACK>();
			NrTSingleton<PVP_RankingManager>.Instance.OnReceived_TopGrade_Ranking(packet.i32TotalCount, kDeserializePacket);
		}

		public static void GS_PVP_GAMESTART_COUNTDOWN_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_GAMESTART_COUNTDOWN_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GAMESTART_COUNTDOWN_NFY>();
			// The room dialog starts its countdown and disables invites only if it is open. The
			// tutorial step below advances either way.
			PVP_FreeRoomDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2", "UI Root (2D)");
			if (uIForm != null)
			{
				uIForm.Receive_GameStart_Count();
				uIForm.Active_InviteButton(false);
			}
			NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
		}

		public static void GS_BUILD_POS_EDIT_OK_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BUILD_POS_EDIT_OK_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BUILD_POS_EDIT_OK_ACK>();
			// On failure the result is logged and no stage change is reserved, so the player stays
			// in the current stage.
			if (packet.Result != 0)
			{
				NDebug.Log(string.Format("GS_BUILD_POS_EDIT_OK_ACK Result:{0}", packet.Result));
				return;
			}
			// A pending territory change is cleared before its packet is sent, and both happen
			// before the move to TerritoryStage is reserved.
			if (NrTSingleton<CTerritory>.Instance.GetTerritoryChange())
			{
				Debug.Log("Success : GS_BUILD_POS_EDIT_OK_ACK");
				NrTSingleton<CTerritory>.Instance.SetTerritoryChange(0);
				NrTSingleton<CTerritory>.Instance.SendTerritoryChangePacket();
			}
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
		}

		public static void GS_BUILD_POS_EDIT_CANCEL_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BUILD_POS_EDIT_CANCEL_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BUILD_POS_EDIT_CANCEL_ACK>();
			if (packet.Result != 0)
			{
				NDebug.Log(string.Format("GS_BUILD_POS_EDIT_CANCEL_ACK Result:{0}", packet.Result));
				return;
			}
			// The reply carries 250 fixed slots in the BIDX, CellX, CellY and SubKind arrays.
			// Slots whose index matches no building are skipped.
			for (int i = 0; i < 250; i++)
			{
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding((long)packet.BIDX[i]);
				if (building != null)
				{
					building.SetCell(packet.CellX[i], packet.CellY[i]);
					// For traps only the CTerritoryBuilding's subkind is restored. For other
					// buildings the subkind on buildingObj is restored as well.
					if (building.buildingObj.IsTrap())
					{
						building.subkind = packet.SubKind[i];
					}
					else
					{
						building.buildingObj.subkind = packet.SubKind[i];
						building.subkind = packet.SubKind[i];
					}
				}
			}
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
		}

		public static void GS_QUEST_BUILD_POS_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_QUEST_BUILD_POS_INFO_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_QUEST_BUILD_POS_INFO_ACK>();
			if (packet.Result != 0)
			{
				NDebug.Log(string.Format("GS_QUEST_BUILD_POS_INFO_ACK Result:{0}", packet.Result));
			}
			else
			{
				// The stage move is reserved first, then the edit singleton is reset and filled,
				// so it holds the new quest's data.
				Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new QuestTerritoryEditStage());
				NrTSingleton<CQuestTerritoryEdit>.Instance.Initialize();
				NrTSingleton<CQuestTerritoryEdit>.Instance.SetMapUniq(packet.MapUniq);
				// For example, package 1, group 2 and quest 3 give "001.02.003".
				NrTSingleton<CQuestTerritoryEdit>.Instance.QuestKind = string.Format("{0:000}.{1:00}.{2:000}", packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind);
				// BuildCnt building records follow the header and must be read in order. They are
				// stored under ids 1 to BuildCnt.
				for (int i = 0; i < (int)packet.BuildCnt; i++)
				{
					PROTOCOL.COMMON.TARGET_QUEST_BUILD_INFO packet2 = kDeserializePacket.GetPacket<PROTOCOL.COMMON.TARGET_QUEST_BUILD_INFO>();
					NrTSingleton<CQuestTerritoryEdit>.Instance.AddBuilding((long)(i + 1), packet2);
				}
				// This flag is set only after every record has been added, so readers can use it
				// to tell that the layout is complete.
				NrTSingleton<CQuestTerritoryEdit>.Instance.AllDataReceived = true;
			}
		}

		public static void GS_QUEST_BUILD_POS_EDIT_OK_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_QUEST_BUILD_POS_EDIT_OK_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_QUEST_BUILD_POS_EDIT_OK_ACK>();
			if (packet.Result != 0)
			{
				NDebug.Log(string.Format("GS_QUEST_BUILD_POS_EDIT_OK_ACK Result:{0}", packet.Result));
				return;
			}
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
		}

		public static void GS_PVP_BUILD_POS_EDIT_OK_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PVP_BUILD_POS_EDIT_OK_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_BUILD_POS_EDIT_OK_ACK>();
			if (packet.Result != 0)
			{
				NDebug.Log(string.Format("GS_PVP_BUILD_POS_EDIT_OK_ACK Result:{0}", packet.Result));
				return;
			}
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
		}

		public static void GS_UPDATE_SCORE_GM_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_UPDATE_SCORE_GM_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_UPDATE_SCORE_GM_SET_ACK>();
			// The score from the packet is stored as is, then logged.
			NrTSingleton<CTerritory>.Instance.SetScore(packet.Score);
			NDebug.Log("Change Score = " + packet.Score);
		}

		public static void GS_PLACELEVEL_GM_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PLACELEVEL_GM_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PLACELEVEL_GM_SET_ACK>();
			// The reply has 250 fixed slots. Slots with a zero BIdx are skipped, and so are
			// indices that match no building.
			for (int i = 0; i < 250; i++)
			{
				if (packet.BIdx[i] != 0L)
				{
					CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.BIdx[i]);
					if (building != null)
					{
						// Each found building gets its new level and a rebuilt game object, is
						// marked BUILDED and has its work cleared, so no in-progress construction
						// remains.
						building.SetLevel(packet.Level[i]);
						building.ChangeGameObject();
						building.SetStatus(CTerritoryBuilding.Status.BUILDED);
						building.WorkClear();
					}
				}
			}
			// Territory-wide totals and UI are refreshed once, after all slots are applied. The
			// selected building's panel is reshown so it reflects the new level.
			NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();
			NrTSingleton<CTerritory>.Instance.UpdateUI();
			if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null)
			{
				NrTSingleton<CTerritory>.Instance.ShowSelectBuildingUI(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
			}
			NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFromTerritory();
			NrTSingleton<MainDlgButtonManager>.Instance.UpdateNewArrivals();
			MainDlg uIForm = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != uIForm)
			{
				uIForm.ShowGuideButton(true);
			}
		}

		public static void GS_STORYCOMMENT_LASTCOMMENTID_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_STORYCOMMENT_LASTCOMMENTID_GET_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_STORYCOMMENT_LASTCOMMENTID_GET_NFY>();
			// The stored id is saved as a string and defaults to "0". For example, a stored 10 and
			// a server value of 12 turn the alarm on. A later reply of 12 turns it off.
			long num = long.Parse(PlayerPrefs.GetString("LastCommentID", "0"));
			if (packet.LastCommentID > num)
			{
				NrTSingleton<CStoryChat>.Instance.IsUpdate = true;
				NrTSingleton<CTerritory>.Instance.UpdateStoryChatAlram(true);
				NDebug.Log("CTerritory.Instance.UpdateStoryChatAlram(true)");
			}
			else
			{
				NrTSingleton<CTerritory>.Instance.UpdateStoryChatAlram(false);
			}
			// The server's id always replaces the stored one, including when it is lower.
			PlayerPrefs.SetString("LastCommentID", packet.LastCommentID.ToString());
		}

		public static void GS_STORYCHAT_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_STORYCHAT_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_STORYCHAT_SET_ACK>();
			// A nonzero CommentID means the post was saved. The write dialog is closed and a fresh
			// list is requested; GS_STORYCHAT_GET_ACK handles that reply.
			if (packet.CommentID != 0L)
			{
				UIFormManager.Instance.CloseUIForm<BoardWriteDlg>(string.Empty);
				// The request asks for type 0, page 1 and four entries for the current user, with
				// both chat id bounds at 0.
				PROTOCOL.GAME.GS_STORYCHAT_GET_REQ gS_STORYCHAT_GET_REQ = new PROTOCOL.GAME.GS_STORYCHAT_GET_REQ();
				gS_STORYCHAT_GET_REQ.UID = NrTSingleton<CUser>.Instance.UID;
				gS_STORYCHAT_GET_REQ.Type = 0;
				gS_STORYCHAT_GET_REQ.Page = 1;
				gS_STORYCHAT_GET_REQ.PageSize = 4;
				gS_STORYCHAT_GET_REQ.FirstChatID = 0L;
				gS_STORYCHAT_GET_REQ.LastChatID = 0L;
				gS_STORYCHAT_GET_REQ.NextRequest = 0;
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ, gS_STORYCHAT_GET_REQ);
			}
		}

		public static void GS_STORYCHAT_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_STORYCHAT_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_STORYCHAT_GET_ACK>();
			// The cached list is cleared when entries arrive, when an empty reply is for a
			// different tab, or when an empty reply is for page 0. An empty reply for the same tab
			// and a nonzero page, such as paging past the end, keeps the current list.
			if (packet.Cnt > 0 || (packet.Cnt == 0 && NrTSingleton<CStoryChat>.Instance.TabType != packet.TabType) || (packet.Cnt == 0 && packet.Page == 0))
			{
				NrTSingleton<CStoryChat>.Instance.ClearAll();
			}
			// The tab is recorded after the clear check, because that check compares against the
			// previous tab.
			NrTSingleton<CStoryChat>.Instance.TabType = packet.TabType;
			// packet.Cnt chat records follow the header. Each one is stored at its position b in
			// the reply.
			for (byte b = 0; b < packet.Cnt; b += 1)
			{
				PROTOCOL.COMMON.STORYCHAT_INFO packet2 = kDeserializePacket.GetPacket<PROTOCOL.COMMON.STORYCHAT_INFO>();
				CStoryChatInfo cStoryChatInfo = new CStoryChatInfo();
				cStoryChatInfo.ChatID = packet2.i64ChatID;
				cStoryChatInfo.NickName = TKString.NEWString(packet2.szNickName);
				cStoryChatInfo.ChatMsg = TKString.NEWString(packet2.szChatMsg);
				cStoryChatInfo.UserLevel = packet2.i16UserLevel;
				cStoryChatInfo.ChatTime = packet2.i64ChatTime;
				cStoryChatInfo.LikeCount = packet2.i16LikeCount;
				cStoryChatInfo.CommentCount = packet2.i16CommentCount;
				cStoryChatInfo.LatelyCommentID = packet2.i64LatelyCommentID;
				cStoryChatInfo.LatelyCommentTime = packet2.i64LatelyCommentTime;
				NrTSingleton<CStoryChat>.Instance.SetStoryChatInfo(cStoryChatInfo, b);
			}
			// Page is updated only when entries arrived, so an empty page keeps the previous page
			// number.
			if (packet.Cnt != 0)
			{
				NrTSingleton<CStoryChat>.Instance.Page = packet.Page;
			}
			NrTSingleton<CStoryChat>.Instance.IsUpdate = false;
			BoardDlg uIForm = UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New", "UI Root (2D)");
			if (null != uIForm)
			{
				uIForm.UpdateStoryChat();
			}
			// Receiving a list always clears the story chat alarm.
			NrTSingleton<CTerritory>.Instance.UpdateStoryChatAlram(false);
		}

		public static void GS_STORYCOMMENT_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_STORYCOMMENT_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_STORYCOMMENT_GET_ACK>();
			// Comments are replaced wholesale on each reply. Each comment is stored under its own
			// CommentID.
			NrTSingleton<CStoryChat>.Instance.ClearStoryComment();
			NrTSingleton<CStoryChat>.Instance.CanLike = packet.CanLike;
			for (byte b = 0; b < packet.Cnt; b += 1)
			{
				PROTOCOL.COMMON.STORYCOMMENT_INFO packet2 = kDeserializePacket.GetPacket<PROTOCOL.COMMON.STORYCOMMENT_INFO>();
				CStoryComment cStoryComment = new CStoryComment();
				cStoryComment.CommentID = packet2.i64CommentID;
				cStoryComment.NickName = TKString.NEWString(packet2.szNickName);
				cStoryComment.CommentMsg = TKString.NEWString(packet2.szCommentMsg);
				cStoryComment.CommentTime = packet2.i64CommentTime;
				cStoryComment.UserLevel = packet2.i16UserLevel;
				NrTSingleton<CStoryChat>.Instance.SetStoryCommentInfo(cStoryComment, packet2.i64CommentID);
			}
			BoardFriendDlg uIForm = UIFormManager.Instance.GetUIForm<BoardFriendDlg>("Board_Friend_New", "UI Root (2D)");
			if (null != uIForm)
			{
				uIForm.UpdateStoryComment();
			}
		}

		public static void GS_STORYCHAT_LIKE_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_STORYCHAT_LIKE_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_STORYCHAT_LIKE_SET_ACK>();
			// A failed like changes nothing.
			if (packet.Result != 0)
			{
				return;
			}
			// CanLike is set to 0 so the player cannot like again. The owner's like count is
			// raised locally instead of being reloaded, and both board dialogs are refreshed if
			// they are open.
			NrTSingleton<CStoryChat>.Instance.CanLike = 0;
			CStoryComment_OwnerInfo storyCommentOwnerInfo = NrTSingleton<CStoryChat>.Instance.GetStoryCommentOwnerInfo();
			if (storyCommentOwnerInfo != null)
			{
				storyCommentOwnerInfo.LikeCount += 1;
			}
			NrTSingleton<CStoryChat>.Instance.SetLikeCount(packet.ChatID);
			BoardFriendDlg uIForm = UIFormManager.Instance.GetUIForm<BoardFriendDlg>("Board_Friend_New", "UI Root (2D)");
			if (null != uIForm)
			{
				uIForm.UpdateStoryComment();
			}
			BoardDlg uIForm2 = UIFormManager.Instance.GetUIForm<BoardDlg>("Board_New", "UI Root (2D)");
			if (null != uIForm2)
			{
				uIForm2.UpdateStoryChat();
			}
		}

		public static void GS_BATTLEFIELD_REWARD_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BATTLEFIELD_REWARD_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BATTLEFIELD_REWARD_NFY>();
			NrTSingleton<CTerritory>.Instance.SetCash(packet.cash);
			NrRankingGroupInfo nrRankingGroupInfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(packet.groupkind);
			// The group name and sprite name are blank when the group kind is not in the table,
			// and the sprite name is lower-cased.
			string gruopname = (nrRankingGroupInfo == null) ? string.Empty : nrRankingGroupInfo.gruopname;
			string sPRITENAME = (nrRankingGroupInfo == null) ? string.Empty : nrRankingGroupInfo.SPRITENAME.ToLower();
			// For example, rank 3 with a reward of 1000 gives "3위" and "1,000".
			string rank = string.Format("{0:N0}위", packet.rank);
			string cash = string.Format("{0:N0}", packet.cahs_added);
			NrTSingleton<NewsManager>.Instance.Add(new News_RankingReset(gruopname, sPRITENAME, rank, cash));
			// The inflow event is logged only for a positive cahs_added amount, and always with
			// value 0.
			if (0 < packet.cahs_added)
			{
				NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "inflow", "castlemode", 0L);
			}
		}

		public static void GS_STORYCOMMENT_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_STORYCOMMENT_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_STORYCOMMENT_SET_ACK>();
			// A negative CommentID means failure. Zero or a positive id is stored both on
			// CStoryChat and on the owner info, if there is one.
			if (packet.CommentID < 0L)
			{
				return;
			}
			NrTSingleton<CStoryChat>.Instance.LatelyCommentID = packet.CommentID;
			CStoryComment_OwnerInfo storyCommentOwnerInfo = NrTSingleton<CStoryChat>.Instance.GetStoryCommentOwnerInfo();
			if (storyCommentOwnerInfo != null)
			{
				storyCommentOwnerInfo.LatelyCommentID = packet.CommentID;
			}
		}

		public static void GS_RANKING_SEARCH_USER_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_RANKING_SEARCH_USER_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RANKING_SEARCH_USER_ACK>();
			// The searched name is converted from the packet's buffer, and the manager reads the
			// packet.num ranking entries that follow.
			NrTSingleton<RankingManager>.Instance.OnReceived_SearchUserRanking(TKString.NEWString(packet.searchusername), packet.num, kDeserializePacket);
		}

		public static void GS_BEACONUNIT_HISTORY_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BEACONUNIT_HISTORY_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BEACONUNIT_HISTORY_GET_ACK>();
			// The history is rebuilt from the packet.Cnt records that follow the header.
			NrTSingleton<CTerritory>.Instance.ClearBeaconUnitHistory();
			for (int i = 0; i < packet.Cnt; i++)
			{
				PROTOCOL.COMMON.BEACON_UNIT_HISTORY_INFO packet2 = kDeserializePacket.GetPacket<PROTOCOL.COMMON.BEACON_UNIT_HISTORY_INFO>();
				NrTSingleton<CTerritory>.Instance.AddBeaconUnitHistory(packet2);
			}
			// The dialog is refreshed only when records arrived, so an empty reply clears the data
			// without redrawing the dialog.
			if (packet.Cnt > 0)
			{
				BeaconRecordDlg uIForm = UIFormManager.Instance.GetUIForm<BeaconRecordDlg>("Beacon_Record_New4", "UI Root (2D)");
				if (null != uIForm)
				{
					uIForm.UpdateBeaconRecord();
				}
			}
		}

		public static void GS_FRIEND_PUSH_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_FRIEND_PUSH_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_PUSH_SET_ACK>();
			NrTSingleton<CTerritory>.Instance.SetCash(packet.CurCash);
			// A zero BeaconPushTime keeps the previous push time, while the cash and the
			// confirmation message are always applied.
			if (packet.BeaconPushTime != 0L)
			{
				NrTSingleton<CTerritory>.Instance.BeaconPushTime = packet.BeaconPushTime;
			}
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "305"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
		}

		public static void GS_PLUNDER_REWARD_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_PLUNDER_REWARD_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PLUNDER_REWARD_SET_ACK>();
			// The packet carries totals, not increments, so the rice and tree amounts are replaced
			// before the resource UI is refreshed.
			NrTSingleton<CTerritory>.Instance.SetRice(packet.TotalRice, null, true);
			NrTSingleton<CTerritory>.Instance.SetTree(packet.TotalTree, null, true);
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
		}

		public static void GS_DAYPLAYTIME_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_DAYPLAYTIME_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DAYPLAYTIME_NFY>();
			// The server's daily play time in minutes replaces the stored value.
			NrTSingleton<CUser>.Instance.DayPlayTimeMinute = packet.DayPlayTime_Minute;
		}

		public static void GS_CASH_BUY_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_CASH_BUY_GET_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CASH_BUY_GET_NFY>();
			// The lifetime purchase totals from the server overwrite the values held on CUser.
			NrTSingleton<CUser>.Instance.HistoryBuyTotalCash = packet.HistoryBuyTotalCash;
			NrTSingleton<CUser>.Instance.HistoryBuyTotalMoney = packet.HistoryBuyTotalMoney;
		}
	}
}

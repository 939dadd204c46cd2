/*
 * Handles game-server replies and notifications for several features: disposable units, PvP grade
 * and map achievements, coupons, ranking events, player introductions, cash, PvP recommendations,
 * conquest search and results, and guild create, delete and update. Each handler first reads its
 * header packet from the deserializer. List-style messages then read exactly the header's count of
 * follow-up records from the same stream, in order. Results go into shared singletons such as
 * CUser, CTerritory, RankingEventManager, NewGuildManager and ConquestWorker. Dialogs that are
 * already open are refreshed, and loading spinners are hidden once the awaited reply arrives.
 */
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		public static void GS_GM_DISPOSABLE_UNIT_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_GM_DISPOSABLE_UNIT_SET_ACK packet = kDeserializePacket.GetPacket<GS_GM_DISPOSABLE_UNIT_SET_ACK>();
			// Existing units are removed before the loop, so each reply replaces the whole set. A
			// count of zero leaves the territory with no disposable units.
			NrTSingleton<CTerritory>.Instance.RemoveAllDisposableUnit();
			for (int i = 0; i < (int)packet.disposableUnitCnt; i++)
			{
				// Each record is read from the same deserializer right after the header. The loop
				// count must match what the server wrote, or later reads go out of step.
				DISPOSABLE_UNIT_INFO pkInfo = kDeserializePacket.GetPacket<DISPOSABLE_UNIT_INFO>();
				NrTSingleton<CTerritory>.Instance.AddDisposableUnit((int)pkInfo.unitKind, (int)pkInfo.unitLevel);
				GlobalFunc.SetSystemMessage(string.Format("ADDED DISPOSABLE UNIT : KIND:{0}/LEVEL:{1}", pkInfo.unitKind, pkInfo.unitLevel), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			}
		}

		public static void GS_PVP_TOPGRADE_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_TOPGRADE_SET_NFY packet = kDeserializePacket.GetPacket<GS_PVP_TOPGRADE_SET_NFY>();
			// A grade update meant for another UID is logged and dropped before it can touch the
			// local user's grade.
			if (NrTSingleton<CUser>.Instance.UID != packet.i64UID)
			{
				global::NDebug.LogError("UID Not Matched!", new object[0]);
				return;
			}
			NrTSingleton<CUser>.Instance.Grade = packet.i32Grade;
			NrTSingleton<CUser>.Instance.GradeGroup = packet.i32GradeGroup;
			// The notice is shown only when the flag is exactly 1. Grade and group are written
			// either way.
			if (packet.byIsUpGrade == 1)
			{
				GlobalFunc.SetSystemMessage("등급이 태왕으로 올랐습니다! 축하합니다!", GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0L);
			}
		}

		public static void GS_PVP_MAP_ACHIEVE_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_MAP_ACHIEVE_SET_NFY packet = kDeserializePacket.GetPacket<GS_PVP_MAP_ACHIEVE_SET_NFY>();
			global::NDebug.Log("맵달성도 세팅 완료", new object[0]);
			// One achievement record arrives inside the header itself, unlike the list variant
			// below, which reads separate records.
			NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Set_AcheiveData(packet.Map_Achieve_Info);
		}

		public static void GS_PVP_MAP_ACHIEVELIST_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_MAP_ACHIEVELIST_GET_NFY packet = kDeserializePacket.GetPacket<GS_PVP_MAP_ACHIEVELIST_GET_NFY>();
			global::NDebug.Log("map Achieve : {0}", new object[]
			{
				packet.i32TotalCount
			});
			// Reads i32TotalCount trailing records and passes each to the same setter used for
			// single updates. Zero or a negative count reads nothing.
			for (int i = 0; i < packet.i32TotalCount; i++)
			{
				PVP_MAP_ACHIEVE_INFO pkInfo = kDeserializePacket.GetPacket<PVP_MAP_ACHIEVE_INFO>();
				NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Set_AcheiveData(pkInfo);
			}
		}

		public static void GS_COUPON_USE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_COUPON_USE_ACK packet = kDeserializePacket.GetPacket<GS_COUPON_USE_ACK>();
			// A result of 0 is success and shows nothing. Any other value is turned into a System
			// text id and shown as a message.
			if (packet.i32Result != 0)
			{
				int num = 0;
				switch (packet.i32Result)
				{
				case -1:
					num = 417;
					break;
				case -2:
					num = 418;
					break;
				case -3:
					num = 441;
					break;
				case -4:
					num = 442;
					break;
				case -5:
					num = 443;
					break;
				case -6:
					num = 445;
					break;
				case -99:
					num = 444;
					break;
				// Codes not listed share the text id used for -5. For example, -7 shows the same
				// message as -5.
				default:
					num = 443;
					break;
				}
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", num), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			}
		}

		public static void GS_RANKING_EVENT_STATE_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_EVENT_STATE_GET_NFY packet = kDeserializePacket.GetPacket<GS_RANKING_EVENT_STATE_GET_NFY>();
			// The state list is cleared before the records are added, so this message is a full
			// snapshot. The single-record SET notification further down adds without clearing.
			MonoBehaviourSingleTon<RankingEventManager>.Instance.ClearStateInfo();
			for (int i = 0; i < packet.i32Cnt; i++)
			{
				RANKING_EVENT_STATE_INFO pkInfo = kDeserializePacket.GetPacket<RANKING_EVENT_STATE_INFO>();
				MonoBehaviourSingleTon<RankingEventManager>.Instance.AddStateInfo(pkInfo);
			}
		}

		public static void GS_RANKING_EVENT_STATE_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_EVENT_STATE_SET_NFY packet = kDeserializePacket.GetPacket<GS_RANKING_EVENT_STATE_SET_NFY>();
			// Copies the header fields into a state record so the manager receives the same type
			// as in the list reply.
			RANKING_EVENT_STATE_INFO pkInfo = new RANKING_EVENT_STATE_INFO
			{
				i64StartTime = packet.i64StartTime,
				i32EventType = packet.i32EventType,
				i32EventState = packet.i32EventState,
				i64OneCycleStartTime = packet.i64OneCycleStartTime,
				i64NextStartTime = packet.i64NextStartTime
			};
			MonoBehaviourSingleTon<RankingEventManager>.Instance.AddStateInfo(pkInfo);
		}

		public static void GS_RANKING_EVENT_HALLOFFAME_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_EVENT_HALLOFFAME_LIST_GET_ACK packet = kDeserializePacket.GetPacket<GS_RANKING_EVENT_HALLOFFAME_LIST_GET_ACK>();
			// Hall-of-fame data can arrive over several packets. byStart marks the first packet,
			// which deletes the stored list for this event time so the pages that follow rebuild
			// it.
			if (packet.byStart == 1)
			{
				MonoBehaviourSingleTon<RankingEventManager>.Instance.DeleteHalloffameList(packet.i64EventTime);
			}
			for (int i = 0; i < packet.i32Cnt; i++)
			{
				RANKING_EVENT_INFO pkInfo = kDeserializePacket.GetPacket<RANKING_EVENT_INFO>();
				MonoBehaviourSingleTon<RankingEventManager>.Instance.AddHalloffame(pkInfo);
			}
			// Only the last packet, marked by byEnd, hides the spinner and refreshes the open
			// detail dialog. Middle pages just add rows.
			if (packet.byEnd == 1)
			{
				GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
				RankingEventDetailDlg rankingEventDetailDlg = UIFormManager.Instance.FindUIForm<RankingEventDetailDlg>(RankingEventDetailDlg.FORM_NAME);
				if (rankingEventDetailDlg != null)
				{
					rankingEventDetailDlg.RefreshHalloffameList(packet.i64EventTime);
				}
			}
		}

		public static void GS_RANKING_EVENT_TOPRANKING_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_EVENT_TOPRANKING_GET_ACK packet = kDeserializePacket.GetPacket<GS_RANKING_EVENT_TOPRANKING_GET_ACK>();
			// The top ranking is cleared and rebuilt from the records in this reply. The dialog is
			// refreshed only if it is currently found.
			MonoBehaviourSingleTon<RankingEventManager>.Instance.ClearTopRanking();
			for (int i = 0; i < packet.i32Cnt; i++)
			{
				RANKING_EVENT_INFO pkInfo = kDeserializePacket.GetPacket<RANKING_EVENT_INFO>();
				MonoBehaviourSingleTon<RankingEventManager>.Instance.AddTopRanking(pkInfo);
			}
			RankingEventDetailDlg rankingEventDetailDlg = UIFormManager.Instance.FindUIForm<RankingEventDetailDlg>(RankingEventDetailDlg.FORM_NAME);
			if (rankingEventDetailDlg != null)
			{
				rankingEventDetailDlg.RefreshToTalRankList();
			}
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
		}

		public static void GS_RANKING_EVENT_SCORE_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_EVENT_SCORE_GET_NFY packet = kDeserializePacket.GetPacket<GS_RANKING_EVENT_SCORE_GET_NFY>();
			// The GET notification also sets the basic reward. The SET notification below updates
			// only score and start levels and leaves the stored reward untouched.
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetDailyScore(packet.i32Score);
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetStartPalaceLevel(packet.i32StartPalaceLevel);
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetStartPVPLevel(packet.i32StartPVPLevel);
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetBasicReward(packet.i32BasicReward);
		}

		public static void GS_RANKING_EVENT_SCORE_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_EVENT_SCORE_SET_NFY packet = kDeserializePacket.GetPacket<GS_RANKING_EVENT_SCORE_SET_NFY>();
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetDailyScore(packet.i32Score);
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetStartPalaceLevel(packet.i32StartPalaceLevel);
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetStartPVPLevel(packet.i32StartPVPLevel);
		}

		public static void GS_RANKING_EVENT_RANKNG_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_EVENT_RANKNG_GET_ACK packet = kDeserializePacket.GetPacket<GS_RANKING_EVENT_RANKNG_GET_ACK>();
			// The daily and weekly ranks are stored before the spinner that was waiting for this
			// reply is hidden.
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetDailyRanking(packet.i32DailyRanking);
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetWeekRanking(packet.i32WeekRanking);
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
		}

		public static void GS_RANKING_EVENT_PROGRESSION_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_EVENT_PROGRESSION_SET_NFY packet = kDeserializePacket.GetPacket<GS_RANKING_EVENT_PROGRESSION_SET_NFY>();
			// The byte is cast straight to the progression enum.
			MonoBehaviourSingleTon<RankingEventManager>.Instance.SetProgression((RankingEventManager.eEventProgression)packet.byProgression);
		}

		public static void GS_RANKING_EVENT_DATA_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_RANKING_EVENT_DATA_SET_NFY packet = kDeserializePacket.GetPacket<GS_RANKING_EVENT_DATA_SET_NFY>();
			// Records are added without clearing first, so repeated notifications add to the data
			// already stored.
			for (int i = 0; i < packet.i32Cnt; i++)
			{
				RANKING_EVENT_DATA_INFO pkInfo = kDeserializePacket.GetPacket<RANKING_EVENT_DATA_INFO>();
				MonoBehaviourSingleTon<RankingEventManager>.Instance.AddData(pkInfo);
			}
		}

		public static void GS_INTRODUCTION_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INTRODUCTION_SET_ACK packet = kDeserializePacket.GetPacket<GS_INTRODUCTION_SET_ACK>();
			// The introduction is stored and the settings dialog updated only on result 0. Other
			// results leave it unchanged and show no message.
			if (packet.result == 0)
			{
				// TKString.NEWString turns the packet's character field into a string before it is
				// stored.
				NrTSingleton<CUser>.Instance.Introduction = TKString.NEWString(packet.szIntroduction);
				GameSetting_NewDlg gameSetting_NewDlg = UIFormManager.Instance.FindUIForm<GameSetting_NewDlg>(string.Empty);
				if (gameSetting_NewDlg != null)
				{
					gameSetting_NewDlg.UpdateIntroduction();
				}
			}
		}

		public static void GS_INTRODUCTION_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_INTRODUCTION_GET_ACK packet = kDeserializePacket.GetPacket<GS_INTRODUCTION_GET_ACK>();
			GuildMemberNewsDlg guildMemberNewsDlg = UIFormManager.Instance.FindUIForm<GuildMemberNewsDlg>(string.Empty);
			if (guildMemberNewsDlg != null)
			{
				// The fetched introduction goes only to the guild member dialog, tagged with the
				// target UID. It is dropped if that dialog is not found.
				guildMemberNewsDlg.OnReceived_Introduction(packet.targetUID, TKString.NEWString(packet.szIntroduction));
			}
		}

		public static void GS_UPDATE_USER_CASH_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_UPDATE_USER_CASH_NFY packet = kDeserializePacket.GetPacket<GS_UPDATE_USER_CASH_NFY>();
			// The server value overwrites the local cash; nothing is added or subtracted.
			NrTSingleton<CUser>.Instance.Cash = packet.cashNum;
		}

		public static void GS_PVP_TARGET_USERINFO_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_TARGET_USERINFO_GET_ACK packet = kDeserializePacket.GetPacket<GS_PVP_TARGET_USERINFO_GET_ACK>();
			// Gathers the target's grade, match counts and text fields into one info object for
			// the dialog.
			PVP_TARGET_USER_INFO info = new PVP_TARGET_USER_INFO
			{
				i64TargetUID = packet.i64TargetUID,
				i32TargetGrade = packet.i32TargetGrade,
				i32TargetRankTotalCnt = packet.i32TargetRankTotalCnt,
				i32TargetRankWinCnt = packet.i32TargetRankWinCnt,
				i32TargetNormalTotalCnt = packet.i32TargetNormalTotalCnt,
				i32TargetNormalWinCnt = packet.i32TargetNormalWinCnt,
				szTargetNickName = packet.szTargetNickName,
				szTargetGuildName = packet.szTargetGuildName,
				szTargetIntroduction = packet.szTargetIntroduction
			};
			// GetUIForm is used here rather than FindUIForm. Data is set before Open so the dialog
			// has it when it opens.
			PVP_TargetUserInfoDlg pvp_TargetUserInfoDlg = UIFormManager.Instance.GetUIForm<PVP_TargetUserInfoDlg>("PVP_UserInfo2", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (pvp_TargetUserInfoDlg != null)
			{
				pvp_TargetUserInfoDlg.Set_Data(info);
				pvp_TargetUserInfoDlg.Open();
			}
		}

		public static void GS_PVP_TARGET_RECOMMAND_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_TARGET_RECOMMAND_SET_NFY packet = kDeserializePacket.GetPacket<GS_PVP_TARGET_RECOMMAND_SET_NFY>();
			// The button check with id 5 is released before the result is examined, so the button
			// is freed on failure too.
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(5);
			if (packet.i32Result < 0)
			{
				GlobalFunc.SetSystemMessage("실패!", GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				return;
			}
			// When the target is the local user, the three best points are stored and a timed
			// notice is shown instead of the success message.
			if (packet.i64TargetUID == NrTSingleton<CUser>.Instance.UID)
			{
				NrTSingleton<CUser>.Instance.BestTeamWorkPoint = packet.i32BestTeamWorkPoint;
				NrTSingleton<CUser>.Instance.BestTacticsPoint = packet.i32BestTacticsPoint;
				NrTSingleton<CUser>.Instance.BestEnemyPoint = packet.i32BestEnemyPoint;
				string text = NTextManager.Instance.GetText("Notify", 332);
				GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 2000L);
				return;
			}
			GlobalFunc.SetSystemMessage("칭찬을 했습니다!", GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			// GetUserSlotIndex returns -1 when the target is not in the room. Only a found slot is
			// marked as recommended.
			int userSlotIndex = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(packet.i64TargetUID);
			if (userSlotIndex != -1)
			{
				NrTSingleton<CPvproom>.Instance.SetCompleteRecommand(userSlotIndex, true);
			}
			PVP_TargetUserInfoDlg pvp_TargetUserInfoDlg = UIFormManager.Instance.FindUIForm<PVP_TargetUserInfoDlg>("PVP_UserInfo2");
			// The info dialog is completed and closed only if it exists and is visible.
			if (pvp_TargetUserInfoDlg != null && pvp_TargetUserInfoDlg.Visible)
			{
				pvp_TargetUserInfoDlg.OnComplete_Recommand();
				pvp_TargetUserInfoDlg.Close();
			}
		}

		public static void GS_CONQUEST_TARGET_SEARCH_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CONQUEST_TARGET_SEARCH_ACK packet = kDeserializePacket.GetPacket<GS_CONQUEST_TARGET_SEARCH_ACK>();
			// Each error code is checked in its own if, so codes not listed return without a
			// message. -12 and -15 show the same System text.
			if (packet.Result != 0)
			{
				if (packet.Result == -9)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "297", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				}
				if (packet.Result == -12)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "298", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				}
				if (packet.Result == -11)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "299", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				}
				if (packet.Result == -13)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "300", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				}
				if (packet.Result == -14)
				{
					// This code opens a dialog instead of showing a system message.
					UIFormManager.Instance.OpenUIForm<NotMatch_FirstPlaceUserDlg>("NotMatch_FirstPlaceUser", TsLoadRequest.LoadType.None, "UI Root (2D)");
				}
				if (packet.Result == -15)
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "298", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				}
				return;
			}
			// Rice is read before anything else so the cost can be computed against this value
			// afterwards.
			int rice = NrTSingleton<CTerritory>.Instance.GetRice();
			// The header and the deserializer itself are kept in GlobalFunc fields for the battle
			// that runs after the stage change reserved below.
			GlobalFunc.gs_conquest_target_search_ack = packet;
			GlobalFunc.MapVersionHash = packet.MapHash;
			GlobalFunc.battle_mode = "conquest";
			GlobalFunc.battle_packet = kDeserializePacket;
			// The button dialog shows attacker and defender balance score, control point and
			// matching score taken from this reply.
			MPButtonDlg mpbuttonDlg = UIFormManager.Instance.OpenUIForm<MPButtonDlg>("MPButton", TsLoadRequest.LoadType.None, "UI Root (2D)");
			mpbuttonDlg.SetActiveUserInfo(true);
			mpbuttonDlg.SetUserInfo(MPButtonDlg.eUserType.UT_ATTACKER, packet.AttackBalanceScore, packet.AttackFootControlPoint, packet.AttackerMatchingScore);
			mpbuttonDlg.SetUserInfo(MPButtonDlg.eUserType.UT_DEFENSE, packet.DefenseBalanceScore, packet.DefenseFootControlPoint, packet.DefenseMatchingScore);
			global::Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new SimBattleStage(true));
			// The consume event fires only when the difference is positive and is sent as a
			// negative amount. For example, rice 1000 and SearchOwnerCostSub_TotalRice 300 send
			// -700.
			if (0 < rice - packet.SearchOwnerCostSub_TotalRice)
			{
				NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "consume", (long)(-(long)(rice - packet.SearchOwnerCostSub_TotalRice)));
			}
		}

		public static void GS_CONQUEST_RESULT_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CONQUEST_RESULT_SET_ACK packet = kDeserializePacket.GetPacket<GS_CONQUEST_RESULT_SET_ACK>();
			global::NDebug.Log("GS_CONQUEST_RESULT_SET_ACK DestroyPercent = {0}", new object[]
			{
				packet.DestroyPercent
			});
			// Without a battle room the handler returns before the spinner is hidden or any state
			// changes.
			if (SimBattleStage.battleRoom == null)
			{
				return;
			}
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
			// A negative result returns after hiding the spinner. It shows no result dialog and
			// applies no rice or inventory changes.
			if (packet.Result < 0)
			{
				return;
			}
			// Rice is read before SetRice further down, so the later difference measures what this
			// battle added.
			int rice = NrTSingleton<CTerritory>.Instance.GetRice();
			List<UsedUnitData> list = new List<UsedUnitData>();
			// Always scans 30 fixed slots of the four parallel used-unit arrays, keeping only
			// slots whose kind is positive.
			for (int i = 0; i < 30; i++)
			{
				if (0 < packet.UsedUnitKind[i])
				{
					UsedUnitData usedUnitData = new UsedUnitData();
					usedUnitData._unitKind = packet.UsedUnitKind[i];
					usedUnitData._unitCnt = packet.UsedUnitCnt[i];
					usedUnitData._unitLevel = packet.UsedUnitLevel[i];
					usedUnitData._unitType = packet.UsedUnitType[i];
					list.Add(usedUnitData);
				}
			}
			List<UsedItemData> list2 = new List<UsedItemData>();
			// Item slots are bounded by the kind array's length. The level and num arrays must be
			// at least as long. Slots with kind 0 are skipped.
			for (int j = 0; j < packet.offense_used_item_kind.Length; j++)
			{
				UsedItemData usedItemData = new UsedItemData();
				if (packet.offense_used_item_kind[j] != 0)
				{
					usedItemData.itemkind = packet.offense_used_item_kind[j];
					usedItemData.itemlevel = packet.offense_used_item_level[j];
					usedItemData.itemnum = packet.offense_used_item_num[j];
					list2.Add(usedItemData);
				}
			}
			BattleResultDlg battleResultDlg = UIFormManager.Instance.GetUIForm<BattleResultDlg>("BattleResultPanel_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != battleResultDlg)
			{
				BattleResultDlg.UIInfo uiinfo = new BattleResultDlg.UIInfo();
				uiinfo.DestroyRate = packet.DestroyPercent;
				uiinfo.GetScore = packet.UpdateScore;
				uiinfo.GetRice = packet.AddRice;
				uiinfo.TotalRice = packet.TargetRice;
				uiinfo.UsedUnitData = list;
				uiinfo.UsedItemData = list2;
				// Every section flag is switched on, and IsConquest marks this as a conquest
				// result.
				uiinfo.IsShowDestroyRate = true;
				uiinfo.IsShowScore = true;
				uiinfo.IsShowGetRice = true;
				uiinfo.IsShowGetTree = true;
				uiinfo.IsShowUsedResource = true;
				uiinfo.IsShowUsedUnit = true;
				uiinfo.IsConquest = true;
				// The dialog is reset before the new info is applied so values from an earlier
				// battle do not remain.
				battleResultDlg.ResetAndInitValue();
				battleResultDlg.SetAndActionUI(uiinfo);
				// Below 100 percent the dialog opens directly. At 100 or more, display goes
				// through BattleResultDlgManager instead.
				if (packet.DestroyPercent < 100)
				{
					battleResultDlg.Open();
				}
				else
				{
					NrTSingleton<BattleResultDlgManager>.Instance.ShowBattleResultDlg(false);
				}
			}
			// A positive result stops after the result display. Rice and inventory are applied
			// only for result 0.
			if (packet.Result > 0)
			{
				return;
			}
			NrTSingleton<CTerritory>.Instance.SetRice(packet.TotalRice, null, true);
			// The inventory is cleared and rebuilt from ItemNum trailing ITEM_INFO records, so the
			// reply is a full snapshot. ItemNum 0 leaves it empty.
			NrTSingleton<global::Inventory>.Instance.Clear();
			for (int k = 0; k < packet.ItemNum; k++)
			{
				ITEM_INFO pkInfo = kDeserializePacket.GetPacket<ITEM_INFO>();
				NrTSingleton<global::Inventory>.Instance.SetItem(pkInfo.ItemKind, pkInfo.ItemLevel, pkInfo.ItemNum);
			}
			// Guide conditions are checked after rice and inventory are updated, so they see the
			// new values.
			NrTSingleton<global::NpcGuide>.Instance.CheckCondition();
			if (global::SimBattleStage.simulator.FrameHashLogger.active)
			{
				string nofile = string.Empty;
				global::MPLOG.Log("SAVE -------- REPLAY!", new object[0]);
				if (packet.SIMULATEVALID == 0 && GlobalFunc.IsDev())
				{
					GlobalFunc.FTPUpload("ftp://replay-upload.example/", "FTP_USER", "FTP_PASSWORD", nofile);
				}
			}
			// The inflow event fires only on a gain. For example, old rice 500 and TotalRice 800
			// send an inflow of 300.
			if (packet.Result == 0 && 0 < packet.TotalRice - rice)
			{
				NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "inflow", (long)(packet.TotalRice - rice));
			}
			// The target's current plunder gold and destroy percent are recorded against the
			// defender's UID.
			NrTSingleton<ConquestWorker>.Instance.SetTargetInfoUpdate(packet.i64DefenserUID, packet.i32PlunderGold_Cur, packet.i32DestroyPercent_Cur);
		}

		public static void GS_CONQUEST_TARGET_MAXGOLD_SET_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_CONQUEST_TARGET_MAXGOLD_SET_NFY packet = kDeserializePacket.GetPacket<GS_CONQUEST_TARGET_MAXGOLD_SET_NFY>();
			// Only stores the maximum gold for the given target UID in ConquestWorker.
			NrTSingleton<ConquestWorker>.Instance.SetTargetMaxGold(packet.i64TargetUID, packet.i32MaxGold);
		}

		public static void GS_NEWGUILD_CREATE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_CREATE_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_CREATE_ACK>();
			// The guild name is converted up front because the success message needs it.
			string text = TKString.NEWString(packet.strGuildName);
			switch (packet.i32Result)
			{
			case 0:
			{
				string text2 = NTextManager.Instance.GetText("Notify", "161", string.Empty);
				string text3 = string.Empty;
				// Notify text 161 and the guild name are passed to ReplaceParam under the key
				// "param", and the resulting message is built into text3.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text3, new object[]
				{
					text2,
					"param",
					text
				});
				GlobalFunc.SetSystemMessage(text3, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				// On success the creation form is closed and the guild dialog, if found, is told
				// the guild now exists.
				UIFormManager.Instance.CloseUIForm("GuildOpen_New");
				GuildDlg guildDlg = UIFormManager.Instance.FindUIForm<GuildDlg>("Guild_New4");
				if (guildDlg != null)
				{
					guildDlg.OnReceived_GuildCreated();
				}
				break;
			}
			// Result 1 is ignored with no message.
			case 1:
				break;
			default:
				// -50 gets its own message. Among the other failures only -20, -5 and -30 show a
				// message, and any other code is silent.
				if (packet.i32Result != -50)
				{
					switch (packet.i32Result)
					{
					case -20:
					{
						string text4 = NTextManager.Instance.GetText("Notify", "170", string.Empty);
						GlobalFunc.SetSystemMessage(text4, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
						break;
					}
					case -5:
					{
						string text5 = NTextManager.Instance.GetText("Notify", "162", string.Empty);
						GlobalFunc.SetSystemMessage(text5, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
						break;
					}
					case -30:
					{
						string text6 = NTextManager.Instance.GetText("Notify", "171", string.Empty);
						GlobalFunc.SetSystemMessage(text6, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
						break;
					}
					}
				}
				else
				{
					string text7 = NTextManager.Instance.GetText("Notify", "172", string.Empty);
					GlobalFunc.SetSystemMessage(text7, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				}
				break;
			}
		}

		public static void GS_NEWGUILD_DELETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_DELETE_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_DELETE_ACK>();
			switch (packet.i32Result)
			{
			case 0:
			{
				// The guild data is cleared, then Leave is called. After that the guild forms are
				// closed and the chat list is cleared, so no guild view is left open.
				NrTSingleton<NewGuildManager>.Instance.Clear();
				NrTSingleton<NewGuildManager>.Instance.Leave();
				string text = NTextManager.Instance.GetText("Notify", "163", string.Empty);
				GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				UIFormManager.Instance.CloseUIForm("Guild_New4");
				UIFormManager.Instance.CloseUIForm("Guild_MemberNews2");
				ChatManager.Instance.ClearChatList();
				break;
			}
			// Result 1 only shows a message. Other non-zero codes do nothing.
			case 1:
			{
				string text2 = NTextManager.Instance.GetText("Notify", "164", string.Empty);
				GlobalFunc.SetSystemMessage(text2, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				break;
			}
			}
		}

		public static void GS_NEWGUILD_UPDATE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_NEWGUILD_UPDATE_ACK packet = kDeserializePacket.GetPacket<GS_NEWGUILD_UPDATE_ACK>();
			if (packet.i32Result == 0)
			{
				string szGuildMessage = TKString.NEWString(packet.strGuildMessage);
				string szRecruitMessage = TKString.NEWString(packet.szRecruitMessage);
				// isRecruit is treated as true when positive. The manager is updated before the
				// dialog is notified.
				NrTSingleton<NewGuildManager>.Instance.ChangeGuildMessage(szGuildMessage, packet.isRecruit > 0, szRecruitMessage);
				GuildDlg guildDlg = UIFormManager.Instance.FindUIForm<GuildDlg>("Guild_New4");
				if (guildDlg != null)
				{
					guildDlg.OnReceived_GuildMessage(packet);
				}
			}
			else
			{
				// 6003 and 6004 show their own messages. Every non-zero result then tells the
				// guild dialog, if found, that recruiting is disabled.
				if (packet.i32Result == 6003)
				{
					string text = NTextManager.Instance.GetText("Notify", "228", string.Empty);
					GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				}
				else if (packet.i32Result == 6004)
				{
					string text2 = NTextManager.Instance.GetText("Notify", "229", string.Empty);
					GlobalFunc.SetSystemMessage(text2, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
				}
				GuildDlg guildDlg2 = UIFormManager.Instance.FindUIForm<GuildDlg>("Guild_New4");
				if (guildDlg2 != null)
				{
					guildDlg2.OnReceived_RecruitDisabled();
				}
			}
		}
	}
}

/*
 * Handles server messages for plunder rankings, guild items, PvP map rewards and seasons,
 * conquest, and the siege guild battle flow. Each handler reads a fixed header from the
 * deserializer, then reads any repeated records from the same stream, because every GetPacket call
 * consumes the bytes that follow. The results go into shared singleton managers, the territory and
 * the user, and open dialogs are refreshed. The siege battle state notice sends follow-up requests
 * whose replies arrive at the matching-info and reward-check handlers further down.
 */
using System;
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using PROTOCOL.GAME;


namespace PROTOCOL
{
  internal partial class NrReceiveGame
  {
    /// <summary>
    /// Registers each guild item listed in the packet. When the player is visiting another
    /// territory, it also spawns the item objects under the base object of building 48 of the
    /// visited territory.
    /// </summary>
    public static void GS_GUILDITEM_SET_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_GUILDITEM_SET_NFY g_GUILDITEM_SET_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GUILDITEM_SET_NFY>();
		
		// i32Cnt GUILDITEM_INFO records follow the header, so the loop must read exactly that many
		// to stay aligned with the stream; a count of 0 reads nothing.
		for (int i = 0; i < g_GUILDITEM_SET_NFY.i32Cnt; i++)
		{
			PROTOCOL.COMMON.GUILDITEM_INFO guilditem_Info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.GUILDITEM_INFO>();
			
			GuildItemManager.Instance.Add(guilditem_Info);
		}
		
		if(NrTSingleton<CUser>.Instance.IsVisit == true)
		{
			CTerritoryBuilding DestroyMarket = NrTSingleton<CVisitTerritory>.Instance.GetBuilding(48);

			// By this point the items are already in GuildItemManager, so an early return only
			// skips spawning their objects, not registering them.
			if(DestroyMarket == null)
			{
				UnityEngine.Debug.LogError("GuildItem Create Error Market Is NULL");

				return;
			}

			GuildItemManager.Instance.CreateItemObject(NrTSingleton<CVisitTerritory>.Instance.UID, DestroyMarket.buildingObj.baseGO);
		}
	}

	/// <summary>
	/// Stores the new plunder grade and queues a news entry. A promotion produces a ranking-reset
	/// entry; any other byIsPromotion value produces a plain ranking-change entry.
	/// </summary>
	public static void GS_PLUNDER_GRADE_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PLUNDER_GRADE_UPDATE_NFY g_LIBERATION_GRADE_UPDATE_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PLUNDER_GRADE_UPDATE_NFY>();
		
		NrTSingleton<CUser>.Instance.Plunder_Grade = g_LIBERATION_GRADE_UPDATE_NFY.i32Grade;

		if(g_LIBERATION_GRADE_UPDATE_NFY.byIsPromotion == 1)
		{
			NrRankingGroupInfo kRankingGroup = NrTSingleton<TableRankingGroupInfo>.Instance.Get(g_LIBERATION_GRADE_UPDATE_NFY.i32Grade);

			// When the ranking table has no row for the grade, both the name and the sprite fall
			// back to empty strings instead of dereferencing null.
			string OldRankingName			= kRankingGroup != null ? NrTSingleton<RankingManager>.Instance.GetRankingName(NrTSingleton<CUser>.Instance.Plunder_Grade) : string.Empty;
			string OldSprite				= kRankingGroup != null ? kRankingGroup.SPRITENAME : string.Empty;

			string NewRankingName			= string.Empty;
			string NewSprites				= string.Empty;

			NrTSingleton<NewsManager>.Instance.Add(new News_RankingReset(OldRankingName, OldSprite, NewRankingName, NewSprites));
		}
		else
		{
			NrTSingleton<NewsManager>.Instance.Add(new News_RankingChange());
		}
	}

	/// <summary>
	/// Rebuilds the plunder ranking list from scratch, so a reply with i32TotalCnt 0 leaves an
	/// empty list rather than stale entries.
	/// </summary>
	public static void GS_PLUNDER_RANKING_GET_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PLUNDER_RANKING_GET_ACK g_PLUNDER_RANKING_GET_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PLUNDER_RANKING_GET_ACK>();

		// Clearing must come before the loop, because SetPlunderRankingInfo adds onto whatever the
		// list already holds.
		NrTSingleton<RankingManager>.Instance.GetPlunderRankingData().DataClear();

		for(int i = 0; i < g_PLUNDER_RANKING_GET_ACK.i32TotalCnt; i++)
		{
			PROTOCOL.COMMON.PLUNDER_RANGKING_INFO RankingInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.PLUNDER_RANGKING_INFO>();

			NrTSingleton<RankingManager>.Instance.GetPlunderRankingData().SetPlunderRankingInfo(RankingInfo);
		}
		// The ranking-change check runs only after the whole list is loaded, so it sees the
		// complete new data.
		if(g_PLUNDER_RANKING_GET_ACK.byChangeCheck == 1)
		{
			NrTSingleton<RankingManager>.Instance.ChangeRankingCheck();
		}
		
		// The local player's rank is looked up in the list that was just filled, so this call has
		// to follow the loop.
		NrTSingleton<RankingManager>.Instance.SetRankingPlayerPrefs
		(
			NrTSingleton<RankingManager>.Instance.GetRanking(NrTSingleton<CUser>.Instance.UID)
		);

		RankingDlg kDlg = UIFormManager.Instance.FindUIForm<RankingDlg>("Ranking_New_New");
		// The dialog is refreshed only if it is already open; otherwise the data waits in
		// RankingManager for it.
		if(kDlg != null) kDlg.PlunderRankingUpdate(1);
		
		// Hides the spinner shown while the ranking request was pending, after all data and UI
		// updates are done.
		GlobalFunc.ShowLoadingSpin(false);
	}
	
	/// <summary>
	/// Stores the new siege battle state first, then acts on the states that need a follow-up. A
	/// SET state clears the matching. A REWARD state asks the server for matching info, which
	/// arrives at GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK. A REWARD_START state asks for a reward
	/// check, which arrives at GS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK. Other states are only stored.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_SET_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_SET_NFY siegeguildbattle_set_nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_SET_NFY>();
		
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.SetState(siegeguildbattle_set_nfy.byState);
		
		if(siegeguildbattle_set_nfy.byState == (byte)SiegeGuildBattleManager.eSTATE_TYPE.STATE_TYPE_SET)
		{
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.ClearMatchingStart();
		}
		else if(siegeguildbattle_set_nfy.byState == (byte)SiegeGuildBattleManager.eSTATE_TYPE.STATE_TYPE_REWARD)
		{
			PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_REQ packet = new PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_REQ();

			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_REQ, packet);
		}
		else if(siegeguildbattle_set_nfy.byState == (byte)SiegeGuildBattleManager.eSTATE_TYPE.STATE_TYPE_REWARD_START)
		{
			PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARD_CHECK_REQ packet = new PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARD_CHECK_REQ();
			
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_SIEGEGUILDBATTLE_REWARD_CHECK_REQ, packet);
		}
	}

	/// <summary>
	/// Only a result of 0 resets the manager and posts the notice that siege battle initialization
	/// is complete; any other result is ignored without a message.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_INIT_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_INIT_NFY siegeguildbattle_init_nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_INIT_NFY>();
		
		if(siegeguildbattle_init_nfy.i32Result == 0)
		{
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.OnRecv_GS_SIEGEGUILDBATTLE_INIT_NFY();
			
			GlobalFunc.SetSystemMessage("공성 대전 초기화 완료!!", GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
		}
	}



	/// <summary>
	/// Passes every achievement record that follows the header to UsemapAchieveManager, reading
	/// i32TotalCount records in order.
	/// </summary>
	public static void GS_PVP_USEMAP_ACHIEVELIST_GET_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PVP_USEMAP_ACHIEVELIST_GET_NFY GS_PVP_USEMAP_ACHIEVELIST_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_USEMAP_ACHIEVELIST_GET_NFY>();

		// 도전과제 
		for(int i = 0; i < GS_PVP_USEMAP_ACHIEVELIST_NFY.i32TotalCount; i++)
		{
			PROTOCOL.COMMON.PVP_USEMAP_ACHIEVE_INFO AchiveInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.PVP_USEMAP_ACHIEVE_INFO>();

			NrTSingleton<UsemapAchieveManager>.Instance.Set_AcheiveData(AchiveInfo);
		}
	}

	/// <summary>
	/// Routes each map reward record by battle type. Event maps go to the use-map manager without a
	/// battle type. Every other type goes to the normal-map manager, which also receives the battle
	/// type.
	/// </summary>
	public static void GS_PVP_MAP_REWARD_LIST_GET_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PVP_MAP_REWARD_LIST_GET_NFY GS_PVP_MAP_REWARD_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_MAP_REWARD_LIST_GET_NFY>();

		// 보상 내용
		for(int i = 0; i < GS_PVP_MAP_REWARD_NFY.i32TotalCount; i++)
		{
			PROTOCOL.COMMON.PVP_MAP_REWARD_INFO RewardInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.PVP_MAP_REWARD_INFO>();

			// 전용맵
			if(RewardInfo.byBattleType == (byte)ContentsMode.PVP_EVENTMAP)
			{
				NrTSingleton<UsemapAchieveManager>.Instance.Set_UsemapReward_Data(RewardInfo.i32MapKind, RewardInfo.byRewardType, RewardInfo.byIsComplete);
			}
			// 일반맵
			else
			{
				NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Set_NormalReward_Data(RewardInfo.i32MapKind, RewardInfo.byRewardType, RewardInfo.byBattleType, RewardInfo.byIsComplete);
			}
		}
	}

	/// <summary>
	/// Replaces the stored opponent for the siege battle. It sets the target guild's name and
	/// score, clears the old member list and adds i32TargetUserCnt member records, each tagged with
	/// the single target guild ID from the header.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK siegeguildbattle_matchinginfo_get_ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK>();
		
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.SetTargetGuildName(TKString.NEWString(siegeguildbattle_matchinginfo_get_ack.strGuildName));
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.SetTargetSiegeBattleScore(siegeguildbattle_matchinginfo_get_ack.i32SiegeBattleSocre);
		
		// The clear sits between the header fields and the loop, so repeated replies replace the
		// member list instead of appending duplicates.
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.ClearMathcingInfoList();

		for(int i = 0; i < siegeguildbattle_matchinginfo_get_ack.i32TargetUserCnt; i++)
		{
			PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO siegeguildbattle_mathcing_target_info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO>();

			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddMatchingUserList(siegeguildbattle_matchinginfo_get_ack.i64TargetGuildID, siegeguildbattle_mathcing_target_info);
		}
		
		// Runs only after the full member list is stored, so the notice check sees the final list.
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckNoitice();
	}
	
	/// <summary>
	/// The packet body is read to consume it, but none of its fields are used; the target guild is
	/// dropped regardless.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_GUILDDELETE_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_GUILDDELETE_NFY siegeguildbattle_guilddelete_nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_GUILDDELETE_NFY>();
		
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.DeleteTargetGuild();
	}
	
	public static void GS_SIEGEGUILDBATTLE_GUILDMEMBER_LEAVE_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_GUILDMEMBER_LEAVE_NFY siegeguildbattle_guildmember_leave_nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_GUILDMEMBER_LEAVE_NFY>();
		
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.LeaveUser(siegeguildbattle_guildmember_leave_nfy.i64LeaveUID);
	}
	
	/// <summary>
	/// Answers a search for a siege battle target. On failure it shows a message for known codes
	/// and stops. On success it counts an attack achievement, applies the new gold total, stores
	/// the packet for the battle, shows both sides' scores and reserves a move to the simulated
	/// battle stage.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK siegeguildbattle_target_search_ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK>();
		
		// Each failure code maps to one reaction. -9, -11 and -13 show their own texts. -12 and
		// -15 share the same text. -14 opens the first-place dialog. Any other nonzero code
		// returns with no message.
		if(siegeguildbattle_target_search_ack.Result != 0)
		{
			if(siegeguildbattle_target_search_ack.Result == -9)//어택타입이 아님
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "297"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
			}

			if(siegeguildbattle_target_search_ack.Result == -12)//골드 없음
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "298"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
			}

			if(siegeguildbattle_target_search_ack.Result == -11)//잘못된 타입
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "299"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
			}

			if(siegeguildbattle_target_search_ack.Result == -13)//상대 선정이 안된상태
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "300"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
			}

			if(siegeguildbattle_target_search_ack.Result == -14)//상대가 1위
			{
				UIFormManager.Instance.OpenUIForm<NotMatch_FirstPlaceUserDlg>("NotMatch_FirstPlaceUser", TsLoadRequest.LoadType.None, "UI Root (2D)");
			}

			if(siegeguildbattle_target_search_ack.Result == -15)//적용 예산 생산 없음 
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "298"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
			}

			return;
		}

		NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.ATTACK_COUNT, 1);

		// The old gold is read before SetRice overwrites it.
		int oldGold = NrTSingleton<CTerritory>.Instance.GetRice();
			
		// SearchOwnerCostSub_TotalRice is applied as the new absolute total, not subtracted here.
		NrTSingleton<CTerritory>.Instance.SetRice(siegeguildbattle_target_search_ack.SearchOwnerCostSub_TotalRice);
		
		// These globals carry the search result, the map hash and the still-unread deserializer to
		// whatever runs the battle once the stage changes, so they must be set before
		// ReserveMoveStage.
		GlobalFunc.gs_siegeguildbattle_target_search_ack = siegeguildbattle_target_search_ack;
		GlobalFunc.MapVersionHash		= siegeguildbattle_target_search_ack.MapHash;

		GlobalFunc.battle_mode = "siege_guildbattle";
		GlobalFunc.battle_packet = kDeserializePacket;

		var buttons = UIFormManager.Instance.OpenUIForm<MPButtonDlg>("MPButton", TsLoadRequest.LoadType.None, "UI Root (2D)");
		buttons.SetActiveUserInfo(true);
		// The attacker and defender rows are filled from mirrored fields of the same packet:
		// balance score, foot control point and matching score.
		buttons.SetUserInfo(MPButtonDlg.eUserType.UT_ATTACKER, 
		                    siegeguildbattle_target_search_ack.AttackBalanceScore, 
		                    siegeguildbattle_target_search_ack.AttackFootControlPoint,
		                    siegeguildbattle_target_search_ack.AttackerMatchingScore);
		buttons.SetUserInfo(MPButtonDlg.eUserType.UT_DEFENSE, 
		                    siegeguildbattle_target_search_ack.DefenseBalanceScore,
		                    siegeguildbattle_target_search_ack.DefenseFootControlPoint,
		                    siegeguildbattle_target_search_ack.DefenseMatchingScore);

		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new SimBattleStage(true));

		int newGold = oldGold - (int)siegeguildbattle_target_search_ack.SearchOwnerCostSub_TotalRice;

		if (0 < newGold)
		{
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "consume", (long)-newGold);
		}
	}

	/// <summary>
	/// Handles the server's verdict on a finished siege battle. It builds the used-unit and
	/// used-item lists for the result dialog, may save a replay, and refreshes the inventory only
	/// when Result is 0. A positive Result only clears battle records, and a negative Result
	/// returns after hiding the spinner.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_RESULT_SET_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_SET_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_SET_ACK>();

		NDebug.Log("GS_SIEGEGUILDBATTLE_RESULT_SET_ACK DestroyPercent = {0}", ack.DestroyPercent);

        // Without a live battle room there is nothing to show the result for. This return comes
        // before the spinner is hidden, so the spinner stays up in that case.
        if (SimBattleStage.battleRoom == null)
            return;

        GlobalFunc.ShowLoadingSpin(false);

		if(ack.Result < 0)
		{
			return;
		}

		int oldGold = NrTSingleton<CTerritory>.Instance.GetRice();

		List<global::UsedUnitData> usedUnitData = new List<global::UsedUnitData>();

		// The unit arrays have 30 fixed slots. Slots whose kind is 0 or negative are empty and are
		// skipped; for example, kinds {101, 0, 205, 0, …} produce two entries.
		for (int i = 0; i < 30; ++i)
		{
			if (0 >= ack.UsedUnitKind[i]) 
				continue;

			global::UsedUnitData unitData = new global::UsedUnitData();
			unitData._unitKind = (int)ack.UsedUnitKind[i];
			unitData._unitCnt = (int)ack.UsedUnitCnt[i];
			unitData._unitLevel = (int)ack.UsedUnitLevel[i];
			unitData._unitType = (byte)ack.UsedUnitType[i];

			usedUnitData.Add(unitData);
		}

		List<global::UsedItemData> usedItemData = new List<global::UsedItemData>();

		// The item arrays are walked to their actual length, and kind 0 marks an unused slot.
		for (int i = 0; i < ack.offense_used_item_kind.Length; i++)
		{
			global::UsedItemData itemData = new global::UsedItemData();
			if (ack.offense_used_item_kind[i] == 0) continue;
			itemData.itemkind = (int)ack.offense_used_item_kind[i];
			itemData.itemlevel = (int)ack.offense_used_item_level[i];
			itemData.itemnum = (int)ack.offense_used_item_num[i];

			usedItemData.Add(itemData);
		}

		// The whole dialog block is skipped if the form cannot be obtained, but the replay and
		// inventory steps below still run.
		BattleResultDlg dlg = UIFormManager.Instance.GetUIForm<BattleResultDlg>("BattleResultPanel_New5", "UI Root (2D)");
		if (null != dlg)
		{
			var info = new BattleResultDlg.UIInfo();
			info.DestroyRate = ack.DestroyPercent;
			info.UsedUnitData = usedUnitData;
			info.UsedItemData = usedItemData;
			info.GetRice = ack.AddRice;
			info.IsShowDestroyRate = true;
			info.IsShowScore = true;
			info.IsShowGetRice = true;
			info.IsShowGetTree = true;
			info.IsShowUsedResource = true;
			info.IsShowUsedUnit = true;

			// The dialog is reset before it is filled so values from a previous battle do not
			// carry over.
			dlg.ResetAndInitValue();
			dlg.SetAndActionUI(info);

			// A destruction rate below 100 opens the dialog directly. At 100 the display goes
			// through BattleResultDlgManager with false instead.
			if (ack.DestroyPercent < 100)
			{
				dlg.Open();
			}
			else
			{
				NrTSingleton<BattleResultDlgManager>.Instance.ShowBattleResultDlg(false);
			}
		}

		string path = string.Empty;
		// A replay is written only while the frame hash logger is active, and each battle's
		// PlunderID gives it its own file. Otherwise path stays empty.
		if (SimBattleStage.simulator.FrameHashLogger.active)
		{
            MPLOG.Log("SAVE -------- REPLAY!");

			path = string.Format("{0}/SimDbgLog/replay_{1}.json", UnityEngine.Application.persistentDataPath, ack.PlunderID);
			SimBattleStage.simulator.SaveReplay(path, SimBattleStage.battleRoom.MapUnique);
		}

		// A positive Result is a non-zero ending: battle records are cleared and the method
		// returns before the inventory is rebuilt. A dev build also uploads the replay file.
		if (0 < ack.Result)
		{
            NrTSingleton<BattleRecordManager>.Instance.clear();

			if( GlobalFunc.IsDev() )
			{
				GlobalFunc.FTPUpload("ftp://uploads.example/", "FTP_USER", "FTP_PASSWORD", path);
			}
			return;
		}
		// success ended
		NrTSingleton<Inventory>.Instance.Clear();
		// The inventory is cleared and then rebuilt from ItemNum ITEM_INFO records that follow the
		// header, so it ends up matching the server exactly.
		for (int ix = 0; ix < ack.ItemNum; ++ix)
		{
			PROTOCOL.COMMON.ITEM_INFO inv = kDeserializePacket.GetPacket<PROTOCOL.COMMON.ITEM_INFO>();
			NrTSingleton<Inventory>.Instance.SetItem(inv.ItemKind, inv.ItemLevel, inv.ItemNum);
		}

		NrTSingleton<NpcGuide>.Instance.CheckCondition();

        NrTSingleton<BattleRecordManager>.Instance.clear();
	}
	
	/// <summary>
	/// Result 1 records the new battle in the manager and, if a simulator exists, queues a start
	/// message stamped with the server's frame so the start lines up with the simulation. Result 0
	/// shows a message box whose button returns to the territory stage. Other results do nothing.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_START_BATTLE_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_START_BATTLE_ACK eGS_SIEGEGUILDBATTLE_START_BATTLE_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_START_BATTLE_ACK>();
	
		if(eGS_SIEGEGUILDBATTLE_START_BATTLE_ACK.i32Result == 1)
		{
			// The battle entry is copied field by field from the ack into the same record type
			// that the battle-info list uses.
			PROTOCOL.COMMON.SIEGEGUILDBATTL_BATTLE_INFO siegeguildbattle_battle_info = new PROTOCOL.COMMON.SIEGEGUILDBATTL_BATTLE_INFO();
			
			siegeguildbattle_battle_info.i64BattleID = eGS_SIEGEGUILDBATTLE_START_BATTLE_ACK.i64BattleID;
			siegeguildbattle_battle_info.i64OffenserUID = eGS_SIEGEGUILDBATTLE_START_BATTLE_ACK.i64OffenserUID;
			siegeguildbattle_battle_info.i64DefenserUID = eGS_SIEGEGUILDBATTLE_START_BATTLE_ACK.i64DefenserUID;
			siegeguildbattle_battle_info.szOffenserNickName = eGS_SIEGEGUILDBATTLE_START_BATTLE_ACK.OffenserNickName;
			siegeguildbattle_battle_info.szDefenserNickName = eGS_SIEGEGUILDBATTLE_START_BATTLE_ACK.DefenserNickName;
			
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddBattleList(siegeguildbattle_battle_info);

			if (null != SimBattleStage.simulator)
				SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgSiegeGuildStartBattle(eGS_SIEGEGUILDBATTLE_START_BATTLE_ACK.i32Frame));
		}
		else if(eGS_SIEGEGUILDBATTLE_START_BATTLE_ACK.i32Result == 0)
		{
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, new global::ButtnEventDelegate(GlobalFunc.MoveTerritoryStage), null, NTextManager.Instance.GetText("interface", "1813"), NTextManager.Instance.GetText("interface", "1812", ""));
		}
	}
	
	/// <summary>
	/// Replaces the list of running siege battles with the i32Cnt records that follow, clearing
	/// first so ended battles do not linger.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_BATTLE_INFO_GET_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_BATTLE_INFO_GET_NFY eGS_SIEGEGUILDBATTLE_BATTLE_INFO_GET_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_BATTLE_INFO_GET_NFY>();
		
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.ClearBattleInfoList();
		 
		for(int i = 0; i < eGS_SIEGEGUILDBATTLE_BATTLE_INFO_GET_NFY.i32Cnt; i++)
		{
			PROTOCOL.COMMON.SIEGEGUILDBATTL_BATTLE_INFO SiegeGuildProgressInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.SIEGEGUILDBATTL_BATTLE_INFO>();
			
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddBattleList(SiegeGuildProgressInfo);
		}
		
	}
	
	/// <summary>
	/// Appends one battle result. If the player's own guild was the defender, the target score is
	/// also updated to the daily siege battle score from that result.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_RESULT_SET_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_SET_NFY eGS_SIEGEGUILDBATTLE_RESULT_SET_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_SET_NFY>();
		
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddResult(eGS_SIEGEGUILDBATTLE_RESULT_SET_NFY.tInfo);
		
		if(global::NrTSingleton<global::NewGuildManager>.Instance.GetGuildID() == eGS_SIEGEGUILDBATTLE_RESULT_SET_NFY.tInfo.i64DefenserGuildID)
		{
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.SetTargetSiegeBattleScore(eGS_SIEGEGUILDBATTLE_RESULT_SET_NFY.tInfo.i32DailySiegeGuildBattleScore);
		}
	}
	
	/// <summary>
	/// Replaces the stored result list with i64Cnt records read in order from the stream.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY eGS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY>();
		
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.ClearResultList();
		 
		for(int i = 0; i < eGS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY.i64Cnt; i++)
		{
			PROTOCOL.COMMON.SIEGEGUILDBATTLE_RESULT_INFO SiegeGuildResultInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.SIEGEGUILDBATTLE_RESULT_INFO>();
			
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.AddResultList(SiegeGuildResultInfo);
		}
	}

	/// <summary>
	/// Completes a PvP map achievement reward. It unlocks the reward button, then on success
	/// applies the new exploit and cash totals, updates the right achievement manager, and
	/// refreshes the dialogs that are open.
	/// </summary>
	public static void GS_PVP_MAP_ACHIEVE_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PVP_MAP_ACHIEVE_COMPLETE_ACK GS_PVP_MAP_ACHIEVE_COMPLETE_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_MAP_ACHIEVE_COMPLETE_ACK>();

		// The button is released before the result check, so it becomes usable again even when the
		// reward fails.
		NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck((int)PVP_ButtonManager.PvP_BtnType.REWARD_CHECK);

		if(GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.i32Result < 0)
		{
			GlobalFunc.SetSystemMessage("보상이 실패했습니다", GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);

			return;
		}

		// Exploit and Cash are overwritten with the server's totals, not adjusted by a delta.
		NrTSingleton<CUser>.Instance.Exploit = GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.i32Exploit;
		NrTSingleton<CUser>.Instance.Cash = GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.i32Cash;

		GlobalFunc.SetSystemMessage("보상을 획득했습니다", GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);

		// The battle type selects the branch here and again for the dialog callback below, keeping
		// the manager and the UI row in step.
		bool isUsemap = GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.byBattleType == (byte)ContentsMode.PVP_EVENTMAP;

		if(isUsemap == true)
		{
			NrTSingleton<UsemapAchieveManager>.Instance.Set_UsemapReward_Data
			(
				GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.i32UsemapKind,
				GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.byRewardType,
				GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.byIsComplete
			);
		}
		else
		{
			NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Set_NormalReward_Data
			(
				GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.i32UsemapKind,
				GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.byRewardType,
				GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.byBattleType,
				GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.byIsComplete
			);
		}

		PvPAchievementDlg AchieveDlg = UIFormManager.Instance.FindUIForm<PvPAchievementDlg>("pvp_Achievement");

		if(AchieveDlg != null)
		{
			// The achievement dialog is notified only while visible; a hidden instance picks up
			// the state from the managers instead.
			if(AchieveDlg.Visible == true)
			{
				if(isUsemap == true) AchieveDlg.OnComplete_Usemap_Reward(GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.i32UIIndex);
				else				 AchieveDlg.OnComplete_Normal_Reward(GS_PVP_MAP_ACHIEVE_COMPLETE_ACK.i32UIIndex);
			}
		}

		PVP_MainUIDlg MainDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");

		if(MainDlg != null)
		{
			MainDlg.UpdateCash();
		}
	}
	
	/// <summary>
	/// Applies the result of claiming the siege battle reward. Result 0 with a zero gold change
	/// only shows a notice. Result 0 with a nonzero change sets the gold to i32Gold_Reward, shows
	/// the change and records it in the manager. Result -1 shows a notice and clears the
	/// in-progress flag.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK eGS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK>();
		
		if(eGS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK.i32Result == 0)
		{
			if(eGS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK.i32Gold_Change == 0)
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 244), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
			}
			else
			{
				// i32Gold_Reward is written as the absolute gold total, while i32Gold_Change is
				// the amount shown and passed on.
				NrTSingleton<CTerritory>.Instance.SetRice(eGS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK.i32Gold_Reward);
				
				string Text = NTextManager.Instance.GetText("Notify", 287);
				string ParsingText = "";
				
				// The "n0" format adds group separators and no decimals, so 12345 becomes "12,345"
				// under an invariant-style culture.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref ParsingText, Text, "param", eGS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK.i32Gold_Change.ToString("n0"));

				GlobalFunc.SetSystemMessage(ParsingText, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
				
				MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.TakeReward(eGS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK.i32Gold_Change);
			}
		}
		else if(eGS_SIEGEGUILDBATTLE_REWARDGIVE_SET_ACK.i32Result == -1)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 288), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
			
			MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng = false;
		}
	}
	
	/// <summary>
	/// Stores the reward amount and marks a reward as pending only when it is above 0; 0 or a
	/// negative amount leaves the flag false.
	/// </summary>
	public static void GS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK eGS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK>();
		
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng = (eGS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK.i32Reward > 0) ? true : false;
		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.SetReward(eGS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK.i32Reward);
	}

	/// <summary>
	/// Only reports whether the GM season reset succeeded; no client state changes.
	/// </summary>
	public static void GS_GM_PVP_SEASON_INIT_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_GM_PVP_SEASON_INIT_NFY GS_GM_PVP_SEASON_INIT_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GM_PVP_SEASON_INIT_NFY>();
		
		if(GS_GM_PVP_SEASON_INIT_NFY.i32Result != 0)
		{
			GlobalFunc.SetSystemMessage("시즌 초기화 실패, 확인해주세요", GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);

			return;
		}

		GlobalFunc.SetSystemMessage("시즌 초기화 성공", GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE);
	}

	/// <summary>
	/// Logs each season's code and grade, then passes the record to PVP_SeasonManager, reading
	/// i32TotalCount records in order.
	/// </summary>
	public static void GS_PVP_SEASONINFO_GET_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PVP_SEASONINFO_GET_NFY GS_PVP_SEASONINFO_GET_NFY = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_SEASONINFO_GET_NFY>();

		for(int i = 0; i < GS_PVP_SEASONINFO_GET_NFY.i32TotalCount; i++)
		{
			PROTOCOL.COMMON.PVP_SEASON_INFO SeasonInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.PVP_SEASON_INFO>();

            NDebug.Log("Season : {0} Grade : {1}",
                        SeasonInfo.i32SeasonCode,
                        SeasonInfo.i32Grade);

			NrTSingleton<PVP_SeasonManager>.Instance.Set_Season_Info(SeasonInfo);
		}
	}

    /// <summary>
    /// A nonzero result is logged as a failed conquest search and nothing else changes. On success
    /// it starts the conquest worker with the state, finish time, step and targets, applies the
    /// cash total, opens the conquest dialog and updates the attack-select dialog.
    /// </summary>
    public static void GS_CONQUEST_START_ACK(NkDeserializePacket kDeserializePacket)
    {
		global::PROTOCOL.GAME.GS_CONQUEST_START_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_CONQUEST_START_ACK>();
		if (0 != packet.result)
		{
            NDebug.LogError("정벌 찾기 실패 : {0}", packet.result);
			return;
		}

		List<global::PROTOCOL.COMMON.CONQUEST_TARGET_INFO> conquestTargetList = new List<global::PROTOCOL.COMMON.CONQUEST_TARGET_INFO>();
		// conquest_target_info is a fixed array, and exactly its first 7 entries are copied,
		// whatever they contain.
		for (int i = 0; i < 7; ++i)
		{
			conquestTargetList.Add(packet.conquest_target_info[i]);
		}

		global::NrTSingleton<global::ConquestWorker>.Instance.Start(
			(global::GameDef.eCONQUEST_STATE)packet.state,
			packet.finishTime,
			packet.step,
			conquestTargetList
			);

		global::NrTSingleton<global::CTerritory>.Instance.SetCash(packet.cash);

		var form = global::UIFormManager.Instance.GetUIForm<global::ConquestDlg>(global::ConquestDlg.UI_PREFAB_NAME, "UI Root (2D)");
		form.Open();

		var form2 = global::UIFormManager.Instance.GetUIForm<global::SelectAttackDlg>("SelectAttack4", "UI Root (2D)");
		form2.update_conquest_state();
    }

    /// <summary>
    /// Finishes a conquest. A nonzero result returns silently. On success it updates the worker and
    /// the gold, replaces the territory's disposable units with the records that follow, closes the
    /// conquest dialog and refreshes the attack-select dialog.
    /// </summary>
    public static void GS_CONQUEST_REWARD_ACK(global::PROTOCOL.NkDeserializePacket kDeserializePacket)
    {
		global::PROTOCOL.GAME.GS_CONQUEST_REWARD_ACK packet = kDeserializePacket.GetPacket<global::PROTOCOL.GAME.GS_CONQUEST_REWARD_ACK>();
		if (0 != packet.result)
		{
			return;
		}

		global::NrTSingleton<global::ConquestWorker>.Instance.OnFinished((global::GameDef.eCONQUEST_STATE)packet.state, packet.finishTime, packet.rewardCnt, packet.rewardDate);
		global::NrTSingleton<global::CTerritory>.Instance.SetRice(packet.gold);
		// All existing disposable units are removed before disposableUnitCnt records are added, so
		// the list is replaced rather than merged.
		global::NrTSingleton<global::CTerritory>.Instance.RemoveAllDisposableUnit();
		for (int i = 0; i < packet.disposableUnitCnt; ++i)
		{
			global::PROTOCOL.COMMON.DISPOSABLE_UNIT_INFO disuintInfo = kDeserializePacket.GetPacket<global::PROTOCOL.COMMON.DISPOSABLE_UNIT_INFO>();
			global::NrTSingleton<global::CTerritory>.Instance.AddDisposableUnit(disuintInfo.unitKind, disuintInfo.unitLevel);
		}

		global::UIFormManager.Instance.CloseUIForm<global::ConquestDlg>(string.Empty);

		global::SelectAttackDlg attackDlg = global::UIFormManager.Instance.GetUIForm<global::SelectAttackDlg>("SelectAttack4", "UI Root (2D)");
		attackDlg.update_conquest_state();

		global::GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("Notify", 282) );
    }
  }
}

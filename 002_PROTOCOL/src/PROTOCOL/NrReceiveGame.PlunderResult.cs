/*
 * Applies server packets to the client's shared game state: territory buildings, camp unit plans,
 * items, jewel purchases, territory visits, battle results and PvP reinforcement. Each static
 * handler first reads a header struct with GetPacket, then reads as many trailing records as the
 * header's count fields announce, in the order they were written. A record is read even when the
 * handler then ignores it, so that the next record starts in the right place. Decoded values go
 * into singletons reached through NrTSingleton, and open dialogs found through UIFormManager are
 * refreshed afterwards. Several handlers turn time offsets into absolute times by adding
 * PublicMethod.time().
 */
using System;
using System.Collections.Generic;

using PROTOCOL;

namespace PROTOCOL
{
internal partial class NrReceiveGame
{
	
	public static void GS_COLLECTINFO_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_COLLECTINFO_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_COLLECTINFO_NFY>();
		
		// The building is looked up by the header's BIDX; an unknown index ends the handler
		// without changing anything.
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.BIDX);
		
		if (building == null)
			return;
		
		// The count from the packet replaces the building's collect count, and the second argument
		// is passed as 0.
		building.SetCollectCount(packet.CollectCnt, 0);
		
	}
	public static void GS_CAMPUNITPLAN_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_CAMPUNITPLAN_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CAMPUNITPLAN_NFY>();
		
		int cnt = 0;
		
		// General records come before unit records in this packet, so this loop must run before
		// the unit loop. Dictionary.Add throws if a build id is repeated, so each build id may
		// carry at most one general.
		Dictionary<long,CampGeneralData> generalDic = new Dictionary<long,CampGeneralData> ();
		for (cnt = 0;cnt < packet.general_count; ++cnt)
		{
			Simulator.CAMPGENERAL_INFO info = kDeserializePacket.GetPacket <Simulator.CAMPGENERAL_INFO>();
			CampGeneralData data = new CampGeneralData();
			data.generalkind = info.unitkind;
			generalDic.Add(info.buildid,data);
		}
		
		Dictionary<long,List<CampUnitData>> campUnitPlanDic = new Dictionary<long, List<CampUnitData>>();
		// Unit records are grouped by building: the first record for a build id creates its list,
		// and later ones append. For example, records (7, A), (7, B), (9, C) give 7 → [A, B] and 9
		// → [C].
		for(cnt = 0; cnt < packet.count; ++cnt)
		{
			Simulator.CAMPUNIT_INFO info = kDeserializePacket.GetPacket<Simulator.CAMPUNIT_INFO>();
			
			if(campUnitPlanDic.ContainsKey(info.i64rBuildID) == false)
			{
				campUnitPlanDic.Add(info.i64rBuildID,new List<CampUnitData>());
			}
			
			// The rate arrives as a 16-bit value and is widened to int for CampUnitData.
			campUnitPlanDic[info.i64rBuildID].Add(new CampUnitData(info.i32rUnitKind,(int)info.i16rRate));
		}
		
		// Both dictionaries are handed over together only after every record has been read, so the
		// plan is updated in one call with complete data.
		NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFormServer(campUnitPlanDic,generalDic);
	}
	
	public static void GS_BEACON_LIMITINFO_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_BEACON_LIMITINFO_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BEACON_LIMITINFO_NFY>();
		
		int cnt = 0;
		
		// The list is cleared before any records are added, so this packet replaces the beacon
		// unit limits rather than merging with them; a count of 0 leaves the list empty.
		NrTSingleton<CTerritory>.Instance.ClearBeaconUnitLimitList();
		
		for (cnt = 0;cnt < packet.count; ++cnt)
		{
			PROTOCOL.COMMON.BEACONUNIT_LIMITINFO info = kDeserializePacket.GetPacket <PROTOCOL.COMMON.BEACONUNIT_LIMITINFO>();

			// Each entry is keyed by its own UnitKind.
			NrTSingleton<CTerritory>.Instance.AddBeaconUnitLimitInfo(info.UnitKind,info);
		}
	}
	
	public static void GS_USERITEM_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_USERITEM_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_USERITEM_NFY>();
		// The inventory is emptied first and then rebuilt from the packet's records, so any item
		// the server does not list is dropped.
		NrTSingleton<Inventory>.Instance.Clear();
		for (int i = 0; i < packet.num; ++i)
		{
			PROTOCOL.COMMON.ITEM_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.ITEM_INFO>();
			NrTSingleton<Inventory>.Instance.SetItem(info.ItemKind, info.ItemLevel, info.ItemNum);
		}
	}
	
	public static void GS_NOWBATTLETIME_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_NOWBATTLETIME_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_NOWBATTLETIME_NFY>();
		// Only the header is read, and its fields are not used; receiving the packet is enough to
		// raise the flag on CUser.
		NrTSingleton<CUser>.Instance.IsNowBattleNotify = true;
	}
	
	public static void GS_UNIT_TRAINING_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_UNIT_TRAINING_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_UNIT_TRAINING_NFY>();
		
		// The current time is read once, so every worker's times are built on the same base within
		// this packet.
		long currentTimeInSecond = PublicMethod.time();
		
		for(int i=0; i<packet.unitTrainingWorkerNum; ++i )
		{
			// The record is read before the building and worker checks, so skipping an entry with
			// continue still keeps the stream lined up with the next record.
			PROTOCOL.COMMON.UNIT_TRAINING_WORKER_INFO workerInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.UNIT_TRAINING_WORKER_INFO>();
			
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(workerInfo.buildID);
			
			if( building == null )
				continue;
			
			TerritoryUnitTrainingWorker territoryUnitTrainingWorker = building.getUnitTrainingWorker();
			
			if( territoryUnitTrainingWorker == null )
				continue;
			
			// The packet carries times relative to now, and adding the current second makes them
			// absolute. For example, an offset of 30 with a current time of 1000 gives 1030.
			long latestTrainingCompleted = workerInfo.latestTrainingCompleted + currentTimeInSecond;
			long beginTrainingTime = workerInfo.beginTrainingTime + currentTimeInSecond;
			
			territoryUnitTrainingWorker.Set(latestTrainingCompleted, beginTrainingTime);
		}
		
		for( int i = 0; i < packet.unitTrainingUnitNum; ++i )
		{
			// Unit records follow all worker records, so this loop must run after the worker loop
			// has consumed its entries.
			PROTOCOL.COMMON.UNIT_TRAINING_UNIT_INFO packetInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.UNIT_TRAINING_UNIT_INFO>();
			
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packetInfo.buildID);
			
			if( building == null )
				continue;
			
			TerritoryUnitTrainingWorker territoryUnitTrainingWorker = building.getUnitTrainingWorker();
			
			if( territoryUnitTrainingWorker == null )
				continue;
			
			// The unit's make time comes from the base unit table at the territory's current level
			// for that unit kind, not from the packet.
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( packetInfo.unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(packetInfo.unitKind), BaseTable.NrUnitInfoType.BASE );
			
			territoryUnitTrainingWorker.AddUnit( packetInfo.unitKind, packetInfo.unitNum, info.MakeTime );
		}
	}
	
	public static void GS_PLUNDER_RESULT_HISTORY_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PLUNDER_RESULT_HISTORY_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PLUNDER_RESULT_HISTORY_NFY>();

		List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO> infos = new  List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO>();

		// The loop counter is a byte, and one PLUNDER_RESULT_INFO is read per announced result.
		for( byte i = 0; i < packet.PlunderResultCnt; ++i )
		{
			infos.Add( kDeserializePacket.GetPacket<PROTOCOL.COMMON.PLUNDER_RESULT_INFO>() );
		}

		// All results and the bonus rice are wrapped in a single news entry instead of one entry
		// per result.
		NrTSingleton<NewsManager>.Instance.Add( new News_FirstBattleRecord(packet.BonusRice, infos ) );
	}

	public static void GS_CASH_USE_SET_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_CASH_USE_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CASH_USE_SET_ACK>();
		// Any nonzero Result ends the handler before state, UI, sound or events are touched.
		if (packet.Result != 0)
			return;

		// Rice is captured before any Set call below, so the rice gain for the Type 1 event at the
		// end can be computed from it.
		int PrevResource = NrTSingleton<CTerritory>.Instance.GetRice();

		// Type picks what the jewels were spent on. Type 3 finishes a building early, Types 1, 2
		// and 8 set rice, trees and horses to the server's total, and Type 4 affects unit upgrade
		// buildings.
		if (packet.Type == 3)
		{
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.BIDX);
			// When a building of kind 15 is in the EXTENDING status, its upgrade button is shown,
			// the upgrade display is turned off, and the building and its work both get a
			// completion time of 0.
			if (building.kind == 15 && building.GetStatus() == CTerritoryBuilding.Status.EXTENDING)
			{
				building.buildingObj.Btn_PalaceUpagrade.gameObject.SetActive(true);
				building.buildingObj.ShowUpgrade(false);
				building.SetCompleteTime(0);
				CWork work = building.GetWork();
				if (work != null)
					work.SetCompleteTime(0);	
				building.OnClickBuildCompleteButtonCheck = true;
				NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
			}
		}
		else if (packet.Type == 1)
		{
			NrTSingleton<CTerritory>.Instance.SetRice(packet.TotalResourceCnt);
		}
		else if (packet.Type == 2)
		{
			NrTSingleton<CTerritory>.Instance.SetTree(packet.TotalResourceCnt);
		}
		else if (packet.Type == 8)
		{
			NrTSingleton<CTerritory>.Instance.set_horse_num(packet.TotalResourceCnt);
		}
		
		if (packet.UnitCnt > 0)
		{
			// The UNIT_INFO records are read from the stream here, but their values are not
			// applied.
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.BIDX);
			
			for (int i = 0; i < packet.UnitCnt; ++i)
			{
				PROTOCOL.COMMON.UNIT_INFO unitInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.UNIT_INFO>();
			}
		}
		
		if (packet.Type == 4)
		{
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.BIDX);

			if (null != building)
			{
				// Only building kinds 21 and 22 cause the unit upgrade UI to refresh.
				if (building.kind == 21 || building.kind == 22)
				{
					NrTSingleton<CTerritory>.Instance.UpdateUnitUpgradeUI(false);	
				}
			}
		}	

		// Cash is read before SetCash, so the consumption events below can compare the old value
		// with the server's total.
		int PrevCash = NrTSingleton<CUser>.Instance.Cash;
		
		NrTSingleton<CTerritory>.Instance.SetCash(packet.TotalCash);

		// 2016.07.19 - 막사 UI 갱신하기
		MakeUnitDlg makeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
		if (null != makeUnitDlg)
		{
			makeUnitDlg.UpdateData();
		}

		// Type 8 also reopens the selection UI for the building at BIDX once the horse count has
		// been set.
		if( packet.Type == 8 )
		{
			NrTSingleton<CTerritory>.Instance.ShowSelectBuildingUI( packet.BIDX );
		}

		NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

		AudioManager.Instance.PlayUI( MainCameraController.FollowTarget, "ETC/UI_SFX_JEWEL_USE", AudioManager.ePlayType.OVERLAP );

		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.VISIT)
		{
			// The value is the signed change in cash. A drop from 100 to 70 gives -(100 - 70) =
			// -30. Only the VISIT and PVP scenes report this event.
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "castlemode", -(PrevCash - packet.TotalCash));
		}
		else if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVP)
		{
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "pvpmode", -(PrevCash - packet.TotalCash));			
		}

		if (packet.Type == 1)
		{
			// The event fires only when rice grew. A rise from 500 to 800 reports 300, while no
			// change or a loss reports nothing.
			if (0 < packet.TotalResourceCnt - PrevResource)
				NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "inflow", packet.TotalResourceCnt - PrevResource); 
		}

		MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
		if (null != mainDlg)
			mainDlg.ShowGuideButton(true);
	}

	public static void GS_QUICKMAKE_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_QUICKMAKE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_QUICKMAKE_ACK>();

		NrTSingleton<CTerritory>.Instance.DestroyAllUnit();

		for (int i = 0; i < packet.Cnt; ++i)
		{
			PROTOCOL.COMMON.UNIT_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.UNIT_INFO>();
			NrTSingleton<CTerritory>.Instance.AddUnitGroup(info);
		}
		NrTSingleton<CTerritory>.Instance.CreateAllUnitObject();
		// 2016.07.19 - 막사 UI 갱신하기
		MakeUnitDlg makeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
		if (null != makeUnitDlg)
		{
			makeUnitDlg.UpdateData();
		}
	}

	public static void GS_TERRITORY_VISIT_ACK(NkDeserializePacket kDeserializePacket)
	{
		// The friend dialogs are closed first, so they are not left open while the visit stage
		// loads.
		UIFormManager.Instance.CloseUIForm<FriendListDlg>();
		UIFormManager.Instance.CloseUIForm<FriendSubMenuDlg>();
		
		PROTOCOL.GAME.GS_TERRITORY_VISIT_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_TERRITORY_VISIT_ACK>();

		// The stage move is only reserved here; the visit data below is filled in during this same
		// call.
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new VisitTerritoryStage());
		NrTSingleton<CVisitTerritory>.Instance.Initialize();
		// The visited territory is initialized and given its header data before any buildings,
		// units or work are added to it.
		NrTSingleton<CVisitTerritory>.Instance.SetTerritory(packet);

		NrTSingleton<CVisitTerritory>.Instance.UID = packet.OwnerUID;

		NDebug.Log("ACK.OwnerUID = " + packet.OwnerUID);

		for (int i = 0; i < packet.BuildCnt; ++i)
		{
			// The record is read before the trap check, so a skipped trap still moves the stream
			// on to the next building record.
			PROTOCOL.COMMON.BUILD_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.BUILD_INFO>();

			// trap kind 라면 제외한다.
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(info.i32BuildKind, BaseTable.NrUnitInfoType.BASE);

			if (unitInfo == null)
			{
				continue;
			}

			// Buildings whose base unit entry has istrap above 0 are not added. Buildings with no
			// entry in the unit table are skipped as well.
			if (unitInfo.istrap > 0)
			{
				continue;
			}

			NrTSingleton<CVisitTerritory>.Instance.AddBuilding(info);
		}

		for (int i = 0; i < packet.UnitCnt; ++i)
		{
			PROTOCOL.COMMON.UNIT_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.UNIT_INFO>();
			NrTSingleton<CVisitTerritory>.Instance.AddUnitGroup(info);
		}

		Dictionary<long, List<CampUnitData>> campUnitPlanDic = new Dictionary<long, List<CampUnitData>>();
		// Here camp unit records come before general records, which is the reverse of
		// GS_CAMPUNITPLAN_NFY; the read order must follow this packet's layout.
		for(int i = 0; i < packet.CampUnitDataCnt; ++i)
		{
			Simulator.CAMPUNIT_INFO info = kDeserializePacket.GetPacket<Simulator.CAMPUNIT_INFO>();

			if(campUnitPlanDic.ContainsKey(info.i64rBuildID) == false)
			{
				campUnitPlanDic.Add(info.i64rBuildID,new List<CampUnitData>());
			}
            
			campUnitPlanDic[info.i64rBuildID].Add(new CampUnitData(info.i32rUnitKind,(int)info.i16rRate));

		}
		
		Dictionary<long, CampGeneralData> generalDic = new Dictionary<long, CampGeneralData> ();
		for (int i = 0; i < packet.CampGeneralDataCnt; ++i)
		{
			Simulator.CAMPGENERAL_INFO info = kDeserializePacket.GetPacket <Simulator.CAMPGENERAL_INFO>();

			CampGeneralData data = new CampGeneralData();
			data.generalkind = info.unitkind;
			// Dictionary.Add throws on a repeated buildid, so each building may have at most one
			// general.
			generalDic.Add(info.buildid,data);
		}

		NrTSingleton<CVisitTerritory>.Instance.SetCampUnitPlan(campUnitPlanDic,generalDic);

		for (int i = 0; i < packet.beaconUnitCnt; ++i)
		{
			PROTOCOL.COMMON.BEACON_UNIT_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
			NrTSingleton<CVisitTerritory>.Instance.AddBeaconUnitInfo(info.i64BeaconID, info);
		}

		for (int i = 0; i < packet.workCnt; ++i)
		{
			PROTOCOL.COMMON.WORK_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.WORK_INFO>();
			// The completion time arrives as an offset and is made absolute before it is stored.
			// For example, 60 with a current time of 5000 gives 5060.
			info.i64CompleteTime += PublicMethod.time();
			CTerritoryBuilding building = NrTSingleton<CVisitTerritory>.Instance.GetBuilding(info.i64Target_IDX);
			if( null != building ) 
			{
				// Work is attached only to buildings already added above, so work on a trap
				// building or an unknown building is dropped. i8Prisoner is turned into a bool
				// (true when above 0).
				building.SetWork(info.i64IDX, info.i64UID, info.i64Target_IDX, info.i32Kind, info.i32SkillKind, info.uiCommandType, info.i64CompleteTime, (info.i8Prisoner > 0 ? true : false));
			}
		}
		// The flag is set last, after every section has been read and applied.
		NrTSingleton<CVisitTerritory>.Instance.AllDataReceived = true;
	}

	/// <summary>
	/// 전투씬 끝......
	/// </summary>
	public static void GS_BATTLE_ENDSIM_NFY(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_BATTLE_ENDSIM_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BATTLE_ENDSIM_NFY>();

		// The server's frame is passed in a queued sync message, so the simulator ends the battle
		// at that frame rather than straight away.
		SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgEndSimulate(packet.SrvFrame));
		UnityEngine.Debug.Log("Enqueue ----------- SimMsgEndSimulate : " + packet.SrvFrame);
	}

	public static void GS_PLUNDER_RESULT_SET_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PLUNDER_RESULT_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PLUNDER_RESULT_SET_ACK>();
		NDebug.Log("GS_PLUNDER_RESULT_SET_ACK DestroyPercent = {0}", packet.DestroyPercent);

		// When there is no battle room the handler returns before the loading spinner is hidden or
		// any result is shown.
		if ((object)SimBattleStage.battleRoom == null)
		{
			return;
		}
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

		// A negative Result stops the handler after the spinner has been hidden. A positive Result
		// still shows the result dialog but skips the state updates further down.
		if (packet.Result < 0)
			return;

		int PrevResource = NrTSingleton<CTerritory>.Instance.GetRice();

		// The prisoner and horse changes must be computed before SetPrisonerNum and set_horse_num
		// overwrite the current values. For example, 12 prisoners in the packet against 9 held
		// gives +3.
		int updatePrisonerNum = packet.Prisoner - NrTSingleton<CTerritory>.Instance.GetPrisonerNum();
		int updateHorseNum = packet.HorseNum - NrTSingleton<CTerritory>.Instance.get_horse_num();

		List<PROTOCOL.COMMON.ITEM_INFO> itemList = new List<PROTOCOL.COMMON.ITEM_INFO>();
		// The stolen-item arrays are read at fixed indexes 0 to 2, and only slots with a kind
		// above 0 become items.
		for (int i = 0; i < 3; ++i)
		{
			if (packet.offense_steal_item_kind[i] > 0)
			{
				PROTOCOL.COMMON.ITEM_INFO info = new PROTOCOL.COMMON.ITEM_INFO();
				info.ItemKind = packet.offense_steal_item_kind[i];
				info.ItemLevel = packet.offense_steal_item_level[i];
				info.ItemNum = packet.offense_steal_item_num[i];
				itemList.Add(info);
			}
		}

		// 사용한 유닛데이터
		List<UsedUnitData> unitDataList = new List<UsedUnitData>();
		// The used-unit arrays are read at fixed indexes 0 to 29, and slots with a kind of 0 or
		// less are skipped.
		for (int i = 0; i < 30; i++)
		{
			if (packet.UsedUnitKind[i] <= 0)
				continue;

			UsedUnitData unitData = new UsedUnitData();
			unitData._unitKind  = packet.UsedUnitKind[i];
			unitData._unitCnt   = packet.UsedUnitCnt[i];
			unitData._unitLevel = packet.UsedUnitLevel[i];
			unitData._unitType  = packet.UsedUnitType[i];
			unitDataList.Add(unitData);
		}

		// 공성 아이템
		List<UsedItemData> itemDataList = new List<UsedItemData>();
		// The length of the kind array sets the loop bound, and slots with kind 0 are skipped. The
		// level and number arrays are read at the same index.
		for( int i = 0; i < packet.offense_used_item_kind.Length ; i++ )
		{
			UsedItemData itemData = new UsedItemData();
			
			if( packet.offense_used_item_kind[i] == 0 )
				continue;
			
			itemData.itemkind = packet.offense_used_item_kind[i];
			itemData.itemlevel = packet.offense_used_item_level[i];
			itemData.itemnum = packet.offense_used_item_num[i];
			
			itemDataList.Add(itemData);
		}

		// 전투 결과창 UI
		BattleResultDlg m_BattleResultDlg = UIFormManager.Instance.GetUIForm<BattleResultDlg>("BattleResultPanel_New5");
		// GetUIForm may return null, and then the result screen, its open logic and the win
		// achievement are all skipped.
		if ( null != m_BattleResultDlg )
		{
			BattleResultDlg.UIInfo resultInfo = new BattleResultDlg.UIInfo();

			resultInfo.DestroyRate = packet.DestroyPercent;
			resultInfo.GetScore = packet.UpdateScore;
			resultInfo.GetRice = packet.AddRice;
			resultInfo.TotalRice = packet.TargetRice;
			resultInfo.RiceBuff = packet.RICEBUFF;
			resultInfo.GetTree = packet.AddTree;
			resultInfo.TotalTree = packet.TargetTree;
			resultInfo.UsedUnitData = unitDataList;
			resultInfo.UsedItemData = itemDataList;
			resultInfo.IsShowDestroyRate = true;
			resultInfo.IsShowScore = true;
			resultInfo.IsShowGetRice = true;
			resultInfo.IsShowGetTree = true;
			resultInfo.IsShowUsedResource = true;
			resultInfo.IsShowUsedUnit = true;
			resultInfo.IsShowBooty = true;
			resultInfo.ItemInfo = itemList;
			resultInfo.UpdatePrisonerNum = updatePrisonerNum;
			resultInfo.UpdateHorseNum = updateHorseNum;


			m_BattleResultDlg.ResetAndInitValue();
			m_BattleResultDlg.SetAndActionUI(resultInfo);

			// 100% 미만 으로 파괴하지 않았다면 전체 결과를 바로 표시해준다.
			if( packet.DestroyPercent < 100 ) 
			{
				m_BattleResultDlg.Open();
			}
			else 
			{
				// 파괴율 100% 로 이전 ui 가 닫히지 않았다면 닫아준다.
				NrTSingleton<BattleResultDlgManager>.Instance.ShowBattleResultDlg( false );
			}

			// A destroy rate of 50 or more counts as a win, and a win sets the achievement
			// progress to 1.
			bool bWin = resultInfo.DestroyRate >= 50 ? true : false;

			if (true == bWin)
			{
				NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.GOLDENAGE_S9GRANDMASTER, 1);
			}
		}

		// A positive Result clears the battle record and returns, so totals, inventory, replay
		// saving and news are left unchanged.
		if (packet.Result > 0)
		{
			NrTSingleton<BattleRecordManager>.Instance.clear();
			return;
		}

		NrTSingleton<CTerritory>.Instance.SetScore(packet.TotalScore);
		NrTSingleton<CTerritory>.Instance.SetRice(packet.TotalRice);
		NrTSingleton<CTerritory>.Instance.SetTree(packet.TotalTree);
		NrTSingleton<CTerritory>.Instance.SetStone(packet.TotalStone);
		NrTSingleton<CTerritory>.Instance.SetIron(packet.TotalIron);
		NrTSingleton<CTerritory>.Instance.SetPrisonerNum(packet.Prisoner);
		NrTSingleton<CTerritory>.Instance.set_horse_num(packet.HorseNum);

		// A positive protection time is an offset and becomes absolute by adding the current time.
		// Zero or a negative value is stored as 0.
		if (packet.ProtectTime_Attack > 0)
			packet.ProtectTime_Attack = packet.ProtectTime_Attack + PublicMethod.time();
		else
			packet.ProtectTime_Attack = 0;

		NrTSingleton<CTerritory>.Instance.SetGuardTime(packet.ProtectTime_Attack);
		NrTSingleton<CAchievement>.Instance.SetParam(22, packet.DefenseGeneralKillCnt);

		// The inventory is cleared and then rebuilt from the ItemNum records that follow the
		// header.
		NrTSingleton<Inventory>.Instance.Clear();
		for (int i = 0; i < packet.ItemNum; ++i)
		{
			PROTOCOL.COMMON.ITEM_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.ITEM_INFO>();
			NrTSingleton<Inventory>.Instance.SetItem(info.ItemKind, info.ItemLevel, info.ItemNum);
		}

		// The NPC guide re-checks its conditions after totals and inventory have been updated, so
		// it sees the values from this packet.
		NrTSingleton<NpcGuide>.Instance.CheckCondition();


		NrTSingleton<CUser>.Instance.AddActionFlag(packet.ActionFlag1);
		NrTSingleton<CUser>.Instance.AddActionFlag(packet.ActionFlag2);

		// 재생파일 저장.
		if (SimBattleStage.simulator.FrameHashLogger.active)
		{
			string path = string.Empty;
			MPLOG.Log("SAVE -------- REPLAY!");
			path = string.Format("{0}/SimDbgLog/replay_{1}.json", UnityEngine.Application.persistentDataPath, packet.PlunderID);
			SimBattleStage.simulator.SaveReplay(path, SimBattleStage.battleRoom.MapUnique);

			// The upload runs only when SIMULATEVALID is 0 and GlobalFunc.IsDev() is true.
			if (packet.SIMULATEVALID == 0 && GlobalFunc.IsDev() == true)
			{
				GlobalFunc.FTPUpload("ftp://replay-upload.example/", "<FTP_USER>", "<FTP_PASSWORD>", path);
			}
		}

		NrTSingleton<BattleRecordManager>.Instance.clear();

		// PrevResource was read before SetRice, so this difference is the rice gained in the
		// battle. The event fires only when it is above 0.
		if (packet.Result == 0 && 0 < packet.TotalRice - PrevResource)
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "inflow", packet.TotalRice - PrevResource);

		// When the stored grade differs from the packet's grade, the new grade is saved and a
		// ranking reset news entry is added. Otherwise a ranking change news entry is added.
		if( NrTSingleton<CUser>.Instance.Plunder_Grade != packet.i32Plunder_Grade )
		{
			// 등급 변경이 이뤄졌을 경우 '랭킹 변동 뉴스' 삽입
			NrTSingleton<CUser>.Instance.Plunder_Grade = packet.i32Plunder_Grade;

			NrRankingGroupInfo info = NrTSingleton<TableRankingGroupInfo>.Instance.Get( packet.i32Plunder_Grade );
			// If the grade has no row in the ranking table, the name and image are both left
			// empty.
			string rank = info != null ? NrTSingleton<RankingManager>.Instance.GetRankingName( NrTSingleton<CUser>.Instance.Plunder_Grade )  : string.Empty;
			string rankImage = info != null ? info.SPRITENAME : string.Empty;
			string strArg = string.Empty;
			string reserved01 = string.Empty;

			NrTSingleton<NewsManager>.Instance.Add( new News_RankingReset(rank, rankImage, strArg, reserved01) );
		}
		else 
		{
			NrTSingleton<NewsManager>.Instance.Add( new News_RankingChange() );
		}
	}

	public static void GS_PVP_REINFORCEMENT_SET_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PVP_REINFORCEMENT_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_REINFORCEMENT_SET_ACK>();

		int PrevExploit = NrTSingleton<CUser>.Instance.Exploit;
		// Exploit and cash are each compared with the stored value before it is overwritten, and a
		// consume event is sent only when the value fell. For example, exploit going from 50 to 20
		// reports -30.
		if (0 < PrevExploit - packet.Exploit)
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("battlepoint", "consume", -(PrevExploit - packet.Exploit));
		NrTSingleton<CUser>.Instance.Exploit = packet.Exploit;

		int PrevCash = NrTSingleton<CUser>.Instance.Cash;
		if (0 < PrevCash - packet.Cash)
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "pvpmode", -(PrevCash - packet.Cash)); 
		NrTSingleton<CUser>.Instance.Cash = packet.Cash;

		Simulator.PVP_REINFORCEMENT_INFO info = new Simulator.PVP_REINFORCEMENT_INFO();
		info.Kind = packet.Kind;
		info.Level = packet.Level;
		info.Exp = packet.Exp;
		// The reinforcement kind, level and exp from the header are built into one record, and
		// SetInfo stores it.
		NrTSingleton<MyInfoManager>.Instance.SetInfo(info);

		// GetUIForm's result is used without a null check, so this handler expects the PvP info
		// and main UI forms to be available.
		PVP_MyInfoDlg dlg = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>("PVP_MyInfo");
		dlg.UpdateInfo(false);
		AudioManager.Instance.PlayUI(dlg.UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);

		PVP_MainUIDlg mainDlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6");
		mainDlg.UpdateCash();

		NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(BaseTable.TableAchievement.eAchievementKind.GOLDENAGE_REINFORCEMENTSUPREME, 1);
	}

	public static void GS_PVP_REINFORCEMENT_GET_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PVP_REINFORCEMENT_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_REINFORCEMENT_GET_ACK>();

		// Reinforce_Cnt records follow the header, and each is passed straight to SetInfo.
		for (int i = 0; i < packet.Reinforce_Cnt; ++i)
		{
			NrTSingleton<MyInfoManager>.Instance.SetInfo(kDeserializePacket.GetPacket<Simulator.PVP_REINFORCEMENT_INFO>());
		}
	}

	public static void GS_PVP_GENERAL_BUY_ACK(NkDeserializePacket kDeserializePacket)
	{
		PROTOCOL.GAME.GS_PVP_GENERAL_BUY_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PVP_GENERAL_BUY_ACK>();

		// Exploit is overwritten without a consume event, unlike the reinforcement handler; cash
		// is still reported only when it fell.
		NrTSingleton<CUser>.Instance.Exploit = packet.Exploit;

		int PrevCash = NrTSingleton<CUser>.Instance.Cash;
		if (0 < PrevCash - packet.Cash)
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "pvpmode", -(PrevCash - packet.Cash));
		NrTSingleton<CUser>.Instance.Cash = packet.Cash;

		Simulator.PVP_REINFORCEMENT_INFO info = new Simulator.PVP_REINFORCEMENT_INFO();
		info.Kind = packet.Kind;
		info.Level = packet.Level;
		info.Exp = packet.Exp;
		NrTSingleton<MyInfoManager>.Instance.SetInfo(info);

		PVP_MyInfoDlg dlg = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>("PVP_MyInfo");
		dlg.UpdateInfo(true);

		// 2016.9.09 동영상
		string fileName = string.Format("{0}.mp4", NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(info.Kind, BaseTable.NrUnitInfoType.BASE).Code);
		NrTSingleton<MoviePlayer>.Instance.PlayFromAsset(fileName, false, null);

		NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(info.Kind, BaseTable.NrUnitInfoType.MAX);

		// FindUIForm may return nothing, so each dialog is refreshed only if it is found.
		PVP_BuildSelectDlg buildDlg = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>("PVP_BuildSelect_New2");
		if (buildDlg)
		{
			buildDlg.UpdateGeneralTab();
			buildDlg.UpdateWindow();
		}
		
		PVP_MainUIDlg mainDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
		if (mainDlg)
		{
			mainDlg.UpdateCash();	
		}

		AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_JEWEL_USE", AudioManager.ePlayType.OVERLAP);

		UnityEngine.Debug.Log("GS_PVP_GENERAL_BUY_ACK");
	}

	public static void GS_PLUNDER_RESULT_GET_ACK( NkDeserializePacket kDeserializePacket )
	{
		PROTOCOL.GAME.GS_PLUNDER_RESULT_GET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_PLUNDER_RESULT_GET_ACK>();

		List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2> infos = new List<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2>();
		// Only the records for the requested page are read. The total count and the page number
		// are stored with them so the record manager can page through them.
		for( int i = 0; i < packet.page_battle_records_num; ++i )
		{
			infos.Add(kDeserializePacket.GetPacket<PROTOCOL.COMMON.PLUNDER_RESULT_INFO2>());
		}
		NrTSingleton<BattleRecordManager>.Instance.set_data(packet.total_battle_records_num, packet.page, infos);
	}
}
}

/*
 * Handles server replies for quest completion, quest cooldown completion, and achievement and
 * daily achievement state, copying packet values into shared singleton managers and then
 * refreshing any open UI. Every handler first reads its fixed header with GetPacket. The list
 * handlers then read that many trailing records in order, so the header must come first. The quest
 * completion handler is the largest. It checks the result, writes funnel logs and may send a
 * reward request. It then marks the quest complete, updates cash and rebuilds the inventory. After
 * that it splits into a siege branch, which updates territory resources, units and the battle
 * result dialog, and an other-mode branch, which updates exploit, generals and the PvP result
 * dialog.
 */
using System;
using PROTOCOL;
using PROTOCOL.GAME;
using Simulator;
using System.Collections.Generic;
using ValtaNix;
using ValtaNix.CyletixAgent;
using BaseTable;
using static AC;
using UnityEngine;

//-------------------------------------------
//퀘스트 - 사유지 생산
//-------------------------------------------

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
        /// <summary>
        /// Any result other than R_OK logs the code and stops before any state changes. Funnel
        /// logging and the reward request run only when Complete is 1, while the state updates
        /// below also run for incomplete results. The ItemNum item records are read from the same
        /// deserializer after the header, so they must be consumed in that order.
        /// </summary>
        public static void GS_QUEST_COMPLETE_ACK( NkDeserializePacket kDeserializePacket)
        {
			GS_QUEST_COMPLETE_ACK kPacket = kDeserializePacket.GetPacket<GS_QUEST_COMPLETE_ACK>();

			if (kPacket.Result != (int)eRESULT.R_OK)
			{
				NDebug.LogError("GS_QUEST_COMPLETE_ACK Result:{0}", kPacket.Result);
				return;
			}

			// Package 0 logs a tutorial keyword built from the raw QuestKind. Other siege packages
			// log the quest's position in its line, plus one: a line index of 3 gives
			// "SIEGE_QUEST_4_COMPLETE". The RTS tutorial and RTS campaign checks are separate ifs,
			// not part of the else chain.
			if (kPacket.Complete == 1)
			{
				string StageFunnelsKeyword = "";
				if (kPacket.QuestPackageKind == 0)
				{
					// 지니 튜토리얼 1~3
               StageFunnelsKeyword = string.Format("SIEGE_TUTORIAL_{0}_COMPLETE", kPacket.QuestKind);
               NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog(StageFunnelsKeyword);
				}
				else if (NrTSingleton<QuestManager>.Instance.IsSIEGE(kPacket.QuestPackageKind))
				{
					// 성벽 튜토리얼 4 ~ 13 (QuestGroup 더해서 1-2 15~23 튜토리얼)
                    int QuestLineIndex = NrTSingleton<QuestManager>.Instance.GetQuestLineIndexByQuestKind(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind);
                    StageFunnelsKeyword = string.Format("SIEGE_QUEST_{0}_COMPLETE", QuestLineIndex + 1);
                    NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog(StageFunnelsKeyword);
				}

				// 병영 튜토리얼 24 ~ 28
				if (NrTSingleton<QuestManager>.Instance.IsRTS_Tutorial(kPacket.QuestPackageKind))
				{
                StageFunnelsKeyword = string.Format("RTS_TUTORIAL_{0}_COMPLETE", kPacket.QuestKind);
                    NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog(StageFunnelsKeyword);
				}

				// 병영 캠페인 quest 30 31 32 33
				if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(kPacket.QuestPackageKind))
				{
					int QuestLineIndex = NrTSingleton<QuestManager>.Instance.GetQuestLineIndexByQuestKind(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind);
					StageFunnelsKeyword = string.Format("RTS_QUEST_{0}_COMPLETE", QuestLineIndex + 1);
					NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog(StageFunnelsKeyword);
				}
			}

            //플레이락 리워드
            if(kPacket.Complete == 1)
            {
				// The 0 < package guard keeps package 0 out of this reward path before the siege
				// check runs. Only the quest whose line index is 9, the tenth in the line, sends
				// the request. It is sent only when the stored token string is non-empty;
				// otherwise a warning is logged and nothing is sent.
				if (0 < kPacket.QuestPackageKind && NrTSingleton<QuestManager>.Instance.IsSIEGE(kPacket.QuestPackageKind))
				{
					int QuestLineIndex = NrTSingleton<QuestManager>.Instance.GetQuestLineIndexByQuestKind(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind);
					// 성벽 퀘스트 1-10 완료시 플레이락 리워드
					if (QuestLineIndex + 1 == 10)
					{
						if (!string.IsNullOrEmpty(PlayRockManager.Instance._PlayRockToken))
						{
							ValtaNix.CyletixAgent.Connector.Instance.Playlock_Reward_REQ(Convert.ToInt64(NrTSingleton<LoginStageWorker>.Instance.GetUserSN()), "1173");
							NDebug.LogWarning("Send Playlock_Reward_REQ SIEGE Quest 10");
						}
						else
							NDebug.LogWarning("Fail Playlock_Reward_REQ SIEGE Quest 10");
					}
				}

				// This is the same rule as the siege reward above, applied to RTS campaign
				// packages: index 9 with a non-empty token sends the request, otherwise a warning
				// is logged.
				if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(kPacket.QuestPackageKind))
				{
					int QuestLineIndex = NrTSingleton<QuestManager>.Instance.GetQuestLineIndexByQuestKind(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind);
					// RTS 캠페인 퀘스트 1-10 완료시 플레이락 리워드
					if (QuestLineIndex + 1 == 10)
					{
						if (!string.IsNullOrEmpty(PlayRockManager.Instance._PlayRockToken))
						{
							ValtaNix.CyletixAgent.Connector.Instance.Playlock_Reward_REQ(Convert.ToInt64(NrTSingleton<LoginStageWorker>.Instance.GetUserSN()), "1174");
							NDebug.LogWarning("Send Playlock_Reward_REQ RTS Quest 10");
						}
						else
							NDebug.LogWarning("Fail Playlock_Reward_REQ RTS Quest 10");
					}
				}
			}


			// kKind picks which unit table variant later lookups use. Siege packages read NORMAL
			// entries and every other package reads PVP entries.
			NrUnitInfoType kKind = ((NrTSingleton<QuestManager>.Instance.IsSIEGE(kPacket.QuestPackageKind)) ? NrUnitInfoType.NORMAL : NrUnitInfoType.PVP);
			bool bIsComplete = (kPacket.Complete == 1 ? true : false);
			// The previous completion state is read before SetComplete can change it. The result
			// dialog later uses it so the quest-complete panel appears only on the first clear,
			// not on a replay of an already completed quest.
			bool bIsPreComplete = NrTSingleton<QuestManager>.Instance.IsComplete(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind);
			if (bIsComplete && bIsPreComplete == false)
			{
				// 완료된 정보라면 갱신
				NrTSingleton<QuestManager>.Instance.SetComplete(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind, bIsComplete);
				
				// The quest arrow is switched off when the finished quest is not a tutorial step
				// but is the one that precedes the tutorial.
				if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind) == false && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsPreTutorial(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind))
				{
				    NrTSingleton<QuestManager>.Instance.TutorialInfo.IsShowQuestArrow = false;
				}
			}

            //매화모드 자원 업데이트
            int iCurCash = NrTSingleton<CUser>.Instance.Cash;
            // Cash is captured before this update so the other-mode branch can show the difference
            // later. A positive TakeCash replaces the territory cash with the server total, not by
            // adding TakeCash, and logs the gained amount.
            if(kPacket.TakeCash > 0)
            {
                NrTSingleton<CTerritory>.Instance.SetCash(kPacket.TotalCash);
                //jade 완료보상
                NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "inflow", "reward", kPacket.TakeCash);
            }
            
            //아이템 보상 갱신
            NrTSingleton<Inventory>.Instance.Clear();
            for (int index = 0; index < kPacket.ItemNum; ++index)
            {
                COMMON.ITEM_INFO item = kDeserializePacket.GetPacket<COMMON.ITEM_INFO>();
				NrTSingleton<Inventory>.Instance.SetItem(item.ItemKind, item.ItemLevel, item.ItemNum);
            }

            //공성 주둔 퀘스트
			NrTSingleton<CUser>.Instance.SiegeQuestCompleteTime = kPacket.SiegeCompleteTime;

			//병영,참모 퀘스트
			NrTSingleton<CUser>.Instance.PvpQuestCompleteTime = kPacket.PvpCompleteTime;

			// This flag chooses between the two branches below: territory resources, units and the
			// battle result dialog for siege quests, or exploit, generals and the PvP result
			// dialog for everything else.
			bool bIsSiegeQuset = NrTSingleton<QuestManager>.Instance.IsSIEGE(kPacket.QuestPackageKind);
			if (bIsSiegeQuset)
			{
				// The old rice value must be read before SetRice overwrites it. Only a positive
				// difference is logged: going from 1000 to 1300 logs 300, while no change or a
				// drop logs nothing.
				int dPreRicekey = NrTSingleton<CTerritory>.Instance.GetRice();
				if( 0 < kPacket.TotalRice - dPreRicekey )
				{
					NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "inflow", kPacket.TotalRice - dPreRicekey );
				}
				NrTSingleton<CTerritory>.Instance.SetRice(kPacket.TotalRice);
				NrTSingleton<CTerritory>.Instance.SetTree(kPacket.TotalTree);
				// 마을 자원 갱신
				NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

				// The resource achievement parameter is set only when the server sends a positive
				// value, so a zero leaves the current progress untouched.
				if (0 < kPacket.AchieveCurParam)
				{
					// 획득 자원 도전과제
					NrTSingleton<CAchievement>.Instance.SetParam((int)PktAchieveInfo.eAKind.eAK_GET_RESOURCE, kPacket.AchieveCurParam);
				}

				// 목표 자원량 획득 처리
				NrTSingleton<QuestManager>.Instance.SetTakenResources(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind, kPacket.RewardRice, kPacket.RewardTree, kPacket.RewardStar);

				// 장수 보상 갱신 (각 퀘스트 테이블 갱신)
				int iValidRewardGenerals = 0;
				// UnitInfo has five reward slots. A slot with a kind of 0 or less is empty and is
				// skipped, and iValidRewardGenerals counts only the filled slots that were added
				// to the territory.
				for (int i = 0; i < 5; i++)
				{
					if (kPacket.UnitInfo[i].i32UnitKind <= 0)
						continue;
					NrTSingleton<CTerritory>.Instance.AddUnit(kPacket.UnitInfo[i].i32UnitKind, kPacket.UnitInfo[i].i32Cnt);
					iValidRewardGenerals++;
				}

				if( 0 < iValidRewardGenerals )
				{
					// FindUIForm is used here, so only an already open production dialog is
					// refreshed.
					MakeUnitDlg MakeUnitForm = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
					if( null != MakeUnitForm )
						MakeUnitForm.UpdateData();

                    //신규장수 생산 관련
                    int newGeneralKind = 0;
				    // Each rewarded unit updates the new-arrival promotion. A unit whose table
				    // entry has Type 2 is recorded, and when several qualify the last one wins, so
				    // at most one news item is added.
				    for (int i = 0; i < iValidRewardGenerals; i++)
				    {
                        //신규 장수 생산 프로모션 갱신
                        NrTSingleton<NewArrivalsPromotion>.Instance.UpdateNewArrivalGeneral(kPacket.UnitInfo[i].i32UnitKind);

                        NrUnitInfo kUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kPacket.UnitInfo[i].i32UnitKind, kKind);
					    if (kUnitInfo != null && kUnitInfo.Type == 2)
                        {
                            newGeneralKind = kPacket.UnitInfo[i].i32UnitKind;
                        }
                    }

                    //신규 장수 병력 배치
                    NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFromTerritory();
                    NrTSingleton<OwnedGenerals>.Instance.refresh();
				    if (0 < newGeneralKind)
				    {
					    NrTSingleton<NewsManager>.Instance.Add(new News_NewGeneralAvailable(newGeneralKind));
				    }
				}

				// The quest flag is cleared on both the battle room singleton and the static
				// viewer field, so a later battle is not treated as a quest.
				NrTSingleton<BattleRoom>.Instance.IsQuest = false;
				BattleRoomViewer.IsQuest = false;


				// 다음 튜토리얼이 아니면 selected 퀘스트 초기화해서 빌딩 건설 갯수를 구해옵니다.
				bool bIsTutorial = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind);
				// The selected quest is cleared only for the duration of the building count
				// calculation and then restored. The selection is kept afterwards; only the count
				// is computed without it.
				if (bIsTutorial && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsNextTutorial(kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind) == false)
				{
					string PreSelected = NrTSingleton<QuestManager>.Instance.SelectedQuest;
					NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
					NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();
					NrTSingleton<QuestManager>.Instance.SelectedQuest = PreSelected;

				}


                // Completed runs after all quest, territory and unit state above has been updated,
                // and the UI refreshes follow it.
                NrTSingleton<QuestManager>.Instance.Completed();

                NrTSingleton<CTerritory>.Instance.UpdateUI();
                NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
                

                //일단 미리 장수 정보 먼저 수집
                List<UsedUnitData> usedUnitDatas = new List<UsedUnitData>();

                // UsedUnitKind, UsedUnitCnt and UsedUnitLevel are parallel arrays with 30 slots.
                // An entry is kept only when its kind is positive.
                for (int i = 0; i < 30; ++i)
                {
                    if (kPacket.UsedUnitKind[i] <= 0) continue;

                    UsedUnitData usedUnitData = new UsedUnitData();
                    usedUnitData._unitKind = kPacket.UsedUnitKind[i];
                    usedUnitData._unitCnt = kPacket.UsedUnitCnt[i];
                    usedUnitData._unitLevel = kPacket.UsedUnitLevel[i];
                    usedUnitDatas.Add(usedUnitData);
                }

                //일단 미리 사용 아이템 정보 먼저 수집 
                List<UsedItemData> usedItemDatas = new List<UsedItemData>();

                // The three offense item arrays are read by the same index, and a kind of 0 marks
                // an empty slot.
                for (int i = 0; i < kPacket.offense_used_item_kind.Length; i++)
                {
                    UsedItemData usedItemData = new UsedItemData();
                    if (kPacket.offense_used_item_kind[i] == 0/*없는 아이템이면*/) continue;
                    usedItemData.itemkind = kPacket.offense_used_item_kind[i];
                    usedItemData.itemlevel = kPacket.offense_used_item_level[i];
                    usedItemData.itemnum = kPacket.offense_used_item_num[i];
                    usedItemDatas.Add(usedItemData);
                }

                //일단 미리 서포터 장수 정보 먼저 수집
                List<SupportUnitData> supportUnitDatas = new List<SupportUnitData>();

				// Support units come from the battle room's quest support list when simulator
				// integration is off, and from the viewer's RUT_QUEST reserved list when it is on.
				// In the second case the viewer instance must exist, otherwise the list stays
				// empty. Units with no table entry under kKind are left out of both sources.
				if (!GlobalFunc.IsSimulatorIntegration())
				{

                    foreach (KeyValuePair<int, int> unit in NrTSingleton<BattleRoom>.Instance.GetQuestSupportUnit())
                    {
                        // 난입 장수가 시뮬레이터 통합 테이블에 없다면 추가하지 않는다.
                        NrUnitInfo kTempInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unit.Key, kKind);
                        if (kTempInfo == null) continue;

                        SupportUnitData data = new SupportUnitData();
                        data._unitKind = unit.Key;
                        data._unitCnt = unit.Value;
                        data._unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unit.Key);
                        supportUnitDatas.Add(data);
                    }
				}
				else if (null != BattleRoomViewer.Instance)
				{
					foreach (KeyValuePair<int, ACInt32> unit in BattleRoomViewer.Instance.GetReservedUnitList(GameDef.eReserveUnitType.RUT_QUEST))
					{
						// 난입 장수가 시뮬레이터 통합 테이블에 없다면 추가하지 않는다.
						NrUnitInfo kTempInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unit.Key, kKind);
						if (kTempInfo == null) continue;

						SupportUnitData data = new SupportUnitData();
                        data._unitKind = unit.Key;
                        data._unitCnt = unit.Value.value;
						data._unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unit.Key);
						supportUnitDatas.Add(data);
					}
				}


				//일단 미리 RewardData 정보 먼저 수집
				Dictionary<int, RewardData> RewardDatas = new Dictionary<int, RewardData>();
				// Unit rewards are keyed by slot index from 0, and item rewards are keyed after
				// them. With 2 reward units, item index 0 gets key 2. The same Type 2 test as
				// above hides the new unit condition notice.
				for (int i = 0; i < iValidRewardGenerals; i++)
				{
					if (kPacket.UnitInfo[i].i32UnitKind <= 0)
						continue;
					RewardData rData = new RewardData();
					rData._Type = RewardData.RewardType.Unit;
					rData._Kind = kPacket.UnitInfo[i].i32UnitKind;
					rData._Count = kPacket.RewardUnitCount[i];
                    RewardDatas.Add(i, rData);
                    
                    NrUnitInfo kUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kPacket.UnitInfo[i].i32UnitKind, kKind);
                    if (kUnitInfo != null && kUnitInfo.Type == 2)
                    {
                        NrTSingleton<CTerritory>.Instance.ShowNewUnitConditionButtonNotice(false);
                    }
				}

                //액션 플래그 갱신
                NrTSingleton<CUser>.Instance.AddActionFlag(kPacket.ActionFlage);

				// Item rewards whose kind is not in the item table are skipped, but the keys of
				// the remaining items still follow their array index.
				for (int i = 0; i < kPacket.Reward_item_kind.Length; ++i )
				{
					if( null == NrTSingleton<TableItem>.Instance.Get(kPacket.Reward_item_kind[i]) )
						continue;
					RewardData rData = new RewardData();
					rData._Type = RewardData.RewardType.Item;
					rData._Kind = kPacket.Reward_item_kind[i];
					rData._Count = kPacket.Reward_item_num[i];
					RewardDatas.Add(i + iValidRewardGenerals, rData);
				}

				// Tutorial quests get the smaller tutorial result dialog. All other quests get the
				// full dialog, which lists destroy rate, resources, used units and items, support
				// units and rewards.
				if (false == bIsTutorial)
				{
					BattleResultDlg ui = UIFormManager.Instance.GetUIForm<BattleResultDlg>("BattleResultPanel_New5");
					if (null != ui)
					{
						BattleResultDlg.UIInfo info = new BattleResultDlg.UIInfo();
						info.DestroyRate = kPacket.DestroyPercent;
						info.GetScore = 0;
						info.GetRice = kPacket.TakeRice;
						info.TotalRice = kPacket.TargetRice;
						info.GetTree = kPacket.TakeTree;
						info.TotalTree = kPacket.TargetTree;
						info.UsedUnitData = usedUnitDatas;
						info.UsedItemData = usedItemDatas;
						info.IsShowDestroyRate = true;
						info.IsShowScore = true;
						info.IsShowGetRice = true;
						info.IsShowGetTree = true;
						info.IsShowUsedResource = true;
						info.IsShowUsedUnit = true;
						info.IsQuest = true;
						// The quest-complete panel is shown only when the quest was not already
						// complete before this packet arrived.
						info.IsShowQuestCompleteUI = !bIsPreComplete;
						info.IsComplete = bIsComplete;
						info.RewardData = RewardDatas;
						info.SupportUnitData = supportUnitDatas;
						info.Star = kPacket.TakeStar;
						info.Cash = kPacket.TakeCash;
						// QuestKind is zero-padded into a dotted code: package 5, group 2, kind 7
						// gives "005.02.007".
						info.QuestKind = string.Format("{0:D3}.{1:D2}.{2:D3}", kPacket.QuestPackageKind, kPacket.QuestGroupKind, kPacket.QuestKind);

						// The dialog is reset before the new info is applied, so values from an
						// earlier battle are not carried over.
						ui.ResetAndInitValue();
						ui.SetAndActionUI(info);
						
						// A destroy rate below 100 opens the dialog directly, and 100 hands
						// display to the result dialog manager. That manager call passes false
						// here and true in the tutorial branch.
						if (kPacket.DestroyPercent < 100)
						{
							ui.Open();
						}
						else
						{
							NrTSingleton<BattleResultDlgManager>.Instance.ShowBattleResultDlg(false);
						}

					}


				}
				else
				{
                    //튜토리얼 결과창도 띄워 줌.
                    BattleResultTutoDlg ui = UIFormManager.Instance.GetUIForm<BattleResultTutoDlg>("BattleResultPanel_Tuto");
                    if (null != ui)
                    {
                        BattleResultTutoDlg.UIInfo info = new BattleResultTutoDlg.UIInfo();
                        info.DestroyRate = kPacket.DestroyPercent;
                        info.IsComplete = bIsComplete;
                        info.Star = kPacket.TakeStar;
                        info.Cash = kPacket.TakeCash;
                        info.QuestKind = string.Format("{0:D3}.{1:D2}.{2:D3}", kPacket.QuestPackageKind,
                        kPacket.QuestGroupKind, kPacket.QuestKind);

                        ui.SetUI(info);

                        
                        if (kPacket.DestroyPercent < 100)
                        {
                            ui.Open();
                        }
                        else
                        {
                            NrTSingleton<BattleResultDlgManager>.Instance.ShowBattleResultDlg(true);
                        }

                    }
                }

                // State of Achievement.
                NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(TableAchievement.eAchievementKind.QUEST_CLEAR, 1);
            }
			else
			{
				// 협상 도중 튕겨서 밖에서 완료된 퀘스트 저장용 PlayerPrefs 제거
				bool beforeDisconnect = PlayerPrefs.HasKey("Complete_Quest_BeforeDisconnect") && PlayerPrefs.GetInt("Complete_Quest_BeforeDisconnect") == 1;
				NDebug.Log("저장되어있는 정보 지움 BeforeDisConnect : {0}", beforeDisconnect);
				PlayerPrefs.DeleteKey("Complete_Quest_BeforeDisconnect");
				PlayerPrefs.DeleteKey("Complete_Quest_Number");
				PlayerPrefs.DeleteKey("Complete_Quest_Status");
				PlayerPrefs.DeleteKey("Complete_Quest_UID");

				// 액션 플래그 갱신
				NrTSingleton<CUser>.Instance.AddActionFlag(kPacket.ActionFlage);

				//대련의 경우
				if( 0 < kPacket.TakeExploit )
				{
					// Exploit is replaced with the server total and logged only when a positive
					// amount was gained.
					NrTSingleton<CUser>.Instance.Exploit = kPacket.TotalExploit;
					//battlepoint-inflow보상
                    NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("battlepoint", "inflow", kPacket.TakeExploit);
				}


				// Each of the five slots with a nonzero kind must be a general with a count of
				// exactly 1. Any other value is logged and skipped, so the level set below always
				// comes from a count of 1.
				for( int i = 0; i < 5; ++i)
				{
					int nGetGeneralKind = kPacket.UnitInfo[i].i32UnitKind;
					if( nGetGeneralKind == 0 )
						continue;

					// 장수가 아니면 에러
					if (GameDef.IsGeneral(nGetGeneralKind) == false)
					{
						UnityEngine.Debug.LogError("Error! " + nGetGeneralKind + " is GeneralKind ??");
					   continue;
					}

					// 1마리가 아니면 에러
					if( kPacket.UnitInfo[i].i32Cnt != 1 )
					{
						UnityEngine.Debug.LogError("Error! " + kPacket.UnitInfo[i].i32Cnt + " Count is 1 ??");
						continue;
					}

                    Simulator.PVP_REINFORCEMENT_INFO MyInfoData = new Simulator.PVP_REINFORCEMENT_INFO();
                    MyInfoData.Kind = kPacket.UnitInfo[i].i32UnitKind;
                    MyInfoData.Level = kPacket.UnitInfo[i].i32Cnt;
                    MyInfoData.Exp = 0;
 			        
			        NrTSingleton<MyInfoManager>.Instance.SetInfo(MyInfoData);
			        PVP_MyInfoDlg UI = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>("PVP_MyInfo");
			        UI.UpdateInfo(true);

					// 첫 체험 팝업 설정
					NrTSingleton<HelpUnitUIManager>.Instance.AddHelpUnitQueue(MyInfoData.Kind);

					// 체험 영상 재생
					string VideoName = string.Format("{0}.mp4", NrTSingleton<TableUnitInfo>.Instance.Get(MyInfoData.Kind, NrUnitInfoType.NORMAL).Code);
					NrTSingleton<MoviePlayer>.Instance.AddMovieQueue(VideoName);
                    
				}

                BattleRoomViewer.IsQuest = false;
                NrTSingleton<QuestManager>.Instance.Completed();

                NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

				// The sound and result dialog are skipped only for a completion saved before a
				// disconnect while no battle room exists.
				if (beforeDisconnect == false || SimBattleStage.battleRoom != null)
				{
					AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, bIsComplete ? "ETC/UI_SFX_WIN" : "ETC/UI_SFX_LOSE", AudioManager.ePlayType.FORCE);
                   
                    UIFormManager.Instance.CloseForReleaseUIForm<AttackMainPvPDlg>(string.Empty);

					{
						PVP_BattleResultDlg ui = UIFormManager.Instance.GetUIForm<PVP_BattleResultDlg>("PVP_BattleResult6");
						if (ui != null)
						{
							// A slot index of -1 means the user has no slot in the PvP room. The
							// reward values are then not set, but the dialog still opens.
							int nUserIndex = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(NrTSingleton<CUser>.Instance.UID);

							if (-1 != nUserIndex)
							{
								// The gained cash is the server total minus the value captured
								// before the update, clamped at 0: 500 before and 650 after shows
								// 150.
								int iGetCash = kPacket.TotalCash - iCurCash;
								if (iGetCash < 0) iGetCash = 0;
								ui.SetCampainReward(bIsComplete, 0, iGetCash,
														kPacket.TakeExploit, kPacket.UnitInfo[0].i32UnitKind);
							}
                            
							ui.Open(PVP_BattleResultDlg.E_BATTLERESULT_TYPE.E_PVPBATTLE_QUEST);
						}
					}
				}

                //대련 퀘스트
                NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(TableAchievement.eAchievementKind.QUEST_ATTACK_COMPLETE, 1);
				
			}
        }

		/// <summary>
		/// A failed result returns silently without a log. On success, cash and both quest
		/// completion times are overwritten with the server values, and the UI is refreshed.
		/// </summary>
		public static void GS_QUEST_COOLTIME_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_QUEST_COOLTIME_COMPLETE_ACK kPacket = kDeserializePacket.GetPacket<GS_QUEST_COOLTIME_COMPLETE_ACK>();

			if (kPacket.Result != (int)eRESULT.R_OK)
			{
				return;
			}

			// 재화
			NrTSingleton<CUser>.Instance.Cash = kPacket.Cash_Cur;

			// 공성 주둔 퀘스트
			NrTSingleton<CUser>.Instance.SiegeQuestCompleteTime = kPacket.SiegeCompleteTime;

			// 병영,참모 퀘스트
			NrTSingleton<CUser>.Instance.PvpQuestCompleteTime = kPacket.PvpCompleteTime;

			NrTSingleton<CTerritory>.Instance.UpdateUI();
			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

			// PvP Quest Update
			PVP_MainUIDlg pvpDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			// FindUIForm returns only an already open PvP main dialog, so its cash is refreshed
			// only when it is showing.
			if (null != pvpDlg)
			{
				pvpDlg.UpdateCash();
			}
		}

        /// <summary>
        /// Cnt achievement records follow the header in the packet and are read one by one, each
        /// being added with its kind, step and parameter.
        /// </summary>
        public static void GS_ACHIEVEMENT_INFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_ACHIEVEMENT_INFO_NFY kPacket = kDeserializePacket.GetPacket<GS_ACHIEVEMENT_INFO_NFY>();

            for (int i = 0; i < kPacket.Cnt; ++i)
            {
                COMMON.ACHIEVEMENT_INFO info = kDeserializePacket.GetPacket<COMMON.ACHIEVEMENT_INFO>();
                NrTSingleton<CAchievement>.Instance.Add(info.i32Kind, info.ui8Step, info.i32Param);
            }
        }

        /// <summary>
        /// On success the parameter is stored, the notice flag is raised so the UI can flag the
        /// change, and the NPC guide conditions are checked again.
        /// </summary>
        public static void GS_ACHIEVEMENT_INFO_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_ACHIEVEMENT_INFO_UPDATE_NFY kPacket = kDeserializePacket.GetPacket<GS_ACHIEVEMENT_INFO_UPDATE_NFY>();

            if (kPacket.Result != (int)eRESULT.R_OK)
            {
                NDebug.Log("GS_ACHIEVEMENT_INFO_UPDATE_NFY Result:{0}", kPacket.Result);
                return;
            }

            NrTSingleton<CAchievement>.Instance.SetParam(kPacket.Kind, kPacket.Param);
            // 변경 사항이 있음
            NrTSingleton<CAchievement>.Instance.SetNotice(true);

            NrTSingleton<NpcGuide>.Instance.CheckCondition();
        }

        /// <summary>
        /// Cash is captured before it is overwritten so the final log can report the difference.
        /// Resources, exp, level and cash are all replaced with the server's totals, not increased.
        /// </summary>
        public static void GS_ACHIEVEMENT_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_ACHIEVEMENT_COMPLETE_ACK kPacket = kDeserializePacket.GetPacket<GS_ACHIEVEMENT_COMPLETE_ACK>();

            if (kPacket.Result != (int)eRESULT.R_OK)
            {
                NDebug.Log("GS_ACHIEVEMENT_COMPLETE_ACK Result:{0}", kPacket.Result);
                return;
            }

            int iCurCash = NrTSingleton<CUser>.Instance.Cash;

            NrTSingleton<CAchievement>.Instance.SetStep(kPacket.Kind, kPacket.Step);

            NrTSingleton<CTerritory>.Instance.SetRice(kPacket.Rice);
            NrTSingleton<CTerritory>.Instance.SetTree(kPacket.Tree);
            NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

            NrTSingleton<CUser>.Instance.Exp = kPacket.Exp;
            NrTSingleton<CUser>.Instance.Level = kPacket.Level;
            NrTSingleton<CUser>.Instance.Cash = kPacket.Cash;

            // The dialog is refreshed with the completed achievement kind only when GetUIForm
            // returns an instance.
            AchievementDlg ui = UIFormManager.Instance.GetUIForm<AchievementDlg>("QuestAchievement_New2");
            if (null != ui)
            {
                ui.SetData(false, kPacket.Kind);
            }

            NrTSingleton<CTerritory>.Instance.UpdateUI();
            NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

            // 유저 기반의 도전 과제 퀘스트가 끝났다는 메시지를 출력합니다.
            // 대규모 메시지 출력.
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "301"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
            NrTSingleton<NpcGuide>.Instance.CheckCondition();

            // The logged amount is the new cash minus the cash captured at the start: 200 before
            // and 250 after logs 50.
            NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "inflow", "castlemode", kPacket.Cash - iCurCash);
        }

        /// <summary>
        /// Cnt daily achievement records follow the header and are read in order into the daily
        /// achievement manager.
        /// </summary>
        public static void GS_DAY_ACHIEVEMENT_INFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_DAY_ACHIEVEMENT_INFO_NFY kPacket = kDeserializePacket.GetPacket<GS_DAY_ACHIEVEMENT_INFO_NFY>();

            for (int i = 0; i < kPacket.Cnt; ++i)
            {
                COMMON.DAY_ACHIEVEMENT_INFO info = kDeserializePacket.GetPacket<COMMON.DAY_ACHIEVEMENT_INFO>();
                NrTSingleton<CDayAchievement>.Instance.Add(info.i32Kind, info.ui8Step, info.i32Param);
            }
        }

        /// <summary>
        /// A failed result returns silently. On success the daily parameter and notice flag are
        /// set, and the daily dialog refreshes only if it is open.
        /// </summary>
        public static void GS_DAY_ACHIEVEMENT_INFO_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_DAY_ACHIEVEMENT_INFO_UPDATE_NFY kPacket = kDeserializePacket.GetPacket<GS_DAY_ACHIEVEMENT_INFO_UPDATE_NFY>();

            if (kPacket.Result != (int)eRESULT.R_OK)
            {
                return;
            }

            NrTSingleton<CDayAchievement>.Instance.SetParam(kPacket.Kind, kPacket.Param);
            // 변경 사항이 있음
            NrTSingleton<CDayAchievement>.Instance.SetNotice(true);

            DayAchievementDlg ui = UIFormManager.Instance.FindUIForm<DayAchievementDlg>("DayAchievement");
            if (null != ui)
            {
                ui.SetData(false);
            }

            // The button visibility and completable count are computed once and then applied to
            // both the main UI and the PvP main UI, whichever of them are open.
            bool bShow = NrTSingleton<CDayAchievement>.Instance.IsShowDayAchievementButton();
            int iCount = NrTSingleton<CDayAchievement>.Instance.GetCompletableCnt();

            MainDlg main = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
            if (null != main)
            {
                main.ShowDayAchievementButton(bShow, iCount);
            }

            PVP_MainUIDlg pvpUI = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
            if (null != pvpUI)
            {
                pvpUI.ShowDayAchievementButton(bShow, iCount);
            }

        }


//-------------------------------------------
//퀘스트 - 사유지 생산
//-------------------------------------------
	}
}

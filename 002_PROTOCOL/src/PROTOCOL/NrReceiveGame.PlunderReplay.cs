/*
 * Handlers for server acknowledgements about PvP and plunder battle records, plunder replays and
 * quest battles; each reads a header packet from the deserializer and then as many sub-records as
 * the header's count fields say, in the order they sit in the stream. Record pages go to the PvP
 * record manager, and replay summaries are added to the chat manager's plunder result list. The
 * detail handler later looks a summary up either in the battle record manager or in that chat
 * list, depending on which dialog is open. Quest handlers update quest completion and resources in
 * QuestManager, log stage funnel events and, on entering a quest battle, store state in GlobalFunc
 * before reserving a move to the battle stage.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace PROTOCOL
{
    internal partial class NrReceiveGame
    {
        public static void GS_PVP_PLUNDER_RESULT2_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_PVP_PLUNDER_RESULT2_GET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_PVP_PLUNDER_RESULT2_GET_ACK>();
            List<COMMON.PVP_BATTLE_RECORD_INFO> listPacket = new List<COMMON.PVP_BATTLE_RECORD_INFO>();
            // The page count in the header decides how many records are read; a count of zero
            // passes an empty list with the total and page number.
            for (int i = 0; i < kPacket.page_battle_records_num; i++)
            {
                COMMON.PVP_BATTLE_RECORD_INFO kSubPacket = kDeserializePacket.GetPacket<COMMON.PVP_BATTLE_RECORD_INFO>();
                listPacket.Add(kSubPacket);
            }
            NrTSingleton<PVP_BattleRecordManager>.Instance.set_data(kPacket.total_battle_records_num, kPacket.page, listPacket);
        }

        public static void GS_PLUNDER_RESULT_DETAIL_ACK(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_PLUNDER_RESULT_DETAIL_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_PLUNDER_RESULT_DETAIL_ACK>();
            List<COMMON.PLUNDER_RESULT_UNIT_INFO> listUnit = new List<COMMON.PLUNDER_RESULT_UNIT_INFO>();
            List<COMMON.PLUNDER_RESULT_ITEM_INFO> listItem = new List<COMMON.PLUNDER_RESULT_ITEM_INFO>();
            List<COMMON.ITEM_INFO> listSteal = new List<COMMON.ITEM_INFO>();
            // The three loops must stay in this order (units, items, stolen items) because each
            // GetPacket consumes the next record in the stream.
            for (int i = 0; i < kPacket.unit_num; i++)
            {
                COMMON.PLUNDER_RESULT_UNIT_INFO kSubPacket = kDeserializePacket.GetPacket<COMMON.PLUNDER_RESULT_UNIT_INFO>();
                listUnit.Add(kSubPacket);
            }
            for (int i = 0; i < kPacket.item_num; i++)
            {
                COMMON.PLUNDER_RESULT_ITEM_INFO kSubPacket = kDeserializePacket.GetPacket<COMMON.PLUNDER_RESULT_ITEM_INFO>();
                listItem.Add(kSubPacket);
            }
            for (int i = 0; i < kPacket.steal_item_num; i++)
            {
                // Stolen items come in their own record type and are turned into ITEM_INFO, with
                // itemcount going into ItemNum, so the detail dialog gets the usual item form.
                COMMON.PLUNDER_RESULT_STEAL_ITEM_INFO kSubPacket = kDeserializePacket.GetPacket<COMMON.PLUNDER_RESULT_STEAL_ITEM_INFO>();
                COMMON.ITEM_INFO item = new COMMON.ITEM_INFO();
                item.ItemKind = kSubPacket.itemkind;
                item.ItemLevel = kSubPacket.itemlevel;
                item.ItemNum = kSubPacket.itemcount;

                listSteal.Add(item);
            }

            // When the record dialog is visible, the summary comes from the battle record manager;
            // otherwise it comes from the chat manager's list, which the replay list handler below
            // fills, with plunderid cast to int for that lookup.
            BattleRecordDlg form = UIFormManager.Instance.GetUIForm<BattleRecordDlg>("BattleRecord_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
            COMMON.PLUNDER_RESULT_INFO2 plunderResult = null;
            if (form != null && form.Visible == true)
            {
                plunderResult = NrTSingleton<global::BattleRecordManager>.Instance.get_plunder_result(kPacket.plunderid);
            }
            else
            {
                plunderResult = ChatManager.Instance.GetPlunderResultList((int)kPacket.plunderid);
            }

            // With no known summary for this plunderid, the parsed unit, item and stolen lists are
            // dropped and no dialog is updated.
            if (plunderResult == null)
                return;

            BattleRecordDetailDlg detailDlg = UIFormManager.Instance.GetUIForm<BattleRecordDetailDlg>("BattleRecord_Detail", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (detailDlg != null)
            {
                // The prisoner and horse rewards are passed as they come from the header, next to
                // the three parsed lists.
                detailDlg.set_data(plunderResult, listUnit, listItem, listSteal, kPacket.i32RewardPrisoner, kPacket.i32RewardHorse);
            }
        }

        public static void GS_PLUNDER_REPLAY_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_PLUNDER_REPLAY_LIST_GET_ACK kPacket = kDeserializePacket.GetPacket<GAME.GS_PLUNDER_REPLAY_LIST_GET_ACK>();

            // Each summary is appended to the chat manager's list; iMaxCnt records follow the
            // header, and none are read when it is zero or negative.
            for (int i = 0; i < kPacket.iMaxCnt; ++i)
            {
                COMMON.PLUNDER_RESULT_INFO2 kSubPacket = kDeserializePacket.GetPacket<COMMON.PLUNDER_RESULT_INFO2>();
                ChatManager.Instance.AddPlunderResultList(kSubPacket);
            }

            // The replay-start flag is cleared only after every record is added, and then the chat
            // list is drawn again so the new entries show.
            ChatManager.Instance.StartResultReplay = false;
            ChatManager.Instance.RenderCurrentChatList(true);
        }

        public static void GS_QUEST_BATTLE_ENTER_ACK(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_QUEST_BATTLE_ENTER_ACK packet = kDeserializePacket.GetPacket<GAME.GS_QUEST_BATTLE_ENTER_ACK>();

            // Any nonzero Result is only logged, and nothing below runs: no funnel log, no stored
            // battle state and no stage change.
            if (0 != packet.Result)
            {
                NDebug.Log("GS_QUEST_BATTLE_ENTER_ACK Result:{0}", packet.Result);
                return;
            }

            string keyStr = string.Empty;
            // Only the siege check requires a package kind above zero; the checks are not
            // exclusive, so more than one funnel event can be logged for one entry.
            if (0 < packet.QuestPackageKind && NrTSingleton<QuestManager>.Instance.IsSIEGE(packet.QuestPackageKind))
            {
                int lv = NrTSingleton<QuestManager>.Instance.GetQuestLineIndexByQuestKind(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind);

                // The quest line index is zero-based, so index 0 gives the key
                // "SIEGE_QUEST_1_START".
                keyStr = string.Format("SIEGE_QUEST_{0}_START", lv + 1);
                NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog(keyStr);
            }

            if (NrTSingleton<QuestManager>.Instance.IsRTS_Tutorial(packet.QuestPackageKind))
            {
                // Unlike the siege and campaign keys, the tutorial key uses QuestKind as it comes,
                // not the line index plus one.
                keyStr = string.Format("RTS_TUTORIAL_{0}_START", packet.QuestKind);
                NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog(keyStr);
            }

            if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(packet.QuestPackageKind))
            {
                int lv = NrTSingleton<QuestManager>.Instance.GetQuestLineIndexByQuestKind(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind);
                
                keyStr = string.Format("RTS_QUEST_{0}_START", lv + 1);
                NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog(keyStr);
            }

            GlobalFunc.gs_quest_battle_enter_ack = packet;
            GlobalFunc.MapVersionHash = packet.Maphashkey;
            // The selected quest is set first, and the battle mode is then chosen from
            // QuestManager's SelectQuestPackageKind rather than from the packet's package kind.
            NrTSingleton<QuestManager>.Instance.SelectedQuest = QuestManager.MakeCode(packet.QuestPackageKind, packet.QuestGroupKind, packet.QuestKind);
            byte select_package = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
            GlobalFunc.battle_mode = (NrTSingleton<QuestManager>.Instance.IsSIEGE(select_package)) ? "siege_quest" : "pvp_quest";
            // The deserializer itself is stored, not just the parsed header, and the stage move is
            // reserved last, after every GlobalFunc field is set.
            GlobalFunc.battle_packet = kDeserializePacket;
            Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new SimBattleStage(true));
        }

        public static void GS_QUEST_INFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            GAME.GS_QUEST_INFO_NFY packet = kDeserializePacket.GetPacket<GAME.GS_QUEST_INFO_NFY>();

            for (int i = 0; i < packet.Cnt; ++i)
            {
                COMMON.QUEST_INFO info = kDeserializePacket.GetPacket<COMMON.QUEST_INFO>();
                // Only a value of exactly 1 counts as complete; any other value, including 2, is
                // taken as not complete.
                bool is_complete = (1 == info.ui8IsComplete) ? true : false;
                NrTSingleton<QuestManager>.Instance.SetComplete(info.QuestPackageKind, info.QuestGroupKind, info.QuestKind, is_complete);
                // Completion state and taken resources are written for every quest, complete or
                // not, before the reward checks.
                NrTSingleton<QuestManager>.Instance.SetTakenResources(info.QuestPackageKind, info.QuestGroupKind, info.QuestKind, info.i32Rice, info.i32Tree, info.i32Star);

                if (is_complete)
                {
                    if (0 < info.QuestPackageKind && NrTSingleton<QuestManager>.Instance.IsSIEGE(info.QuestPackageKind))
                    {
                        int lv = NrTSingleton<QuestManager>.Instance.GetQuestLineIndexByQuestKind(info.QuestPackageKind, info.QuestGroupKind, info.QuestKind);

                        // The reward request fires for the quest at line index 9, the tenth in its
                        // line, and only when the token string is not empty; otherwise a warning
                        // is logged and nothing is sent.
                        if (lv + 1 == 10)
                        {
                            if (!string.IsNullOrEmpty(PlayRockManager.Instance._PlayRockToken))
                            {
                                ValtaNix.CyletixAgent.Connector.Instance.Playlock_Reward_REQ(Convert.ToInt64(NrTSingleton<global::LoginStageWorker>.Instance.GetUserSN()), "1173");
                                NDebug.LogWarning("Send Playlock_Reward_REQ SIEGE Quest 10");
                            }
                            else
                            {
                                NDebug.LogWarning("Fail Playlock_Reward_REQ SIEGE Quest 10");
                            }
                        }
                    }

                    if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(info.QuestPackageKind))
                    {
                        // Same as the siege branch, for campaign quests, with a different reward
                        // code.
                        int lv = NrTSingleton<QuestManager>.Instance.GetQuestLineIndexByQuestKind(info.QuestPackageKind, info.QuestGroupKind, info.QuestKind);

                        if (lv + 1 == 10)
                        {
                            if (!string.IsNullOrEmpty(PlayRockManager.Instance._PlayRockToken))
                            {
                                ValtaNix.CyletixAgent.Connector.Instance.Playlock_Reward_REQ(Convert.ToInt64(NrTSingleton<global::LoginStageWorker>.Instance.GetUserSN()), "1174");
                                NDebug.LogWarning("Send Playlock_Reward_REQ RTS Quest 10");
                            }
                            else
                            {
                                NDebug.LogWarning("Fail Playlock_Reward_REQ RTS Quest 10");
                            }
                        }
                    }
                }
                
            }

            // Completed runs only when no battle room exists; the territory, tutorial arrow and
            // nickname steps below run in either case.
            if (SimBattleStage.battleRoom == null)
            {
                NrTSingleton<QuestManager>.Instance.Completed();
            }

            NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();
			
			NrTSingleton<QuestManager>.Instance.TutorialInfo.SetArrowQuestButton();

            // The nickname input is started only when the current scene is the town.
            if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWN)
            {
                NrTSingleton<CTerritory>.Instance.NickNameInput();
            }
        }
    }
} 

/*
 * Handles game-server reply and notification packets for daily achievements, attendance, instant
 * purchases, castle extension, general purchase and upgrade, friends, rankings and beacon units.
 * Each handler reads a typed header from the deserializer. Acknowledgements with a nonzero result
 * return early, either silently or after logging, or map known error codes to system messages.
 * Otherwise the handler writes the packet's values into shared singletons such as CUser,
 * CTerritory and CDayAchievement, then refreshes whichever UI forms are available. Several packets
 * are followed by a counted run of records, which must be read from the same deserializer straight
 * after the header and in packet order. Many handlers read a resource before overwriting it, so
 * the change can be sent as a custom inflow or consume event.
 */
using PROTOCOL;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PROTOCOL
{
    internal partial class NrReceiveGame
    {
        #region 일일 업적
        /// <summary>
        /// Applies a completed daily achievement. It records the old cash and rice, stores the new
        /// step and the new resource totals, refreshes the UI, and then reports only positive
        /// changes as events. Example: old cash 500 and ack Cash 550 give a jade inflow of 50.
        /// </summary>
        public static void GS_DAY_ACHIEVEMENT_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_DAY_ACHIEVEMENT_COMPLETE_ACK GsDayAchievementCompleteAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DAY_ACHIEVEMENT_COMPLETE_ACK>();
            // Any nonzero result leaves every piece of state untouched.
            if (GsDayAchievementCompleteAck.Result != 0)
                return;
            // This snapshot must be taken before Cash is overwritten below, because the jade delta
            // at the end is computed from it.
            int Cash               = NrTSingleton<CUser>.Instance.Cash;
            // Despite its name, this holds the territory rice value, which is the same counter
            // that the ack's Gold overwrites next, so the later gold delta compares like with
            // like.
            int SelfDefenseCount   = NrTSingleton<CTerritory>.Instance.GetRice();

            NrTSingleton<CDayAchievement>.Instance.SetStep(GsDayAchievementCompleteAck.Kind, GsDayAchievementCompleteAck.Step);
            NrTSingleton<CTerritory>.Instance.SetRice(GsDayAchievementCompleteAck.Gold, null, true);
            NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
            NrTSingleton<CUser>.Instance.Cash = GsDayAchievementCompleteAck.Cash;
            // Exploit is read just before it is overwritten. Old 120 and ack 150 report an inflow
            // of 30, while an equal or lower value reports nothing.
            int Exploit = NrTSingleton<CUser>.Instance.Exploit;
            if (0 < GsDayAchievementCompleteAck.Exploit - Exploit)
                NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("battlepoint", "inflow", GsDayAchievementCompleteAck.Exploit - Exploit);
            NrTSingleton<CUser>.Instance.Exploit = GsDayAchievementCompleteAck.Exploit;
            // The dialog is refreshed and the completion sound played only when the form is
            // obtained.
            DayAchievementDlg DayAchievementDlg = UIFormManager.Instance.GetUIForm<DayAchievementDlg>("DayAchievement", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != DayAchievementDlg)
            {
                DayAchievementDlg.SetData(false);
                AudioManager.Instance.PlayUI(DayAchievementDlg.UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);
            }
            NrTSingleton<CTerritory>.Instance.UpdateUI();
            NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "301"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            // The PVP main UI is looked up rather than loaded, so cash there is refreshed only
            // when that form already exists.
            PVP_MainUIDlg PVP_MainUIDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
            if(null != PVP_MainUIDlg)
                PVP_MainUIDlg.UpdateCash();
            NrTSingleton<CDayAchievement>.Instance.SetEnableButton();
            // The kind decides the event label: Kind 1000 or lower is reported as castlemode and
            // anything above as pvpmode. For example, kind 1000 with cash going from 500 to 600
            // sends castlemode 100, and kind 1001 sends pvpmode 100.
            if (0 < GsDayAchievementCompleteAck.Cash - Cash)
            {
                if (1000 >= GsDayAchievementCompleteAck.Kind)
                    NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "inflow", "castlemode", GsDayAchievementCompleteAck.Cash - Cash);
                else
                    NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "inflow", "pvpmode", GsDayAchievementCompleteAck.Cash - Cash);
            }
            // A gain is the ack Gold minus the earlier rice snapshot. For example, 2000 rising to
            // 2300 reports a gold inflow of 300, and no gain sends no event.
            if (0 < GsDayAchievementCompleteAck.Gold - SelfDefenseCount)
            {
                if (1000 >= GsDayAchievementCompleteAck.Kind)
                    NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "inflow", GsDayAchievementCompleteAck.Gold - SelfDefenseCount);
                else
                    NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "inflow", GsDayAchievementCompleteAck.Gold - SelfDefenseCount);
            }

            // The guide button is shown whenever the main UI form is found.
            MainDlg MainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
            if (null != MainDlg)
                MainDlg.ShowGuideButton(true);
        }

        /// <summary>
        /// Resets local daily-achievement progress when the server announces a reset. Clear runs
        /// first, so both the dialog redraw and SetEnableButton see the emptied state.
        /// </summary>
        public static void GS_DAY_ACHIEVEMENT_INIT_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_DAY_ACHIEVEMENT_INIT_NFY GsDayAchievementInitNfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DAY_ACHIEVEMENT_INIT_NFY>();
            NrTSingleton<CDayAchievement>.Instance.Clear();
            DayAchievementDlg DayAchievementDlg = UIFormManager.Instance.GetUIForm<DayAchievementDlg>("DayAchievement", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != DayAchievementDlg)
                DayAchievementDlg.SetData(false);
            NrTSingleton<CDayAchievement>.Instance.SetEnableButton();
        }
        #endregion //일일 업적

        #region 일일 출석
        public static void GS_DAY_ATTENDANCE_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_DAY_ATTENDANCE_GET_NFY GsDayAttendanceGetNfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DAY_ATTENDANCE_GET_NFY>();
            // Copies the server's daily attendance reward flag straight onto the user.
            NrTSingleton<CUser>.Instance.Is_Daily_Attendence_Reward_Complete = GsDayAttendanceGetNfy.IsRewardComplete;
        }
        #endregion //일일 출석

        #region 시즌 출석
        public static void GS_ATTENDANCE_GET_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ATTENDANCE_GET_NFY GsAttendanceGetNfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ATTENDANCE_GET_NFY>();
            // Copies the season attendance reward count straight onto the user.
            NrTSingleton<CUser>.Instance.Attandence_Reward_Count = GsAttendanceGetNfy.RewardCount;
        }
        #endregion //시즌 출석

        #region 자원 즉시 구입
        /// <summary>
        /// On success the server's cash total replaces the local one, and both the territory UI and
        /// the resource UI are redrawn. On failure only the result code is logged.
        /// </summary>
        public static void GS_QUICKMAKECASH_ACK(NkDeserializePacket kDeserializePacke)
        {
            PROTOCOL.GAME.GS_QUICKMAKECASH_ACK GsQuickmakecashAck = kDeserializePacke.GetPacket<PROTOCOL.GAME.GS_QUICKMAKECASH_ACK>();
            if (GsQuickmakecashAck.Result != 0)
            {
                NDebug.Log("GS_QUICKMAKECASH_ACK Result:{0}", GsQuickmakecashAck.Result);
                return;
            }

            NrTSingleton<CUser>.Instance.Cash = GsQuickmakecashAck.Cash;
            NrTSingleton<CTerritory>.Instance.UpdateUI();
            NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
        }
        #endregion //자원 즉시 구입

        #region 포로 즉시 구입
        public static void GS_QUICKMAKEPRISONER_ACK(NkDeserializePacket kDeserializePacke)
        {
            PROTOCOL.GAME.GS_QUICKMAKEPRISONER_ACK GsQuickmakeprisonerAck = kDeserializePacke.GetPacket<PROTOCOL.GAME.GS_QUICKMAKEPRISONER_ACK>();
            if (GsQuickmakeprisonerAck.Result != 0)
            {
                NDebug.Log("GS_QUICKMAKEPRISONER_ACK Result:{0}", GsQuickmakeprisonerAck.Result);
                return;
            }
            // The prisoner count is replaced with the server's total; it is not added to.
            NrTSingleton<CTerritory>.Instance.SetPrisonerNum(GsQuickmakeprisonerAck.i32PrisonerNum);
        }
        #endregion //포로 즉시 구입

        #region 성 확장
        /// <summary>
        /// Applies an accepted castle extension. Fixed-size parallel arrays from the ack add and
        /// delete buildings, scene objects are created for removable natural objects, rice and the
        /// action flag are updated, and then the territory stage is reloaded.
        /// </summary>
        public static void GS_CASTLE_EXTEND_OK_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_CASTLE_EXTEND_OK_ACK GsCastleExtendOkAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CASTLE_EXTEND_OK_ACK>();
            if (GsCastleExtendOkAck.Result != 0)
            {
                NDebug.Log("GS_CASTLE_EXTEND_OK_ACK Result:{0}", GsCastleExtendOkAck.Result);
                return;
            }
            
            // Each of the 15 slots is handled on its own: a nonzero add index creates a building
            // and a nonzero delete index removes one, while zero marks an unused slot. The same i
            // indexes all five add arrays, so they must stay aligned.
            for (int i = 0; i < 15; ++i)
            {
                if (GsCastleExtendOkAck.i64AddBuildingIDX[i] != 0)
                {
                    PROTOCOL.COMMON.BUILD_INFO BuildInfo = new PROTOCOL.COMMON.BUILD_INFO();
                    BuildInfo.i64IDX                    = GsCastleExtendOkAck.i64AddBuildingIDX[i];
                    BuildInfo.i32BuildKind              = GsCastleExtendOkAck.i32AddBuildingKind[i];
                    BuildInfo.i16Cell_X                 = GsCastleExtendOkAck.i16AddBuildingCell_X[i];
                    BuildInfo.i16Cell_Y                 = GsCastleExtendOkAck.i16AddBuildingCell_Y[i];
                    // The level comes from a 16-bit array and widens into the int field.
                    BuildInfo.i32Level                  = GsCastleExtendOkAck.i16AddBuildingLevel[i];
                    // A newly added building starts with zero status, collect count and sub-kind,
                    // and its production start set to the current time.
                    BuildInfo.uiStatus					= 0;
                    BuildInfo.i32CollectCnt				= 0;
                    BuildInfo.i32SubKind                = 0;
                    BuildInfo.i64Production_StartTime		= PublicMethod.time();

                    NrTSingleton<CTerritory>.Instance.AddBuilding(BuildInfo);
                }

                if (GsCastleExtendOkAck.i64DeleteBuildingIDX[i] != 0)
                {
                    NrTSingleton<CTerritory>.Instance.DeleteBuilding(GsCastleExtendOkAck.i64DeleteBuildingIDX[i]);
                }
            }

            // 건물 오브젝트 생성
            List<CTerritoryBuilding> buildingList = NrTSingleton<CTerritory>.Instance.buildingList;
            // Walks the whole building list, not only the buildings just added. Objects are
            // created only for kinds that IsCanRemoveNaturalObj accepts; entries with no table
            // row, or where creation returns null, are skipped and stay without an object.
            for (int i = 0; i < buildingList.Count; i++)
            {
                if (GameDef.IsCanRemoveNaturalObj(buildingList[i].kind) == false)	// 삭제 가능한 자연물
                    continue;

                CTerritoryBuilding territoryBuilding = buildingList[i];
                BaseTable.NrBuildingInfo tableInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(territoryBuilding.kind);
                if (tableInfo == null)
                    continue;
                TBuildingObj buildingObject = null;

                // The object is placed at the building's cell, converted to floats, and owned by
                // the current user's UID, with -1 passed as the second argument and the 4-vs-4
                // battle type.
                buildingObject = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID, (short)(-1), territoryBuilding.IDX, (float)territoryBuilding.cell.X, (float)territoryBuilding.cell.Y, territoryBuilding.kind, territoryBuilding.subkind, territoryBuilding.level, true, true, (int)GameDef.eBattleType.BATTLE_TYPE_4_VS_4);
                
                if (buildingObject == null)
                    continue;
                // The kind is copied onto the new object before it is linked to the territory
                // entry.
                buildingObject.kind = territoryBuilding.kind;
                territoryBuilding.SetObject(buildingObject);
            }

            // Rice and the action flag are applied after the building changes. The stage move is
            // only reserved, so it happens after all of this state is in place.
            NrTSingleton<CTerritory>.Instance.SetRice(GsCastleExtendOkAck.TotalRiceCnt);
            NrTSingleton<CUser>.Instance.AddActionFlag(GsCastleExtendOkAck.ActionFlag);

            Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());

        }

        /// <summary>
        /// Undoes a castle extension. It restores the map unique ID from CastleIDX and puts each
        /// listed building back on the cell sent by the server before reloading the territory
        /// stage.
        /// </summary>
        public static void GS_CASTLE_EXTEND_CANCEL_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_CASTLE_EXTEND_CANCEL_ACK GsCastleExtendCancelAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CASTLE_EXTEND_CANCEL_ACK>();
            if (GsCastleExtendCancelAck.Result != 0)
            {
                NDebug.Log("GS_CASTLE_EXTEND_CANCEL_ACK Result:{0}", GsCastleExtendCancelAck.Result);
                return;
            }
            NrTSingleton<CTerritory>.Instance.SetMapUniq(GsCastleExtendCancelAck.CastleIDX);

            // All 250 slots are scanned, and a slot whose BIDX matches no local building is
            // skipped because GetBuilding returns null for it.
            for (int i = 0; i < 250; i++)
            {
                CTerritoryBuilding territoryBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(GsCastleExtendCancelAck.BIDX[i]);
                if (territoryBuilding != null)
                    territoryBuilding.SetCell(GsCastleExtendCancelAck.CellX[i], GsCastleExtendCancelAck.CellY[i]);
            }

            Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
        }
        #endregion //성 확장

        #region 영웅 등용
        /// <summary>
        /// Adds the bought general to the camp, reports the jade spent, replaces cash, rice and
        /// tree with the server totals, and then notifies the systems that track generals.
        /// </summary>
        public static void GS_GENERAL_BUY_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_GENERAL_BUY_ACK GsGeneralBuyAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GENERAL_BUY_ACK>();
            if (GsGeneralBuyAck.Result != 0)
                return;

            NrTSingleton<CTerritory>.Instance.AddCampGeneral(GsGeneralBuyAck.GeneralKind);
            BaseTable.NrUnitInfo Unit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(GsGeneralBuyAck.GeneralKind);
            // Cash is read before SetCash so the spend can be measured, and it is negated for the
            // consume event. For example, 300 before and 200 after sends -100.
            int CashBefore = NrTSingleton<CUser>.Instance.Cash;
            if (0 < CashBefore - GsGeneralBuyAck.cash_cur)
               NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "castlemode", -(CashBefore - GsGeneralBuyAck.cash_cur));
            NrTSingleton<CTerritory>.Instance.SetCash(GsGeneralBuyAck.cash_cur);
            NrTSingleton<CTerritory>.Instance.SetRice(GsGeneralBuyAck.Rice_Cur);
            NrTSingleton<CTerritory>.Instance.SetTree(GsGeneralBuyAck.Tree_Cur, null, true);
            NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

            // These follow-up calls run after the general and the resources are stored, so each of
            // them sees the updated territory.
            NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFromTerritory();

            NrTSingleton<NewArrivalsPromotion>.Instance.UpdateNewArrivalGeneral(GsGeneralBuyAck.GeneralKind);

            NrTSingleton<NpcGuide>.Instance.CheckCondition();

            UIEventGeneralUpgrade.OnGeneralBought();

            NrTSingleton<OwnedGenerals>.Instance.refresh();

            NrTSingleton<NewsManager>.Instance.Add(new News_NewGeneralAvailable(GsGeneralBuyAck.GeneralKind));




            // UIFormManager
            BuildSelectDlg buildSelectDlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New4");
            // The build selection dialog is refreshed only when it is already open.
            if (null != buildSelectDlg)
                buildSelectDlg.UpdateUI();
        }
        #endregion //영웅 등용

        #region 유닛 레벨 업
        /// <summary>
        /// Stores the new general level, reports the jade and rice spent, and replaces cash and
        /// rice with the server totals.
        /// </summary>
        public static void GS_GENERAL_UPGRADE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_GENERAL_UPGRADE_ACK GsGeneralUpgradeAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GENERAL_UPGRADE_ACK>();
            if (GsGeneralUpgradeAck.result != 0)
                return;

            // The level from the packet is narrowed to Int16 to match SetUnitLevel.
            NrTSingleton<CTerritory>.Instance.SetUnitLevel(GsGeneralUpgradeAck.generalkind, (Int16)GsGeneralUpgradeAck.generallevel);
            // Both snapshots are taken before SetCash and SetRice. For example, rice going from
            // 1000 to 800 sends a gold consume event of -200.
            int CashBefore = NrTSingleton<CUser>.Instance.Cash;
            int SelfDefenseCount   = NrTSingleton<CTerritory>.Instance.GetRice();
            if (0 < CashBefore - GsGeneralUpgradeAck.cash_cur)
                NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "castlemode", -(CashBefore - GsGeneralUpgradeAck.cash_cur));
            if (0 < SelfDefenseCount - GsGeneralUpgradeAck.rice_cur)
                NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "consume", -(SelfDefenseCount - GsGeneralUpgradeAck.rice_cur));
            NrTSingleton<CTerritory>.Instance.SetCash(GsGeneralUpgradeAck.cash_cur);
            NrTSingleton<CTerritory>.Instance.SetRice(GsGeneralUpgradeAck.rice_cur);
            NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

            UIEventGeneralUpgrade.OnGeneralLevelUp(GsGeneralUpgradeAck.generalkind);

           NrTSingleton<NpcGuide>.Instance.CheckCondition();

            MainDlg MainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
            if (null != MainDlg)
                MainDlg.ShowGuideButton(true);
        }
        #endregion //유닛 레벨 업

        #region 친구 관련
        /// <summary>
        /// Handles a server-side friend removal. The friend's name is looked up first, because
        /// DeleteFriendList removes the entry it comes from, and the dialog is then opened and its
        /// page count recalculated.
        /// </summary>
        public static void GS_FRIEND_DELETE_REQ(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_FRIEND_DELETE_REQ GsFriendDeleteReq = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_DELETE_REQ>();

            string FriendName = string.Empty;
            Dictionary<Int64, PROTOCOL.COMMON.FRIEND_INFO>.ValueCollection FriendList = NrTSingleton<CTerritory>.Instance.GetFriendList();
            // A linear search over the stored friends that stops at the first UID match. If
            // nothing matches, FriendName stays empty and no message is shown.
            using (var it = FriendList.GetEnumerator())
            {
                while (it.MoveNext())
                {
                    PROTOCOL.COMMON.FRIEND_INFO FriendInfo = it.Current;
                    if (FriendInfo.i64FriendUID == GsFriendDeleteReq.FriendID)
                    {
                        FriendName = TKString.NEWString(FriendInfo.ID);
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(FriendName) == false)
            {
                string Param= ValtaNix.NTextManager.Instance.GetText("Notify", "146");
                string SystemMessage = string.Empty;

                // Fills the template's "param" token with the name and writes the result into
                // SystemMessage.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref SystemMessage, Param, "param", FriendName);
                GlobalFunc.SetSystemMessage(SystemMessage);
            }
            


            NrTSingleton<CTerritory>.Instance.DeleteFriendList(GsFriendDeleteReq.FriendID);

            // OpenUIForm is used here, so the friend list dialog is opened rather than only looked
            // up.
            FriendListDlg FriendListDlg = UIFormManager.Instance.OpenUIForm<FriendListDlg>("FriendList_New");

            if (null != FriendListDlg)
            {
                // The end page is the count divided by 10, rounded up. For example, 23 friends
                // give floor(2.3) = 2 plus 1 for the remainder, so 3 pages; 20 friends give 2
                // pages, and 0 friends give 0 pages.
                float iPageFloat = (float)NrTSingleton<CTerritory>.Instance.GetFriendCnt() / (float)10;
                int iPageInt = (int)Mathf.Floor(iPageFloat);
                FriendListDlg.EndPage_FriendList = (0 < NrTSingleton<CTerritory>.Instance.GetFriendCnt() % 10) ? iPageInt + 1 : iPageInt;
                FriendListDlg.UpdateFriendList();
            }
        }

        /// <summary>
        /// Replaces the local friend list. The header gives the counts, and then FriendCnt
        /// FRIEND_INFO records follow in the same stream and are keyed by friend UID.
        /// </summary>
        public static void GS_FRIENDLIST_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_FRIENDLIST_ACK GsFriendlistAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIENDLIST_ACK>();

            NrTSingleton<CTerritory>.Instance.FriendRecommentCnt   = GsFriendlistAck.RecommendCnt;
            NrTSingleton<CTerritory>.Instance.FriendCnt            = GsFriendlistAck.FriendCnt;

            // The list is cleared first, so the result mirrors the server and leaves no stale
            // friends behind.
            NrTSingleton<CTerritory>.Instance.ClearFriendList();  

            // The loop must read exactly FriendCnt records, or any later read from this
            // deserializer would go out of step.
            for (int i = 0; i < GsFriendlistAck.FriendCnt; i++)
            {
                PROTOCOL.COMMON.FRIEND_INFO FriendInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.FRIEND_INFO>();
                NrTSingleton<CTerritory>.Instance.AddFriendInfo(FriendInfo.i64FriendUID, FriendInfo);
            }

            // Only type 0 refreshes the dialog, resetting it to page 1. Other types update the
            // data alone. Example: 25 friends give 25/10 = 2, plus 1 for the remainder, so 3
            // pages.
            if (GsFriendlistAck.Type == 0)
            {
                FriendListDlg FriendListDlg = UIFormManager.Instance.GetUIForm<FriendListDlg>("FriendList_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
                if (null != FriendListDlg)
                {
                    FriendListDlg.CurPage_FriendList = 1;
                    FriendListDlg.EndPage_FriendList = GsFriendlistAck.FriendCnt / 10;
                    if (0 != GsFriendlistAck.FriendCnt % 10)
                        FriendListDlg.EndPage_FriendList++;
                    FriendListDlg.UpdateFriendList();
                }
            }
        }

        /// <summary>
        /// Replaces the recommendation list. A count of zero returns before the clear, so the
        /// previous recommendations are kept.
        /// </summary>
        public static void GS_FRIEND_RECOMMEND_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_FRIEND_RECOMMEND_ACK GsFriendRecommendAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_RECOMMEND_ACK>();

            if (0 == GsFriendRecommendAck.RecommandCnt)
                return;

            NrTSingleton<CTerritory>.Instance.ClearFriendRecommandList();

            for (int i = 0; i < GsFriendRecommendAck.RecommandCnt; i++)
            {
                PROTOCOL.COMMON.FRIEND_RECOMMAND FriendRecommandInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.FRIEND_RECOMMAND>();
                NrTSingleton<CTerritory>.Instance.AddFriendRecommandInfo(FriendRecommandInfo.i64FriendUID, FriendRecommandInfo);
            }

            // Type 0 opens the invite dialog on page 1, and type 100 re-checks the NPC guide
            // conditions. Any other type only stores the data.
            if (GsFriendRecommendAck.Type == 0)
            {
                FriendInviteDlg FriendInviteDlg = UIFormManager.Instance.OpenUIForm<FriendInviteDlg>("FriendInvite_New");
                if (null != FriendInviteDlg)
                {
                    FriendInviteDlg.CurPage_FriendRecommand = 1;
                    // Same rounding-up rule as the friend list: 10 recommendations give 1 page and
                    // 11 give 2.
                    float iPageFloat = (float)GsFriendRecommendAck.RecommandCnt / (float)10;
                    int iPageInt = (int)Mathf.Floor(iPageFloat);
                    FriendInviteDlg.EndPage_FriendRecommand = (0 < GsFriendRecommendAck.RecommandCnt % 10) ? iPageInt + 1 : iPageInt;
                    FriendInviteDlg.UpdateFriendRecommandList(true);
                }
            }
            else
            {
                if (GsFriendRecommendAck.Type == 100)
                {
                    NrTSingleton<NpcGuide>.Instance.CheckCondition();
                }
            }
        }

        /// <summary>
        /// Handles the reply to accepting or refusing a friend recommendation. Status 2 counts a
        /// new friend and shows notice 143, and status 3 shows notice 144. SetFriendStatus stores
        /// whatever status arrives, and the type then picks either a dialog refresh or a guide
        /// check.
        /// </summary>
        public static void GS_FRIEND_RECOMMEND_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_ACK GsFriendRecommendSetAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_ACK>();
            if (GsFriendRecommendSetAck.Result == 0)
            {
                if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.LEAGUEMATCHMAIN)     // 연맹 경쟁전에서는 응답이 빈 값이 오기때문에 예외 처리
                {
                    if (GsFriendRecommendSetAck.Status == 2)
                    {
                        // Only status 2 increments the local friend count, and it does so before
                        // the name message is built.
                        ++NrTSingleton<CTerritory>.Instance.FriendCnt;

                        string FriendName = TKString.NEWString(GsFriendRecommendSetAck.FriendName);

                        if (string.IsNullOrEmpty(FriendName) == false)
                        {
                            string Param = ValtaNix.NTextManager.Instance.GetText("Notify", "143");
                            string SystemMessage = string.Empty;
                            // These messages fill a token named "Param", while the deletion
                            // handler fills "param".
                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref SystemMessage, Param, "Param", FriendName);
                            GlobalFunc.SetSystemMessage(SystemMessage);
                        }
                    }
                    else if (GsFriendRecommendSetAck.Status == 3)
                    {
                        string FriendName = TKString.NEWString(GsFriendRecommendSetAck.FriendName);

                        if (string.IsNullOrEmpty(FriendName) == false)
                        {
                            string Param = ValtaNix.NTextManager.Instance.GetText("Notify", "144");
                            string SystemMessage = string.Empty;
                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref SystemMessage, Param, "Param", FriendName);
                            GlobalFunc.SetSystemMessage(SystemMessage);
                        }
                    }
                    // This runs for every status value, not just 2 and 3.
                    NrTSingleton<CTerritory>.Instance.SetFriendStatus(GsFriendRecommendSetAck.Status, GsFriendRecommendSetAck.FriendID);

                    if (GsFriendRecommendSetAck.Type == 0)
                    {
                        FriendInviteDlg FriendInviteDlg = UIFormManager.Instance.OpenUIForm<FriendInviteDlg>("FriendInvite_New");
                        if (null != FriendInviteDlg)
                            FriendInviteDlg.UpdateFriendRecommandList(false);
                    }
                    else if (GsFriendRecommendSetAck.Type == 100)
                    {
                        NrTSingleton<NpcGuide>.Instance.CheckCondition();
                    }
                }
                else
                {
                    // In the league match scene only the notice 144 message is shown, and no
                    // friend state is changed.
                    string FriendName = TKString.NEWString(GsFriendRecommendSetAck.FriendName);

                    if (string.IsNullOrEmpty(FriendName) == false)
                    {
                        string Param = ValtaNix.NTextManager.Instance.GetText("Notify", "144");
                        string SystemMessage = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref SystemMessage, Param, "Param", FriendName);
                        GlobalFunc.SetSystemMessage(SystemMessage);
                    }
                }
            }
            else 
            {
                // Failure codes map to messages: -1 and -2 share notice 141, -8 shows notice 142,
                // and any other nonzero code shows nothing.
                if (GsFriendRecommendSetAck.Result == -1
                    || GsFriendRecommendSetAck.Result == -2)
                {
                    string InvitedMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "141");
                    GlobalFunc.SetSystemMessage(InvitedMsg);
                }
                else if (GsFriendRecommendSetAck.Result == -8)
                {
                    string InvitedMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "142");
                    GlobalFunc.SetSystemMessage(InvitedMsg);
                }
            }
        }

        /// <summary>
        /// On success it shows notice 144 with the friend's name and hides the visit-friend request
        /// button on the main UI. Code -2 shows notice 142 and -3 shows notice 141, while other
        /// codes show nothing.
        /// </summary>
        public static void GS_FRIEND_RECOMMAND_INSERT_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_FRIEND_RECOMMAND_INSERT_SET_ACK GsFriendRecommendSetAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_RECOMMAND_INSERT_SET_ACK>();

            if (GsFriendRecommendSetAck.Result == 0)
            {
                string FriendName = TKString.NEWString(GsFriendRecommendSetAck.FriendName);

                if (string.IsNullOrEmpty(FriendName) == false)
                {
                    string Param = ValtaNix.NTextManager.Instance.GetText("Notify", "144");
                    string SystemMessage = string.Empty;
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref SystemMessage, Param, "Param", FriendName);
                    GlobalFunc.SetSystemMessage(SystemMessage);
                }

                MainDlg MainDlg = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6", "UI Root (2D)", TsLoadRequest.LoadType.None);
                if (null != MainDlg)
                    MainDlg.OffVisitFriendRequestButton();
            }
            else if (GsFriendRecommendSetAck.Result == -2)
            {
                string InvitedMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "142");
                GlobalFunc.SetSystemMessage(InvitedMsg);
            }
            else if (GsFriendRecommendSetAck.Result == -3)
            {
                string InvitedMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "141");
                GlobalFunc.SetSystemMessage(InvitedMsg);
            }
        }

        /// <summary>
        /// Each result code picks one message. Code -8 shows notice 142, -3 shows 141, and -1 shows
        /// system text 258. Code -9 fills the friend name into notice 160, and 0 fills it into
        /// notice 144. Any other code shows nothing.
        /// </summary>
        public static void GS_FRIEND_NAME_RECOMMEND_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_FRIEND_NAME_RECOMMEND_SET_ACK GsFriendNameRecommendAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_FRIEND_NAME_RECOMMEND_SET_ACK>();

            string SystemMessage = string.Empty;

            if (GsFriendNameRecommendAck.Result == -8)
            {
                string InvitedMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "142");
                GlobalFunc.SetSystemMessage(InvitedMsg);
            }
            else if (GsFriendNameRecommendAck.Result == -3)
            {
                string InvitedMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "141");
                GlobalFunc.SetSystemMessage(InvitedMsg);
            }
            else if (GsFriendNameRecommendAck.Result == -9)            
            {
                string InvitedMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "160");

                string Param = string.Empty;

                string FriendName = TKString.NEWString(GsFriendNameRecommendAck.FriendName);

                // Here the friend's name fills the "param" token in the -9 template, and the
                // filled text ends up in the variable named Param.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Param, InvitedMsg, "param", FriendName);

                GlobalFunc.SetSystemMessage(Param);
            }
            else if (GsFriendNameRecommendAck.Result == -1)
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "258"));
            }
            else if (GsFriendNameRecommendAck.Result == 0)
            {
                string InvitedMsg = ValtaNix.NTextManager.Instance.GetText("Notify", "144");

                string Param = string.Empty;

                string FriendName = TKString.NEWString(GsFriendNameRecommendAck.FriendName);

                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Param, InvitedMsg, "Param", FriendName);

                GlobalFunc.SetSystemMessage(Param);
            }

            if(SystemMessage != string.Empty)
                GlobalFunc.SetSystemMessage(SystemMessage);

        }
        #endregion //친구 관련

        #region ranking

        /// <summary>
        /// The deserializer itself is passed on with the page and count, so RankingManager reads
        /// the ranking records that follow the header.
        /// </summary>
        public static void GS_RANKING_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_RANKING_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RANKING_ACK>();

            NrTSingleton<RankingManager>.Instance.OnReceived_AllRanking_UserRanking(packet.page, packet.num, kDeserializePacket);
        }

        public static void GS_MYRANKING_ACK(NkDeserializePacket kDeserializePacket)
        {
        }

        /// <summary>
        /// Only tells RankingManager that rankings changed; no field of the packet is used.
        /// </summary>
        public static void GS_RANKING_UPDATED_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_RANKING_UPDATED_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RANKING_UPDATED_NFY>();

            NrTSingleton<RankingManager>.Instance.AllRanking_Updated();
        }

        /// <summary>
        /// Forwards the player's own rank and the count to RankingManager.
        /// </summary>
        public static void GS_RANKING_INFO_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_RANKING_INFO_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RANKING_INFO_ACK>();

            NrTSingleton<RankingManager>.Instance.OnReceived_AllRanking_RankingInfo(packet.myrank, packet.num);
        }

        #endregion // ranking

        public static void GS_GAMESETTING_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_GAMESETTING_SET_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GAMESETTING_SET_ACK>();
            if (packet == null)
                return;
        }

        #region 봉화대 관련

        /// <summary>
        /// Rebuilds the list of units received through the beacon. The list is cleared before the
        /// zero-count check, so a count of zero leaves it empty. The records are keyed by beacon
        /// ID.
        /// </summary>
        public static void GS_BEACONUNIT_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_BEACONUNIT_GET_ACK GsBeaconUnitGetAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BEACONUNIT_GET_ACK>();

            NrTSingleton<CTerritory>.Instance.ClearBeaconUnitList();

            if (GsBeaconUnitGetAck.UnitCnt == 0)
                return;

            for (int i = 0; i < GsBeaconUnitGetAck.UnitCnt; ++i)
            {
                PROTOCOL.COMMON.BEACON_UNIT_INFO BeaconUnitInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.BEACON_UNIT_INFO>();

                NrTSingleton<CTerritory>.Instance.AddBeaconUnitInfo(BeaconUnitInfo.i64BeaconID, BeaconUnitInfo);
            }

            // Scene objects are rebuilt only in the territory scene, and the old objects are
            // destroyed before the new ones are created.
            if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY)
            {
                NrTSingleton<CTerritory>.Instance.DestroyBeaconInfo();
                NrTSingleton<CTerritory>.Instance.CreateBeaconUnitObject();
            }

            NDebug.Log("봉화대 지원받은 유닛목록 : " + GsBeaconUnitGetAck.UnitCnt);
        }

        /// <summary>
        /// Stores beacon limits, received units and totals. Each list is cleared only when its
        /// count is positive, so a count of zero keeps the old entries.
        /// </summary>
        public static void GS_BEACON_INFO_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_BEACON_INFO_ACK GsbeaconInfoAck = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BEACON_INFO_ACK>();

            //현재 (남에게) 줄 수 있는 유닛
            if (0 < GsbeaconInfoAck.LimitInfo_Cnt)
                NrTSingleton<CTerritory>.Instance.ClearFriendBeaconUnitLimitList();

            //현재 제공 받은 유닛 목록
            if (0 < GsbeaconInfoAck.RcvInfo_Cnt)
                NrTSingleton<CTerritory>.Instance.ClearFriendBeaconUnitReceiveList();

            // Received-unit records are read before limit records, even though the header lists
            // the limit count first. This read order must follow the packet layout.
            for (int i = 0; i < GsbeaconInfoAck.RcvInfo_Cnt; ++i)
            {
                PROTOCOL.COMMON.BEACONUNIT_LIMITINFO BeaconunitLimitinfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.BEACONUNIT_LIMITINFO>();
                NrTSingleton<CTerritory>.Instance.AddFriendBeaconUnitReceiveInfo(BeaconunitLimitinfo.UnitKind, BeaconunitLimitinfo);
            }

            for (int i = 0; i < GsbeaconInfoAck.LimitInfo_Cnt; ++i)
            {
                PROTOCOL.COMMON.BEACONUNIT_LIMITINFO BeaconunitLimitinfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.BEACONUNIT_LIMITINFO>();
                NrTSingleton<CTerritory>.Instance.AddFriendBeaconUnitLimitInfo(BeaconunitLimitinfo.UnitKind, BeaconunitLimitinfo);
            }

            // The four totals are copied from the header and are set whatever the record counts
            // are.
            NrTSingleton<CTerritory>.Instance.FriendBeaconLevel = GsbeaconInfoAck.BeaconTotalLevel;
            NrTSingleton<CTerritory>.Instance.FriendBeaconSendedCnt = GsbeaconInfoAck.MySendUnitCnt;
            NrTSingleton<CTerritory>.Instance.FriendBeaconPermitCnt = GsbeaconInfoAck.ReceiveUnitTotalCnt;
            NrTSingleton<CTerritory>.Instance.FriendBeaconTotalCapacity = GsbeaconInfoAck.TotalCapacity;
        }

        #endregion //봉화대 관련
    }
}

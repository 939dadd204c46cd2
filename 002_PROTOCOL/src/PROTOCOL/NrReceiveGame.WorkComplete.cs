/*
 * Applies server results for finished timed work, battle matching and in-battle events to the
 * client's shared singletons: the territory, the user, open UI forms, audio, achievements and an
 * event manager. Each static handler reads its packet with GetPacket and then updates that state
 * directly. The work-complete handler branches on the command type, updating the target building's
 * status, level or unit levels. After the branch it writes experience, level and cash and
 * refreshes the UI. Two flags set inside the branch defer camp-unit updates to the very end, so
 * they run after all building and resource state is in place. The plunder-search success path
 * leaves the ack, map hash, battle mode and raw packet in GlobalFunc statics before it reserves
 * the move to a simulated battle stage.
 */
using System;
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using BaseTable;

namespace PROTOCOL
{
    partial class NrReceiveGame
    {
        /// <summary>
        /// Runs in three phases: a branch per command type that changes the target building, a
        /// common tail that syncs user experience, level and cash and refreshes UI, and then the
        /// deferred camp updates. Only the REINFORCE_REQ and REINFORCE_REMOVE branches return
        /// early, and only when their building is missing. Every other path, including an unmatched
        /// command type, still reaches the common tail.
        /// </summary>
        public static void GS_WORK_COMPLETE_NFY(NkDeserializePacket kDeserializePacket)
        {
            // These flags are set inside the branches but acted on only at the end, after building
            // status, worker counts and cash are settled. BUILD/UPGRADE can set both,
            // REINFORCE_REQ sets only the reposition flag, and the other branches set neither.
            bool bCheckCampUnitPlan = false;
            bool bCheckRepositionCampUnit = false;

            GS_WORK_COMPLETE_NFY result = kDeserializePacket.GetPacket<GS_WORK_COMPLETE_NFY>();
            // BUILD and UPGRADE share status, worker, sound and tutorial handling. Only UPGRADE
            // raises the level and picks between the two level-up effects.
            if (result.CommandType == GameDef.eCOMMAND_TYPE.BUILD || result.CommandType == GameDef.eCOMMAND_TYPE.UPGRADE)
            {
                // A missing building skips all per-building work but still cancels the push,
                // refreshes TPM, the unit dialog and the guide, and may add build news.
                CTerritoryBuilding pBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(result.Target_IDX);
                if (null != pBuilding)
                {
                    if (result.CommandType == GameDef.eCOMMAND_TYPE.UPGRADE)
                    {
                        // The level is raised locally by one rather than taken from the packet.
                        // ChangeGameObject is called after SetLevel, so it sees the new level.
                        pBuilding.SetLevel(pBuilding.level + 1);
                        pBuilding.ChangeGameObject();
                        bool bEffect = false;
                        // Only Kind 15 takes this path. It sets bEffect, which later selects the
                        // eff_levelup_palace prefab over the generic building one, and it adds the
                        // camera move, firework sound, achievement and placement event.
                        if (result.Kind == 15)
                        {
                            bEffect = true;
                            // The start time uses realtimeSinceStartup, which is not scaled by
                            // Time.timeScale. The two click flags are cleared before
                            // BuildingUpgradeEffectCheck is armed.
                            pBuilding.BuildingUpgradeEffectStartTime = Time.realtimeSinceStartup;
                            pBuilding.OnClickButtonEffectCheck = false;
							pBuilding.OnClickBuildCompleteButtonCheck = false;
                            pBuilding.BuildingUpgradeEffectCheck = true;

                        	// The camera move needs the scene object's CenterPos, so it is skipped
                        	// when no buildingObj exists. The later dialog update, sound,
                        	// achievement and placement calls still run.
                        	if (null != pBuilding.buildingObj)
                        		PublicMethod.CameraMoveToTerrainPos(pBuilding.buildingObj.CenterPos.x, pBuilding.buildingObj.CenterPos.z, 0.0f, 0.0f, 1.0f);
		
							NrTSingleton<MainDlgButtonManager>.Instance.UpdateNewArrivals();
                            AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/sfx_castle_firework", true, AudioManager.ePlayType.OVERLAP);

                            NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(TableAchievement.eAchievementKind.AK_UPGRADE_PRINCESS, 1);

                            // Built from the level after the increment, so upgrading from level 2
                            // to 3 sends "palacelevel_3".
                            string promotion = string.Format("palacelevel_{0}", pBuilding.level);
                            NrTSingleton<FiveRocksEventManager>.Instance.Placement(promotion);
                        }
                        if (null != pBuilding.buildingObj)
                        {
                            // Visual effects appear only in these three scenes. The completion
                            // sound below accepts a wider scene list.
                            if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY ||
                                Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.MINI_CASTLE ||
                                Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.OTHER_TERRITORY)
                            {
                                // The generic effect also receives buildinginfo.SizeX as an extra
                                // argument. The effect chosen by Kind 15 is called without it.
                                if (bEffect)
                                    InstantObjectManager.Make("Prefabs/Effects/eff_levelup_palace", pBuilding.buildingObj.CenterPos, 2.5f, null);
                                else
                                    InstantObjectManager.Make("Prefabs/Effects/eff_levelup_building", pBuilding.buildingObj.CenterPos, 2.5f, null, pBuilding.buildinginfo.SizeX);
                            }
                        }

                        // The event payload is an object array of the packet Kind followed by the
                        // already incremented level, for example {Kind, 3} after an upgrade to 3.
                        EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_ExtendBuildComplete), new object[]{result.Kind, pBuilding.level});                        
                    }
                    else
                    {
                        // A plain BUILD only shows the generic effect. The level is left
                        // unchanged.
                        if (null != pBuilding.buildingObj)
                        {
                            if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY ||
                                Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.MINI_CASTLE ||
                                Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.OTHER_TERRITORY)
                                InstantObjectManager.Make("Prefabs/Effects/eff_levelup_building", pBuilding.buildingObj.CenterPos, 2.5f, null, pBuilding.buildinginfo.SizeX);
                        }
                    }
                    // Both BUILD and UPGRADE end in the BUILDED status with the work record
                    // cleared. This comes before the remaining-building recount so the count sees
                    // the new status.
                    pBuilding.SetStatus(CTerritoryBuilding.Status.BUILDED);
                    pBuilding.WorkClear();

                    NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();

                    if (null != pBuilding.buildingObj && null != pBuilding.buildingObj.body)
                    {
                        // The completion sound is allowed in six scenes, which adds IN_DUNGEON,
                        // WAR_READY and SIEGE_GUILD_BATTLE to the effect scenes. It needs both
                        // buildingObj and its body, because the sound is attached to the body.
                        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY ||
                            Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.IN_DUNGEON ||
                            Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.OTHER_TERRITORY ||
                            Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.WAR_READY ||
                            Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.MINI_CASTLE ||
                            Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIEGE_GUILD_BATTLE)
                        {
                            AudioManager.Instance.PlaySFX(pBuilding.buildingObj.body, "BUILDING/UI_SFX_BUILD_COMPLETE", false, AudioManager.ePlayType.OVERLAP);
                        }
                    }

                    // The worker count is lowered only when IsPrisoner is 0. The label holds the
                    // enum name and index: UPGRADE on Target_IDX 42 gives
                    // "GS_WORK_COMPLETE_NFY+UPGRADE+42".
                    if (result.IsPrisoner == 0)
                    {
                        String logstr = String.Format("GS_WORK_COMPLETE_NFY+{0}+{1}", result.CommandType, result.Target_IDX);
                        NrTSingleton<CTerritory>.Instance.DecreaseUsagworkerNum(logstr);
                    }

                    QuestTutorial tutorialInfo = NrTSingleton<QuestManager>.Instance.TutorialInfo;
                    // The tutorial step advances only when the finished building's kind equals the
                    // tutorial's BuildKind. The attention dialog is closed before DoTutorial runs.
                    if (tutorialInfo.IsTutorial() && tutorialInfo.BuildKind == pBuilding.kind)
                    {
                        UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);
                        tutorialInfo.DoTutorial(string.Empty);
                    }

                    // Camps and building kinds 10, 12, 40 and 19 mark the camp unit plan for the
                    // refresh at the end of the handler.
                    if (TableBuildingInfo.IsCamp(pBuilding.kind) ||
                        pBuilding.kind == 10 ||
                        pBuilding.kind == 12 ||
                        pBuilding.kind == 40 ||
                        pBuilding.kind == 19)
                    {
                        bCheckCampUnitPlan = true;
                    }

                    // A narrower set than the plan check: only camps and kind 19 also need their
                    // units repositioned.
                    if (TableBuildingInfo.IsCamp(pBuilding.kind) ||
                        pBuilding.kind == 19
                        )
                    {
                        bCheckRepositionCampUnit = true;
                    }

					// Tested on the packet Kind rather than pBuilding.kind. The moat is added to
					// the list before UpdateMoatDirection runs.
					if (GameDef.IsMoat(result.Kind))
					{
						TMoatManager.Instance.AddMoatList(pBuilding.buildingObj);
						TMoatManager.Instance.UpdateMoatDirection();
					}
                }

                // Keyed by the packet IDX cast to int, not by Target_IDX. This cancels the local
                // push tied to this piece of work even when the building was not found.
                GlobalFunc.CancelLocalPush((int)result.IDX);

                NrTSingleton<CTerritory>.Instance.TPM.UpdateAll();

                // FindUIForm is used here, so the unit condition dialog is refreshed only when it
                // is returned, with no form created.
                UnitConditionDlg pUI = UIFormManager.Instance.FindUIForm<UnitConditionDlg>("UnitCondition_New2");
                if (null != pUI)
                {
                    pUI.UpdateUnit();
                }

                NrTSingleton<NpcGuide>.Instance.CheckCondition();
                                
                if (result.CommandType == GameDef.eCOMMAND_TYPE.BUILD)
                {
                    // A count of exactly 1 right after a BUILD means this is the only building of
                    // kind 7 or 48, so each news item is added only for the first such building.
                    // Upgrades never reach this check.
                    if (result.Kind == 7 && NrTSingleton<CTerritory>.Instance.GetBuildingCount(result.Kind) == 1)
                    {
                        NrTSingleton<NewsManager>.Instance.Add(new News_PrisionBuildComplete());
                    }
                    if (result.Kind == 48 && NrTSingleton<CTerritory>.Instance.GetBuildingCount(result.Kind) == 1)
                    {
                        NrTSingleton<NewsManager>.Instance.Add(new News_MarketBuildComplete());
                    }
                }
            }
            else if (result.CommandType == GameDef.eCOMMAND_TYPE.REINFORCE_REQ)
            {
                // Returning here on a missing building also skips the common tail. User
                // experience, level and cash from this packet are then not applied.
                CTerritoryBuilding pBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(result.Target_IDX);
                if (null == pBuilding)
                {
                    return;
                }

                if (null != pBuilding.buildingObj)
                {
                    if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY ||
                        Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.MINI_CASTLE ||
                        Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.OTHER_TERRITORY)
                    {
                        InstantObjectManager.Make("Prefabs/Effects/eff_levelup_building", pBuilding.buildingObj.CenterPos, 2.5f, null, pBuilding.buildinginfo.SizeX);
                    }
                }

                // A reinforcement ends in REINFORCED rather than BUILDED. It plays the same
                // generic effect and completion sound, but it does not touch the level, tutorial,
                // moat or remaining-building count.
                pBuilding.SetStatus(CTerritoryBuilding.Status.REINFORCED);
                pBuilding.WorkClear();

                if (null != pBuilding.buildingObj && null != pBuilding.buildingObj.body)
                {
                    if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY ||
                        Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.IN_DUNGEON ||
                        Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.OTHER_TERRITORY ||
                        Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.WAR_READY ||
                        Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.MINI_CASTLE ||
                        Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIEGE_GUILD_BATTLE)
                    {
                        AudioManager.Instance.PlaySFX(pBuilding.buildingObj.body, "BUILDING/UI_SFX_BUILD_COMPLETE", false, AudioManager.ePlayType.OVERLAP);
                    }
                }

				if (result.IsPrisoner == 0)
				{
					// With Target_IDX 42 the worker log label is
					// "GS_WORK_COMPLETE_NFY+REINFORCE_TYPE+42". The remove branch below uses the
					// same text.
					String logstr = String.Format("GS_WORK_COMPLETE_NFY+REINFORCE_TYPE+{0}", result.Target_IDX);
					NrTSingleton<CTerritory>.Instance.DecreaseUsagworkerNum(logstr);
				}
                

                GlobalFunc.CancelLocalPush((int)result.IDX);

                NrTSingleton<CTerritory>.Instance.TPM.UpdateAll();

                // Only the reposition flag is set for reinforcement. The camp unit plan is not
                // refreshed on this path.
                if (TableBuildingInfo.IsCamp(pBuilding.kind) || pBuilding.kind == 19)
                {
                    bCheckRepositionCampUnit = true;
                }
            }
            else if (result.CommandType == GameDef.eCOMMAND_TYPE.REINFORCE_REMOVE)
            {
                // A missing building returns early and skips the common tail, as in the
                // reinforce-request branch.
                CTerritoryBuilding pBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(result.Target_IDX);
                if (null == pBuilding)
                {
                    return;
                }
                // The status is set and the break sound played while the building still exists.
                // DeleteBuilding runs last so that buildingObj can still show its explosion.
                pBuilding.SetStatus(CTerritoryBuilding.Status.REMOVEED);

                if (pBuilding.buildingObj != null)
                {
                    // The break sound is attached to baseGO, whereas the completion sounds
                    // elsewhere use body.
                    AudioManager.Instance.PlaySFX(pBuilding.buildingObj.baseGO, "BUILDING/sfx_building_break", false, AudioManager.ePlayType.OVERLAP);
                }

                pBuilding.WorkClear();

                if (result.IsPrisoner == 0)
                {
                    String logstr = string.Format("GS_WORK_COMPLETE_NFY+REINFORCE_TYPE+{0}", result.Target_IDX);
                    NrTSingleton<CTerritory>.Instance.DecreaseUsagworkerNum(logstr);
                }

                if (pBuilding.buildingObj != null)
                {
                    pBuilding.buildingObj.ShowExplosion();
                }

                // Removal runs after the explosion and worker update, and before TPM.UpdateAll, so
                // the refresh works without this building.
                NrTSingleton<CTerritory>.Instance.DeleteBuilding(result.Target_IDX);
                

                NrTSingleton<CTerritory>.Instance.TPM.UpdateAll();
            }
            else if (result.CommandType == GameDef.eCOMMAND_TYPE.UNIT_UPGRADE)
            {
                // Unit upgrades change the unit level by Kind, not the building. A missing
                // building skips the level change entirely, but the push is still cancelled and
                // the guide rechecked.
                CTerritoryBuilding pBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(result.Target_IDX);
                if (null != pBuilding)
                {
                    pBuilding.WorkClear();
                    // The level is raised locally by one and narrowed to short: a level of 4
                    // becomes 5. The camp flags are not set here.
                    NrTSingleton<CTerritory>.Instance.SetUnitLevel(result.Kind, (short)(NrTSingleton<CTerritory>.Instance.GetUnitLevel(result.Kind) + 1));

                    // The building kind picks which dialog to refresh. For kind 15 the general
                    // info dialog is updated if found. For other kinds the upgrade dialog is
                    // fetched and gets the SCHOOL tab for kind 21, WORKSHOP for 22, and no update
                    // for any other kind.
                    if (pBuilding.kind == 15)
                    {
                        GeneralInfoDlg dlgSiege = UIFormManager.Instance.FindUIForm<GeneralInfoDlg>("GeneralInfo_New4");
                        if (dlgSiege != null)
                        {
                            dlgSiege.OnGeneralUpgradeFinished(result.Kind);
                        }
                    }
                    else
                    {
                        UnitUpgradeDlg dgl = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>("UnitUpgrade_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
                        if (null != dgl)
                        {
                            if (pBuilding.kind == 21)
                                dgl.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
                            else if (pBuilding.kind == 22)
                                dgl.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
                        }
                    }
                }

                GlobalFunc.CancelLocalPush((int)result.IDX);

                NrTSingleton<NpcGuide>.Instance.CheckCondition();
            }
            else if (result.CommandType == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE)
            {
                CTerritoryBuilding pBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(result.Target_IDX);
                if (null != pBuilding)
                {
                    pBuilding.WorkClear();
                    // Unlike unit upgrades, the siege level is set to the packet's absolute
                    // CurLevel. The common tail later assigns the same CurLevel field to the user
                    // Level.
                    NrTSingleton<CTerritory>.Instance.SetSiegeLevel(result.Kind, result.CurLevel);

                    if (pBuilding.kind == 15)
                    {
                        // GetUIForm is used here, unlike the FindUIForm lookups elsewhere.
                        // update_siege is called only for kind 15 buildings.
                        SiegeUpgradeInfoDlg dlgSiege = UIFormManager.Instance.GetUIForm<SiegeUpgradeInfoDlg>(SiegeUpgradeInfoDlg.UI_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
                        if (dlgSiege != null)
                        {
                            dlgSiege.update_siege();
                        }
                    }
                }

                GlobalFunc.CancelLocalPush((int)result.IDX);

                NrTSingleton<NpcGuide>.Instance.CheckCondition();
            }
            else if (result.CommandType == GameDef.eCOMMAND_TYPE.UPGRADE_UNIT_CLASS)
            {
                // A class upgrade only clears the work and refreshes the upgrade dialog tab. No
                // level is changed on the client here.
                CTerritoryBuilding pBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(result.Target_IDX);
                if (null != pBuilding)
                {
                    pBuilding.WorkClear();

                    UnitUpgradeDlg dlg = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>("UnitUpgrade_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
                    if (null != dlg)
                    {
                        if (pBuilding.kind == 21)
                            dlg.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
                        else if (pBuilding.kind == 22)
                            dlg.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
                    }
                }

                GlobalFunc.CancelLocalPush((int)result.IDX);
            }

            // The common tail starts here. It takes experience, level and cash from the packet
            // whatever the command type was.
            NrTSingleton<CUser>.Instance.Exp = result.TotalExp;
            NrTSingleton<CUser>.Instance.Level = result.CurLevel;

            // Old cash is read before SetCash overwrites it. Only a decrease is reported, as a
            // negative amount: 100 before and 70 after sends -30, while gains or no change send
            // nothing.
            int old_cash = NrTSingleton<CUser>.Instance.Cash;
            if (0 < old_cash - result.Cash_Cur)
            {
                NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "castlemode", (long)(-(old_cash - result.Cash_Cur)));
            }

            NrTSingleton<CTerritory>.Instance.SetCash(result.Cash_Cur);

            NrTSingleton<CTerritory>.Instance.UpdateUI();
            NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

            // When the selected object is the building this packet targets, its selection UI is
            // shown again so it reflects the new status and level.
            if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null &&
                result.Target_IDX == NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX)
            {
                NrTSingleton<CTerritory>.Instance.ShowSelectBuildingUI(result.Target_IDX);
            }

            // The deferred camp updates run after cash and UI refreshes. The plan update comes
            // before the reposition.
            if (bCheckCampUnitPlan)
            {
                NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFromTerritory();
            }

            if (bCheckRepositionCampUnit)
            {
                NrTSingleton<CTerritory>.Instance.RepositionCampUnit();
            }

            // Both dialogs are updated only when FindUIForm returns them.
            BuildSelectDlg pBuidSelectDlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New4");
            if (null != pBuidSelectDlg)
            {
                pBuidSelectDlg.UpdateUI();
            }

            MainDlg md = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
            if (null != md)
            {
                md.ShowGuideButton(true);
            }
        }

        public static void GS_IMMEDIATELY_COMPLETE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_IMMEDIATELY_COMPLETE_NFY result = kDeserializePacket.GetPacket<GS_IMMEDIATELY_COMPLETE_NFY>();
            if (result == null)
            {
                return;
            }
        }

        /// <summary>
        /// A nonzero Result shows a notice chosen by code, and any code not listed shows nothing.
        /// Success grants the plunder achievement, charges rice, records the plunder ID, stores the
        /// battle context in GlobalFunc statics and reserves the move to the simulated battle
        /// stage.
        /// </summary>
        public static void GS_PLUNDER_TARGET_SEARCH_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_PLUNDER_TARGET_SEARCH_ACK result = kDeserializePacket.GetPacket<GS_PLUNDER_TARGET_SEARCH_ACK>();

            if (result.Result != 0)
            {
                if (result.Result == -9) // 방어자와 매칭실패
                {
                    String szmessage = NTextManager.Instance.GetText("System", "297");
                    GlobalFunc.SetSystemMessage(szmessage, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
                }
                if (result.Result == -12) //탐색중인 유저 없음
                {
                    String szmessage = NTextManager.Instance.GetText("System", "298");
                    GlobalFunc.SetSystemMessage(szmessage, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
                }
                if (result.Result == -11) // 본인의 영토에 사람이 있을때
                {
                    String szmessage = NTextManager.Instance.GetText("System", "299");
                    GlobalFunc.SetSystemMessage(szmessage, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
                }
                if (result.Result == -13) // 상대방이 이미 싸움중
                {
                    String szmessage = NTextManager.Instance.GetText("System", "300");
                    GlobalFunc.SetSystemMessage(szmessage, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
                }
                if (result.Result == -14)
                {
                    // Code -14 opens a dedicated dialog instead of a system message.
                    UIFormManager.Instance.OpenUIForm<NotMatch_FirstPlaceUserDlg>("NotMatch_FirstPlaceUser", TsLoadRequest.LoadType.None, "UI Root (2D)");
                }
                if (result.Result == -15)
                {
                    // Code -15 shows the same System text 298 as code -12.
                    String szmessage = NTextManager.Instance.GetText("System", "298");
                    GlobalFunc.SetSystemMessage(szmessage, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);

                }
                if (result.Result == -8)    // 취소된 명령
                {
                    String szmessage = NTextManager.Instance.GetText("Notify", "322");
                    GlobalFunc.SetSystemMessage(szmessage, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
                }
            }
            else
            {
                NrTSingleton<SocialServiceManager>.Instance.AchievementSetting(TableAchievement.eAchievementKind.AK_COMPLETE_PLUNDER, 1);

                int old_rice = NrTSingleton<CTerritory>.Instance.GetRice();
                // The rice set from the packet is the total left after the search cost. The old
                // value was captured first so the spent amount can be reported at the end.
                NrTSingleton<CTerritory>.Instance.SetRice(result.SearchOwnerCostSub_TotalRice, null, true);
                NrTSingleton<CTerritory>.Instance.RevengePlunderID = result.PlunderID;

                // These statics hold the ack, its map hash, the "siege_battle" mode string and the
                // whole deserialized packet after this handler returns. They are set before the
                // stage move is reserved.
                GlobalFunc.gs_plunder_target_search_ack = result;
                GlobalFunc.MapVersionHash = result.MapHash;

                GlobalFunc.battle_mode = "siege_battle";   
                GlobalFunc.battle_packet = kDeserializePacket; 

                MPButtonDlg ui_battle_result = UIFormManager.Instance.OpenUIForm<MPButtonDlg>("MPButton", TsLoadRequest.LoadType.None, "UI Root (2D)");
                ui_battle_result.SetActiveUserInfo(true);
                // Attacker and defender rows each get their balance score, foot control point and
                // matching score from the ack.
                ui_battle_result.SetUserInfo(MPButtonDlg.eUserType.UT_ATTACKER, result.AttackBalanceScore, result.AttackFootControlPoint, result.AttackerMatchingScore);
                ui_battle_result.SetUserInfo(MPButtonDlg.eUserType.UT_DEFENSE, result.DefenseBalanceScore, result.DefenseFootControlPoint, result.DefenseMatchingScore);

                // ReserveMoveStage is given a new SimBattleStage constructed with true.
                Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new SimBattleStage(true));

                // Only a decrease is reported: 500 rice before and 350 after sends a "gold"
                // consume event of -150.
                if (0 < old_rice - result.SearchOwnerCostSub_TotalRice)
                {
                    NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "consume", (long)(-(old_rice - result.SearchOwnerCostSub_TotalRice)));
                }
            }
        }

        public static void GS_UNIT_DEPLOY_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_UNIT_DEPLOY_ACK result = kDeserializePacket.GetPacket<GS_UNIT_DEPLOY_ACK>();

            // Nothing is processed while the territory reports a simulator battle.
            if(NrTSingleton<CTerritory>.Instance.IsSimulatorBattle)
                return;

            if (result.Result != 0)
            {
                if (result.Result == 11) // 본진점수 : 배치 실패
                {
                    string kind = null;
                    NrUnitInfoType unitInfoType = (BattleRoomViewer.IsRTS) ? NrUnitInfoType.RTS : NrUnitInfoType.SIEGE;
                    NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(result.UnitKind, unitInfoType);
                    if (null != unitInfo)
                    {
                        kind = unitInfo.Name;
                    }
                    else
                    {
                        kind = String.Format("kind:{0}", result.UnitKind);
                    }
                }
            }
        }

        /// <summary>
        /// Here Result 1 means success, unlike the zero success code in the other handlers. When
        /// the local user is the attacker, the unit is dropped through the camera controller at the
        /// packet's cell and frame sync. Battle info is added only if the battle room is not yet
        /// running; deploys by other users always add it.
        /// </summary>
        public static void GS_SIEGGUILDBATTLE_UNIT_DEPLOY_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_SIEGGUILDBATTLE_UNIT_DEPLOY_ACK result = kDeserializePacket.GetPacket<GS_SIEGGUILDBATTLE_UNIT_DEPLOY_ACK>();

            if (result.Result == 1)  // 유닛 배치 성공
            {
                if (result.i64OffenserUID == NrTSingleton<CUser>.Instance.UID)
                {
                    MainCameraController mainCameraCTRL = GlobalFunc.GetCamera();
                    mainCameraCTRL.BattleUnitDrop(result.KIND, result.LEVEL, result.Cell_X, result.Cell_Y, result.FrameSync);

                    if (false == SimBattleStage.battleRoom.IsBattleRun)
                    {
                        SIEGEGUILDBATTL_BATTLE_INFO battle_info = new SIEGEGUILDBATTL_BATTLE_INFO();

                        battle_info.i64BattleID = result.i64BattleID;
                        battle_info.i64OffenserUID = result.i64OffenserUID;
                        battle_info.i64DefenserUID = result.i64DefenserUID;
                        battle_info.szOffenserNickName = result.OffenserNickName;
                        battle_info.szDefenserNickName = result.DefenserNickName;

                        SiegeGuildBattleManager.Instance.AddBattleList(battle_info);
                    }
                }
                else
                {
                    SIEGEGUILDBATTL_BATTLE_INFO battle_info = new SIEGEGUILDBATTL_BATTLE_INFO();

                    battle_info.i64BattleID = result.i64BattleID;
                    battle_info.i64OffenserUID = result.i64OffenserUID;
                    battle_info.i64DefenserUID = result.i64DefenserUID;
                    battle_info.szOffenserNickName = result.OffenserNickName;
                    battle_info.szDefenserNickName = result.DefenserNickName;

                    SiegeGuildBattleManager.Instance.AddBattleList(battle_info);
                }
            }
            else
            {
                // A failure is shown only to the attacker. Both buttons call MoveTerritoryStage,
                // so any choice leaves for the territory stage.
                if (result.i64OffenserUID == NrTSingleton<CUser>.Instance.UID)
                {
                    NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, new ButtnEventDelegate(GlobalFunc.MoveTerritoryStage), null, new ButtnEventDelegate(GlobalFunc.MoveTerritoryStage), NTextManager.Instance.GetText("interface", "1813"), NTextManager.Instance.GetText("interface", "1812"), string.Empty, TsLoadRequest.LoadType.None);
                }
            }
        }

        public static void GS_SIEGEGUILDBATTLE_DELETE_BATTLE_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_SIEGEGUILDBATTLE_DELETE_BATTLE_NFY result = kDeserializePacket.GetPacket<GS_SIEGEGUILDBATTLE_DELETE_BATTLE_NFY>();

            // Battles are removed by the attacker UID, which is the same offenser UID stored when
            // they were added.
            SiegeGuildBattleManager.Instance.DeleteBattleList(result.i64OffenserUID);
        }

        // 공격 지역에 유닛배치 요청에 대한 리턴
        public static void GS_BEACONUNIT_DEPLOY_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_BEACONUNIT_DEPLOY_ACK result = kDeserializePacket.GetPacket<GS_BEACONUNIT_DEPLOY_ACK>();
            if (result == null)
            {
                return;
            }
        }

        // 건물 파괴 명령 완료 알림
        public static void GS_BUILD_DESTROY_ACK(NkDeserializePacket kDeserializePacket)
        {
            // The prisoner count is formatted into System text 318 and looted, then the message is
            // both queued locally and sent to the server. The two copies share one frame sync two
            // frames ahead: at curSimFrame 120 both use 122, so they line up in the simulation.
            GS_BUILD_DESTROY_ACK result = kDeserializePacket.GetPacket<GS_BUILD_DESTROY_ACK>();
            if (result.Prisoner > 0)
            {
                string strMessage = NTextManager.Instance.GetText("System", "318");
                string strReplace = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplace, strMessage, "param", result.Prisoner);
                NrTSingleton<BattleRoom>.Instance.LootPrison(result.Prisoner);
                int sync = SimBattleStage.simulator.curSimFrame + 2;
                SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgSystemMessage(sync, -1, (int)PROTOCOL.GAME.ID.ePACKET_ID.PLAY_GAME, (int)GameDef.eMESSAGE_TYPE.STATE_MESSAGE, strReplace));
                GS_GAME_MESSAGE_REQ req = new GS_GAME_MESSAGE_REQ();
                // UID -1 and isSoloPlay 1 mark the request as a system message in a solo session.
                // The text is sent as a char array.
                req.i64UID = -1;
                req.isSoloPlay = 1;
                req.i32FrameSync = sync;
                req.i32RoomID = SimBattleStage.battleRoom.RoomID;
                req.msg = strReplace.ToCharArray();
                SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GAME_MESSAGE_REQ, req);
            }
            List<NrItemInfo> stealInfos = new List<NrItemInfo>();
            // Entries whose kind and level have no table row, or whose count is zero or less, are
            // skipped. The loop reads BATTLE_ITEM_STEAL_MAX slots from each array.
            for (int i = 0; i < DEFINE.GameDefine.BATTLE_ITEM_STEAL_MAX; i++)
            {
                int itemkind = result.steal_item_kind[i];
                int itemlvl = result.steal_item_level[i];
                int itemnum = result.steal_item_num[i];

                NrItemInfo itemInfo = NrTSingleton<TableItem>.Instance.Get(itemkind, itemlvl);

                if (itemInfo == null)
                {
                    continue;
                }

                if (itemnum <= 0)
                {
                    continue;
                }
                stealInfos.Add(itemInfo);
            }

            // One, two or three readable entries pick Interface text 1838, 1839 or 1840. Zero
            // entries, or more than three, show no steal notice.
            if (stealInfos.Count == 1)
            {
                string strMessage = NTextManager.Instance.GetText("Interface", "1838");
                string strReplace = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplace, strMessage, "param1", stealInfos[0].ITEM_NAME, "param2", result.steal_item_num[0]);
                GlobalFunc.SetSystemMessage(strReplace, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            }
            else if (stealInfos.Count == 2)
            {
                string strMessage = NTextManager.Instance.GetText("Interface", "1839");
                string strReplace = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplace, strMessage, "param1", stealInfos[0].ITEM_NAME, "param2", result.steal_item_num[0], "param3", stealInfos[1].ITEM_NAME, "param4", result.steal_item_num[1]);
                GlobalFunc.SetSystemMessage(strReplace, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            }
            else if (stealInfos.Count == 3)
            {
                string strMessage = NTextManager.Instance.GetText("Interface", "1840");
                string strReplace = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplace, strMessage, "param1", stealInfos[0].ITEM_NAME, "param2", result.steal_item_num[0], "param3", stealInfos[1].ITEM_NAME, "param4", result.steal_item_num[1], "param5", stealInfos[2].ITEM_NAME, "param6", result.steal_item_num[2]);
                GlobalFunc.SetSystemMessage(strReplace, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            }

            // The horse count notice and the two missing-building notices are independent, so
            // several notices can appear for one packet.
            if (result.horse_getted > 0)
            {
                string strMessage = NTextManager.Instance.GetText("System", "320");
                string strReplace = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strReplace, strMessage, "param", result.horse_getted);
                GlobalFunc.SetSystemMessage(strReplace, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            }

            if (result.no_prisoncamp_message == true)
            {
                string strMessage = NTextManager.Instance.GetText("Notify", "224");
                GlobalFunc.SetSystemMessage(strMessage, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            }

            if (result.no_horsehouse_message == true)
            {
                string strMessage = NTextManager.Instance.GetText("Notify", "225");
                GlobalFunc.SetSystemMessage(strMessage, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            }
        }

        // 레벨업 했습니다
        public static void GS_LEVELUP_NFY(NkDeserializePacket kDeserializePacket)
        {
            // Experience and level are replaced with the packet's values rather than added to.
            GS_LEVELUP_NFY result = kDeserializePacket.GetPacket<GS_LEVELUP_NFY>();

            // 유저 레벨 갱신
            NrTSingleton<CUser>.Instance.Level = result.Level;
            NrTSingleton<CUser>.Instance.Exp = result.Exp;
                        
            NDebug.Log("GS_LEVELUP_NFY");
        }

        public static void GS_TREATMENTCOMPLETETIME_NFY(NkDeserializePacket kDeserializePacket)
        {
            // GeneralKind and TreatmentCompleteSec are read in pairs by index, up to
            // GeneralKind.Length. Slots with kind 0 are skipped.
            GS_TREATMENTCOMPLETETIME_NFY result = kDeserializePacket.GetPacket<GS_TREATMENTCOMPLETETIME_NFY>();

            for(int i = 0; i < result.GeneralKind.Length; i++)
            {
                if (result.GeneralKind[i] == 0)
                    continue;

                // A positive value sets the remaining treatment seconds on the unit group, if one
                // is found. Zero or less counts as finished and calls on_general_treated for that
                // general.
                if (result.TreatmentCompleteSec[i] > 0)
                {
                    CTerritoryUnitGroup ug = NrTSingleton<CTerritory>.Instance.GetUnitGroup(result.GeneralKind[i]);
                    if (ug != null)
                    {
                        ug.SetTreatmentCompleteSec(result.TreatmentCompleteSec[i]);
                    }
                }
                else
                {
                    NrTSingleton<CTerritory>.Instance.on_general_treated(result.GeneralKind[i]);
                }
            }

            // The unit condition notice is turned off once, after every slot has been handled.
            NrTSingleton<CTerritory>.Instance.ShowUnitConditionButtonNotice(false);
        }

        public static void GS_RESOURCE_SET_NFY(NkDeserializePacket kDeserializePacket)
        {
            GS_RESOURCE_SET_NFY result = kDeserializePacket.GetPacket<GS_RESOURCE_SET_NFY>();
            NDebug.Log("GS_RESOURCE_SET_NFY");
        }
    }
}

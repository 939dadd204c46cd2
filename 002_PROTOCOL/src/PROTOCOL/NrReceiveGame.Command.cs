/*
 * Handles server replies and notices for territory commands. Each static handler reads one packet
 * from the NkDeserializePacket and, where it checks Result, returns early on a nonzero value. It
 * then applies the server's values to the shared singletons CTerritory, CUser, Inventory and
 * ItemMake before refreshing UI. Work on buildings starts in GS_COMMAND_ACK and is rolled back in
 * GS_COMMAND_CANCEL_ACK, and the two use matching worker-count keys and push ids. The remaining
 * handlers update resource totals, cell positions, the craft queue and inventory, and some reserve
 * a reload of the territory stage.
 */
using BaseTable;
using EventTriggerSystem;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using System;
using UnityEngine;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Undoes a pending building command once the server confirms the cancel. A build cancel
		/// deletes the building outright. Extend, reinforce and remove cancels set it back to
		/// BUILDED and rebuild its game object. After any branch, a found building always gets the
		/// server's resource totals and a cleared work, and some command types also cancel the
		/// scheduled push or reposition camp units.
		/// </summary>
		public static void GS_COMMAND_CANCEL_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_COMMAND_CANCEL_ACK packet = kDeserializePacket.GetPacket<GS_COMMAND_CANCEL_ACK>();
			// A nonzero Result is only logged; nothing local changes.
			if (packet.Result != 0)
			{
				NDebug.Log("GS_COMMAND_CANCEL_ACK result:{0}", new object[]
				{
					packet.Result
				});
				return;
			}
			// BIDX is looked up before any branch. An unknown building ends the handler silently,
			// so resources are not refreshed either.
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.BIDX);
			if (building == null)
			{
				return;
			}
			if (packet.CommandType == GameDef.eCOMMAND_TYPE.BUILD_CANCEL)
			{
				NDebug.Log("건설취소 패킷 받음", new object[0]);
				// Deletion goes by building.IDX, but the building object fetched above is still
				// used later for its work index and WorkClear.
				NrTSingleton<CTerritory>.Instance.DeleteBuilding(building.IDX);
				// This matches GS_COMMAND_ACK, which increases the worker count only when
				// IsPrisoner is 0. The decrease therefore happens under the same condition, keyed
				// by cancel type and building index.
				if (packet.IsPrisoner == 0)
				{
					string addKey = string.Format("GS_COMMAND_CANCEL_ACK+BUILD_CANCEL_TYPE+{0}", building.IDX);
					NrTSingleton<CTerritory>.Instance.DecreaseUsagworkerNum(addKey);
				}
				// Recomputes the remaining building count after the deletion, as the build branch
				// of GS_COMMAND_ACK does after creating one.
				NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();
			}
			else if (packet.CommandType == GameDef.eCOMMAND_TYPE.EXTEND_CANCEL)
			{
				building.SetStatus(CTerritoryBuilding.Status.BUILDED);
				building.ChangeGameObject();
				if (packet.IsPrisoner == 0)
				{
					string addKey2 = string.Format("GS_COMMAND_CANCEL_ACK+EXTEND_CANCEL_TYPE+{0}", building.IDX);
					NrTSingleton<CTerritory>.Instance.DecreaseUsagworkerNum(addKey2);
				}
			}
			else if (packet.CommandType == GameDef.eCOMMAND_TYPE.REINFORCE_CANCEL)
			{
				building.SetStatus(CTerritoryBuilding.Status.BUILDED);
				building.ChangeGameObject();
				if (packet.IsPrisoner == 0)
				{
					string addKey3 = string.Format("GS_COMMAND_CANCEL_ACK+REINFORCE_CANCEL_TYPE+{0}", building.IDX);
					NrTSingleton<CTerritory>.Instance.DecreaseUsagworkerNum(addKey3);
				}
			}
			else if (packet.CommandType == GameDef.eCOMMAND_TYPE.REMOVE_CANCEL)
			{
				building.SetStatus(CTerritoryBuilding.Status.BUILDED);
				building.ChangeGameObject();
				if (packet.IsPrisoner == 0)
				{
					string addKey4 = string.Format("GS_COMMAND_CANCEL_ACK+REINFORCE_CANCEL_TYPE+{0}", building.IDX);
					NrTSingleton<CTerritory>.Instance.DecreaseUsagworkerNum(addKey4);
				}
			}
			// Resources are set from the packet's absolute totals, so any refund is already
			// included. UpdateMainResourceUI then shows them.
			NrTSingleton<CTerritory>.Instance.SetResources(packet.Rice, packet.Tree, packet.Stone, packet.Iron);
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
			if (packet.CommandType == GameDef.eCOMMAND_TYPE.EXTEND_CANCEL)
			{
				// Only an extend cancel reopens the selection UI for the building.
				NrTSingleton<CTerritory>.Instance.ShowSelectBuildingUI(packet.BIDX);
			}
			if (packet.CommandType == GameDef.eCOMMAND_TYPE.BUILD_CANCEL || packet.CommandType == GameDef.eCOMMAND_TYPE.EXTEND_CANCEL)
			{
				// GS_COMMAND_ACK passes packet.WORKIDX as the push id, so the same id is read from
				// the building's work here, before WorkClear runs.
				GlobalFunc.CancelLocalPush((int)building.GetWorkIdx());
			}
			building.WorkClear();
			if (packet.CommandType == GameDef.eCOMMAND_TYPE.EXTEND_CANCEL || packet.CommandType == GameDef.eCOMMAND_TYPE.REINFORCE_CANCEL)
			{
				// Camps and kind 19 get their units repositioned, as GS_COMMAND_ACK does when such
				// work starts.
				if (TableBuildingInfo.IsCamp(building.kind) || building.kind == 19)
				{
					NrTSingleton<CTerritory>.Instance.RepositionCampUnit();
				}
			}
		}

		/// <summary>
		/// Applies a server-accepted command to the local territory and branches on CommandType to
		/// start the matching work on the target building. Started branches record the work with
		/// SetWork or create the building, set its status and, when IsPrisoner is 0, increase the
		/// used worker count. Several also schedule a local push for when the work should end.
		/// After the branch, resources, cash and prisoner count come from the packet, and the
		/// selection and guide UI are refreshed.
		/// </summary>
		public static void GS_COMMAND_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_COMMAND_ACK packet = kDeserializePacket.GetPacket<GS_COMMAND_ACK>();
			// CreateBuildingFromTemp sets this by ref. When it is true, the selection UI near the
			// end is not shown.
			bool flag = false;
			if (packet.Result != 0)
			{
				// A failed build drops the temporary placement building; other failures just
				// return.
				if (packet.CommandType == GameDef.eCOMMAND_TYPE.BUILD)
				{
					NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
				}
				return;
			}
			// The received CompleteTime is added to PublicMethod.time(), so every SetWork below
			// gets a point in time rather than an offset. For time() 1000 and a received 300, the
			// work completes at 1300.
			packet.CompleteTime += PublicMethod.time();
			if (packet.CommandType == GameDef.eCOMMAND_TYPE.BUILD)
			{
				// The new building starts with uiStatus 1 and takes its kind, index and sub kind
				// from the packet before the temporary building is turned into it.
				BUILD_INFO build_INFO = new BUILD_INFO();
				build_INFO.i32BuildKind = packet.Kind;
				build_INFO.i64IDX = packet.TARGETIDX;
				build_INFO.uiStatus = 1u;
				build_INFO.i32SubKind = packet.SkillKind;
				NrTSingleton<CTerritory>.Instance.CreateBuildingFromTemp(packet, build_INFO, ref flag);
				if (packet.IsPrisoner == 0)
				{
					string addKey = string.Format("GS_COMMAND_CANCEL_ACK+BUILD_TYPE+{0}", packet.TARGETIDX);
					NrTSingleton<CTerritory>.Instance.IncreaseUsageWorkerNum(addKey);
				}
				NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();
				NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
				if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_BUILD))
				{
					NrBuildingInfo nrBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(build_INFO.i32BuildKind, 1, NrBuildingInfoType.Level);
					// A zero BuildTime means no push. Otherwise the delay passed is BuildTime *
					// 1000 + 10000, so BuildTime 60 gives 70000.
					if (nrBuildingInfo != null && nrBuildingInfo.BuildTime != 0)
					{
						string arg = nrBuildingInfo.Name + "{a}이/가 Lv.1로 건설되었습니다.";
						string content = string.Empty;
						// content starts empty and receives its text by ref from ReplaceParam,
						// with the built message as the parameter.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref content, new object[]
						{
							arg
						});
						// The work index doubles as the push id, which GS_COMMAND_CANCEL_ACK uses
						// to cancel the push.
						GlobalFunc.SendLocalPush((int)packet.WORKIDX, nrBuildingInfo.BuildTime * 1000 + 10000, content);
					}
				}
			}
			else if (packet.CommandType == GameDef.eCOMMAND_TYPE.EXTEND)
			{
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.TARGETIDX);
				if (building != null)
				{
					// Extend records the work with owner 0 and marks the building EXTENDING. level
					// + 1 is the level being reached, and it is used in the event below and in the
					// push text.
					building.SetWork(packet.WORKIDX, 0L, packet.TARGETIDX, packet.Kind, packet.SkillKind, packet.CommandType, packet.CompleteTime, (packet.IsPrisoner <= 0) ? false : true);
					building.SetStatus(CTerritoryBuilding.Status.EXTENDING);
					AudioManager.Instance.PlaySFX(building.buildingObj.baseGO, "BUILDING/UI_SFX_BUILD_START", true, AudioManager.ePlayType.OVERLAP);
					if (packet.IsPrisoner == 0)
					{
						string addKey2 = string.Format("GS_COMMAND_ACK+EXTEND_TYPE+{0}", packet.TARGETIDX);
						NrTSingleton<CTerritory>.Instance.IncreaseUsageWorkerNum(addKey2);
					}
					NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
					EventTriggerManager.Instance.OnEvent(typeof(Event_ExtendBuildStart), new object[]
					{
						packet.Kind,
						building.level + 1
					});
				}
				// This push block and the headup call after it sit outside the null check on
				// building, so each of them checks building itself.
				if (building != null && NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_BUILD))
				{
					// The push text and delay use the next level's table entry, since
					// building.level still holds the current level.
					NrBuildingInfo nrBuildingInfo2 = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level + 1, NrBuildingInfoType.Level);
					if (nrBuildingInfo2 != null && nrBuildingInfo2.BuildTime != 0)
					{
						string arg2 = string.Concat(new object[]
						{
							nrBuildingInfo2.Name,
							"{a}이/가 Lv.",
							building.level + 1,
							"로 건설되었습니다."
						});
						string content2 = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref content2, new object[]
						{
							arg2
						});
						GlobalFunc.SendLocalPush((int)packet.WORKIDX, nrBuildingInfo2.BuildTime * 1000 + 10000, content2);
					}
				}
				if (building != null)
				{
					building.buildingObj.Show_BuildHeadup(false, 0L, 0L, string.Empty, false);
				}
			}
			else if (packet.CommandType == GameDef.eCOMMAND_TYPE.REINFORCE)
			{
				// Reinforce and remove return at once on an unknown building. Unlike extend, this
				// also skips the resource update at the end.
				CTerritoryBuilding building2 = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.TARGETIDX);
				if (building2 == null)
				{
					return;
				}
				building2.SetWork(packet.WORKIDX, 0L, packet.TARGETIDX, packet.Kind, packet.SkillKind, packet.CommandType, packet.CompleteTime, (packet.IsPrisoner <= 0) ? false : true);
				building2.SetStatus(CTerritoryBuilding.Status.REINFORCING);
				if (packet.IsPrisoner == 0)
				{
					string addKey3 = string.Format("GS_COMMAND_ACK+REINFORCE_TYPE+{0}", packet.TARGETIDX);
					NrTSingleton<CTerritory>.Instance.IncreaseUsageWorkerNum(addKey3);
				}
				if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_BUILD))
				{
					NrBuildingInfo nrBuildingInfo3 = NrTSingleton<TableBuildingInfo>.Instance.Get(building2.kind, building2.level + 1, NrBuildingInfoType.Level);
					if (nrBuildingInfo3 != null && nrBuildingInfo3.BuildTime != 0)
					{
						string arg3 = string.Concat(new object[]
						{
							nrBuildingInfo3.Name,
							"{a}이/가 Lv.",
							building2.level + 1,
							"로 강화되었습니다."
						});
						string content3 = string.Empty;
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref content3, new object[]
						{
							arg3
						});
						GlobalFunc.SendLocalPush((int)packet.WORKIDX, nrBuildingInfo3.BuildTime * 1000 + 10000, content3);
					}
				}
			}
			else if (packet.CommandType == GameDef.eCOMMAND_TYPE.REMOVE)
			{
				CTerritoryBuilding building3 = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.TARGETIDX);
				if (building3 == null)
				{
					return;
				}
				// Remove sets REMOVEING status and takes a worker, but schedules no push.
				building3.SetWork(packet.WORKIDX, 0L, packet.TARGETIDX, packet.Kind, packet.SkillKind, packet.CommandType, packet.CompleteTime, (packet.IsPrisoner <= 0) ? false : true);
				building3.SetStatus(CTerritoryBuilding.Status.REMOVEING);
				if (packet.IsPrisoner == 0)
				{
					string addKey4 = string.Format("GS_COMMAND_ACK+REINFORCE_TYPE+{0}", packet.TARGETIDX);
					NrTSingleton<CTerritory>.Instance.IncreaseUsageWorkerNum(addKey4);
				}
			}
			else if (packet.CommandType == GameDef.eCOMMAND_TYPE.UPGRADE_TYPE)
			{
				CTerritoryBuilding building4 = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.TARGETIDX);
				if (building4 != null)
				{
					// Upgrade work is recorded with the current user's UID as owner, whereas the
					// extend, reinforce and remove branches pass 0.
					building4.SetWork(packet.WORKIDX, NrTSingleton<CUser>.Instance.UID, packet.TARGETIDX, packet.Kind, packet.SkillKind, packet.CommandType, packet.CompleteTime, Convert.ToBoolean(packet.IsPrisoner));
					// For any kind but 15, an open UnitUpgrade_New dialog is refreshed. Kind 21
					// picks its SCHOOL view and kind 22 its WORKSHOP view; other kinds leave it
					// unchanged.
					if (building4.kind != 15)
					{
						UnitUpgradeDlg uIForm = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>("UnitUpgrade_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
						if (null != uIForm)
						{
							if (building4.kind == 21)
							{
								uIForm.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
							}
							else if (building4.kind == 22)
							{
								uIForm.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
							}
						}
					}
					building4.SetStatus(CTerritoryBuilding.Status.UPGRADING);
					if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_UPGRADE))
					{
						// The upgrade table is looked up at the unit's current level + 1, so the
						// push names the level being reached. A current level of 3 gives Lv.4 and
						// the table's UPGRADE_TIME for level 4.
						NrUpgradeInfo nrUpgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(packet.Kind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(packet.Kind) + 1);
						if (nrUpgradeInfo != null)
						{
							string arg4 = string.Concat(new object[]
							{
								nrUpgradeInfo.UNITNAME,
								"{a}이/가 Lv.",
								NrTSingleton<CTerritory>.Instance.GetUnitLevel(packet.Kind) + 1,
								"로 강화되었습니다."
							});
							string content4 = string.Empty;
							NrTSingleton<CTextParser>.Instance.ReplaceParam(ref content4, new object[]
							{
								arg4
							});
							GlobalFunc.SendLocalPush((int)packet.WORKIDX, nrUpgradeInfo.UPGRADE_TIME * 1000 + 10000, content4);
						}
					}
				}
			}
			else if (packet.CommandType == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE)
			{
				CTerritoryBuilding building5 = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.TARGETIDX);
				if (building5 != null)
				{
					building5.SetWork(packet.WORKIDX, NrTSingleton<CUser>.Instance.UID, packet.TARGETIDX, packet.Kind, packet.SkillKind, packet.CommandType, packet.CompleteTime, Convert.ToBoolean(packet.IsPrisoner));
					// Only kind 15 refreshes the siege upgrade dialog, while the status becomes
					// UPGRADING for any found building.
					if (building5.kind == 15)
					{
						SiegeUpgradeInfoDlg uIForm2 = UIFormManager.Instance.GetUIForm<SiegeUpgradeInfoDlg>(SiegeUpgradeInfoDlg.UI_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
						if (null != uIForm2)
						{
							uIForm2.update_siege();
						}
					}
					building5.SetStatus(CTerritoryBuilding.Status.UPGRADING);
				}
			}
			else if (packet.CommandType == GameDef.eCOMMAND_TYPE.ITEM_UPGRADE)
			{
				CTerritoryBuilding building6 = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.TARGETIDX);
				if (building6 != null)
				{
					building6.SetWork(packet.WORKIDX, NrTSingleton<CUser>.Instance.UID, packet.TARGETIDX, packet.Kind, packet.SkillKind, packet.CommandType, packet.CompleteTime, Convert.ToBoolean(packet.IsPrisoner));
					// Item upgrade refreshes the same dialog as UPGRADE_TYPE, but without
					// excluding kind 15.
					UnitUpgradeDlg uIForm3 = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>("UnitUpgrade_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
					if (null != uIForm3)
					{
						if (building6.kind == 21)
						{
							uIForm3.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
						}
						else if (building6.kind == 22)
						{
							uIForm3.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
						}
					}
					if (NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_UPGRADE))
					{
						// The table entry is chosen with the unit level of packet.Kind, while the
						// level in the text comes from the inventory item level of the same kind.
						NrItemInfo nrItemInfo = NrTSingleton<TableItem>.Instance.Get(packet.Kind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(packet.Kind) + 1);
						if (nrItemInfo != null)
						{
							int itemLevel = NrTSingleton<Inventory>.Instance.GetItemLevel(packet.Kind);
							string arg5 = string.Concat(new object[]
							{
								nrItemInfo.ITEM_NAME,
								"{a}이/가 Lv.",
								itemLevel + 1,
								"로 강화되었습니다."
							});
							string content5 = string.Empty;
							NrTSingleton<CTextParser>.Instance.ReplaceParam(ref content5, new object[]
							{
								arg5
							});
							GlobalFunc.SendLocalPush((int)packet.WORKIDX, nrItemInfo.UPGRADE_TIME * 1000 + 10000, content5);
						}
					}
				}
			}
			if (packet.Result == 0)
			{
				// The old rice and cash are read before the new totals are stored, so any drop can
				// be reported as consumption.
				int rice = NrTSingleton<CTerritory>.Instance.GetRice();
				NrTSingleton<CTerritory>.Instance.SetResources(packet.Rice, packet.Tree, packet.Stone, packet.Iron);
				int cash = NrTSingleton<CUser>.Instance.Cash;
				// Only a decrease is reported, and as a negative amount: cash 500 falling to 450
				// sends -50. Equal or higher values send nothing.
				if (0 < cash - packet.Cash)
				{
					NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "castlemode", (long)(-(long)(cash - packet.Cash)));
				}
				if (0 < rice - packet.Rice)
				{
					NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "consume", (long)(-(long)(rice - packet.Rice)));
				}
				NrTSingleton<CTerritory>.Instance.SetCash(packet.Cash);
				NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
				if (packet.CommandType == GameDef.eCOMMAND_TYPE.BUILD || packet.CommandType == GameDef.eCOMMAND_TYPE.EXTEND || packet.CommandType == GameDef.eCOMMAND_TYPE.REINFORCE || packet.CommandType == GameDef.eCOMMAND_TYPE.REMOVE)
				{
					// The prisoner count is taken only for the four building commands, not for
					// upgrades.
					NrTSingleton<CTerritory>.Instance.SetPrisonerNum(packet.PrisonerCnt);
				}
			}
			if (!flag)
			{
				if (packet.CommandType == GameDef.eCOMMAND_TYPE.BUILD || packet.CommandType == GameDef.eCOMMAND_TYPE.EXTEND || packet.CommandType == GameDef.eCOMMAND_TYPE.REINFORCE || packet.CommandType == GameDef.eCOMMAND_TYPE.UPGRADE_TYPE || packet.CommandType == GameDef.eCOMMAND_TYPE.ITEM_UPGRADE)
				{
					// The selection UI is shown only when nothing is selected and
					// CreateBuildingFromTemp did not set flag.
					if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null)
					{
						NrTSingleton<CTerritory>.Instance.ShowSelectBuildingUI(packet.TARGETIDX);
					}
				}
			}
			// Guide checks run for every successful command, including types that no branch
			// handled.
			NrTSingleton<NpcGuide>.Instance.CheckCondition();
			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != mainDlg)
			{
				mainDlg.ShowGuideButton(true);
			}
			if (packet.CommandType == GameDef.eCOMMAND_TYPE.BUILD || packet.CommandType == GameDef.eCOMMAND_TYPE.EXTEND || packet.CommandType == GameDef.eCOMMAND_TYPE.REINFORCE)
			{
				// The building is fetched again by TARGETIDX. For BUILD, that is the index given
				// to the new building's BUILD_INFO.
				CTerritoryBuilding building7 = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.TARGETIDX);
				if (TableBuildingInfo.IsCamp(building7.kind) || building7.kind == 19)
				{
					NrTSingleton<CTerritory>.Instance.RepositionCampUnit();
				}
			}
		}

		/// <summary>
		/// Applies a collect or production result to one building. An item result sets the
		/// inventory count; otherwise the building's kind decides which territory total
		/// TotalResourceCnt replaces.
		/// </summary>
		public static void GS_PRODUCTION_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PRODUCTION_ACK packet = kDeserializePacket.GetPacket<GS_PRODUCTION_ACK>();
			if (packet.Result != 0)
			{
				return;
			}
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.BIDX);
			if (building == null)
			{
				NDebug.Log("building is null. BIDX:{0}", new object[]
				{
					packet.BIDX
				});
				return;
			}
			// A positive ProduceItemKind takes the place of any resource update, and the count is
			// set, not added.
			if (packet.ProduceItemKind > 0)
			{
				NrTSingleton<Inventory>.Instance.SetItemNum(packet.ProduceItemKind, 1, packet.ProduceItemNum);
			}
			else
			{
				int kind = building.kind;
				// Kinds 0 and 46 set rice, kind 1 sets tree and kind 40 sets the horse count. Any
				// other kind changes no total.
				if (kind != 0 && kind != 46)
				{
					if (kind != 1)
					{
						if (kind == 40)
						{
							NrTSingleton<CTerritory>.Instance.set_horse_num(packet.TotalResourceCnt);
						}
					}
					else
					{
						NrTSingleton<CTerritory>.Instance.SetTree(packet.TotalResourceCnt, null, true);
					}
				}
				else
				{
					// The old rice is kept to report the gain: 100 rising to 130 sends an inflow
					// of 30, and no event is sent when rice does not rise.
					int rice = NrTSingleton<CTerritory>.Instance.GetRice();
					NrTSingleton<CTerritory>.Instance.SetRice(packet.TotalResourceCnt, null, true);
					InstantObjectManager.Make("Prefabs/Effects/eff_coin", building.buildingObj.dm_target.position, 1.2f, null);
					if (0 < packet.TotalResourceCnt - rice)
					{
						NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "inflow", (long)(packet.TotalResourceCnt - rice));
					}
				}
			}
			// A nonzero AddCoolect records the new collect counts and resets fTotalCollectCount to
			// 0 before OnCollected runs.
			if (packet.AddCoolect != 0)
			{
				building.SetCollectCount(packet.LastCoolect, packet.AddCoolect);
				building.fTotalCollectCount = 0f;
				building.OnCollected();
			}
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
			if (packet.ProduceItemKind > 0)
			{
				NrTSingleton<ItemCraftDlg>.Instance.on_changed_inventory_item();
			}
			MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
			if (null != mainDlg)
			{
				mainDlg.ShowGuideButton(true);
			}
		}

		public static void GS_BUILD_MOVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_BUILD_MOVE_ACK packet = kDeserializePacket.GetPacket<GS_BUILD_MOVE_ACK>();
			if (packet.Result != 0)
			{
				return;
			}
			// The move is applied first and the building fetched afterwards, so the effect is
			// placed at its new CenterPos and scaled by its SizeX. Kinds 20 and 27 get no effect.
			NrTSingleton<CTerritory>.Instance.MoveBuilding(packet.BIDX, packet.Target_Cell_X, packet.Target_Cell_Y);
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.BIDX);
			if (building.buildingObj != null && building.kind != 20 && building.kind != 27)
			{
				InstantObjectManager.Make("Prefabs/Effects/eff_bg_buildmove", building.buildingObj.CenterPos, 1f, null, (float)building.buildinginfo.SizeX);
			}
		}

		public static void GS_REPOSITION_BUILD_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_REPOSITION_BUILD_NFY packet = kDeserializePacket.GetPacket<GS_REPOSITION_BUILD_NFY>();
			// Each notice moves one building while IsLast is 0. IsLast 1 moves nothing and
			// reserves a reload of the territory stage, and any other value does neither.
			if (packet.IsLast == 0)
			{
				NrTSingleton<CTerritory>.Instance.MoveBuilding(packet.BIDX, packet.CELLX, packet.CELLY);
			}
			if (packet.IsLast == 1)
			{
				StageSystem.ReserveMoveStage(new TerritoryStage());
			}
		}

		public static void GS_CASTLE_EXTEND_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_CASTLE_EXTEND_ACK packet = kDeserializePacket.GetPacket<GS_CASTLE_EXTEND_ACK>();
			if (packet.Result != 0)
			{
				return;
			}
			// Four castle gate slots are read from the parallel BIDX, CELLX and CELLY arrays; a
			// gate not found locally is skipped.
			for (short num = 0; num < 4; num += 1)
			{
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(packet.CASTLEGATE_BIDX[(int)num]);
				if (building != null)
				{
					building.SetCell(packet.CASTLEGATE_CELLX[(int)num], packet.CASTLEGATE_CELLY[(int)num]);
				}
			}
			// The new map id and tree total are stored before the territory stage is reserved to
			// load again.
			NrTSingleton<CTerritory>.Instance.SetMapUniq(packet.CASTLEIDX);
			NDebug.Log("SetMapUniq = " + packet.CASTLEIDX, new object[0]);
			NrTSingleton<CTerritory>.Instance.SetTree(packet.TotalTreeCnt, null, true);
			StageSystem.ReserveMoveStage(new TerritoryStage());
		}

		/// <summary>
		/// Syncs the craft queue for one item kind, along with the recipe material counts the
		/// server reports.
		/// </summary>
		public static void GS_ITEM_WAITQUE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEM_WAITQUE_ACK packet = kDeserializePacket.GetPacket<GS_ITEM_WAITQUE_ACK>();
			if (packet.Result != 0)
			{
				return;
			}
			// A positive WAITQUECNT replaces the queue entry. Zero or less removes it and, if the
			// current work creates that item, clears the work too.
			if (packet.WAITQUECNT > 0)
			{
				NrTSingleton<ItemMake>.Instance.SetItemWaitQue(packet.ITEMKIND, packet.WAITQUECNT, packet.FirstRegTime);
			}
			else
			{
				NrTSingleton<ItemMake>.Instance.RemoveItemWaitQue(packet.ITEMKIND);
				if (NrTSingleton<ItemMake>.Instance.IsWorkCreateItem(packet.ITEMKIND))
				{
					NrTSingleton<ItemMake>.Instance.WorkClear();
				}
			}
			// Three recipe slots are checked. A slot with kind 0 is left alone, and the others get
			// their counts set.
			for (int num = 0; num < 3; num += 1)
			{
				if (packet.RecipeItemKind[num] != 0)
				{
					NrTSingleton<Inventory>.Instance.SetItemNum(packet.RecipeItemKind[num], 1, packet.RecipeItemCnt[num]);
				}
			}
			NrTSingleton<ItemCraftDlg>.Instance.on_changed_inventory_item();
		}

		public static void GS_ITEM_WORK_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEM_WORK_SET_ACK packet = kDeserializePacket.GetPacket<GS_ITEM_WORK_SET_ACK>();
			if (packet.Result != 0)
			{
				return;
			}
			// CompleteTime becomes a point in time as in GS_COMMAND_ACK, then it is stored with
			// the user's UID.
			packet.CompleteTime += PublicMethod.time();
			NrTSingleton<ItemMake>.Instance.SetWork(packet.WORKIDX, NrTSingleton<CUser>.Instance.UID, packet.Kind, packet.CompleteTime);
			if (packet.Result == 0)
			{
				NrTSingleton<CTerritory>.Instance.SetCash(packet.Cash);
				NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();
			}
			NrTSingleton<NpcGuide>.Instance.CheckCondition();
		}

		/// <summary>
		/// Finishes one crafted item without checking any Result. It clears the current work,
		/// removes one queued count, and takes the inventory count and cash from the packet.
		/// </summary>
		public static void GS_ITEM_WORK_COMPLETE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_ITEM_WORK_COMPLETE_NFY packet = kDeserializePacket.GetPacket<GS_ITEM_WORK_COMPLETE_NFY>();
			NrTSingleton<ItemMake>.Instance.WorkClear();
			NrTSingleton<ItemMake>.Instance.RemoveItemWaitCount(packet.Kind, 1);
			NrTSingleton<ItemCraftDlg>.Instance.on_changed_inventory_item();
			NrTSingleton<Inventory>.Instance.SetItemNum(packet.Kind, 1, packet.Num);
			// Cash is written to CUser directly here, unlike the SetCash calls elsewhere, and both
			// the territory and resource UIs are refreshed afterwards.
			NrTSingleton<CUser>.Instance.Cash = packet.Cash_Cur;
			NrTSingleton<CTerritory>.Instance.UpdateUI();
			NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
		}
	}
}

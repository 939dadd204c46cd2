/*
 * Routes incoming game-server packets to static handler methods and applies what they carry to the
 * client's singleton managers. RegisterReceivePacketFunction must run before Receive_GamePacket,
 * because it builds the dictionary that Receive_GamePacket reads. It finds handlers by reflection:
 * each ePACKET_ID name that matches a public method here taking an NkDeserializePacket becomes an
 * entry. Receive_GamePacket wraps the buffer in a deserializer, runs the matching handler, and
 * returns how many bytes the handler read. During login, GS_TERRITORYINFO_NFY resets the
 * CTerritory singleton, and GS_ALL_OBJLIST_NFY then fills that singleton with buildings, units and
 * works and sets AllDataReceived.
 */
using BaseTable;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		/// <summary>
		/// Maps the integer value of an ePACKET_ID to its handler. It stays null until
		/// RegisterReceivePacketFunction has run.
		/// </summary>
		public static Dictionary<int, NrReceiveGame.ReceivePaketFunction> m_kDicReceivePacketFunction;

		public static void RegisterReceivePacketFunction()
		{
			// A new dictionary is built on every call, so registering again replaces the table
			// instead of adding the same keys a second time.
			NrReceiveGame.m_kDicReceivePacketFunction = new Dictionary<int, NrReceiveGame.ReceivePaketFunction>();
			Type packetIdType = typeof(ePACKET_ID);
			Type receiverType = typeof(NrReceiveGame);
			Type delegateType = typeof(NrReceiveGame.ReceivePaketFunction);
			// The signature every handler must have: one NkDeserializePacket parameter.
			Type[] types = new Type[]
			{
				typeof(NkDeserializePacket)
			};
			// GetValues lists an aliased value once per name. If two names shared a value, Add
			// would throw on the repeated key, so the enum values must be distinct.
			Array values = Enum.GetValues(packetIdType);
			foreach (int packetId in values)
			{
				string name = Enum.GetName(packetIdType, packetId);
				// GetMethod with a type array only finds public methods, so a packet with no
				// public handler of that exact name and signature is skipped without a message.
				MethodInfo method = receiverType.GetMethod(name, types);
				if (!(method == null))
				{
					// CreateDelegate with no target only binds a static method, and it throws
					// rather than returning null when the signature does not match the delegate.
					Delegate handler = Delegate.CreateDelegate(delegateType, method);
					if (handler != null)
					{
						NrReceiveGame.m_kDicReceivePacketFunction.Add(packetId, (NrReceiveGame.ReceivePaketFunction)handler);
					}
				}
			}
			// Logs how many packet ids got a handler, which shows whether the reflection scan
			// matched what was expected.
			Debug.LogWarning("Total Registered Function Count : " + NrReceiveGame.m_kDicReceivePacketFunction.Count);
		}

		/// <summary>
		/// Returns the number of bytes the handler read, taken from the deserializer. It returns 0
		/// when no handler is registered for header.type.
		/// </summary>
		public static int Receive_GamePacket(byte[] btBuffer, int index, PacketHeader header)
		{
			int result = 0;
			if (header.type <= 0 && header.type >= 2059)
			{
				return result;
			}
			// A type with no registered handler is only logged, and the result stays 0.
			if (NrReceiveGame.m_kDicReceivePacketFunction.ContainsKey((int)header.type))
			{
				NrReceiveGame.ReceivePaketFunction receivePaketFunction = NrReceiveGame.m_kDicReceivePacketFunction[(int)header.type];
				// The deserializer starts at index. Every GetPacket call a handler makes reads
				// from this same instance, so TotalReadByte covers the whole packet.
				NkDeserializePacket nkDeserializePacket = new NkDeserializePacket(btBuffer, index);
				receivePaketFunction(nkDeserializePacket);
				// Read after the handler returns, so it includes any records the handler read
				// after the main packet.
				result = nkDeserializePacket.TotalReadByte;
			}
			else
			{
				Debug.LogWarning("DONT FIND PACKET METHOD :(T)" + header.type);
			}
			return result;
		}

		/// <summary>
		/// The packet is read but not used. Reading it still counts its bytes in TotalReadByte.
		/// </summary>
		public static void GS_BF_ALLY_BUID_LIST_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_BF_ALLY_BUID_LIST_NFY packet = kDeserializePacket.GetPacket<GS_BF_ALLY_BUID_LIST_NFY>();
		}

		public static void GS_ENCRYPTKEY_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_ENCRYPTKEY_NFY packet = kDeserializePacket.GetPacket<GS_ENCRYPTKEY_NFY>();
			// The keys are set before any branch below sends a packet, so the login or relogin
			// request goes out after the new keys are in place.
			SendPacket.GetInstance().SetEncryptKey(packet.ui8Key1_send, packet.ui8Key2_send, false);
			BaseNet_Game.GetInstance().SetDecryptKey(packet.ui8Key1_recv, packet.ui8Key2_recv, true);
			GameObject gameObject = GameObject.Find("@MainFrameWork");
			MainFramework component = gameObject.GetComponent<MainFramework>();
			// Keep-alive sending is switched on as soon as the keys arrive, on every path.
			NrTSingleton<KeepAliveSender>.Instance.SetActivity(true);
			// Relogin is checked first, then a server move. Only when neither is waiting for a key
			// does the client send a fresh login.
			if (NrTSingleton<CAutoRelogin>.Instance.IsWaitingEncryptKey())
			{
				NrTSingleton<CAutoRelogin>.Instance.OnReceivedEncryptKey();
			}
			else if (NrTSingleton<CMovingServer>.Instance.IsWaitintEncryptKey())
			{
				NrTSingleton<CMovingServer>.Instance.OnReceivedEncryptKey();
			}
			else
			{
				NrTSingleton<LoginStageWorker>.Instance.send_login();
				NDebug.Log("send_login()", new object[0]);
			}
		}

		public static void GS_USER_OVERLAP_DISCON_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_USER_OVERLAP_DISCON_NFY packet = kDeserializePacket.GetPacket<GS_USER_OVERLAP_DISCON_NFY>();
			// Shows the message before Quit, so the user sees why the connection ended.
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, NTextManager.Instance.GetText("System", "403", string.Empty), NTextManager.Instance.GetText("Interface", "47", string.Empty), null);
			BaseNet_Game.GetInstance().Quit();
		}

		public static void GS_LOGIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			GameObject gameObject = GameObject.Find("@MainFrameWork");
			MainFramework component = gameObject.GetComponent<MainFramework>();
			// Returns before GetPacket when the framework component is missing, so nothing of this
			// packet is read.
			if (null == component)
			{
				return;
			}
			GS_LOGIN_ACK packet = kDeserializePacket.GetPacket<GS_LOGIN_ACK>();
			NDebug.Log("GS_LOGIN_ACK result:{0}, blockMode:{1}, blockDate;{2}", new object[]
			{
				packet.Result,
				packet.blockMode,
				packet.unblockDate
			});
			// The result is stored even when it is a failure code.
			NrTSingleton<CUser>.Instance.LoginFailedResult = (int)packet.Result;
			// Any non-zero result clears the saved auth key and the stored password and key, then
			// quits. Result 1 shows NewAuthKey as the message text, -14 shows a fixed text, and
			// any other code shows no message.
			if (packet.Result != 0)
			{
				PlayerPrefs.SetString("AuthKey", string.Empty);
				NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(string.Empty);
				NrTSingleton<LoginStageWorker>.Instance.SetAuthKey(string.Empty);
				if (packet.Result == 1)
				{
					NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, NTextManager.Instance.GetText("Systemlogin", "22", string.Empty), TKString.NEWString(packet.NewAuthKey), null);
				}
				else if (packet.Result == -14)
				{
					NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, NTextManager.Instance.GetText("Systemlogin", "22", string.Empty), NTextManager.Instance.GetText("Systemlogin", "21", string.Empty), null);
				}
				BaseNet_Game.GetInstance().Quit();
				NDebug.Log("Failed GS_LOGIN_ACK Result = " + packet.Result, new object[0]);
				return;
			}
			// A positive blockMode ends the session. Value 200 shows a fixed text message, and any
			// other positive value opens the web notice with the unblock date.
			if (packet.blockMode > 0)
			{
				if (packet.blockMode == 200)
				{
					string msg = NTextManager.Instance.GetText("SystemLogin", "46", string.Empty);
					NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, string.Empty, msg, null);
				}
				else
				{
					WebNotice webNotice = new WebNotice();
					DateTime dueDate = PublicMethod.GetDueDate(packet.unblockDate);
					// Month and day are padded to two digits, so month 3 and day 5 come out as
					// "03" and "05".
					string text = string.Format("{0}-{1:00}-{2:00}", dueDate.Year, dueDate.Month, dueDate.Day);
					NDebug.Log("server:{0}/date:{1}", new object[]
					{
						packet.unblockDate,
						text
					});
					webNotice.OnOpenLoginBlock((int)packet.blockMode, text);
				}
				BaseNet_Game.GetInstance().Quit();
				return;
			}
			// From here on the login succeeded and was not blocked. The packet's fields are copied
			// into the CUser singleton.
			NrTSingleton<CUser>.Instance.Set(packet);
			NrTSingleton<CUser>.Instance.EventFlag = packet.EventFlag;
			NrTSingleton<CUser>.Instance.UserStatus = packet.UserStatus;
			NrTSingleton<CUser>.Instance.LeaguePoint = packet.LeaguePoint;
			NrTSingleton<CUser>.Instance.MatchMarkingRating = packet.MatchMarkingRating;
			NrTSingleton<CUser>.Instance.Grade = packet.Grade;
			NrTSingleton<CUser>.Instance.ElevateTotalCnt = packet.ElevateTotalCnt;
			NrTSingleton<CUser>.Instance.ElevateWinCnt = packet.ElevateWinCnt;
			NrTSingleton<CUser>.Instance.Exploit = packet.Exploit;
			NrTSingleton<CUser>.Instance.SiegeQuestCompleteTime = packet.SiegeQuestCompleteTime;
			NrTSingleton<CUser>.Instance.PvpQuestCompleteTime = packet.PvpQuestCompleteTime;
			NrTSingleton<CUser>.Instance.TotalRankBattleCnt = (int)packet.TotalRankBattleCount;
			NrTSingleton<CUser>.Instance.WinRankBattleCnt = (int)packet.WinRankBattleCount;
			NrTSingleton<CUser>.Instance.BestTeamWorkPoint = packet.BestTeamWorkPoint;
			NrTSingleton<CUser>.Instance.BestTacticsPoint = packet.BestTacticsPoint;
			NrTSingleton<CUser>.Instance.BestEnemyPoint = packet.BestEnemyPoint;
			bool[] push = new bool[8];
			// Each push entry greater than 0 turns on the push type whose enum value equals its
			// index. Zero or a negative value turns it off.
			for (int i = 0; i < packet.push.Length; i++)
			{
				bool enable = (packet.push[i] <= 0) ? false : true;
				NrTSingleton<GameSetting>.Instance.set_push((GameSetting.ePushType)i, enable);
			}
			NrTSingleton<LocalCommunityManager>.Instance.SetIsSchool(packet.IsSchoolRegion);
			NrTSingleton<LocalCommunityManager>.Instance.SetLocalID(packet.RegionLocalID);
			NrTSingleton<CUser>.Instance.ProtectReceivedCash = packet.ProtectReceivedCash;
			NrTSingleton<CUser>.Instance.ProtectTotalConnectTime = packet.ProtectTotalConnectTime;
			NDebug.Log("로그인 성공 : " + packet.UserID + " MasterLevel : " + packet.MasterLevel, new object[0]);
			NrTSingleton<CTerritory>.Instance.FriendCnt = (int)packet.FriendCnt;
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.FRIEND, packet.Friend_RecommandCnt > 0);
			NrTSingleton<MailDetector>.Instance.checkNewMail();
			NrTSingleton<CAutoRelogin>.Instance.SetActivity(true);
			// Built after CUser.Set(packet) has run, so UID is read from the user state just
			// loaded. Automatic relogin later uses this UID and the current auth key.
			CAutoRelogin.ReloginData reloginData = default(CAutoRelogin.ReloginData);
			reloginData.uid = NrTSingleton<CUser>.Instance.UID;
			reloginData.authkey = NrTSingleton<LoginStageWorker>.Instance.GetAuthKey();
			NrTSingleton<CAutoRelogin>.Instance.SetReloginData(reloginData);
			GlobalFunc.CallGPSPosition();
			GS_INVITE_SET_NFY inviteSetNfy = new GS_INVITE_SET_NFY();
			// Reports the locally stored invite setting to the server as 1 for on and 0 for off.
			inviteSetNfy.flag = (byte)((!NrTSingleton<GameSetting>.Instance.get_invite()) ? 0 : 1);
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_INVITE_SET_NFY, inviteSetNfy);
			BillingManager.Instance.InitPass = false;
		}

		public static void GS_RELOGIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_RELOGIN_ACK packet = kDeserializePacket.GetPacket<GS_RELOGIN_ACK>();
			// The retry-connect and login-blocked results both go to OnReloginFailed. A result
			// with no case here changes no relogin state.
			switch (packet.Result)
			{
			case eLOGIN_RESULT.R_SUCCESS:
				NrTSingleton<CAutoRelogin>.Instance.OnReloginSuccessed();
				break;
			case eLOGIN_RESULT.R_RETRY_CONNECT:
				NrTSingleton<CAutoRelogin>.Instance.OnReloginFailed();
				break;
			case eLOGIN_RESULT.R_RETRY_LOGIN:
				NrTSingleton<CAutoRelogin>.Instance.OnReloginRetry();
				break;
			case eLOGIN_RESULT.R_LOGIN_BLOCKED:
				NrTSingleton<CAutoRelogin>.Instance.OnReloginFailed();
				break;
			}
			// Reset to normal speed after every relogin answer, whatever the result.
			Time.timeScale = 1f;
		}

		public static void GS_RELOGIN_DATA_SYNC_END_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_RELOGIN_DATA_SYNC_END_NFY packet = kDeserializePacket.GetPacket<GS_RELOGIN_DATA_SYNC_END_NFY>();
			// Once the resynced data has all arrived, a move to the territory stage is reserved.
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
		}

		public static void GS_RELOGIN_SIEGEBATTLE_VAILD_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_RELOGIN_SIEGEBATTLE_VAILD_ACK packet = kDeserializePacket.GetPacket<GS_RELOGIN_SIEGEBATTLE_VAILD_ACK>();
			// Only leaves for the territory stage when the server returns 0 and a siege battle
			// room is open. Otherwise the current stage stays.
			if (packet.Result == 0 && SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.SIEGE)
			{
				Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
			}
		}

		public static void GS_KEEP_ALIVE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_KEEP_ALIVE_ACK packet = kDeserializePacket.GetPacket<GS_KEEP_ALIVE_ACK>();
			CheckNetAlive.Instance.SetNetAliveResponse();
		}

		public static void GS_COMMUNITYSRV_DOWN_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_COMMUNITYSRV_DOWN_NFY packet = kDeserializePacket.GetPacket<GS_COMMUNITYSRV_DOWN_NFY>();
			// Closes the PvP state that depends on the community server. If the free-room dialog
			// is visible, it is replaced by the room list.
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(1);
			NrTSingleton<MessageBox>.Instance.CloseMessageBox(MessageBox.Type.MESSAGEBOX_TYPE2);
			NrTSingleton<MessageBox>.Instance.ActiveAllButton(MessageBox.Type.MESSAGEBOX_TYPE2, true);
			PVP_FreeRoomDlg freeRoomDlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");
			if (freeRoomDlg != null && freeRoomDlg.Visible)
			{
				freeRoomDlg.Close();
				UIFormManager.Instance.OpenUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2", TsLoadRequest.LoadType.None, "UI Root (2D)");
			}
			NDebug.Log("GS_COMMUNITYSRV_DOWN_NFY", new object[0]);
		}

		public static void GS_INIT_SETTING_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_INIT_SETTING_NFY packet = kDeserializePacket.GetPacket<GS_INIT_SETTING_NFY>();
			GameDef.SetSimulatorFPS(packet.battle_frame_ms, packet.persyncframe);
		}

		public static void GS_MARKET_SETTING_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_MARKET_SETTING_NFY packet = kDeserializePacket.GetPacket<GS_MARKET_SETTING_NFY>();
			// The list is cleared before refilling, so it holds only the items in this packet.
			NrTSingleton<ItemMake>.Instance.pharmacy_item_sells.Clear();
			// ItemList is read at exactly 100 positions and must have at least that many. Ids the
			// item table does not resolve are skipped.
			for (int i = 0; i < 100; i++)
			{
				NrItemInfo nrItemInfo = NrTSingleton<TableItem>.Instance.Get(packet.ItemList[i]);
				if (nrItemInfo != null)
				{
					NrTSingleton<ItemMake>.Instance.pharmacy_item_sells.Add(nrItemInfo);
				}
			}
		}

		public static void GS_TERRITORYINFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_TERRITORYINFO_NFY packet = kDeserializePacket.GetPacket<GS_TERRITORYINFO_NFY>();
			TERRITORY_INFO territoryInfo = new TERRITORY_INFO();
			territoryInfo.i16MapUniq = packet.MapUniq;
			territoryInfo.i32Score = packet.Score;
			territoryInfo.i32Rice = packet.Rice;
			territoryInfo.i32Tree = packet.Tree;
			territoryInfo.i32Stone = packet.Stone;
			territoryInfo.i32Iron = packet.Iron;
			territoryInfo.i16Prisoner = packet.Prisoner;
			territoryInfo.i64GuardTime = packet.GuardTime;
			territoryInfo.isDestory = packet.IsDestroy;
			territoryInfo.HorseNum = packet.HorseNum;
			territoryInfo.deposit_resource = packet.deposit_resource;
			territoryInfo.i8TerritoryChange = packet.i8TerritoryChange;
			NrTSingleton<CUser>.Instance.DayPlayTimeMinute = packet.DayPlayTimeMinute;
			NDebug.Log("ACK.IsDestroy = {0}", new object[]
			{
				packet.IsDestroy
			});
			// The server sends a remaining time. A positive value becomes an absolute time, for
			// example 600 plus time(). Zero or a negative value is left as it is.
			if (territoryInfo.i64GuardTime > 0L)
			{
				territoryInfo.i64GuardTime += PublicMethod.time();
			}
			// Territory is reset and the new info set, and quest, achievement, guide, upgrade and
			// battle-record state is cleared. GS_ALL_OBJLIST_NFY then fills the territory again.
			NrTSingleton<CTerritory>.Instance.Initialize();
			NrTSingleton<CTerritory>.Instance.SetTerritory(territoryInfo);
			NrTSingleton<QuestManager>.Instance.Clear();
			NrTSingleton<CAchievement>.Instance.Clear();
			NrTSingleton<NpcGuide>.Instance.Clear();
			NrTSingleton<CAchievementBasic>.Instance.Clear();
			NrTSingleton<CPvPAchievement>.Instance.Clear();
			NrTSingleton<CPvPAchievementBasic>.Instance.Clear();
			NrTSingleton<CDayAchievement>.Instance.Clear();
			NrTSingleton<GeneralUpgradeItemManager>.Instance.Clear();
			NrTSingleton<BattleRecordManager>.Instance.clear();
			// DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds.
			NrTSingleton<CUser>.Instance.ProtectConnectStartTime = DateTime.Now.Ticks / 10000L;
			NDebug.Log("영지정보 받음", new object[0]);
		}

		public static void GS_ALL_OBJLIST_NFY(NkDeserializePacket kDeserializePacket)
		{
			NrTSingleton<CTerritory>.Instance.add_usageworkernum_log("ENTER GS_ALL_OBJLIST_NFY");
			GS_ALL_OBJLIST_NFY packet = kDeserializePacket.GetPacket<GS_ALL_OBJLIST_NFY>();
			int buildIndex = 0;
			// BuildCnt is unsigned, so both sides are widened to long before comparing. Each pass
			// reads the next BUILD_INFO record from the same deserializer.
			while ((long)buildIndex < (long)((ulong)packet.BuildCnt))
			{
				BUILD_INFO buildInfo = kDeserializePacket.GetPacket<BUILD_INFO>();
				NrTSingleton<CTerritory>.Instance.AddBuilding(buildInfo);
				buildIndex++;
			}
			// Sends a bucket for the level of building 15: levels up to 2 give 1, 3–4 give 2, 5–6
			// give 3, 7–8 give 4 and 9–10 give 5. A level above 10 sends nothing, and level 5, for
			// example, sends 3.
			CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(15);
			if (building != null)
			{
				if (2 >= building.level)
				{
					NrTSingleton<FiveRocksEventManager>.Instance.GameTrand(NrTSingleton<CUser>.Instance.CharName, 1);
				}
				else if (4 >= building.level)
				{
					NrTSingleton<FiveRocksEventManager>.Instance.GameTrand(NrTSingleton<CUser>.Instance.CharName, 2);
				}
				else if (6 >= building.level)
				{
					NrTSingleton<FiveRocksEventManager>.Instance.GameTrand(NrTSingleton<CUser>.Instance.CharName, 3);
				}
				else if (8 >= building.level)
				{
					NrTSingleton<FiveRocksEventManager>.Instance.GameTrand(NrTSingleton<CUser>.Instance.CharName, 4);
				}
				else if (10 >= building.level)
				{
					NrTSingleton<FiveRocksEventManager>.Instance.GameTrand(NrTSingleton<CUser>.Instance.CharName, 5);
				}
			}
			// Unit records come after all the building records. The loops must run in this order
			// to match the order the data is read.
			int unitIndex = 0;
			while ((long)unitIndex < (long)((ulong)packet.UnitCnt))
			{
				UNIT_INFO unitGroup = kDeserializePacket.GetPacket<UNIT_INFO>();
				NrTSingleton<CTerritory>.Instance.AddUnitGroup(unitGroup);
				unitIndex++;
			}
			string log = string.Format("work num:{0}", packet.WorkCnt);
			NrTSingleton<CTerritory>.Instance.add_usageworkernum_log(log);
			int workIndex = 0;
			while ((long)workIndex < (long)((ulong)packet.WorkCnt))
			{
				WORK_INFO workInfo = kDeserializePacket.GetPacket<WORK_INFO>();
				// Like the guard time, the completion time arrives relative to now and is turned
				// into an absolute time here.
				workInfo.i64CompleteTime += PublicMethod.time();
				string log2 = string.Format("work info: Index:{0} BIDX:{1}, Type:{2}", workIndex, workInfo.i64Target_IDX, workInfo.uiCommandType);
				NrTSingleton<CTerritory>.Instance.add_usageworkernum_log(log2);
				CTerritoryBuilding workBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(workInfo.i64Target_IDX);
				// A work whose target building is not in the territory is logged and skipped, so
				// it neither sets work nor counts a worker.
				if (workBuilding == null)
				{
					string log3 = string.Format("Building is null. idx:{0}", workInfo.i64Target_IDX);
					NrTSingleton<CTerritory>.Instance.add_usageworkernum_log(log3);
				}
				else
				{
					workBuilding.SetWork(workInfo.i64IDX, workInfo.i64UID, workInfo.i64Target_IDX, workInfo.i32Kind, workInfo.i32SkillKind, (GameDef.eCOMMAND_TYPE)workInfo.uiCommandType, workInfo.i64CompleteTime, (workInfo.i8Prisoner <= 0) ? false : true);
					// Only works with no prisoner flag raise the used-worker count, and only for
					// armor, weapon and pharmacy commands. For the same commands, prisoner works
					// are only logged.
					if (workInfo.i8Prisoner == 0)
					{
						if (workInfo.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_ARMOR)
						{
							NrTSingleton<CTerritory>.Instance.IncreaseUsageWorkerNum("GS_ALL_OBJLIST_NFY+" + GameDef.eCOMMAND_TYPE.COMMAND_ARMOR + "+" + workInfo.i64Target_IDX);
						}
						if (workInfo.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_WEAPON)
						{
							NrTSingleton<CTerritory>.Instance.IncreaseUsageWorkerNum("GS_ALL_OBJLIST_NFY+" + GameDef.eCOMMAND_TYPE.COMMAND_WEAPON + "+" + workInfo.i64Target_IDX);
						}
						if (workInfo.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_PHARMACY)
						{
							NrTSingleton<CTerritory>.Instance.IncreaseUsageWorkerNum("GS_ALL_OBJLIST_NFY+" + GameDef.eCOMMAND_TYPE.COMMAND_PHARMACY + "+" + workInfo.i64Target_IDX);
						}
					}
					else
					{
						if (workInfo.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_ARMOR)
						{
							string log4 = string.Concat(new object[]
							{
								"GS_ALL_OBJLIST_NFY+",
								GameDef.eCOMMAND_TYPE.COMMAND_ARMOR,
								"+",
								workInfo.i64Target_IDX,
								"+PRISONER_USED"
							});
							NrTSingleton<CTerritory>.Instance.add_usageworkernum_log(log4);
						}
						if (workInfo.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_WEAPON)
						{
							string log5 = string.Concat(new object[]
							{
								"GS_ALL_OBJLIST_NFY+",
								GameDef.eCOMMAND_TYPE.COMMAND_WEAPON,
								"+",
								workInfo.i64Target_IDX,
								"+PRISONER_USED"
							});
							NrTSingleton<CTerritory>.Instance.add_usageworkernum_log(log5);
						}
						if (workInfo.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_PHARMACY)
						{
							string log6 = string.Concat(new object[]
							{
								"GS_ALL_OBJLIST_NFY+",
								GameDef.eCOMMAND_TYPE.COMMAND_PHARMACY,
								"+",
								workInfo.i64Target_IDX,
								"+PRISONER_USED"
							});
							NrTSingleton<CTerritory>.Instance.add_usageworkernum_log(log6);
						}
					}
					// A building or skill upgrade also puts the target building into the UPGRADING
					// status, whether or not a prisoner was used.
					if (workInfo.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_BUILD_UPGRADE || workInfo.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_SKILL_UPGRADE)
					{
						workBuilding.SetStatus(CTerritoryBuilding.Status.UPGRADING);
					}
				}
				workIndex++;
			}
			// Item-production works also arrive as relative times and are made absolute before
			// they go to ItemMake.
			for (int i = 0; i < (int)packet.ItemWorkCnt; i++)
			{
				ITEM_WORK_INFO itemWorkInfo = kDeserializePacket.GetPacket<ITEM_WORK_INFO>();
				itemWorkInfo.i64CompleteTime += PublicMethod.time();
				NrTSingleton<ItemMake>.Instance.SetWork(itemWorkInfo.i64IDX, itemWorkInfo.i64UID, itemWorkInfo.i32Kind, itemWorkInfo.i64CompleteTime);
			}
			for (int j = 0; j < (int)packet.ItemWaitQueCnt; j++)
			{
				ITEM_WAITQUE_INFO itemWaitQueInfo = kDeserializePacket.GetPacket<ITEM_WAITQUE_INFO>();
				// The count is narrowed to short, so a value above 32767 would wrap.
				NrTSingleton<ItemMake>.Instance.SetItemWaitQue(itemWaitQueInfo.i32Kind, (short)itemWaitQueInfo.i32Cnt, itemWaitQueInfo.i64FirstRegTime);
			}
			List<CONQUEST_TARGET_INFO> list = new List<CONQUEST_TARGET_INFO>();
			// Copies exactly seven conquest targets, so conquest_target_info must have at least
			// seven entries.
			for (int k = 0; k < 7; k++)
			{
				list.Add(packet.conquest_target_info[k]);
			}
			NrTSingleton<ConquestWorker>.Instance.Set((GameDef.eCONQUEST_STATE)packet.conquest_state, packet.conquest_finishtime, packet.conquest_step, packet.conquest_rewardCnt, packet.conquest_rewardDate, packet.conquest_rewardMax, packet.conquest_coolTime, packet.conquest_next_resetTime, list);
			// Disposable units are the last records read from the deserializer for this packet.
			for (int l = 0; l < (int)packet.disposableUnitCnt; l++)
			{
				DISPOSABLE_UNIT_INFO disposableUnitInfo = kDeserializePacket.GetPacket<DISPOSABLE_UNIT_INFO>();
				NrTSingleton<CTerritory>.Instance.AddDisposableUnit(disposableUnitInfo.unitKind, disposableUnitInfo.unitLevel);
			}
			NDebug.Log("건물정보 받음 : " + packet.BuildCnt, new object[0]);
			NDebug.Log("유닛정보 받음 : " + packet.UnitCnt, new object[0]);
			NDebug.Log("진행중인 작업정보 받음 : " + packet.WorkCnt, new object[0]);
			NDebug.Log("아이템예약 작업정보 받음 : " + packet.ItemWaitQueCnt, new object[0]);
			NDebug.Log("1회용 유닛정보 받음 : " + packet.disposableUnitCnt, new object[0]);
			NrTSingleton<RankingManager>.Instance.Clear();
			// Set only after every record has been read and applied, so code that checks this flag
			// sees a complete territory.
			NrTSingleton<CTerritory>.Instance.AllDataReceived = true;
			NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFromTerritory();
			NrTSingleton<NewArrivalsPromotion>.Instance.InitOldEncounters();
			NrTSingleton<MainDlgButtonManager>.Instance.InitOldEncounters();
			NrTSingleton<PvPMainDlgButtonManager>.Instance.InitOldEncounters();
			GameObject gameObject = GameObject.Find("@MainFrameWork");
			MainFramework component = gameObject.GetComponent<MainFramework>();
			// Without the framework component the handler stops here. The notices, the server-move
			// completion and the quest result resend are then skipped.
			if (null == component)
			{
				return;
			}
			component.IsLeaveDisconnect = false;
			component.RegisterGCM();
			if (component.IsNoticeList)
			{
				NoticeView noticeView = new NoticeView();
				noticeView.OnOpenNoticeView();
			}
			if (NrTSingleton<CUser>.Instance.EventFlag == 1)
			{
				UIFormManager.Instance.OpenUIForm<CBTNoticeDlg>("CBTNotice_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
			}
			NrTSingleton<OwnedGenerals>.Instance.refresh();
			NrTSingleton<CTerritory>.Instance.add_usageworkernum_log("LEAVE GS_ALL_OBJLIST_NFY");
			// After a server move, the flag is cleared and the saved chief uid and room id are
			// sent back to report that the move finished.
			if (GlobalFunc.isMovingServer)
			{
				DebugMSG.Log("GS_ALL_OBJLIST_NFY - 서버 이동 완료");
				GlobalFunc.isMovingServer = false;
				GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY moveCompleteNfy = new GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY();
				moveCompleteNfy.i64ChiefUID = GlobalFunc.init_cuid;
				moveCompleteNfy.i32RoomID = GlobalFunc.init_rid;
				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY, moveCompleteNfy);
				DebugMSG.Log("GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY - SEND");
			}
			// Runs only when the key exists and the PvP quest check passes. The quest number and
			// status come from stored preferences, and all three take amounts are sent as 0.
			if (PlayerPrefs.HasKey("Complete_Quest_BeforeDisconnect") && GlobalFunc.Is_PVP_Quest_Complete())
			{
				PlayerPrefs.SetInt("Complete_Quest_BeforeDisconnect", 1);
				PlayerPrefs.Save();
				GS_PVP_QUEST_BATTLE_RELOGIN_RESULT_SET_REQ reloginResultReq = new GS_PVP_QUEST_BATTLE_RELOGIN_RESULT_SET_REQ();
				string questNumber = PlayerPrefs.GetString("Complete_Quest_Number");
				reloginResultReq.QuestPackageKind = QuestManager.ParseQuestPackageKind(questNumber);
				reloginResultReq.QuestGroupKind = QuestManager.ParseQuestGroupKind(questNumber);
				reloginResultReq.QuestKind = QuestManager.ParseQuestKind(questNumber);
				reloginResultReq.Complete = (byte)PlayerPrefs.GetInt("Complete_Quest_Status");
				reloginResultReq.TakeRice = 0;
				reloginResultReq.TakeTree = 0;
				reloginResultReq.BuildingDestroyRate = 0;
				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_QUEST_BATTLE_RELOGIN_RESULT_SET_REQ, reloginResultReq);
			}
		}
	}
}

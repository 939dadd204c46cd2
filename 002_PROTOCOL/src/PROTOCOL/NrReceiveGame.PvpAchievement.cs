using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using ValtaNix;

namespace PROTOCOL
{
	internal partial class NrReceiveGame
	{
		#region Plunder

		// 약탈 결과 작살 난동 정보 전송
		public static void GS_PVP_PLUNDER_RESULT_EXIT_NFY(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_PVP_PLUNDER_RESULT_EXIT_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_PVP_PLUNDER_RESULT_EXIT_NFY>();

			// Chat is added and shown only while the result dialog is open; otherwise the notice
			// is dropped.
			PVP_BattleResultAllDlg dlg = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>("PVP_BattleResultAll");
			if (null != dlg)
			{
				ChatManager.tChatInfo chatInfo = new ChatManager.tChatInfo();
				chatInfo.UserName = kRecvPacket.NickName;
				string szText = NTextManager.Instance.GetText("PvP", "612");
				chatInfo.szMsg = szText.ToCharArray();

				// 상단 자막 에서도 노출 하도록
				ChatManager.Instance.AddChatList(chatInfo);
				// Forced render so the top subtitle shows the line at once.
				ChatManager.Instance.RenderCurrentChat(true);

				// Update
				PVP_BattleResultAllDlg dlg2 = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>("PVP_BattleResultAll");
				dlg2.DisplayChatList(chatInfo);
			}
		}

		// 함께 노략질 동맹원 연결 끊김 전송
		public static void GS_PVP_PLUNDER_DISCONNECT_NFY(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_PVP_PLUNDER_DISCONNECT_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_PVP_PLUNDER_DISCONNECT_NFY>();
			NDebug.LogError("GS_PVP_PLUNDER_DISCONNECT_NFY");

			// If the player who left is the local user, the match cannot go on and only the lobby
			// move is offered.
			if (CUser.Instance.UID == kRecvPacket.UID)
			{
				// 시스템 메시지 삭제 - 상황에 맞지 않는 경우 종료 혹은 지워질 필요가 있음
				GlobalFunc.CloseSystemMessage();

				// 난동 나는 놈이 나임 - 메시지 띄우고 로비씬으로 이동
				string szTitle = NTextManager.Instance.GetText("PvP", "307");
				string szText = NTextManager.Instance.GetText("PvP", "613");
				// The box shows only the yes button, so leaving through OnMovePVPLobbyScene is the
				// only way out.
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, OnMovePVPLobbyScene, null,
															  szTitle, szText, string.Empty);
				NrTSingleton<MessageBox>.Instance.ActiveYesButton(MessageBox.Type.MESSAGEBOX_TYPE2, active: true);
				NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, active: false);
			}
			else
			{
				if (SimBattleStage.simulator != null)
				{
					// The disconnect is queued with its frame number so the simulator applies it
					// at that frame rather than at receive time.
					SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgPlunderDisconnect(kRecvPacket.i32FrameSync, kRecvPacket.UID));
					NDebug.LogError("Simulator.SimMsgPlunderDisconnect UID = " + kRecvPacket.UID);

				}
				else
				{
					// Without a running simulator, an ally leaving only shows a notice and changes
					// no battle state.
					string szText = string.Format(NTextManager.Instance.GetText("System", "397"));
					GlobalFunc.SetSystemMessage(szText, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
				}
			}
		}

		// 동기화 연결 대기 메시지
		public static void GS_PVP_SYNC_WATING_NFY(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_PVP_SYNC_WATING_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_PVP_SYNC_WATING_NFY>();
            // 두번째 약탈 도착 시 배틀룸이 null처리 됨, 이후 시뮬레이터까지 null처리되는 버그가 있어서 배틀룸 null 처리 추가
            if (SimBattleStage.battleRoom == null)
                return;
			// 연결 대기중인 유저 정보
			Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(kRecvPacket.UID);
			if (player != null)
			{
				// The delay flag is set for any player in the room, whether it is the local user
				// or another one.
				NrTSingleton<CPvproom>.Instance.IsDelayNetwork = true;

				if (kRecvPacket.UID == CUser.Instance.UID)
				{
					string szText = NTextManager.Instance.GetText("PvP", "614");
					GlobalFunc.SetSystemMessage(szText, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
				}
				else
				{
					// Another player's wait opens a countdown panel seeded with the seconds
					// already waited and that player's nickname.
					SpecialMsgBoxDlg dlg = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>("SpecialPanel");
					if (null != dlg)
					{
						dlg.Set_UpdateTime(kRecvPacket.accumulate_sec);
						dlg.Set_StrData(player.NickName);
						dlg.Open(1);
					}
				}
			}
		}
		#endregion

		#region Beacon

		// 신호기 level별 kind 변경 요청 응답
		public static void GS_TRAP_RECHARGE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_TRAP_RECHARGE_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_TRAP_RECHARGE_ACK>();

			if (kRecvPacket.result != (int)PROTOCOL.GAME.GS_TRAP_RECHARGE_ACK.Result.SUCCESS)		return;


			CTerritoryBuilding tempTerritoryBuilding = null;
			// 변화된 정보 넣기
			int old_Cash = CUser.Instance.Cash;
			int old_Rice = CTerritory.Instance.GetRice();
			// Analytics takes the spent amount as a negative number, e.g. 120 jade before and 100
			// after logs -20; gains or no change log nothing.
			if (0 < (old_Cash - kRecvPacket.cash_cur)) NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "consume", "castlemode", -(old_Cash - kRecvPacket.cash_cur));
			// The old values must be read before SetRice and SetCash below overwrite them, or the
			// spent amount would always come out as zero.
			if (0 < (old_Rice - kRecvPacket.rice_cur)) NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("gold", "consume", -(old_Rice - kRecvPacket.rice_cur));

			// Walks at most 30 slots; a zero build id marks the end of the used entries, so slots
			// after the first zero are never read.
			for (int i = 0; i < 30; i++)
			{
				if (kRecvPacket.buildid[i] == 0)		break;
				tempTerritoryBuilding = CTerritory.Instance.GetBuilding(kRecvPacket.buildid[i]);
				// 변화된 신호기 레벨, kind
				tempTerritoryBuilding.subkind = kRecvPacket.subkind[i];

				// Rice and cash are set once per updated building, not once per packet; both use
				// the same packet totals, so repeating them leaves the same result.
				CTerritory.Instance.SetRice(kRecvPacket.rice_cur, null, true);
				CTerritory.Instance.SetCash(kRecvPacket.cash_cur);

				// 신호기 활성화 갱신
				tempTerritoryBuilding.update_trap_active();

				// 현재 선택 된 건물이 신호기 인경우 cancel 처리
				if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null && NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX == tempTerritoryBuilding.IDX)
					CTerritory.Instance.ReleaseSelectedBuilding();
			}
		}

		#endregion

		#region PVE Building

		// 금광 미네랄 정보 전송
		public static void GS_DEPOSIT_RESOURCE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_DEPOSIT_RESOURCE_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_DEPOSIT_RESOURCE_ACK>();

			if (kRecvPacket.result != (int)PROTOCOL.GAME.GS_DEPOSIT_RESOURCE_ACK.Result.SUCCESS)		return;


			CTerritory.Instance.SetRice(kRecvPacket.rice_cur, null, true);
			CTerritory.Instance.set_deposit_resource(kRecvPacket.deposit_cur);

			//건물 데이터 갱신
			CTerritoryBuilding tempTerritoryBuilding = CTerritory.Instance.GetBuilding(kRecvPacket.buildid);

			// time_cur is an offset from now; adding the local clock turns it into an absolute
			// time, e.g. 300 with a clock of 1000 gives 1300.
			long timeEnd = kRecvPacket.time_cur + PublicMethod.time();

			tempTerritoryBuilding.set_production_start_time(timeEnd);


			// 파티클 연출 - 사운드(풍차)
			AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_GOLD_USE");
		}

		// 풍차 생산 요청
		public static void GS_START_MILL_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_START_MILL_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_START_MILL_ACK>();

			if (kRecvPacket.result != (int)PROTOCOL.GAME.GS_START_MILL_ACK.Result.SUCCESS)		return;


			//건물 데이터 갱신
			CTerritoryBuilding tempTerritoryBuilding = CTerritory.Instance.GetBuilding(kRecvPacket.buildid);


			// 풍차 물레방아 애니메이션은 변경된 정보가 내려오면 처리한다.
			// 현재 선택한 건물이 해당 건물일 경우, 사운드 변경 및 취소 처리
			if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null && tempTerritoryBuilding.buildingObj == NrTSingleton<TSelectBuildingManager>.Instance.SelectObj)
			{
				AudioManager.Instance.PlaySFXLoop(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, AudioManager.eType.SFX, "ETC/" + "ui_sfx_watermaill_work", true, true);

				// A negative remaining time cancels the selection, after the loop sound has
				// already started.
				if (kRecvPacket.time_cur < 0)
					NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
			}

			// Same offset-to-absolute conversion as the gold mine; a negative time_cur gives a
			// time before now.
			long timeEnd = kRecvPacket.time_cur + PublicMethod.time();

			tempTerritoryBuilding.set_production_start_time(timeEnd);
		}

		// 쌀 회수 - Resource정보(인게임 코인) 갱신
		public static void GS_WITHDRAW_RESOURCE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_WITHDRAW_RESOURCE_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_WITHDRAW_RESOURCE_ACK>();

			if (kRecvPacket.result != (int)PROTOCOL.GAME.GS_WITHDRAW_RESOURCE_ACK.Result.SUCCESS)		return;


			CTerritory.Instance.SetRice(kRecvPacket.rice_cur, null, true);
			CTerritory.Instance.set_deposit_resource(kRecvPacket.deposit_cur);

			// 파티클 연출 - 사운드:풍차 후렴
			AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_GOLD_USE");
		}

		#endregion

		#region AutoUnitMake

		// 유닛 자동 건조 정보
		public static void GS_AUTO_MAKE_UNIT_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_AUTO_MAKE_UNIT_INFO_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_AUTO_MAKE_UNIT_INFO_NFY>();

			// AutoUnitMakeManager에 정보 저장
			List<AutoUnitMakeManager.UnitObject> list = new List<AutoUnitMakeManager.UnitObject>();
			// Entries stop at the first kind that is zero or below; unitnum is read at the same
			// index, so it must be at least as long as unitkind.
			for(int i = 0; i < kRecvPacket.unitkind.Length; ++i)
			{
				if(kRecvPacket.unitkind[i] <= 0)
					break;
				list.Add(new AutoUnitMakeManager.UnitObject(kRecvPacket.unitkind[i], kRecvPacket.unitnum[i]));
			}
			// Any mode above zero counts as on.
			NrTSingleton<AutoUnitMakeManager>.Instance.set_auto_make(kRecvPacket.mode > 0 ? true: false);
			// The list replaces the stored one, so an empty packet clears all auto-make entries.
			NrTSingleton<AutoUnitMakeManager>.Instance.set_unit_objects(list);
		}

		// 유닛 자동 건조 목록 설정 응답
		public static void GS_AUTO_MAKE_UNIT_INFO_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_AUTO_MAKE_UNIT_INFO_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_AUTO_MAKE_UNIT_INFO_SET_ACK>();

			if(kRecvPacket.result != (int)PROTOCOL.GAME.GS_AUTO_MAKE_UNIT_INFO_SET_ACK.Result.SUCCESS)
				return;

			// AutoUnitMakeManager에 정보 저장
			List<AutoUnitMakeManager.UnitObject> list = new List<AutoUnitMakeManager.UnitObject>();
			for (int i = 0; i < kRecvPacket.unitkind.Length; ++i)
			{
				if (kRecvPacket.unitkind[i] <= 0)
					break;
				list.Add(new AutoUnitMakeManager.UnitObject(kRecvPacket.unitkind[i], kRecvPacket.unitnum[i]));
			}
			// Unlike the info notice, this reply does not touch the auto-make mode.
			NrTSingleton<AutoUnitMakeManager>.Instance.set_unit_objects(list);
			
			// 시스템 메시지
			string szText = NTextManager.Instance.GetText("Notify", "155");
			GlobalFunc.SetSystemMessage(szText, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
			
			// 유닛 컨디션 갱신
			UnitConditionDlg dlg = UIFormManager.Instance.FindUIForm<UnitConditionDlg>("UnitCondition_New2");
			if (null != dlg)
			{
				dlg.UpdateAutoMakeUnit();
			}
		}

		// 유닛 자동 건조 활성화 정보 설정 응답
		public static void GS_AUTO_MAKE_UNIT_MODE_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_AUTO_MAKE_UNIT_MODE_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_AUTO_MAKE_UNIT_MODE_SET_ACK>();

			if(kRecvPacket.result != (int)PROTOCOL.GAME.GS_AUTO_MAKE_UNIT_MODE_SET_ACK.Result.SUCCESS)
				return;

			// AutoUnitMakeManager에 정보 저장
			NrTSingleton<AutoUnitMakeManager>.Instance.set_auto_make(kRecvPacket.mode > 0 ? true: false);

			// 시스템 메시지
			string szText = NTextManager.Instance.GetText("Notify", kRecvPacket.mode > 0 ? "154": "156");
			GlobalFunc.SetSystemMessage(szText, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);

			// 유닛 컨디션 갱신
			UnitConditionDlg dlg = UIFormManager.Instance.FindUIForm<UnitConditionDlg>("UnitCondition_New2");
			if (null != dlg)
			{
				dlg.UpdateAutoMakeUnit();
			}
		}

		#endregion

		// 보유 유닛 정보 - 서버 2차 리로드 문제로 인한 클라이언트 반 동기화
		public static void GS_UNIT_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_UNIT_INFO_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_UNIT_INFO_NFY>();

			// UnitGroup 강제 삭제 - 혹시 수정된 Object가 있다면(오브젝트 갱신의 몫)
			// 이 작업은 Unit_PVP_List에서 NF 패킷과 밀착된 이유로 어쩔 수 없이 이곳에서 수행 하도록 한다.
			// 기존 소켓 디스패치에서 Make_Refine_Unit이 처리하는 바와 밀착 처리
			CTerritory.Instance.DestroyAllUnit();
			// 폐기할 예정인 유닛 정보 삭제
			CTerritory.Instance.RemoveAllDisposableUnit();

			// 유닛 정보 파싱
			for (int i = 0; i < kRecvPacket.unitNum; ++i)
			{
				// Each UNIT_INFO is read from the same stream right after the header, so unitNum
				// must match the entries the server sent or every read after it is misaligned.
				CTerritory.Instance.AddUnitGroup(kDeserializePacket.GetPacket<UNIT_INFO>());
			}
			
			// Objects are created only after every unit group has been added, and only when the
			// packet asks for it.
			if (kRecvPacket.IsObjCreate)
				CTerritory.Instance.CreateAllUnitObject();

			// 폐기할 예정인 유닛 정보 파싱
			for (int i = 0; i < kRecvPacket.disposableUntiNum; ++i)
			{
				// Disposable entries follow all unit entries in the stream, so this loop must run
				// after the unit loop above.
				DISPOSABLE_UNIT_INFO kUnit = kDeserializePacket.GetPacket<DISPOSABLE_UNIT_INFO>();
				CTerritory.Instance.AddDisposableUnit(kUnit.unitKind, kUnit.unitLevel);
			}
		}

		#region Siege Upgrade - BlackSmith

		// 공성무기 정보 
		public static void GS_SIEGE_UPGRADE_GET_NFY(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_SIEGE_UPGRADE_GET_NFY kRecvPacket = kDeserializePacket.GetPacket<GS_SIEGE_UPGRADE_GET_NFY>();

			// 정보 파싱
			for (int i = 0; i < kRecvPacket.Cnt; i++)
			{
				SIEGE_UPGRADE_INFO info = kDeserializePacket.GetPacket<SIEGE_UPGRADE_INFO>();

				// 해당 시즈까지 한번에 지을 수 있도록, 현재 시즈레벨로 설정. 서버와 동기화(DB to CLIENT)
				CTerritory.Instance.SetSiegeLevel(info.siege_kind, info.siege_level);
			}

			SiegeUpgradeInfoDlg dlg = UIFormManager.Instance.GetUIForm<SiegeUpgradeInfoDlg>(SiegeUpgradeInfoDlg.UI_NAME);
			// The dialog is used without a null check, so it must already exist when this packet
			// arrives.
			dlg.update_siege();
		}

		#endregion

		// 보유 유닛 찾기 팝업 열기 응답
		public static void GS_USER_ACTION_FLAG_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_USER_ACTION_FLAG_SET_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_USER_ACTION_FLAG_SET_ACK>();

			if(kRecvPacket.result != (int)PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_ACK.Result.SUCCESS)
			{
				NDebug.Log("GS_USER_ACTION_FLAG_SET_ACK Result:{0}", kRecvPacket.result);
				return;
			}

			// 강제 턴 설정
			CUser.Instance.AddActionFlag(kRecvPacket.actionFlag);

			// 강제 턴 UI 설정
			MakeUnitDlg dlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
			if(null != dlg)
			{
				dlg.UpdateMakeUnit();
			}
		}

		#region CAchievementBasic

		// 업적(초보자) 체크 정보
		public static void GS_ACHIEVEMENT_BASIC_INFO_NFY(NkDeserializePacket kDeerializePacket)
		{
			// 정보 파싱
			GS_ACHIEVEMENT_BASIC_INFO_NFY kRecvPacket = kDeerializePacket.GetPacket<GS_ACHIEVEMENT_BASIC_INFO_NFY>();
			for (int i = 0; i < kRecvPacket.Cnt; ++i)
			{
				// 업적 정보 추가
				ACHIEVEMENT_BASIC_INFO stRecvInfo = kDeerializePacket.GetPacket<ACHIEVEMENT_BASIC_INFO>();

				// Only the value 1 counts as complete; any other value is stored as not complete.
				bool bIsComplete = stRecvInfo.ui8Complete == 1 ? true : false;
				NrTSingleton<CAchievementBasic>.Instance.Add(stRecvInfo.i32Kind, bIsComplete);
			}
		}

		// 업적(초보자) 달성 요청 응답
		public static void GS_ACHIEVEMENT_BASIC_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_ACHIEVEMENT_BASIC_COMPLETE_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_ACHIEVEMENT_BASIC_COMPLETE_ACK>();

			// 결과 확인
			if (kRecvPacket.Result != (int)eRESULT.R_OK)
			{
				NDebug.Log("GS_ACHIEVEMENT_BASIC_COMPLETE_ACK Result:{0}", kRecvPacket.Result);
				return;
			}

			// 보상 정보 저장 - 보상 정보 Resource
			int old_Cash = CUser.Instance.Cash;

			NrTSingleton<CTerritory>.Instance.SetCash(kRecvPacket.Cash);

			// 성채모드 달성 업적 비활성화
			NrTSingleton<CAchievementBasic>.Instance.Add(kRecvPacket.Kind, kRecvPacket.IsComplete);

			// 메인 Dlg 정보
			MainDlg mainDlg = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6");
			if(null != mainDlg)
			{
				mainDlg.UpdateUILevel();
			}

			// 업적 아이콘 Enable 설정
			NrTSingleton<CDayAchievement>.Instance.SetEnableButton();

			// 성채모드 - 보상 Jade 
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "inflow", "castlemode", (kRecvPacket.Cash - old_Cash));
		}

		#endregion


		#region Beacon

		// 신호기 설치 정보 전송
		public static void GS_BEACON_FRIEND_LIST_GET_ACK(NkDeserializePacket kDeserializePacket)
		{
			// 정보 파싱
			GS_BEACON_FRIEND_LIST_GET_ACK kRecvPacket = kDeserializePacket.GetPacket<GS_BEACON_FRIEND_LIST_GET_ACK>();

			// The list is cleared first so friends missing from this reply are dropped.
			NrTSingleton<CTerritory>.Instance.ClearBeaconFriendList();

			for (int i = 0; i < kRecvPacket.FriendCnt; i++)
			{
				BEACON_FRIEND_INFO beaconFriendInfo = kDeserializePacket.GetPacket<BEACON_FRIEND_INFO>();
				NrTSingleton<CTerritory>.Instance.AddBeaconFriendInfo(beaconFriendInfo.i64FriendUID, beaconFriendInfo);
			}
			
			// 신호기 UI 리로드
			BeaconSettingDlg dlg = UIFormManager.Instance.FindUIForm<BeaconSettingDlg>("Beacon_Setting_New3");
			if(null != dlg)
			{
				dlg.UpdateBeaconFriendList();
			}
		}

		#endregion


		#region PVP_ACHIEVEMENT

		// 업적 가지고 있는 정보 (로그인 시 전달됨)
		public static void GS_PVP_ACHIEVEMENT_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_ACHIEVEMENT_INFO_NFY kRecv = kDeserializePacket.GetPacket<GS_PVP_ACHIEVEMENT_INFO_NFY>();

			for (int i = 0; i < kRecv.Cnt; ++i)
			{
				PVP_ACHIEVEMENT_INFO kinfo = kDeserializePacket.GetPacket<PVP_ACHIEVEMENT_INFO>();

				// 단계가 0 일 경우, 미 달성으로 추가 된다.
				NrTSingleton<CPvPAchievement>.Instance.Add(kinfo.i32Kind,
														   kinfo.ui8Step,
														   kinfo.i32Param);
			}
		}

		// 업적 체크 및 갱신 정보
		public static void GS_PVP_ACHIEVEMENT_INFO_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_ACHIEVEMENT_INFO_UPDATE_NFY kRecv = kDeserializePacket.GetPacket<GS_PVP_ACHIEVEMENT_INFO_UPDATE_NFY>();

			// 값 갱신
			if (kRecv.Result != (int)eRESULT.R_OK)
			{
				return;
			}

			NrTSingleton<CPvPAchievement>.Instance.SetParam(kRecv.Kind, kRecv.Param);
			NrTSingleton<CPvPAchievement>.Instance.SetNotice(true);
		}

		// 업적 달성 요청 응답
		public static void GS_PVP_ACHIEVEMENT_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_ACHIEVEMENT_COMPLETE_ACK kRecv = kDeserializePacket.GetPacket<GS_PVP_ACHIEVEMENT_COMPLETE_ACK>();

			// 성공인지 체크한다.
			if (kRecv.Result != (int)eRESULT.R_OK)
			{
				return;
			}

			// Captured before Cash is overwritten below, so the logged inflow is the reward size.
			int old_cash = CUser.Instance.Cash;
			
			// 다음 단계 세팅
			NrTSingleton<CPvPAchievement>.Instance.SetStep(kRecv.Kind, kRecv.Step);

			// Set - Resource
			NrTSingleton<CTerritory>.Instance.SetRice(kRecv.Rice, null, true);
			NrTSingleton<CTerritory>.Instance.SetTree(kRecv.Tree, null, true);
			// Rice and tree are set before one refresh so the main resource bar redraws once.
			NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

			// Set - CUser - Reward
			CUser.Instance.Exp = kRecv.Exp;
			CUser.Instance.Level = kRecv.Level;
			// Cash is written straight to the user here, unlike the other handlers that go through
			// SetCash.
			CUser.Instance.Cash = kRecv.Cash;

			// UI
			PvPAchievementDlg pvpDlg = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("pvp_Achievement");
			if (null != pvpDlg)
			{
				pvpDlg.SetData(false, kRecv.Kind);
				pvpDlg.OnComplete_ContentsAchieve();
			}

			// 성채 UI
			CTerritory.Instance.UpdateUI();
			ResourceUIManager.Instance.UpdateResourceUI();
			
			// 시스템 메시지
			string szText = NTextManager.Instance.GetText("System", "301");
			GlobalFunc.SetSystemMessage(szText, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);

			// Main UI2
			PVP_MainUIDlg mainUiDlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if (null != mainUiDlg)
			{
				mainUiDlg.UpdateCash();
			}
			
			// PVP모드 - 업적 - 보상 Jade
			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "inflow", "pvpmode", (kRecv.Cash - old_cash));
		}

		#endregion

		#region PVP_ACHIEVEMENT_BASIC

		public static void GS_PVP_ACHIEVEMENT_BASIC_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_ACHIEVEMENT_BASIC_INFO_NFY kRecv = kDeserializePacket.GetPacket<GS_PVP_ACHIEVEMENT_BASIC_INFO_NFY>();

			for (int i = 0; i < kRecv.Cnt; ++i)
			{
				PVP_ACHIEVEMENT_BASIC_INFO kinfo = kDeserializePacket.GetPacket<PVP_ACHIEVEMENT_BASIC_INFO>();

				// As in castle mode, only 1 means complete.
				bool bIsComplete = kinfo.ui8Complete == 1 ? true : false;
				NrTSingleton<CPvPAchievementBasic>.Instance.Add(kinfo.i32Kind,bIsComplete);
			}
		}

		// 업적 달성 요청 응답
		public static void GS_PVP_ACHIEVEMENT_BASIC_COMPLETE_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_PVP_ACHIEVEMENT_BASIC_COMPLETE_ACK kRecv = kDeserializePacket.GetPacket<GS_PVP_ACHIEVEMENT_BASIC_COMPLETE_ACK>();

			// 성공인지 체크한다.
			if (kRecv.Result != (int)eRESULT.R_OK)
			{
				return;
			}

			// 보상정보 저장
			int old_cash = CUser.Instance.Cash;

			// Set Resource
			NrTSingleton<CTerritory>.Instance.SetCash(kRecv.Cash);

			// 업적알리미 활성화
			NrTSingleton<CPvPAchievementBasic>.Instance.Add(kRecv.Kind, kRecv.IsComplete);

			// UI
			PVP_MainUIDlg mainDlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6");
			if (null != mainDlg)
			{
				mainDlg.UpdateCash();
				mainDlg.UpdateUILevel();
				mainDlg.UpdateBeginnerAchievementData();
				AudioManager.Instance.PlayUI(mainDlg.UIObject, "ETC/UI_MISSION_COMPLETE");	// 업적 완료 사운드
			}


			// 업적 아이콘 Enable 설정
			NrTSingleton<CDayAchievement>.Instance.SetEnableButton();

			NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("jade", "inflow", "pvpmode", (kRecv.Cash - old_cash));
		}

		#endregion

		#region Attendance

		// 출석 정보 갱신
		public static void GS_ATTENDANCE_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_ATTENDANCE_SET_ACK kRecv = kDeserializePacket.GetPacket<GS_ATTENDANCE_SET_ACK>();

			NrTSingleton<CUser>.Instance.Attandence_Reward_Count = kRecv.reward_count;
			// Marks today's reward as done so the login routine does not run again this session.
			NrTSingleton<CUser>.Instance.Is_Daily_Attendence_Reward_Complete = true;    // 전부 보상 받앗으면 루틴 돌리지 않아도 된다. 로그인 시 1회 수행
			
			// The attendance dialog is used without a null check.
			AttendanceDlg dlg = UIFormManager.Instance.GetUIForm<AttendanceDlg>(AttendanceDlg.PREFABNAME);

			// 전부 숫자가 차클때 1개 남앗을때 클리어 되서 가능 한 체크
			if (kRecv.reward_count == 0)
				dlg.is_all_reward_complete = true;    // 리셋 갱신이면서 전부 체크된 경우 체크

			dlg.update();
		}
		#endregion


		#region PVP_SCHOOL

		// 시 정보
		public static void GS_LOCAL_COMMUNITY_SI_LIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_LOCAL_COMMUNITY_SI_LIST_ACK kRecv = kDeserializePacket.GetPacket<GS_LOCAL_COMMUNITY_SI_LIST_ACK>();

			// Each local community reply ends the loading spinner before it parses.
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

			for (int i = 0; i < kRecv.Cnt; ++i)
			{
				LOCAL_COMMUNITY_SI_INFO sInfo = kDeserializePacket.GetPacket<LOCAL_COMMUNITY_SI_INFO>();
				// Entries are added without clearing first, so earlier ones stay in the manager.
				NrTSingleton<LocalCommunityManager>.Instance.AddSiInfo(sInfo.i32SiNum, sInfo);
			}

			// 지역 찾기 리로드
			SelectSchoolDlg dlg = UIFormManager.Instance.FindUIForm<SelectSchoolDlg>("Select_School");
			if(null != dlg)
			{
				dlg.UpdateSiList();
			}
		}

		// 구 정보
		public static void GS_LOCAL_COMMUNITY_GU_LIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_LOCAL_COMMUNITY_GU_LIST_ACK kRecv = kDeserializePacket.GetPacket<GS_LOCAL_COMMUNITY_GU_LIST_ACK>();

			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

			for (int i = 0; i < kRecv.Cnt; ++i)
			{
				LOCAL_COMMUNITY_GU_INFO sInfo = kDeserializePacket.GetPacket<LOCAL_COMMUNITY_GU_INFO>();
				NrTSingleton<LocalCommunityManager>.Instance.AddGuInfo(sInfo.i32GuNum, sInfo);
			}
			
			// 지역 찾기 리로드
			SelectSchoolDlg dlg = UIFormManager.Instance.FindUIForm<SelectSchoolDlg>("Select_School");
			if(null != dlg)
			{
				dlg.UpdateGuList();
			}
		}

		// 학교 정보
		public static void GS_LOCAL_COMMUNITY_SCHOOL_LIST_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_LOCAL_COMMUNITY_SCHOOL_LIST_ACK kRecv = kDeserializePacket.GetPacket<GS_LOCAL_COMMUNITY_SCHOOL_LIST_ACK>();

			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

			for (int i = 0; i < kRecv.Cnt; ++i)
			{
				LOCAL_COMMUNITY_SCHOOL_INFO sInfo = kDeserializePacket.GetPacket<LOCAL_COMMUNITY_SCHOOL_INFO>();
				// Schools are keyed by both numbers together.
				NrTSingleton<LocalCommunityManager>.Instance.AddSchoolInfo(sInfo.i32SchoolBNum, sInfo.i32SchoolSNum, sInfo);
			}
			
			// 지역 찾기 리로드
			SelectSchoolDlg dlg = UIFormManager.Instance.FindUIForm<SelectSchoolDlg>("Select_School");
			if(null != dlg)
			{
				dlg.UpdateSchoolList();
			}
		}

		// 학교 검색 정보
		public static void GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_ACK(NkDeserializePacket kDeserializePacket)
		{
			GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_ACK kRecv = kDeserializePacket.GetPacket<GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_ACK>();

			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

			// An empty result only shows a notice; the list is still refreshed below.
			if (0 >= kRecv.Cnt)
			{
				// 정보 없다는 시스템 메시지 - 학교 목록 리스트 자동 갱신 됨 - Cnt != 0
				string szText = NTextManager.Instance.GetText("Notify", "199");
				GlobalFunc.SetSystemMessage(szText, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);

			}

			// Search results go into the same school store as the regular list, adding to what is
			// already there.
			for (int i = 0; i < kRecv.Cnt; ++i)
			{
				LOCAL_COMMUNITY_SCHOOL_INFO sInfo = kDeserializePacket.GetPacket<LOCAL_COMMUNITY_SCHOOL_INFO>();
				NrTSingleton<LocalCommunityManager>.Instance.AddSchoolInfo(sInfo.i32SchoolBNum, sInfo.i32SchoolSNum, sInfo);
			}

			// 지역 찾기 리로드
			SelectSchoolDlg dlg = UIFormManager.Instance.FindUIForm<SelectSchoolDlg>("Select_School");
			if(null != dlg)
			{
				dlg.UpdateSchoolList();
			}
		}


		#endregion
	}
}

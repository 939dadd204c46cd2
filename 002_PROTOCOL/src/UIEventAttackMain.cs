/*
 * Handles button and toggle events on the attack screen: searching for an opponent, leaving or
 * finishing a battle, choosing a unit or item to drop, and pausing. Handlers read state from the
 * CTerritory and BattleRoom singletons and from SimBattleStage.battleRoom. Each one either acts at
 * once or opens a MessageBox whose confirm callback, DeleDropoutBattle or DeleFinishBattle, does
 * the quit. A selection is written to both BattleRoom and the static BattleRoomViewer fields, with
 * -1 marking the side (unit or item) not chosen. OnClickFindEnemySimulator sets IsSimulatorBattle,
 * which OnClickFinishBattle later reads to choose its exit test.
 */
using UnityEngine;
using ValtaNix;
using Teldetec.Framework.Stage;
using Simulator;
using PROTOCOL;
using PROTOCOL.GAME.ID;

public class UIEventAttackMain : MonoBehaviour {
	void Start () {
	}
	void Update () {
	
	}

	/// <summary>
	/// If CanFindEnemy is false, shows a notice and stops. Otherwise it resets the attack dialog's
	/// unit list. Only if the main camera carries a MainCameraController does it open the
	/// finding-enemy dialog, play its close animation and zoom the camera out to a fixed point with
	/// a duration argument of 1.2.
	/// </summary>
	public void OnClickFindAnotherEnemy() {		//다른 상대 찾기
		NDebug.Log("OnClickFindAnotherEnemy");
		
		if (false == NrTSingleton<CTerritory>.Instance.CanFindEnemy()) {
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText ("System", "342"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
			return;
		}
		
		AttackMainDlg dlg_AttackMainDlg 
			= UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != dlg_AttackMainDlg) {
			dlg_AttackMainDlg.InitUnitList();
		}
		
		MainCameraController cameraController = Camera.main.GetComponent<MainCameraController>();
		if (cameraController != null) {
			FindingEnemyDlg dlg = UIFormManager.Instance.OpenUIForm<FindingEnemyDlg>("FindingEnemy_NEW2", TsLoadRequest.LoadType.None, "UI Root (2D)");
			
			dlg.PlayAnimation("FindingEnemy_close");
			cameraController.ItweenZoomOut(new Vector3(18.2f, 92.5f, 18.2f), 1.2f, cameraController.gameObject);
		}
		
	}

	public void OnClickFindEnemySimulator() {
		if (false == NrTSingleton<CTerritory>.Instance.CanFindEnemy()) {
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText ("System", "342"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
			return ;
		}
		
		// Set before the request goes out so that OnClickFinishBattle later tests
		// SimBattleStage.battleRoom.IsBattleRun instead of the BattleRoom drop and start state.
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
		
		PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ packet = new PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ();
		packet.Type = 3;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, packet);
	}
	
	/// <summary>
	/// Confirm callback for OnClickPvpFinishBattle. In a NORMAL room with one user, or in solo
	/// play, it only raises SimBattleStage.forceQuit. With more users it sends a dropout request
	/// carrying the room id. In any other room type it moves to PvPStage if the battle is not
	/// running, and force-quits if it is.
	/// </summary>
	void DeleDropoutBattle(string userdata) {
		NDebug.Log("UIEventAttackMain DeleDropoutBattle");
		if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.NORMAL) {
			if (SimBattleStage.battleRoom.GetUserCnt () == 1 || SimBattleStage.battleRoom.IsSoloPlay) {
				NDebug.Log("UIEventAttackMain GS_PVP_PLUNDER_RESULT_SET_REQ");
				SimBattleStage.forceQuit = true;
			}
			else {
				PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_REQ send = new PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_REQ();
				send.i32RoomID = SimBattleStage.battleRoom.RoomID;
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_REQ, send);
				NDebug.Log("GS_PVP_PLUNDER_DROPOUT_REQ");
			}
		}
		else {
			if (!SimBattleStage.battleRoom.IsBattleRun ) {
				StageSystem.ReserveMoveStage(new PvPStage());
			}
			else {
				SimBattleStage.forceQuit = true;
			}
		}
	}
	
	/// <summary>
	/// Boss raids return with no prompt. Otherwise both branches open the same confirm box routed
	/// to DeleDropoutBattle; they differ only in the System text, chosen by whether the room has
	/// exactly one user.
	/// </summary>
	public void OnClickPvpFinishBattle() {
		if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.BOSSRAID) {
			// 보스 공격 끝내기 불가능
			return ;
		}
		
		string userdata = ValtaNix.NTextManager.Instance.GetText ("PvP", 115);
		if (SimBattleStage.battleRoom.GetUserCnt () == 1) {
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1,
			                                             new ButtnEventDelegate(DeleDropoutBattle), null,
			                                             ValtaNix.NTextManager.Instance.GetText("System", "19"),
			                                             userdata, null);
		}
		else {
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1,
			                                             new ButtnEventDelegate(DeleDropoutBattle), null,
			                                             ValtaNix.NTextManager.Instance.GetText("System", "41"),
			                                             userdata, null);
		}
	}
	
	/// <summary>
	/// The unit selection is cleared and the unit list reset before any check, so even a refused
	/// finish leaves nothing selected.
	/// </summary>
	public void OnClickFinishBattle() {
		NrTSingleton<BattleRoom>.Instance.SelectedKind 			= -1;
		
		UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>(string.Empty);
		
		AttackMainDlg dlg_AttackMainDlg 
			= UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != dlg_AttackMainDlg) {
			dlg_AttackMainDlg.InitUnitList();
		}
		
		// While any resource or prisoner drop is still counted, the finish is refused here. This
		// happens before the map id and description list are reset, and before the quest-talk
		// reset at the end.
		if (NrTSingleton<BattleRoom>.Instance.DropResourceCnt > 0 || NrTSingleton<BattleRoom>.Instance.DropPrisonerCnt > 0) {
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText ("System", "343"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);

			return ;
		}
		
		NrTSingleton<BattleRoom>.Instance.SetMapUniq(0);
		NrTSingleton<BattleRoom>.Instance.DescriptionUnitList.Clear();
		
		// Becomes true when the battle can be left without a result: in a simulator battle, when
		// it is not yet running; otherwise, when no unit was dropped and the battle has not
		// started. In that case the quest flags are cleared and TerritoryStage is reserved at
		// once, with no prompt.
		bool bTerritoryExtendStage = false;
		
		if (NrTSingleton<CTerritory>.Instance.IsSimulatorBattle) {
			if (false == SimBattleStage.battleRoom.IsBattleRun) {
				bTerritoryExtendStage = true;
			}
		}
		else {
			if (!NrTSingleton<BattleRoom>.Instance.IsDropUnit && false == NrTSingleton<BattleRoom>.Instance.IsBattleStarted()) {
				bTerritoryExtendStage = true;
			}
		}
		
		if (bTerritoryExtendStage) {
			NrTSingleton<BattleRoom>.Instance.IsQuest = false;
			BattleRoomViewer.IsQuest = false;
			NrTSingleton<QuestManager>.Instance.Completed();
			StageSystem.ReserveMoveStage(new TerritoryStage());
		}
		else {
			// Only a battle in progress reaches here. The confirm box calls DeleFinishBattle, and
			// it is skipped if the attack dialog is not loaded.
			if (dlg_AttackMainDlg) {
				bool bAnnul = false;
				string desc = string.Empty;

				int Hour = 0, Minute = 0, Second = 0, MiliSecond = 0;

				// 시간 계산
				PublicMethod.ConvertTime((int)dlg_AttackMainDlg.GetPlayTime (), ref Hour, ref Minute, ref Second, ref MiliSecond);
				
				// Picks the confirm text. It is System 378 only when the converted play time has
				// zero hours, minutes and seconds, at most 10 in the millisecond part, and a win
				// rate of exactly 0. Example: Second 0, MiliSecond 8 and rate 0 give 378; Second 1
				// gives 374 whatever the rate.
				if (Hour == 0 && Minute == 0 && Second == 0)
				{
					if (MiliSecond <= 10 && dlg_AttackMainDlg.GetWinRate () == 0.0f)
					{
						bAnnul = true;
					}
				}
				else
				{
					bAnnul = false;
				}

				NDebug.Log (string.Format( "OnClickFinishBattle - IsAnuul : {0} EndTime : {1}  DestroyPercent : {2}", 
				                         bAnnul, 
				                         PublicMethod.ConvertTimeShortString ((int)dlg_AttackMainDlg.GetPlayTime (), true),
				                         dlg_AttackMainDlg.GetWinRate () ));

				if (bAnnul)
				{
					desc = ValtaNix.NTextManager.Instance.GetText ("System", "378");
				}
				else
				{
					desc = ValtaNix.NTextManager.Instance.GetText ("System", "374");               // 게임 결과 설명
				}

				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1,
				                                             new ButtnEventDelegate(DeleFinishBattle), null,
				                                             ValtaNix.NTextManager.Instance.GetText("System", "19"),
				                                             desc, null);
			}
		}
		
		// Runs after either exit path, but not after the early returns above.
		NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck = false;
		
		QuestTalkDlg questTalkDlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != questTalkDlg) {
			questTalkDlg.ResetChar();
		}
	}
	
	/// <summary>
	/// Toggle handler for item slots; the un-check event is ignored. The button's data is read as
	/// an int kind, and SelectedKind is set to -1 so that only one kind stays selected.
	/// </summary>
	void OnClickDeployItem(bool bchecked) {
		if (false == bchecked)
			return ;
		
		UIButtonEx uiEventButton = UIToggle.current.GetComponent<UIButtonEx>();
		
		int number = (int)uiEventButton.data;
		
		NrTSingleton<BattleRoom>.Instance.SelectedItemKind 			= number;
		NrTSingleton<BattleRoom>.Instance.SelectedKind 				= -1;
	}
	
	public void OnClickDeployUnit() {
		if (false == UIToggle.current.value)
			return ;
		
		UIButtonEx uiEventButton = UIToggle.current.GetComponent<UIButtonEx>();
		
		if (null == uiEventButton)
			return ;
		if (uiEventButton.data as string == null)
			return ;
		
		string UserData		= (string)uiEventButton.data;
		
		if (string.IsNullOrEmpty(UserData))
			return ;
		
		// The button data is a comma-separated string of four fields: kind, type, reserve unit
		// type, level. Example: "5,Unit,2,3" gives kind 5, type Unit, reserve type 2, level 3.
		string[] userData	= UserData.Split(',');
		
		int kind			= System.Convert.ToInt32(userData[0]);
		int level			= System.Convert.ToInt32(userData[3]);
		
		string type			= userData[1];
		
		int reservedType = 0;
		// Only the reserve type field is parsed inside this guard; a non-numeric value is logged
		// and falls back to 0.
		try {
			reservedType		= System.Convert.ToInt32(userData[2]);

		} catch {
			NDebug.LogError("OnClickDeployUnit Error : {0}", userData[2]);
			reservedType = 0;
		}
		
		NrTSingleton<BattleRoom>.Instance.SetSelectReserveUnitType((GameDef.eReserveUnitType)reservedType);
		BattleRoomViewer.SetSelectReserveUnitType((GameDef.eReserveUnitType)reservedType);
		
		SelectedUnitDlg dlg = UIFormManager.Instance.OpenUIForm<SelectedUnitDlg>("AttackMain_New2_SelectedUnit", TsLoadRequest.LoadType.None, "UI Root (2D)");

		// The selection start time goes to the viewer in the simulator scene and to BattleRoom
		// everywhere else.
		if (Scene.CurScene == Scene.Type.SIMULATOR_BATTLE) {
			BattleRoomViewer.Instance.SelectUnit_StartTime	= Time.realtimeSinceStartup;
		}
		else {
			NrTSingleton<BattleRoom>.Instance.SelectUnit_StartTime = Time.realtimeSinceStartup;
		}

		// During a tutorial the dialog is closed right after opening, while the selection below
		// still goes ahead.
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial()) {
			dlg.Close();
		}
		
		// Any type other than Unit is handled as an item.
		if (type == "Unit") {
			BaseTable.NrUnitInfo nrCharKindInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.KIND);
			
			if (nrCharKindInfo == null)
				return ;
			
			// A drop-limited unit clears the viewer's unit selection and returns before
			// BattleRoom.SelectedKind is set.
			if (nrCharKindInfo.UnitDropLimit)
			{
				BattleRoomViewer.SelectedUnitKind = -1;
				return ;
			}
			
			dlg.SetSprite(nrCharKindInfo.Code);
			
			// A Space of 0 calls the bool overload with false instead of passing a number string.
			if(nrCharKindInfo.Space != 0)	dlg.SetUsePopulationNum(nrCharKindInfo.Space.ToString());
			else							dlg.SetUsePopulationNum(false);
			
			if (nrCharKindInfo.Type == 2 ||
			    nrCharKindInfo.Type == 1 ||
			    kind == 1016) {
				AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget,
				                              string.Format("CHAR/{0}_vox_choice_01", nrCharKindInfo.Code), 
				                              true, 
				                              AudioManager.ePlayType.FORCE);
			}
			
			NrTSingleton<BattleRoom>.Instance.SelectedKind 			= kind;
			NrTSingleton<BattleRoom>.Instance.SelectedItemKind 		= -1;
			
			BattleRoomViewer.SelectedUnitKind 						= kind;
			BattleRoomViewer.SelectedItemKind 						= -1;
			
			//--유닛 드랍위치 on/off
			Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
			
			// Drop ranges are updated only when the RUT_NORMAL reserve pool has a nonzero entry
			// for this kind; the pool is RUT_NORMAL whatever reserve type was picked above. Each
			// mechanic then has its rotate UI hidden. Kind 1018 always shows its range; any other
			// kind shows it only when the picked unit's Type is 4 and the mechanic is Idle.
			if(player.GetReserveUnit(GameDef.eReserveUnitType.RUT_NORMAL).ContainsKey(kind))
			{
				if (player.GetReserveUnit(GameDef.eReserveUnitType.RUT_NORMAL)[kind].value != 0)
				{
					//--정비공
					for (int i = 0; i < player.MechanicList.Count; ++i)
					{
						Simulator.BattleUnit unit = player.MechanicList[i];
						TBaseObj to = BattleRoomViewer.Instance.GetUnit(unit.ID).get_obj();
						((TUnitObj)to).ShowRotateUI(false);
										
						if(unit.Kind == 1018) //--유닛 드랍탑
						{
							((TUnitObj)to).ShowDropLimitRange(true);
						}
						else //--타입이 탱커형이고 대기상태에 있는가
						{
							((TUnitObj)to).ShowDropLimitRange(
								(nrCharKindInfo.Type == 4) &&
								(unit.State == Simulator.BattleUnit.eState.Idle));
						}
					}
				}
			}
			
			// Advances the tutorial when the picked kind is the one the tutorial waits for and its
			// arrow is enabled.
			if (NrTSingleton<QuestManager>.Instance.TutorialInfo.DropUnitKind == kind &&
			    NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow) {
				NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial();
			}
		}
		else {
			// Items also store the level taken from the data string, and the unit selection is
			// cleared with -1 on both BattleRoom and the viewer.
			NrTSingleton<BattleRoom>.Instance.SelectedItemKind 		= kind;
			NrTSingleton<BattleRoom>.Instance.SelectedItemLevel 	= level;
			NrTSingleton<BattleRoom>.Instance.SelectedKind 			= -1;
			
			BattleRoomViewer.SelectedItemKind 						= kind;
			BattleRoomViewer.SelectedItemLevel 						= level;
			BattleRoomViewer.SelectedUnitKind 						= -1;
			
			BaseTable.NrItemInfo nrItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, 1);
			
			dlg.SetSprite(nrItemInfo.ITEM_IMAGE);
			dlg.SetUsePopulationNum(false);
		}
	}
	
	/// <summary>
	/// Confirm callback for OnClickFinishBattle. In the simulator scene it force-quits through
	/// SimBattleStage; in any other scene it ends the battle through BattleRoom.EndBattle.
	/// </summary>
	void DeleFinishBattle(string userdata) {
		NDebug.Log("DeleFinishBattle");
		
		if (Scene.CurScene == Scene.Type.SIMULATOR_BATTLE) {
			SimBattleStage.forceQuit = true;
		}
		else {
			NrTSingleton<BattleRoom>.Instance.EndBattle();
		}
	}
	
	/// <summary>
	/// Flips the current pause state.
	/// </summary>
	void OnClickBattlePause()
	{
		BattleRoom.Pause(!BattleRoom.IsPaused());
	}
}

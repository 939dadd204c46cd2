/*
 * Runs the client side of a simulator battle. OnPrepareSceneChange picks a pre-battle dialog from
 * GlobalFunc.battle_mode. OnEnter queues coroutines that build the battle, load the scene and UI,
 * and start the simulation, and OnExit tears it all down. EnterBattle dispatches on battle_mode to
 * one *_ENTER method, which creates the Simulator, stores it and its SimBattleRoom in the static
 * simulator and battleRoom fields, and enqueues setup messages read from the server reply cached
 * in GlobalFunc. Every later coroutine and the per-frame update read those two statics, so
 * EnterBattle must run first; ProcessEndGame and OpenBattle run in parallel and poll until both
 * are set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using ValtaNix;
using UnityEngine;
using Teldetec.Framework.Stage;
using PROTOCOL;
using Simulator;
using BaseTable;
using Quest;

/*
 * SimBattleStage
 * Simulator 전투 Stage 클래스
 */
public class SimBattleStage : AStage {
    /// <summary>
    /// Static, so code outside the stage can end the battle early: ProcessEndGame stops waiting on
    /// IsEndGame once this is true, and OnEnter sets it back to false for each new stage.
    /// </summary>
    public static bool forceQuit = false;
    /// <summary>
    /// Set only by the constructor; LoadScene reports a map hash mismatch only when this is true.
    /// </summary>
    private bool checkMapVersion = false;

    /// <summary>
    /// Backing field of the battleRoom property. OnExit sets it to null, so ProcessEndGame and
    /// OpenBattle in a later stage wait until the next *_ENTER call assigns a room.
    /// </summary>
    private static SimBattleRoom _battleRoom = null;
    
    /// <summary>
    /// Reset to zero in OnPrepareSceneChange and increased by the frame delta in
    /// OnUpdateAfterStagePrework, so it holds seconds since the last scene change.
    /// </summary>
    private float elapsed;
    private float _nextDebugUIUpdate;
    /// <summary>
    /// Assigned only by OpenFindingEnemy. CloseFindingEnemy and LoadComplete check it for null, so
    /// battle modes that never open the dialog skip those steps.
    /// </summary>
    private FindingEnemyDlg FindingEnemy = null;

    public SimBattleStage(bool checkMap) {
        this.checkMapVersion = checkMap;
    }

    /// <summary>
    /// Static simulator for the running battle, replaced by each *_ENTER method; OnExit resets it
    /// but does not set it to null.
    /// </summary>
    public static Simulator.Simulator simulator = null;
    /// <summary>
    /// Static property over _battleRoom, so the static entry methods and the instance coroutines
    /// share one room.
    /// </summary>
    public static Simulator.SimBattleRoom battleRoom {
        get { return _battleRoom; }
        set { _battleRoom = value; }
    }
	
	public override Teldetec.Framework.Stage.Scene.Type SceneType()
	{
		return Teldetec.Framework.Stage.Scene.Type.SIMBATTLE;
	}
	
	/*
	 * FindingEnemy 대화상자 열기
	 */
	private void OpenFindingEnemy() {
		// A dialog left over from an earlier stage is removed from the form manager and destroyed
		// immediately, before a fresh one is opened, so at most one FindingEnemy dialog exists at
		// a time.
		FindingEnemy = UIFormManager.Instance.FindUIForm<FindingEnemyDlg>("FindingEnemy_NEW2");
		if (FindingEnemy != null) {
			UIFormManager.Instance.RemoveUIForm<FindingEnemyDlg>();
			UnityEngine.Object.DestroyImmediate(FindingEnemy.gameObject);
		}
		
		FindingEnemy = UIFormManager.Instance.OpenUIForm<FindingEnemyDlg>("FindingEnemy_NEW2",
                                                    TsLoadRequest.LoadType.None, "UI Root (2D)");
		
		// The collider takes clicks while the search animation runs; CloseFindingEnemy disables it
		// again.
		FindingEnemy.GetComponent<BoxCollider>().enabled = true;
		FindingEnemy.PlayAnimation("FindingEnemy_start");

        // Label priority: the tutorial text wins, then the quest text when a quest is selected,
        // and otherwise the text for the current battle type.
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            FindingEnemy.SetLabel( NTextManager.Instance.GetText("PvP", 597 ) );
        }
        else if (!string.IsNullOrEmpty(NrTSingleton<QuestManager>.Instance.SelectedQuest))
        {
            FindingEnemy.SetLabel( NTextManager.Instance.GetText("PvP", 598 ) );
        }
        else
        {
            string sLabelText = string.Empty;
            if (NrTSingleton<CPvproom>.Instance.BattleType == (byte)GameDef.E_PVP_BattleType.RANK_ATTACK)// 시즌베틀
            {
                sLabelText = NTextManager.Instance.GetText("PvP", 333);
            }
            else
            {
                sLabelText = NTextManager.Instance.GetText("PvP", 333);
            }
            FindingEnemy.SetLabel(sLabelText);
        }
        // The label is shown only after its text has been set by one of the three branches.
        FindingEnemy.ShowLabel(true);
    }

    /*
	 * FindingEnemy 대화상자 닫기
	 */
	private void CloseFindingEnemy() {
		// FindingEnemy is null when the current mode never opened the dialog, and then nothing
		// happens. Otherwise the dialog hides its label and frame, plays the opening animation and
		// sound, stops taking clicks and closes after 1.0 seconds.
		if (null != FindingEnemy) {
			FindingEnemy.ShowLabel(false);
			FindingEnemy.ShowFrame(false);
			FindingEnemy.PlayAnimation("FindingEnemy_open");
			AudioManager.Instance.PlayUI(FindingEnemy.UIObject, "ui_sfx_loading_sword", AudioManager.ePlayType.NONE);
			FindingEnemy.GetComponent<BoxCollider>().enabled = false;
			FindingEnemy.CloseToTime(1.0f);
		}
	}
    
    /*
     * PVP_LoadingDlg 열기
     */
	private void PVP_LoadingDlgOpen(int groundMapKind, PROTOCOL.COMMON.PVP_USER_INFO[] userinfos)
	{
		string log = string.Format("랭킹전투 로딩페이지를 엽니다. UID : {0}", NrTSingleton<CUser>.Instance.UID);
		Debug.Log(log);
		
        // The dialog is opened and filled only when GetUIForm returns a form, so a failed load
        // leaves no loading screen without throwing here.
        PVP_LoadingDlg PVPLoadingDlg = UIFormManager.Instance.GetUIForm<PVP_LoadingDlg>(
            "PVP_Loading2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		
        if (PVPLoadingDlg != null)
        {
            // 스테이지 시작전 로딩창은 무조건 보여주자
            PVPLoadingDlg.Open();
            PVPLoadingDlg.ShowLoadingSpin(true);
            // The map kind and the user info array come from the same server message that the
            // matching *_ENTER method reads later.
            PVPLoadingDlg.InitLoadingData(groundMapKind, userinfos, true);
        }	
	}
	
    /// <summary>
    /// StagePrework를 거친 후 호출되는 함수.
    /// </summary>
    public override void OnPrepareSceneChange()
    {
        // All forms are closed first, so the dialog opened below is the only one shown during the
        // scene change; ranking advice is switched off as well.
        UIFormManager.Inst.CloseUIFormAll();
        RankingBattleAdviceManager.Instance.SetWantAdvice(false);

        // CPU and PvP battles show the loading dialog built from their server message; siege,
        // quest, test and usemap modes show the FindingEnemy dialog; hunt and defense modes only
        // prepare the defense stage. A mode with no case does nothing except reset elapsed.
        switch (GlobalFunc.battle_mode)
        {
            case "cpu_battle":        // CPU 전투
                // The cached acknowledgement is the same object that CPU_BATTLE_ENTER reads when
                // EnterBattle runs.
                PROTOCOL.GAME.GS_PVP_CPUBATTLE_ACK cpu_ack = GlobalFunc.gs_pvp_cpubattle_ack;
                // 로딩 데이터 초기화
                PVP_LoadingDlgOpen(cpu_ack.GroundMapKind, cpu_ack.UserInfos);

                // UI 제거
                TObjectManager.Clear_AllObject();
                NrTSingleton<PortraitManager>.Instance.ClearAll();
                break;

            case "pvp_battle":        // PVP 전투
                // Notification cached in GlobalFunc for networked PvP; PVP_BATTLE_ENTER_NEW builds
                // the battle from the same data.
                PROTOCOL.GAME.GS_PVP_USERS_BATTLEINFO_NFY nfy = GlobalFunc.gs_pvp_users_battleinfo_nfy;
                // 로딩 데이터 초기화
                PVP_LoadingDlgOpen(nfy.GroundMapKind, nfy.UserInfos);
                // UI 제거
                TObjectManager.Clear_AllObject();
                NrTSingleton<PortraitManager>.Instance.ClearAll();
                break;

            case "usemap":
            case "siege_battle":      // 영지 공성 
            case "siege_guildbattle": // 혈맹전 공성
            case "conquest":          // 영지 정복
            case "siege_quest":       // 퀘스트 공성
			case "pvp_test":
            case "pvp_quest":
                {
                    OpenFindingEnemy();
                    // UI 제거
                    TObjectManager.Clear_AllObject();
                    NrTSingleton<PortraitManager>.Instance.ClearAll();
                }
                break;
            case "hunt_battle":       // 괴물 토벌
            case "defense_battle":    // 괴물 방어
                {
                    // Unlike the other cases, hunt and defense keep their objects and portraits;
                    // no clear call is made here.
                    TObjectManager.PrepareBattleDefenseStage();
                }
                break;
        }

        // Elapsed time restarts at zero on every scene change, whatever the mode.
        elapsed = 0f;
    }
	
	/*
	 * 게임 진입
	 */
	public override void OnEnter()
	{
        // 메세지창을 로딩인터페이스 이전에 띄운다.
		UIFormManager.Instance.GetUIForm<SystemMessageDlg>("SystemMessage_New3",
            "UI Root (2D)", TsLoadRequest.LoadType.None);
		
		// 전투 들어가면서 로딩 UI 가 제거되면서 남아있던 UI 이펙트가 사라지고, 그 여파로 CoreRC 가 제거되버리는 오류.
        // 튜토리얼에서 자동 재시작되면 객체 잡혀서 안지워지니. 튜토리얼 끝나고 로딩UI 나온 객체도 강제 삭제해버린다.
        if (GlobalFunc.IsTutorialFinished()) {
			// These named forms are deleted outright only once the tutorial is finished; control
			// settings and counter values are cleared in the same branch.
			string[] formNames = {"MPButton", "GMButton", "FindingEnemyIntro_New2", "FindingEnemy_NEW2", "AttackMain_New5", "yMainUI_New6", "PVP_Loading2", "LoadingSpin_New", "SystemMessage_New3"};
			UIFormManager.Instance.DeleteAllForm(formNames);
			
			// RN은 전투 진입 후 UI 객체를 새로 Create 하지 않습니다.
			// 그래서 모든 컨트롤 세팅 정보를 제거합니다.
			NrTSingleton<PrefabControlSettings>.Instance.Clear();
			
			NrTSingleton<CountingNumeric>.Instance.Clear();
		}
		
		// 담덕끝후 재시작했는지 확인
		PROTOCOL.GAME.GS_DEBUG_CHECK_DAMDUCK_NFY sendNotPack = new PROTOCOL.GAME.GS_DEBUG_CHECK_DAMDUCK_NFY();
		// When the territory has disposable units, the first unit's kind and level go into the
		// debug packet; with none, the packet is sent with those fields left at their defaults.
		List<CDisposableUnit> units = NrTSingleton<CTerritory>.Instance.GetDisposableUnitList();
		if( units.Count > 0 ) {
			sendNotPack.kind = units[ 0 ].m_kind;
			sendNotPack.level = units[ 0 ].m_level;
		}
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_DEBUG_CHECK_DAMDUCK_NFY, sendNotPack );
		
		// Serial tasks are queued in dependency order: EnterBattle creates simulator and
		// battleRoom, LoadScene reads battleRoom.MapUnique, the UI steps need the loaded scene and
		// viewer, LoadComplete starts the client battle, and SendReady tells the server only after
		// all of that. Moving EnterBattle later would leave battleRoom null for LoadScene.
		StartTaskSerial(EnterBattle());
		StartTaskSerial(LoadScene());
		StartTaskSerial(PlayBGM());
		StartTaskSerial(LoadUI());
		StartTaskSerial(InitializeUI());
		StartTaskSerial(LoadComplete());
		StartTaskSerial(LoadQuest());
		StartTaskSerial(UISetting());
		StartTaskSerial(CommonStageProc.MemoryCleaning());
        StartTaskSerial(SendReady());
        // These two run alongside the serial chain, so each first polls until simulator and
        // battleRoom are non-null before reading them.
        StartTaskPararell(ProcessEndGame());
        StartTaskPararell(OpenBattle());

        // ProcessEndGame mutes battle sound when a battle ends; each new stage unmutes it and
        // clears forceQuit before the tasks run.
        AudioManager.Instance.muteBattleSound = false;
        SimBattleStage.forceQuit = false;

        NDebug.Log("OnEnter simBattleStage");
    }

    /// <summary>
    /// 게임 나감
    /// </summary>
    public override void OnExit()
    {
        // The frame hash log is finished before any replay is saved and before the simulator is
        // reset further down.
        simulator.FrameHashLogger.Finish();
        AC.Instance.ClearAll();
        if(NrGlobalReference.Instance != null)
        {
            // A replay is saved only when the Android activity class name equals one of the two
            // names listed here.
            if (NrGlobalReference.Instance.AndroidJavaClassName == "com.TELDETEC.TTClient.MainActivity" || NrGlobalReference.Instance.AndroidJavaClassName == "com.TELDETEC.TTClientDev.MainActivity")
            {
                // The name uses the room type and 12-hour time: a FIELD battle leaving at 14:05:09
                // writes replay_FIELD_020509.json under SimDbgLog in the persistent data path.
                string filePath = string.Format("{0}/SimDbgLog/replay_{1}_{2}.json", UnityEngine.Application.persistentDataPath, battleRoom.Type, System.DateTime.Now.ToString("hhmmss"));
                simulator.SaveReplay(filePath);
            }
        }
        // Usemap tables are released and every table is pointed back at its default info type,
        // whatever mode the battle used.
        Usemap_ReleaseNdt();

        if ( BattleRoomViewer.Instance.minimapobjectlist != null )
        {
            battleRoom.Type = SimBattleRoom.eType.SIEGE;
            NDebug.Log("OnExit childCount = " + BattleRoomViewer.Instance.minimapobjectlist.transform.childCount);

            // GameObject.Destroy takes effect at the end of the frame, so childCount stays the
            // same while the loop runs and every index stays valid.
            for (int i = 0; i < BattleRoomViewer.Instance.minimapobjectlist.transform.childCount; i++)
            {
                Transform transformObj = BattleRoomViewer.Instance.minimapobjectlist.transform.GetChild(i);
                if (null == transformObj)
                    continue;

                GameObject.Destroy(transformObj.gameObject);
            }
        }
        else
        {
            NDebug.Log("OnExit minimapobjectlist == null");
        }



        // Minimap effect children are destroyed the same way; the deferred destroy keeps the child
        // count stable during the loop.
        if (BattleRoomViewer.Instance.minimapEffectList != null)
		{
			for (int i = 0; i < BattleRoomViewer.Instance.minimapEffectList.transform.childCount; i++)
			{
				Transform transformObj = BattleRoomViewer.Instance.minimapEffectList.transform.GetChild(i);
				if (null == transformObj) continue;
				
				GameObject.Destroy(transformObj.gameObject);
			}
		}
		
		
		// 혹시 몰라서 음소거 해제
		AudioManager.Instance.muteBattleSound = false;
		
		// View-side objects go first: instant objects and active bullets, then the viewer's end
		// setting and release, nav agents, the object manager, the simulator reset and finally the
		// map grid cells.
		InstantObjectManager.RemoveAll();

		NrTSingleton<BulletViewManager>.Instance.RemoveAllActiveBullet();
		
		BattleRoomViewer.Instance.BattleEndSetting();
		BattleRoomViewer.Release();
		
        NavMeshPlus.Plugin.NavGridMain.GetService().ClearNavAgent();
		TObjectManager.Clear_AllObject();
		if (simulator != null) {
			simulator.ResetSimulator();
		}
		NrTSingleton<TerritoryMap>.Instance.GridCellClear();

        // Clearing the backing field leaves battleRoom null until the next *_ENTER call; the
        // static simulator keeps its reset instance.
        _battleRoom = null;

        NDebug.Log("OnExit SimBattleStage");

        FrameLimitManager.Instance.TakeOffFrame();
        ChatManager.Instance.ClearChatList();
        PvpMiniMap.Instance.DestroyInstance();
        TeamManager.Instance.Release();
        MonoBehaviourSingleTon<TMoatManager>.Instance.Release();

        // EnterBattle turns multi-touch off for the RTS-style modes; it is turned back on here for
        // whatever screen follows the battle.
        Input.multiTouchEnabled = true;
        NDebug.Log("multiTouchEnabled : {0}", Input.multiTouchEnabled);

        // Observe mode is switched off here only when MasterLevel is exactly 97.
        if (NrTSingleton<CUser>.Instance.MasterLevel == 97)
        {
            NrTSingleton<CUser>.Instance.IsObserveMode = false;
        }
    }

    /// <summary>
    /// 프리랜더 Update
    /// </summary>
    protected override void OnUpdateAfterStagePrework()
    {
        // Runs every frame after stage prework: object views update first, then the simulator
        // steps with the same frame delta, then counters, resources, quests, FPS and battle
        // results update.
        elapsed += Time.deltaTime;
		
		TObjectManager.UpdateObjects();

        // simulator must already be set by an *_ENTER method when this runs; it is read without a
        // null check.
        simulator.Update(Time.deltaTime);
        
        NrTSingleton<CountingNumeric>.Instance.Update();
        NrTSingleton<CResourceGathering>.Instance.Update();
        NrTSingleton<ResourceUIManager>.Instance.Update();

        NrTSingleton<QuestManager>.Instance.Update();

        GlobalFunc.UpdateFps();
        NrTSingleton<BattleResultDlgManager>.Instance.Update();
    }

    /// <summary>
    /// 게임 종료 처리
    /// </summary>
    /// <returns></returns>
    IEnumerator ProcessEndGame()
    {
        string l_strMsg = string.Empty;
        
        // After one frame the task waits frame by frame until an *_ENTER method has set both
        // simulator and battleRoom.
        yield return null;

        while(simulator == null || battleRoom == null) yield return 0;
        
        DebugMSG.Instance.ClearMessage();
        DebugMSG.Instance.SetAddMessage("게임 중입니다");
        
        // Polls each frame until the room reports game end or forceQuit is set from outside.
        while (!battleRoom.IsEndGame && !forceQuit)
        {
            yield return 0;
        }

        DebugMSG.Instance.SetAddMessage("게임이 끝났습니다");
        
        // In solo play the end is scheduled one frame after the current one and enqueued locally:
        // at frame 500 the end frame becomes 501. In networked play the current frame is sent
        // unchanged.
        int endSimFrame = simulator.curSimFrame;

        if (battleRoom.IsSoloPlay) {
            endSimFrame++;
            simulator.EnqueSyncMessage(new SimMsgEndSimulate(endSimFrame));
        }        
        
        // 전투 종료 시뮬레이션 정보 패킷
        battleRoom.SendEndSim(endSimFrame);
        
        DebugMSG.Instance.SetAddMessage("시뮬레이터 엔드패킷을 보냈습니다");
        
        // 엔드 시뮬레이션 성공입니다 라는 로직패킷을 받아야 진행
        while (!simulator.isEndSim) yield return 0;
        
        // Reached only after the simulator's isEndSim flag is set; battle sound is then muted and
        // the result packet is sent with the local user's UID.
        DebugMSG.Instance.SetAddMessage("결과 패킷을 보냈습니다");
        
        AudioManager.Instance.muteBattleSound = true;
        
        // 전투 종료후 결과 보냄
        battleRoom.SendResultPacket(NrTSingleton<CUser>.Instance.UID);
    }

    /// <summary>
    /// 게임 시작
    /// </summary>
    /// <returns></returns>
    IEnumerator EnterBattle()
    {
        // After one yield, any ranking start dialog is deleted and battle_mode picks the *_ENTER
        // method that builds the simulator. Modes without a case, such as hunt_battle and
        // defense_battle, create no simulator here.
        yield return true;
        
        // 랭킹전투
        Input.multiTouchEnabled = false;
        
        PVP_RankingStartDlg RankingStartDlg = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlg>("pvp_rankingstart",
                "UI Root (2D)", TsLoadRequest.LoadType.None);
		// A leftover ranking start dialog is deleted before the battle is built.
		if (RankingStartDlg != null) {
			RankingStartDlg.Delete();
        }

        switch (GlobalFunc.battle_mode)
        {
            case "siege_battle": // 공성 & 수비
                    SIEGE_BATTLE_ENTER();
                    break;
                case "siege_guildbattle": // 공성 & 수비
                    SIEGE_GUILDBATTLE_ENTER();
                    break;
                case "conquest": // 공성 & 수비
                    CONQUEST_ENTER();
                    break;
                case "cpu_battle": // CPU 전투
                    CPU_BATTLE_ENTER();
                    break;
                case "pvp_battle": // PVP 전투
                    PVP_BATTLE_ENTER_NEW();
                    break;
                case "siege_quest": // 공성 퀘스트
                    SIEGE_QUEST_BATTLE_ENTER();
                    break;
				case "pvp_test": // 테스트
					TEST_BATTLE_ENTER_RTS();
					break;
                case "pvp_quest": // RTS 퀘스트
                    PVP_QUEST_BATTLE_ENTER_NEW();
                    break;
				case "usemap": // 유즈맵
					USEMAP_ENTER();
					break;
        }
		
		// Only siege, guild siege, conquest and siege quest get multi-touch back; every other mode
		// keeps it off until OnExit.
		switch (GlobalFunc.battle_mode) {
			case "siege_battle": // 공성 & 수비
			case "siege_guildbattle": // 공성 & 수비
			case "conquest": // 공성 & 수비
			case "siege_quest":	// 퀘스트공성
				Input.multiTouchEnabled = true;
				break;
		}
        NDebug.Log("multiTouchEnabled : {0}", Input.multiTouchEnabled);
    }

    /// <summary>
    /// Scene Load 완료
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadScene()
    {
        yield return null;
        NDebug.Log("----LoadScene----");
        // The framework scene type is switched before the map scene starts loading.
        Teldetec.Framework.Stage.Scene.ChangeSceneType(this.SceneType());
        
        // The scene name comes from the ground info row for MapUnique; with no row it stays empty
        // unless the monster rule below applies.
        NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(battleRoom.MapUnique);
        string territoryname = string.Empty;
        if (info != null) {
            territoryname = info.SCENE_NAME;
            NDebug.Log("info.SCENE_NAME = " + info.SCENE_NAME);
        }
        
        // Unique values of 10000 and up map to monster scenes by subtracting 9999: MapUnique 10003
        // gives monster4, overriding any table name.
        if (battleRoom.MapUnique >= 10000) {
            territoryname = string.Format("monster{0}", battleRoom.MapUnique - 9999);
        }

        NDebug.Log("MapUniq = {0} {1}", battleRoom.MapUnique, territoryname);
        
        // hunt_battle loads no scene; the loop below then only waits while a load already in
        // progress finishes.
        if (GlobalFunc.battle_mode != "hunt_battle") {
            TsLoaderManager.Instance.Load_Scene(territoryname);
        }
		
        // Yields each frame while the loader reports an async scene load in progress.
        while (TsLoaderManager.Instance.SceneAsyncStart) {
            NDebug.Log("LoadingLevel");
            yield return null;
        }
		
		// Pathfinder 로딩
		GameObject pathFinderGO = GameObject.Find("@NavGridPathFind");
		// When the scene has the path finder object, over-wall detours are turned off on its grid
		// before the map is loaded.
		if(pathFinderGO != null) {
			NavGridPathFinder pathFinder = pathFinderGO.GetComponent<NavGridPathFinder>();
			pathFinder.gridCells.useOverWallDetour = false;
		}
		
		// Road points are initialized before map loading because LoadMap receives this road point
		// system together with the nav grid service.
		RoadPointSystem.RoadPointMain rpMain = new RoadPointSystem.RoadPointMain();
		rpMain.InitRoadPointClient();
		// Map loading needs the loaded scene's nav grid; a blank scene has none, and the map is read
		// from its tile file as the server reads it. The returned hash is compared with the
		// server's version below.
		int mapHash = (pathFinderGO != null) ? battleRoom.LoadMap(NavMeshPlus.Plugin.NavGridMain.GetService(), rpMain) : battleRoom.LoadMap4Server(battleRoom.MapUnique);

		// 현재는 데이터 업데이트시 SERVERLIST에 반영하기 않아 위도우2에서 오류남
		if( checkMapVersion && mapHash != GlobalFunc.MapVersionHash && NrTSingleton<CUser>.Instance.MasterLevel >= 100) {
			// Reached only when checkMapVersion is true, the hashes differ and MasterLevel is 100
			// or more; the mismatch is only shown as a system message and loading goes on.
			GlobalFunc.SetSystemMessage("MAP hash value is different!", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
		}
		
		// 정확하지는 않아 보이지만 땜빵으로 복귀
		if( GlobalFunc.battle_mode != "hunt_battle" ) {
			// The map starts clean, as every stage's does before its cells are loaded: an earlier
			// battle's buildings leave their cells blocked.
			NrTSingleton<TerritoryMap>.Instance.Initialize();
			// Castle wall colliders of the loaded territory scene are turned off; hunt_battle
			// skips both this and the map reset.
			NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryname);
		}
		
		// The viewer is set up after the map is loaded, and BattleSetting(true) runs before the
		// frame yield.
		BattleRoomViewer.Create();
		
		BattleRoomViewer.Instance.BattleSetting(true);
		
		yield return null;

        // Fog of war is switched on only for RTS battles, and only when the scene provides an
        // FOWSystem.
        if (FOWSystem.instance != null) {
            if (BattleRoomViewer.IsRTS) {
                FOWSystem.instance.activateFog = true;
            }
            else {
                FOWSystem.instance.activateFog = false;
            }
        }

        // Only usemap rooms enqueue the extra setting message, here after the scene and viewer
        // exist.
        Usemap_Setting();

        NDebug.Log("Scene Load Complete");
    }

    /// <summary>
    /// BGM Play
    /// </summary>
    /// <returns></returns>
	IEnumerator PlayBGM()
	{
		yield return null;
        // When the scene did not change, the current music keeps playing and no new set is
        // started.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.PreScene) {
            yield break;
        }
		
        string[] bgm_rts = { 
            "sound/bgm/11_long_battle_01", 
            "sound/bgm/12_long_battle_02"
        };

        string[] bgm_siege = { 
            "sound/bgm/01_battle_01", 
            "sound/bgm/02_battle_02", 
            "sound/bgm/03_battle_03",
            "sound/bgm/04_battle_04", 
            "sound/bgm/05_battle_05", 
            "sound/bgm/06_battle_06", 
            "sound/bgm/07_battle_07", 
            "sound/bgm/08_battle_08", 
            "sound/bgm/09_battle_09", 
            "sound/bgm/10_battle_10"
        };

        // RTS battles start the pvp_battle music set and the ambient sound for this scene type;
        // all others start the siege_battle set with no ambient sound.
        if (BattleRoomViewer.IsRTS) {
            int rand = UnityEngine.Random.Range(0, bgm_rts.Length);
            AudioManager.Instance.PlayBGMSet("pvp_battle", false);
        }
        else {
            int rand = UnityEngine.Random.Range(0, bgm_siege.Length);
            AudioManager.Instance.PlayBGMSet("siege_battle", false);
        }
        
        if (BattleRoomViewer.IsRTS) {
            AudioManager.Instance.PlayAMB(SceneType());
        }
    }

    /// <summary>
    /// 필요 UI 들 로딩
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadUI()
    {
        yield return null;
        
        NDebug.Log("----LoadUI----");

		// Resource UI is refreshed before the main battle dialog for this room type opens.
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

        AttackMainDlg MainDlg = null;
        AttackMainPvPDlg MainPVPDlg = null;

        UIForm TempForm = null;

        // RTS room types FIELD, QUEST and USEMAP get the PvP main dialog, or the observer dialog
        // in observe mode; siege-style types get AttackMain_New5 in NORMAL mode; PVE gets the same
        // dialog in TUTO or QUEST mode. Other types open no main dialog.
        switch (battleRoom.Type) {
        case SimBattleRoom.eType.FIELD: // RTS
        case SimBattleRoom.eType.QUEST: // RTS Quest
        case SimBattleRoom.eType.USEMAP: // RTS Quest Use-Map
            if (NrTSingleton<CUser>.Instance.IsObserveMode)
            {
                PVP_ObserveMainDlg ObserveMainDlg = UIFormManager.Instance.OpenUIForm<PVP_ObserveMainDlg>("pvp_specmode2",
                        TsLoadRequest.LoadType.None, "UI Root (2D)");
                TempForm = ObserveMainDlg;
            }
            else
            {
                MainPVPDlg = UIFormManager.Instance.OpenUIForm<AttackMainPvPDlg>("AttackMain_PVP10",
                    TsLoadRequest.LoadType.None, "UI Root (2D)");
                if (null != MainPVPDlg)
                {
                    MainPVPDlg.InitData();
                }
                TempForm = MainPVPDlg;
			}

			// The viewer is given whichever form was opened, which is null when the PvP dialog
			// failed to open.
			BattleRoomViewer.Instance.UpdateMainPvPUI(TempForm);
			// Users with MasterLevel 100 or more also get the memory check dialog in RTS rooms.
			if (NrTSingleton<CUser>.Instance.MasterLevel >= 100) {
				MemoryCheckDlg dlg_memorycheck = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck",
                        "UI Root (2D)", TsLoadRequest.LoadType.None);
				dlg_memorycheck.Open();
			}
			
            break;
        case SimBattleRoom.eType.SIEGE: // 영지 공성전
        case SimBattleRoom.eType.GUILD_SIEGE: // 혈맹 공성전
        case SimBattleRoom.eType.DEFENSE: // 괴물 방어전
        case SimBattleRoom.eType.CONQUEST: // 영지 정복전
            MainDlg = UIFormManager.Instance.OpenUIForm<AttackMainDlg>("AttackMain_New5",
                TsLoadRequest.LoadType.None, "UI Root (2D)");
            if (null != MainDlg) {
                MainDlg.SetUI(AttackMainDlg.eType.NORMAL);
				MainDlg.SetUserRankingIcon(battleRoom.TargetRankingGroup);
				MainDlg.InitUnitList();
			}
			break;
		case SimBattleRoom.eType.PVE: // PVE - 펑픽, 튜토
			MainDlg = UIFormManager.Instance.OpenUIForm<AttackMainDlg>("AttackMain_New5",
                TsLoadRequest.LoadType.None, "UI Root (2D)");
            if (null != MainDlg)
            {
                // Tutorial state picks the PVE dialog mode; a PVE battle outside the tutorial uses
                // the quest layout.
                if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial()) {
                    MainDlg.SetUI(AttackMainDlg.eType.TUTO);
                }
                else { 
                    MainDlg.SetUI(AttackMainDlg.eType.QUEST);
                }
				MainDlg.SetUserRankingIcon(battleRoom.TargetRankingGroup);
				MainDlg.InitUnitList();
			}
			break;
        }
        NDebug.Log("LoadUI()");
    }

    /// <summary>
    /// UI 초기화
    /// </summary>
    /// <returns></returns>
    IEnumerator InitializeUI()
    {
        yield return null;
        
        NDebug.Log("----InitializeUI----");

        // The FPS UI is set up in every mode; only RTS battles create the viewer again and
        // re-initialize the PvP main dialog opened by LoadUI, refreshing its general side panel.
        GlobalFunc.InitFpsUI();

        if (BattleRoomViewer.IsRTS) {
            BattleRoomViewer.Create();
            AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10",
                "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (dlg != null) {
                dlg.InitData();
                dlg.UpdateGeneralSideUI();
            }
        }
        
        NDebug.Log("InitializeUI");
    }

    /// <summary>
    /// 완료된 Task에 따른 처리 및 버튼 보여주기
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadComplete()
    {
        yield return null;
        
        NDebug.Log("----LoadComplete----");
        
        // The client battle starts only here, after scene and UI are ready; the tutorial step
        // below has to run after this call.
        simulator.StartClientBattle();

        // 시뮬 시작 후 첫 프레임 지난 후 튜토 돌린다. 지우지 마세요.
        
        // 퀘스트 수행중에는 튜토리얼 진행하지 않는다. 꼬인다.
        if (battleRoom.Type != SimBattleRoom.eType.QUEST) {
            NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
        }
        
        // Quest triggers are initialized only when a quest is selected and the trigger system has
        // not already marked the battle as started.
        if (!string.IsNullOrEmpty(NrTSingleton<QuestManager>.Instance.SelectedQuest) && !NrTSingleton<CQuestTrigger>.Instance.IsBattleStart) {
            NrTSingleton<CQuestTrigger>.Instance.Init();
        }

		// The room is told the stage finished loading before the camera is placed.
		battleRoom.OnStageLoadCompleted();
		
        MainCameraController MainCam = GlobalFunc.GetCamera();
        if (MainCam != null) {
            if (BattleRoomViewer.IsRTS)
            {
                BattleRoomViewer.Instance.SetStartCameraPos();
                // RTS 미니맵 로딩
                int groundKind = NrTSingleton<CPvproom>.Instance.GroundKind;
                if (battleRoom.Type == SimBattleRoom.eType.USEMAP)
                    groundKind = 1000000 + battleRoom.PvPMapIndex;
                PvpMiniMap.Instance.LoadMinimap(groundKind);
            }
			else {
				// Non-RTS camera: defense and hunt leave the camera as it is, PVE outside the
				// tutorial uses height 90, siege, conquest and guild siege use 100, and every
				// other type zooms to 240.
				if (BattleRoomViewer.Type == SimBattleRoom.eType.DEFENSE || BattleRoomViewer.Type == SimBattleRoom.eType.HUNT)
				{
					
				}
				else if (BattleRoomViewer.Type == SimBattleRoom.eType.PVE) {
					if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial()) {
                        MainCam.SetHeight(90.0f);
					}
				}
                else if (BattleRoomViewer.Type == SimBattleRoom.eType.SIEGE || 
                    BattleRoomViewer.Type == SimBattleRoom.eType.CONQUEST || 
                    BattleRoomViewer.Type == SimBattleRoom.eType.GUILD_SIEGE)
                {
                    MainCam.SetHeight(100.0f);
                } else {
					MainCam.ZoomDescription(string.Empty, 240.0f, 1.0f);
				}
			}
		}

        // UI 준비 완료 
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && null != FindingEnemy) {
			// In a tutorial the FindingEnemy dialog only plays its opening here and is not closed.
			FindingEnemy.ShowLabel(false);
			FindingEnemy.ShowFrame(false);
			FindingEnemy.PlayAnimation("FindingEnemy_open");
			AudioManager.Instance.PlayUI(FindingEnemy.UIObject, "ui_sfx_loading_sword", AudioManager.ePlayType.NONE);
		}

		if (!NrTSingleton<CUser>.Instance.IsObserveMode)
		{
            // The GM button is shown according to MasterLevel, and only outside observe mode.
            GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
		}
		

		// The MP button appears only in SIEGE rooms.
		if (battleRoom.Type == SimBattleRoom.eType.SIEGE) {
            UIFormManager.Instance.OpenUIForm<MPButtonDlg>("MPButton", TsLoadRequest.LoadType.None, "UI Root (2D)");
		}

		NDebug.Log("LoadComplete()");

		// QUEST and HUNT rooms switch on the frame limit, which OnExit takes off again.
		if (battleRoom.Type == SimBattleRoom.eType.QUEST || battleRoom.Type == SimBattleRoom.eType.HUNT)
		{
			FrameLimitManager.Instance.LimitFrame();
		}


		// The moat list is cleared, refilled from the defense player's moat units through their
		// viewers, and then the moat manager is initialized; with no defense player it is
		// initialized from an empty list.
		MonoBehaviourSingleTon<TMoatManager>.Instance.ClearMoatList();
		
		BattlePlayer DefensePlayer = battleRoom.GetDefensePlayer();
		if(DefensePlayer != null) {
			List<Simulator.BattleUnit> UnitList = DefensePlayer.GetUnitList();
			for (int i = 0; i < UnitList.Count; i++ ) {
				if( GameDef.IsMoat(UnitList[i].Kind) == false )
					continue;
				
				UnitList[i].simViewer.AddMoatList();
			}
		}
		
		MonoBehaviourSingleTon<TMoatManager>.Instance.Initialize();
    }
    
    /// <summary>
    /// 퀘스트 로드 완료 확인
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadQuest() {
        // Only PVE and QUEST rooms load the event triggers of the selected quest; other room types
        // just yield twice.
        yield return true;
        switch (battleRoom.Type)
        {
            case SimBattleRoom.eType.PVE: // PVE - 펑픽, 튜토
            case SimBattleRoom.eType.QUEST: // RTS Quest
                string QuestKind = NrTSingleton<QuestManager>.Instance.SelectedQuest;
                NrTSingleton<QuestManager>.Instance.LoadEventTrigger(QuestKind);

                NDebug.Log("LoadQuest()");
                break;
        }
        yield return true;

    }

    /// <summary>
    /// 전투 UI 세팅
    /// </summary>
    /// <returns></returns>
    IEnumerator UISetting()
    {
        yield return null;

        NDebug.Log("----UISetting----");

        // Once the UI exists, the viewer refreshes reserved unit and build counts, drop limits and
        // the PvP main dialog.
        BattleRoomViewer.Instance.UpdateReservedUnitCountUI(true);
        BattleRoomViewer.Instance.UpdateReservedBuildCountUI();
        BattleRoomViewer.Instance.PVP_DropLimit();
        BattleRoomViewer.Instance.Init_AttackMainPVPDlg();

        if (GlobalFunc.ViewFPS) {
            MemoryCheckDlg dlg_memorycheck = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck",
                    "UI Root (2D)", TsLoadRequest.LoadType.None);
            dlg_memorycheck.Open();
        }

        // When the ping manager fails to start, the task ends here and only the final log line is
        // skipped.
        if (SmartPingManager.Instance.Initialize() == false)
        {
            yield break;
        }

        NDebug.Log("UISetting");
    }

    IEnumerator SendReady()
    {
        yield return null;

        // 혼자하는게 아니면
        if (!battleRoom.IsSoloPlay)
        {
            // Only networked battles send the standby request with the room ID; solo play skips
            // it.
            PROTOCOL.GAME.GS_PVP_STANDBY_REQ pack = new PROTOCOL.GAME.GS_PVP_STANDBY_REQ();
            pack.i32RoomID = battleRoom.RoomID;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_STANDBY_REQ, pack);
            NDebug.Log("SendReady");
        }
        else
        {
            NDebug.Log("Pass SendReady");
        }
    }


    IEnumerator OpenBattle()
	{
		// Waits in three stages: until simulator and battleRoom exist, until the simulation has
		// passed frame 0, and until the first sync has passed; only then is the loading spinner
		// hidden.
		yield return null;

        while (simulator == null || battleRoom == null) yield return 0;
        while (simulator.curSimFrame <= 0) yield return 0;
        while (!simulator.is1stSyncPassed) yield return 0;
		
		// 로딩중..
        GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);

        // The PvP loading dialog opened in OnPrepareSceneChange is deleted once the battle is
        // running.
        PVP_LoadingDlg PVPLoadingDlg = UIFormManager.Instance.FindUIForm<PVP_LoadingDlg>("PVP_Loading2");
		if (PVPLoadingDlg != null) PVPLoadingDlg.Delete();
		
        // cpu_battle and pvp_battle never open FindingEnemy, so CloseFindingEnemy finds the field
        // null for them and does nothing.
        switch (GlobalFunc.battle_mode)
        {
            case "siege_battle":          // 공성/수비        
            case "siege_guildbattle":     // 혈맹전        
            case "conquest":              // 영지 정복전        
            case "cpu_battle":            // CPU 전투
            case "pvp_battle":            // PVP 전투
            case "siege_quest":           // 퀘스트 공성
            case "pvp_test":
            case "pvp_quest":
            case "usemap":
                CloseFindingEnemy();
                break;
        }
		
		// The macro state is advanced only for networked battles with the debug macro enabled.
		if (!battleRoom.IsSoloPlay && DebugMacro.Instance.Get_IsMacro()) {
			DebugMacro.Instance.Set_State(DebugMacro.E_MacroState.E_START_RANKINGBATTLE);
		}
		NDebug.Log("OpenBattle!! SimFrame:{0}", simulator.curSimFrame);
	}

    IEnumerator CloseLoading() {

        yield return null;

        NDebug.Log("Close Setting");
    }

    IEnumerator LoadTestBattle()
    {
        yield return null;
    }

    void SIEGE_BATTLE_ENTER()
	{
		// Unit drop limits are reset before a new siege simulation is built.
		NrTSingleton<BaseTable.TableUnitInfo>.Instance.ResetUnitDropLimit();
		// The search reply supplies the counts and battle_packet the records. Each GetPacket call
		// consumes the next record, so reads must stay in this order: buildings, defender beacons,
		// attacker beacons, camp units, camp generals, items, units.
		PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_ACK searchAck = GlobalFunc.gs_plunder_target_search_ack;
        PROTOCOL.NkDeserializePacket packet = GlobalFunc.battle_packet;
		
		// The simulator gets its viewer factories before any message is queued, and the init data
		// goes in first, ahead of the score, players and buildings.
		Simulator.Simulator sim = new Simulator.Simulator(false, false);
		sim.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);
		sim.EnqueSyncMessage(new SimInitData(GameDef.SIMULATOR_SYNC, GameDef.SIMULATOR_UPDATETIME, searchAck.MapUniq,
				0, 0, 0, true, searchAck.RandSeed, searchAck.Rice, searchAck.Treasurechest_Bonus_Gold, NrTSingleton<CUser>.Instance.UID, false,
				NrTSingleton<CPvproom>.Instance.BattleType,
				NrTSingleton<CTerritory>.Instance.GetSiegePlayTime(), searchAck.PlunderID , string.Empty, NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.GOLD), NrTSingleton<CTerritory>.Instance.GetRice(), NrTSingleton<CUser>.Instance.HashLogWrite));
		// skipSync is set in every entry method except PVP_BATTLE_ENTER_NEW, and USEMAP_ENTER sets
		// it only for CPU battles.
		sim.skipSync = true;

        // The statics are published here, before the viewer is set up, because the viewer setup
        // and the later coroutines read battleRoom.
        simulator = sim;
		battleRoom = sim.battleRoom;
		
		// Siege view: non-RTS viewer, dropout button hidden and win rate initialized.
		BattleRoomViewer.IsRTS = false;
		BattleRoomViewer.Create();
		BattleRoomViewer.Instance.SetBattleRoom(battleRoom);
		BattleRoomViewer.Instance.UpdateDropoutBtn(false);
		BattleRoomViewer.Instance.InitWinRate();
		
		// 승리, 패배 점수
		sim.EnqueSyncMessage(new SimInitScore(searchAck.WinSocre, searchAck.LoseSocre));
		
		// 이름 설정
		battleRoom.DefNickName = TKString.NEWString(searchAck.ID);
		battleRoom.TargetRankingGroup = searchAck.rankinggroupkind;

		// 시뮬에서 유저id 와 트리거 id 충돌.. 잠정적으로 설정함
		if( NrTSingleton<CUser>.Instance.UID == searchAck.DefenseUID ) {
			// With local UID 5 and defender UID 5, the defender is added as -2, so the two players
			// keep distinct IDs.
			searchAck.DefenseUID = -2;
		}
		
		// PvP User 추가
		sim.EnqueSyncMessage(new SimAddPlayer(NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.CharName, 
			NrTSingleton<CTerritory>.Instance.GetPalaceLevel(), 0, 0, 0, 1, string.Empty, -1, null, 0, NrTSingleton<CTerritory>.Instance.GetSiegeGeneralCoolTime()));
		// PvP NPC 추가
		sim.EnqueSyncMessage(new SimAddPlayer(
			searchAck.DefenseUID, TKString.NEWString(searchAck.ID), 
			searchAck.DefensePalaceLevel, 1, 1, 1, 1, string.Empty, -1, null, 0, 0));
		// The setting-complete message follows both SimAddPlayer messages and comes before any
		// building or unit.
		simulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));
		// 건물 생성
		NDebug.Log("Defense BuildCnt = " + searchAck.BuildCnt);
		// Each defender building comes from one packet record and is owned by DefenseUID; its
		// level is passed twice, as the level and as the last numeric argument.
		for (int i = 0; i < searchAck.BuildCnt; i++) {
			PROTOCOL.COMMON.TARGET_BUILD_INFO buildInfo = packet.GetPacket<PROTOCOL.COMMON.TARGET_BUILD_INFO>();
            sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, searchAck.DefenseUID,
				buildInfo.i64IDX, (short)buildInfo.i16Cell_X, (short)buildInfo.i16Cell_Y,
				buildInfo.i32BuildKind, buildInfo.i32Level, (byte)buildInfo.i8BuildStatus, buildInfo.i32CollectCnt,
                buildInfo.i32SubKind, buildInfo.i32Level, false));
        }
        // 서버에는 건설소모로 표시되지만 클라에서는 보물상자로 표시
        if (searchAck.Treasurechest_Bonus_Gold > 0) {
            // With positive bonus gold, one extra defender building of table kind 3001 is added
            // with the bonus as its collect count.
            sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, searchAck.DefenseUID, 0, 0, 0,
                3001, 1, 0, searchAck.Treasurechest_Bonus_Gold, 0, 1, false));
        }

		// 본인의 부유하는 유닛 생성
		foreach (CTerritoryUnitGroup obj in NrTSingleton<CTerritory>.Instance.GetUnitList()) {
			// Own unit groups are sent with their full count, except empty groups, groups whose
			// treatment time is not zero and kinds with no SIEGE table row.
			if (obj.Count <= 0) {
				continue;
			}
			
			if(obj.GetTreatmentCompleteSec() != 0) {
				continue;
			}

			// 치료중인것은 소환하지 않음
			NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(obj.kind, NrUnitInfoType.SIEGE);
			if( unitInfo == null ) {
				continue;
			}
			
			sim.EnqueSyncMessage(new SimUnitInfo(NrTSingleton<CUser>.Instance.UID, obj.kind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(obj.kind), obj.Count));
		}

        // 본인의 devil gate info 추가
        foreach (CDisposableUnit obj in NrTSingleton<CTerritory>.Instance.GetDisposableUnitList()) {
           // Each disposable unit is sent as count 1 at its own level.
           sim.EnqueSyncMessage(new SimUnitInfo(NrTSingleton<CUser>.Instance.UID, obj.m_kind, obj.m_level, 1));
        }
		
		// 수비자 유닛 추가 (부대 정보
		BattlePlayer DefensePlayer = battleRoom.GetPlayer(searchAck.DefenseUID);
		// With no defender player, defender beacons, camps, items and units are neither read from
		// the packet nor queued.
		if (DefensePlayer == null) {
			NDebug.LogError("Defense Player is null!");
		}
		else {
            List<PROTOCOL.COMMON.BEACON_UNIT_INFO> listBeaconUnitInfo = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();

            for (int i = 0; i < searchAck.BeaconUnitCnt_Defender; i++)
			{
				PROTOCOL.COMMON.BEACON_UNIT_INFO beaconUnit = packet.GetPacket<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
				
				NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(beaconUnit.i32UnitKind, NrUnitInfoType.SIEGE);
				if( unitInfo == null ) {
					continue;
				}
				
				// Defender beacons are kept only when the unit kind has a SIEGE row and a non-zero
				// EnterDefense.
				if( unitInfo.EnterDefense == 0 ) {
					continue;
				}
				
				listBeaconUnitInfo.Add(beaconUnit);
			}



            List<PROTOCOL.COMMON.BEACON_UNIT_INFO> listOffenceBeaconUnitInfo = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
            // All attacker beacon records are read first, even those dropped later, so the packet
            // position is right for the camp records that follow.
            for (int i=0;i< searchAck.BeaconUnitCnt_Attacker; i++)
            {
                PROTOCOL.COMMON.BEACON_UNIT_INFO offenceBeaconUnit = packet.GetPacket<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
                listOffenceBeaconUnitInfo.Add(offenceBeaconUnit);
            }



            List<PROTOCOL.COMMON.BEACON_UNIT_INFO> offenceBeaconList = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
            for (int i = 0; i < searchAck.BeaconUnitCnt_Attacker; i++)
            {
                NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(
                    listOffenceBeaconUnitInfo[i].i32UnitKind, NrUnitInfoType.SIEGE);
                if (unitInfo == null)
                {
                    continue;
                }

                // Counts above the table's i32BeaconUnitNum are capped: 12 requested with a cap of
                // 8 becomes 8. The assignment goes through a list indexer, so the record is a
                // reference type and is changed itself.
                if (listOffenceBeaconUnitInfo[i].i32UnitCount > unitInfo.i32BeaconUnitNum)
                {
                    listOffenceBeaconUnitInfo[i].i32UnitCount = unitInfo.i32BeaconUnitNum;
                }

                // The loop stops right after index 0 is added, so when that entry is kept the
                // message carries exactly one attacker beacon.
                offenceBeaconList.Add(listOffenceBeaconUnitInfo[i]);

                // 일단 1마리만 처리
                if (i + 1 == 1) {
                    break;
                }
            }
            // Sent even when the list is empty.
            sim.EnqueSyncMessage(new SimAddOffenceBeaconUnit(offenceBeaconList));



            List<Simulator.CAMPUNIT_INFO> camplist = new List<Simulator.CAMPUNIT_INFO>();
			// Camp units and camp generals are read whole and sent with the kept defender beacons
			// in one deploy message.
			for (int i=0;i<searchAck.CampUnitDataCnt;i++)
			{
				Simulator.CAMPUNIT_INFO camp = packet.GetPacket<Simulator.CAMPUNIT_INFO>();
				
				camplist.Add (camp);
			}
			
            List<Simulator.CAMPGENERAL_INFO> campgenerallist = new List<Simulator.CAMPGENERAL_INFO>();
            for (int i = 0; i < searchAck.CampGeneralDataCnt; i++)
            {
                Simulator.CAMPGENERAL_INFO campgeneral = packet.GetPacket<Simulator.CAMPGENERAL_INFO>();

                campgenerallist.Add(campgeneral);
            }

            sim.EnqueSyncMessage(new SimDeployDefenseUnit(listBeaconUnitInfo, camplist, campgenerallist));
			
			List<PROTOCOL.COMMON.ITEM_INFO> list = new List<PROTOCOL.COMMON.ITEM_INFO>();
			for (int i=0;i<searchAck.ItemNum;i++)
			{
				PROTOCOL.COMMON.ITEM_INFO item = packet.GetPacket<PROTOCOL.COMMON.ITEM_INFO>();
				// Item IDs are zeroed, and records with no count are dropped before the defense
				// item message.
				item.ItemID  = 0;
				
				if (item.ItemNum > 0)
				{
					list.Add (item);
				}
			}
			sim.EnqueSyncMessage(new SimDefenseItem(list));
			
			// Own inventory items with a positive count go to the simulator as offence items, and
			// only when the room's battle type is SIEGE.
			if( battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE ) {
				// 획득 아이템 목록
				var itemList = NrTSingleton<Inventory>.Instance.GetItems();
                var ospool = new List<SimOffenceItem.OITEM>(itemList.Count);
                foreach (Item operItem in itemList)
                {
                    if (operItem.num <= 0)
                        continue;
                    ospool.Add(new SimOffenceItem.OITEM(operItem.kind, operItem.level, operItem.num, false));
                }
                simulator.EnqueSyncMessage(new SimOffenceItem(NrTSingleton<CUser>.Instance.UID, ospool));
			}
			
			// 특징: 정보를 모으고 하나로 묶어서 보낸다.
			var unitInfoList = new SortedDictionary<long, SimUnitInfo>();
			// Defender units are merged by kind and level, so one SimUnitInfo per pair is queued.
			// The key puts kind in the high 32 bits: kind 7, level 3 gives 7 × 2^32 + 3 =
			// 30064771075. Each of pack.i32Cnt copies adds one, so a record with count 4 yields
			// count 4, and a second record for the same pair adds to it.
			for (int i = 0; i < searchAck.UnitCnt; i++) {
				PROTOCOL.COMMON.TARGET_UNIT_INFO pack = packet.GetPacket<PROTOCOL.COMMON.TARGET_UNIT_INFO>();
				
				NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(pack.i32UnitKind, NrUnitInfoType.SIEGE);
				if( unitInfo == null || unitInfo.EnterDefense == 0 ) {
					continue;
				}
				
				for( int k = 0; k < pack.i32Cnt; ++k ) {
					long kind_and_level = ((long)pack.i32UnitKind << 32) + pack.i16Level;
					if( unitInfoList.ContainsKey( kind_and_level ) ) {
						++unitInfoList[ kind_and_level ].count;
					} else {
						unitInfoList.Add( kind_and_level, new SimUnitInfo(searchAck.DefenseUID, pack.i32UnitKind, pack.i16Level, 1) );
					}
				}
			}
			
			// SortedDictionary yields keys in ascending order, so for non-negative levels the
			// messages go out ordered by kind, then level.
			foreach( SimUnitInfo pack in unitInfoList.Values ) {
				sim.EnqueSyncMessage(pack);
			}
		}
	}

	void SIEGE_GUILDBATTLE_ENTER()
	{
		// Same flow as SIEGE_BATTLE_ENTER with the guild siege search reply and the same packet
		// read order; the init data passes 1 as its sixth argument and zero for the plunder ID and
		// both resource values.
		NrTSingleton<BaseTable.TableUnitInfo>.Instance.ResetUnitDropLimit();
		
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK searchAck = GlobalFunc.gs_siegeguildbattle_target_search_ack;
        PROTOCOL.NkDeserializePacket packet = GlobalFunc.battle_packet;
		
        Simulator.Simulator sim = new Simulator.Simulator(false, false);
		sim.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);
		
		sim.EnqueSyncMessage(new SimInitData(GameDef.SIMULATOR_SYNC, GameDef.SIMULATOR_UPDATETIME, searchAck.MapUniq,
			0, 0, 1, true, searchAck.RandSeed, searchAck.Rice, searchAck.Treasurechest_Bonus_Gold, NrTSingleton<CUser>.Instance.UID, false,
			NrTSingleton<CPvproom>.Instance.BattleType,
				NrTSingleton<CTerritory>.Instance.GetSiegePlayTime(), 0 , string.Empty, 0, 0, NrTSingleton<CUser>.Instance.HashLogWrite));
		
		sim.skipSync = true;
		
        simulator = sim;
		battleRoom = sim.battleRoom;
		
		BattleRoomViewer.IsRTS = false;
		BattleRoomViewer.Create();
		BattleRoomViewer.Instance.SetBattleRoom(battleRoom);
		BattleRoomViewer.Instance.UpdateDropoutBtn(false);
		BattleRoomViewer.Instance.InitWinRate();
		
		// 승리, 패배 점수
		sim.EnqueSyncMessage(new SimInitScore(searchAck.WinSocre, searchAck.LoseSocre));
		
		// 이름 설정
		battleRoom.DefNickName = TKString.NEWString(searchAck.ID);
		battleRoom.TargetRankingGroup = searchAck.rankinggroupkind;
		
		// PvP User 추가
		sim.EnqueSyncMessage(new SimAddPlayer(NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.CharName, 
            NrTSingleton<CTerritory>.Instance.GetPalaceLevel(), 0, 0, 0, 1, string.Empty, -1, null, 0, NrTSingleton<CTerritory>.Instance.GetSiegeGeneralCoolTime()));
		// PvP User 추가
		sim.EnqueSyncMessage(new SimAddPlayer(
			searchAck.DefenseUID, TKString.NEWString(searchAck.ID), 
			searchAck.DefensePalaceLevel, 1, 1, 1, 1, string.Empty, -1, null, 0, 0));
		simulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));
		
		// 건물 생성
		NDebug.Log("Defense BuildCnt = " + searchAck.BuildCnt);
		// 일단 수비자꺼만 넣음
		for (int i = 0; i < searchAck.BuildCnt; i++) {
			PROTOCOL.COMMON.TARGET_BUILD_INFO buildInfo = packet.GetPacket<PROTOCOL.COMMON.TARGET_BUILD_INFO>();
            sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, searchAck.DefenseUID,
				buildInfo.i64IDX, (short)buildInfo.i16Cell_X, (short)buildInfo.i16Cell_Y,
				buildInfo.i32BuildKind, buildInfo.i32Level, (byte)buildInfo.i8BuildStatus, buildInfo.i32CollectCnt,
                buildInfo.i32SubKind, buildInfo.i32Level, false));
        }

        // 서버에는 건설소모로 표시되지만 클라에서는 보물상자로 표시
        if (searchAck.Treasurechest_Bonus_Gold > 0) {
            sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, searchAck.DefenseUID, 0, 0, 0,
                3001, 1, 0, searchAck.Treasurechest_Bonus_Gold, 0, 1, false));
        }

		// 본인의 부유하는 유닛 생성
		foreach (CTerritoryUnitGroup obj in NrTSingleton<CTerritory>.Instance.GetUnitList()) {
			if (obj.Count <= 0) {
				continue;
			}
			
			if(obj.GetTreatmentCompleteSec() != 0) {
				continue;
			}

			// 치료중인것은 소환하지 않음
			NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(obj.kind, NrUnitInfoType.SIEGE);
			if( unitInfo == null ) {
				continue;
			}
			
			sim.EnqueSyncMessage(new SimUnitInfo(NrTSingleton<CUser>.Instance.UID, obj.kind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(obj.kind), obj.Count));
		}

        // 본인의 devil gate info 추가
        foreach (CDisposableUnit obj in NrTSingleton<CTerritory>.Instance.GetDisposableUnitList()) {
            sim.EnqueSyncMessage(new SimUnitInfo(NrTSingleton<CUser>.Instance.UID, obj.m_kind, obj.m_level, 1));
        }
		
		// 수비자 유닛 추가 (부대 정보
		BattlePlayer DefensePlayer = battleRoom.GetPlayer(searchAck.DefenseUID);
		if (DefensePlayer == null) {
			NDebug.LogError("Defense Player is null!");
		}
		else {
            List<PROTOCOL.COMMON.BEACON_UNIT_INFO> listBeaconUnitInfo = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();

            for (int i = 0; i < searchAck.BeaconUnitCnt_Defender; i++)
			{
				PROTOCOL.COMMON.BEACON_UNIT_INFO beaconUnit = packet.GetPacket<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
				
				NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(beaconUnit.i32UnitKind, NrUnitInfoType.SIEGE);
				if( unitInfo == null ) {
					continue;
				}
				
				if( unitInfo.EnterDefense == 0 ) {
					continue;
				}
				
				listBeaconUnitInfo.Add(beaconUnit);
			}

            List<PROTOCOL.COMMON.BEACON_UNIT_INFO> listOffenceBeaconUnitInfo = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
            // Attacker beacon records are read in full before filtering, so the camp records that
            // follow start at the right place.
            for (int i = 0; i < searchAck.BeaconUnitCnt_Attacker; i++)
            {
                PROTOCOL.COMMON.BEACON_UNIT_INFO offenceBeaconUnit = packet.GetPacket<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
                listOffenceBeaconUnitInfo.Add(offenceBeaconUnit);
            }

            List<PROTOCOL.COMMON.BEACON_UNIT_INFO> offenceBeaconList = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
            for (int i = 0; i < searchAck.BeaconUnitCnt_Attacker; i++)
            {
                NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(
                    listOffenceBeaconUnitInfo[i].i32UnitKind, NrUnitInfoType.SIEGE);
                if (unitInfo == null)
                {
                    continue;
                }

                if (listOffenceBeaconUnitInfo[i].i32UnitCount > unitInfo.i32BeaconUnitNum)
                {
                    listOffenceBeaconUnitInfo[i].i32UnitCount = unitInfo.i32BeaconUnitNum;
                }

                offenceBeaconList.Add(listOffenceBeaconUnitInfo[i]);

                // 일단 1마리만 처리
                if (i + 1 == 1) {
                    break;
                }
            }
            sim.EnqueSyncMessage(new SimAddOffenceBeaconUnit(offenceBeaconList));

            List<Simulator.CAMPUNIT_INFO> camplist = new List<Simulator.CAMPUNIT_INFO>();
			for (int i=0;i<searchAck.CampUnitDataCnt;i++)
			{
				Simulator.CAMPUNIT_INFO camp = packet.GetPacket<Simulator.CAMPUNIT_INFO>();
				
				camplist.Add (camp);
			}
			
            List<Simulator.CAMPGENERAL_INFO> campgenerallist = new List<Simulator.CAMPGENERAL_INFO>();
            for (int i = 0; i < searchAck.CampGeneralDataCnt; i++)
            {
                Simulator.CAMPGENERAL_INFO campgeneral = packet.GetPacket<Simulator.CAMPGENERAL_INFO>();

                campgenerallist.Add(campgeneral);
            }

            sim.EnqueSyncMessage(new SimDeployDefenseUnit(listBeaconUnitInfo, camplist, campgenerallist));
			
			List<PROTOCOL.COMMON.ITEM_INFO> list = new List<PROTOCOL.COMMON.ITEM_INFO>();
			for (int i=0;i<searchAck.ItemNum;i++)
			{
				PROTOCOL.COMMON.ITEM_INFO item = packet.GetPacket<PROTOCOL.COMMON.ITEM_INFO>();
				item.ItemID  = 0;
				
				if (item.ItemNum > 0)
				{
					list.Add (item);
				}
			}
			sim.EnqueSyncMessage(new SimDefenseItem(list));
			
			if( battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE ) {
				// 획득 아이템 목록
				var itemList = NrTSingleton<Inventory>.Instance.GetItems();
                var ospool = new List<SimOffenceItem.OITEM>(itemList.Count);
                foreach (Item operItem in itemList)
                {
                    if (operItem.num <= 0)
                        continue;
                    ospool.Add(new SimOffenceItem.OITEM(operItem.kind, operItem.level, operItem.num, false));
                }
                simulator.EnqueSyncMessage(new SimOffenceItem(NrTSingleton<CUser>.Instance.UID, ospool));
			}
			
			// 특징: 정보를 모으고 하나로 묶어서 보낸다.
			var unitInfoList = new SortedDictionary<long, SimUnitInfo>();
			for (int i = 0; i < searchAck.UnitCnt; i++) {
				PROTOCOL.COMMON.TARGET_UNIT_INFO pack = packet.GetPacket<PROTOCOL.COMMON.TARGET_UNIT_INFO>();
				
				NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(pack.i32UnitKind, NrUnitInfoType.SIEGE);
				if( unitInfo == null || unitInfo.EnterDefense == 0 ) {
					continue;
				}
				
				for( int k = 0; k < pack.i32Cnt; ++k ) {
					long kind_and_level = ((long)pack.i32UnitKind << 32) + pack.i16Level;
					if( unitInfoList.ContainsKey( kind_and_level ) ) {
						++unitInfoList[ kind_and_level ].count;
					} else {
						unitInfoList.Add( kind_and_level, new SimUnitInfo(searchAck.DefenseUID, pack.i32UnitKind, pack.i16Level, 1) );
					}
				}
			}
			
			foreach( SimUnitInfo pack in unitInfoList.Values ) {
				sim.EnqueSyncMessage(pack);
			}
		}
	}
	
	void CONQUEST_ENTER() {
		// Conquest follows the siege flow, but the defender takes the castle name from
		// ConquestWorker for both the room and its SimAddPlayer message, and the init data passes
		// 10 as its sixth argument.
		NrTSingleton<BaseTable.TableUnitInfo>.Instance.ResetUnitDropLimit();
		
		PROTOCOL.GAME.GS_CONQUEST_TARGET_SEARCH_ACK searchAck = GlobalFunc.gs_conquest_target_search_ack;
        PROTOCOL.NkDeserializePacket packet = GlobalFunc.battle_packet;
		
		// The castle name is looked up from the defender UID before the simulator is created.
		string castleName = NrTSingleton<ConquestWorker>.Instance.GetCastleName(searchAck.DefenseUID);
		
        Simulator.Simulator sim = new Simulator.Simulator(false, false);
		sim.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);

		sim.EnqueSyncMessage(new SimInitData(GameDef.SIMULATOR_SYNC, GameDef.SIMULATOR_UPDATETIME, searchAck.MapUniq,
			0, 0, 10, true, searchAck.RandSeed, searchAck.Rice, searchAck.Treasurechest_Bonus_Gold, NrTSingleton<CUser>.Instance.UID, false,
			NrTSingleton<CPvproom>.Instance.BattleType,
				NrTSingleton<CTerritory>.Instance.GetSiegePlayTime(), 0, string.Empty, 0, 0, NrTSingleton<CUser>.Instance.HashLogWrite));

		sim.skipSync = true;
		simulator = sim;
		battleRoom = sim.battleRoom;
		
		BattleRoomViewer.IsRTS = false;
		BattleRoomViewer.Create();
		BattleRoomViewer.Instance.SetBattleRoom(battleRoom);
		BattleRoomViewer.Instance.UpdateDropoutBtn(false);
		BattleRoomViewer.Instance.InitWinRate();
		// 승리, 패배 점수
		sim.EnqueSyncMessage(new SimInitScore(searchAck.WinSocre, searchAck.LoseSocre));
		
		// 이름 설정
		battleRoom.DefNickName = castleName;
		battleRoom.TargetRankingGroup = searchAck.rankinggroupkind;
		
		// PvP User 추가
		sim.EnqueSyncMessage(new SimAddPlayer(NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.CharName, 
			NrTSingleton<CTerritory>.Instance.GetPalaceLevel(), 0, 0, 0, 1, string.Empty, -1, null, 0, NrTSingleton<CTerritory>.Instance.GetSiegeGeneralCoolTime()));
		// PvP User 추가
		sim.EnqueSyncMessage(new SimAddPlayer(
			searchAck.DefenseUID, castleName, 
			searchAck.DefensePalaceLevel, 1, 1, 1, 1, string.Empty, -1, null, 0, 0));

		simulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));
		// 건물 생성
		NDebug.Log("Defense BuildCnt = " + searchAck.BuildCnt);
		// 일단 수비자꺼만 넣음
		for (int i = 0; i < searchAck.BuildCnt; i++) {
			PROTOCOL.COMMON.TARGET_BUILD_INFO buildInfo = packet.GetPacket<PROTOCOL.COMMON.TARGET_BUILD_INFO>();
            sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, searchAck.DefenseUID,
				buildInfo.i64IDX, (short)buildInfo.i16Cell_X, (short)buildInfo.i16Cell_Y,
				buildInfo.i32BuildKind, buildInfo.i32Level, (byte)buildInfo.i8BuildStatus, buildInfo.i32CollectCnt,
                buildInfo.i32SubKind, buildInfo.i32Level, false));
        }

        // 서버에는 건설소모로 표시되지만 클라에서는 보물상자로 표시
        if (searchAck.Treasurechest_Bonus_Gold > 0)
        {
            sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, searchAck.DefenseUID, 0, 0, 0,
                3001, 1, 0, searchAck.Treasurechest_Bonus_Gold, 0, 1, false));
        }

		// 본인의 부유하는 유닛 생성
		foreach (CTerritoryUnitGroup obj in NrTSingleton<CTerritory>.Instance.GetUnitList()) {
			if (obj.Count <= 0) {
				continue;
			}
			
			if(obj.GetTreatmentCompleteSec() != 0) {
				continue;
			}

			// 치료중인것은 소환하지 않음
			NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(obj.kind, NrUnitInfoType.SIEGE);
			if( unitInfo == null ) {
				continue;
			}
			
			sim.EnqueSyncMessage(new SimUnitInfo(NrTSingleton<CUser>.Instance.UID, obj.kind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(obj.kind), obj.Count));
		}

        // 본인의 devil gate info 추가
        foreach (CDisposableUnit obj in NrTSingleton<CTerritory>.Instance.GetDisposableUnitList()) {
            sim.EnqueSyncMessage(new SimUnitInfo(NrTSingleton<CUser>.Instance.UID, obj.m_kind, obj.m_level, 1));
        }
		
		// 수비자 유닛 추가 (부대 정보
		BattlePlayer DefensePlayer = battleRoom.GetPlayer(searchAck.DefenseUID);
		if (null == DefensePlayer) {
			NDebug.LogError("Defense Player is null!");
		} else {
            List<PROTOCOL.COMMON.BEACON_UNIT_INFO> listBeaconUnitInfo = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
            for (int i = 0; i < searchAck.BeaconUnitCnt_Defender; i++)
			{
                PROTOCOL.COMMON.BEACON_UNIT_INFO beaconUnit = packet.GetPacket<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
				
				NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(beaconUnit.i32UnitKind, NrUnitInfoType.SIEGE);
				if( unitInfo == null ) {
					continue;
				}
				
				if( unitInfo.EnterDefense == 0 ) {
					continue;
				}
				
				listBeaconUnitInfo.Add(beaconUnit);
			}

            // As in the siege entries, all attacker records are read before any is filtered or
            // capped.
            List<PROTOCOL.COMMON.BEACON_UNIT_INFO> listOffenceBeaconUnitInfo = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
            for (int i = 0; i < searchAck.BeaconUnitCnt_Attacker; i++)
            {
                PROTOCOL.COMMON.BEACON_UNIT_INFO offenceBeaconUnit = packet.GetPacket<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
                listOffenceBeaconUnitInfo.Add(offenceBeaconUnit);
            }

            List<PROTOCOL.COMMON.BEACON_UNIT_INFO> offenceBeaconList = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
            for (int i = 0; i < searchAck.BeaconUnitCnt_Attacker; i++)
            {
                NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(
                    listOffenceBeaconUnitInfo[i].i32UnitKind, NrUnitInfoType.SIEGE);
                if (unitInfo == null)
                {
                    continue;
                }

                if (listOffenceBeaconUnitInfo[i].i32UnitCount > unitInfo.i32BeaconUnitNum)
                {
                    listOffenceBeaconUnitInfo[i].i32UnitCount = unitInfo.i32BeaconUnitNum;
                }

                offenceBeaconList.Add(listOffenceBeaconUnitInfo[i]);

                // 일단 1마리만 처리
                if (i + 1 == 1) {
                    break;
                }
            }
            
            sim.EnqueSyncMessage(new SimAddOffenceBeaconUnit(offenceBeaconList));

            List<Simulator.CAMPUNIT_INFO> camplist = new List<Simulator.CAMPUNIT_INFO>();
			for (int i=0;i<searchAck.CampUnitDataCnt;i++)
			{
				Simulator.CAMPUNIT_INFO camp = packet.GetPacket<Simulator.CAMPUNIT_INFO>();
				
				camplist.Add (camp);
			}
			
            List<Simulator.CAMPGENERAL_INFO> campgenerallist = new List<Simulator.CAMPGENERAL_INFO>();
            for (int i = 0; i < searchAck.CampGeneralDataCnt; i++)
            {
                Simulator.CAMPGENERAL_INFO campgeneral = packet.GetPacket<Simulator.CAMPGENERAL_INFO>();

                campgenerallist.Add(campgeneral);
            }

            sim.EnqueSyncMessage(new SimDeployDefenseUnit(listBeaconUnitInfo, camplist, campgenerallist));
			
			List<PROTOCOL.COMMON.ITEM_INFO> list = new List<PROTOCOL.COMMON.ITEM_INFO>();
			for (int i=0;i<searchAck.ItemNum;i++)
			{
				PROTOCOL.COMMON.ITEM_INFO item = packet.GetPacket<PROTOCOL.COMMON.ITEM_INFO>();
				item.ItemID  = 0;
				
				if (item.ItemNum > 0)
				{
					list.Add (item);
				}
			}
			sim.EnqueSyncMessage(new SimDefenseItem(list));
			
			if( battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE ) {
				// 획득 아이템 목록
				var itemList = NrTSingleton<Inventory>.Instance.GetItems();
                var ospool = new List<SimOffenceItem.OITEM>(itemList.Count);
                foreach (Item operItem in itemList)
                {
                    if (operItem.num <= 0)
                        continue;
                    ospool.Add(new SimOffenceItem.OITEM(operItem.kind, operItem.level, operItem.num, false));
                }
                simulator.EnqueSyncMessage(new SimOffenceItem(NrTSingleton<CUser>.Instance.UID, ospool));
			}
			
			// 특징: 정보를 모으고 하나로 묶어서 보낸다.
			var unitInfoList = new SortedDictionary<long, SimUnitInfo>();
			for (int i = 0; i < searchAck.UnitCnt; i++) {
				PROTOCOL.COMMON.TARGET_UNIT_INFO pack = packet.GetPacket<PROTOCOL.COMMON.TARGET_UNIT_INFO>();
				
				NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(pack.i32UnitKind, NrUnitInfoType.SIEGE);
				if( unitInfo == null || unitInfo.EnterDefense == 0 ) {
					continue;
				}
				
				for( int k = 0; k < pack.i32Cnt; ++k ) {
					long kind_and_level = ((long)pack.i32UnitKind << 32) + pack.i16Level;
					if( unitInfoList.ContainsKey( kind_and_level ) ) {
						++unitInfoList[ kind_and_level ].count;
					} else {
						unitInfoList.Add( kind_and_level, new SimUnitInfo(searchAck.DefenseUID, pack.i32UnitKind, pack.i16Level, 1) );
					}
				}
			}
			
			foreach( SimUnitInfo pack in unitInfoList.Values ) {
				sim.EnqueSyncMessage(pack);
			}
		}
	}

    /// <summary>
    /// CPU 전투 진입
    /// </summary>
	public static void CPU_BATTLE_ENTER()
	{
        // CPU battle setup from the cached CPU battle reply: the free room dialog is closed, the
        // simulator takes the room ID from init_rid and the random seed from the reply, and up to
        // five slots become players.
        PROTOCOL.NkDeserializePacket packet = GlobalFunc.battle_packet;
		PROTOCOL.GAME.GS_PVP_CPUBATTLE_ACK CPUbattleAck = GlobalFunc.gs_pvp_cpubattle_ack;

        UIFormManager.Instance.CloseUIForm<PVP_FreeRoomDlg>(string.Empty);
		Simulator.Simulator sim = new Simulator.Simulator(false, false);
		battleRoom = sim.battleRoom;
		sim.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);

		sim.EnqueSyncMessage(new SimInitData(GameDef.SIMULATOR_SYNC, GameDef.SIMULATOR_UPDATETIME, (short)CPUbattleAck.GroundMapKind,
			(short)CPUbattleAck.PvpMapKind, GlobalFunc.init_rid, 3, true, CPUbattleAck.i32RandSeed, NrTSingleton<CPvproom>.Instance.Get_Rice, 0, NrTSingleton<CUser>.Instance.UID, false, 
			NrTSingleton<CPvproom>.Instance.BattleType,
			GameDef.PLAYTIME_SEC_PVP, -10000, string.Empty, 0, 0, NrTSingleton<CUser>.Instance.HashLogWrite));

		sim.skipSync = true;
		simulator = sim;
		battleRoom = sim.battleRoom;

		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.Instance.SetBattleRoom(battleRoom);


		// The PvP map kind is stored as the room's map index.
		battleRoom.PvPMapIndex = (short)CPUbattleAck.PvpMapKind;
		// UserInfos must hold at least five entries. A slot is added when it is in play with a
		// non-zero UID, or when byUserType is 2 whatever the UID, since && binds tighter than ||.
		for (int i = 0; i < 5; i++)
		{
			if (CPUbattleAck.UserInfos[i].IsSlotInPlayer && CPUbattleAck.UserInfos[i].UID != 0 || CPUbattleAck.UserInfos[i].byUserType == 2)
			{
				// Positive UIDs are human players whose reinforcements come from the local
				// MyInfoManager list; any other UID is a CPU player added at its own level with no
				// reinforcements.
				if (CPUbattleAck.UserInfos[i].UID > 0)//유저
				{
					List<Simulator.PVP_REINFORCEMENT_INFO> users = new List<Simulator.PVP_REINFORCEMENT_INFO>();
					foreach (Simulator.PVP_REINFORCEMENT_INFO info in NrTSingleton<MyInfoManager>.Instance.GetInfoList().Values)
					{
						if (info.Kind < 0)
						{
							continue;
						}

						int nMaxLv = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(info.Kind, NrUnitInfoType.RTS);

						// Levels at or above the RTS maximum are clamped and their experience
						// reset: level 12 with a maximum of 10 becomes 10 with 0 exp. A field of
						// the foreach variable is assigned, so the type is a reference type and
						// the MyInfoManager entry itself changes.
						if (info.Level >= nMaxLv)
						{
							info.Level = (int)nMaxLv;
							info.Exp = 0;
						}

						users.Add(info);
					}

					// The AI name comes from the CPU table for this ground map and the slot's
					// nation, with 0 as the first argument; PVP_BATTLE_ENTER_NEW passes 1 there
					// for survival battles.
					string control_cpu_ai = NrTSingleton<BaseTable.TablePvpCPU>.Instance.GetControlCpuAI(0, CPUbattleAck.GroundMapKind, (int)CPUbattleAck.UserInfos[i].Nation);
					sim.EnqueSyncMessage(new SimAddPlayer(CPUbattleAck.UserInfos[i].UID, TKString.NEWString(CPUbattleAck.UserInfos[i].NickName), 1, 0, 0,
						CPUbattleAck.UserInfos[i].Team, CPUbattleAck.UserInfos[i].Nation, control_cpu_ai, CPUbattleAck.UserInfos[i].Kind, users, CPUbattleAck.UserInfos[i].Gold, 0f ));
				}
				else //CPU
				{
					string control_cpu_ai = NrTSingleton<BaseTable.TablePvpCPU>.Instance.GetControlCpuAI(0, CPUbattleAck.GroundMapKind, (int)CPUbattleAck.UserInfos[i].Nation);
					sim.EnqueSyncMessage(new SimAddPlayer(CPUbattleAck.UserInfos[i].UID, TKString.NEWString(CPUbattleAck.UserInfos[i].NickName), CPUbattleAck.UserInfos[i].Level, 1, 1,
						CPUbattleAck.UserInfos[i].Team, CPUbattleAck.UserInfos[i].Nation, control_cpu_ai, CPUbattleAck.UserInfos[i].Kind, null, CPUbattleAck.UserInfos[i].Gold, 0f ));
				}
			}
		}

		// PvP 승리에 대한 초기 점수 설정 - 승패는 여기서 정하지 않는다.
		sim.EnqueSyncMessage(new SimInitScore(0, 0));
		
		// The team manager is initialized after every slot player and the score message are
		// queued.
		TeamManager.Instance.Initialize();

		// PvP NPC 추가
		sim.EnqueSyncMessage(new SimAddPlayer(-1, string.Empty, 1, 1, 1, 10, 0, string.Empty, -1, null, 0, 0 ));
		// The neutral player with UID -1 and team 10 is added before the setting-complete message,
		// and both come before any building.
		sim.EnqueSyncMessage(new SimMsgAfterSetting(-1));

		//팰리스
		NrPvpPalace team_palace = null;
		// Five building layouts come from the palace table for this ground map; each holds
		// position arrays indexed by a slot's MapPosIndex.
		team_palace = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetPalace(CPUbattleAck.GroundMapKind);
		NrPvpPalace team_farm = null;
		team_farm = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetFarm(CPUbattleAck.GroundMapKind);
		NrPvpPalace team_ba = null;
		team_ba = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetBarrack(CPUbattleAck.GroundMapKind);
		NrPvpPalace team_tower = null;
		team_tower = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetTower(CPUbattleAck.GroundMapKind);
		NrPvpPalace team_mill = null;
		team_mill = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetMill(CPUbattleAck.GroundMapKind);

		// Without a palace entry the method returns early, so no base building and no rice message
		// is queued.
		if (team_palace == null)
		{
			Debug.LogWarning("team_palace == null");
			return;
		}
		
		for (int i = 0; i < 5; i++)
		{
			// Base buildings go to each slot that is in play with a non-zero UID: palace, farm,
			// barrack, tower and mill, each at that slot's MapPosIndex and each skipped when its
			// layout is missing from the table.
			if ( CPUbattleAck.UserInfos[i].UID > 0 || CPUbattleAck.UserInfos[i].UID < 0 )
			{
				if (CPUbattleAck.UserInfos[i].IsSlotInPlayer)
				{
					if (team_palace != null)
					{
						sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, CPUbattleAck.UserInfos[i].UID,
							0, (short)team_palace.position_x[CPUbattleAck.UserInfos[i].MapPosIndex],
							(short)team_palace.position_y[CPUbattleAck.UserInfos[i].MapPosIndex], 15, 1, 0, 0,
							0, 1, true));
					}
					
					if (team_farm != null)
					{
						sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, CPUbattleAck.UserInfos[i].UID,
							0, (short)team_farm.position_x[CPUbattleAck.UserInfos[i].MapPosIndex],
							(short)team_farm.position_y[CPUbattleAck.UserInfos[i].MapPosIndex], 0, 1, 0, 0,
							0, 1, true));
					}
					
					if (team_ba != null)
					{
						sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, CPUbattleAck.UserInfos[i].UID,
							0, (short)team_ba.position_x[CPUbattleAck.UserInfos[i].MapPosIndex],
							(short)team_ba.position_y[CPUbattleAck.UserInfos[i].MapPosIndex], 10, 1, 0, 0,
							0, 1, true));
					}
					
					if (team_tower != null)
					{
						sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, CPUbattleAck.UserInfos[i].UID,
							0, (short)team_tower.position_x[CPUbattleAck.UserInfos[i].MapPosIndex],
							(short)team_tower.position_y[CPUbattleAck.UserInfos[i].MapPosIndex], 998, 1, 0, 0,
							0, 1, true));
					}
					
					if (team_mill != null)
					{
						sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, CPUbattleAck.UserInfos[i].UID,
							0, (short)team_mill.position_x[CPUbattleAck.UserInfos[i].MapPosIndex],
							(short)team_mill.position_y[CPUbattleAck.UserInfos[i].MapPosIndex], 46, 1, 0, 0,
							0, 1, true));
					}
				}
			}
		}

        // Building table entry 1025 for this room type supplies the size and kind for the rice
        // message, which is skipped when the table has no such row.
        NrBuildingInfo riceInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(1025, battleRoom.Type);
        if (riceInfo != null)
        {
            sim.EnqueSyncMessage(new SimAddRice(riceInfo.SizeX, riceInfo.Kind, 1));
        }
	}
	
	/// <summary>
    /// PVP 전투 진입
    /// </summary>
	public static void PVP_BATTLE_ENTER_NEW()
	{
        // Networked PvP setup from the cached users notification: unlike the other entry methods
        // it leaves skipSync unset, and the local UID comes from init_cuid.
        PROTOCOL.NkDeserializePacket packet = GlobalFunc.battle_packet;
		PROTOCOL.GAME.GS_PVP_USERS_BATTLEINFO_NFY battleInfoNfy = GlobalFunc.gs_pvp_users_battleinfo_nfy;
		
		Simulator.Simulator sim = new Simulator.Simulator(false, false);
		battleRoom = sim.battleRoom;
		sim.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);

		sim.EnqueSyncMessage(new SimInitData(GameDef.SIMULATOR_SYNC, GameDef.SIMULATOR_UPDATETIME,
			(short)battleInfoNfy.GroundMapKind, (short)battleInfoNfy.PvpMapKind, GlobalFunc.init_rid, 3, false,
			battleInfoNfy.i32RandSeed, NrTSingleton<CPvproom>.Instance.Get_Rice, 0, GlobalFunc.init_cuid, false,
			NrTSingleton<CPvproom>.Instance.BattleType, GameDef.PLAYTIME_SEC_PVP,
			-10000, string.Empty, 0, 0, NrTSingleton<CUser>.Instance.HashLogWrite));
		
		// The ground kind is stored for later steps, such as the RTS minimap lookup in
		// LoadComplete.
		NrTSingleton<CPvproom>.Instance.GroundKind = battleInfoNfy.GroundMapKind;

        simulator = sim;
		battleRoom = sim.battleRoom;

		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.Instance.SetBattleRoom(battleRoom);
		
		battleRoom.PvPMapIndex = (short)battleInfoNfy.PvpMapKind;

        // Survival battles pass 1 to the CPU AI lookup, all other battle types pass 0.
        int iDisableBuildDefense = 0;
        if (NrTSingleton<CPvproom>.Instance.BattleType == (int)GameDef.E_PVP_BattleType.SURVIVAL)
        {
            iDisableBuildDefense = 1;
        }

        // Reassigned for each slot before it is used.
        string cpu_ai_name = "natural_cpu";
		// PvP User 추가
		for (int i = 0; i < 5; i++)
		{
			if ( (battleInfoNfy.UserInfos[ i ].IsSlotInPlayer && battleInfoNfy.UserInfos[i].UID != 0) ||
				 battleInfoNfy.UserInfos[i].byUserType == 2)
			{
				if (battleInfoNfy.UserInfos[ i ].UID > 0)//유저
				{
                    List<Simulator.PVP_REINFORCEMENT_INFO> rlist = new List<Simulator.PVP_REINFORCEMENT_INFO>();
                    // Each user carries 50 reinforcement entries; entries with a negative Kind are
                    // skipped.
                    for (int j = 0; j < 50; j++)
                    {
                        if (battleInfoNfy.UserInfos[i].Reinforcmentinfo[j].Kind < 0)
                        {
                            continue;
                        }
                        var reinforcement = battleInfoNfy.UserInfos[i].Reinforcmentinfo[j];

                        int nMaxLv = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(reinforcement.Kind, NrUnitInfoType.RTS);
                        // Clamped as in CPU_BATTLE_ENTER: level 15 with a maximum of 10 becomes 10
                        // with exp 0. The element is a reference, so the notification's own entry
                        // changes too.
                        if (reinforcement.Level >= nMaxLv)
                        {
                            reinforcement.Level = (int)nMaxLv;
                            reinforcement.Exp = 0;
                        }

                        rlist.Add(reinforcement);
                    }

                    var race = (int) battleInfoNfy.UserInfos[i].Nation;
                    // 종족 종속적 CPU 사용
                    cpu_ai_name = NrTSingleton<BaseTable.TablePvpCPU>.Instance.GetControlCpuAI(iDisableBuildDefense, battleInfoNfy.GroundMapKind, race);
                    // Human players are added at level 1 with their team, race, race-based AI
                    // name, kind, reinforcements and gold.
                    sim.EnqueSyncMessage(new SimAddPlayer(battleInfoNfy.UserInfos[i].UID, TKString.NEWString(battleInfoNfy.UserInfos[i].NickName), 1, 0, 0, battleInfoNfy.UserInfos[i].Team, race, cpu_ai_name, battleInfoNfy.UserInfos[i].Kind, rlist, battleInfoNfy.UserInfos[i].Gold, 0f));
				}
				else //CPU
				{
                    var race = (int)battleInfoNfy.UserInfos[i].Nation;
                    // 종족 종속적 CPU 사용
                    cpu_ai_name = NrTSingleton<BaseTable.TablePvpCPU>.Instance.GetControlCpuAI(iDisableBuildDefense, battleInfoNfy.GroundMapKind, race);
                    sim.EnqueSyncMessage(new SimAddPlayer(battleInfoNfy.UserInfos[i].UID, TKString.NEWString(battleInfoNfy.UserInfos[i].NickName), battleInfoNfy.UserInfos[i].Level, 1, 1, battleInfoNfy.UserInfos[i].Team, race, cpu_ai_name, battleInfoNfy.UserInfos[i].Kind, null, battleInfoNfy.UserInfos[i].Gold, 0f));
                }
			}
		}
		
		// PvP 승리에 대한 초기 점수 설정 - 승패는 여기서 정하지 않는다.
		sim.EnqueSyncMessage(new SimInitScore(0, 0));
		
		TeamManager.Instance.Initialize();
		
		// PvP NPC 추가
		sim.EnqueSyncMessage(new SimAddPlayer(-1, string.Empty, 1, 1, 1, 10, 0, string.Empty, -1, null, 0, 0 ));
		sim.EnqueSyncMessage(new SimMsgAfterSetting(-1));

		//팰리스
		NrPvpPalace team_palace = null;
		team_palace = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetPalace(battleInfoNfy.GroundMapKind);
		NrPvpPalace team_farm = null;
		team_farm = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetFarm(battleInfoNfy.GroundMapKind);
		NrPvpPalace team_ba = null;
		team_ba = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetBarrack(battleInfoNfy.GroundMapKind);
		NrPvpPalace team_tower = null;
		team_tower = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetTower(battleInfoNfy.GroundMapKind);
		NrPvpPalace team_mill = null;
		team_mill = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetMill(battleInfoNfy.GroundMapKind);

		if (team_palace == null)
		{
			Debug.LogWarning("team_palace == null");
			return;
		}
		
		for (int i = 0; i < 5; i++)
		{
			// Same base building rule as CPU_BATTLE_ENTER, driven by the notification's slots.
			if ( battleInfoNfy.UserInfos[i].UID > 0 || battleInfoNfy.UserInfos[i].UID < 0 )
			{
					
				if (battleInfoNfy.UserInfos[i].IsSlotInPlayer)
				{
					if (team_palace != null)
					{
						sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, battleInfoNfy.UserInfos[i].UID,
							0, (short)team_palace.position_x[battleInfoNfy.UserInfos[i].MapPosIndex],
							(short)team_palace.position_y[battleInfoNfy.UserInfos[i].MapPosIndex], 15, 1, 0, 0,
							0, 1, true));
					}
					
					if (team_farm != null)
					{
						sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, battleInfoNfy.UserInfos[i].UID,
							0, (short)team_farm.position_x[battleInfoNfy.UserInfos[i].MapPosIndex],
							(short)team_farm.position_y[battleInfoNfy.UserInfos[i].MapPosIndex], 0, 1, 0, 0,
							0, 1, true));
					}
					
					if (team_ba != null)
					{
						sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, battleInfoNfy.UserInfos[i].UID,
							0, (short)team_ba.position_x[battleInfoNfy.UserInfos[i].MapPosIndex],
							(short)team_ba.position_y[battleInfoNfy.UserInfos[i].MapPosIndex], 10, 1, 0, 0,
							0, 1, true));
					}
					
					if (team_tower != null)
					{
						sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, battleInfoNfy.UserInfos[i].UID,
							0, (short)team_tower.position_x[battleInfoNfy.UserInfos[i].MapPosIndex],
							(short)team_tower.position_y[battleInfoNfy.UserInfos[i].MapPosIndex], 998, 1, 0, 0,
							0, 1, true));
					}
					
					if (team_mill != null)
					{
						sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, battleInfoNfy.UserInfos[i].UID,
							0, (short)team_mill.position_x[battleInfoNfy.UserInfos[i].MapPosIndex],
							(short)team_mill.position_y[battleInfoNfy.UserInfos[i].MapPosIndex], 46, 1, 0, 0,
							0, 1, true));
					}
				}
			}
		}

        NrBuildingInfo riceInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(1025, battleRoom.Type);
        if (riceInfo != null)
        {
            sim.EnqueSyncMessage(new SimAddRice(riceInfo.SizeX, riceInfo.Kind, 1));
        }
	}

	/// <summary>
    /// 퀘스트 전투 진입
    /// </summary>
	private void PVP_QUEST_BATTLE_ENTER_NEW()
	{
        // RTS quest setup: the init data carries the quest code, each of five quest team slots
        // becomes the local user or a quest CPU, and buildings from the packet are owned by team
        // number.
        PROTOCOL.NkDeserializePacket packet = GlobalFunc.battle_packet;
		PROTOCOL.GAME.GS_QUEST_BATTLE_ENTER_ACK dataAck = GlobalFunc.gs_quest_battle_enter_ack;

        Simulator.Simulator sim = new Simulator.Simulator(false, false);
		sim.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);
		
		// The quest code is zero-padded: package 1, group 2, kind 15 gives 001.02.015.
		sim.EnqueSyncMessage(new SimInitData(GameDef.SIMULATOR_SYNC, GameDef.SIMULATOR_UPDATETIME,
			(short)dataAck.MapUniq, 0, 0, 4, true, 1, dataAck.Rice, 0, NrTSingleton<CUser>.Instance.UID,
			false, NrTSingleton<CPvproom>.Instance.BattleType, GameDef.PLAYTIME_SEC_PVP,
			 -10000, string.Format("{0:D3}.{1:D2}.{2:D3}", dataAck.QuestPackageKind, dataAck.QuestGroupKind, dataAck.QuestKind), 0, 0, NrTSingleton<CUser>.Instance.HashLogWrite));

		sim.skipSync = true;

        simulator = sim;
		battleRoom = sim.battleRoom;
		battleRoom.PvPMapIndex = dataAck.MapUniq;

		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.Instance.SetBattleRoom(battleRoom);
		
		// The PvP room is reset and given this map before CreatePvpRoom and SetUserInfo fill it
		// below.
		NrTSingleton<CPvproom>.Instance.Initialize();
		NrTSingleton<CPvproom>.Instance.GroundKind = dataAck.MapUniq;
		
		// SelectedQuest is set first; the quest title and every per-slot team query below use it.
		NrTSingleton<QuestManager>.Instance.SelectedQuest = QuestManager.MakeCode(dataAck.QuestPackageKind, dataAck.QuestGroupKind, dataAck.QuestKind);
		
		byte packageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		byte groupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
		short kind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
		
		// 패키지,퀘스트그룹,퀘스트 이름 얻어옴
		string questTitle = string.Empty;
		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(packageKind, groupKind, kind);
		if( quest != null ) {
			questTitle = quest.GetTitle();
		}
		
		battleRoom.DefNickName = questTitle;
		
		// 팀 개수 쿼리해옴.
		for (int i=0; i<5; ++i)
		{
			int iTeam = NrTSingleton<QuestManager>.Instance.GetQuest_TeamNum( NrTSingleton<QuestManager>.Instance.SelectedQuest, i );
			string strNickName = NrTSingleton<QuestManager>.Instance.GetQuest_TeamNickName( NrTSingleton<QuestManager>.Instance.SelectedQuest, i );
			int nRice = NrTSingleton<QuestManager>.Instance.GetQuest_TeamRice( NrTSingleton<QuestManager>.Instance.SelectedQuest, i );
			int nNation = NrTSingleton<QuestManager>.Instance.GetQuest_TeamNation( NrTSingleton<QuestManager>.Instance.SelectedQuest, i );
			
			// A negative team number marks an unused slot, which adds no player and leaves that
			// room slot unset.
			if (iTeam < 0)
				continue;
			
			PROTOCOL.COMMON.PVP_USER_INFO PvpUserInfo = new PROTOCOL.COMMON.PVP_USER_INFO();

            // user
			if ( iTeam == 0 ) {
				// Team 0 marks the local user, added on team 1 with every reinforcement whose Kind
				// is not negative (no level clamp here) and the slot's rice; a PvP room is created
				// for them.
				List<Simulator.PVP_REINFORCEMENT_INFO> rlist = new List<Simulator.PVP_REINFORCEMENT_INFO>();
				foreach (Simulator.PVP_REINFORCEMENT_INFO info in NrTSingleton<MyInfoManager>.Instance.GetInfoList().Values) {
					if (info.Kind < 0) {
						continue;
					}
					rlist.Add(info);
				}
				
				sim.EnqueSyncMessage(new SimAddPlayer(NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.CharName, 
					1, 0, 0, 1, nNation, string.Empty, -1, rlist, nRice, 0f));

				NrTSingleton<CPvproom>.Instance.CreatePvpRoom(0, NrTSingleton<CUser>.Instance.UID,
					NrTSingleton<CUser>.Instance.CharName, 0, 0, 0, 1,
					NrTSingleton<CPvproom>.Instance.PvpMapKind,
					NrTSingleton<CPvproom>.Instance.GroundKind);
				
				PvpUserInfo.UID = NrTSingleton<CUser>.Instance.UID;
				PvpUserInfo.Team = 1;
				PvpUserInfo.Nation = (byte)nNation;
			} else {
				// Other slots become CPU players with UID -i-1 and the quest code as AI name: slot
				// 2 gets UID -3.
				sim.EnqueSyncMessage(new SimAddPlayer(-i - 1, strNickName, 
					1, 1, 1, iTeam, nNation, NrTSingleton<QuestManager>.Instance.SelectedQuest, -1, null, nRice, 0f));

				PvpUserInfo.UID = -i - 1;
				PvpUserInfo.Team = (byte)iTeam;
				PvpUserInfo.Nation = (byte)nNation;
			}

			// current user info.
			NrTSingleton<CPvproom>.Instance.SetUserInfo(PvpUserInfo, i);
		}

		// PvP 승리에 대한 초기 점수 설정 - 승패는 여기서 정하지 않는다.
		sim.EnqueSyncMessage(new SimInitScore(0, 0));

		// PvP NPC 추가
		sim.EnqueSyncMessage(new SimAddPlayer(-1, questTitle, 1, 1, 1, 10, 0, string.Empty, -1, null, 0, 0f ));
		sim.EnqueSyncMessage(new SimMsgAfterSetting(-1));

		for (int i = 0; i < dataAck.BuildCnt; i++)
		{
			PROTOCOL.COMMON.TARGET_QUEST_BUILD_INFO buildInfo = packet.GetPacket<PROTOCOL.COMMON.TARGET_QUEST_BUILD_INFO>();
			long teamKind = 0;
			// Team 1 buildings belong to the local user and count toward the quest's start
			// buildings; teams 2 to 4 map to UIDs -2 to -4; any other team leaves the owner as 0.
			switch (buildInfo.TeamNumber)			{
			case 1:
				teamKind = NrTSingleton<CUser>.Instance.UID;
				NrTSingleton<QuestManager>.Instance.AddStartBuildingCount( buildInfo.i32BuildKind );
				break;
			case 2:
				teamKind = -2;
				break;
			case 3:
				teamKind = -3;
				break;
			case 4:
				teamKind = -4;
				break;
			}
            sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, teamKind, 
				buildInfo.i64IDX, (short)buildInfo.i16Cell_X, (short)buildInfo.i16Cell_Y,
				buildInfo.i32BuildKind, buildInfo.i32Level, (byte)buildInfo.i8BuildStatus, buildInfo.i32CollectCnt,
                buildInfo.i32SubKind, 1, true));
        }

        NrBuildingInfo riceInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(1025, battleRoom.Type);
        if (riceInfo != null)
        {
            sim.EnqueSyncMessage(new SimAddRice(riceInfo.SizeX, riceInfo.Kind, 1));
        }
		
		// 퀘스트 진입했을때 자동 재시작 플래그 제거.
		NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);
	}

	/// <summary>
	/// 공성 퀘스트 전투 진입
	/// </summary>
	private void SIEGE_QUEST_BATTLE_ENTER()
	{
		// Siege quest setup: the local user attacks a quest defender with UID -1, which owns every
		// packet building and gets one unit per copy in the packet unit records.
		NrTSingleton<BaseTable.TableUnitInfo>.Instance.ResetUnitDropLimit();

		PROTOCOL.NkDeserializePacket packet = GlobalFunc.battle_packet;
		PROTOCOL.GAME.GS_QUEST_BATTLE_ENTER_ACK dataAck = GlobalFunc.gs_quest_battle_enter_ack;

        Simulator.Simulator sim = new Simulator.Simulator(false, false);
		sim.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);
		sim.EnqueSyncMessage(new SimInitData( GameDef.SIMULATOR_SYNC, GameDef.SIMULATOR_UPDATETIME,
			(short)dataAck.MapUniq, 0, 1, 2, true, 1, dataAck.Rice, 0, NrTSingleton<CUser>.Instance.UID,
			 false, NrTSingleton<CPvproom>.Instance.BattleType,
			 NrTSingleton<CTerritory>.Instance.GetSiegePlayTime(), -10000,
			 string.Empty, 0, 0, NrTSingleton<CUser>.Instance.HashLogWrite));
		
		sim.skipSync = true;
        simulator = sim;
		battleRoom = sim.battleRoom;
		
        // IsSimulatorBattle is set to match IsSimulatorIntegration.
        if (!GlobalFunc.IsSimulatorIntegration())
        {
            NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = false;

        }
        else
        {
            NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
        }

		BattleRoomViewer.IsRTS = false;
		BattleRoomViewer.Create();
		BattleRoomViewer.Instance.SetBattleRoom(battleRoom);
		BattleRoomViewer.Instance.UpdateDropoutBtn(false);
		BattleRoomViewer.Instance.InitWinRate();

		NrTSingleton<QuestManager>.Instance.SelectedQuest = QuestManager.MakeCode(dataAck.QuestPackageKind, dataAck.QuestGroupKind, dataAck.QuestKind);
		
		byte packageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		byte groupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
		short kind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;
		
		// 패키지,퀘스트그룹,퀘스트 이름 얻어옴
		string questTitle = string.Empty;
		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(packageKind, groupKind, kind);
		if( quest != null ) {
			questTitle = quest.GetTitle();
		}
		
		battleRoom.DefNickName = questTitle;

		// PvP User 추가
		sim.EnqueSyncMessage(new SimAddPlayer(NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.CharName, 
			NrTSingleton<CTerritory>.Instance.GetPalaceLevel(), 0, 0, 0, 1, string.Empty, -1, null, 0, NrTSingleton<CTerritory>.Instance.GetSiegeGeneralCoolTime()));
		// PvP NPC 추가
		sim.EnqueSyncMessage(new SimAddPlayer(-1, questTitle, 1, 1, 1, 1, 1, string.Empty, -1, null, 0, 0));
		simulator.EnqueSyncMessage(new SimMsgAfterSetting(-1));

		// 건물 생성
		NDebug.Log("Defense BuildCnt = " + dataAck.BuildCnt);
		int nSimTotalBuildCnt = 0;
		for (int i = 0; i < dataAck.BuildCnt; i++) {
			PROTOCOL.COMMON.TARGET_QUEST_BUILD_INFO buildInfo = packet.GetPacket<PROTOCOL.COMMON.TARGET_QUEST_BUILD_INFO>();
            // Buildings are owned by -1 and pass the record's i32HpLevel as the last numeric
            // argument, where the siege entries pass the building level.
            sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, -1, 
				buildInfo.i64IDX, (short)buildInfo.i16Cell_X, (short)buildInfo.i16Cell_Y,
				buildInfo.i32BuildKind, buildInfo.i32Level, (byte)buildInfo.i8BuildStatus, buildInfo.i32CollectCnt,
                buildInfo.i32SubKind, buildInfo.i32HpLevel, false));
            nSimTotalBuildCnt += buildInfo.i32CollectCnt;
        }
		
		// 공성 퀘스트는 수비유닛만 처리한다. 공성자 유닛은 실시간으로 들어온다.
		List<Simulator.CAMPUNIT_INFO> camplist = new List<Simulator.CAMPUNIT_INFO>();

		// Packet units pass the same table and EnterDefense filter as siege; a record with count 3
		// yields three SimUnitInfo messages of count 1 and three camp entries with rate 1 tied to
		// the record's i16BUID.
		for (int i = 0; i < dataAck.UnitCnt; i++) {
			PROTOCOL.COMMON.TARGET_UNIT_INFO unitInfo = packet.GetPacket<PROTOCOL.COMMON.TARGET_UNIT_INFO>();
			// 공성성공/실패 이후 진입할때 이배열에 이상한값이 들어가서 막아둠.
			NrUnitInfo infoUnit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( unitInfo.i32UnitKind, NrUnitInfoType.SIEGE );
			if( infoUnit == null )
				continue;
			if( infoUnit.EnterDefense == 0 ) {
				continue;
			}
			
			// 수비측은 모두 개별적으로 생성한다.
			for (int k2 = 0; k2 < unitInfo.i32Cnt; k2++) {
                Simulator.SimUnitInfo info = new Simulator.SimUnitInfo(-1, unitInfo.i32UnitKind, unitInfo.i16Level, 1);
                sim.EnqueSyncMessage(info);

                Simulator.CAMPUNIT_INFO camp = new CAMPUNIT_INFO();
                camp.i64rBuildID = unitInfo.i16BUID;
                camp.i32rUnitKind = unitInfo.i32UnitKind;
                camp.i16rRate = 1;
                
                camplist.Add(camp);
			}
		}
        
		// 공성자가 사용할 유닛 정보 넘김
		foreach (CTerritoryUnitGroup obj in NrTSingleton<CTerritory>.Instance.GetUnitList()) {
			if (obj.Count <= 0) {
				continue;
			}
			
			if(obj.GetTreatmentCompleteSec() != 0) {
				continue;
			}

			// 치료중인것은 소환하지 않음
			NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(obj.kind, NrUnitInfoType.SIEGE);
			if( unitInfo == null ) {
				continue;
			}
			
            Simulator.SimUnitInfo info = new Simulator.SimUnitInfo(NrTSingleton<CUser>.Instance.UID, obj.kind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(obj.kind), obj.Count);
            sim.EnqueSyncMessage(info);
		}
		
		// 공성자가 사용할 유닛 정보 넘김
        foreach (CDisposableUnit obj in NrTSingleton<CTerritory>.Instance.GetDisposableUnitList())
        {
            Simulator.SimUnitInfo info = new Simulator.SimUnitInfo(NrTSingleton<CUser>.Instance.UID, obj.m_kind, obj.m_level, 1);
            sim.EnqueSyncMessage(info);
        }

        // As in the siege entries, offence items are queued only when the battle type is SIEGE.
        if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE) {
			// 획득 아이템 목록
			var itemList = NrTSingleton<Inventory>.Instance.GetItems();
            var ospool = new List<SimOffenceItem.OITEM>(itemList.Count);
            foreach (Item operItem in itemList)
            {
                if (operItem.num <= 0)
                    continue;
                ospool.Add(new SimOffenceItem.OITEM(operItem.kind, operItem.level, operItem.num, false));
            }
            simulator.EnqueSyncMessage(new SimOffenceItem(NrTSingleton<CUser>.Instance.UID, ospool));
		}
		
		// The defender is the quest NPC with UID -1; its deploy message gets empty beacon and
		// general lists with the camp list built above, and it gets an item worker with no items.
		BattlePlayer DefensePlayer = battleRoom.GetPlayer(-1);
		if (DefensePlayer == null) {
			NDebug.LogError("Defense Player is null!");
		}
		else {
            List<PROTOCOL.COMMON.BEACON_UNIT_INFO> listBeaconUnitInfo = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();
            Dictionary<long, List<CampUnitData>> CampUnitData = new Dictionary<long, List<CampUnitData>>();
            Dictionary<long, CampGeneralData> CampGeneralData = new Dictionary<long, CampGeneralData>();
            List<Simulator.CAMPGENERAL_INFO> campgenerallist = new List<Simulator.CAMPGENERAL_INFO>();
            sim.EnqueSyncMessage(new SimDeployDefenseUnit(listBeaconUnitInfo, camplist, campgenerallist));

            List<Simulator.ItemWorkerObject> listItemObject = new List<Simulator.ItemWorkerObject>();

            DefensePlayer.set_itemworker(new Simulator.ItemWorker(listItemObject, battleRoom, DefensePlayer));
		}
	}

	/// <summary>
	/// 전장금지팰리스 진입 
	/// </summary>
	private void TEST_BATTLE_ENTER_RTS() {
		// Test RTS battle on ground kind 83 with four AI players and fixed seed 1111; no packet
		// data is read.
		NrTSingleton<CPvproom>.Instance.GroundKind = 83;
        
		NrTSingleton<CPvproom>.Instance.CreatePvpRoom(-9999, NrTSingleton<CUser>.Instance.UID, 
                NrTSingleton<CUser>.Instance.CharName, 1, 1, 1, 1, 1, 83);

        Simulator.Simulator sim = new Simulator.Simulator(false, false);

		battleRoom = sim.battleRoom;
		sim.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);
		sim.EnqueSyncMessage(new SimInitData(GameDef.SIMULATOR_SYNC, GameDef.SIMULATOR_UPDATETIME,
			(short)NrTSingleton<CPvproom>.Instance.GroundKind, 0, 0, 3, true,
			1111, NrTSingleton<CPvproom>.Instance.Get_Rice, 0, NrTSingleton<CUser>.Instance.UID, false,
			NrTSingleton<CPvproom>.Instance.BattleType, GameDef.PLAYTIME_SEC_PVP,
			 -10000, string.Empty, 0, 0, false));

		sim.skipSync = true;

        simulator = sim;
		battleRoom = sim.battleRoom;
		
		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.Instance.SetBattleRoom(battleRoom);
		
		battleRoom.PvPMapIndex = (short)NrTSingleton<CPvproom>.Instance.GroundKind;

		// PvP User 추가
		for (int i = 0; i < 4; i++) {
			string nickname = string.Format("NPC {0}", i + 1);
			// AI players get UIDs -2 to -5 and teams 1 to 4: i = 0 gives UID -2, team 1, name NPC
			// 1 and gold 100000.
			sim.EnqueSyncMessage(new SimAddPlayer(-2 - i, nickname, 1, 1, 1, i + 1, 1, "performanceAi", -1, null, 100000, 0f));
		}
		// PvP NPC 추가
		sim.EnqueSyncMessage(new SimAddPlayer(-1, string.Empty, 1, 1, 1, 10, 1, string.Empty, -1, null, 0, 0f));
		sim.EnqueSyncMessage(new SimMsgAfterSetting(-1));

		//팰리스
		int[] posIndex = new int[5] {0,0,0,0,0};
		NrPvpPalace team_palace = null;
		team_palace = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetPalace(NrTSingleton<CPvproom>.Instance.GroundKind);
		NrPvpPalace team_farm = null;
		team_farm = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetFarm(NrTSingleton<CPvproom>.Instance.GroundKind);
		NrPvpPalace team_ba = null;
		team_ba = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetBarrack(NrTSingleton<CPvproom>.Instance.GroundKind);
		NrPvpPalace team_tower = null;
		team_tower = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetTower(NrTSingleton<CPvproom>.Instance.GroundKind);
		NrPvpPalace team_mill = null;
		team_mill = NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.GetMill(NrTSingleton<CPvproom>.Instance.GroundKind);

		if(team_palace == null )
		{
			Debug.LogWarning("team_palace == null");
			return;
		}

        battleRoom.SetRandPalacePos(ref posIndex[0], ref posIndex[1], ref posIndex[2], ref posIndex[3], team_palace.GetPalacePosCnt());
				
		// Each of the four players gets base buildings at index i of each layout, so every layout
		// needs at least four positions.
		for (int i = 0; i < 4; i++)
		{
			if( team_palace != null) {
				sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, -2 - i, 
                    0, (short)team_palace.position_x[i], (short)team_palace.position_y[i], 15, 1, 0, 0,
                    0, 1, true));
			}
			
			if( team_farm != null) {
				sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, -2 - i,
                    0, (short)team_farm.position_x[i], (short)team_farm.position_y[i], 0, 1, 0, 0,
                    0, 1, true));
			}
			
			if( team_ba != null) {
				sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, -2 - i,
                    0, (short)team_ba.position_x[i], (short)team_ba.position_y[i], 10, 1, 0, 0,
                    0, 1, true));
			}
			
			if( team_tower != null) {
				sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, -2 - i, 
                    0, (short)team_tower.position_x[i], (short)team_tower.position_y[i], 998, 1,
                    0, 0, 0, 1, true));
			}
			
			if( team_mill != null) {
				sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, -2 - i,
                    0, (short)team_mill.position_x[i], (short)team_mill.position_y[i], 46, 1,
                    0, 0, 0, 1, true));
			}
        }

        NrBuildingInfo riceInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(1025, battleRoom.Type);
        if (riceInfo != null)
        {
            sim.EnqueSyncMessage(new SimAddRice(riceInfo.SizeX, riceInfo.Kind, 1));
        }

        // A performance debug message with battleTest_time goes to the logic queue, not the sync
        // queue.
        sim.EnqueLogicMessage(new SimPerformanceDbg(GlobalFunc.battleTest_time));
    }

    private static void Usemap_Setting() {
        // Only usemap rooms get the UseMap_Setting message; LoadScene calls this after the viewer
        // is set up.
        if (battleRoom.Type != SimBattleRoom.eType.USEMAP) {
            return;
        }

        simulator.EnqueSyncMessage(new UseMap_Setting(-1));
    }

    private static void Usemap_LoadNdt(string usemapName)
    {
        bool isLoadPack = true;  

        // Every table file shares one prefix: usemap name foo gives ndt/usemap/foo/foo_ followed
        // by the file name, such as foo_unitinfo.txt.
        string ndtUsemapPath = string.Format("ndt/usemap/{0}/{0}_", usemapName);

        //unitinfo
        string path = string.Empty;
        // Each table's info type is switched to USEMAP right before its file is loaded, and
        // Usemap_ReleaseNdt switches them back to their defaults afterwards.
        NrTSingleton<BaseTable.TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.USEMAP;
        path = TsLoader.GetDataFilePath(ndtUsemapPath + "unitinfo.txt", isLoadPack);
        NDataGenericLoader.Load(path, NrTSingleton<BaseTable.TableUnitInfo>.Instance, () => new BaseTable.NrUnitInfo(), isLoadPack);

        //buildinginfo
        NrTSingleton<BaseTable.TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.USEMAP;
        path = TsLoader.GetDataFilePath(ndtUsemapPath + "buildinginfo.txt", isLoadPack);
        NDataGenericLoader.Load(path, NrTSingleton<BaseTable.TableBuildingInfo>.Instance, () => new BaseTable.NrBuildingInfo(), isLoadPack);

        //battlepriority
        NrTSingleton<BaseTable.TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        path = TsLoader.GetDataFilePath(ndtUsemapPath + "battlepriority.txt", isLoadPack);
        NDataGenericLoader.Load(path, NrTSingleton<BaseTable.TableBattlePriority>.Instance,() => new BaseTable.NrBattlePriorityInfo(), isLoadPack);

        //damageweight
        NrTSingleton<BaseTable.TableDamageWeight>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);        
        path = TsLoader.GetDataFilePath(ndtUsemapPath + "damageweight.txt", isLoadPack);
        NDataGenericLoader.Load(path, NrTSingleton<BaseTable.TableDamageWeight>.Instance, () => new BaseTable.NrDamageWeightInfo(), isLoadPack);

        // magicinfo
        NrTSingleton<BaseTable.TableMagicInfo>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        path = TsLoader.GetDataFilePath(ndtUsemapPath + "magic.txt", isLoadPack);
        NDataGenericLoader.Load(path, NrTSingleton<BaseTable.TableMagicInfo>.Instance, () => new BaseTable.NrMagicInfo(), isLoadPack);

        // building
        NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        path = TsLoader.GetDataFilePath(ndtUsemapPath + "building.txt", isLoadPack);
        NDataGenericLoader.Load(path, NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance, () => new BaseTable.NrPvpBuilding(), isLoadPack);

        // makeunit
        NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        path = TsLoader.GetDataFilePath(ndtUsemapPath + "unit.txt", isLoadPack);
        NDataGenericLoader.Load(path, NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance, () => new BaseTable.NrPvPMakeUnitInfo(), isLoadPack);

        // general
        NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        path = TsLoader.GetDataFilePath(ndtUsemapPath + "general.txt", isLoadPack);
        NDataGenericLoader.Load(path, NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance, () => new BaseTable.NrPvpGeneralUnitInfo(), isLoadPack);

        // tech
        NrTSingleton<BaseTable.TablePvpTech>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        path = TsLoader.GetDataFilePath(ndtUsemapPath + "tech.txt", isLoadPack);
        NDataGenericLoader.Load(path, NrTSingleton<BaseTable.TablePvpTech>.Instance, () => new BaseTable.NrPvpTech(), isLoadPack);

        // player setting
        path = TsLoader.GetDataFilePath(ndtUsemapPath + "playersetting.txt", isLoadPack);
        // The player setting table has no info type switch and is loaded directly.
        NDataGenericLoader.Load(path, NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance, () => new BaseTable.NrTableUsemapPlayerSetting(), isLoadPack);

        // usemapdata.json
        string usemapCtrlStr = string.Format( "{0}/ndt/usemap/{1}/{1}_usemapdata.json", TsLoader.localRoot, usemapName);
        // The control JSON is read from TsLoader.localRoot rather than through GetDataFilePath,
        // with MD5 enabled on the reader, and its text is handed to the usemap control table.
        NDataReader ndataReader = new NDataReader();
        ndataReader.UseMD5 = true;
        NrTSingleton<BaseTable.TableUsemapControl>.Instance.SetUsemapContext(ndataReader.GetFileString(usemapCtrlStr));
    }

    public static void Usemap_ReleaseNdt()
    {
        //unitinfo
        NrTSingleton<BaseTable.TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.USEMAP;
        // Each table is switched to its USEMAP type right before Release, and the defaults are
        // restored at the end. Called from OnExit and again before every usemap load.
        NrTSingleton<BaseTable.TableUnitInfo>.Instance.Release();

        //buildinginfo
        NrTSingleton<BaseTable.TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.USEMAP;
        NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Release();

        //battlepriority
        NrTSingleton<BaseTable.TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        NrTSingleton<BaseTable.TableBattlePriority>.Instance.Release();

        //damageweight
        NrTSingleton<BaseTable.TableDamageWeight>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        NrTSingleton<BaseTable.TableDamageWeight>.Instance.Release();

        // building
        NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Release();

        // makeunit
        NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Release();

        // general
        NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.Release();

        // tech
        NrTSingleton<BaseTable.TablePvpTech>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        NrTSingleton<BaseTable.TablePvpTech>.Instance.Release();

        // magicinfo
        NrTSingleton<BaseTable.TableMagicInfo>.Instance.SetInfoType(GameDef.eBattleType.USEMAP);
        NrTSingleton<BaseTable.TableMagicInfo>.Instance.Release();

        // player setting
        NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.Release();

        // usemapcontroldata.json
        NrTSingleton<BaseTable.TableUsemapControl>.Instance.SetUsemapContext(string.Empty);

        // After releasing, each table is pointed back at its default set: RTS for unit info,
        // SIEGE for the others.
        NrTSingleton<BaseTable.TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.RTS;
        NrTSingleton<BaseTable.TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.SIEGE;

        //battlepriority
        NrTSingleton<BaseTable.TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);

        //damageweight
        NrTSingleton<BaseTable.TableDamageWeight>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);

        //building
        NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);

        // makeunit
        NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);

        //general
        NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);

        //tech
        NrTSingleton<BaseTable.TablePvpTech>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);

        // magic
        NrTSingleton<BaseTable.TableMagicInfo>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);
    }

    public static void USEMAP_ENTER() {
        NDebug.Log("- USEMAP_ENTER -");
        PROTOCOL.NkDeserializePacket packet = GlobalFunc.battle_packet;
        
        // Battle data comes from the networked notification when one is cached, else from the CPU
        // reply; with neither, the five-slot array stays as created and the seed and ground kind
        // stay 0.
        bool isCPUBattle = false;
        int groundMapKind = 0;
        int randSeed = 0;
        PROTOCOL.COMMON.PVP_USER_INFO[] userInfos = new PROTOCOL.COMMON.PVP_USER_INFO[5];

        if(GlobalFunc.gs_pvp_users_battleinfo_nfy != null)
        {
            PROTOCOL.GAME.GS_PVP_USERS_BATTLEINFO_NFY battleInfoNfy = GlobalFunc.gs_pvp_users_battleinfo_nfy;
            groundMapKind = battleInfoNfy.GroundMapKind;
            randSeed = battleInfoNfy.i32RandSeed;
            userInfos = battleInfoNfy.UserInfos;
        }
        else if (GlobalFunc.gs_pvp_cpubattle_ack != null)
        {
            PROTOCOL.GAME.GS_PVP_CPUBATTLE_ACK battleInfoAck = GlobalFunc.gs_pvp_cpubattle_ack;
            isCPUBattle = true;
            groundMapKind = battleInfoAck.GroundMapKind;
            randSeed = battleInfoAck.i32RandSeed;
            userInfos = battleInfoAck.UserInfos;

            // In CPU battles the local user's reinforcement entries are overwritten in order from
            // the MyInfoManager list, starting at index 0.
            for (int i = 0; i < userInfos.Length; i++)
            {
                if (userInfos[i].UID == NrTSingleton<CUser>.Instance.UID)
                {
                    int j = 0;
                    foreach (Simulator.PVP_REINFORCEMENT_INFO info in NrTSingleton<MyInfoManager>.Instance.GetInfoList().Values)
                    {
                        userInfos[i].Reinforcmentinfo[j] = info;
                        j++;
                    }
                }
            }
        }

        Simulator.Simulator sim = new Simulator.Simulator(false, false);

        // The usemap unique is the ground kind modulo 1000000: 1000012 gives 12. It selects the
        // control row whose file name and map kind drive the rest of the setup.
        int usemapUnique = (groundMapKind % 1000000);
        BaseTable.NrTableUsemapControl usemapControl = NrTSingleton<BaseTable.TableUsemapControl>.Instance.Get( usemapUnique );
        // Tables are released before loading, so each usemap battle starts from fresh usemap data.
        Usemap_ReleaseNdt();
        Usemap_LoadNdt(usemapControl.fileName);

        sim.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);

        // The init data takes the map kind from the control row, the map index from the unique and
        // the full ground kind as text.
        sim.EnqueSyncMessage(new SimInitData(GameDef.SIMULATOR_SYNC, GameDef.SIMULATOR_UPDATETIME,
			(short) usemapControl.mapKind, (short) usemapUnique,
			GlobalFunc.init_rid, 7, isCPUBattle, randSeed, 0, 0, GlobalFunc.init_cuid, false,
			(byte)GameDef.E_PVP_BattleType.eUseMapBattle, GameDef.PLAYTIME_SEC_PVP,
			-10000, groundMapKind.ToString(), 0, 0, NrTSingleton<CUser>.Instance.HashLogWrite));
        
        // Only the CPU path skips sync; the networked path keeps it.
        sim.skipSync = isCPUBattle;

        // GroundKind holds the control row's map kind, not the ground kind sent by the server.
        NrTSingleton<CPvproom>.Instance.GroundKind = usemapControl.mapKind;
        simulator = sim;
		battleRoom = sim.battleRoom;

		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.Instance.SetBattleRoom(battleRoom);
        
        battleRoom.PvPMapIndex = (short)usemapUnique;

        List<BaseTable.NrTableUsemapPlayerSetting> PlayerSettingList = NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.GetPlayerSettingList();
        // Players follow the player setting list rather than the server slots; index i reads both
        // lists, so the server array needs an entry for every PC setting.
        for (int i = 0; i < PlayerSettingList.Count; ++i) {

            //User player
            if (PlayerSettingList[i].playerType == BattlePlayer.eType.PC) {
                // PC slots: a positive UID becomes a human player with clamped reinforcements, a
                // negative UID a CPU with UID -(i+2), and anything else an EMPTY player with UID
                // -(i+2); slot 1 therefore uses -3.
                if (userInfos[i].IsSlotInPlayer && userInfos[i].UID > 0)
                {
                    List<Simulator.PVP_REINFORCEMENT_INFO> rlist = new List<Simulator.PVP_REINFORCEMENT_INFO>();
                    for (int j = 0; j < 50; j++)
                    {
                        if (userInfos[i].Reinforcmentinfo[j].Kind < 0)
                        {
                            continue;
                        }
                        var reinforcement = userInfos[i].Reinforcmentinfo[j];

                        int nMaxLv = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(reinforcement.Kind, NrUnitInfoType.RTS);
                        if (reinforcement.Level >= nMaxLv)
                        {
                            reinforcement.Level = (int)nMaxLv;
                            reinforcement.Exp = 0;
                        }

                        rlist.Add(reinforcement);
                    }

                    sim.EnqueSyncMessage(new SimAddPlayer(userInfos[i].UID, TKString.NEWString(userInfos[i].NickName), 1, 0, 0,
                        PlayerSettingList[i].groupID, (int) PlayerSettingList[i].nation, "NONE", -1, rlist, 0, 0f) );
                }
				else if( userInfos[i].IsSlotInPlayer && userInfos[i].UID < 0 ) {
                    string cpuName = ValtaNix.NTextManager.Instance.GetText("usemap", PlayerSettingList[i].cpuName, string.Empty);
					sim.EnqueSyncMessage(new SimAddPlayer(-(i+2), cpuName, 1, 1, 0,
                        PlayerSettingList[i].groupID, (int) PlayerSettingList[i].nation, "NONE", -1, null, 0, 0f) );
				} else {
					// 빈슬롯
					sim.EnqueSyncMessage(new SimAddPlayer(-(i+2), "EMPTY", 1, 3, 0,
                        PlayerSettingList[i].groupID, (int) PlayerSettingList[i].nation, "NONE", -1, null, 0, 0f) );
				}
			} else {
                // Non-PC slots become CPU players with UID -(i+2) when out of range, not in play,
                // UID 0 or typed NPC; every other non-PC slot is added with UID -1.
                if (userInfos.Length <= i || !userInfos[i].IsSlotInPlayer || userInfos[i].UID == 0 || PlayerSettingList[i].playerType == BattlePlayer.eType.NPC)
                {
                    // 빈슬롯 또는 CPU
                    string cpuName = ValtaNix.NTextManager.Instance.GetText("usemap", PlayerSettingList[i].cpuName, string.Empty);
                    sim.EnqueSyncMessage(new SimAddPlayer(-(i + 2), cpuName, 1, 1, 0,
                            PlayerSettingList[i].groupID, (int)PlayerSettingList[i].nation, "NONE", -1, null, 0, 0f));
                }
                else
                {
                    // CPU or PLAYER(FREE) 플레이어 타입이
                    string cpuName = ValtaNix.NTextManager.Instance.GetText("usemap", PlayerSettingList[i].cpuName, string.Empty);
                    sim.EnqueSyncMessage(new SimAddPlayer(-1, cpuName, 1, 2, 0,
                        PlayerSettingList[i].groupID, (int) PlayerSettingList[i].nation, "NONE", -1, null, 0, 0f));
                }
            }
        }

		// PvP 승리에 대한 초기 점수 설정 - 승패는 여기서 정하지 않는다.
		sim.EnqueSyncMessage(new SimInitScore(0, 0));

		// The setting-complete message goes last, after every player and the score.
		sim.EnqueSyncMessage(new SimMsgAfterSetting(-1));
	}

    public enum eResultType
    {
        RT_NONE = 0,
        RT_NORMAL = 1,
        RT_OBSERVE = 2,
        RT_MAX = 3,
    }

}

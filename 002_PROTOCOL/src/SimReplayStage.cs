/*
 * Runs a siege replay as a stage: it loads replay data from a URL, a local file or a default file,
 * builds a simulator and battle room from it, loads the map scene and then plays the recorded
 * battle frame by frame. OnEnter queues the load coroutines in order, and the later ones read
 * state the earlier ones leave behind. DownloadReplay sets rdata, simulator and battleRoom,
 * LoadScene needs all three, and LoadComplete starts playback. After that,
 * OnUpdateAfterStagePrework advances the simulator until the battle ends. OnExit tears down the
 * views, the simulator and the static battle room reference.
 */
using System.Collections;
using Teldetec.Framework.Stage;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Text;

public class SimReplayStage : AStage
{
    public SimReplayStage()
    {
        replayURL = string.Empty;
        isReplayLoaded = false;
    }

    public SimReplayStage(string replayURL)
    {
        this.replayURL = replayURL;
        isReplayLoaded = false;
    }

    /// <summary>
    /// Leaves isReplayLoaded at its field default of false, so the first entry still loads the
    /// replay.
    /// </summary>
    public SimReplayStage(string replayURL, bool isLoadFromFile)
    {
        this.replayURL = replayURL;
        this.isLoadFromFile = isLoadFromFile;
    }

    //--------------------
    public override Scene.Type SceneType()
    {
        return Scene.Type.REPLAY;
    }

    //--------------------
    public override void OnPrepareSceneChange()
    {
        // Resets the per-run state so that re-entering the same stage instance replays the battle
        // from the start and can show the end notice again.
        elapsed = 0f;
        isEndGameProcessed = false;

        // UI 정리
        UIFormManager.Instance.CloseUIFormAll();

        // Reads plunder_result_info, so set_plunder_result_info must be called before the scene
        // change if the loading panel is to show names and a date.
        OpenLoadingPanel();

        // 지형맵 객체 정리
        NrTSingleton<TerritoryMap>.Instance.Initialize();

        // 기타 다양한 객체 정리
        TObjectManager.Clear();
    }

    public override void OnEnter()
    {
        // Replay Download
        NrTSingleton<CUser>.Instance.ReplayMode = CUser.eReplayMode.RM_SIEGE;

        StartTaskSerial(LoadUI());
        
        // DownloadReplay fills rdata, simulator and battleRoom, and LoadScene and LoadComplete
        // dereference them, so DownloadReplay must stay ahead of those two in this queue.
        StartTaskSerial(DownloadReplay());

        StartTaskSerial(LoadScene());
        StartTaskSerial(PlayBGM());
        StartTaskSerial(CommonStageProc.MemoryCleaning());
        StartTaskSerial(LoadComplete());

        Time.timeScale = 1f;

        // 멀티터치 체크용
        Input.multiTouchEnabled = true;
        NDebug.Log("multiTouchEnabled : {0}", Input.multiTouchEnabled);

        NDebug.Log("OnEnter ReplayStage");
    }

    //--------------------
    public override void OnExit()
    {
        // simulator stays null when DownloadReplay bails out before constructing it, for example
        // after a download error, so it is checked here and again below.
        if (simulator != null)
        {
            simulator.FrameHashLogger.Finish();
        }

        AC.Instance.ClearAll();
        
        Time.timeScale = 1f;
        NDebug.Log("OnExit ReplayStage");

        UIFormManager.Instance.CloseUIForm<ReplayFirstDlg>();

        // 객체 정리
        InstantObjectManager.RemoveAll();
        NrTSingleton<BulletViewManager>.Instance.RemoveAllActiveBullet();

        BattleRoomViewer.Release();

        NavMeshPlus.Plugin.NavGridMain.GetService().ClearNavAgent();
        TObjectManager.Clear_AllObject();
        if (simulator != null)
        {
            simulator.ResetSimulator();
        }

        // 지형맵 객체 정리
        NrTSingleton<TerritoryMap>.Instance.GridCellClear();
        // Clears the static room reference that DownloadReplay set and that LoadComplete read, so
        // a later stage does not see this replay's room.
        SimBattleStage.battleRoom = null;

        NrTSingleton<CUser>.Instance.ReplayMode = CUser.eReplayMode.RM_NONE;

        MonoBehaviourSingleTon<TMoatManager>.Instance.Release();
    }

    //--------------------
    protected override void OnUpdateAfterStagePrework()
    {
        elapsed += Time.deltaTime;

        TObjectManager.UpdateObjects();

        // The end is handled only once. After that, the simulator is no longer stepped, while
        // objects and the FPS counter keep updating.
        if ( false == isEndGameProcessed )
        {
            if (simulator.isEndSim || battleRoom.IsEndGame)
            {
                isEndGameProcessed = true;

                simulator.FrameHashLogger.Finish();
                // Restores normal speed so the end dialog and any later stage don't run at an
                // accelerated timeScale.
                set_replay_speed(1f);

                ReplayNoticeDlg dlg = UIFormManager.Instance.GetUIForm<ReplayNoticeDlg>("ReplayNotice_New2");
                dlg.OnReplay_End();

            }
        }

        if (!isEndGameProcessed)
        {
            // Time.deltaTime is already scaled by Time.timeScale, so set_replay_speed(2f) makes
            // each call advance the simulation by twice the real elapsed time.
            simulator.Update(Time.deltaTime);
        }

        GlobalFunc.UpdateFps();

    }

    //--------------------
    IEnumerator LoadScene()
    {
        yield return null;

        // 씬교체요청
        Scene.ChangeSceneType(SceneType());

        // 공성맵 로드
        var info = NrTSingleton<TableGroundInfo>.Instance.Get(battleRoom.MapUnique);
        var territoryname = string.Empty;
        if (info != null)
        {
            territoryname = info.SCENE_NAME;
        }

        NDebug.Log("MapUniq = " + battleRoom.MapUnique);
        // Map uniques at or above the base ID name a monster scene instead of the table entry. For
        // example, 10000 loads "monster1" and 10005 loads "monster6".
        var monMapBaseNo = 10000;
        if (battleRoom.MapUnique >= monMapBaseNo)
        {
            territoryname = string.Format("monster{0}", battleRoom.MapUnique - (monMapBaseNo -1));
        }

        TsLoaderManager.Instance.Load_Scene(territoryname);
        // Polls each frame until the loader clears its async flag. The nav grid lookup below
        // depends on the new scene being present.
        while (TsLoaderManager.Instance.SceneAsyncStart)
        {
            NDebug.Log("LoadingLevel");

            yield return null;
        }

        // 길찾기 정보 로드
        var pathFinderGO = GameObject.Find("@NavGridPathFind");
        if (pathFinderGO != null)
        {
            var pathFinder = pathFinderGO.GetComponent<NavGridPathFinder>();
            pathFinder.gridCells.useOverWallDetour = false;
        }

        var rpMain = new RoadPointSystem.RoadPointMain();
        rpMain.InitRoadPointClient();
        // A blank scene has no nav grid: the map is read from its tile file, as the server reads it.
        if (pathFinderGO != null)
            battleRoom.LoadMap( NavMeshPlus.Plugin.NavGridMain.GetService(), rpMain);
        else
            battleRoom.LoadMap4Server(battleRoom.MapUnique);


        // rdata must already hold the deserialized replay, and battleRoom must have its map
        // loaded, before the simulator takes the replay data.
        simulator.InitReplayData(rdata);

        // 성벽 해제
        NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryname);

        yield return null;

        NDebug.Log("Scene Load Complete");
    }

    //--------------------
    private IEnumerator LoadUI()
    {
        yield return null;
    }

    //--------------------
    private IEnumerator InitializeUI()
    {
        yield return null;

        GlobalFunc.InitFpsUI();

        NDebug.Log("InitializeUI");
    }

    //--------------------
    private IEnumerator LoadComplete()
    {
        yield return null;

        if (isLoadFromFile)
        {
            var MainCam = GlobalFunc.GetCamera();
            // Only replays opened from a file get this fixed camera height. URL and default
            // replays keep the camera as the scene set it.
            MainCam.SetHeight(150);
        }

        set_replay_speed(1f);

        if( GlobalFunc.battle_mode == "siege_test" )
        {
            // The debug end time is the simulator's wait time plus the recorded play time. A wait
            // of 3 and a playTime of 120 give 123. Frame hash logging is turned off for this mode.
            int endTime = (int)(simulator.GetWaitTime()) + rdata.playTime;
            simulator.battleRoom.DbgPerformance(endTime);
            simulator.FrameHashLogger.active = false;
        }

        simulator.StartClientReplay();

        BattleRoomViewer.Instance.ShowGoldBox();

        UIFormManager.Instance.CloseUIForm<ReplayFirstDlg>();
        ReplayNoticeDlg dlg = UIFormManager.Instance.OpenUIForm<ReplayNoticeDlg>("ReplayNotice_New2");
        dlg.set_stage( this );
        dlg.OnReplay_Start();

        // 맵 기호 (GM 버튼) 설정
        GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);

        // 해자 클리어 및 추가
        MonoBehaviourSingleTon<TMoatManager>.Instance.ClearMoatList();

        // Uses the static room reference assigned in DownloadReplay. Each defense unit whose kind
        // is a moat registers its viewer, and TMoatManager.Initialize then runs after every moat
        // has been added.
        Simulator.BattlePlayer DefensePlayer = SimBattleStage.battleRoom.GetDefensePlayer();
        if ( DefensePlayer != null )
        {
            List<Simulator.BattleUnit> UnitList = DefensePlayer.GetUnitList();
            for ( int i = 0; i < UnitList.Count; i++)
            {
                if ( GameDef.IsMoat(UnitList[i].Kind) == false )
                    continue;

                UnitList[i].simViewer.AddMoatList();
            }
        }

        // The first listed player is shown as attacker and the second as defender. A missing
        // player keeps "N/A".
        string attacker = "N/A";
        string defender = "N/A";        
        List<Simulator.BattlePlayer> _playerList = SimBattleStage.battleRoom.GetPlayerList();

        if( _playerList != null )
        {
            if (_playerList.Count > 0 )
                attacker = _playerList[0].NickName;
            if (_playerList.Count > 1)
                defender = _playerList[1].NickName;
        }

        dlg.Set_AttackerDefenderName( attacker , defender );

        MonoBehaviourSingleTon<TMoatManager>.Instance.Initialize();

        NDebug.Log("LoadComplete()");
    }

    private IEnumerator DownloadReplay()
    {
        var errorString = string.Empty;
        var jsonContent = string.Empty;

        // With no URL, the default "replay.json" is loaded on every entry, whatever isReplayLoaded
        // says.
        if (string.IsNullOrEmpty(replayURL))
        {
            errorString = Simulator.Simulator.LoadReplay(false, "replay.json", ref rdata);
        }
        else if (!isReplayLoaded)
        {
            // Once a replay has loaded, re-entering skips the download, reuses rdata and
            // rebuilds the simulator and room below.

            if (isLoadFromFile)
            {
                if (TsPlatform.IsEditor)
                    errorString = Simulator.Simulator.LoadReplayFromMD5(false, replayURL, ref rdata);
                else
                    errorString = Simulator.Simulator.LoadReplayFromMD5(false, replayURL, ref rdata);

            }
            else
            {
                // A WWW that throws on construction sends the player back to TerritoryStage at
                // once, skipping the common error path below.
                WWW www = null;
                try
                {
                    www = new WWW(replayURL);
                }
                catch (System.Exception e)
                {
                    NDebug.LogWarning("Not found URL : {0}", e.Message);
                    StageSystem.ReserveMoveStage(new TerritoryStage());
                    yield break;
                }

                Debug.Log(replayURL);
                yield return www;
                // If the request isn't done after the yield, the coroutine ends without setting an
                // error or building a simulator.
                if (www.isDone)
                {
                    if (string.IsNullOrEmpty(www.error))
                    {
                        try
                        {
                            using (var stmZip = GlobalFunc.UnZipToStream(www.bytes)){
                                StringBuilder sb = new StringBuilder();
                                if (stmZip == null)
                                {
                                    errorString ="Fail! Replay Unzip";
                                }
                                else
                                {
                                    stmZip.Position = 0;
                                    using (var sr = new StreamReader(stmZip))
                                    {
                                        jsonContent = sr.ReadToEnd();
                                    }
                                }
                                // Runs even when unzipping failed, with empty jsonContent. A
                                // non-empty message from the deserializer replaces any earlier
                                // error string.
                                rdata = Simulator.Simulator.DeserializeReply(false, jsonContent, sb);
                                if (sb.Length > 0)
                                {
                                    errorString = sb.ToString();
                                }
                            }
                        }
                        catch (System.Exception ee)
                        {
                            // Any exception from unzipping or parsing becomes the error string, so
                            // it ends in the same move back to TerritoryStage as other load
                            // failures.
                            errorString = ee.ToString();
                        }

                    }
                    else
                    {
                        errorString = www.error;
                    }
                }
                else
                {
                    yield break;
                }
                
            }
        }

        // Every load failure logs and reserves a move to TerritoryStage, and ends here before any
        // simulator state is built.
        if (!string.IsNullOrEmpty(errorString))
        {
            NDebug.LogError("Fail. {0}", errorString); // 재생하기 위해 필요한 데이터를 찾지 못했습니다.
            StageSystem.ReserveMoveStage(new TerritoryStage());
            yield break;
        }

        isReplayLoaded = true;
        Debug.Log(string.Format("Replay Donwload Complete {0}", replayURL));

        // A fresh simulator and room are built on every entry, including re-entries that reused
        // the already loaded rdata.
        simulator = new Simulator.Simulator(false, true);
        simulator.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);
        simulator.InitBattleRoomWithReplayData(rdata);
        
        if (simulator.FrameHashLogger.active)
        {
            var replayFilePath = string.Format("{0}/replay_s.json", UnityEngine.Application.persistentDataPath);
            // jsonContent holds text only when the replay came through the download branch. For
            // file or default loads, an empty string is written.
            File.WriteAllText(replayFilePath, jsonContent, System.Text.Encoding.UTF8);
        }        

        battleRoom = simulator.battleRoom;
        // Published on SimBattleStage as a static so that other code, including LoadComplete here,
        // reaches the same room. OnExit sets it back to null.
        SimBattleStage.battleRoom = battleRoom;

        // Init local variables
        BattleRoomViewer.Release();
        BattleRoomViewer.Create();

        BattleRoomViewer.Instance.SetBattleRoom(battleRoom);
        
        // Fog is turned on only for SIEGE rooms and off for every other battle type, and only when
        // a FOWSystem exists.
        if (FOWSystem.instance != null)
        {
            if (battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.SIEGE)
            {
                FOWSystem.instance.activateFog = true;
            }
            else
            {
                FOWSystem.instance.activateFog = false;
            }
        }
    }

    //--------------------
    private IEnumerator PlayBGM()
    {
        yield return null;

        AudioManager.Instance.PlayBGMSet("siege_battle", false);
    }

    //--------------------------------------------------------------------------------------
    #region ReplayFirstDlg Workaround

    public void OpenLoadingPanel()
    {
        var replayFirstDlg = UIFormManager.Instance.OpenUIForm<ReplayFirstDlg>("ReplayFirst_New3");
        Debug.Log("ReplayFirst_New");

        string szAttacker_ID = string.Empty;
        string szDefender_ID = string.Empty;
        string szAttacker_Guild = string.Empty;
        string szDefender_Guild = string.Empty;

        

        if ( get_plunder_result_info() == null )
        {
            szAttacker_ID = "N/A";
            szDefender_ID = "N/A";
            szAttacker_Guild = "N/A";
            szDefender_Guild = "N/A";

            // With no plunder info, the date comes from GetDueDay(0) alone. The other branch
            // subtracts the info's AttackTime from that value first.
            System.DateTime res = PublicMethod.GetDueDate(PublicMethod.GetDueDay(0));

            replayFirstDlg.set_data(res, szAttacker_ID, szDefender_ID, szAttacker_Guild, szDefender_Guild);
        }
        else
        {

            // TKString.NEWString converts each protocol field before it is passed to the dialog.
            szAttacker_ID = TKString.NEWString(get_plunder_result_info().szID_Attack);
            szDefender_ID = TKString.NEWString(get_plunder_result_info().szID_Defense);
            szAttacker_Guild = TKString.NEWString(get_plunder_result_info().szGuildName_attack);
            szDefender_Guild = TKString.NEWString(get_plunder_result_info().szGuildName_defense);
            System.DateTime res = PublicMethod.GetDueDate(PublicMethod.GetDueDay(0) - get_plunder_result_info().AttackTime);

            replayFirstDlg.set_data(res, szAttacker_ID, szDefender_ID, szAttacker_Guild, szDefender_Guild);
        }
    }


    /// <summary>
    /// Sets Unity's global Time.timeScale, so the speed affects everything scaled by it, not only
    /// the simulator. OnExit and the end handler set it back to 1.
    /// </summary>
    public void set_replay_speed(float speed)
    {
        Time.timeScale = speed;
    }

    public float get_replay_speed()
    {
        return Time.timeScale;
    }


    public void set_plunder_result_info(PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 _plunder_result_info)
    {
        plunder_result_info = _plunder_result_info;
    }

    public PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 get_plunder_result_info()
    {
        return plunder_result_info;
    }

    public float get_replay_playTime()
    {
        // Adds 0.6 to the recorded play time. A playTime of 120 returns 120.6.
        return (float)(rdata.playTime) + 0.6f;
    }

    /// <summary>
    /// Fills the refs from the room's teams: each Offense player overwrites attacker and each
    /// Defense player overwrites defender, so with several players on a side the last one listed
    /// wins. Players or teams that can't be found are skipped, and refs with no match are left as
    /// passed.
    /// </summary>
    public void get_attacker_defender_name( ref string attacker , ref string defender )
    {
        List<long> userIDs = battleRoom.GetAllPlayerUIDList();
        foreach (long uid in userIDs)
        {
            var bp = battleRoom.GetPlayer(uid);
            if (bp == null)
                continue;

            var team = battleRoom.GetTeam(bp.teamID);
            if (team == null)
                continue;

            if (Simulator.BattleTeam.eTeamType.Offense == team.Type)
            {
                attacker = bp.NickName;
            }
            else if (Simulator.BattleTeam.eTeamType.Defense == team.Type)
            {
                defender = bp.NickName;
            }

        }
    }
    #endregion

    //--------------------
    Simulator.Simulator simulator;
    Simulator.SimBattleRoom battleRoom;

    string replayURL = string.Empty;
    /// <summary>
    /// Lives for the lifetime of this stage instance, so a second OnEnter on the same instance
    /// skips the URL or file load.
    /// </summary>
    bool isReplayLoaded;
    bool isLoadFromFile = false;
    float elapsed;
    /// <summary>
    /// Starts as an empty instance, so get_replay_playTime can read playTime before any replay has
    /// loaded.
    /// </summary>
    Simulator.ReplayData rdata = new Simulator.ReplayData();

    PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 plunder_result_info = null;

    bool isEndGameProcessed = false;
}

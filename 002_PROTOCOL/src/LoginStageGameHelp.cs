/*
 * Runs an in-game help demonstration behind the login loading dialog. A per-frame state machine
 * waits for the dialog, then loads data tables and builds a local simulated battle with the
 * current user switched to guest mode. It also starts four asset-bundle pack loads. Once every
 * pack has reported back, it hands control to the scene's GameHelper and ticks the simulator each
 * frame. Update drives State_Update through Idle, DataSetting, LoadingWait, EventSetting and
 * EventUpdate, and SetDataSetting is what leaves Idle. Release tears the battle and caches down,
 * gives back the saved user fields and sets gamehelperRelease, which nothing here sets back, so
 * Update and most entry points return early afterwards.
 */
using UnityEngine;
using System;
using ValtaNix;
using Simulator;
using BaseTable;


/// <summary>
/// Singleton that owns the help's whole lifetime; callers reach it through NrTSingleton and must
/// call Init before Update does anything.
/// </summary>
public class LoginStageGameHelp : NrTSingleton<LoginStageGameHelp> 
{
    /// <summary>
    /// Passed to SimInitData as the player count; SetBattleStage adds the user, four placeholder
    /// players and a neutral player on top of that.
    /// </summary>
    const int TEST_MAX_PLAYER = 4;
    /// <summary>
    /// Matches the four Load_ASync calls in PreLoadPrefab; each pack-level callback adds one to
    /// completeCnt, and State_LoadingWait advances once the count reaches this.
    /// </summary>
    const int CompleteNum = 4;

    float elapsed = 0;

    GameHelper gameHelper = null;

    /// <summary>
    /// Set only at the end of a successful SetBattleStage, so State_EventUpdate ticks nothing if
    /// setup bailed out early.
    /// </summary>
    Simulator.Simulator simulator = null;

    /// <summary>
    /// 리로드 할때만 true
    /// </summary>
    bool gamehelperRelease = false;
    /// <summary>
    /// True once DataSetting has run; it stops SetDataSetting from scheduling a second load and
    /// gates the table, battle and prefab teardown in Release.
    /// </summary>
    bool dataSettingFlag = false;
    /// <summary>
    /// Number of asset packs that have finished loading, compared against CompleteNum.
    /// </summary>
    int completeCnt = 0;
    Camera gameHelpCamera = null;
    /// <summary>
    /// Controller found on "Cam01_Default" by SetCamera; Release uses it to move the camera before
    /// tearing the stage down.
    /// </summary>
    MainCameraController mainCamera = null;

    /// <summary>
    /// Loading dialog that receives the help's text and images; State_DataSetting will not start
    /// loading until this is set.
    /// </summary>
    LoadingNew_FirstDlg viewDlg = null;

    /// <summary>
    /// The logged-in user's values, kept while the help plays as a guest; Release gives them back.
    /// </summary>
    System.Reflection.FieldInfo[] userFields = typeof(CUser).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
    /// <summary>
    /// One value per entry of userFields, in the same order, so Release can write them back by
    /// index; null means nothing is saved.
    /// </summary>
    object[] loginUser = null;

    /// <summary>
    /// Handler for the current state, run once per Update; null until Init, and Update skips a null
    /// handler.
    /// </summary>
    STATE_UPDATE State_Update = null;

    #region override
    /// <summary>
    /// Private, so nothing outside the class can construct a second instance.
    /// </summary>
    private LoginStageGameHelp() { }
    /// <summary>
    /// Does no work and reports success.
    /// </summary>
    public bool Initialize()
    {
        return true;
    }

    /// <summary>
    /// Must run before Update does anything, since State_Update starts out null.
    /// </summary>
    public void Init()
    {
        State_Update = State_Idle;
    }

    /// <summary>
    /// 첫타시 리로드 하기 위해 호출
    /// </summary>
    public void SetDataSetting( long size )
    {
        // Once data is loaded, further calls are ignored so the tables and battle are not rebuilt.
        if (dataSettingFlag == true)
        {
            return;
        }
        // After Release the help never restarts.
        if( gamehelperRelease == true )
        {
            return;
        }
        
        // The size is only logged; it does not affect what gets loaded.
        NDebug.Log("GameHelp DataSize:" + size);

        // Loading itself happens on a later Update, and only once viewDlg has been set.
        State_Update = State_DataSetting;
    }

    /// <summary>
    /// Tears everything down and parks the state machine in Idle; because Release sets
    /// gamehelperRelease, Update will not run even the Idle handler afterwards.
    /// </summary>
    public void SetReleaseSetting( bool setting )
    {
        Release();
        State_Update = State_Idle;
    }

    public void Update()
    {
        // Once released, Update neither accumulates time nor runs a state.
        if( gamehelperRelease == true )
        {
            return;
        }
        
        elapsed += Time.deltaTime;
        if( State_Update != null )
            State_Update();

    }

    public void OnExit()
    {

    }
    #endregion

    #region GameHelpSetting
    /// <summary>
    /// Clears any earlier run's tables and prefab caches first, so a repeated load starts empty. It
    /// then finds the camera and loads tables before SetBattleStage builds the simulated room.
    /// PreLoadPrefab comes last and only starts async loads, so this returns before the packs
    /// arrive and State_LoadingWait does the waiting.
    /// </summary>
    public void DataSetting()
    {
        if( gamehelperRelease == true )
        {
            return;
        }

        NDebug.Log( "- [GameHelp] 로딩 시작 -" );
        // Real time, unaffected by time scale, so the final log shows how many seconds the
        // synchronous part took.
        float startTime = Time.realtimeSinceStartup;

        ReleaseNDT();
        NDebug.Log( "[GameHelp] NDT 초기화" );
        ReleasePrefab();
        NDebug.Log( "[GameHelp] 프리팹 초기화" );
        SetCamera();
        NDebug.Log( "[GameHelp] 카메라 세팅" );
        LoadNDT();
        NDebug.Log( "[GameHelp] NDT 완료" );
        SetBattleStage();
        NDebug.Log( "[GameHelp] 배틀스테이지 완료" );
        PreLoadPrefab();
        NDebug.Log( "[GameHelp] 프리팹 로딩 완료" );


        dataSettingFlag = true;
        NDebug.Log("- [GameHelp] 로딩 완료 - "+(Time.realtimeSinceStartup - startTime));
    }

    /// <summary>
    /// Can be called more than once. A second call finds gameHelper and loginUser already null and
    /// dataSettingFlag false, so it skips those blocks.
    /// </summary>
    public void Release()
    {
        NDebug.Log("[GameHelp] Release");

        // Set first, so Update and the state handlers stop before anything below is destroyed.
        gamehelperRelease = true;

        if( mainCamera != null )
        {
            // Moves the camera to (1000, 1000) before the stage objects go away.
            mainCamera.SetCameraPosForce(1000f, 1000f);
        }

        if( gameHelper != null )
        {
            // The stage is released through the component before the component itself is
            // destroyed.
            gameHelper.ReleaseStage();

            // Destroys only the GameHelper component, not its GameObject, and does so immediately
            // rather than at the end of the frame.
            GameObject.DestroyImmediate(gameHelper);

            gameHelper = null;
        }

        // Tables, battle stage and prefab caches exist only after DataSetting has run, so they are
        // torn down only in that case.
        if( dataSettingFlag == true )
        {
            dataSettingFlag = false;
            NDebug.Log("[GameHelp] 설치도움말 제거");
            ReleaseNDT();
            ReleaseBattleStage();
            ReleasePrefab();

            ReleaseCamera();

            // Collecting managed garbage first drops references to assets, so UnloadUnusedAssets
            // can free more of what the help loaded.
            GC.Collect();
            Resources.UnloadUnusedAssets();

            NDebug.Log("[GameHelp] 설치도움말 제거 완료");
        }
        
        viewDlg = null;

        // Writes back every CUser field captured in SetBattleStage; both loops walk the same
        // userFields array, so index i always pairs a field with its own saved value.
        if( loginUser != null )
        {
            for( int i = 0; i < userFields.Length; i++ )
            {
                userFields[i].SetValue(NrTSingleton<CUser>.Instance, loginUser[i]);
            }
            loginUser = null;
        }
    }

    /// <summary>
    /// Builds the local battle in a fixed order. It first snapshots the user and switches to guest
    /// mode, then creates the PvP room and simulator and queues the init and player messages. Next
    /// it loads the map and connects the GameHelper and dialog. Only then does it start the battle.
    /// If no GameHelper is found, it releases and returns before the battle starts.
    /// </summary>
    public void SetBattleStage()
    {
        //유저 정보 세팅
        loginUser = Array.ConvertAll(userFields, field => field.GetValue(NrTSingleton<CUser>.Instance));
        // Changes the live CUser instance; the snapshot taken just above is what lets Release put
        // the logged-in values back.
        NrTSingleton<CUser>.Instance.SetGuestMode();
        // This -1 flows into room creation, SimInitData and PvPMapIndex below.
        NrTSingleton<CPvproom>.Instance.GroundKind = -1;

        //인게임 데이터 세팅 
        NrTSingleton<CPvproom>.Instance.CreatePvpRoom(-9999,
        NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.CharName,
        (byte)1, (byte)1, (byte)1, (byte)1, 1, -1);


        Simulator.Simulator sim = new Simulator.Simulator(false, false);
        // The room is published here and again after setup, so SimBattleStage.battleRoom points at
        // this simulator's room throughout.
        SimBattleStage.battleRoom = sim.battleRoom;

        GameDef.SetSimulatorFPS(250, 5);

        // Gives the simulator the creators for unit and battle viewers; the other two callbacks
        // are left null.
        sim.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);

        // 최초 블럭 kind를 설정
        // 이후 게임이 시작되기 전까지 한번에 공격할 수 있는 침범영역이 확보됨
        sim.EnqueSyncMessage( new SimInitData(
            GameDef.SIMULATOR_SYNC, GameDef.SIMULATOR_UPDATETIME,
            (short) NrTSingleton<CPvproom>.Instance.GroundKind, 0, 0, 5,
            true, 10000, NrTSingleton<CPvproom>.Instance.Get_Rice, 0, NrTSingleton<CUser>.Instance.UID, false,
            (byte)TEST_MAX_PLAYER, GameDef.PLAYTIME_SEC_PVP, -10000, string.Empty, 0, 0, false) );

        sim.skipSync = true;

        // Static fields are how BattleRoomViewer, ReleaseBattleStage and the map loading below
        // reach this simulator and room.
        SimBattleStage.simulator = sim;
        SimBattleStage.battleRoom = sim.battleRoom;

        // The viewer is created first so that SetBattleRoom has an Instance to bind.
        BattleRoomViewer.CreateForGameHelp();

        BattleRoomViewer.Instance.SetBattleRoom(SimBattleStage.battleRoom);

        {
            // Uses the -1 ground kind set above.
            SimBattleStage.battleRoom.PvPMapIndex = (short)NrTSingleton<CPvproom>.Instance.GroundKind;

            // 유저 추가
            SimBattleStage.simulator.EnqueSyncMessage(new SimAddPlayer(NrTSingleton<CUser>.Instance.UID,
                    NrTSingleton<CUser>.Instance.CharName,
                    1, 0, 0,
                    (int)NrTSingleton<CUser>.Instance.TeamID, 1, "NONE",
                    -1, null, 0, 0f));

            // Adds four placeholder players with negative IDs and empty names on teams 1 to 4; j=0
            // gives ID -2 on team 1 and j=3 gives ID -5 on team 4. The user keeps their own UID
            // and TeamID, and ID -1 goes to the neutral player added next.
            for (int j = 0; j < 4; j++)
            {
                string strNickName = String.Empty;
                SimBattleStage.simulator.EnqueSyncMessage(new SimAddPlayer(-2 - j, strNickName,
                    1, 1, 1,
                    j + 1, 1, "NONE", -1, null, 0, 0f));
            }

            // 유저 추가
            SimBattleStage.simulator.EnqueSyncMessage(new SimAddPlayer(-1, "PlayerNatural",
                    1, 1, 1,
                    10, 1, "NONE", -1, null, 0, 0f));
        }

        // NavMesh 세팅
        GameObject navGrid = GameObject.Find("@NavGridPathFind");
        // The path-finder flag is only touched when the scene has a nav grid.
        if (navGrid != null)
        {
            NavGridPathFinder navGridPath = navGrid.GetComponent<NavGridPathFinder>();
            navGridPath.gridCells.useOverWallDetour = false;    // Simulator쪽의 AfterLoadMap에서 켜줄 것임
        }

        // A blank scene has no nav grid: the help's map is read from its tile file, as the server reads it.
        if (navGrid != null)
            SimBattleStage.battleRoom.LoadMap(NavMeshPlus.Plugin.NavGridMain.GetService(), null );
        else
            SimBattleStage.battleRoom.LoadMap4Server(SimBattleStage.battleRoom.MapUnique);

        // The help only proceeds if the scene contains a "@GameHelper" object with a GameHelper
        // component.
        GameObject gameHelperObj = GameObject.Find( "@GameHelper" );
        if( gameHelperObj != null )
        {
            gameHelper = gameHelperObj.GetComponent< GameHelper >();
            // Events are set on the helper before its location is loaded into the simulator's map.
            gameHelper.SetEvent();

            SimBattleStage.simulator.useMap.LoadLocation(gameHelper.GetLocation());


            // When the dialog is present, the helper's title, comment, subtitle, loading image and
            // mode are routed to it; the subtitle goes through SetGameHelpViewText.
            if( viewDlg != null )
            {
                gameHelper.SetTitle = new GameHelper.FuncSetTitle(viewDlg.SetGameHelpTitle);
                gameHelper.SetComment = new GameHelper.FuncSetComment(viewDlg.SetGameHelpComment);
                gameHelper.SetSubTitle = new GameHelper.FuncSetComment( viewDlg.SetGameHelpViewText );
                gameHelper.SetLoadImage = new GameHelper.FuncSetLoadImage(viewDlg.SetGameHelpLoadingImage);
                gameHelper.SetMode = new GameHelper.FuncSetMode(viewDlg.SetGameHelpMode);
            }
            else
            {
                NDebug.LogError( "LoadingNewFirstDlg 가 세팅되지 않았습니다." );
            }
        }

        // Covers a missing scene object: everything is released and the battle never starts, so
        // simulator stays null.
        if( gameHelper == null )
        {
            NDebug.Log( "[DataSetting] gameHelper is null" );
            SetReleaseSetting( true );
            return;
        }

        if (FOWSystem.instance != null)
        {
            FOWSystem.instance.activateFog = true;
        }

        // The battle is started first, and only then is the room told that loading has finished.
        SimBattleStage.simulator.StartClientBattle();
        SimBattleStage.battleRoom.OnStageLoadCompleted();

        // Setting this is what lets State_EventUpdate begin ticking.
        simulator = SimBattleStage.simulator;

        // Battle sound stays muted during the help; ReleaseBattleStage unmutes it.
        AudioManager.Instance.muteBattleSound = true;

    }

    /// <summary>
    /// Runs only from Release after a completed DataSetting, so SimBattleStage.simulator and
    /// BattleRoomViewer.Instance are expected to have been set by SetBattleStage.
    /// </summary>
    public void ReleaseBattleStage()
    {
        SimBattleStage.simulator.FrameHashLogger.Finish();

        if (BattleRoomViewer.Instance.minimapobjectlist != null)
        {
            // The room type is reset before the minimap objects are cleared.
            SimBattleStage.battleRoom.Type = Simulator.SimBattleRoom.eType.NONE;

            NDebug.Log("OnExit childCount = " + BattleRoomViewer.Instance.minimapobjectlist.transform.childCount);

            // Object.Destroy is deferred to the end of the frame, so childCount stays fixed and
            // GetChild(i) stays valid throughout the loop.
            for (int i = 0; i < BattleRoomViewer.Instance.minimapobjectlist.transform.childCount; i++)
            {
                Transform sample = BattleRoomViewer.Instance.minimapobjectlist.transform.GetChild(i);
                if (null == sample)
                {
                    continue;
                }
                GameObject.Destroy(sample.gameObject);
            }
        }
        else
        {
            NDebug.Log("OnExit minimapobjectlist == null");
        }

        if (BattleRoomViewer.Instance.minimapEffectList != null)
        {
            for (int i = 0; i < BattleRoomViewer.Instance.minimapEffectList.transform.childCount; i++)
            {
                Transform sample = BattleRoomViewer.Instance.minimapEffectList.transform.GetChild(i);
                if (null == sample)
                {
                    continue;
                }
                GameObject.Destroy(sample.gameObject);
            }
        }

        // Restores the sound that SetBattleStage muted.
        AudioManager.Instance.muteBattleSound = false;

        InstantObjectManager.DestroyAllObject();
        NrTSingleton<BulletViewManager>.Instance.RemoveAllBullet();

        BattleRoomViewer.Instance.BattleEndSetting();

        // 배틀룸 뷰어 메모리 해제
        BattleRoomViewer.Release();

        //보고있던 네비메시 파인더 해제
        NavMeshPlus.Plugin.NavGridMain.GetService().ClearNavAgent();

        // Null when SetBattleStage returned before finishing, in which case there is no simulator
        // to reset.
        if (simulator != null)
            simulator.ResetSimulator();

        // 영토 전장도 캐시 날림
        NrTSingleton<TerritoryMap>.Instance.GridCellClear();

        // Clears the shared room so nothing keeps reading the torn-down battle.
        SimBattleStage.battleRoom = null;

        // 미니멥 null
        PvpMiniMap.Instance.DestroyInstance();
    }

    #endregion

    #region Data Load
    /// <summary>
    /// Loads the asset at filepath from Resources as a TextAsset; the result is held only in a
    /// local.
    /// </summary>
    public void LoadTXT( string filepath, ITable table, NDataGenericLoader.DataCtor ctor )
    {
        TextAsset asset = Resources.Load( filepath) as TextAsset;
    }

    /// <summary>
    /// Several tables are loaded twice into the same singleton, with the info type switched just
    /// before each Load. For example, TableUnitInfo gets unitinfo.txt under SIEGE and then
    /// pvpunitinfo.txt under RTS. Each path is resolved with the same decrypt flag that is passed
    /// to Load.
    /// </summary>
    public void LoadNDT()
    {
        bool decrypt = true;

        string filepath = string.Empty;

        // Runs before any table file is read.
        TableTextLoader.LoadTextList();

        filepath = TsLoader.GetDataFilePath("ndt/unitinfo.txt", decrypt);
        NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
        NDataGenericLoader.Load(filepath, NrTSingleton<TableUnitInfo>.Instance, () => { return new NrUnitInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/pvpunitinfo.txt", decrypt);
        NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.RTS;
        NDataGenericLoader.Load(filepath, NrTSingleton<TableUnitInfo>.Instance, () => { return new NrUnitInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/buildinginfo.txt", decrypt);
        NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.SIEGE;
        NDataGenericLoader.Load(filepath, NrTSingleton<TableBuildingInfo>.Instance, () => { return new NrBuildingInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/pvpbuildinginfo.txt", decrypt);
        NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.RTS;
        NDataGenericLoader.Load(filepath, NrTSingleton<TableBuildingInfo>.Instance, () => { return new NrBuildingInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/battlebuff.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableBattleBuff>.Instance, () => { return new BaseTable.NrBattleBuffInfo(); }, decrypt);

        // 인게임 우선순위
        NrTSingleton<TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);

        filepath = TsLoader.GetDataFilePath("ndt/battlepriority.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableBattlePriority>.Instance, () => { return new NrBattlePriorityInfo(); }, decrypt);
        NrTSingleton<TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.RTS);

        filepath = TsLoader.GetDataFilePath("ndt/pvpbattlepriority.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableBattlePriority>.Instance, () => { return new NrBattlePriorityInfo(); }, decrypt);

        //데미지 웨이트
        NrTSingleton<TableDamageWeight>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);

        filepath = TsLoader.GetDataFilePath("ndt/damageweight.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableDamageWeight>.Instance, () => { return new NrDamageWeightInfo(); }, decrypt);
        NrTSingleton<TableDamageWeight>.Instance.SetInfoType(GameDef.eBattleType.RTS);

        filepath = TsLoader.GetDataFilePath("ndt/damageweight_pvp.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableDamageWeight>.Instance, () => { return new NrDamageWeightInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/charaniinfo.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableCharAniInfo>.Instance, () => { return new NrCharAniInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/generalpowerup.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableGeneralPowerInfo>.Instance, () => { return new NrGeneralPowerInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/hitdata.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableHitInfo>.Instance, () => { return new NrHitInfo(); }, decrypt);

        NrTSingleton<TableMagicInfo>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);

        filepath = TsLoader.GetDataFilePath("ndt/magic.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableMagicInfo>.Instance, () => { return new NrMagicInfo(); }, decrypt);
        NrTSingleton<TableMagicInfo>.Instance.SetInfoType(GameDef.eBattleType.RTS);

        filepath = TsLoader.GetDataFilePath("ndt/pvp_magic.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableMagicInfo>.Instance, () => { return new NrMagicInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/pvpbuilding.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TablePvpBuildingInfo>.Instance, () => { return new NrPvpBuilding(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/pvpfarm.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TablePVPFarm>.Instance, () => { return new NrTablePVPFarm(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/pvpgeneral.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TablePvpGeneralUnitInfo>.Instance, () => { return new NrPvpGeneralUnitInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/pvpunit.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TablePvPMakeUnitInfo>.Instance, () => { return new NrPvPMakeUnitInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/towerunit.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableTowerUnitInfo>.Instance, () => { return new NrTowerUnitInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/pvpweather.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TablePvpWeather>.Instance, () => { return new NrPvpWeather(); }, decrypt);
        
        filepath = TsLoader.GetDataFilePath("ndt/loadinfo.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableLoadInfo>.Instance, () => { return new NrLoadInfo(); }, decrypt);

        filepath = TsLoader.GetDataFilePath("ndt/colorinfo.txt", decrypt);
        NDataGenericLoader.Load(filepath, NrTSingleton<TableColorInfo>.Instance, () => { return new NrColorInfo(); }, decrypt);


    }

    /// <summary>
    /// Mirrors LoadNDT, releasing each dual-type table once under each of its types.
    /// </summary>
    public void ReleaseNDT()
    {
        NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
        NrTSingleton<TableUnitInfo>.Instance.Release();
        NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.RTS;
        NrTSingleton<TableUnitInfo>.Instance.Release();
        NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.RTS;
        NrTSingleton<TableBuildingInfo>.Instance.Release();
        NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.SIEGE;
        NrTSingleton<TableBuildingInfo>.Instance.Release();
        NrTSingleton<TableBattleBuff>.Instance.Release();
        NrTSingleton<TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);
        NrTSingleton<TableBattlePriority>.Instance.Release();
        NrTSingleton<TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.RTS);
        NrTSingleton<TableBattlePriority>.Instance.Release();
        NrTSingleton<TableDamageWeight>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);
        NrTSingleton<TableDamageWeight>.Instance.Release();
        NrTSingleton<TableDamageWeight>.Instance.SetInfoType(GameDef.eBattleType.RTS);
        NrTSingleton<TableDamageWeight>.Instance.Release();
        NrTSingleton<TableCharAniInfo>.Instance.Release();
        NrTSingleton<TableGeneralPowerInfo>.Instance.Release();
        NrTSingleton<TableHitInfo>.Instance.Release();
        NrTSingleton<TableMagicInfo>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);
        NrTSingleton<TableMagicInfo>.Instance.Release();
        NrTSingleton<TableMagicInfo>.Instance.SetInfoType(GameDef.eBattleType.RTS);
        NrTSingleton<TableMagicInfo>.Instance.Release();
        NrTSingleton<TablePvpBuildingInfo>.Instance.Release();
        NrTSingleton<TablePvpGeneralUnitInfo>.Instance.Release();
        NrTSingleton<TablePvPMakeUnitInfo>.Instance.Release();
        NrTSingleton<TableTowerUnitInfo>.Instance.Release();
        NrTSingleton<TablePvpWeather>.Instance.Release();
        NrTSingleton<TableLoadInfo>.Instance.Release();
        NrTSingleton<TableColorInfo>.Instance.Release();
    }
    #endregion

    #region Prefab Load
    /// <summary>
    /// Per-asset callback for the character pack; each prefab is registered under its name in both
    /// the loader's cache and TObjectManager, with false marking it as a non-building.
    /// </summary>
    void CharPackLoadComplete( string strData, UnityEngine.Object obj )
    {
        TsLoaderManager.Instance.GameObjectCaching.Add_ObjectCaching(strData, obj as GameObject);
        TObjectManager.Add_ObjectCache(false, strData, obj as GameObject);
    }

    /// <summary>
    /// Pack-level callback, run after the entries have been handled; the pack root is destroyed and
    /// one finished pack is counted toward CompleteNum.
    /// </summary>
    void CharPackLoadComplete_Pack( GameObject go )
    {
        UnityEngine.Object.Destroy( go );

        NDebug.Log( "[GameHelp] 케릭터 팩 완료" );

        completeCnt++;
    }

    /// <summary>
    /// Adds a BoxCollider and a TerritoryObject to the cached prefab itself, so copies instantiated
    /// from it carry both components.
    /// </summary>
    void BuildingPackLoadComplete( string strData, UnityEngine.Object obj )
    {
         GameObject go = obj as UnityEngine.GameObject;

        
        TsLoaderManager.Instance.GameObjectCaching.Add_ObjectCaching(strData, go);

        TObjectManager.Add_ObjectCache(true, strData, go);

        go.AddComponent<BoxCollider>();
        go.AddComponent<TerritoryObject>();
    }

    void BuildingPackLoadComplete_Pack( GameObject go )
    {
        UnityEngine.Object.Destroy( go );

        NDebug.Log( "[GameHelp] 건물 팩 완료." );

        completeCnt++;
    }

    /// <summary>
    /// Building parts go into the object pool rather than the object caches.
    /// </summary>
    void Building_Part_PackLoadComplete( string strData, UnityEngine.Object obj )
    {
        TObjectPool.Instance.SetObjectPool(strData, obj as GameObject );
    }

    void Building_Part_PackLoadComplete_Pack( GameObject go )
    {
        UnityEngine.Object.Destroy( go );

        NDebug.Log( "[GameHelp] 건물 부품 팩 완료." );

        completeCnt++;
    }

    /// <summary>
    /// Has nothing to do per asset; effects are registered from the pack root in
    /// EffectPreLoadComplete_Pack.
    /// </summary>
    void EffectPreLoadComplete( string strData, UnityEngine.Object obj )
    {
    }

    /// <summary>
    /// Collects every child first and adds an InstantObject to each. It then registers each child
    /// under "prefabs/effects/" plus its name, so a child named Hit01 is cached as
    /// "prefabs/effects/Hit01". Finally it destroys the root and counts the pack.
    /// </summary>
    void EffectPreLoadComplete_Pack( GameObject PackRoot )
    {
        GameObject[] effectObjArr = new UnityEngine.GameObject[PackRoot.transform.childCount];
        int childCount = PackRoot.transform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            effectObjArr[i] = PackRoot.transform.GetChild(i).gameObject;
            effectObjArr[i].AddComponent<InstantObject>();
        }


        //효과1. 이펙트 팩의 모든 이펙트는 인스턴스매니저에 추가한다.
        string path = "prefabs/effects/";
        for (int i = 0; i < childCount; ++i)
        {
            string inPath = string.Format("{0}{1}", path, effectObjArr[i].name);
            InstantObjectManager.AddPrefabCaching(inPath, effectObjArr[i]);
        }

        UnityEngine.Object.Destroy(PackRoot);

        NDebug.Log("[GameHelp] 이펙트 팩 완료");

        completeCnt++;
    }

    /// <summary>
    /// Starts four asset-bundle loads, each with a pack-level and a per-asset callback. They can
    /// finish in any order; State_LoadingWait only checks that all four have counted in.
    /// </summary>
    public void PreLoadPrefab()
    {
        TsLoaderManager.Instance.Load_ASync( "prefabs_char__pack_pack_m",
                                            CharPackLoadComplete_Pack,
                                            CharPackLoadComplete,
                                            TsLoadRequest.LoadType.AssetBundleLoad_Pack );
        NDebug.Log( string.Format( "[GameHelp] 캐릭터 팩 로드 시작" ));


        TsLoaderManager.Instance.Load_ASync("prefabs_building_pack",
                                            BuildingPackLoadComplete_Pack,
                                            BuildingPackLoadComplete,
                                            TsLoadRequest.LoadType.AssetBundleLoad_Pack);
        NDebug.Log( string.Format( "[GameHelp] 건물 팩 로드 시작" ) );


        {
            TsLoaderManager.Instance.Load_ASync("prefabs_building_parts_pack",
                                            Building_Part_PackLoadComplete_Pack,
                                            Building_Part_PackLoadComplete,
                                            TsLoadRequest.LoadType.AssetBundleLoad_Pack);
            NDebug.Log(string.Format("[GameHelp] 건물 부품 팩 로드 시작"));
        }


        TsLoaderManager.Instance.Load_ASync("prefabs_effects_battle_pack",
                                            EffectPreLoadComplete_Pack,
                                            EffectPreLoadComplete,
                                            TsLoadRequest.LoadType.AssetBundleLoad_Pack);

        NDebug.Log(string.Format("[GameHelp] 이펙트 팩 로드 시작"));
    }

    /// <summary>
    /// Empties the object caches and the pool and unloads the loader's bundles; DataSetting runs it
    /// before loading and Release runs it on teardown.
    /// </summary>
    public void ReleasePrefab()
    {
        TObjectManager.Clear_AllObject();
        TObjectManager.Clear_Caching();
        TObjectManager.Clear();
        TObjectPool.Instance.Release();
        TsLoaderManager.Instance.UnloadAll();
    }

    #endregion

    #region GameHelp Setting
    /// <summary>
    /// Logs an error and leaves mainCamera as it was if the scene has no "Cam01_Default" object.
    /// </summary>
    void SetCamera()
    {
        GameObject cameraObj = GameObject.Find( "Cam01_Default" );

        if( cameraObj == null )
        {
            NDebug.LogError( "씬에 Cam01_Default 카메라가 없습니다." );
            return;
        }
        
        Camera camera = cameraObj.GetComponent<Camera>();
        mainCamera = cameraObj.GetComponent<MainCameraController>();
    }

    void ReleaseCamera()
    {
        gameHelpCamera = null;
        mainCamera = null;
    }

    /// <summary>
    /// Always starts the helper at stage 0. The null check comes before the release check, so a
    /// missing helper triggers Release even after the help has already been released.
    /// </summary>
    public void SetEvent()
    {
        if( gameHelper == null )
        {
            NDebug.Log( "[SetEvent] gameHelper is null" );
            SetReleaseSetting( true );
            return;
        }

        if( gamehelperRelease == true )
        {
            return;
        }


        gameHelper.SetStage( 0 );
    }

    /// <summary>
    /// Same guards as SetEvent, passing num straight to the helper.
    /// </summary>
    public void SetStage( int num )
    {
        if( gameHelper == null )
        {
            NDebug.Log("[SetStage] gameHelper is null");
            SetReleaseSetting(true);
            return;
        }

        if( gamehelperRelease == true )
        {
            return;
        }

        gameHelper.SetStage( num );
    }

    /// <summary>
    /// Same guards as SetEvent, with the helper starting its current stage.
    /// </summary>
    public void StageStart()
    {
        if( gameHelper == null )
        {
            NDebug.Log("[StageStart] gameHelper is null");
            SetReleaseSetting(true);
            return;
        }

        if( gamehelperRelease == true )
        {
            return;
        }

        gameHelper.StartStage( );
    }
    #endregion

    #region View Setting
    /// <summary>
    /// State_DataSetting waits for this call, and SetBattleStage needs the dialog set to route the
    /// helper's text and images to it.
    /// </summary>
    public void SetLoadingNewFirtDlg( LoadingNew_FirstDlg dlg )
    {
        NDebug.Log("[LoginStageGameHelp] SetLoadingNewFirtDlg");
        viewDlg = dlg;
    }

    #endregion

    #region UpdateState
    delegate void STATE_UPDATE();

    void State_Idle()
    {
    }

    /// <summary>
    /// Polled every frame until the dialog exists. It then runs the whole synchronous load within
    /// that one frame and moves on to waiting for the packs.
    /// </summary>
    void State_DataSetting()
    {
        if( gamehelperRelease == true )
        {
            return;
        }

        if( viewDlg == null )
        {
            return;
        }

        NDebug.Log("[GameHelp] 데이터 세팅");
        DataSetting();

        State_Update = State_LoadingWait;
    }

    /// <summary>
    /// Uses &gt;= so the state still advances if the count goes past CompleteNum.
    /// </summary>
    void State_LoadingWait()
    {
        if( gamehelperRelease == true )
        {
            return;
        }

        if( completeCnt >= CompleteNum )
        {
            NDebug.Log( "[GameHelp] 로딩 완료" );
            State_Update = State_EventSetting;
        }
    }

    /// <summary>
    /// Runs a single time: it sets stage 0, starts it, and then hands every later frame to
    /// State_EventUpdate.
    /// </summary>
    void State_EventSetting()
    {
        NDebug.Log( "[GameHelp] 이벤트 세팅" );

        SetEvent();
        StageStart();

        State_Update = State_EventUpdate;
    }

    /// <summary>
    /// Advances the simulator by the frame's delta time; it does nothing if setup never assigned
    /// simulator.
    /// </summary>
    void State_EventUpdate()
    {
        if( simulator != null )
        { 
            simulator.Update(Time.deltaTime);
        }   
    }
    #endregion
}

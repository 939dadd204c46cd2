/*
 * Mirrors a simulated battle room into the scene and its dialogs. SetBattleRoom hooks OnAddPlayer,
 * OnChangeBreakPoint and Update into the room's callbacks, and the room then drives per-frame
 * frame-sync reporting, unit viewer updates, culling and dialog refreshes. Initialize resets the
 * unit collections and snapshots the PvP unit, building and tech timing tables, which
 * ResetMakeTimeInfo later restores. In siege battles OnAddPlayer captures the local player's drop
 * limit and reserve-unit dictionaries, which the reserve checks and ResetReservedUnit read. In RTS
 * rooms OnSelectReserved, OnSelect and OnUpdateUICheck run a drag-and-drop build flow that
 * validates a placement before sending a build request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Teldetec.Framework.Stage;
using Simulator;

using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

using ValtaNix;

using BaseTable;
using NavMeshPlus.Plugin;

/// <summary>
/// The viewer keeps its own fields, but much of what it reads and writes is global:
/// SimBattleStage.battleRoom, SimBattleStage.simulator, BattleRoomViewer statics and NrTSingleton
/// managers.
/// </summary>
class SubBattleRoomViewer
{
    /// <summary>
    /// Frame-stamped text log. Log writes a line only while active is true and a writer exists.
    /// Finish closes and nulls both the writer and the stream, so later Log calls write nothing.
    /// </summary>
    public static class PerformanceLog
    {
        static string fileName = null;
        static string directory = Application.persistentDataPath + "/SimDbgLog";
        /// <summary>
        /// The trailing slash lets a file name be appended directly to get a path inside the
        /// directory named just above.
        /// </summary>
        static string LogPath = Application.persistentDataPath + "/SimDbgLog/";
        static public bool active = true;
        static FileStream fs = null;
        static StreamWriter writer = null;

        static public void Create(int roomID)
        {
            if (!active) return;
        }

        static public void Finish()
        {
            if (writer != null)
            {
                // The writer is closed before the stream so that its buffered text is flushed
                // first. Nulling each reference makes a repeated Finish call do nothing.
                writer.Close();
                writer = null;
            }

            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }

        static public void Log(int frame, float time, string logmsg)
        {
            // For example, frame 120, time 3.456 and message "hit" give "[120 3.46] hit", because
            // the time is formatted to two decimals.
            if (active && writer != null)
                writer.WriteLine(string.Format("[{0} {1:0.00}] {2}", frame, time, logmsg));
        }
    }

    const int UPDATE_BATTLEROOM_CNT = 50;
    const int UPDATE_CHECKSHOWUNIT_CNT = 50;
    /// <summary>
    /// CheckShowUnit uses this for both buildings and units. Objects whose Distance2DFromVec3
    /// distance from the camera target is 18 or more are hidden.
    /// </summary>
    const float CheckShowUnitCullingDist = 18f;

    /// <summary>
    /// OnSelectReserved sets this to a positive index. OnSelect refuses to run while it is zero or
    /// less and sets it back to zero once the drag building exists, so each reserve-button press
    /// allows one drag building.
    /// </summary>
    public long _selectedBuildingIDX = 0;

    /// <summary>
    /// OnSelect sets this once a drag building is picked. While it is true and the pointer is above
    /// the bottom bar, OnUpdateUICheck turns the drag panel event off. It is cleared again when the
    /// touch ends.
    /// </summary>
    bool _isUIEvent = false;
    bool _isUIIn = false;

    bool _isMovedBuilding = false;

    bool _isSelecteMoveOn = false;
    bool _isbtnpress = false;

    short MapUniq = 0;
    Dictionary<int, Dictionary<int, int>> _invBuildingList = new Dictionary<int, Dictionary<int, int>>();

    /// <summary>
    /// Territory buildings keyed by IDX. OnSelect stores the building being dragged from the build
    /// list under -1, and DeleteBuilding(-1) is how an abandoned drag is discarded.
    /// </summary>
    Dictionary<long, CTerritoryBuilding> _buildingList = new Dictionary<long, CTerritoryBuilding>();
    
    int _buildingLevel = 1;
    int _buildingHpLevel = 1;
    byte _buildingRoofColor = 5;
    bool bAllDataReceived = false;

    /// <summary>
    /// OnSelectReserved chooses this kind and level and OnSelect uses them to create the drag
    /// building. OnSelectReserved always sets the level to 1.
    /// </summary>
    int _reservedKind = 0;
    int _reservedLevel = 1;

    List<long> _deleteIdxList = new List<long>();
    string _questKind = "000.00.000";

    public bool IsUIin { get { return _isUIIn; } }
    float _preTerrainPosX;
    float _preTerrainPosY;

    public bool _IsBtnPress {
        set { _isbtnpress = value; } get { return _isbtnpress; }
    }

    /// <summary>
    /// AddUnit inserts into this dictionary and into listUnits together, and only for a new id, so
    /// both hold the same viewers. Initialize clears both at the same time.
    /// </summary>
    Dictionary<short, BattleUnitViewer> dicUnits = new Dictionary<short, BattleUnitViewer>();
    List<BattleUnitViewer> listUnits = new List<BattleUnitViewer>(); // 프레임 업데이트시 dicUnits 를 순회하면 GC가 너무 많이 발생하여 메모리 아깝다는 생각에 순회 전용으로 추가로 만듬

    // 예약한 유닛수.
    Dictionary<int, AC.ACInt32>[] readOnly_ReserveUnitList;
    /// <summary>
    /// When false, Initialize and AttachMinimapObject skip looking up the minimap object and effect
    /// roots. InitializeForGameHelp turns it off.
    /// </summary>
    public bool enableMinimap = true;
    public GameObject minimapobjectlist;
    public GameObject minimapEffectList;

    // 드랍 리미트.
    DropLimit dropLimit;
    /// <summary>
    /// Null until OnAddPlayer assigns it in a siege battle, or until SetReplayDropLimit assigns it
    /// during a quest replay. CanDeployReserveUnit, UpdateDropLimitUI and the quest branch of
    /// Update read it.
    /// </summary>
    public DropLimit readOnly_DropLimit {
        get { return dropLimit; }
    }

    // 아이템 워커.
    ItemWorker itemworker;
    public void set_itemworker(ItemWorker _itemworker) {
        itemworker = _itemworker;
    }
    public ItemWorker get_itemworker() {
        return itemworker;
    }

    /// <summary>
    /// ResetReservedUnit puts this worker's objects at the front of the reserved list.
    /// can_use_questitem and use_questitem call it directly, so it has to be set before they are
    /// used.
    /// </summary>
    ItemWorker questitemworker;
    public void set_questitemworker(ItemWorker _questitemworker) {
        questitemworker = _questitemworker;
    }
    public ItemWorker get_questitemworker() {
        return questitemworker;
    }

    /// <summary>
    /// Both values come from OnChangeBreakPoint. In RTS mode the local team's percent goes to
    /// myBreakPercent and every other team's goes to enemyBreakPoint. Otherwise only myBreakPercent
    /// changes.
    /// </summary>
    float myBreakPercent = 0.0f;
    public float MyBreakPercent {
        get { return myBreakPercent; }
    }
    float enemyBreakPoint = 0.0f;
    public float EnemyBreakPercent {
        get { return enemyBreakPoint; }
    }
    /// <summary>
    /// Holds the elapsed value most recently passed to Update, not a running sum. Item use checks,
    /// the cooldown UI and the PvP UI updates all receive it.
    /// </summary>
    float elapsedTime = 0.0f;
    private float elapsedWaitTime = 0.0f;
    UIPanel mainPanel = null;

    /// <summary>
    /// Update closes the selected-unit dialog once Time.realtimeSinceStartup differs from this
    /// stamp by more than 0.3 seconds, so the dialog stays up only while the stamp is recent.
    /// </summary>
    public float SelectUnit_StartTime = 0.0f;
    /// <summary>
    /// When false, CanDeployReserveUnit rejects every deployment, whatever the remaining counts.
    /// </summary>
    public bool simReadyDeployReserveUnit = true;

    // PVP 관련
	int WinScore = 0;

    /// <summary>
    /// One-shot guard shared by ShowStartNormalBattle and ShowStartGuildBattle, so the start
    /// effect, sound and countdown text appear only once. Initialize and Init_AttackMainPVPDlg
    /// reset it.
    /// </summary>
    bool isshowedbattlestart = false;
	/// <summary>
	/// Initialize and InitializeForGameHelp look this up by name when it is unset. Its position is
	/// the reference point for unit and effect culling, the attack-alarm check and debug unit
	/// spawns, and all of those read its transform.
	/// </summary>
	public GameObject m_goCamtarget = null;

    AttackMainPvPDlg m_attackmainpvpDlg = null;
    public AttackMainPvPDlg m_pAttackMainPVPDlg { get { return m_attackmainpvpDlg; } }

    int lastBattleRoomUpdateIndex;
    int lastCheckShowUnitUpdateIndex;

    Transform Top_Pvp;
    Transform TopLeft_Pvp;
    Transform TopRight_Pvp;
    Transform TransResource;
    Transform Top_General;
    Transform TopLeft_General;
    Transform TopRight_General;
    Transform transResource_General;
    Transform trans_PvPBuildingListGrid;
    Transform trans_oldDragPanel;
    Transform trans_UnitGrid;
    GameObject GeneralUI;
    UISprite GeneralSpr_Face;
    UILabel GeneralName;
    UIButtonEx RefillBox;

    /// <summary>
    /// Init_AllGeneral_DistributionRate fills this with each general kind's unit kinds in sort
    /// order. The property setter can replace the whole dictionary.
    /// </summary>
    Dictionary<int, List<int>> allgeneral_followunit = new Dictionary<int, List<int>>(); // int는 장수kind, int는 장수가 보유한 유닛 종류, int는 기존 리스트들의 인덱스값을 저장함.
    public Dictionary<int, List<int>> AllGeneralFollowUnit
    {
        set { allgeneral_followunit = value; }
        get { return allgeneral_followunit; }
    }

    /// <summary>
    /// Maps general kind to (unit kind to rate). Init_AllGeneral_DistributionRate stores each rate
    /// as the table default count times 10, so a default of 3 becomes 30.
    /// </summary>
    Dictionary<int, Dictionary<int, float>> allgeneral_followunitrate = new Dictionary<int, Dictionary<int, float>>();
    public Dictionary<int, Dictionary<int, float>> AllGeneral_FollowUnitRate
    {
        set { allgeneral_followunitrate = value; }
        get { return allgeneral_followunitrate; }
    }

    // 장수 분배율 추가.
    // 장수kind, 유닛수.
    // 장수의 분배율은 해당 장수종류 kind를 주고 유닛수를 10으로 나눈 몫을 곱하면 분배, 
    // 10일경우 100%, 9일경우 90%, 1일경우 10%.
    public void AddGeneralFollowUnit(int nGeneralkind, List<int> list_general_followunit)
    {
        // The first list registered for a general kind is kept. Later calls for the same kind
        // return without replacing it.
        if(allgeneral_followunit.ContainsKey(nGeneralkind) == true)
            return;
        allgeneral_followunit.Add(nGeneralkind, list_general_followunit);
    }

    public void AddGeneral_FollowUnitRate(int Generalkind, Dictionary<int, float> general_followunitrate)
    {
        // Same first-wins rule as AddGeneralFollowUnit, applied to the rate dictionary.
        if (allgeneral_followunitrate.ContainsKey(Generalkind) == true)
            return;
        allgeneral_followunitrate.Add(Generalkind, general_followunitrate);
    }

    private int myUID = -1;
    /// <summary>
    /// OnAddPlayer sets this only for siege battles. While it stays -1, every non-negative team ID
    /// that OnChangeBreakPoint receives in RTS mode goes to enemyBreakPoint.
    /// </summary>
    private int myTeamID = -1;
    /// <summary>
    /// ResetReservedUnit rebuilds this from scratch, and it is passed by reference to the main
    /// dialog's reserve and drop-limit update calls.
    /// </summary>
    private List<ReserveUnitInfo> reservedtotalunitlist = new List<ReserveUnitInfo>();
    /// <summary>
    /// Scratch buffer keyed by table sortnum, so one reserve type's units come out in ascending
    /// sort order. ResetReservedUnit empties it after each type.
    /// </summary>
    private SortedDictionary<int, ReserveUnitInfo> TempList = new SortedDictionary<int, ReserveUnitInfo>();
    /// <summary>
    /// Starts at -1 so that the first quest-room Update with a drop limit always refreshes the
    /// drop-limit UI. After that the UI refreshes only when Current changes.
    /// </summary>
    private float lastDropLimit = -1f;
    /// <summary>
    /// ResetReservedUnit clears this and the main dialog fills it through a reference.
    /// UpdateUI_ItemCooltime does nothing while it is empty.
    /// </summary>
    private Dictionary<ItemWorkerObject, UIFilledSprite> item_cooltime_update_data = new Dictionary<ItemWorkerObject, UIFilledSprite>();

    /// <summary>
    /// Snapshots of the timing fields of the live PvP unit, building and tech tables, taken by
    /// Initialize. ResetMakeTimeInfo writes them back, which undoes the values set by Dbg_FastMake.
    /// </summary>
    private Dictionary<int, BaseTable.NrPvPMakeUnitInfo> Copy_TablePvPMakeUnitInfoList = new Dictionary<int, BaseTable.NrPvPMakeUnitInfo>();
    private Dictionary<int, BaseTable.NrPvpBuilding> Copy_MakeBuildingList = new Dictionary<int, BaseTable.NrPvpBuilding>();
    private Dictionary<int, BaseTable.NrPvpTech> Copy_techinfo = new Dictionary<int, BaseTable.NrPvpTech>();


    public bool Initialize()
	{
        // Minimap roots are looked up by name only while still unassigned, so values that are
        // already set are kept.
        if (enableMinimap)
        {
            if (minimapobjectlist == null)
            {
                minimapobjectlist = GameObject.Find("@MinimapObjectList");
            }

            if (minimapEffectList == null)
            {
                minimapEffectList = GameObject.Find("@MinimapEffectList");
            }
        }

        if (m_goCamtarget == null)
        {
            m_goCamtarget = GameObject.Find("CamTarget");
        }

        // Unit viewers, reserve lists and the global selected unit kind are reset, so viewers from
        // a previous battle are no longer updated or shown.
        dicUnits.Clear();
        listUnits.Clear();
        reservedtotalunitlist.Clear();
        TempList.Clear();
        BattleRoomViewer.SelectedUnitKind = -1;

        myBreakPercent = 0.0f;
        enemyBreakPoint = 0.0f;
        elapsedTime = 0.0f;

        // PVP 관련
        InitializeGeneralUI();
        // In a simulator battle the dropout and find-enemy buttons are enabled. Both calls return
        // early when the current scene itself is the simulator.
        if (NrTSingleton<CTerritory>.Instance.IsSimulatorBattle)
        {
            UpdateDropoutBtn(true);
            UpdateFindEnemyBtn(true);
        }
        // Reports 0 percent for team IDs 0 through 3 so the break displays start empty. Outside
        // RTS and replay, each call also fires the broken-percent event and the destroy mission
        // with 0.
        for (int i = 0; i < 4; ++i)
        {
            OnChangeBreakPoint(i, 0f);
        }

        isshowedbattlestart = false;

        NrTSingleton<TAggro>.Instance.Initialize();

        // The general follow-unit lists and rates are rebuilt before the timing snapshots below
        // are taken.
        Init_AllGeneral_DistributionRate();
        //PVPLoad 을 미리 들고 있는다.

        Dictionary<int, NrPvPMakeUnitInfo> CopyPvpUnitList = NrTSingleton<TablePvPMakeUnitInfo>.Instance.GetUnitList(SimBattleStage.battleRoom.Type);
        // Only keys not already present are copied, so after a repeated Initialize the first
        // snapshot is kept. Timing values changed in between, for example by Dbg_FastMake, do not
        // become the restore point.
        foreach (KeyValuePair<int, NrPvPMakeUnitInfo> kindpair in CopyPvpUnitList)
        {
            if (!Copy_TablePvPMakeUnitInfoList.ContainsKey(kindpair.Key))
            {
                // The copy is a new object holding only the three timing fields. It is separate
                // from the live table entry that Dbg_FastMake and ResetMakeTimeInfo modify.
                NrPvPMakeUnitInfo Pvpunitinfo = new NrPvPMakeUnitInfo();
                Pvpunitinfo.firstmaketime = kindpair.Value.firstmaketime;
                Pvpunitinfo.makeTime = kindpair.Value.makeTime;
                Pvpunitinfo.RemainTime = kindpair.Value.RemainTime;

                Copy_TablePvPMakeUnitInfoList.Add(kindpair.Key, Pvpunitinfo);
            }
        }

        Dictionary<int, NrPvpBuilding> CopyPvpMakeBuildingList = NrTSingleton<TablePvpBuildingInfo>.Instance.GetTable();
        foreach (KeyValuePair<int, NrPvpBuilding> kindpair in CopyPvpMakeBuildingList)
        {
            if (!Copy_MakeBuildingList.ContainsKey(kindpair.Key))
            {
                NrPvpBuilding Pvpbuilding = new NrPvpBuilding();
                Pvpbuilding.maketime = kindpair.Value.maketime;

                Copy_MakeBuildingList.Add(kindpair.Key, Pvpbuilding);
            }
        }

        Dictionary<int, NrPvpTech> copytechinfo = NrTSingleton<TablePvpTech>.Instance.GetTable();
        foreach(KeyValuePair<int,NrPvpTech> kindpair in copytechinfo)
        {
            if(!Copy_techinfo.ContainsKey(kindpair.Key))
            {
                NrPvpTech techinfo = new NrPvpTech();
                techinfo.upgrade_time = kindpair.Value.upgrade_time;

                Copy_techinfo.Add(kindpair.Key, techinfo);
            }
        }

		return true;
	}

    /// <summary>
    /// Reduced setup: the minimap is turned off, units and break values are reset and aggro is
    /// initialized. It builds no general UI, distribution rates or timing snapshots, so
    /// ResetMakeTimeInfo restores nothing unless Initialize ran earlier.
    /// </summary>
    public bool InitializeForGameHelp()
    {
        enableMinimap = false;

        if (m_goCamtarget == null)
        {
            m_goCamtarget = GameObject.Find("CamTarget");
        }

        dicUnits.Clear();
        listUnits.Clear();
        reservedtotalunitlist.Clear();
        TempList.Clear();
        BattleRoomViewer.SelectedUnitKind = -1;

        myBreakPercent = 0.0f;
        enemyBreakPoint = 0.0f;
        elapsedTime = 0.0f;

        // PVP 관련
        NrTSingleton<TAggro>.Instance.Initialize();

        return true;
    }

    

    public void Init_AttackMainPVPDlg()
    {
        // The dialog is cached here so UpdateMissionText can reach it through m_pAttackMainPVPDlg.
        // The battle-start guard is cleared as well.
        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        m_attackmainpvpDlg = dlg;

        isshowedbattlestart = false;
    }

    public void Init_PVPLoadingDlg()
    {
    }
    public void Close_PVPLoadingDlg()
    {
    }

    // PVP 배틀안에 들어가는 하위 USE맵들을 원상복구 시켜서 다시 쓸수 있도록 해준다.
    public void ResetMakeTimeInfo()
    {
        // Matches each live table entry with its snapshot by key and copies the saved timing
        // values back into the live object. Entries without a snapshot keep their current values.
        Dictionary<int, NrPvPMakeUnitInfo> CopyPvpUnitList = NrTSingleton<TablePvPMakeUnitInfo>.Instance.GetUnitList(SimBattleStage.battleRoom.Type);
        foreach (KeyValuePair<int, NrPvPMakeUnitInfo> kindpair in CopyPvpUnitList )
        {
            foreach (KeyValuePair<int, NrPvPMakeUnitInfo> kindpair1 in Copy_TablePvPMakeUnitInfoList)
            {
                if (kindpair.Key == kindpair1.Key)
                {
                    kindpair.Value.firstmaketime = kindpair1.Value.firstmaketime;
                    kindpair.Value.makeTime = kindpair1.Value.makeTime;
                    kindpair.Value.RemainTime = kindpair1.Value.RemainTime;
                }
            }
        }

        Dictionary<int, NrPvpBuilding> CopyPvpMakeBuildingList = NrTSingleton<TablePvpBuildingInfo>.Instance.GetTable();
        foreach (KeyValuePair<int, NrPvpBuilding> kindpair in CopyPvpMakeBuildingList)
        {
            foreach (KeyValuePair<int, NrPvpBuilding> kindpair1 in Copy_MakeBuildingList)
            {
                if (kindpair.Key == kindpair1.Key)
                {
                    kindpair.Value.maketime = kindpair1.Value.maketime;

                }
            }
        }
        Dictionary<int, NrPvpTech> copytechinfo = NrTSingleton<TablePvpTech>.Instance.GetTable();
        foreach (KeyValuePair<int, NrPvpTech> kindpair in copytechinfo)
        {
            foreach (KeyValuePair<int, NrPvpTech> kindpair1 in Copy_techinfo)
            {
                if (kindpair.Key == kindpair1.Key)
                {
                    kindpair.Value.upgrade_time = kindpair1.Value.upgrade_time;
                }
            }
        }
    }

    // 장수분배율 초기화
    private void Init_AllGeneral_DistributionRate()
    {
        // Only the unit lists are cleared. Existing rate entries stay, and because
        // AddGeneral_FollowUnitRate keeps the first entry per general kind, rates from an earlier
        // call are not replaced.
        allgeneral_followunit.Clear();
        //모든 유닛 종류를 넣어준다.
        List<int> allunitkind = new List<int>();
        Dictionary<int, float> equaldistributionunit = new Dictionary<int, float>();

        //전체 장수가 나름의 유닛 종류와 분배율을 가져야 한다.
        Dictionary<int, List<int>> pvpgeneralunitinfo = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetGeneralUnitInfo(SimBattleStage.battleRoom.Type);
        foreach (KeyValuePair<int, List<int>> generalkindlist in pvpgeneralunitinfo)
        {
            // Each general gets fresh containers, because its list and dictionary are stored by
            // reference.
            allunitkind = new List<int>();
            equaldistributionunit = new Dictionary<int, float>();
            //장수의 종류를 가져온다.
            List<int> unitlist = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitList(generalkindlist.Key, SimBattleStage.battleRoom.Type);
            //장수가 가지고 있는 유닛의 종류를 SortNum 순으로 정렬해서 alluserunit에 넣어주는데. 이미 넣어놓은것은 안넣주게 한다.
            Dictionary<int, int> tempdic = new Dictionary<int, int>();
            foreach (int unitkind in unitlist)
            {
                int sortnum = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitSortNum(generalkindlist.Key, unitkind, SimBattleStage.battleRoom.Type);
                // Keyed by sort number, so a general whose unit kinds share a sort number makes
                // Add throw.
                tempdic.Add(sortnum, unitkind);
            }

            // Reads keys 1 through Count, so the sort numbers must be exactly 1..N. Sort numbers
            // 1, 2 and 3 give the list in that order, while a gap such as 1, 2, 4 throws
            // KeyNotFoundException on key 3.
            for (int i = 1; i <= tempdic.Count; ++i)
            {
                if (allunitkind.Contains(tempdic[i]))
                    continue;

                allunitkind.Add(tempdic[i]);
            }
            //동일분배 순으로 체크해서 넣어준다
            Dictionary<int, NrPvPMakeUnitInfo> makeunitlist = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.GetUnitList(SimBattleStage.battleRoom.Type);
            // Rates cover every make-unit kind of this room type that IsGeneralFollowUnit accepts,
            // not only the kinds in the general's own list. A default count of 4 is stored as 40.
            foreach (var map in makeunitlist)
            {
                if (GameDef.IsGeneralFollowUnit(map.Key))
                {
                    int defaultrate = NrTSingleton<TablePvpGeneralUnitInfo>.Instance.GetUnitDefaultCount(generalkindlist.Key, map.Key, SimBattleStage.battleRoom.Type);

                    if (equaldistributionunit.ContainsKey(map.Key))
                        continue;

                    //디폴트 값에 10을 곱해서 AddGeneral_Distribution_AllUnitRate한다.
                    equaldistributionunit.Add(map.Key, (float)(defaultrate * 10));
                }
            }

            // Each general gets its own allunitkind list and rate dictionary.
            AddGeneralFollowUnit(generalkindlist.Key, allunitkind);
            AddGeneral_FollowUnitRate(generalkindlist.Key, equaldistributionunit);
        }

    }
    public void BattleSetting(bool fogUse)
	{
		// Fog is switched on or off before the picking plane is aligned.
		InitFog(fogUse);

        GameObject SelectTrn = GameObject.Find("PickingPlan");
        GameObject FOGTrn = GameObject.Find("FOWPlan");

        GameObject FOWpackground = GameObject.Find("@Fog of War");

        // The picking plane is moved to the fog object's position at height 0 and given the fog
        // plane's scale. Nothing changes unless all three objects exist.
        if (SelectTrn != null && FOGTrn != null && FOWpackground != null)
        {
            Vector3 terrainpos = FOWpackground.transform.position;
            terrainpos.y = 0;

            SelectTrn.transform.position = terrainpos;
            SelectTrn.transform.localScale = FOGTrn.transform.localScale;

            // 지형 레이어 세팅을 다시 해준다.
            NkUtil.SetAllChildLayer(SelectTrn, LayerMask.NameToLayer("D00_Ground"));
        }
	}

	public void BattleEndSetting()
	{
        // Clears the global RTS flag, turns fog off, hides the general panel and closes the
        // performance log.
        BattleRoomViewer.IsRTS = false;
		InitFog(false);
        ShowGeneralUI(null, false);

        PerformanceLog.Finish();
    }

	public void InitFog(bool active)
	{
		if(FOWSystem.instance != null)
		{
			FOWSystem.instance.activateFog = active;

			// In COC rooms with fog on, unexplored areas are drawn mid-grey.
			if(active && SimBattleStage.battleRoom.Type == SimBattleRoom.eType.COC)
			{
				FOWSystem.instance.unexploredColor = new Color(0.5f,0.5f,0.5f);
			}
		}
	}

	public void SetStartCameraPos()
	{
		// Places the camera on the local player's start location. Nothing happens if that player
		// is not in the room.
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		if(player != null)
		{
			SetCameraPos(player.startLocation);
		}
    }

    // 카메라의 월드 X, Y 좌표를 셋팅해준다.
    public void SetCameraPos(Vector2 cameraPos)
    {
        GlobalFunc.GetCamera().SetCameraPos(cameraPos.x, cameraPos.y);
    }

    // 카메라를 이동시켜준다.
    public void MoveCameraPos(Vector2 cameraPos, float time)
    {
        GlobalFunc.GetCamera().MoveCamera(cameraPos.x, cameraPos.y, time);
    }

    public void SetCameraHeight(float height)
    {
        GlobalFunc.GetCamera().SetHeight(height);
    }
    public void SetCameraArea(float x, float y, float width, float height)
    {
        GlobalFunc.GetCamera().SetCamArea(x, y, width, height);
        GlobalFunc.GetCamera().AdjustCamera();
    }

    public void InitializeGeneralUI()
    {
        // Runs only outside RTS mode. It closes the selected-unit dialog and, outside the
        // simulator scene, sets the main dialog's countdown to System text 56.
        if (BattleRoomViewer.IsRTS == true)
            return;

        UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>("Attackmain_New2_SelectedUnit");

        if (Scene.CurScene != Scene.Type.SIMULATOR)
        {
            AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != dlg)
            {
                dlg.SetCountDownText(NTextManager.Instance.GetText("System", 56));
            }
        }
    }

    public void SetBattleRoom(SimBattleRoom battleRoom)
    {
        // From now on the room calls back into this viewer: players, break changes, and Update
        // with the room's elapsed value.
        battleRoom.callBackAddPlayer        = OnAddPlayer;
        battleRoom.callBackChangeBreakPoint = OnChangeBreakPoint;
        battleRoom.callBackUpdate           = Update;
    }

    public void OnAddPlayer(BattlePlayer player, int teamID)
    {
        // Simulator scenes keep no local player state here.
        if (Scene.CurScene == Scene.Type.SIMULATOR)
        {
            return;
        }

        // A uid of -10000 is treated the same as the local user's uid.
        if (player.uid == NrTSingleton<CUser>.Instance.UID || player.uid == -10000)
        {
            // Only siege battles capture the team, drop limit and reserve dictionaries. Without
            // them, CanDeployReserveUnit, GetReserveUnitCount and ResetReservedUnit have no data
            // to read.
            if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {
                myTeamID = teamID;
                dropLimit = player.dropLimit;
                readOnly_ReserveUnitList = player.GetReserveUnitList();
            }
            else if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {

            }
        }
    }

    public void OnChangeBreakPoint(int teamID, float percent)
    {
        // Replays show the percent only on the replay dialog and skip the stored values and
        // events.
        if (Scene.CurScene == Scene.Type.REPLAY)
        {
            ReplayNoticeDlg dlg = UIFormManager.Instance.GetUIForm<ReplayNoticeDlg>("ReplayNotice_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);

            dlg.set_breakpercent(percent);
            return;
        }

        if (BattleRoomViewer.IsRTS)
        {
            if (teamID == myTeamID)
            {
                myBreakPercent = percent;
            }
            else
            {
                enemyBreakPoint = percent;
            }
        }
        else if (BattleRoomViewer.IsRTS == false)
        {
            if (Scene.CurScene != Scene.Type.SIMULATOR)
            {
                AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
                if (null != dlg)
                {
                    dlg.SetWinRate(percent);
                }
            }

            myBreakPercent = percent;
            // The event receives the percent multiplied by 100 and truncated, so 0.425 becomes 42.
            EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_BattleBrokenPercent), (int)(myBreakPercent * 100));
            // 파괴 미션.
            NrTSingleton<QuestManager>.Instance.OnMissionEvent(Quest.QuestMission.MISSION.DESTROYED, (int)myBreakPercent);
        }
    }

    /// <summary>
    /// GetReserveUnitCount returns -1 for an unknown kind, so the first check rejects both missing
    /// kinds and zero counts.
    /// </summary>
    public bool CanDeployReserveUnit(GameDef.eReserveUnitType eType, int kind)
    {
        // 예약된 유닛수.
        if (GetReserveUnitCount(eType, kind) < 1)
            return false;

        // Deploy in Simulator
        if (!simReadyDeployReserveUnit)
            return false;

        // The table info serves both the drop-limit space check and the general check. Beacon
        // attackers bypass the drop limit, and generals also need the local player's
        // CanGeneralDeploy.
        BaseTable.NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.NONE);
        // 드랍 리밋.
        if (readOnly_DropLimit.CanDrop(info.Space) == false &&
            eType != GameDef.eReserveUnitType.RUT_BEACON_ATTACKER)
            return false;

        if(SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID).CanGeneralDeploy(kind) == false && info.Type == (int)GameDef.eUnitType.General)
            return false;

        // Besides answering, this check has a side effect: while a reserve type is selected, a
        // non-general kind is removed from the territory's battle units through
        // RemoveUnitForBattle.
        if(BattleRoomViewer.GetSelectReserveUnitType() != GameDef.eReserveUnitType.RUT_NONE)
        {
            if (info.Type != (int)GameDef.eUnitType.General)
                NrTSingleton<CTerritory>.Instance.RemoveUnitForBattle(kind);
        }

        // The final answer is whether this reserve type still holds at least one unit of the kind.
        if (readOnly_ReserveUnitList[(int)eType].ContainsKey(kind))
        {
            if (readOnly_ReserveUnitList[(int)eType][kind].value > 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// -1 tells a kind with no entry apart from one whose count is zero. The array must already
    /// have been set by OnAddPlayer.
    /// </summary>
    public int GetReserveUnitCount(GameDef.eReserveUnitType eType, int kind)
    {
        if (readOnly_ReserveUnitList[(int)eType].ContainsKey(kind))
            return readOnly_ReserveUnitList[(int)eType][kind].value;

        return -1;
    }

    public Dictionary<int, AC.ACInt32> GetReservedUnitList(GameDef.eReserveUnitType eType)
    {
        return readOnly_ReserveUnitList[(int)eType];
    }
    
    public bool AddUnit(short id, BattleUnitViewer viwer)
    {
        // A duplicate id returns false and leaves both collections unchanged.
        if (dicUnits.ContainsKey(id))
            return false;

        dicUnits.Add(id, viwer);
        listUnits.Add(viwer);

        return true;
    }

    public BattleUnitViewer GetUnit(short id)
    {
        if (dicUnits.ContainsKey(id))
            return dicUnits[id];

        return null;
    }

    public void Update(float elapsed)
	{
        // Order each frame: send any due frame-sync report, update bullets, check the alarm
        // distance, update live unit viewers, store the elapsed value, refresh the scene dialogs,
        // then handle room-specific UI, culling and the frame counter.
        CheckFrameSync();

        NrTSingleton<BulletViewManager>.Instance.Update();

        UpdateCheckGlobalCamera();

        for (int i = 0; i < listUnits.Count; ++i)
        {
            // Viewers of dead units stay in the list but are no longer updated.
            if(listUnits[i].isUnitDead() == true)
                continue;

            listUnits[i].Update();
        }
        elapsedTime = elapsed;

        if (Scene.CurScene == Scene.Type.REPLAY)
        {
            UpdateMainReplayUI();
        }
        else if (Scene.CurScene == Scene.Type.BATTLE)
        {
            UpdateMainUI();
        }

        SelectedUnitDlg seledtedUnitDlg = UIFormManager.Instance.FindUIForm<SelectedUnitDlg>(string.Empty);
        // Closes the selected-unit dialog once it is visible and more than 0.3 real seconds
        // separate its start stamp from now. Because of Math.Abs, a stamp in the future also
        // counts.
        if (seledtedUnitDlg != null) 
            if (seledtedUnitDlg.Visible == true)
                if(Math.Abs(SelectUnit_StartTime - Time.realtimeSinceStartup) > 0.3f)
                    seledtedUnitDlg.Close();
        
        if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.QUEST)
        {
            // 강제로 셋팅해줌.
            if (readOnly_DropLimit == null)
                SetReplayDropLimit();

            // Quest rooms get their drop limit lazily. The UI refreshes only when Current differs
            // from the value last shown.
            if (readOnly_DropLimit != null)
            {
                if (readOnly_DropLimit.Current != lastDropLimit)
                {
                    lastDropLimit = readOnly_DropLimit.Current;
                    UpdateDropLimitUI();
                }
            }
        }
        else if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.COC)
        {
            UpdateTimeStat();
        }
        else if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.DOOM)
        {
            UpdateMissionText();
        }

        if (SimBattleStage.simulator != null)
        {
            // Culling runs only on frames divisible by CULLING_MOD_VALUE. If that value were 10,
            // it would run on frames 0, 10, 20 and so on.
            if (SimBattleStage.simulator.curSimFrame % GameDef.CULLING_MOD_VALUE == 0)
                CheckShowUnit();
        }
        
        ShowFrameCnt();
    }

    void SetReplayDropLimit()
    {
        // Only during replays: takes the drop limit of the first offense-team player found in the
        // player dictionary. Elsewhere the limit stays null and Update tries again next frame.
        if (Scene.CurScene == Scene.Type.REPLAY)
        {
            foreach (var it in SimBattleStage.battleRoom.GetPlayerDic())
            {
                BattleTeam battleTeam = SimBattleStage.battleRoom.GetTeam(it.Value.teamID);
                if (battleTeam.Type == BattleTeam.eTeamType.Offense)
                {
                    this.dropLimit = it.Value.dropLimit;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// State set by SetUpdateMissionTextValue. A negative index means that parameter is not
    /// substituted.
    /// </summary>
    bool updateMissionText = false;
    BattlePlayer updateMissionTextPlayer = null;
    int updateMissionTextValueIdx1 = -1;
    int updateMissionTextValueIdx2 = -1;
    string updateMissionTextFormat = string.Empty;
    public void SetUpdateMissionTextValue(bool missionText, int valueIdx1, int valueIdx2, string format, BattlePlayer targetPlayer)
    {
        this.updateMissionText = missionText;
        this.updateMissionTextValueIdx1 = valueIdx1;
        this.updateMissionTextValueIdx2 = valueIdx2;
        this.updateMissionTextFormat = format;
        this.updateMissionTextPlayer = targetPlayer;
    }

    public void UpdateMissionText()
    {
        // Runs each frame in DOOM rooms. It needs the mission text enabled and the PvP dialog
        // cached by Init_AttackMainPVPDlg.
        if (!updateMissionText) return;
        if (null == m_pAttackMainPVPDlg) return;

        string resultText = ReplaceMissionText(updateMissionTextFormat);
        m_pAttackMainPVPDlg.set_mission_text(resultText);
    }

    public string ReplaceMissionText(string format)
    {
        string resultString = string.Empty;
        // With a target player, each non-negative index selects a usemapValues entry for its
        // parameter; indices 0 and -1, for example, fill only param1 from usemapValues[0]. If both
        // indices are negative the result stays empty, and without a player the format is returned
        // unchanged.
        if (null != updateMissionTextPlayer)
        {
            if (updateMissionTextValueIdx1 >= 0 && updateMissionTextValueIdx2 >= 0)
            {
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref resultString, format,
                                                            "param1", updateMissionTextPlayer.usemapValues[updateMissionTextValueIdx1],
                                                            "param2", updateMissionTextPlayer.usemapValues[updateMissionTextValueIdx2]);
            }
            else if (updateMissionTextValueIdx1 >= 0)
            {
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref resultString, format,
                                                            "param1", updateMissionTextPlayer.usemapValues[updateMissionTextValueIdx1]);
            }
            else if (updateMissionTextValueIdx2 >= 0)
            {
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref resultString, format,
                                                            "param2", updateMissionTextPlayer.usemapValues[updateMissionTextValueIdx2]);
            }
        }
        else
        {
            resultString = format;
        }

        return resultString;
    }

    bool showNotify = false;

    public void UpdateTimeStat()
    {
        // 부하를 적게가져간다..
        if (!showNotify &&
            BaseTable.TablePvpTimeStat.rts_notify > 0 &&
            BaseTable.TablePvpTimeStat.rts_elapsedTime < SimBattleStage.battleRoom.ELAPSEDTIME)
        {
            // Shows the configured notice once, the first time rts_notify is positive and the
            // room's elapsed time passes rts_elapsedTime. Initialize does not reset showNotify.
            GlobalFunc.SetSystemMessage(BaseTable.TablePvpTimeStat.rts_notify, string.Empty, string.Empty);
            showNotify = true;
        }
    }

	public void CheckShoweEffect()
	{
		// Each child of the instant object root is turned on within 20 units of the camera target
		// and turned off beyond that.
		for(int nChildCount = 0; nChildCount < InstantObjectManager.GetRoot().gameObject.transform.childCount; ++nChildCount)
		{
			Transform nParticlechild = InstantObjectManager.GetRoot().gameObject.transform.GetChild(nChildCount);
			float dis = NkUtil.Distance2DFromVec3(m_goCamtarget.transform.position, nParticlechild.position);

			if(dis < 20.0f)
			{
				nParticlechild.gameObject.SetActive(true);
			}
			else
			{
				nParticlechild.gameObject.SetActive(false);
			}
		}
	}

	public bool CheckFogExplored(Vector3 pos)
	{
        // Returns true when there is no fog system or the fog is off. It returns false only when
        // active fog has not explored the position.
        if (FOWSystem.instance != null && FOWSystem.instance.activateFog && !FOWSystem.instance.IsExplored(pos))
            return false;

        return true;
	}


	public bool CheckFogVisible(Vector3 pos)
	{
        // Same rule as CheckFogExplored, but using current visibility, so it can turn false again
        // after a position has been seen.
        if (FOWSystem.instance != null && FOWSystem.instance.activateFog && !FOWSystem.instance.IsVisible(pos))
            return false;

		return true;
	}

	public void CheckShowUnit()
	{
        // Culling runs only in COC rooms.
        if (SimBattleStage.battleRoom.Type != SimBattleRoom.eType.COC)
            return;

        BattlePlayer PlayerME = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        for (int i = 0; i < listUnits.Count; i++)
        {
            BattleUnitViewer nList = listUnits[i];
            TBaseObj nBaseObj = nList.get_obj();
            if (nList == null || nBaseObj == null || nBaseObj.baseGO == null) continue;
            if (nBaseObj.createFinish == false) continue;

            // The culling flag means opposite things in the two branches: for buildings, true
            // means currently shown; for units, true means currently hidden.
            if (nBaseObj.unitType == GameDef.eUnitType.Building)
            {
                float distance = NkUtil.Distance2DFromVec3(m_goCamtarget.transform.position, nBaseObj.CenterPos);
                if (distance < CheckShowUnitCullingDist)
                {
                    // A building is shown once it is in range, not already shown, and its position
                    // is explored. An enemy-team trap stays hidden unless upgraded, though
                    // observer mode shows traps anyway.
                    if (!nList.GetCullingFlag() && CheckFogExplored(nBaseObj.CenterPos) && nBaseObj.baseGO != null)
                    {   
                        bool isActive = true;   
                        if (GameDef.IsTrap(nBaseObj.kind))
                        {   
                            BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(nBaseObj.owner_uid);
                            if (null != PlayerME && PlayerME.teamID != player.teamID)
                            {   
                                if( !(((TBuildingObj)nBaseObj).isUpgrade) )
                                {
                                    isActive = false;
                                }
                            }
                        }
                        if (isActive)
                        {
                            nList.SetCullingFlag(true);
                            nList.Show(true);
                        }
                        if (NrTSingleton<CUser>.Instance.IsObserveMode)
                        {
                            if (GameDef.IsTrap(nBaseObj.kind))
                            {
                                nList.SetCullingFlag(true);
                                nList.Show(true);
                            }
                        }
                    }
                }
                else
                {
                    // Out-of-range buildings that were shown are hidden and flagged as not shown.
                    if (nList.GetCullingFlag())
                    {
                        nList.SetCullingFlag(false);
                        nList.Show(false);
                    }
                }
            }
            else
            {
                Simulator.BattleUnit battleUnit = SimBattleStage.battleRoom.GetUnit(nList.ID);

                float distance = NkUtil.Distance2DFromVec3(m_goCamtarget.transform.position, nList.get_obj().CenterPos);
                if (distance < CheckShowUnitCullingDist)
                {
                    // A hidden unit in range is unhidden only if its position is visible through
                    // the fog and the object is alive.
                    if (nList.GetCullingFlag() && CheckFogVisible(nBaseObj.CenterPos) && nBaseObj.objectState == TBaseObj.eObjState.Live)
                    {
                        nList.SetCullingFlag(false);
                        // Only generals and workers get their child objects reactivated. The trail
                        // and casting-effect children are left as they are, and the unit's culling
                        // call is told whether it is casting.
                        if (GameDef.IsGeneral(nBaseObj.kind) || GameDef.IsWorker(nBaseObj.kind))
                        {
                            bool isCast = false;
                            for (int j = 0; j < nBaseObj.baseGO.gameObject.transform.childCount; j++)
                            {
                                Transform child = nBaseObj.baseGO.gameObject.transform.GetChild(j);
                                if (child.name == "Trail_general(Clone)") continue;
                                if (child.name.Contains("eff_cast_")) continue;
                                if (!child.gameObject.activeSelf)
                                    child.gameObject.SetActive(true);
                            }

                            if (nList.GetState() == "Casting")
                            {
                                isCast = true;
                            }

                            ((TUnitObj)nBaseObj).UnitCulling(isCast);

                            // The animation restarts unless the unit is in its victory pose.
                            if (((TUnitObj)nBaseObj).unitAnimation != GameDef.eAni.BATTLE_RESULT_WIN)
                            {
                                ((TUnitObj)nBaseObj).PlayAnimation();
                            }
                        }
                    }
                }
                else
                {
                    // Out of range, a unit is flagged hidden. Generals and workers also deactivate
                    // every active child object.
                    if (!nList.GetCullingFlag())
                    {
                        nList.SetCullingFlag(true);
                        if (GameDef.IsGeneral(nBaseObj.kind) || GameDef.IsWorker(nBaseObj.kind))
                        {
                            for (int j = 0; j < nBaseObj.baseGO.gameObject.transform.childCount; j++)
                            {
                                Transform child = nBaseObj.baseGO.gameObject.transform.GetChild(j);
                                if (child.gameObject.activeSelf)
                                    child.gameObject.SetActive(false);
                            }
                        }
                    }
                }
             }
        }
    }

    bool _IsAvailableUnit(int kind)
    {
        // Returns false for the six listed kind values, which ResetReservedUnit then leaves out of
        // the reserved list.
        switch (kind)
        {
            case 17:
            case 19:
            case 2001:
            case 2002:
            case 2003:
            case 9:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Passed by reference into the dialog's UpdateMainPvPUI, so the value the dialog writes
    /// carries over to the next call.
    /// </summary>
    int PvPUI_showResource = 0;

    public void UpdateMainPvPUI(UIForm MainUIDlg)
    {
        // The enemy is looked up under uid -2. Nothing happens if the local player is missing.
        BattlePlayer enemyPlayer = SimBattleStage.battleRoom.GetPlayer(-2);
        BattlePlayer myPlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        if (myPlayer == null)
            return;

        // UpdateMainUI calls this only in RTS mode, so the non-RTS branch is reached only from
        // other callers. The cast expects the main AttackMainDlg.
        if (BattleRoomViewer.IsRTS == false)
        {
            AttackMainDlg pvp_MainDlg = (AttackMainDlg)MainUIDlg;

            if (null != pvp_MainDlg)
            {
                int fillSupplyResources = enemyPlayer.GetTotalSupplyReources();
                int total = myPlayer.GetAmount();
                int lootAmount = myPlayer.LootAmount;
                pvp_MainDlg.UpdateMainPvPUI(BattleRoomViewer.IsRTS, SimBattleStage.battleRoom.WinScore, fillSupplyResources, total, lootAmount, ref PvPUI_showResource, elapsedTime);
            }
        }
        else if (NrTSingleton<CUser>.Instance.IsObserveMode)
        {
            // Observer mode casts the dialog but updates nothing.
            PVP_ObserveMainDlg pvp_ObserveMainDlg = (PVP_ObserveMainDlg)(MainUIDlg);
            
        }
        else
        {
            AttackMainPvPDlg pvp_MainDlg = (AttackMainPvPDlg)(MainUIDlg);

            // The PvP dialog updates only while visible, using the room win score and the local
            // player's amount.
            if (null == pvp_MainDlg || pvp_MainDlg.Visible == false)
                return;

            pvp_MainDlg.UpdateMainPvPUI( SimBattleStage.battleRoom.WinScore, 0, myPlayer.GetAmount(), 0, ref PvPUI_showResource, elapsedTime);
        }
	}
    
	public void ShowStartNormalBattle()
	{
        // Runs once per battle until the guard is reset.
        if (isshowedbattlestart == true)
        {
            return;
        }
        isshowedbattlestart = true;
        
        UpdateFindEnemyBtn(false);
        ShowGoldBox();

        // The start effect spawns at the world origin for 5 seconds, except during the tutorial.
        if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
        {
            string effpath = string.Format("Prefabs/Effects/eff_ui_battlestart");

            Vector3 pos = Vector3.zero;
            InstantObjectManager.Make(effpath, pos, 5.0f);
        }

        if (Scene.CurScene != Scene.Type.SIMULATOR)
        {
            // Outside the simulator scene, the start sound plays on the main dialog and the
            // countdown switches to System text 57.
            AudioManager.Instance.PlayUI(UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None).UIObject, "ETC/UI_BATTLE_START", AudioManager.ePlayType.NONE);

            AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != dlg)
            {
                dlg.SetCountDownText(NTextManager.Instance.GetText("System", 57));
            }
        }
	}

	public void ShowStartGuildBattle(BattlePlayer Offense, BattlePlayer Defense)
	{
        if (isshowedbattlestart == true)
            return;

        isshowedbattlestart = true;
        UpdateFindEnemyBtn(false);

        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
        {
            string effpath = string.Format("Prefabs/Effects/eff_ui_battlestart");

            Vector3 pos = Vector3.zero;
            InstantObjectManager.Make(effpath, pos, 5.0f);
        }

        // UI 출력
        if (Scene.CurScene != Scene.Type.SIMULATOR)
        {
            AudioManager.Instance.PlayUI(UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None).UIObject, "ETC/UI_BATTLE_START", AudioManager.ePlayType.NONE);

            AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != dlg)
            {
                dlg.SetCountDownText(NTextManager.Instance.GetText("System", 57));
            }
        }

        // The request takes the UIDs and nicknames from the room's own offense and defense
        // players. It names a start frame FRAME_SYNC_WAIT frames after the current simulation
        // frame.
        GS_SIEGEGUILDBATTLE_START_BATTLE_REQ send = new GS_SIEGEGUILDBATTLE_START_BATTLE_REQ();
        send.i64OffenserUID = SimBattleStage.battleRoom.GetOffensePlayer().uid;
        send.i64DefenserUID = SimBattleStage.battleRoom.GetDefensePlayer().uid;
        TKString.StringChar(SimBattleStage.battleRoom.GetOffensePlayer().NickName, ref send.OffenserNickName);
        TKString.StringChar(SimBattleStage.battleRoom.GetDefensePlayer().NickName, ref send.DefenserNickName);
        send.i32Frame = SimBattleStage.battleRoom.SimFrame + GameDef.FRAME_SYNC_WAIT;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_SIEGEGUILDBATTLE_START_BATTLE_REQ, send);
    }
	public void UpdateMainReplayUI()
	{
        // Pushes the remaining play time into the replay dialog on each replay frame.
        ReplayNoticeDlg dlg = UIFormManager.Instance.GetUIForm<ReplayNoticeDlg>("ReplayNotice_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);

        dlg.set_left_time(SimBattleStage.battleRoom.LeftPlayTime);
	}

    public void UpdateMainGenerallUI()
    {
        // Refreshes the PvE main dialog with the defender name, time left, run and end state,
        // loot, total resources, break percent and win score. Skipped in the simulator scene or
        // when the local player is missing.
        if (Scene.CurScene == Scene.Type.SIMULATOR)
        {
            return;
        }

        AttackMainDlg pveMainDlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);

	    if (null != pveMainDlg)
        {
		    BattlePlayer player	= SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
            if (player != null)
            {
                pveMainDlg.UpdateMainGenerallUI(SimBattleStage.battleRoom.DefNickName, SimBattleStage.battleRoom.LeftPlayTime,
                    SimBattleStage.battleRoom.IsBattleRun,  SimBattleStage.battleRoom.IsBattleEnd, player.LootAmount,
                    SimBattleStage.battleRoom.ResourceTotal, myBreakPercent, SimBattleStage.battleRoom.WinScore);
            }
	    }
    }

    public void UpdateMainUI()
    {
        // RTS rooms pick the observer or player PvP dialog by observe mode; other rooms use the
        // general dialog.
        if (BattleRoomViewer.IsRTS == true)
        {
            UIForm ava_uidlg = null;

            if (NrTSingleton<CUser>.Instance.IsObserveMode)
                ava_uidlg = UIFormManager.Instance.FindUIForm<PVP_ObserveMainDlg>("pvp_specmode2");
            else
                ava_uidlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

            UpdateMainPvPUI(ava_uidlg);
        }
        else
            UpdateMainGenerallUI();
    }
    
    public void AttachMinimapObject()
    {
        // Same lazy minimap lookup as Initialize, for callers that attach minimap objects later.
        if (enableMinimap)
        {
            if (minimapobjectlist == null)
            {
                minimapobjectlist = GameObject.Find("@MinimapObjectList");
            }

            if (minimapEffectList == null)
            {
                minimapEffectList = GameObject.Find("@MinimapEffectList");
            }
        }
    }

    public void InitWinRate()
    {
        if (Scene.CurScene != Scene.Type.SIMULATOR)
        {
            AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != dlg)
            {
                dlg.InitWinRate();
            }
        }
    }
    public void ShowGoldBox()
    {
        // Every registered unit viewer shows its gold box, including viewers of dead units.
        foreach (BattleUnitViewer battleUnit in dicUnits.Values)
        {
            battleUnit.ShowGoldBox();
        }
    }

    public void UpdateFindEnemyBtn(bool IsActive)
    {
        // Does nothing in the simulator scene; otherwise toggles the find-enemy button on the main
        // dialog.
        if (Scene.CurScene == Scene.Type.SIMULATOR)
        {
            return;
        }

        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.SetActiveFindEnemyButton(IsActive);
        }
    }

    public void UpdateDropoutBtn(bool IsActive)
    {
        // Skipped both in the simulator scene and in RTS mode.
        if (Scene.CurScene == Scene.Type.SIMULATOR)
        {
            return;
        }
        if (BattleRoomViewer.IsRTS == true)
        {
            return;
        }
        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.UpdateDropoutBtn(IsActive);
        }
    }

    public void UpdateUI_ItemCooltime()
    {
        if (Scene.CurScene == Scene.Type.SIMULATOR)
        {
            return;
        }

        // There is nothing to update until the main dialog has filled the cooldown map through
        // UpdateReservedUnitCountUI.
        if (item_cooltime_update_data.Count == 0)
            return;

        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.UpdateUI_ItemCooltime(ref item_cooltime_update_data, elapsedTime);
        }
    }
    
    public void PVP_DropLimit()
    {
        // RTS only: sends the local player's current unit space and capacity to the PvP dialog.
        if (BattleRoomViewer.IsRTS == false)
            return;


        BattlePlayer me = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

        if (me == null)
            return;

        int Nowspace = me.GetTotalUnitSpace();
        int max = me.MaxCapacity;

        AttackMainPvPDlg AVA_MainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        if (null != AVA_MainDlg)
        {
            AVA_MainDlg.PVP_DropLimit(Nowspace, max);
        }
    }

    public void COC_DropLimit()
    {
    }

    public void UpdateReservedBuildCountUI()
    {
        // -1 means no building is being cancelled.
        UpdateReservedBuildCountUI((short)(-1));
    }

    public void UpdateReservedBuildCountUI(short a_shUnitID)
    {
        // RTS only. Skipped while a building is being dragged, and while the selected building has
        // a true entry in the player's upgrade-selection map.
        if (BattleRoomViewer.IsRTS == false)
            return;

        BattlePlayer me = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        if (me == null)
            return;

        if(m_bIsDrawBuilding)
            return;

        if(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null)
        {
            if (me.dic_nowSelectUpgrade.ContainsKey(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.ID) == true)
            {
                if(me.dic_nowSelectUpgrade[NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.ID] == true)
                {
                    return;
                }
            }
        }

        AttackMainPvPDlg AVA_MainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
        if (null != AVA_MainDlg)
        {
            if (AVA_MainDlg.gameObject.activeInHierarchy)
            {
                TBuildingObj building = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj as TBuildingObj;
                // A cancel is recognised when a real unit ID was passed and it matches the
                // selected building. The dialog's selection is then cleared and the building
                // reselected.
                bool bUnBUild = a_shUnitID != -1 && building != null;



                //켄슬이 되었을때
                if (bUnBUild && building.ID == a_shUnitID)
                {
                    AVA_MainDlg.selObj = null;
                    building.SelectPvPBuilding();

                    return;
                }


                MainCameraController mainCam = GlobalFunc.GetCamera();

                // The counts refresh only when no building is selected.
                if (building == null)
                {
                    AVA_MainDlg.UpdateReservedBuildCountUI(me);
                }
            }
        }
    }

    public void ResetReservedUnit()
    {
        // Skipped in replays and RTS mode. It logs an error and stops when the reserve
        // dictionaries were never set by OnAddPlayer.
        if (Scene.CurScene == Scene.Type.REPLAY)
            return;

        if (BattleRoomViewer.IsRTS == true)
            return;

        if (item_cooltime_update_data == null)
        {
            UnityEngine.Debug.LogError("UpdateReservedUnitCountUI - item_cooltime_update_data = null");
            return;
        }

        if (readOnly_ReserveUnitList == null)
        {
            UnityEngine.Debug.LogError("UpdateReservedUnitCountUI - readOnly_ReserveUnitList = null");
            return;
        }

        // Resulting order: quest drag-and-drop items, then the units of each reserve type in type
        // order (SPONSOR skipped, each type sorted by sortnum), then regular drag-and-drop items.
        item_cooltime_update_data.Clear();
        reservedtotalunitlist.Clear();

        if (questitemworker != null)
        {
            List<ItemWorkerObject> objects = questitemworker.get_objects();

            for (int ii = 0; ii < objects.Count; ++ii)
            {
                ItemWorkerObject obj = objects[ii];

                // 드래그 드랍인 것만.
                if (obj.iteminfo.USE_TYPE != "DragAndDrop")
                    continue;

                ReserveUnitInfo repunit = new ReserveUnitInfo(obj.itemkind, obj.itemlevel, obj.itemnum, "Item");

                // Items take the SUPPORT type when supported and RUT_QUEST otherwise; units keep
                // their reserve type index.
                GameDef.eReserveUnitType type = obj.supported ? GameDef.eReserveUnitType.SUPPORT : GameDef.eReserveUnitType.RUT_QUEST;
                repunit.SetSupportUnitType(type);
                reservedtotalunitlist.Add(repunit);
            }
        }

        // supported, normal, support, sortie 묶어서 하나의 리스트를 만든다.
        for (int ii = 0; ii < 4; ++ii)
        {
            // 스폰서 유닛제거.
            if (ii == (int)GameDef.eReserveUnitType.SPONSOR)
                continue;

            // Assumes at least four reserve dictionaries. Kinds rejected by _IsAvailableUnit are
            // left out, and units are listed at level 0 with their remaining count.
            foreach (KeyValuePair<int, AC.ACInt32> map in readOnly_ReserveUnitList[ii])
            {
                if (!_IsAvailableUnit(map.Key))
                    continue;

                BaseTable.NrUnitInfo binfo = NrTSingleton<TableUnitInfo>.Instance.Get(map.Key, BaseTable.NrUnitInfoType.NONE);
                ReserveUnitInfo repunit = new ReserveUnitInfo(map.Key, 0, map.Value.value, "Unit");
                repunit.SetSupportUnitType((GameDef.eReserveUnitType)ii);
                // Two kinds of the same reserve type with the same sortnum would make Add throw.
                TempList.Add(binfo.sortnum, repunit);
            }

            // 정렬된 리스트형태로 바꾸었으니 자연스럽게 순서대로 리스트에 넣어주면된다.
            foreach (KeyValuePair<int, ReserveUnitInfo> map in TempList)
            {
                reservedtotalunitlist.Add(map.Value);
            }
            // 정렬된 유닛list는 새로 조건으로 정렬이 일어날경우 지워준다.
            TempList.Clear();
        }

        if (itemworker != null)
        {
            // 아이템까지 묶어준다.
            List<ItemWorkerObject> objects = itemworker.get_objects();
            for (int ii = 0; ii < objects.Count; ++ii)
            {
                ItemWorkerObject obj = objects[ii];

                // 드래그 드랍인 것만.
                if (obj.iteminfo.USE_TYPE != "DragAndDrop")
                    continue;

                ReserveUnitInfo repunit = new ReserveUnitInfo(obj.itemkind, obj.itemlevel, obj.itemnum, "Item");
                GameDef.eReserveUnitType type = obj.supported ? GameDef.eReserveUnitType.SUPPORT : GameDef.eReserveUnitType.RUT_QUEST;
                repunit.SetSupportUnitType(type);
                reservedtotalunitlist.Add(repunit);
            }
        }
    }

    public void UpdateReservedUnitCountUI(bool isResetPosition = false)
    {
        if (Scene.CurScene == Scene.Type.REPLAY)
            return;
        if (Scene.CurScene == Scene.Type.SIMULATOR)
        {
            return;
        }
        
        if (BattleRoomViewer.IsRTS == true)
            return;

        // Rebuilds the reserved list just before handing it, together with the selection globals,
        // to the dialog by reference. Skipped in replays, the simulator scene and RTS mode.
        ResetReservedUnit();
        AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.UpdateReservedUnitCountUI(
                                         ref reservedtotalunitlist,
                                         ref BattleRoomViewer.IsQuestAddUnit,
                                         ref BattleRoomViewer.SelectedUnitKind,
                                         ref BattleRoomViewer.SelectedItemKind,
                                         itemworker, questitemworker,
                                         ref item_cooltime_update_data,
                                         elapsedTime,
                                         readOnly_DropLimit, isResetPosition);
        }
    }

    public void UpdateDropLimitUI()
    {
        // Replays show the current and maximum drop limit as text. Battles outside RTS rebuild the
        // reserved list and let the dialog redraw it against the limit.
        if (Scene.CurScene == Scene.Type.REPLAY)
        {
            ReplayNoticeDlg dlg = UIFormManager.Instance.GetUIForm<ReplayNoticeDlg>("ReplayNotice_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != dlg)
            {
                dlg.SetDropLimitText(readOnly_DropLimit.Current, readOnly_DropLimit.Max);
            }
        }
        else if (Scene.CurScene == Scene.Type.BATTLE)
        {
            if (BattleRoomViewer.IsRTS == true)
                return;

            ResetReservedUnit();
            AttackMainDlg dlg2 = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
            dlg2.UpdateDropLimitUI(ref reservedtotalunitlist, readOnly_DropLimit);
        }
    }

    public void ShowGeneralUI(TUnitObj unitObj, bool show)
    {
        AttackMainPvPDlg AVA_MainDlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>("AttackMain_PVP10");

        // Acts only when the PvP dialog exists and is active in the hierarchy.
        if (null != AVA_MainDlg && AVA_MainDlg.gameObject.activeInHierarchy == true)
        {
            AVA_MainDlg.ShowGeneralUI(unitObj, show);
        }
    }

    public void UpdateMagicButton()
    {
    }
    
  
    public void OnSelectReserved(GameObject sender)
    {
        // Any current building selection is released first. Outside RTS this happens only when the
        // selection is a territory building.
        if (BattleRoomViewer.IsRTS == false)
        {
            if (GetSelectedBuilding() != null)
                NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
        }
        else
        {
            NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
        }

        if (0 < _selectedBuildingIDX)
        {
            _selectedBuildingIDX = 0;
        }

        UIButtonEx button = sender.GetComponent<UIButtonEx>();
		if(null == button)
			return;

        // The button data must be a PvP building row, otherwise the cast throws. A null row, or a
        // kind with no level-1 building info, stops here with the index left at zero.
        BaseTable.NrPvpBuilding data = (BaseTable.NrPvpBuilding)button.data;
        if (null == data) return; 

		int kind = data.buildingkind;
		int level = 1;
                        
		var battleType = BaseTable.NrBuildingInfoType.NONE;
		if(null != SimBattleStage.battleRoom)
			battleType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
                
		NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, battleType);

        if (null == buildingInfo)
            return;

        // After the loop, the index is set from the list count: with three buildings it becomes 4,
        // and with an empty list it becomes 1.
        long maxIDX = 0;
        foreach (CTerritoryBuilding building in GetBuildingList().Values)
        {
            if (null == building)
                continue;

            if (maxIDX < building.IDX)
            {
                maxIDX = building.IDX;
                _selectedBuildingIDX = maxIDX + 1;
            }
        }
            
        if (0 >= GetBuildingList().Count)
            _selectedBuildingIDX = 1;
        else
            _selectedBuildingIDX = GetBuildingList().Count + 1;

        // Stored for OnSelect, which creates the drag building when the pointer leaves the bar or
        // the press lasts more than a second.
        _reservedKind = kind;
        _reservedLevel = level;
    }

    public void ReleaseSelectedBuilding()
    {
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
    }

    public CTerritoryBuilding GetSelectedBuilding()
    {
        // Only selected building objects count, and only if their IDX is in this viewer's building
        // list.
        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null)
            return null;

        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj is TBuildingObj == false)
            return null;

        return GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
    }

    public CTerritoryBuilding GetBuilding(long BIDX)
    {
        if (!_buildingList.ContainsKey(BIDX))
        {
			return null;
		}

        return _buildingList[BIDX];
    }

    public List<CTerritoryBuilding> GetBuildings(int kind)
    {
        // Returns null, not an empty list, when no building has the kind.
        List<CTerritoryBuilding> list = new List<CTerritoryBuilding>();
        foreach (CTerritoryBuilding building in _buildingList.Values)
        {
            if (kind != building.kind)
                continue;

            list.Add(building);
        }

        if (list.Count == 0)
            return null;

        return list;
    }

    public Dictionary<long, CTerritoryBuilding> GetBuildingList()
    {
        return _buildingList;
    }
    
    public void SelectTempBuildCancel()
    {
        // Clears the press and drag flags, then runs the check with the failure flag set. If the
        // pointer is still down the flag is dropped; otherwise a pending drag building ends in the
        // -3 failure path.
        _IsBtnPress = false;
        m_bIsDrawBuilding = false;
        m_bIsNowPress     = false;

        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        UIScrollView scrollView = dlg.GetScrollView();
        if (null == scrollView)
        {
            UnityEngine.Debug.LogError("scrollView 가 없다");
        }
        OnUpdateUICheck(true);
    }
    /// <summary>
    /// Press bookkeeping for OnUpdateUICheck: whether a press is in progress, when it started (by
    /// Time.time), and the last pointer Y in screen pixels.
    /// </summary>
    bool m_bIsNowPress = false;
    bool m_bIsDrawBuilding = false;
    float m_fClickTime = 0.0f;
    float m_fLastDragPos = 0.0f;
    public bool IsDrawBuilding
    {
        get { return m_bIsDrawBuilding; }
    }

    public void OnUpdateUICheck()
    {
        // Does nothing unless a build button is pressed.
        if (_IsBtnPress == false)
            return;

        OnUpdateUICheck(false);
    }

    public void OnUpdateUICheck(bool a_bIsBuildingFailed)
    {
        bool isTouch = false;
        float posY = 0.0f;
        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        UIScrollView scrollView = dlg.GetScrollView();

        if (scrollView == null)
            return;

        UISprite BottomLeft_ImageBar = dlg.Get_BottomLeft_ImageBar();
        if (BottomLeft_ImageBar == null)
            return;

        // A press is the left mouse button or exactly one touch, and a press cancels the failure
        // flag. A release without the flag resets the drag state and re-enables scrolling.
        if (Input.GetMouseButton(0) || Input.touchCount == 1)
        {
            isTouch = true;
            a_bIsBuildingFailed = false;
            posY = (Input.GetMouseButton(0)) ? Input.mousePosition.y : Input.GetTouch(0).position.y;
            if (m_fLastDragPos != posY)
            {
                m_fLastDragPos = posY;
            }
        }
        else if(a_bIsBuildingFailed == false)
        {
            m_bIsDrawBuilding = false;
            m_bIsNowPress = false;
			scrollView.enabled = true;
        }

        // The bar height is scaled from a 720-pixel-tall layout to the screen. At 1080 pixels a
        // bar 100 high gives a 150-pixel line, and the pointer counts as over the map above that
        // line.
        float scale = ((float)Screen.height / 720.0f);
        float buildFailHeight = (BottomLeft_ImageBar.height * scale);

        if (isTouch)
        {
			if(m_bIsNowPress == false)
			{
				m_bIsNowPress = true;
				m_fClickTime = Time.time;
			}
            MainCameraController.Show_CameraPASSUI(true);
            // The drag building is created when the pointer moves above the bar or the press lasts
            // over one second. List scrolling stops while the drag building exists.
            if(m_bIsDrawBuilding == false)
            {
                if (buildFailHeight < posY)
                {
                    OnSelect();
                    m_bIsDrawBuilding = true;
                }

                if(Time.time - m_fClickTime > 1.0f)
                {
                    OnSelect();
                    m_bIsDrawBuilding = true;
                }
            }

            if (m_bIsDrawBuilding)
            {
				scrollView.enabled = false;
            }

            if (buildFailHeight < posY)
            {
                if (_isUIEvent == true)
                {
                    SetDragPanelEvent(false);
                }
            }
        }
        else
        {
            _IsBtnPress = false;
            m_bIsNowPress = false;
            
            _isUIEvent = false;
            MainCameraController.Show_CameraPASSUI(false);
            // On release with nothing selected, the drag building under -1 is deleted and the
            // selection is cleared.
            if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null)
            {
                DeleteBuilding(-1);
                NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
                NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
                SetDragPanelEvent(true);
                return;
            }

            long cID            = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX;
            int  kind           = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.kind;
            // The position comes from the object's X and Z, truncated to short.
            short posX          = (short)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.Pos.x;
            short buildPosY     = (short)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.Pos.z;

            CTerritoryBuilding forSendBuilding = GetBuilding(cID);

            if (forSendBuilding != null && NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.isDragTempObject == true)
            {
                AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget,
                    string.Format("BUILDING/UI_SFX_DROP_{0}", AudioManager.Instance.ChangeBuildingCode(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.code)),
                    true,
                    AudioManager.ePlayType.OVERLAP);

                var battleType = BaseTable.NrBuildingInfoType.NONE;
                if(null != SimBattleStage.battleRoom)
                    battleType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);

                BaseTable.NrBuildingInfo building = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, battleType);
                // Checks run in order, and each failure calls Drag_BuildFailed with its own code:
                // release refused (-1), released over the bar (-2), failure flag (-3), required
                // building missing (-4), ground check (-5), no table row (-6), cost over the
                // player's amount (-7), too many concurrent builds (-8).
                bool buildingOk = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.Release();

                if(buildingOk == false)
                {
                    GlobalFunc.SetSystemMessage(10, string.Empty, string.Empty);
                    Drag_BuildFailed(forSendBuilding, cID, false, -1);
                    return;
                }

				if(m_fLastDragPos < buildFailHeight)
				{
                    Drag_BuildFailed(forSendBuilding, cID, -2);
					return;
				}

                if(a_bIsBuildingFailed == true)
                {
                    GlobalFunc.SetSystemMessage(10, string.Empty, string.Empty);
                    Drag_BuildFailed(forSendBuilding, cID, -3);
					return;
                }

                BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
                NrPvpBuilding pvpbuilding = NrTSingleton<TablePvpBuildingInfo>.Instance.Get(kind, SimBattleStage.battleRoom.Type);

                if(player.IsBuildingExistence(pvpbuilding.require_buildingkind) == false)
                {
                    BaseTable.NrUnitInfo requiretable = NrTSingleton<TableUnitInfo>.Instance.Get(pvpbuilding.require_buildingkind, SimBattleStage.battleRoom.Type);

                    string requirebuildingnameText = NTextManager.Instance.GetText("PvP", 278);
                    string ErrorMessage = string.Empty;
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref ErrorMessage, 
                        requirebuildingnameText,
                        "name",			requiretable.Name);

                    GlobalFunc.SetSystemMessage(ErrorMessage, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE ,0);

                    Drag_BuildFailed(forSendBuilding, cID, -4);
                    return;
                }

                if (!TBuildingObj.CanRTSConstructBuilding(posX, buildPosY,
                    forSendBuilding.buildingObj.sizeX,
                    forSendBuilding.buildingObj.sizeY))
                {
                    GlobalFunc.SetSystemMessage(10, string.Empty, string.Empty);
				    Drag_BuildFailed(forSendBuilding, cID, -5);
				    return;
                }

                NrPvpBuilding buildingData = NrTSingleton<TablePvpBuildingInfo>.Instance.Get(kind, SimBattleStage.battleRoom.Type);
                if (buildingData == null)
				{
					Drag_BuildFailed(forSendBuilding, cID, -6);
					return;
				}
                if (buildingData.cost > player.GetAmount())
                {
                    GlobalFunc.SetSystemMessage(9, string.Empty, string.Empty);
                    Drag_BuildFailed(forSendBuilding, cID, -7);
                    return;
                }

                // With SameTimeProduction 2 and two builds already running, 2 + 1 = 3 exceeds 2
                // and the build is refused.
                if (player.GetBuildUpCount() + 1 > buildingData.SameTimeProduction)
                {
                    GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("PvP", 601) , GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);     // 건물 건설 최대개수를 초과하였습니다
                    Drag_BuildFailed(forSendBuilding, cID, -8);
                    return;
                }

                // On success the drop effect starts, the drag entry is removed, and the object
                // shows its upgrade state. Then the build request is sent, solo play queues its
                // simulator message, and drag mode and the selection are cleared.
                m_fLastDragPos = 0.0f;
				scrollView.RestrictWithinBounds(false);

                UnitDrop.Instance.BuildDropStart(forSendBuilding.buildingObj.CenterPos, kind, cID);
                DeleteBuilding(cID);
                forSendBuilding.buildingObj.ShowUpgrade(true);

                _Send_GS_PVP_BUILD_REQ(cID, kind, forSendBuilding.level, posX, buildPosY);
                _Send_EnqueSyncMessage(kind, posX, buildPosY);
                _Release_DragMode();
                NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
                NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
            }
            else
            {
                // 드랍 취소.
                DeleteBuilding(-1);
            }

            SetDragPanelEvent(true);
        }
    }

    /// <summary>
    /// Returns the camera to no-drag mode when a camera exists.
    /// </summary>
    void _Release_DragMode()
    {
        MainCameraController mainCam = GlobalFunc.GetCamera();
        if (null != mainCam)
        {
            mainCam.SetDragMode(MainCameraController.eDragMode.None);
        }
    }

    void _Send_EnqueSyncMessage(int send_kind, short posX, short posY)
    {
        // Only solo play queues locally. The message is due two frames ahead, matching
        // i32SoloClientFrame, and the build finishes maketime seconds later: with maketime 10 and
        // SIMULATOR_FPS 20, starting at frame 500, that is frame 700.
        if (SimBattleStage.battleRoom.IsSoloPlay == false)
            return;

        BaseTable.NrPvpBuilding buildinfo = NrTSingleton<TablePvpBuildingInfo>.Instance.Get(send_kind, SimBattleStage.battleRoom.Type);
        if (null == buildinfo)
        {
            NDebug.LogError("buildinfo is null");
            return;
        }
        int buildFrame = buildinfo.maketime * GameDef.SIMULATOR_FPS + SimBattleStage.simulator.curSimFrame;
        SimBattleStage.simulator.EnqueSyncMessage(new SimAddBuilding(SimBattleStage.simulator.curSimFrame + 2, buildFrame, NrTSingleton<CUser>.Instance.UID, 0, posX, posY, send_kind, 1, 0, 0, 0, 1, false));
    }

    void _Send_GS_PVP_BUILD_REQ(long send_idx, int send_kind, int buildingLevel, short posX, short posY)
    {
        // Requests a build of the given kind and level at the cell position for this room, tagged
        // with the solo frame two frames ahead.
        GS_PVP_BUILD_REQ req = new GS_PVP_BUILD_REQ();
        req.i32RoomID = SimBattleStage.battleRoom.RoomID;
        req.i64IDX = send_idx;
        req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
        req.i32BuildKind = send_kind;
        req.i32BuildLevel = buildingLevel;
        req.i16PosX = posX;
        req.i16PosY = posY;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_BUILD_REQ, req);

    }

    void Drag_BuildFailed(CTerritoryBuilding building, long send_idx, int errorNum)
    {
        // This overload passes true for a_bIsSucceed.
        Drag_BuildFailed(building, send_idx, true, errorNum);
    }


    void Drag_BuildFailed(CTerritoryBuilding building, long send_idx, bool a_bIsSucceed, int errorNum)
    {
        // Restores the pre-drag state: drag flags cleared, the drag building deleted, selection
        // cleared, scrolling re-enabled, camera drag mode reset and the panel event turned back
        // on. If the scroll view is missing, it stops before the camera and panel steps.
        m_bIsDrawBuilding = false;
        m_fLastDragPos = 0.0f;

        if (a_bIsSucceed)
        {
			MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(building.buildingObj.Pos.x, building.buildingObj.Pos.z);
			if(cell != null)
			{
				int width = building.buildingObj.sizeX;
				int height = building.buildingObj.sizeY;
			}
        }
        DeleteBuilding(send_idx);
        NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
        NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;

        AttackMainPvPDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        UIScrollView scrollView = dlg.GetScrollView();

        if (scrollView == null)
            return;
        scrollView.enabled = true;

        scrollView.RestrictWithinBounds(false);

        MainCameraController mainCam = GlobalFunc.GetCamera();

        if (null != mainCam)
        {
            mainCam.SetDragMode(MainCameraController.eDragMode.None);
        }
        SetDragPanelEvent(true);
    }

    public void BuildFailed()
    {
        // Deletes the selected object's building by IDX and clears the selection list.
        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null)
        {
            DeleteBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
        }
        NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
    }

    public void OnSelect()
    {
        // Preconditions: nothing is selected, OnSelectReserved has set a positive index, and no
        // building already uses that index.
        if (GetSelectedBuilding() != null)
            return;

		if (0 >= _selectedBuildingIDX)
		{
			NDebug.Log("0 >= _selectedBuildingIDX");
			return;
		}

        if (GetBuilding(_selectedBuildingIDX) != null)
        {
            NDebug.Log("null != GetBuilding(_selectedBuildingIDX");
            return;
        }

        // The drag building goes in under IDX -1 at cell (0, 0) with the reserved kind and level,
        // and a building object is created for it.
        CTerritoryBuilding newBuilding = AddBuilding(-1, _reservedKind, 0, _reservedLevel, 0, 0);
        if (newBuilding != null)
        {
            TBuildingObj building = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID
                                                                 , -1
                                                                 , newBuilding.IDX
                                                                 , newBuilding.cell.X
                                                                 , newBuilding.cell.Y
                                                                 , newBuilding.kind
                                                                 , newBuilding.subkind
                                                                 , newBuilding.level
                                                                 , true, true
                                                                 , (int)GameDef.GetBattleType(SimBattleStage.battleRoom.Type)
                                                                 , true);
            building.kind = newBuilding.kind;                
            newBuilding.SetObject(building);

            _buildingHpLevel = _reservedLevel;
            newBuilding.hplevel = _buildingHpLevel;

            if (building != null && building.baseGO != null)
            {
                FOWRevealer revealer =  building.baseGO.GetComponent<FOWRevealer>();
                revealer.isActive = false;         // FOW 상태때문에 임시로 꺼둔다.
            }
        }

        _buildingLevel = _reservedLevel;

        // Later steps use the -1 entry: the camera switches to building-pick mode and the object
        // is selected. The index then returns to zero, so another reserve press is needed.
        CTerritoryBuilding building_ = GetBuilding(-1);
        if (building_ == null)
            return;

        MainCameraController mainCam = GlobalFunc.GetCamera();
        
        if (null != mainCam)
        {
            mainCam.SetDragMode(MainCameraController.eDragMode.PickBuilding);
        }
        NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding(building_.buildingObj);
        _selectedBuildingIDX = 0;
        _isUIEvent = true;
    }

	public void DeleteBuilding(long BIDX)
	{
        // A building that is not in the list is still passed to TObjectManager for deletion by
        // IDX. A listed building is first unselected if it is selected, then removed from the list
        // and from the object manager.
        CTerritoryBuilding building = GetBuilding(BIDX);
        if (building == null)
        {
			bool ret = TObjectManager.DeleteBuilding(BIDX);
        }
        else
        {
            if (building == GetSelectedBuilding())
                ReleaseSelectedBuilding();

            DeleteBuildingList(building);
        }
    }

    private bool DeleteBuildingList(CTerritoryBuilding building)
    {
        // Returns false and logs when the IDX is absent.
        if (!_buildingList.ContainsKey(building.IDX))
        {
            NDebug.LogError("not Contain Key");
            return false;
        }

        _buildingList.Remove(building.IDX);

		var battleType = BaseTable.NrBuildingInfoType.NONE;
		if(null != SimBattleStage.battleRoom)
			battleType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);

        bool ret = TObjectManager.DeleteBuilding(building.IDX);
        return true;
    }

    public CTerritoryBuilding AddBuilding(long idx, int kind, int subkind, int level, int posX, int posY)
    {
		// Returns null and logs when the kind has no info for this room's building type or the
		// cell is outside the map. New buildings start as BUILDED with zero collect counts.
		var battleType = BaseTable.NrBuildingInfoType.NONE;
		if(null != SimBattleStage.battleRoom)
			battleType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);

        BaseTable.NrBuildingInfo binfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, battleType);
        if (null == binfo)
        {
            NDebug.Log("Kind를 찾을 수 없습니다. = {0}", kind);
            return null;
        }

        CTerritoryBuilding building = new CTerritoryBuilding();

        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(posX, posY);
        if (null == cell)
        {
            NDebug.Log("허용되지 않는 셀 좌표입니다. = {0}, {1}", posX, posY);
            return null;
        }
        
        building.Set(idx, kind, subkind, level, cell, CTerritoryBuilding.Status.BUILDED, 0);
        building.SetCollectCount(0, 0);

        AddBuildingList(building);
        return building;
    }
 
    private bool AddBuildingList(CTerritoryBuilding building)
    {
        // A duplicate IDX is rejected with a log entry.
        if (_buildingList.ContainsKey(building.IDX))
        {
            NDebug.Log("이미 생성되어있는 건물입니다.");
            return false;
        }

        _buildingList.Add(building.IDX, building);
        return true;
    }

    private void SetDragPanelEvent(bool isEnable)
    {
        // Enables or disables drag panel events on the PvP dialog when it exists.
        AttackMainPvPDlg AVA_MainDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != AVA_MainDlg)
        {
            AVA_MainDlg.SetDragPanelEvent(isEnable);
        }
    }

    public bool can_use_item(int itemkind, int itemlevel, bool supported)
    {
        // Item calls pass the viewer's latest elapsed value. The item worker must be set before
        // these calls.
        return itemworker.can_use_item(itemkind, itemlevel, supported, elapsedTime);
    }

    public void use_item(int itemkind, int itemlevel, bool supported)
    {
        itemworker.use_item(itemkind, itemlevel, supported, elapsedTime);
    }

    public bool can_use_questitem(int itemkind, int itemlevel, bool supported)
    {
        return questitemworker.can_use_item(itemkind, itemlevel, supported, elapsedTime);
    }

    public void use_questitem(int itemkind, int itemlevel, bool supported)
    {
        questitemworker.use_item(itemkind, itemlevel, supported, elapsedTime);
    }

    public void BattleRefill()
    {
    }

    public bool ReadyUseItem()
    {
        // Returns false without an item worker or with no item selected (kind 0 or less). The
        // check always treats the item as not supported.
        if (itemworker == null)
            return false;

        if (BattleRoomViewer.SelectedItemKind <= 0)
            return false;

        // 아이템.
        int itemkind = BattleRoomViewer.SelectedItemKind;
        int itemlevel = BattleRoomViewer.SelectedItemLevel;
        bool supported = false;

        return itemworker.can_use_item(itemkind, itemlevel, supported, elapsedTime);
    }

    public void ShowBuildArea(bool show)
    {
    }

    int buildAreaSize = 0;
    GameObject buildArea = null;
    MeshRenderer buildAreaMesh = null;
    Texture2D buildAreaTexture = null;

	public int alertAttackAlarmCnt = 0;
	public Vector3 alertAttackAlarmPos = Vector3.zero;
	public float lastCamUpdateTime = 0.0f;
	public void UpdateCheckGlobalCamera()
	{
		// Throttled to twice a second by pushing lastCamUpdateTime 0.5 seconds ahead.
		if(lastCamUpdateTime > Time.time)
			return;

        if (SimBattleStage.battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
        {
            // In RTS battles, a pending attack alarm is cleared once the camera target is within
            // 17 units of its position.
            if (alertAttackAlarmCnt > 0)
            {
                float nDistance = NkUtil.Distance2DFromVec3(m_goCamtarget.transform.position, alertAttackAlarmPos);
                if (nDistance < 17.0f)
                {
                    alertAttackAlarmCnt = 0;
                    
                }
            }
        }
		lastCamUpdateTime = Time.time + 0.5f;
	}

    UILabel frameCntLabel = null;
    public void ShowFrameCnt()
    {
    }

    // DbgButton
    GameObject dbgUnitRoot = null;
    /// <summary>
    /// Debug roots are looked up by name on first use and then cached.
    /// </summary>
    GameObject dbgHeadUp = null;
    GameObject dbgBuildingRoot = null;
    GameObject dbgBulletRoot = null;
    GameObject dbgEffectRoot = null;

    GameObject dbgObstacle = null;
    GameObject dbgTileBlockRoot = null;
    GameObject dbgNaturalObject = null;
    GameObject dbgForrow_ground = null;
    GameObject dbgTerrain_pvp_08 = null;
    GameObject dbgLight = null;

	/// <summary>
	/// Each dbgShow flag is true while its content is hidden, so the first toggle hides it.
	/// </summary>
	public bool dbgShowInterface = false;
	public bool dbgShowUnit = false;
	public bool dbgShowBuilding = false;
	public bool dbgShowEffect = false;
	public bool dbgShowTerrain = false;
	public bool dbgBlackSheepWall = false;
    public void Dbg_StopShowInterface()
    {
        if (dbgShowInterface == true)
        {
            // 인터페이스 보여준다.
            dbgShowInterface = false;
        }
        else
        {
            dbgShowInterface = true;
        }
    }

    public void Dbg_StopShowUnit()
    {
        // The unit root must exist under that name, otherwise SetActive throws.
        if (dbgUnitRoot == null)
        {
            dbgUnitRoot = GameObject.Find("@Unit Root");
        }
        if (dbgHeadUp == null)
        {
            dbgHeadUp = GameObject.Find("@HeadUp");
        }

        if (dbgShowUnit == true)
        {
            // 유닛 보여줌.
            dbgShowUnit = false;
            dbgUnitRoot.SetActive(true);
        }
        else
        {
            // 유닛 안보여줌.
            dbgShowUnit = true;
            dbgUnitRoot.SetActive(false);
        }
    }
    public void Dbg_StopShowBuilding()
    {
        if (dbgBuildingRoot == null)
        {
            dbgBuildingRoot = GameObject.Find("@Building Root");
        }

        if (dbgShowBuilding == true)
        {
            // 건물 보여줌.
            dbgShowBuilding = false;
            dbgBuildingRoot.SetActive(true);
        }
        else
        {
            // 건물 안보여줌.
            dbgShowBuilding = true;
            dbgBuildingRoot.SetActive(false);
        }
    }
    public void Dbg_StopShowEffect()
    {
        if (dbgBulletRoot == null)
        {
            dbgBulletRoot = GameObject.Find("@Bullet");
        }
        if (dbgEffectRoot == null)
        {
            dbgEffectRoot = GameObject.Find("@InstantObject");
        }

        if (dbgShowEffect == true)
        {
            // 이펙트 보여줌.
            dbgShowEffect = false;
            // Unity objects test false when missing or destroyed, so only this toggle tolerates
            // absent roots.
            if(dbgBulletRoot)
                dbgBulletRoot.SetActive(true);
            if(dbgEffectRoot)
                dbgEffectRoot.SetActive(true);
        }
        else
        {
            // 이펙트 안보여줌.
            dbgShowEffect = true;
            if(dbgBulletRoot)
                dbgBulletRoot.SetActive(false);
            if(dbgEffectRoot)
                dbgEffectRoot.SetActive(false);
        }
    }

    public void Dbg_StopShowTerrain()
    {
        if (dbgObstacle == null)
        {
            dbgObstacle = GameObject.Find("Obstacles");
        }
        if (dbgTileBlockRoot == null)
        {
            dbgTileBlockRoot = GameObject.Find("@TileBlockRoot");
        }
        if (dbgNaturalObject == null)
        {
            dbgNaturalObject = GameObject.Find("@NaturalObject");
        }
        if (dbgForrow_ground == null)
        {
            dbgForrow_ground = GameObject.Find("furrow_ground");
        }
        if (dbgTerrain_pvp_08 == null)
        {
            dbgTerrain_pvp_08 = GameObject.Find("terrain_pvp_08");
        }
        if (dbgLight == null)
        {
            dbgLight = GameObject.Find("default_light");
        }

        // All six terrain objects must be found, otherwise SetActive throws.
        if (dbgShowTerrain == true)
        {
            dbgShowTerrain = false;
            dbgObstacle.SetActive(true);
            dbgTileBlockRoot.SetActive(true);
            dbgNaturalObject.SetActive(true);
            dbgForrow_ground.SetActive(true);
            dbgTerrain_pvp_08.SetActive(true);
            dbgLight.SetActive(true);
        }
        else
        {
            dbgShowTerrain = true;
            dbgObstacle.SetActive(false);
            dbgTileBlockRoot.SetActive(false);
            dbgNaturalObject.SetActive(false);
            dbgForrow_ground.SetActive(false);
            dbgTerrain_pvp_08.SetActive(false);
            dbgLight.SetActive(false);
        }
    }

    public void Dbg_StopAiAIbehavior()
    {
        // Toggles the room AI between running and stopped.
        if (SimBattleStage.battleRoom.AIbehavior.GetAiActiveState() == false)
        {
            SimBattleStage.battleRoom.AIbehavior.Resume();
        }
        else
        {
            SimBattleStage.battleRoom.AIbehavior.Stop();
        }
    }

    public void Dbg_StopAiBattleUnit()
    {
        // Flips a debug flag held on the battle room.
        if (SimBattleStage.battleRoom.dbgStopAiBattleUnit == true)
        {
            SimBattleStage.battleRoom.dbgStopAiBattleUnit = false;
        }
        else
        {
            SimBattleStage.battleRoom.dbgStopAiBattleUnit = true;
        }
    }

    public void Dbg_StopAiMoveTo()
    {
        if (SimBattleStage.battleRoom.dbgStopAiMoveTo == true)
        {
            SimBattleStage.battleRoom.dbgStopAiMoveTo = false;
        }
        else
        {
            SimBattleStage.battleRoom.dbgStopAiMoveTo = true;
        }
    }

    public void Dbg_StopAiCpuAi()
    {
        Dictionary<long, BattlePlayer> Dicplayer = SimBattleStage.battleRoom.GetPlayerDic();
        foreach(KeyValuePair<long,BattlePlayer> map in Dicplayer)
        {
            BattlePlayer player = map.Value;

            // Each CPU player's pause flag flips on its own, so players that were in different
            // states stay in different states.
            if (player.cpuMode)
            {
                if (player.battleCPU.cpuPause)
                {
                    player.battleCPU.cpuPause = false;
                }
                else
                {
                    player.battleCPU.cpuPause = true;
                }
            }
        }
    }

    public void Dbg_MakeUnit(long _uid, int _kind)
    {
        // Spawns the unit at the camera target's X and Z.
        Vector3 center = m_goCamtarget.transform.position;
        SimBattleStage.battleRoom.DbgMakeUnit(_uid, _kind, center.x, center.z);    }

    public void Dbg_MakeUnitGrid(long _uid, int _kind, int num)
    {
        Vector3 center = m_goCamtarget.transform.position;
        // Grid origin: with the camera at (10.7, 5.2) and num 4, the start is (8, 3) and units go
        // at X 8 to 11 and Z 3 to 6, 16 in all.
        center.x = (int)(center.x - (float)(num) * 0.5f);
        center.z = (int)(center.z - (float)(num) * 0.5f);

        for (int j = 0; j < num; ++j)
        {
            for (int i = 0; i < num; ++i)
            {
                SimBattleStage.battleRoom.DbgMakeUnit(_uid, _kind, center.x + j, center.z + i);
            }
        }
    }

    public void Dbg_ShowFogSight(int teamid)
    {
        SimBattleStage.battleRoom.SetDbgFogSightTeamID(teamid);
    }

    public void Dbg_UnitCreate()
    {
        SimBattleStage.battleRoom.DbgUnitSetting();
    }
    public void Dbg_BlackSheepWall()
    {
        // Writes FlagFOW 0 when switching on and 1 when switching off.
        if (dbgBlackSheepWall == true)
        {
            // 블랙양 끈다.
            dbgBlackSheepWall = false;
            FOWSystem.instance.FlagFOW = 1;
        }
        else
        {
            dbgBlackSheepWall = true;
            FOWSystem.instance.FlagFOW = 0;
        }
    }

    public void Dbg_CpuMode()
    {
        // Switches the local player to CPU mode with "pvpcpu".
        BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        player.SetCPUMode("pvpcpu");
    }

    public void Dbg_CpuAttack()
    {
        Dictionary<long, BattlePlayer> Dicplayer = SimBattleStage.battleRoom.GetPlayerDic();
        foreach (KeyValuePair<long, BattlePlayer> map in Dicplayer)
        {
            BattlePlayer player = map.Value;

            // Every CPU-mode player receives the same attack order.
            if (player.cpuMode)
            {
                player.battleCPU.ATTACK_TARGET(100000.0f);
            }
        }
    }

    // 만들기 속도 빠르게
    public void Dbg_FastMake()
    {
        // Sets every PvP unit, building and tech time in the live tables to 1. ResetMakeTimeInfo
        // restores the snapshots taken by Initialize.
        Dictionary<int, BaseTable.NrPvPMakeUnitInfo> CopyPvpUnitList = NrTSingleton<TablePvPMakeUnitInfo>.Instance.GetUnitList(SimBattleStage.battleRoom.Type);
        foreach (KeyValuePair<int, NrPvPMakeUnitInfo> kindpair in CopyPvpUnitList)
        {
            kindpair.Value.firstmaketime = 1f;
            kindpair.Value.makeTime = 1f;
            kindpair.Value.RemainTime = 1f;
        }

        Dictionary<int, NrPvpBuilding> CopyPvpMakeBuildingList = NrTSingleton<TablePvpBuildingInfo>.Instance.GetTable();
        foreach (KeyValuePair<int, NrPvpBuilding> kindpair in CopyPvpMakeBuildingList)
        {
            kindpair.Value.maketime = 1;
        }

        Dictionary<int, NrPvpTech> copytechinfo = NrTSingleton<TablePvpTech>.Instance.GetTable();
        foreach (KeyValuePair<int, NrPvpTech> kindpair in copytechinfo)
        {
            kindpair.Value.upgrade_time = 1f;
        }
    }

    public void Dbg_FastMagic()
    {
        // Sets every magic reuse time for this room type to 3. No snapshot exists for these, so
        // ResetMakeTimeInfo does not restore them.
        Dictionary<int, NrMagicInfo> MagicList = NrTSingleton<TableMagicInfo>.Instance.GetTable(SimBattleStage.battleRoom.Type);
        foreach (KeyValuePair<int, NrMagicInfo> kindpair in MagicList)
        {
            kindpair.Value.REUSETIME = 3f;
        }
    }

    public void Dbg_ClinetImmortal(long uid) 
    {
        SimBattleStage.battleRoom.DbgUserImmortal(uid);
    }

    public void Dbg_AllImmortal()
    {
        // Makes every player in the room immortal.
        Dictionary<long, BattlePlayer> Dicplayer = SimBattleStage.battleRoom.GetPlayerDic();
        foreach (KeyValuePair<long, BattlePlayer> map in Dicplayer)
        {
            SimBattleStage.battleRoom.DbgUserImmortal(map.Key);
        }
    }

    public void Dbg_Victory(long uid)
    {
        SimBattleStage.battleRoom.DbgVictory(uid);
    }

    public void Dbg_Defeat(long uid) 
    {
        SimBattleStage.battleRoom.DbgDefeat(uid);
    }

    public void Dbg_KillUnit(short unitID) 
    {
        SimBattleStage.battleRoom.DbgKillUnit(unitID);
    }

    public void Dbg_KillOtherUnit(long uid) 
    {
        SimBattleStage.battleRoom.DbgKillOtherUnit(uid);
    }

    public void Dbg_KillUserUnit(long uid) 
    {
        SimBattleStage.battleRoom.DbgKillUserUnit(uid);
    }

    public void Dbg_KillOtherBuilding(long uid) 
    {
        SimBattleStage.battleRoom.DbgKillOtherBuildingAll(uid);
    }
    
    public void Dbg_CpuNonMagic()
    {
        Dictionary<long, BattlePlayer> dicPlayer = SimBattleStage.battleRoom.GetPlayerDic();
        foreach (BattlePlayer player in dicPlayer.Values)
        {
            // Only sets the flag; nothing here clears it.
            if (player.cpuMode == true)
            {
                player.dbgNonMagic = true;
            }
        }
    }

    public void ShowRangeAllUnitUI(bool show)
    {
        // Kind -1 means all kinds.
        ShowRangeAllSameKindUnitUI(show, -1);
    }

    public void ShowRangeAllSameKindUnitUI(bool show, int kind)
    {
        // 모든 건물 정보 체크.
        for (int ii = 0; ii < listUnits.Count; ++ii)
        {
            // Skips null viewers, resource objects, other kinds when filtering, unfinished objects
            // and unit objects. The remaining buildings show or hide their range and dummy range.
            if (listUnits[ii] == null) continue;
            if (GameDef.IsResourceObject(listUnits[ii].GetKind())) continue;
            if (listUnits[ii].GetKind() != kind && kind != -1) continue;

            BattleUnitViewer battleUnit = listUnits[ii];
            if (battleUnit == null)
                continue;

            TBaseObj obj = battleUnit.get_obj();
            if (obj == null || obj.baseGO == null)
                continue;

            if (obj.createFinish == false)
                continue;

            if (obj is TUnitObj)
                continue;

            ((TBuildingObj)obj).ShowRange(show, false);
            ((TBuildingObj)obj).ShowDummyRange(show, false);
        }
    }

    public void ShowRotateAllUnitUI(bool show)
    {
        ShowRotateAllSameKindUnitUI(show, -1);
    }

    public void ShowRotateAllBuildingUI(bool show)
    {
        // Kind -2 limits the pass to buildings.
        ShowRotateAllSameKindUnitUI(show, -2);
    }

    public void ShowRotateAllSameKindUnitUI(bool show, int kind)
    {
        // 모든 건물 정보 체크.
        for (int ii = 0; ii < listUnits.Count; ++ii)
        {
            // A kind of 0 or more matches exactly, -1 takes all kinds and -2 only buildings. Units
            // get their rotate UI; buildings get range, dummy range and both rotate UIs.
            if (listUnits[ii] == null) continue;
            if (GameDef.IsResourceObject(listUnits[ii].GetKind())) continue;
            if (listUnits[ii].GetKind() != kind && kind >= 0) continue;
            if (listUnits[ii].isBuilding() == false && kind == -2) continue;

            BattleUnitViewer battleUnit = listUnits[ii];
            if (battleUnit == null)
                continue;

            TBaseObj obj = battleUnit.get_obj();
            if (obj == null || obj.baseGO == null)
                continue;

            if (obj.createFinish == false)
                continue;

            if (obj is TUnitObj)
            {
                ((TUnitObj)obj).ShowRotateUI(show);
            }
            else
            {
                ((TBuildingObj)obj).ShowRange(show, false);
                ((TBuildingObj)obj).ShowDummyRange(show, false);
                ((TBuildingObj)obj).ShowRotateUI(show); ((TBuildingObj)obj).ShowPvPRotateUI(show);
            }
        }
    }

    public void OffRotateUICatapult()
    {
        for (int ii = 0; ii < listUnits.Count; ++ii)
        {
            BattleUnitViewer battleUnit = listUnits[ii];
            TBaseObj obj = battleUnit.get_obj();

            // Only finished unit objects of kind 1018 are affected.
            if (battleUnit == null || obj == null ||
                obj.baseGO == null || obj.createFinish == false ||
                obj.kind != 1018)
                continue;

            if (obj is TUnitObj)
                ((TUnitObj)obj).ShowRotateUI(false);
        }
    }

    // 드랍리밋 범위 전체 유닛 UI 끄기
    public void OffDropLimitRangeAllUnitUI()
    {
        for (int ii = 0; ii < listUnits.Count; ++ii)
        {
            BattleUnitViewer battleUnit = listUnits[ii];
            TBaseObj obj = battleUnit.get_obj();
            // Only finished soldier unit objects hide their drop-limit range.
            if (battleUnit == null || obj == null ||
                    obj.baseGO == null || obj.createFinish == false || obj.unitType != GameDef.eUnitType.Soldier)
            {
                continue;
            }
            if (obj is TUnitObj)
                ((TUnitObj)obj).ShowDropLimitRange(false);
        }
    }

    /// <summary>
    /// Pending server frame (-1 when none) and the last frame already reported.
    /// </summary>
    private int frameSyncServFrame = -1;
    private int lastFrameSync = -1;

    public void SetFrameSyncTiming(int servFrame)
    {
        frameSyncServFrame = servFrame;

        // Reports at once when the local simulation is within SIMULATOR_SYNC frames of the server
        // frame; otherwise CheckFrameSync retries each Update. With server frame 300 and local
        // frame 290 the gap is 10, so it is sent at once when SIMULATOR_SYNC is above 10.
        if (frameSyncServFrame - SimBattleStage.battleRoom.SimFrame < GameDef.SIMULATOR_SYNC)
            SendFrameSync();
    }

    private void SendFrameSync()
    {
        // A frame that has already been reported is not sent twice.
        if (lastFrameSync == frameSyncServFrame)
            return;

        CLIENT_GS_FRAME_SYNC_NFY send = new CLIENT_GS_FRAME_SYNC_NFY();

        send.i64ChiefUID = NrTSingleton<CPvproom>.Instance.ChiefUid;
        send.i32RoomID = SimBattleStage.battleRoom.RoomID;
        send.i32SrvFrame = frameSyncServFrame;
        send.i32ClientFrame = SimBattleStage.battleRoom.SimFrame;

        // The simulator's hash, position, state, amount, usemap, message count and random values
        // for the server frame are written straight into the packet fields.
        SimBattleStage.battleRoom.GetSimulatorHashValue(frameSyncServFrame, ref send.i64HashValue, ref send.fHashPos, ref send.i32HashState, ref send.i32HashAmount, ref send.i32HashUsemap, ref send.i32HashMsgcnt, ref send.i32HashRandNum);
        SendPacket.GetInstance().SendObject(ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY, send);

        // Recording the frame and clearing the pending value stops CheckFrameSync until
        // SetFrameSyncTiming is called again.
        lastFrameSync = frameSyncServFrame;
        frameSyncServFrame = -1;
    }

    private void CheckFrameSync()
    {
        if (frameSyncServFrame > -1 && frameSyncServFrame - SimBattleStage.battleRoom.SimFrame < GameDef.SIMULATOR_SYNC)
            SendFrameSync();
    }

    private void PerformanceWrite(string skillname)
    {
        // Stamped with the room's simulation frame and elapsed time.
        PerformanceLog.Log(SimBattleStage.battleRoom.SimFrame, SimBattleStage.battleRoom.ElapsedTime, string.Format("{0}", skillname));
    }


    private float preFps = 0.0f;
    private long preGCMemory = 0;
    private int prePathFindCnt = 0;

    private void PerformanceCheck()
    {
        // 전체 프로파일 모드를 이용하는게 더 정확함
        int soundCount = 0;
        // Counts the audio play controls that currently hold a clip.
        foreach (AudioManager.PolyControl audioControl in AudioManager.Instance.playControlList)
        {
            if (audioControl.audio_clip != null)
            {
                soundCount++;
            }
        }

        float dFps = Fps.GetFPS();
        long dgcMemory = Fps.GetgcTotalMemory();
        int pathFindCnt = GlobalFunc.battleDbg_pathFindCnt[0];

        // Logs when the previous FPS was above 5 and the current FPS fell below 70 percent of it.
        // With a previous 60 the threshold is 42, so 40 logs and 45 does not.
        if(preFps > 5.0f && (preFps - preFps * 0.3f) > dFps)
        {
            float ViewPerformance = preFps - preFps * 0.3f;
            PerformanceLog.Log(SimBattleStage.battleRoom.SimFrame, SimBattleStage.battleRoom.ElapsedTime,
                        string.Format("Fps:{0} preFPS:{1} EffectCnt={2} PlaySoundCount={3} PathQue:{4} RunPathCnt:{5} GCCout:{6} gcmem:{7} pregcmem:{8}",
                                        dFps, preFps,
                                        InstantObjectManager.GetCount(),
                                        soundCount,
                                        NavGridMain.GetRequirePathCnt(),
                                        pathFindCnt - prePathFindCnt ,
                                        Fps.GetgcCount(),
                                        dgcMemory ,
                                        preGCMemory));
        }

        // Current values become the previous ones, so the next log shows path finds since this
        // sample.
        preFps = dFps;
        preGCMemory = dgcMemory;
        prePathFindCnt = pathFindCnt;
    }
}

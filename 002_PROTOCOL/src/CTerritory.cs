/*
 * Holds the client's copy of the player's territory as one shared instance: buildings, unit groups
 * keyed by unit kind, resources kept inside the server's TERRITORY_INFO record, friend and beacon
 * lists, hunt animals, and one temporary building used while a new building is being placed.
 * Initialize clears the collections, then server handlers refill them through SetTerritory,
 * AddBuilding, AddUnitGroup and the Add*Info methods. After that, scene code calls
 * CreateAllBuildingObject (or the Extend variant), then CreateAllUnitObject, to build scene
 * objects from that data. Update, called repeatedly, runs per-frame palace and notification checks
 * and at most every 100 ms refreshes head-up labels, gauges and dialogs. Placement checks
 * (IsBuildOver) and build, make and upgrade checks (CanBuild, IsCreateUnit, CanUnitUpgrade) all
 * read the same building list and the resource fields of info, and many methods reach this same
 * instance through NrTSingleton<CTerritory>.Instance instead of this.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.COMMON;
using ValtaNix;
using BaseTable;

class CTerritory : NrTSingleton<CTerritory>
{
    /// <summary>
    /// Absolute end of the protection period, in the units of PublicMethod.time(); 0 means no
    /// protection. Update only shows the day-play-time popup while it is 0, and
    /// LocalPush_ProtectTimeRelease schedules nothing unless it is positive.
    /// </summary>
    public long GuardTime = 0;
    public long BeaconPushTime = 0;
    /// <summary>
    /// Copied from info.i16MapUniq by SetTerritory and reset to 0 by Initialize;
    /// CreateAllBuildingObjectExtend and UpdateBuildSelect_Extend use it, through GetMapUniq, as
    /// the key into the first-building and ground tables.
    /// </summary>
    public short MapUniq;

	/// <summary>
	/// BuildingDic and BuildingList hold the same building objects and are only changed together,
	/// in _addBuildingList and _delBuildingList. The dictionary gives IDX lookup; the list keeps
	/// insertion order, which every kind scan and the first-match GetBuilding(int) rely on.
	/// </summary>
	Dictionary<long, CTerritoryBuilding> BuildingDic = new Dictionary<long, CTerritoryBuilding>();
	List<CTerritoryBuilding>	BuildingList = new List<CTerritoryBuilding>();
	/// <summary>
	/// One group per unit kind. GetUnitGroup adds an empty level-1 group for any kind it is asked
	/// about, so lookups through it also grow this dictionary; GetUnitCount and
	/// IsTreatmentGeneral(int) test ContainsKey and add nothing.
	/// </summary>
	Dictionary<int, CTerritoryUnitGroup> UnitList = new Dictionary<int, CTerritoryUnitGroup>();
    List<CDisposableUnit> m_disposableUnit = new List<CDisposableUnit>();

    /// <summary>
    /// Unit counts per kind. SetBeaconSupportUnitCount removes an entry when its count is set to 0,
    /// so a missing key and a zero count both read back as 0 through GetBeaconSupportUnitCount.
    /// </summary>
    Dictionary<int, BEACONUNIT_LIMITINFO> BeaconUnitLimitList = new Dictionary<int, BEACONUNIT_LIMITINFO>();
    Dictionary<long, FRIEND_INFO> FriendList = new Dictionary<long, FRIEND_INFO>();
    Dictionary<long, FRIEND_RECOMMAND> FriendRecommandList = new Dictionary<long, FRIEND_RECOMMAND>();
    Dictionary<int, BEACONUNIT_LIMITINFO> FriendBeaconUnitLimitList = new Dictionary<int, BEACONUNIT_LIMITINFO>();
    Dictionary<long, BEACON_FRIEND_INFO> BeaconFriendList = new Dictionary<long, BEACON_FRIEND_INFO>();
    Dictionary<int, BEACONUNIT_LIMITINFO> FriendBeaconUnitReceiveList = new Dictionary<int, BEACONUNIT_LIMITINFO>();
    /// <summary>
    /// Units received into the beacon, keyed by beacon ID; AddBeaconUnitInfo keeps the first entry
    /// for an ID. GetTotalBeaconCapacity and CreateBeaconUnitObject both read it.
    /// </summary>
    Dictionary<long, BEACON_UNIT_INFO> BeaconUnitList = new Dictionary<long, BEACON_UNIT_INFO>();
    /// <summary>
    /// Derived territory limits (workers, maxRice, maxTree, maxHorse) read through TPM; AddBuilding
    /// calls TPM.UpdateAll after each building so the limits follow the building set.
    /// </summary>
    TerritoryParameters tpm = new TerritoryParameters();

    /// <summary>
    /// Running counter changed by IncreaseUsageWorkerNum and DecreaseUsagworkerNum with a log line
    /// each time; the worker UI does not read it, because UpdateWorkCountUI recounts from building
    /// works through GetUsageWorkerNum.
    /// </summary>
    public int UsageWorkerNum = 0;
    /// <summary>
    /// Holds at most 50 entries, enforced by add_usageworkernum_log; Initialize clears it, so it
    /// keeps the first 50 changes since the last Initialize.
    /// </summary>
    public List<string> log_usageworkernum = new List<string>(50);
    List<BEACON_UNIT_HISTORY_INFO> BeaconUnitHistory = new List<BEACON_UNIT_HISTORY_INFO>();
    Dictionary<int, int> SiegeUpgrade = new Dictionary<int, int>();
    /// <summary>
    /// Scratch list refilled on every GetRemainSectionBuildingCount call; its contents only matter
    /// during that call.
    /// </summary>
    List<int> buildSelectUIBuildingKind = new List<int>();
    List<CHuntUnit> HuntUnitList = new List<CHuntUnit>();

    UILabel lbWorkerCount;
    UILabel lbWorkerCountText;
    /// <summary>
    /// The beacon head-up labels are looked up on the first successful call to
    /// UpdateBeaconUnitCountUI and reused after that; Initialize does not reset them.
    /// </summary>
    UILabel lbBeaconWorkerCount;
    UILabel lbBeaconWorkerCountText;

	CTerritory()
	{
	}

	public void add_usageworkernum_log(string log)
	{
		// Once 50 entries exist, later entries are dropped instead of replacing old ones.
		if (log_usageworkernum.Count >= 50)
			return;
		// Each entry pairs the caller's tag with the counter at that moment; for example,
		// Initialize writes "[Intialize:0]".
		log_usageworkernum.Add( string.Format("[{0}:{1}]", log, UsageWorkerNum));
	}

	/// <summary>
	/// Returns the live list itself, so a caller that adds or removes items changes the territory
	/// and bypasses BuildingDic.
	/// </summary>
	public List<CTerritoryBuilding> buildingList
	{
		get {return BuildingList;}
	}

	public Dictionary<long, BEACON_UNIT_INFO> _BeaconUnitList
	{
		get { return BeaconUnitList; }
	}

	public TerritoryParameters TPM
	{
		get { return tpm; }
		// The setter is empty, so assigning TPM changes nothing and tpm always stays the object
		// created with the field.
		private set {}
	}

	/// <summary>
	/// Looked up on each access from the MakeUnit_New4 form through GetUIForm; SetCash hands it to
	/// CountingNumeric to animate the cash change on that dialog.
	/// </summary>
	UILabel label_makeunit_cash
	{
		get
		{
			MakeUnitDlg dlg = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4");
			return dlg.GetCashLabel();
		}
	}
	
	//PVP 접속 전 값 저장
	public long		RevengePlunderID
	{
		set{revengeplunderid = value;}
		get{return revengeplunderid;}
	}

	//모닥불 시뮬레이션 BattleServerMode없이 배틀 시뮬레이션
	public bool		IsSimulatorBattle
	{
		set{Issimulatorbattle = value;}
		get{return Issimulatorbattle;}
	}

	public int		BattleBonusTree
	{
		get{return battlebonustree;}
		set{battlebonustree = value;}
	}

	public int		BattleBonusRice
	{
		get {return battlebonusrice;}
		set {battlebonusrice = value;}
	}

    public int FriendBeaconTotalCapacity  //친구의 비콘에 들어있는 유닛의 전체 Capacity
    {
        get { return friendbeacontotalcapacity; }
        set { friendbeacontotalcapacity = value; }
    }
    public long FriendBeaconUid  // 친구의 비콘정보 모두 UI에서 저장한뒤 요청할시에 비교하여 요청
    {
        get { return friendbeaconuid; }
        set { friendbeaconuid = value; }
    }
    public int FriendBeaconLevel   // 현재 Request한 친구비콘 LEVEL
    {
        get { return friendbeaconlevel; }
        set { friendbeaconlevel = value; }
    }
    public int FriendBeaconSendedCnt	 // 응답: 친구의 비콘에 이미 나의 유닛이 몇개나 있느냐
    {
        get { return friendbeaconsendedcnt; }
        set { friendbeaconsendedcnt = value; }
    }
    public int FriendBeaconPermitCnt				// 응답: 친구의 비콘으로부터 파견미션이 가능한 나의 현재 장수가 몇인이냐.
    {
        get { return friendbeaconpermitcnt; }
        set { friendbeaconpermitcnt = value; }
    }
    int	friendbeaconlevel = 0;
    int friendbeaconsendedcnt = 0;
    int friendbeaconpermitcnt = 0;
	long friendbeaconuid = 0;
	int	 friendbeacontotalcapacity = 0;
    //친구추천 수
    public int FriendRecommentCnt
    {
        get { return friendrecommentcnt; }
        set { friendrecommentcnt = value; }
    }

    //친구수
    public int FriendCnt
    {
        get { return friendcnt; }
        set { friendcnt = value; }
    }

	int	battlebonustree = 0;
	int battlebonusrice = 0;
	bool Issimulatorbattle = false;		//모닥불 시뮬레이션
	long revengeplunderid = 0;			//침략당하려고 하는 상대 ID 저장

	int friendrecommentcnt = 0;
	int friendcnt = 0;

	/// <summary>
	/// Read by SetTotalRemainBuildingCount() outside the tutorial to decide the default visibility
	/// of the remaining-building counter.
	/// </summary>
	private bool isShowTotalRemainBuildingCount = true;
	public bool IsShowTotalRemainBuildingCount
	{
		get{return isShowTotalRemainBuildingCount;}
		set{isShowTotalRemainBuildingCount = value;}
	}

	//튜토리얼 진행중 퀘스트버튼의 이팩트를 제어
	private bool isShowTerritoryButtonEffect = true;
	public bool IsShowTerritoryButtonEffect
	{
		get{return isShowTerritoryButtonEffect;}
		set{isShowTerritoryButtonEffect = value;}
	}

	//진행가능한 퀘스트가 있을시에 나타나는 이팩트 제어
	private bool isShowQuestButtonEffect = true;
	public bool IsShowQuestButtonEffect
	{
		get{return isShowQuestButtonEffect;}
		set{isShowQuestButtonEffect = value;}
	}
	
	//영지 확장을 힐때 누가 확장 가능?
	bool isSelectExtendOk = false;
	public bool IsSelectExtendOk
	{
		get{return isSelectExtendOk;}
		set{isSelectExtendOk = value;}
	}
	
	//영지 확장시 소속월드 맵 번호
	short changeMapUniq = 0;
	public short ChangeMapUniq
	{
		get{return changeMapUniq;}
		set{changeMapUniq = value;}
	}
	
	/// <summary>
	/// Set by SetTerritoryChange from the server byte, where only 0x01 counts as true, and echoed
	/// back to the server by SendTerritoryChangePacket.
	/// </summary>
	bool m_bTerritoryChange = false;

	/// <summary>
	/// When false, AddCampUnit still records the new unit in its group, so counts stay correct, but
	/// creates no scene object and assigns no camp.
	/// </summary>
	public bool bAbleCampUnitObject = true;

	public string territory_play_sound = string.Empty;

	
	/// <summary>
	/// Read by CreateBuildingFromTemp: after a barricade is built, the next temporary barricade is
	/// placed one cell away in this direction, and NONE stops the chain.
	/// </summary>
	public GameDef.eDIRECTION direction_build { get; set; }

	/// <summary>
	/// The server's territory record. SetTerritory stores it, the resource, score, prisoner, horse
	/// and deposit setters write into its fields, and the affordability checks read rice, tree,
	/// stone, iron and horses from it.
	/// </summary>
	PROTOCOL.COMMON.TERRITORY_INFO	info;
	public TERRITORY_INFO Info
	{
		get { return info; }
	}

	// 영지 데이터를 모두 받은 상태인지 체크. ex)종족 건물 영지에 재진입등하면서 같은 시대인 경우 재확장한것 처럼보이는 현상으로 사용
	bool bAllDataReceived = false;
	public bool AllDataReceived
	{
		get { return bAllDataReceived; }
		set { bAllDataReceived = value; }
	}

    /// <summary>
    /// 영지 데이터를 초기화한다.
    /// </summary>
    /// <returns></returns>
    public bool Initialize()
	{
		// Resets the per-territory data before new server packets rebuild it. SiegeUpgrade,
		// tempBuilding, GuardTime, info, friendcnt and the cached head-up labels are left as they
		// are.
		MapUniq = 0;
		bAllDataReceived = false;
		bIsLoadFriendList = false;
        friendrecommentcnt = 0;
        
        // Unit groups and both building collections are emptied together here, so BuildingDic and
        // BuildingList stay in step.
        UnitList.Clear();
        BuildingDic.Clear();
        BuildingList.Clear();
        BeaconUnitLimitList.Clear();
        FriendList.Clear();
        FriendRecommandList.Clear();
        FriendBeaconUnitLimitList.Clear();
        FriendBeaconUnitReceiveList.Clear();
        BeaconUnitList.Clear();
        BeaconUnitHistory.Clear();
        BeaconFriendList.Clear();


		HuntUnitList.Clear();
		m_disposableUnit.Clear();
		// Time of the reset, taken from Unity's realtimeSinceStartup in seconds.
		check_remove_huntunit = Time.realtimeSinceStartup;

        UsageWorkerNum = 0;
		log_usageworkernum.Clear();

		// Written after the log was cleared, so it becomes the first of the 50 possible entries.
		add_usageworkernum_log("Intialize");

		BattleBonusRice = (0);
		BattleBonusTree = (0);

		return true;
	}

	bool bIsLoadFriendList = false;
	// 데이터 복원후 초기하시 친구를 로드했는지 체크
	public bool IsLoadFriendList
	{
		get { return bIsLoadFriendList; }
		set { bIsLoadFriendList = value; }
	}

	public void Update()
	{
		// Milliseconds from PublicMethod.time_inms; only used for the 100 ms refresh throttle
		// below.
		long curTime = PublicMethod.time_inms();

		//성 업글
		CTerritoryBuilding castle = GetBuilding((int)GameDef.eBUILDING_ID.PALACE);
		// castle comes from GetBuilding with an int argument, which picks the kind overload and
		// returns the first palace in BuildingList, not a lookup by IDX. The upgrade button is
		// turned on once the palace upgrade is complete and the button is still hidden.
		if (castle != null && castle.IsPalaceUpgradeComplete () && !castle.buildingObj.Btn_PalaceUpagrade.gameObject.activeInHierarchy)
		{
			// OnClickButtonEffectCheck is set at the end of this block, so the button, upgrade
			// effect and tutorial step are applied once rather than on every frame until the
			// button becomes active.
			if(!castle.OnClickBuildCompleteButtonCheck && !castle.OnClickButtonEffectCheck)
			{
				castle.buildingObj.ShowUpgrade(false);
				castle.buildingObj.Btn_PalaceUpagrade.gameObject.SetActive (true);

				NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);

				castle.OnClickButtonEffectCheck = true;
			}
		}
		
		// While the palace upgrade button is showing, the build progress gauge under the palace's
		// head-up is hidden so the two do not appear together.
		if (castle != null && castle.buildingObj != null)
		{
			if(castle.buildingObj.Btn_PalaceUpagrade.gameObject.activeInHierarchy)
			{
				// The head-up is found by its instantiated name, "Headup(Clone)"; if it has not
				// been created yet, nothing is hidden this frame.
				Transform workProgressbarG = castle.buildingObj.baseGO.transform.FindChild("Headup(Clone)");
				if(null != workProgressbarG)
				{
					Transform fx = NkUtil.GetChild(workProgressbarG, "build_ing_gauge2");
					fx.gameObject.SetActive(false);
				}
			}
		}

		// 성 업글 애니매이션 종료 후 처리
		if (castle != null && castle.BuildingUpgradeEffectCheck && Math.Abs(castle.BuildingUpgradeEffectStartTime - Time.realtimeSinceStartup) > 2.7f)
		{
			// Reached once more than 2.7 seconds of realtimeSinceStartup have passed since the
			// upgrade effect started; Math.Abs makes the test work whichever value is larger. The
			// flag is cleared first so the dialog opens only once.
			castle.BuildingUpgradeEffectCheck = false;

			// Reads the palace level after the upgrade, then opens the upgrade info dialog for
			// that level unless the tutorial is running or the level has no table row.
			int curPalaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

			NrPalaceUpgradeData data = NrTSingleton<TablePalaceUpgradeInfo>.Instance.Get(curPalaceLevel);
			if ( data != null && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
			{
				// 업글 설명
				NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
				// The current building selection is released before the dialog opens.
				PalaceUpgradeInfoDlg soldierInfoDlg = UIFormManager.Instance.OpenUIForm<PalaceUpgradeInfoDlg>("PalaceUpgradeInfo_New3");
				if (soldierInfoDlg)
				{
					soldierInfoDlg.SetData(true);
				}
			}
		} 

		// The popup fires once: the flag is cleared before the message box opens, and it only
		// fires while no protection time is set.
		if (NrTSingleton<CUser>.Instance.isDayPlayTimeOverPopup && (NrTSingleton<CTerritory>.Instance.GuardTime == 0))
		{
			NrTSingleton<CUser>.Instance.isDayPlayTimeOverPopup = false;
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, NTextManager.Instance.GetText("System", "15"), NTextManager.Instance.GetText("System", "16"));
		}
		
		// 다른유저한테 공격당하고있다
		if (NrTSingleton<CUser>.Instance.IsNowBattleNotify)
		{
			// The flag is consumed in the same frame, so each notify from elsewhere shows one
			// system message.
			NrTSingleton<CUser>.Instance.IsNowBattleNotify = false;
			string strText = NTextManager.Instance.GetText("Notify", "323");
			GlobalFunc.SetSystemMessage(strText, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
		}
		
		// 공격알리미
		if (NrTSingleton<CUser>.Instance.IsAttackAlram && (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY))
		{
			// Outside the territory scene the alarm flag stays set, so the history request goes
			// out on the first update after entering the territory.
			NrTSingleton<CUser>.Instance.IsAttackAlram = false;
			
			PROTOCOL.GAME.GS_PLUNDER_RESULT_HISTORY_GET_REQ get_req = new PROTOCOL.GAME.GS_PLUNDER_RESULT_HISTORY_GET_REQ();
			get_req.UIDX = NrTSingleton<CUser>.Instance.UID;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_RESULT_HISTORY_GET_REQ, get_req);
		}

		// performance.
		long dis = curTime - tick_updateresourceicon;
		// Throttle: the refresh block runs only when more than 100 ms have passed since the last
		// run. tick_updateresourceicon starts at 0, so the first call always runs; with the last
		// run at 4950, a call at 5000 is skipped and one at 5051 runs.
		if (dis > 100)
		{
			UpdateCollectCont();
			UpdateResourceIcon();
			UpdateDogHouse();
			UpdateShowSoliderMake();
			UpdateShowGeneralInjured();
			UpdateWorkGauge();
			UpdateCampCapacity();
			UpdateBeaconPushButton();

			UpdateShowWorkingEffect();

			UpdateGuardTimeUI();
			UpdateWorkCountUI();
			UpdatePrisonCountUI();
			UpdateBeaconUnitCountUI();
			UpdateHorseCountUI();

			UpdateSelectBuildingCashButton();
			UpdateCashNoticeCashButton();

            NrTSingleton<NewGuildNewsManager>.Instance.Update();

			// The timestamp is taken from before the refresh, so the time the refresh work itself
			// takes counts toward the next interval.
			tick_updateresourceicon = curTime;
		}
	}
	long tick_updateresourceicon = 0;

	public void SetTerritoryChange(byte i8TerritoryChange)
	{
		// Only the byte 0x01 gives true; 0, 0x02 and any other value give false.
		m_bTerritoryChange = (i8TerritoryChange != 0x01) ? false : true;
		Debug.Log(string.Format("SetTerritoryChange : {0}", m_bTerritoryChange));
	}
	public bool GetTerritoryChange()
	{
		Debug.Log(string.Format("GetTerritoryChange : {0}", m_bTerritoryChange));
		return m_bTerritoryChange;
	}
	public void SendTerritoryChangePacket()
	{
		PROTOCOL.GAME.GS_TERRITORY_CHANGE_SET_NFY packet	=	new PROTOCOL.GAME.GS_TERRITORY_CHANGE_SET_NFY();
		// The flag goes back to the server as 1 or 0, so any server value other than 0x01 returns
		// as 0.
		packet.byTerritoryChangeKind						=	(byte)((GetTerritoryChange())?1:0);
		Debug.Log(string.Format("SendTerritoryChangePacket : {0}", packet.byTerritoryChangeKind));
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_CHANGE_SET_NFY, packet);
	}
	
	public void SetTerritory(PROTOCOL.COMMON.TERRITORY_INFO info)
	{
		// The record is stored before the resource setters run, because SetRice and SetTree
		// compare against and write into info.
		GuardTime = info.i64GuardTime;
		MapUniq = info.i16MapUniq;
		this.info = info;

		// isCheckMax false makes SetRice push the value to the resource UI even though it already
		// equals info.i32Rice, so the display is refreshed from the new record.
		SetRice(info.i32Rice, null, false);
		SetTree(info.i32Tree, null, false);
		SetStone(info.i32Stone);
		SetIron(info.i32Iron);
		// SetCash returns at once when given a value equal to CUser.Cash, so passing the user's
		// own cash leaves both the UI and the value as they are.
		SetCash(NrTSingleton<CUser>.Instance.Cash);
		SetTerritoryChange(info.i8TerritoryChange);
	}

	public void AddBuilding(PROTOCOL.COMMON.BUILD_INFO info)
	{
		// Buildings whose kind has no table row are logged and dropped, so they never enter
		// BuildingList.
		BaseTable.NrBuildingInfo data = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get((int)info.i32BuildKind);
		if (data == null)
		{
			NDebug.Log("Kind를 찾을수 없습니다 = {0}.", info.i32BuildKind);
			return;
		}

		// A building already known by IDX is updated in place with the new data; otherwise a new
		// object is made. Both paths drop the packet if the cell is off the map.
		CTerritoryBuilding building = GetBuilding(info.i64IDX);
		
		if (building == null)
		{
			building = new CTerritoryBuilding();

			MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(info.i16Cell_X, info.i16Cell_Y);
			if (cell == null)
			{
				NDebug.Log("허용되지 않는 셀 좌표 입니다. = {0},{1}", info.i16Cell_X, info.i16Cell_Y);
				return;
			}

			// The status arrives as a raw uint and is cast straight to CTerritoryBuilding.Status.
			building.Set(info.i64IDX, info.i32BuildKind, info.i32SubKind, info.i32Level, cell, (CTerritoryBuilding.Status)info.uiStatus, info.i64Production_StartTime);
		}
		else
		{
			MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(info.i16Cell_X, info.i16Cell_Y);
			if (cell == null)
			{
				NDebug.Log("허용되지 않는 셀 좌표 입니다. = {0},{1}", info.i16Cell_X, info.i16Cell_Y);
				return;
			}
			
			building.Set(info.i64IDX, info.i32BuildKind, info.i32SubKind, info.i32Level, cell, (CTerritoryBuilding.Status)info.uiStatus, info.i64Production_StartTime);
		}
		
		// Only kind 46 takes its collect count directly from the packet.
		if (building.kind == 46)
			building.CollectCount = info.i32CollectCnt;
		// fTotalCollectCount adds the packet value on every call, so receiving the same building
		// twice adds its collect count twice.
		building.fTotalCollectCount += info.i32CollectCnt;
		
		// For an existing IDX this returns false and changes nothing, because the object was
		// already updated in place above.
		_addBuildingList(building);

		// Limits such as workers and resource maxima are recomputed after every building, so they
		// are current even halfway through a list of packets.
		TPM.UpdateAll();
	}

	public void DeleteBuilding(long BIDX)
	{
		CTerritoryBuilding building = GetBuilding(BIDX);
		if (building == null)
			return;

		// The selection is released before removal, so the selection manager does not keep
		// pointing at a building that is about to be destroyed.
		if (GetSelectedBuilding() == building)
		{
			ReleaseSelectedBuilding();
		}

		_delBuildingList(building);
	}

    public int GetUnitLevel(int UnitKind)
    {
        // GetUnitGroup adds a level-1 group for an unknown kind, so asking for a level also puts
        // an empty group into UnitList; an unknown kind therefore reads as level 1.
        CTerritoryUnitGroup unitGroup = GetUnitGroup(UnitKind);

        if (unitGroup == null)
        {
            return 1;
        }
        return unitGroup.level;
    }

    // 공성추 계열 레벨
    public void SetSiegeLevel(int _kind, int _level)
    {
        // Insert-or-replace; levels stored here are the ones CanSiegeUpgrade and the two getters
        // below read.
        if (SiegeUpgrade.ContainsKey(_kind) == true)
        {
            SiegeUpgrade[_kind] = _level;
        }
        else
        {
            SiegeUpgrade.Add(_kind, _level);
        }
    }
    public int GetSiegeLevel(int _kind)
    {
        // A kind that was never set reads as level 1, matching the default in GetUnitLevel.
        if (SiegeUpgrade.ContainsKey(_kind) == false)
        {
            return 1;
        }
        return SiegeUpgrade[_kind];
    }
    public float GetSiegePlayTime()
    {
        // Reads the row for siege kind 1 at its current level and returns that row's param; kind 2
        // is read the same way below.
        NrSiegeUpgradeInfo info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(1, GetSiegeLevel(1));
        return info.param;
    }
    public float GetSiegeGeneralCoolTime()
    {
        NrSiegeUpgradeInfo info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(2, GetSiegeLevel(2));
        return info.param;
    }


    /// <summary>
    /// 출격병력수 체크
    /// </summary>
    public void ClearBeaconUnitLimitList()
    {
        BeaconUnitLimitList.Clear();
    }

    public void ClearFriendBeaconUnitLimitList()
    {
        FriendBeaconUnitLimitList.Clear();
    }

    public void ClearFriendBeaconUnitReceiveList()
    {
        FriendBeaconUnitReceiveList.Clear();
    }

    public int GetBeaconSupportUnitCount(int UnitKind)
    {
        // A kind with no entry, including one removed by a zero count, reads as 0.
        if (true == BeaconUnitLimitList.ContainsKey(UnitKind))
        {
            return BeaconUnitLimitList[UnitKind].Count;
        }

        return 0;
    }

    public int GetFriendBeaconSupportUnitCount(int UnitKind)
    {
        if (true == FriendBeaconUnitLimitList.ContainsKey(UnitKind))
        {
            return FriendBeaconUnitLimitList[UnitKind].Count;
        }

        return 0;
    }

    public int GetTotalFriendBeaconSupportUnitCount()
    {
        int supportCnt = 0;

        // Sums counts over all unit kinds in the friend-beacon limit list.
        foreach (BEACONUNIT_LIMITINFO data in FriendBeaconUnitLimitList.Values)
        {
            supportCnt += data.Count;
        }

        return supportCnt;
    }

    public void SetBeaconSupportUnitCount(int UnitKind, int Count)
    {
        // The entry is created first so the assignment below always finds a key. A count of 0 then
        // removes it again, so the list never keeps zero entries. For example, set(5,3) adds
        // {5,3}, set(5,0) removes it, and set(7,0) adds an entry and drops it at once.
        if (false == BeaconUnitLimitList.ContainsKey(UnitKind))
        {
            BEACONUNIT_LIMITINFO data = new BEACONUNIT_LIMITINFO();
            data.UnitKind = UnitKind;
            data.Count = Count;
            BeaconUnitLimitList.Add(UnitKind, data);
        }

        if (0 == Count)
        {
            BeaconUnitLimitList.Remove(UnitKind);
        }
        else
        {
            BeaconUnitLimitList[UnitKind].Count = Count;
        }
    }

    public void SetFriendBeaconSupportUnitCount(int UnitKind, int Count)
    {
        // Same create-then-update-or-remove steps as SetBeaconSupportUnitCount, applied to the
        // friend-beacon list.
        if (false == FriendBeaconUnitLimitList.ContainsKey(UnitKind))
        {
            BEACONUNIT_LIMITINFO data = new BEACONUNIT_LIMITINFO();
            data.UnitKind = UnitKind;
            data.Count = Count;
            FriendBeaconUnitLimitList.Add(UnitKind, data);
        }

        if (0 == Count)
        {
            FriendBeaconUnitLimitList.Remove(UnitKind);
        }
        else
        {
            FriendBeaconUnitLimitList[UnitKind].Count = Count;
        }
    }

    public void AddBeaconUnitLimitInfo(int UnitKind, BEACONUNIT_LIMITINFO data)
    {
        // The first entry for a kind wins; later calls with the same kind are ignored rather than
        // replacing it.
        if (false == BeaconUnitLimitList.ContainsKey(UnitKind))
        {
            BeaconUnitLimitList.Add(UnitKind, data);
        }
    }

    public void AddFriendBeaconUnitLimitInfo(int UnitKind, BEACONUNIT_LIMITINFO data)
    {
        if (false == FriendBeaconUnitLimitList.ContainsKey(UnitKind))
        {
            FriendBeaconUnitLimitList.Add(UnitKind, data);
        }
    }

    /// <summary>
    /// As with the other Add*Info methods, a duplicate kind keeps the earlier data.
    /// </summary>
    public void AddFriendBeaconUnitReceiveInfo(int UnitKind, BEACONUNIT_LIMITINFO data)
    {
        if (false == FriendBeaconUnitReceiveList.ContainsKey(UnitKind))
        {
            FriendBeaconUnitReceiveList.Add(UnitKind, data);
        }
    }

    public int GetFriendBeaconUnitReceiveCnt(int UnitKind)
    {
        if (true == FriendBeaconUnitReceiveList.ContainsKey(UnitKind))
        {
            return FriendBeaconUnitReceiveList[UnitKind].Count;
        }

        return 0;
    }

    public void AddFriendInfo(long FriendUID, FRIEND_INFO info)
    {
        if (false == FriendList.ContainsKey(FriendUID))
        {
            FriendList.Add(FriendUID, info);
        }
    }
    /// <summary>
    /// 비콘에 파견보낼 장수수를 설정한다
    /// </summary>
    /// <param name="FriendID"></param>
    /// <param name="TotalCapacity"></param>
    public void SetFriendBeaconUnitCapacity(long FriendID, int TotalCapacity)
    {
        // Scans every friend for the matching ID instead of indexing the dictionary, and writes
        // the capacity into that friend's FRIEND_INFO object.
        foreach (FRIEND_INFO info in GetFriendList())
        {
            if (info.i64FriendUID == FriendID)
            {
                info.i32MySendCapacity = TotalCapacity;
            }
        }
    }

    public Dictionary<long, FRIEND_INFO>.ValueCollection GetFriendList()
    {
        // Live view of the dictionary's values; it reflects later adds and removes and must not be
        // enumerated while the dictionary is being changed.
        return FriendList.Values;
    }
    public void AddBeaconFriendInfo(long FriendUID, BEACON_FRIEND_INFO info)
    {
        if (false == BeaconFriendList.ContainsKey(FriendUID))
        {
            BeaconFriendList.Add(FriendUID, info);
        }
    }

    public Dictionary<long, BEACON_FRIEND_INFO>.ValueCollection GetBeaconFriendList()
    {
        return BeaconFriendList.Values;
    }

    public void SetBeaconFriendUnitInfo(long FriendUID, int beaconLevel, int beaconUnitCapacity)
    {
        // Unknown friends are ignored, so level and capacity can only be set after
        // AddBeaconFriendInfo has added the friend.
        if (false == BeaconFriendList.ContainsKey(FriendUID)) return;

        BeaconFriendList[FriendUID].i32BeaconLevel = beaconLevel;
        BeaconFriendList[FriendUID].i32BeaconUnitCapacity = beaconUnitCapacity;
    }

    public BEACON_FRIEND_INFO GetBeaconFriendInfo(long FriendUID)
    {
        if (false == BeaconFriendList.ContainsKey(FriendUID)) return null;

        return BeaconFriendList[FriendUID];
    }

    public void SetBeaconSupportedTime(long FriendUID, long SupportedTime)
    {
        // No existence check: the caller must pass a friend already in BeaconFriendList, or the
        // dictionary indexer throws KeyNotFoundException.
        BeaconFriendList[FriendUID].i64UnitSupportedTime = SupportedTime;
    }

    public bool IsOverBeaconSupportedTime(long FriendUID)
    {
        // Unknown friends read as not over the time. For known friends the result comes from
        // PublicMethod.IsOverCurDayHour with hour argument 6 and the stored support time.
        if (false == BeaconFriendList.ContainsKey(FriendUID)) return false;
        long SupportedTime = BeaconFriendList[FriendUID].i64UnitSupportedTime;
        bool IsOverCurOrNextDayHour = PublicMethod.IsOverCurDayHour(6, SupportedTime);

        return IsOverCurOrNextDayHour;
    }

    public int GetBeaconPossibleSupportCnt()
    {
        int cnt = 0;

        // Counts friends who can be supported again: null entries and the player's own UID are
        // skipped, and a friend counts when IsOverBeaconSupportedTime is true.
        foreach (BEACON_FRIEND_INFO info in BeaconFriendList.Values)
        {
            if (null == info) continue;
            if (info.i64FriendUID == NrTSingleton<CUser>.Instance.UID) continue;

            bool overSupportedTime = NrTSingleton<CTerritory>.Instance.IsOverBeaconSupportedTime(info.i64FriendUID);

            if (true == overSupportedTime)
            {
                cnt++;
            }
        }

        return cnt;
    }

    public bool IsMaxBeaconCapacity(int beaconLevel, int beaconUnitCapacity)
    {
        int maxUnitCapacity = 0;

        // Reads the beacon's CapacitySoldier at the given level. If that level has no row, the
        // maximum stays 0 and any capacity of 0 or more counts as full.
        BaseTable.NrBuildingInfo beaconData = NrTSingleton<TableBuildingInfo>.Instance.Get((int)GameDef.eBUILDING_ID.BEACON, beaconLevel);
        if (null != beaconData)
        {
            maxUnitCapacity = beaconData.CapacitySoldier;
        }

        // Full means at or above the maximum; with a maximum of 20, a capacity of 20 returns true
        // and 19 returns false.
        bool returnValue = (beaconUnitCapacity >= maxUnitCapacity) ? true : false;

        return returnValue;
    }

    public void AddFriendRecommandInfo(long FriendUID, FRIEND_RECOMMAND info)
    {
        if (false == FriendRecommandList.ContainsKey(FriendUID))
        {
            FriendRecommandList.Add(FriendUID, info);
        }
    }

    public Dictionary<long, FRIEND_RECOMMAND>.ValueCollection GetFriendRecommandList()
    {
        return FriendRecommandList.Values;
    }

    public int GetFriendRecommandCnt()
    {
        return FriendRecommandList.Count;
    }

    public void AddBeaconUnitInfo(long BeaconID, BEACON_UNIT_INFO info)
    {
        // Keyed by beacon ID; a second entry for the same ID is ignored.
        if (false == BeaconUnitList.ContainsKey(BeaconID))
        {
            BeaconUnitList.Add(BeaconID, info);
        }
    }

    public Dictionary<long, BEACON_UNIT_INFO>.ValueCollection GetBeaconUnitList()
    {
        return BeaconUnitList.Values;
    }

    public int GetReceiveBeaconUnitCount(int SolKind)
    {
        int cnt = 0;

        // Adds the unit counts of every beacon entry holding that kind, since one kind can arrive
        // in several entries.
        foreach (BEACON_UNIT_INFO data in BeaconUnitList.Values)
        {
            if (SolKind == data.i32UnitKind)
            {
                cnt += data.i32UnitCount;
            }
        }

        return cnt;
    }

    public int GetTotalBeaconCapacity()
    {
        int totCapacity = 0;

        foreach (BEACON_UNIT_INFO data in BeaconUnitList.Values)
        {
            // Capacity is per unit, so each entry adds capacity times count; two entries of (2 ×
            // 5) and (3 × 1) total 13.
            totCapacity += data.i32Capacity * data.i32UnitCount;
        }
        
        return totCapacity;
    }

    public void SetUnitLevel(int UnitKind, short Level)
    {
        // A new kind is created with level and a unit count of 0; an existing group keeps its
        // units and only changes level.
        if (UnitList.ContainsKey(UnitKind) == false)
        {   // 없으면 -
            UnitList.Add(UnitKind, new CTerritoryUnitGroup(UnitKind, Level, 0));
        }
        else
        {   // 있으면
            UnitList[UnitKind].SetLevel(Level);
        }
    }

    public void MoveBuilding(long BIDX, int x, int y)
    {
        CTerritoryBuilding building = GetBuilding(BIDX);
        if (building == null)
            return;

        // The building needs a table row; then its footprint is cleared at the old cell before the
        // cell changes and re-blocked at the new one. Reversing the order would clear the new
        // footprint instead of the old one.
        BaseTable.NrBuildingInfo data = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind);
        if (data == null)
            return;

        // 이동 전 맵 블럭(blockType) 초기화
        NrTSingleton<TerritoryMap>.Instance.RemoveBlock(building.cell, building.buildingObj.sizeX, building.buildingObj.sizeY);

        // The footprint size comes from the scene object, so the building must already have its
        // buildingObj.
        building.cell = NrTSingleton<TerritoryMap>.Instance.GetCell(x, y);

        // 이동 후 맵 블럭(blockType)
        NrTSingleton<TerritoryMap>.Instance.AddBlock(building.cell, building.buildingObj.sizeX, building.buildingObj.sizeY, building.kind);
    }
    public bool IsTreatmentGeneral()
    {
        // True when any unit group has a nonzero treatment-complete time, i.e. some unit is still
        // being treated.
        foreach (CTerritoryUnitGroup unitGroup in UnitList.Values)
        {
            if (unitGroup.GetTreatmentCompleteSec() != 0)
            {
                return true;
            }
        }
        return false;
    }
    public bool IsTreatmentGeneral(int kind)
    {
        // Uses ContainsKey directly, so an unknown kind returns false without adding a group to
        // UnitList.
        if (UnitList.ContainsKey(kind) == true && UnitList[kind].GetTreatmentCompleteSec() != 0)
        {
            return true;
        }
        return false;
    }
	public bool IsExistUnit(int kind)
	{
		int count = 0;
		// Same idea as GetUnitCount(kind) > 0, without creating a group for an unknown kind.
		if (UnitList.ContainsKey (kind) == true) {
			count = UnitList [kind].Count;
		}

		return count > 0;
	}

    public void DeleteAllUnitGroup()
    {
		// Only the data is cleared here; scene objects and camp assignments are not touched,
		// unlike DestroyAllUnit.
		UnitList.Clear ();
    }

    public void AddUnitGroup(UNIT_INFO info)
    {
        CTerritoryUnitGroup unitGroup = null;
        // An existing group keeps its level and exp; only a new group takes level and exp from the
        // packet.
        if (UnitList.ContainsKey(info.i32UnitKind) == true)
        {
            unitGroup = UnitList[info.i32UnitKind];
        }
        else
        {
            unitGroup = new CTerritoryUnitGroup(info.i32UnitKind, info.i32UnitLevel, info.i32UnitExp);
            UnitList.Add(info.i32UnitKind, unitGroup);
        }

        // The treatment time is overwritten on every packet for the kind, even when the group
        // already existed.
        unitGroup.SetTreatmentCompleteSec(info.TreatmentCompleteTime);

        // Units are appended to whatever is already in the group, so two packets for one kind add
        // their counts together.
        for (int i = 0; i < info.i32Cnt; ++i)
        {
            unitGroup.Add(new CTerritoryUnit(info.i32UnitKind));
        }

        // Receiving any unit group marks the territory data as fully received; Initialize resets
        // the flag.
        bAllDataReceived = true;
    }

    public CTerritoryUnitGroup GetUnitGroup(int kind)
    {
        // Never returns null: an unknown kind gets a new level-1, zero-exp group that is stored in
        // UnitList.
        CTerritoryUnitGroup unitGroup = null;
        if (UnitList.ContainsKey(kind) == true)
        {
            unitGroup = UnitList[kind];
        }
        else
        {   // 없으면 -
            unitGroup = new CTerritoryUnitGroup(kind, 1, 0);
            UnitList.Add(kind, unitGroup);
        }
        return unitGroup;
    }

    public TBaseObj CreateTowerUnit(int kind, float x, float y)
    {
        // Towers are only created while in the territory scene, and only for kinds with a
        // unit-table row; otherwise the result is null.
        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY)
        {
            return null;
        }

        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
        if (info == null)
            return null;

        TBaseObj unitObj = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, x, y, kind);

        return unitObj;
    }

    public void AddCampGeneral(int kind)
    {
        // A general is placed at a palace picked at random from those present, using the
        // building-based overload below.
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)GameDef.eBUILDING_ID.PALACE);
        AddCampUnit(kind, building, true);
    }

    public void AddCampUnit(int kind, CTerritoryBuilding building, bool playsound)
    {
        int x = 0;
        int y = 0;

        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
        // Only unit types 1 and 2 start at the building's cell; any other type keeps position
        // (0,0). The unit-table row must exist, since info is used without a null check.
        if (info.Type == 1 || info.Type == 2)
        {
            x = building.cell.X;
            y = building.cell.Y;
        }
		AddCampUnit(kind, x, y, playsound);
	}

	public void AddCampUnit(int kind, int x, int y, bool playsound)
	{
		// The unit is added to its group before the scene-object checks, so the data count is
		// right even when no object is made.
		CTerritoryUnitGroup unitGroup = GetUnitGroup(kind);

		CTerritoryUnit unit = new CTerritoryUnit(kind);
		unitGroup.Add(unit);

		if (bAbleCampUnitObject == false)
			return;
		BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
		if (info == null)
			return;

		// Only types 1 and 2 get a scene object and a camp; other types exist only as data.
		if (info.Type == 1 || info.Type == 2)
		{
			TBaseObj baseObj = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, x, y, kind);
			unit.Create(baseObj);
			if (playsound)
			{
				// Inside this branch the type test always holds, so the voice line plays whenever
				// playsound is true; its path is built from the unit code.
				if (info.Type == 2 || info.Type == 1 || kind == (int)GameDef.E_UNIT_KIND.GAT_KONGMING)
					AudioManager.Instance.PlaySFX(baseObj.baseGO, string.Format("CHAR/{0}_vox_choice_01", info.Code), true, AudioManager.ePlayType.OVERLAP);
			}

			bool bAlreadyExist = false;
			List<CTerritoryBuilding> camps = null;
			// Cavalry go to cavalry camps and all others to army camps. Camps still under
			// construction are excluded, and GetBuildings returns null when none qualify, in which
			// case the unit gets no camp.
			if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsCavalryman(kind))
				camps = GetBuildings((int)GameDef.eBUILDING_ID.CAVALRY_CAMP, true, false, false);
			else
				camps = GetBuildings((int)GameDef.eBUILDING_ID.ARMY_CAMP, true, false, false);
			if (camps != null)
			{
				// GetCamp picks a camp from the planned layout and reports through bAlreadyExist,
				// which is passed on to SetCampUnit.
				CTerritoryBuilding bd = CTerritoryUnitGroup.GetCamp(camps, NrTSingleton<CampUnitPlan>.Instance.GetCampUnitDatas (), kind, ref bAlreadyExist);
				bd.SetCampUnit(unit, bAlreadyExist, true);
			}
		} 

		// The make-unit dialog is refreshed if it is already open; FindUIForm does not open it.
		MakeUnitDlg dlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
		if (dlg != null)
		{
			dlg.UpdateData();
		}
	}

    public void AddUnit(int kind)
    {
        // Data only: no scene object or camp is made, unlike AddCampUnit.
        CTerritoryUnitGroup unitGroup = GetUnitGroup(kind);

        CTerritoryUnit unit = new CTerritoryUnit(kind);
        unitGroup.Add(unit);
    }

    public void AddUnit(int kind, int cnt)
    {
        CTerritoryUnitGroup unitGroup = GetUnitGroup(kind);
        // A cnt of 0 or less adds nothing, but the group for the kind is still created by
        // GetUnitGroup.
        for (int i = 0; i < cnt; ++i)
        {
            CTerritoryUnit unit = new CTerritoryUnit(kind);
            unitGroup.Add(unit);
        }
    }

    public void UpdateUnitCount(int kind, int count)
    {
        // All camp assignments and unit objects are torn down first, so the full redeploy at the
        // end does not place units twice.
        DestroyCampInfo();

        // The group is emptied and refilled with exactly count fresh units; level and treatment
        // state stay on the group object.
        CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(kind);
        unitGroup.Clear();
        for (int j = 0; j < count; ++j)
        {
            unitGroup.Add(new CTerritoryUnit(kind));
        }

        // Redeploys every unit group, not just this kind, because the teardown above cleared every
        // camp.
        NrTSingleton<CTerritory>.Instance.CreateAllUnitObject();
    }

	public void RemoveUnitForBattle(int kind)
	{
		// GetUnitGroup creates the group if it is missing, so Remove always runs on some group.
		GetUnitGroup(kind).Remove();
    }

    public int GetBuildingCount(int kind)
    {
        int iCount = 0;
        // Counts every building of the kind, including those still under construction.
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind == kind) ++iCount;
        }

        return iCount;
    }

    public int GetBuildingCountDeployable()
    {
        int iCount = 0;
        // Barricades and removable natural objects are left out; everything else counts, whatever
        // its construction state.
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (buildingList[i].kind == GameDef.KIND_BARRICADE)
                continue;
            if (GameDef.IsCanRemoveNaturalObj(buildingList[i].kind))
                continue;

            ++iCount;
        }

        return iCount;
    }
    public int GetBuildingToTalCount()
    {
        return BuildingList.Count;
    }
    public int GetBuildingCountWithoutBuild( int kind )
    {
        int cnt = 0;
        // Buildings still under construction are skipped, so only finished ones count toward kind
        // prerequisites such as CanBuild's farm and warehouse checks.
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].IsBuilding())
                continue;

            if (BuildingList[i].kind == kind)
                ++cnt;
        }

        return cnt;
    }

    public int GetUnitCount(int kind)
    {
        // Does not create a group, so an unknown kind simply reads as 0.
        if (UnitList.ContainsKey(kind) == false)
        {   // 없으면 -
            return 0;
        }

        return UnitList[kind].Count;
    }

    /// <summary>
    /// How many units of the territory have the unit code.
    /// </summary>
    public int GetPopulation(string code)
    {
        int count = 0;
        // Each group is matched by the Code of its unit-table row; groups without a row are
        // skipped.
        foreach (CTerritoryUnitGroup unitGroup in UnitList.Values)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitGroup.kind);
            if (null != info && info.Code == code)
                count += unitGroup.Count;
        }
        return count;
    }

    public int GetUnitCount()
    {
        int count = 0;
        // Counts every unit, including those under treatment; GetTotalUnitCount leaves treated
        // groups out.
        foreach (CTerritoryUnitGroup group in UnitList.Values)
        {
            count += group.Count;
        }

        return count;
    }

    public bool IsCreateUnit(short BuildLevel, int UnitKind)
    {
        // Building level is checked before resources; the first failing check decides the result.
        if (IsCreateUnitBuildLevel(BuildLevel, UnitKind) == false)
        {
            // 건물 레벨때문에 못 해
            return false;
        }
        bool horse_insufficient = false;
        // The horse-shortage flag is computed but not passed back to the caller.
        if (IsCreateUnitResource(BuildLevel, UnitKind, ref horse_insufficient) == false)
        {   // 재화때문에 안되 : 쌀/나무/말
            return false;
        }
        return true;
    }

    public int GetMaxBuildLevel_Barrack()
    {
        int result = 0;
        // Highest level among finished barracks; 0 when there are none or all are still being
        // built. The three methods below follow the same pattern for horse houses, workshops and
        // temples.
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind == (int)GameDef.eBUILDING_ID.BARRACK)
            {
                if (BuildingList[i].IsBuilding() == true)
                    continue;

                if (result < BuildingList[i].level)
                    result = BuildingList[i].level;
            }
        }
        return result;
    }

    public int GetMaxBuildLevel_HorseHouse()
    {
        int result = 0;
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind == (int)GameDef.eBUILDING_ID.HORSEHOUSE)
            {
                if (BuildingList[i].IsBuilding() == true)
                    continue;

                if (result < BuildingList[i].level)
                    result = BuildingList[i].level;
            }
        }
        return result;
    }

    public int GetMaxBuildLevel_Forge()
    {
        int result = 0;
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind == (int)GameDef.eBUILDING_ID.WORKSHOP)
            {
                if (BuildingList[i].IsBuilding() == true)
                    continue;

                if (result < BuildingList[i].level)
                    result = BuildingList[i].level;
            }
        }
        return result;
    }

    public int GetMaxBuildLevel_Temple()
    {
        int result = 0;
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind == (int)GameDef.eBUILDING_ID.TEMPLE)
            {
                if (BuildingList[i].IsBuilding() == true)
                    continue;

                if (result < BuildingList[i].level)
                    result = BuildingList[i].level;
            }
        }
        return result;
    }

    public bool IsCreateUnit(int UnitKind)
    {
        // The unit row is taken at the unit's current level. Every nonzero requirement is compared
        // with the highest finished level of its building type. A missing row allows creation.
        NrUnitInfo table = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, GetUnitLevel(UnitKind));
        if (table != null)
        {
            if (table.RequireSoldierMakeLevel != 0 && table.RequireSoldierMakeLevel > GetMaxBuildLevel_Barrack())
            {
                return false;
            }
            if (table.RequireHorseHouseMakeLevel != 0 && table.RequireHorseHouseMakeLevel > GetMaxBuildLevel_HorseHouse())
            {
                return false;
            }
            if (table.RequireSpecialMakeLevel != 0 && table.RequireSpecialMakeLevel > GetMaxBuildLevel_Forge())
            {
                return false;
            }
            if (table.RequireTempleLevel != 0 && table.RequireTempleLevel > GetMaxBuildLevel_Temple())
            {
                return false;
            }
        }

        return true;
    }

    public bool IsCreateNextUnit(int UnitKind)
    {
        // The building type comes from an if followed by an if/else-if chain, so a horse-house,
        // temple or workshop requirement replaces a barrack one. If none is set, buildingType
        // stays -1 and no requirement is ever copied below.
        NrUnitInfo table = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, GetUnitLevel(UnitKind));
        if (table == null) return false;

        int curMobilizationLevel = 0;
        int buildingType = -1;
        if (table.RequireSoldierMakeLevel != 0)
        {
            buildingType = (int)GameDef.eBUILDING_ID.BARRACK;
            curMobilizationLevel = GetMaxBuildLevel_Barrack();
        }
        if (table.RequireHorseHouseMakeLevel != 0)
        {
            buildingType = (int)GameDef.eBUILDING_ID.HORSEHOUSE;
            curMobilizationLevel = GetMaxBuildLevel_HorseHouse();
        }
        else if (table.RequireTempleLevel != 0)
        {
            buildingType = (int)GameDef.eBUILDING_ID.TEMPLE;
            curMobilizationLevel = GetMaxBuildLevel_Temple();
        }
        else if (table.RequireSpecialMakeLevel != 0)
        {
            buildingType = (int)GameDef.eBUILDING_ID.WORKSHOP;
            curMobilizationLevel = GetMaxBuildLevel_Forge();
        }

        int unitMobilizationLevel = 0;
        // Walks the unit table in KindList order. While the current building level is at least the
        // last requirement seen, the next kind's requirement for that building type is copied, and
        // the walk stops at UnitKind. Example with barrack level 3 and kinds A(1), B(3), C(5),
        // UnitKind C: A gives 1, B gives 3, C gives 5, then stop.
        foreach (int kind in NrTSingleton<TableUnitInfo>.Instance.KindList())
        {
            NrUnitInfo iter = NrTSingleton<TableUnitInfo>.Instance.Get(kind);
            if (iter == null) continue;

            if (curMobilizationLevel >= unitMobilizationLevel)
            {
                if (buildingType == (int)GameDef.eBUILDING_ID.BARRACK)
                {
                    unitMobilizationLevel = iter.RequireSoldierMakeLevel;
                }
                if (buildingType == (int)GameDef.eBUILDING_ID.HORSEHOUSE)
                {
                    unitMobilizationLevel = iter.RequireHorseHouseMakeLevel;
                }
                else if (buildingType == (int)GameDef.eBUILDING_ID.TEMPLE)
                {
                    unitMobilizationLevel = iter.RequireTempleLevel;
                }
                else if (buildingType == (int)GameDef.eBUILDING_ID.WORKSHOP)
                {
                    unitMobilizationLevel = iter.RequireSpecialMakeLevel;
                }
            }

            if (kind == UnitKind)
                break;
        }

        // The requirement found above becomes the level argument, so IsCreateUnitBuildLevel
        // compares UnitKind's own requirements with it; in the example above, C's requirements are
        // checked against 5.
        bool result = IsCreateUnitBuildLevel(System.Convert.ToInt16(unitMobilizationLevel), UnitKind);
        return result;
    }

    public bool IsCreateUnitBuildLevel(int BuildLevel, int UnitKind)
    {
		// One BuildLevel is compared with every nonzero requirement of the unit at its current
		// level. For example, RequireSoldierMakeLevel 4 with BuildLevel 3 fails. A missing row
		// passes.
		NrUnitInfo table = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, GetUnitLevel(UnitKind));
        if (null != table)
        {
            if (0 != table.RequireSoldierMakeLevel && table.RequireSoldierMakeLevel > BuildLevel)
            {
                return false;
            }
            if (0 != table.RequireHorseHouseMakeLevel && table.RequireHorseHouseMakeLevel > BuildLevel)
            {
                return false;
            }
            if (0 != table.RequireGeneralMakeLevel && table.RequireGeneralMakeLevel > BuildLevel)
            {
                return false;
            }
            if (0 != table.RequireSpecialMakeLevel && table.RequireSpecialMakeLevel > BuildLevel)
            {
                return false;
            }
            if (0 != table.RequireTempleLevel && table.RequireTempleLevel > BuildLevel)
            {
                return false;
            }
        }
        return true;
    }

    public bool IsCreateUnitResource(int BuildLevel, int UnitKind, ref bool horse_insufficient)
    {
        // The horse flag is reset first, so it is only true when the last failing check was
        // horses.
        horse_insufficient = false;

        NrUnitInfo table = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, GetUnitLevel(UnitKind));
        if (null != table)
        {
            // Each zero cost is skipped; rice, then tree, then horses are compared with the
            // amounts held in info.
            if (0 != table.MakeCostRice && table.MakeCostRice > info.i32Rice)
            {
                return false;
            }
            if (0 != table.MakeCostTree && table.MakeCostTree > info.i32Tree)
            {
                return false;
            }
            if (0 != table.useHorse && table.useHorse > info.HorseNum)
            {
                horse_insufficient = true;
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The one building being placed but not yet confirmed. It has IDX -1, is not in BuildingList,
    /// and IsBuildOver falls back to it when an IDX is not found.
    /// </summary>
    CTerritoryBuilding tempBuilding = null;

    public void CreateTempBuilding(int kind, int subkind, int x, int y)
    {
        // Only one temporary building may exist; a second request only logs a warning until
        // DeleteTempBuilding clears it.
        if (tempBuilding != null)
        {
            NDebug.LogWarning("tempBuilding is not null");
            return;
        }

        NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(kind);
        if (null == info)
            return;

        CTerritoryBuilding building = new CTerritoryBuilding();
        building.IDX = -1;
        building.kind = info.Kind;
        building.buildingcode = info.Code;

        BaseTable.NrUnitInfo tInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);

        bool isTower = tInfo.IsDefenseTower();
        bool isTrap = tInfo.istrap > 0 ? true : false;
        bool isBarricade = tInfo.IsBarricade();

        int buildingSizeX = info.SizeX;
        int buildingSizeY = info.SizeY;
        // For subkind 1 or 3 the footprint is swapped with an XOR swap, so a 2×3 building searches
        // for a 3×2 space.
        if (subkind == 1 || subkind == 3)
        {
            buildingSizeX ^= buildingSizeY;
            buildingSizeY ^= buildingSizeX;
            buildingSizeX ^= buildingSizeY;
        }

        // The empty-cell search starts from the requested cell; no space left shows system message
        // 288 and creates nothing.
        MapCell cell = NrTSingleton<TerritoryMap>.Instance.FindEmptyCell(NrTSingleton<TerritoryMap>.Instance.GetCell(x, y), buildingSizeX, buildingSizeY, kind, 30);
        if (cell == null)
        {
            // 더는 건물을 지을수 없습니다.
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "288"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
            return;
        }

        GlobalFunc.GetCamera().MoveCamera(cell.X + info.SizeX / 2f + 1f, cell.Y + info.SizeX / 2f + 1f);
        // The scene object gets IDX -1 and level 1, matching the temporary data object.
        TBuildingObj buildingObj = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID, -1, building.IDX, cell.X, cell.Y, kind, subkind, 1);
        if (buildingObj == null)
        {
            NDebug.LogWarning("Can't find Building Obj" + building.IDX);
            return;
        }
        buildingObj.kind = info.Kind;

        building.buildingObj = buildingObj;

        // tempBuilding is only set once the scene object exists, so a failed creation leaves no
        // temporary building behind.
        tempBuilding = building;

        buildingObj.ShowGrid(true);
        buildingObj.Select(true);
        buildingObj.ShowBuildConfirmButton(true);

        // Barricades also get the continue button, which lets CreateBuildingFromTemp chain the
        // next barricade.
        if (GameDef.IsBarricade(info.Kind) == true)
        {
            buildingObj.ShowBuildContinueButton(true);
        }

        // Marked as temporary on the scene object as well, alongside the grid, selection and
        // confirm button shown above.
        buildingObj.tempObject = true;
    }

    public void CreateBuildingFromTemp(PROTOCOL.GAME.GS_COMMAND_ACK _ack, PROTOCOL.COMMON.BUILD_INFO info, ref bool build_continue)
    {
        NrBuildingInfo buildData = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(info.i32BuildKind);
        if (null == buildData)
            return;

        // Barricades set build_continue so the caller and the code below place the next one; every
        // other kind clears it.
        if (GameDef.IsBarricade(buildData.Kind) == true)
        {
            build_continue = true;
        }
        else
        {
            build_continue = false;
        }

        // The permanent scene object takes its cell and kind from the server's ack, not from the
        // temporary building.
        TBuildingObj buildingObj = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID, -1, info.i64IDX, _ack.Cell_X, _ack.Cell_Y, _ack.Kind, info.i32SubKind, 1);
        if (buildingObj == null)
        {
            NDebug.LogError("Failed create buliding : Idx:{0}, Kind:{1}", info.i64IDX, _ack.Kind);
            return;
        }

        CTerritoryBuilding new_building = new CTerritoryBuilding();
        new_building.buildingObj = buildingObj;

        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell((float)_ack.Cell_X, (float)_ack.Cell_Y);
        // Kinds 46 and 3 start with production time 0; every other kind starts producing from the
        // current PublicMethod.time().
        long prod_time = (_ack.Kind == 46 || _ack.Kind == 3) ? 0 : PublicMethod.time();
        new_building.Set(info.i64IDX, _ack.Kind, info.i32SubKind, 1, cell, (CTerritoryBuilding.Status)info.uiStatus, prod_time);
        // The running work (create command, target, complete time) is copied from the ack;
        // IsPrisoner above 0 marks it as done with prisoners.
        new_building.SetWork(_ack.WORKIDX, 0, _ack.TARGETIDX, _ack.Kind, _ack.SkillKind, _ack.CommandType, _ack.CompleteTime, (_ack.IsPrisoner > 0) ? true : false);

        new_building.buildinginfo = buildData;
        AudioManager.Instance.PlaySFX(new_building.buildingObj.baseGO, "BUILDING/UI_SFX_BUILD_START", true, AudioManager.ePlayType.OVERLAP);

        // Added to both collections; a duplicate IDX is refused there with a log message.
        _addBuildingList(new_building);

        // The next barricade is offered one cell further in direction_build: RIGHT from (10,4)
        // gives (11,4), and UP gives (10,3). CreateTempBuilding refuses while tempBuilding is
        // still set, so the earlier temp must have been deleted for the chain to continue.
        if (build_continue == true)
        {
            int _cell_x = _ack.Cell_X;
            int _cell_y = _ack.Cell_Y;

            if (NrTSingleton<CTerritory>.Instance.direction_build != GameDef.eDIRECTION.NONE)
            {
                // 한 칸 이동
                switch (NrTSingleton<CTerritory>.Instance.direction_build)
                {
                    case GameDef.eDIRECTION.RIGHT: _cell_x++; break;
                    case GameDef.eDIRECTION.UP: _cell_y--; break;
                    case GameDef.eDIRECTION.LEFT: _cell_x--; break;
                    case GameDef.eDIRECTION.DOWN: _cell_y++; break;
                }

                CreateTempBuilding(_ack.Kind, info.i32SubKind, _cell_x, _cell_y);
            }
        }
    }

    public void DeleteTempBuilding()
    {
        // Does nothing without a temporary building or without a table row for its kind; in the
        // second case tempBuilding stays set.
        if (tempBuilding == null)
            return;

        NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(tempBuilding.kind);
        if (null == info)
            return;

        // The cell is taken from the scene object's position, whose x and z axes map to the map's
        // X and Y.
        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(tempBuilding.buildingObj.Pos.x, tempBuilding.buildingObj.Pos.z);

        // Natural objects count in this overlap test. The map block is only cleared when the temp
        // overlaps nothing, so cells blocked by another building are not cleared.
        bool isOverLap = IsBuildOver(tempBuilding.IDX, (int)tempBuilding.buildingObj.Pos.x, (int)tempBuilding.buildingObj.Pos.z, tempBuilding.buildingObj.sizeX, tempBuilding.buildingObj.sizeY, true);
        if (!isOverLap)
        {
            NrTSingleton<TerritoryMap>.Instance.RemoveBlock(cell, tempBuilding.buildingObj.sizeX, tempBuilding.buildingObj.sizeY);
        }

        // The scene object is destroyed and the field cleared, which allows the next
        // CreateTempBuilding.
        TObjectManager.DeleteBuilding(tempBuilding.buildingObj);

		tempBuilding = null;
	}

    public void ReleaseSelectedBuilding()
    {
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
    }

    public CTerritoryBuilding GetSelectedBuilding()
    {
        // Null when nothing is selected or the selection is not a building object.
        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null) { return null; }
        if (!(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj is TBuildingObj))
            return null;
        // The temporary building has IDX -1 and is not in BuildingDic, so selecting it returns
        // null here.
        return GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
    }

    private bool _addBuildingList(CTerritoryBuilding building)
    {
        // A duplicate IDX is refused with a log message; the existing entry is kept and the dialog
        // is not refreshed.
        if (BuildingDic.ContainsKey(building.IDX) == true)
        {
            NDebug.Log("이미 생성되어있는 건물입니다.");
            return false;
        }

        BuildingDic.Add(building.IDX, building);
        BuildingList.Add(building);

        // 종족 건물 지을시에 열린 건물 개수 표시 갱신
        BuildSelectDlg dlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New4");
        if (null != dlg)
        {
            dlg.UpdateUI();
        }
        return true;
    }

    private bool _delBuildingList(CTerritoryBuilding building)
    {
        // An IDX that is not in BuildingDic returns false and leaves the map and scene untouched.
        if (BuildingDic.ContainsKey(building.IDX) == false)
        {
            return false;
        }

        // Removed from both collections first, so later scans no longer see the building while its
        // map block is cleared.
        BuildingList.Remove(building);
        BuildingDic.Remove(building.IDX);

        // 맵 블럭(blockType) 초기화
        BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level);
        if (null != info && null != building.buildingObj)
        {
            NrTSingleton<TerritoryMap>.Instance.RemoveBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(building.buildingObj.Pos.x, building.buildingObj.Pos.z), building.buildingObj.sizeX, building.buildingObj.sizeY);
        }

        // The scene object is deleted by IDX even when the map block was not cleared.
        TObjectManager.DeleteBuilding(building.IDX);
        return true;
    }

    // 해당 건물을 IDX로 찾는다.
    public CTerritoryBuilding GetBuilding(long BuildingIDX)
    {
        // Null for an unknown IDX, including the temporary building's -1.
        if (BuildingDic.ContainsKey(BuildingIDX) == false)
        {
            return null;
        }
        return BuildingDic[BuildingIDX];
    }

    public List<CTerritoryBuilding> GetBuildings(int kind)
    {
        // Always returns a list, empty when nothing matches; the four-argument overload returns
        // null instead.
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind != kind)
                continue;
            buildings.Add(BuildingList[i]);
        }

        return buildings;
    }

    // 해당 건물을 종류로 찾는다.
    public CTerritoryBuilding GetBuilding(int kind)
    {
        // Returns the first match in insertion order, so with several buildings of one kind the
        // oldest added is returned.
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind == kind)
                return BuildingList[i];
        }

        return null;
    }
    public int GetBuildingTotalLevel(int kind)
    {
        int cnt = 0;
        // Adds the levels of finished buildings of the kind; prisons at levels 2 and 3 give 5.
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (kind != BuildingList[i].kind)
                continue;
            if (BuildingList[i].IsBuilding())
                continue;
            cnt += BuildingList[i].level;
        }

        return cnt;
    }

    public int GetBuildingMaxLevel(int kind)
    {
        int cnt = 0;
        // Highest level of the kind regardless of construction state; 0 when none exists.
        for( int i=0; i < BuildingList.Count; ++i )
        {
            int ilv = (buildingList[i].status == CTerritoryBuilding.Status.EXTENDING) ? buildingList[i].level - 1 : buildingList[i].level;

            if (kind == BuildingList[i].kind && buildingList[i].level > cnt)
                cnt = BuildingList[i].level;
        }
        return cnt;
    }

    /// <summary>
    /// 해당 종류의 모든 건물을 찾는다. ex) 병영 
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    public List<CTerritoryBuilding> GetBuildings(int kind, bool except_building, bool except_upgrading, bool except_inforcing)
    {
        // Each true flag drops buildings in that state (being built, upgrading, reinforcing)
        // before the kind test.
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (except_building== true && BuildingList[i].IsBuilding() == true)
            {
                continue;
            }

            if (except_upgrading == true && BuildingList[i].IsUpgrading() == true)
            {
                continue;
            }

            if (except_inforcing == true && BuildingList[i].IsReinforcing() == true)
            {
                continue;
            }

            if (BuildingList[i].kind != kind)
            {
                continue;
            }
            
            buildings.Add(BuildingList[i]);
        }

        // Returns null rather than an empty list, so callers check for null.
        if (buildings.Count == 0)
            return null;
        return buildings;
    }

    public List<CTerritoryBuilding> GetBuildings(List< int > buildings, bool except_building, bool except_upgrading, bool except_inforcing)
    {
        // Same filters as above, but for a set of kinds, and the result is an empty list rather
        // than null.
        List<CTerritoryBuilding> findBuildings = new List<CTerritoryBuilding>();
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (except_building == true && BuildingList[i].IsBuilding() == true)
            {
                continue;
            }

            if (except_upgrading == true && BuildingList[i].IsUpgrading() == true)
            {
                continue;
            }

            if (except_inforcing == true && BuildingList[i].IsReinforcing() == true)
            {
                continue;
            }

            if( !buildings.Contains(BuildingList[i].kind) )
            {
                continue;
            }

            findBuildings.Add(BuildingList[i]);
        }

        return findBuildings;
    }


    public List<CTerritoryBuilding> GetCampBuildings(bool except_building, bool except_upgrading, bool except_inforcing, bool isIncludeBeacon = false)
    {
        // Camp kinds are those TableBuildingInfo.IsCamp accepts; the beacon is added only when
        // isIncludeBeacon is true.
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (except_building == true && BuildingList[i].IsBuilding() == true)
            {
                continue;
            }

            if (except_upgrading == true && BuildingList[i].IsUpgrading() == true)
            {
                continue;
            }

            if (except_inforcing == true && BuildingList[i].IsReinforcing() == true)
            {
                continue;
            }

            if (isIncludeBeacon == false)
            {
                if (BaseTable.TableBuildingInfo.IsCamp(BuildingList[i].kind) == false)
                {
                    continue;
                }
            }
            else
            {
                if (BaseTable.TableBuildingInfo.IsCamp(BuildingList[i].kind) == false && BuildingList[i].kind != (int)GameDef.eBUILDING_ID.BEACON)
                {
                    continue;
                }
            }

            buildings.Add(BuildingList[i]);
        }

        // Null when nothing qualifies, as in the kind-based overload with flags.
        if (buildings.Count == 0)
            return null;
        return buildings;
    }

    public List<CTerritoryBuilding> GetDogHouse()
    {
        // Every dog house whatever its state; always a list, possibly empty.
        List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind != (int)GameDef.eBUILDING_ID.DOGHOUSE)
                continue;
            buildings.Add(BuildingList[i]);
        }

        return buildings;
    }

	public List<CTerritoryBuilding> GetResourceBuildings()
	{
		int[] kindList = { 0, 46, 1, 24, 25, 26 }; // 농두, 대장간, 재료, 석재, 철광, 목재.
		List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
		// Result order follows BuildingList, not the order of kindList.
		for (int i = 0; i < BuildingList.Count; ++i)
		{
			bool use = false;
			foreach (int kind in kindList)
			{
				if (BuildingList[i].kind != kind)
					continue;
				use = true;
				break;
			}
			if( !use )
				continue; 
			buildings.Add(BuildingList[i]);
		}
		
		return buildings;
	}

    // 해당 종류의 건물을 임의로 하나 찾는다.
    public CTerritoryBuilding GetBuildingFromKind(int kind)
    {
        // Collects every IDX of the kind, then returns one chosen at random; with a single palace
        // that palace is always returned.
        List<long> buildingIDArray = new List<long>();
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind == kind)
            {
                buildingIDArray.Add(BuildingList[i].IDX);
            }
        }

        if (buildingIDArray.Count == 0)
        {
            return null;
        }

        // Unity's integer Random.Range excludes the maximum, so the index is always inside the
        // list.
        int kindIndex = UnityEngine.Random.Range(0, buildingIDArray.Count);
        return BuildingDic[buildingIDArray[kindIndex]];
    }

    // 해당 종류의 건물을 임의로 하나 찾는다. + 레벨체크
    public CTerritoryBuilding GetBuildingFromKind(int buildingKind, int unitKind)
    {
        // The unit-level filter is applied to every building before the kind test. A building
        // counts only when its level meets all of the unit's requirements, as judged by
        // IsCreateUnitBuildLevel.
        List<long> buildingIDArray = new List<long>();
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (!NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(BuildingList[i].level, unitKind))
            {
                continue;
            }
            
            if (BuildingList[i].kind == buildingKind)
            {
                buildingIDArray.Add(BuildingList[i].IDX);
            }
        }

        if (buildingIDArray.Count == 0)
        {
            return null;
        }

        int kindIndex = UnityEngine.Random.Range(0, buildingIDArray.Count);
        return BuildingDic[buildingIDArray[kindIndex]];
    }

    public bool CreateAllBuildingObject()
    {
        // Creates a scene object for each building with a table row and attaches it to the data
        // object.
        NDebug.Log("this.info.isDestory {0}", this.info.isDestory);

        for (int i = 0; i < BuildingList.Count; ++i)
        {
            CTerritoryBuilding curBuilding = BuildingList[i];
            BaseTable.NrBuildingInfo tInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(curBuilding.kind);
            if (null == tInfo) continue;

			TBuildingObj buildingObj = null;
			buildingObj = TObjectManager.CreateBuilding(NrTSingleton<CUser>.Instance.UID, -1, curBuilding.IDX, curBuilding.cell.X, curBuilding.cell.Y, curBuilding.kind, curBuilding.subkind, curBuilding.level);

            // When the server record marks the territory as destroyed, each object is shown
            // broken.
            if (this.info.isDestory > 0)
            {
                buildingObj.ShowBreak();
            }

            if (null == buildingObj)
                continue;

            buildingObj.kind = curBuilding.kind;
            curBuilding.SetObject(buildingObj);
        }

        // The temporary building is forgotten and the destroyed flag is cleared, so the broken
        // look is only applied on the first build after the flag is set.
        tempBuilding = null;
        info.isDestory = 0;
    
        return true;
    }

    public bool CreateAllBuildingObjectExtend()
    {
        NDebug.Log("this.info.isDestory {0}", this.info.isDestory);

		// Rebuilds the scene after an expansion in five passes. First, removable natural objects
		// are removed and the rest kept. Then their objects are created without map blocks. Fixed
		// first-building pieces of type 2 then push out what they overlap. Next, the remaining
		// buildings are checked for placement. Kind 17 is blocked last.
		List<CTerritoryBuilding> buildingList = new List<CTerritoryBuilding>();

        for (int i = 0; i < BuildingList.Count; ++i)
        {
            CTerritoryBuilding curBuilding = BuildingList[i];
			// Removable natural objects are removed through CTerritoryEdit with false as the
			// second argument and take no part in the passes below.
			if (GameDef.IsCanRemoveNaturalObj (curBuilding.kind)) {
				NrTSingleton<CTerritoryEdit>.Instance.OnRemove (curBuilding.IDX, false);
			} else {
				buildingList.Add (curBuilding);
			}
        }

		for( int i=0; i < buildingList.Count; ++i )
		{
			CTerritoryBuilding curBuilding = buildingList [i];
			BaseTable.NrBuildingInfo tInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(curBuilding.kind);
			if (null == tInfo) continue;
			
			TBuildingObj buildingObj = null;
			// The object is created without writing its footprint to the map, because each
			// footprint is blocked only after it passes the overlap checks below.
			buildingObj = TObjectManager.CreateBuildingWithoutMap(NrTSingleton<CUser>.Instance.UID, -1, curBuilding.IDX, curBuilding.cell.X, curBuilding.cell.Y, curBuilding.kind, curBuilding.subkind, curBuilding.level);
			if (null == buildingObj)
				continue;
			
			buildingObj.kind = curBuilding.kind;
			curBuilding.SetObject(buildingObj);
            
			// Every kind except 17 has its build and upgrade workers hidden until it passes
			// placement; kind 17 keeps them.
			if(curBuilding.kind != 17)
			{
				curBuilding.buildingObj.ShowBuildUpWorkers(false);
                curBuilding.buildingObj.ShowUpgradeWorkers(false);
			}
		}

        // The fixed layout for the current map comes from TableFirstBuildingInfo, keyed by
        // GetMapUniq.
        List<NrFirstBuildingInfo> fbInfos= NrTSingleton<TableFirstBuildingInfo>.Instance.Get((int)NrTSingleton<CTerritory>.Instance.GetMapUniq());
        List<long> deletedBuildingIdxs = new List<long>();
        for (int i = 0; i < fbInfos.Count; ++i)
        {
            if(fbInfos[i].i16Type == 2)
            {
                // Type-2 entries are created as scene objects with IDX 0 and level 1; they are not
                // added to BuildingList.
                TObjectManager.CreateBuildingWithoutMap(NrTSingleton<CUser>.Instance.UID,
                                                        -1, 
                                                        0, 
                                                        fbInfos[i].i16PosX, 
                                                        fbInfos[i].i16PosY, 
                                                        fbInfos[i].i32BuildingKind, 
                                                        0,
                                                        1);

                BaseTable.NrBuildingInfo curBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(fbInfos[i].i32BuildingKind);
                
                if (null == curBuildingInfo) continue;
                
                // Any kept building except kind 17 whose footprint overlaps the fixed piece is
                // removed with true as the second argument, and its IDX is remembered.
                for(int j = 0; j < buildingList.Count; ++j)
                {
                    CTerritoryBuilding curBuilding = buildingList[j];

                    if (curBuilding.kind == 17) continue;

                    bool isOverlap = true;
                    // Rectangles overlap unless one lies fully to a side. For a piece at x 10 with
                    // width 3 (cells 10-12) and a building at x 13: 10 + 3 <= 13, so there is no
                    // overlap.
                    if (fbInfos[i].i16PosX >= curBuilding.cell.X + curBuilding.buildingObj.sizeX) isOverlap = false;
                    if (fbInfos[i].i16PosX + curBuildingInfo.SizeX <= curBuilding.cell.X) isOverlap = false;
                    if (fbInfos[i].i16PosY >= curBuilding.cell.Y + curBuilding.buildingObj.sizeY) isOverlap = false;
                    if (fbInfos[i].i16PosY + curBuildingInfo.SizeY <= curBuilding.cell.Y) isOverlap = false;

                    if(isOverlap)
                    {
                        NrTSingleton<CTerritoryEdit>.Instance.OnRemove(curBuilding.IDX, true);
                        deletedBuildingIdxs.Add(curBuilding.IDX);
                    }
                }

                // The fixed piece's footprint is blocked at its table size after its overlaps are
                // removed.
                NrTSingleton<TerritoryMap>.Instance.AddBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(fbInfos[i].i16PosX,fbInfos[i].i16PosY), curBuildingInfo.SizeX, curBuildingInfo.SizeY, fbInfos[i].i32BuildingKind);
            }
        }

        
        // Buildings already removed by a fixed piece are skipped, so they are not checked or
        // blocked a second time.
        bool skipedtoadd = false;
        for (int i = 0; i < buildingList.Count; ++i)
        {
            CTerritoryBuilding curBuilding = buildingList[i];
            if (curBuilding.kind == 17) continue;

            skipedtoadd = false;
            for(int j = 0; j < deletedBuildingIdxs.Count; ++j)
            {
                if (deletedBuildingIdxs[j] == curBuilding.IDX)
                {
                    skipedtoadd = true;
                }
            }
            if (skipedtoadd) continue;
            
            // A building that overlaps another or sits on a disallowed cell is removed; otherwise
            // its footprint is blocked, the floating colour is cleared and its workers are shown
            // again.
            if (IsBuildOver(curBuilding.IDX) == true )
            {
                NrTSingleton<CTerritoryEdit>.Instance.OnRemove(curBuilding.IDX, true);
            }
            else
            {
                NrTSingleton<TerritoryMap>.Instance.AddBlock(curBuilding.cell, curBuilding.buildingObj.sizeX, curBuilding.buildingObj.sizeY, curBuilding.kind);
                curBuilding.buildingObj.SetFloatingColor(false);
                curBuilding.buildingObj.ShowBuildUpWorkers(true);
                curBuilding.buildingObj.ShowUpgradeWorkers(true);
            }
        }

		// Kind-17 footprints are blocked only after every other building has been checked, and
		// kind 17 is never removed here.
		for( int i=0; i < buildingList.Count; ++i )
		{
			CTerritoryBuilding curBuilding = buildingList [i];
			if (curBuilding.kind != 17)
				continue;
            NrTSingleton<TerritoryMap>.Instance.AddBlock(curBuilding.cell, curBuilding.buildingObj.sizeX, curBuilding.buildingObj.sizeY, curBuilding.kind);
		}

        // Same clean-up as CreateAllBuildingObject: no temporary building and no destroyed look on
        // the next build.
        tempBuilding = null;
        info.isDestory = 0;

        return true;
    }

    public void DeleteAllTowerUnit()
    {
        // Uses finished buildings of kind 998 and clears their tower data where present.
        List<CTerritoryBuilding> camps = GetBuildings(998, true, false, false);
        if (null == camps) return;

        foreach (CTerritoryBuilding bd in camps)
        {
            if (null == bd.tower_data) continue;
            bd.tower_data.Clear();
        }
    }
    
    public void CreateAllTowerUnit()
    {
        // Clears before creating so each call leaves one set of tower objects.
        DeleteAllTowerUnit();

        List<CTerritoryBuilding> camps = GetBuildings(998, true, false, false);
        if (null == camps) return;

        foreach (CTerritoryBuilding bd in camps)
        {
            bd.tower_data.CreateObject();
        }
    }

    public bool CreateAllUnitObject()
    {
        // Deploys onto finished camps and the beacon, skipping any that are upgrading or
        // reinforcing; with no camps there is nothing to do and the result is still true.
        List<CTerritoryBuilding> camps = GetCampBuildings(true, true, true, true);
        if (null == camps) return true;

        Dictionary<int, int> units_available = new Dictionary<int, int>();
        Dictionary<int, CTerritoryUnitGroup> group_set = new Dictionary<int, CTerritoryUnitGroup>();
        {
            // Only groups whose unit row allows defence entry (EnterDefense nonzero) and that hold
            // at least one unit are offered to the deployer.
            foreach (var pair in UnitList)
            {
				CTerritoryUnitGroup unitGroup = pair.Value;

				BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitGroup.kind);
				if (null == info) continue;
				if (info.EnterDefense == 0)
					continue;
				if (unitGroup.Count <= 0)
					continue;

				units_available.Add(unitGroup.kind, unitGroup.Count);
                group_set.Add(unitGroup.kind, unitGroup);
            }
        }

        // The deployer only sees camp IDX and kind; actual capacity is checked against each camp's
        // data in the loop.
        List<CampUnitDeplyer_CampInfo> camp_list = new List<CampUnitDeplyer_CampInfo>();
        foreach (CTerritoryBuilding bd in camps)
        {
            camp_list.Add(new CampUnitDeplyer_CampInfo(bd.IDX, bd.kind));
        }

        // CampUnitDeployer decides which kind goes to which camp, based on the planned camp layout
        // and general info from CampUnitPlan.
        CampUnitDeployer deployer = new CampUnitDeployer(units_available, camp_list, NrTSingleton<CampUnitPlan>.Instance.GetCampUnitDatas(), NrTSingleton<CampUnitPlan>.Instance.GetCampGeneralInfo());
        int camp_idx = 0;

        // Safety cap: the 200th pass logs an error and stops. Every pass either places one unit or
        // drops one camp, so at most 199 such steps happen per call.
        int LOOP_MAX = 200;
        int loop = 0;
        while (true)
        {
            ++loop;
            if (loop >= LOOP_MAX)
            {
                NDebug.LogError("CreateAllUnitObject() LOOP EXIT units_available:{0}, camps.Count:{1}", units_available.Count, camps.Count);
                break;
            }

            // Stops normally once every unit is placed or every camp has been dropped.
            if (0 >= units_available.Count) break;
            if (0 >= camps.Count) break;

            // Camps are served round-robin; camp_idx modulo the current count picks the next one.
            CTerritoryBuilding camp = camps[camp_idx % camps.Count];
            ++camp_idx;

            CTerritoryCampData camp_data = camp.GetCampData();
            // A kind of -1 means the deployer has nothing more for this camp.
            int kind = deployer.GetDeployUnit(camp.IDX);

            // deploy할 수 없는 상황 -> 캠프 제외
            if (-1 == kind || (camp_data.GetRemainedCapacity() < NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind).Space))
            {
                // The camp is dropped, and camp_idx steps back so the camp that shifts into its
                // slot is served next. With [A,B,C] and B dropped at index 1, the list becomes
                // [A,C] and C comes next.
                camps.Remove(camp);
                --camp_idx;

                continue;
            }

            // deploy할 수 있는 상황 -> 생성
            group_set[kind].CreateUnitObject(camp);
            // One unit of the kind is used up per placement; the kind is removed at zero, so the
            // deployer's available set shrinks with it.
            units_available[kind]--;

            if (0 >= units_available[kind])
            {
                units_available.Remove(kind);
            }
        }

        return true;
    }

    public void CreateBeaconUnitObject()
    {
        // Uses the first beacon found; without a beacon or without received units nothing is
        // created.
        CTerritoryBuilding building = GetBuilding((int)GameDef.eBUILDING_ID.BEACON);
        if (null == building)
            return;

        if (0 >= BeaconUnitList.Count)
            return;

        // units_available
        List<BEACON_UNIT_INFO> units_available = new List<BEACON_UNIT_INFO>();
        foreach (var pair in BeaconUnitList)
        {
            // Each entry is copied into a new object, so the count decrements below do not change
            // BeaconUnitList.
            BEACON_UNIT_INFO unitGroup = new BEACON_UNIT_INFO();
            unitGroup.i64BeaconID = pair.Value.i64BeaconID;
            unitGroup.i64UserID = pair.Value.i64UserID;
            unitGroup.i64SendID = pair.Value.i64SendID;
            unitGroup.i32UnitKind = pair.Value.i32UnitKind;
            unitGroup.i32UnitLevel = pair.Value.i32UnitLevel;
            unitGroup.i32UnitCount = pair.Value.i32UnitCount;
            unitGroup.i32Capacity = pair.Value.i32Capacity;

            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitGroup.i32UnitKind);
            if (null == info) continue;
            if (info.EnterDefense == 0)
                continue;

            units_available.Add(unitGroup);
        }

        // BeaconUnitDeployer receives the copies and chooses kinds from them.
        BeaconUnitDeployer deployer = new BeaconUnitDeployer(units_available);
        CTerritoryCampData camp_data = building.GetCampData();

        int LOOP_MAX = 200;
        // Same 200-pass safety cap as CreateAllUnitObject, with its own error message.
        for (int loop = 0; ; ++loop)
        {
            if (loop >= LOOP_MAX)
            {
                NDebug.LogError("CreateAllBeaconUnitObject() LOOP EXIT units_available:{0}", units_available.Count);
                break;
            }

            // -1 ends the loop normally when the deployer has nothing left.
            int kind = deployer.GetDeployUnit();

            // deploy할 수 없는 상황 -> break
            if (-1 == kind)
                break;

            // Stops as soon as the beacon's remaining capacity is smaller than the next unit's
            // Space; no smaller unit is tried afterward.
            if (camp_data.GetRemainedCapacity() < NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind).Space)
            {
                break;
            }

            // deploy할 수 있는 상황 -> 생성
            {
                // The beacon unit is a standalone unit object placed on the beacon; it is not
                // added to any CTerritoryUnitGroup.
                CTerritoryUnit unit = new CTerritoryUnit(kind);
                CTerritoryUnitGroup.CreateUnitObject(unit, building);

                // Only the first copy holding the kind is decremented, and it is removed at zero.
                for (int i = 0; i < units_available.Count; ++i)
                {
                    if (units_available[i].i32UnitKind == kind)
                    {
                        units_available[i].i32UnitCount--;

                        if (0 >= units_available[i].i32UnitCount)
                        {
                            units_available.RemoveAt(i);
                        }

                        break;
                    }
                }
            }
        }
    }

    public Dictionary<int, CTerritoryUnitGroup>.ValueCollection GetUnitList()
    {
        // Live view of UnitList's values, like GetFriendList.
        return UnitList.Values;
    }

    public List<CDisposableUnit> GetDisposableUnitList()
    {
        // Returns the live list itself.
        return m_disposableUnit;
    }

    public void DestroyCampInfo()
    {
        // 캠프 정보 초기화
        List<CTerritoryBuilding> camps = GetCampBuildings(true, false, false, false);
        // Only finished camps are cleared and the beacon is not included; its units are cleared by
        // DestroyBeaconInfo.
        if (null != camps)
        {
            foreach (CTerritoryBuilding bd in camps)
            {
                bd.GetCampData().Clear();
            }
        }

        // 유닛 객체 삭제
        foreach (CTerritoryUnitGroup group in UnitList.Values)
        {
            // Each group forgets its camp assignments and scene objects but keeps its units, so
            // CreateAllUnitObject can redeploy them.
            group.ResetCamp();
            group.ResetBaseObj();
        }
    }

    public void DestroyBeaconInfo()
    {
        CTerritoryBuilding building = GetBuilding((int)GameDef.eBUILDING_ID.BEACON);
        if (null == building) return;

        CTerritoryCampData camp_data = building.GetCampData();

        // Each beacon unit object is destroyed before the camp data holding it is cleared.
        for (int i = 0; i < camp_data.units.Count; ++i)
        {
            CTerritoryUnit unit = camp_data.units[i];
            unit.Destroy();
        }

        building.GetCampData().Clear();
    }

    public void DestroyAllUnit()
    {
        // 캠프 정보 초기화
        List<CTerritoryBuilding> camps = GetCampBuildings(false, false, false, false);
        // Unlike DestroyCampInfo, camps still under construction are cleared too, and the unit
        // data itself is removed at the end.
        if (null != camps)
        {
            foreach (CTerritoryBuilding bd in camps)
            {
                bd.GetCampData().Clear();
            }
        }

        foreach (CTerritoryUnitGroup group in UnitList.Values)
        {
            group.Destory();
        }
        // After this, UnitList is empty, so the next GetUnitGroup call creates fresh groups.
        UnitList.Clear();
    }

    public void RemoveAllDisposableUnit()
    {
        m_disposableUnit.Clear();
    }

    public void SetResources(int rice, int tree, int stone, int iron)
    {
        // Uses the default isCheckMax, so unchanged rice or tree values skip their UI and capacity
        // updates.
        SetRice(rice);
        SetTree(tree);
        SetStone(stone);
        SetIron(iron);
    }

    public void SetScore(int score)
    {
        // Stores the score and refreshes the dialogs; UpdateUI sends the score only to the main
        // dialog.
        info.i32Score = (score);
        UpdateUI();
    }
    public void SetCash(int cash)
    {
		// An equal value is a no-op, so neither the animation nor the UI runs.
		if (NrTSingleton<CUser>.Instance.Cash == cash)
			return;
		
		// The animation and ResourceUIManager receive the old value before CUser.Cash is
		// overwritten, so both can show the change.
		NrTSingleton<CountingNumeric>.Instance.Add(label_makeunit_cash, NrTSingleton<CUser>.Instance.Cash, cash, "{0}");

		NrTSingleton<ResourceUIManager>.Instance.SetCash(NrTSingleton<CUser>.Instance.Cash, cash);
		NrTSingleton<CUser>.Instance.Cash = ((int)cash);
    }

	public void SetRice(int rice, GameObject _gathering_icon = null, bool isCheckMax = true)
    {
		// isCheckMax false forces the update even when the amount is unchanged; SetTerritory
		// relies on this.
		if (info.i32Rice == rice && isCheckMax == true)
		{
			return;
		}

        _gathering_icon = null;
        if (_gathering_icon)
        {
            NrTSingleton<CResourceGathering>.Instance.Add(Teldetec.Framework.Stage.Scene.CurScene, ResourceUIManager.eResourceType.RICE, _gathering_icon, info.i32Rice, rice);
        }
        else
        {
            // The UI receives the old and new amounts before info is overwritten.
            NrTSingleton<ResourceUIManager>.Instance.SetRice(info.i32Rice, rice);
        }

        info.i32Rice = (rice);

        // Warehouses recompute their stored share after every rice change; GetBuildings(int)
        // returns an empty list, not null.
        List<CTerritoryBuilding> _buildings = GetBuildings((int)GameDef.eBUILDING_ID.WAREHOUSE);
        foreach (CTerritoryBuilding bld in _buildings)
        {
            bld.ChangeResourceCapacity();
        }
    }

    public void AllChangeResourceCapacity()
    {
        // Refreshes only warehouses; lumber depots are refreshed in SetTree.
        List<CTerritoryBuilding> _buildings = GetBuildings((int)GameDef.eBUILDING_ID.WAREHOUSE);
        foreach (CTerritoryBuilding bld in _buildings)
        {
            bld.ChangeResourceCapacity();
        }
    }

	public void SetTree(int tree, GameObject _gathering_icon = null, bool isCheckMax = true)
    {
		// Same early return and forced refresh rules as SetRice, for tree.
		if (info.i32Tree == tree && isCheckMax == true)
		{
			return;
		}

        _gathering_icon = null;
        if (_gathering_icon)
        {
            NrTSingleton<CResourceGathering>.Instance.Add(Teldetec.Framework.Stage.Scene.CurScene, ResourceUIManager.eResourceType.TREE, _gathering_icon, info.i32Tree, tree);
        }
        else
        {
            NrTSingleton<ResourceUIManager>.Instance.SetTree(info.i32Tree, tree);
        }

        info.i32Tree = (tree);

        // Lumber depots recompute their capacity after each tree change.
        List<CTerritoryBuilding> _buildings = GetBuildings((int)GameDef.eBUILDING_ID.LUMBER_DEPOT);
        foreach (CTerritoryBuilding bld in _buildings)
        {
            bld.ChangeResourceCapacity();
        }
    }

    public void SetStone(int amount)
    {
        // Stone and iron only update the record; no UI or depot refresh happens here.
        info.i32Stone = amount;
    }

    public void SetIron(int amount)
    {
        info.i32Iron = amount;
    }

    public void SetGuardTime(long Time)
    {
        GuardTime = Time;
    }
    public void SetMapUniq(short MapUniq)
    {
        this.MapUniq = MapUniq;
    }
    public short GetMapUniq()
    {
        return this.MapUniq;
    }

    public int GetTree()
    {
        return info.i32Tree;
    }

    public int GetRice()
    {
        return info.i32Rice;
    }

    public CTerritoryBuilding	GetRandomBuildingObj()
    {
        // Needs at least one building: with an empty list the index 0 throws
        // ArgumentOutOfRangeException.
        int randomIdx = UnityEngine.Random.Range(0, BuildingList.Count);
        return BuildingList[randomIdx];
    }


    public void UpdateResourceUI(UIPanel panel)
    {
        if (null == panel)
            return;

        // The maximum label and gauge are looked up by name under the panel's Resource1 child.
        UILabel label_max = UITool.GetControl<UILabel>(panel, "Label_Resource1Max");

        Transform progressGauge = NkUtil.GetChild(panel.gameObject.transform, "Resource1");
        UISlider rice_Gauge = UITool.GetControl<UISlider>(progressGauge.gameObject, "ProgressBar_Resource1");

        if (null != label_max && null != rice_Gauge)
        {
            long maxRice = GetMaxResource(GameDef.eResourceType.RICE);
            label_max.text = string.Format("최대 {0}", string.Format("{0:N0}", maxRice));
            // The gauge shows held rice as a fraction of the maximum; 2500 of 10000 gives 0.25.
            rice_Gauge.value = (float)((float)Info.i32Rice / (float)maxRice);
            // background refresh
            rice_Gauge.ForceUpdate();
        }

    }
    public void UpdateUI()
    {
        // The same rice fraction is pushed to each of the three dialogs that is currently open;
        // the score goes only to the main dialog.
        MainDlg dlgMain = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
        if (null != dlgMain)
        {
            long maxRice = GetMaxResource(GameDef.eResourceType.RICE);
            float rice_porcent = (float)((float)info.i32Rice / (float)maxRice);
            dlgMain.SetRiceProgress(rice_porcent);
            dlgMain.SetScore(info.i32Score);
        }

        MakeUnitDlg makeUnitdlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
        if (null != makeUnitdlg)
        {
            long maxRice = GetMaxResource(GameDef.eResourceType.RICE);
            float rice_porcent = (float)((float)info.i32Rice / (float)maxRice);
            makeUnitdlg.SetRiceProgress(rice_porcent);
        }

        BuildSelectDlg selectBuildingdlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New4");
        if (null != selectBuildingdlg)
        {
            long maxRice = GetMaxResource(GameDef.eResourceType.RICE);
            float rice_porcent = (float)((float)info.i32Rice / (float)maxRice);
            selectBuildingdlg.SetRiceProgress(rice_porcent);
        }
    }


    public void ClearFriendList()
    {
        FriendList.Clear();
    }

    public void ClearFriendRecommandList()
    {
        FriendRecommandList.Clear();
    }

    public void ClearBeaconUnitList()
    {
        BeaconUnitList.Clear();
    }

    public void ClearBeaconFriendList()
    {
        BeaconFriendList.Clear();
    }

    public void SetFriendStatus(byte Status, long FriendID)
    {
        // Nothing happens when the recommendation list is empty.
        Dictionary<long, FRIEND_RECOMMAND> Orglist = NrTSingleton<CTerritory>.Instance.FriendRecommandList;

        if (Orglist.Count == 0)
        {
            return;
        }

        // This is a live view, so a removal just below shows up in it.
        Dictionary<long, FRIEND_RECOMMAND>.ValueCollection list = NrTSingleton<CTerritory>.Instance.GetFriendRecommandList();

        //	친구요청이 되었으면 지워준다..
        if (Status == 2)
            RemoveFriendRecommand(FriendID);

        // With Status 2 the entry has already been removed, so no match is found and no status is
        // written; for other values the first match gets the status.
        foreach (FRIEND_RECOMMAND Info in list)
        {
            if (Info.i64FriendUID == FriendID)
            {
                Info.i8Status = Status;
                return;
            }
        }
    }

    public void RemoveFriendRecommand(long FriendID)
    {
        // Dictionary.Remove returns false for a missing ID and does not throw.
        NrTSingleton<CTerritory>.Instance.FriendRecommandList.Remove(FriendID);
    }

    /// <summary>
    /// 출격병력 리스트 업데이트
    /// </summary>
    public void UpdateBeaconUnitList()
    {
        // Fills the beacon unit grid of BuildingInfo3_New: slots UnitButton01 to UnitButton20 are
        // hidden first, then one slot is filled per received entry.
        UIPanel panel = UITool.GetPanel("BuildingInfo3_New");

        UIGrid contentsGrid = UITool.GetControl<UIGrid>(panel, "DragPanelContents");
        int i = 1;

        // 모두 비활성화
        if (contentsGrid != null)
        {
            // The D2 format gives two-digit names, so i = 3 looks for UnitButton03.
            for (i = 1; i < 21; ++i)
            {
                // Refresh
                string unitButton = string.Format("UnitButton{0:D2}", i);
                Transform child = NkUtil.GetChildNoRecursive(contentsGrid.transform, unitButton);
                child.gameObject.SetActive(false);
            }
        }
        else
        {
            return;
        }

        // 리스트에 보여주기
        Dictionary<long, BEACON_UNIT_INFO>.ValueCollection beaconUnitList = NrTSingleton<CTerritory>.Instance.GetBeaconUnitList();

        i = 1;

        // Slots are filled in dictionary enumeration order, starting again from UnitButton01.
        foreach (BEACON_UNIT_INFO unitInfo in beaconUnitList)
        {
            // Refresh
            string unitButton = string.Format("UnitButton{0:D2}", i);
            Transform child = NkUtil.GetChildNoRecursive(contentsGrid.transform, unitButton);

            child.gameObject.SetActive(true);

            //수
            UILabel labelCount = UITool.GetControl<UILabel>(child.gameObject, "Label_count");
            //레벨
            UILabel labelLevel = UITool.GetControl<UILabel>(child.gameObject, "Label_Lv");

            labelCount.text = string.Format("{0}", unitInfo.i32UnitCount);
            labelLevel.text = string.Format("Lv.{0}", unitInfo.i32UnitLevel);

            NrUnitInfo unitternInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitInfo.i32UnitKind);
            if (null != unitternInfo)
            {
                //트레이너
                UISlicedSprite Sprite_trainer = UITool.GetControl<UISlicedSprite>(child.gameObject, "SlicedSprite (Imsi_Swordman)");
                // The portrait falls back from the attack sprite to the portrait sprite when the
                // atlas lacks the first name.
                string spriteName = string.Format("Pot_{0}_attackMain", unitternInfo.Code);
                if (null == Sprite_trainer.atlas.GetSprite(spriteName))
                {
                    spriteName = string.Format("portrate_{0}", unitternInfo.Code);
                }
                // The sprite is only reassigned when the name differs, so the widget is not
                // changed needlessly.
                if (false == string.Equals(Sprite_trainer.spriteName, spriteName))
                {
                    Sprite_trainer.spriteName = spriteName;
                }
            }

            ++i;
        }

        // Re-lays out the grid after slots were shown or hidden.
        contentsGrid.Reposition();
    }
    // 정렬
    private int _sort_friendrank(FRIEND_INFO _friend1, FRIEND_INFO _friend2)
    {
        // Sorts higher score first; on equal score, higher exp first. The comparer never returns
        // 0.
        if (_friend1.i32Score > _friend2.i32Score)
        {
            return -1;
        }
        else if (_friend1.i32Score < _friend2.i32Score)
        {
            return 1;
        }

        // With equal exp the result is 1, so two friends tied on score and exp are ordered as if
        // the first came after the second.
        if (_friend1.i64Exp > _friend2.i64Exp)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }
    /// <summary>
    /// Newest comment first by CommentTime; on a tie, the smaller CommentID comes first.
    /// </summary>
    int	_sort_commenttime(CStoryComment _comment1, CStoryComment _comment2)
    {
        // newest
        if (_comment1.CommentTime > _comment2.CommentTime)
        {
            return -1;
        }
        else if (_comment1.CommentTime < _comment2.CommentTime)
        {
            return 1;
        }
        if (_comment1.CommentID < _comment2.CommentID)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }
    int	_sort_newicon(FRIEND_INFO _friend1, FRIEND_INFO _friend2)
    {
        // Friends with the new icon come first, then higher score, then the more recent
        // registration date.
        if (_friend1.ui8IsNewIcon == 1 && _friend2.ui8IsNewIcon != 1)
        {
            return -1;
        }
        else if (_friend1.ui8IsNewIcon != 1 && _friend2.ui8IsNewIcon == 1)
        {
            return 1;
        }

        // 랭킹순으로 바꾼다.
        if (_friend1.i32Score > _friend2.i32Score)
        {
            return -1;
        }
        else if (_friend1.i32Score < _friend2.i32Score)
        {
            return 1;
        }

        // Later registration comes first; equal dates fall through to 1 as in the other comparers.
        if (_friend1.i64RegDate > _friend2.i64RegDate)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    public void DeleteFriendList(long FriendID)
    {
        // Removes by ID only when present, so a missing ID is harmless.
        if (NrTSingleton<CTerritory>.Instance.FriendList.ContainsKey(FriendID) == true)
        {
            NrTSingleton<CTerritory>.Instance.FriendList.Remove(FriendID);
        }
    }

    public int GetFriendCnt()
    {
        // Counts the friend dictionary, not the FriendCnt property, which is set separately.
        return NrTSingleton<CTerritory>.Instance.FriendList.Count;
    }

    public int GetBeaconFriendCnt()
    {
        return NrTSingleton<CTerritory>.Instance.BeaconFriendList.Count;
    }

    public void UpdateOffFriendSendSoldierBtn()
    {
        // GetUIForm is used here, and the call only happens when a form is returned.
        FriendListDlg dlg = UIFormManager.Instance.GetUIForm<FriendListDlg>("FriendList_New");
        if (null != dlg)
        {
            dlg.UpdateOffFriendSendSoldierBtn();
        }
    }

    public void UpdateMainResourceUI()
    {
        // Same rice-fraction update as UpdateUI, without the score.
        MainDlg dlgMain = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
        if (null != dlgMain)
        {
            long maxRice = GetMaxResource(GameDef.eResourceType.RICE);
            float rice_porcent = (float)((float)info.i32Rice / (float)maxRice);
            dlgMain.SetRiceProgress(rice_porcent);
        }

        MakeUnitDlg makeUnitdlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
        if (null != makeUnitdlg)
        {
            long maxRice = GetMaxResource(GameDef.eResourceType.RICE);
            float rice_porcent = (float)((float)info.i32Rice / (float)maxRice);
            makeUnitdlg.SetRiceProgress(rice_porcent);
        }

        BuildSelectDlg selectBuildingdlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New4");
        if (null != selectBuildingdlg)
        {
            long maxRice = GetMaxResource(GameDef.eResourceType.RICE);
            float rice_porcent = (float)((float)info.i32Rice / (float)maxRice);
            selectBuildingdlg.SetRiceProgress(rice_porcent);
        }
    }
    public void UpdateBuildSelect_Extend(UIPanel panel)
    {
        // Fills the map-expansion grid. Each button's data is a map uniq; each button is shown or
        // hidden from the current ground's palace requirement and ground level, then its labels
        // and sprite are filled.
        UIGrid gridID = UITool.GetControl<UIGrid>(panel, "Button_Castle");
        if (null == gridID)
        {
            return;
        }

        int childCount = gridID.transform.childCount;

        int curMapUniq = GetMapUniq();

        // Without a ground row for the current map the whole grid is left untouched.
        NrGroundInfo curGInfo = NrTSingleton<TableGroundInfo>.Instance.Get(curMapUniq);
        if (curGInfo == null)
        {
            return;
        }

        for (int i = 0; i < childCount; ++i)
        {
            Transform child = gridID.transform.GetChild(i);
            if (null == child)
            {
                continue;
            }

            UIButtonEx button = child.GetComponent<UIButtonEx>();
            if (null == button)
            {
                continue;
            }

            if (null == button.data)
            {
                continue;
            }

            // Buttons without data are skipped and keep their previous state.
            int mapUniq = (int)button.data;

            // While a next map is set, only buttons for the current map and the next map stay. The
            // exception is when the current map already equals the next map and this button. With
            // current 3 and next 4, button 5 is hidden.
            if (false == (curMapUniq == this.info.i16NextMapUniq && curMapUniq == mapUniq))
            {
                if(this.info.i16NextMapUniq != 0)
                {
                    if (mapUniq != this.info.i16MapUniq && mapUniq != this.info.i16NextMapUniq)
                    {
                        button.gameObject.SetActive(false);
                        continue;
                    }
                }
            }
            

            NrGroundInfo groundInfo = NrTSingleton<TableGroundInfo>.Instance.Get(mapUniq);
            if (groundInfo == null)
            {
                continue;
            }

            UISprite Select_Sprite = UITool.GetControl<UISprite>(button.gameObject, "Sprite_Selected");
            if (null != Select_Sprite)
            {
                bool set_sel_spr = (GetMapUniq() == mapUniq);

                Select_Sprite.gameObject.SetActive(set_sel_spr);
            }

            // Hides grounds needing a lower palace level than the current ground, or more than 4
            // levels higher.
            if (curGInfo.REQUIRE_PALACE_LV > groundInfo.REQUIRE_PALACE_LV)
            {
                button.gameObject.SetActive(false);
            }
            else if ( curGInfo.REQUIRE_PALACE_LV+4 < groundInfo.REQUIRE_PALACE_LV )
            {
                button.gameObject.SetActive(false);
            }
            else
            {
                button.gameObject.SetActive(true);
            }

            //-- 확장할 수 있는 다음 단계인지 여부 확인
            int _curPalaceLevel = GetPalaceLevel() + 1;
            // This SetActive replaces the result of the range test above: a button shows when
            // palace level + 1 meets the ground's requirement. With palace 5, a ground needing 6
            // shows and one needing 7 hides.
            bool bUpgradeOk = ((_curPalaceLevel) >= groundInfo.REQUIRE_PALACE_LV);
            button.gameObject.SetActive(bUpgradeOk);

            // A ground with a lower ground level than the current one is hidden last, overriding
            // the previous result.
            if( curGInfo.GROUNDLEVEL > groundInfo.GROUNDLEVEL )
            {
                button.gameObject.SetActive(false);
            }            

            Transform RequiredLv = NkUtil.GetChildNoRecursive(button.transform, "RequiredLv");
            if (null != RequiredLv)
            {
                UILabel levelLabel = UITool.GetControl<UILabel>(RequiredLv.gameObject, "Label_RequirePalaceLevel");
                if (null != levelLabel)
                {
                    // The required-level line is shown only when the palace is below the ground's
                    // requirement; otherwise its text is still set but it is hidden.
                    if (GetPalaceLevel() < groundInfo.REQUIRE_PALACE_LV)
                    {
                        string msg = ValtaNix.NTextManager.Instance.GetText("System", "118");
                        string message = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", groundInfo.REQUIRE_PALACE_LV);
                        levelLabel.text = message;
                        RequiredLv.gameObject.SetActive(true);
                    }
                    else
                    {
                        string msg = ValtaNix.NTextManager.Instance.GetText( "System", "119");
                        string message = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", groundInfo.REQUIRE_PALACE_LV);
                        levelLabel.text = message;
                        RequiredLv.gameObject.SetActive(false);
                    }
                }
            }

            Transform Resource = NkUtil.GetChildNoRecursive(button.transform, "Resource");
            if (null != Resource)
            {
                UILabel costLabel = UITool.GetControl<UILabel>(Resource.gameObject, "Label_Cost");
                if (null != costLabel)
                {
                    // The cost shown on every other button is the next map's tree requirement, not
                    // the button's own ground.
                    long targetMapUniq = this.info.i16NextMapUniq;
                    // The player's own map shows "-" instead of a cost.
                    if(mapUniq == this.info.i16MapUniq)
                    {
                        //-- 내 영지와 선택 영지가 동일한 경우
                        costLabel.text = "-";
                    }
                    else
                    {
                        NrGroundInfo targetGround = NrTSingleton<TableGroundInfo>.Instance.Get((int)targetMapUniq);
                        // A missing row or a zero cost also shows "-".
                        long cost = (null == targetGround) ? 0 : targetGround.REQUIRE_RESOURCE_TREE;
                        if (cost <= 0)
                        {
                            costLabel.text = "-";
                        }
                        else
                        {
                            // N0 adds group separators, so 12500 displays as 12,500 inside the
                            // colour tags.
                            costLabel.text = string.Format("[B26F00]{0:N0}[-]", cost);
                        }
                    }
                }
            }

            UILabel NameLabel = UITool.GetControl<UILabel>(button.gameObject, "Label_Name");
            if (null != NameLabel)
            {
                NameLabel.text = groundInfo.NAME;
            }

            UILabel InsideSpace = UITool.GetControl<UILabel>(button.gameObject, "Label_InsideSpace");
            if (null != InsideSpace)
            {
                InsideSpace.text = groundInfo.INSIDESPACE;
            }

            UISprite bodySprite = UITool.GetControl<UISprite>(button.gameObject, "Sprite_body");
            if (null != bodySprite)
            {
                string spriteName = groundInfo.SCENE_NAME;
                bodySprite.spriteName = (spriteName);
            }

            // Extra labels and the help button are hidden on every expansion button.
            UILabel label_getgetget = UITool.GetControl<UILabel>(button.gameObject, "Label_Text3");
            if (null != label_getgetget)
            {
                label_getgetget.gameObject.SetActive(false);
            }
            UILabel label_insidespaced = UITool.GetControl<UILabel>(button.gameObject, "Label_InsideSpaceText");
            if (null != label_insidespaced)
            {
                label_insidespaced.gameObject.SetActive(false);
            }
            UILabel label_insidespaceder = UITool.GetControl<UILabel>(button.gameObject, "Label_InsideSpaceText2");
            if (null != label_insidespaceder)
            {
                label_insidespaceder.gameObject.SetActive(false);
            }

            UIButton help = UITool.GetControl<UIButton>(button.gameObject, "Button_Help");
            if (null != help)
            {
                help.gameObject.SetActive(false);
            }
        }

        // Asks the grid to re-lay out its children after buttons were shown or hidden.
        gridID.repositionNow = true;
    }
    public void UpdateBuildSelect_Item(UIPanel panel)
    {
        // Fills the item grid: each button's data is an item kind whose table row supplies cost,
        // sell limit, name and icon.
        UIGrid gridID;
        gridID = UITool.GetControl<UIGrid>(panel, "Button_Item");
        if (null == gridID)
        {
            return;
        }

        int childCount = gridID.transform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = gridID.transform.GetChild(i);
            if (null == child)
            {
                continue;
            }

            UIButtonEx button = child.GetComponent<UIButtonEx>();
            if (null == button)
            {
                continue;
            }

            if (null == button.data)
            {
                continue;
            }

            // The Available marker is hidden for every item button that has data.
            Transform Available = NkUtil.GetChildNoRecursive(button.transform, "Available");
            if (null != Available)
            {
                Available.gameObject.SetActive(false);
            }

            int kind = (int)button.data;
            BaseTable.NrItemInfo tInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind);
            if (null != tInfo)
            {
                // SELL_COUNT goes to the limit label and COST_CASH to the cost label.
                int maxCnt = tInfo.SELL_COUNT;
                int usingCnt = tInfo.COST_CASH;
                string imageName = tInfo.ITEM_IMAGE;

                Transform Resource = NkUtil.GetChildNoRecursive(child, "Resource");
                if (null != Resource)
                {
                    UILabel costLabel = UITool.GetControl<UILabel>(Resource.gameObject, "Label_Cost");
                    if (null != costLabel)
                    {
                        costLabel.text = string.Format("{0:N0}[-]", usingCnt);
                    }
                }

                UILabel labelMakeLimit = UITool.GetControl<UILabel>(button.gameObject, "Label_MakeLimit");
                if (null != labelMakeLimit)
                {
                    labelMakeLimit.text = string.Format("{0:N0}개", maxCnt);
                }


                UILabel name = UITool.GetControl<UILabel>(button.gameObject, "Label_Name");
                if (null != name)
                {
                    name.text = tInfo.ITEM_NAME;
                }

                string func_name = "";
                // Every item button gets the same click handler name; the button's data tells the
                // handler which item was chosen.
                func_name = "OnClickBuyUserItem";

                UIButtonMessage btn_msg = button.GetComponent<UIButtonMessage>();
                if (null != btn_msg)
                {
                    btn_msg.functionName = func_name;
                }

                UISprite funcIconSprite = UITool.GetControl<UISprite>(button.gameObject, "Sprite_body");
                if (null != funcIconSprite)
                {
                    funcIconSprite.spriteName = imageName;
                }

                UIButton help = UITool.GetControl<UIButton>(button.gameObject, "Button_Help");
                if (null != help)
                {
                    help.gameObject.SetActive(false);
                }
            }

        }

        // Re-lays out the grid once all buttons are filled.
        gridID.repositionNow = true;
    }
    public void UpdateBuildSelect_Protect(UIPanel panel)
    {
        // Fills the protection grid: each button's data is a protection kind whose row gives day
        // count and cash cost.
        UIGrid gridID;
        gridID = UITool.GetControl<UIGrid>(panel.gameObject, "Button_Protect");
        if (null == gridID)
        {
            return;
        }

        int childCount = gridID.transform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = gridID.transform.GetChild(i);
            if (null == child)
            {
                continue;
            }

            UIButtonEx button = child.GetComponent<UIButtonEx>();
            if (null == button)
            {
                continue;
            }

            if (null == button.data)
            {
                continue;
            }

            int kind = (int)button.data;
            NrTableProtectInfo tInfo = NrTSingleton<TableProtect>.Instance.Get(kind);
            if (null == tInfo)
                continue;

            // Day
            UILabel name = UITool.GetControl<UILabel>(button.gameObject, "Label_Name");
            if (null != name)
            {
                // The name shows the row's day count.
                name.text = string.Format("영지보호\n{0}일", tInfo.protecttime_day);
            }

            // Cash
            Transform Resource = NkUtil.GetChildNoRecursive(child, "Resource");
            if (null != Resource)
            {
                UILabel costLabel = UITool.GetControl<UILabel>(Resource.gameObject, "Label_Cost");
                if (null != costLabel)
                {
                    costLabel.text = string.Format("{0:N0}[-]", tInfo.cost_cash);
                }
            }

            // 이미지
            UISprite funcIconSprite = UITool.GetControl<UISprite>(button.gameObject, "Sprite_body");
            if (null != funcIconSprite)
            {
                // The icon name comes from the child index: index 0 gives Icon_protect, index 1
                // gives Icon_protect2.
                string spriteName = string.Format("Icon_protect{0}", (i == 0) ? "" : (i + 1).ToString());
                funcIconSprite.spriteName = spriteName;
            }

            //콜백
            UIButtonMessage btn_msg = button.GetComponent<UIButtonMessage>();
            if (null != btn_msg)
            {
                // The handler name is built from the kind: kind 7 gives OnClickProtect7Day.
                btn_msg.functionName = string.Format("OnClickProtect{0}Day", kind);
            }
        }

        gridID.repositionNow = true;
    }
    public void UpdateBuildSelect_Treasure(UIPanel panel)
    {
        // Fills the purchase grid. Kinds 1 to 3 use fixed icons and titles. Kinds 4 to 6 top up
        // rice and 7 to 9 top up tree, each with a cost computed from the shortfall.
        UIGrid gridID;
        gridID = UITool.GetControl<UIGrid>(panel.gameObject, "Button_Treasure");
        if (null == gridID)
        {
            return;
        }

        int childCount = gridID.transform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = gridID.transform.GetChild(i);
            if (null == child)
            {
                continue;
            }

            UIButtonEx button = child.GetComponent<UIButtonEx>();
            if (null == button)
            {
                continue;
            }

            if (null == button.data)
            {
                continue;
            }

            int kind = (int)button.data;
            NrBuyCashInfo tInfo = NrTSingleton<TableBuyCash>.Instance.Get(kind);
            if (null == tInfo)
                continue;

            {
                // Both maxima are read once per button, whether or not the kind needs them.
                int maxRice = GetMaxResource(GameDef.eResourceType.RICE);
                int maxSpar = GetMaxResource(GameDef.eResourceType.TREE);

                int zemCostRice1 = 0;
                int zemCostWood1 = 0;
                int sparResult = 0;

                string spriteName = string.Empty;
                string titleName = string.Empty;
                // switch문으로 쌀1~2, 나무1~2 부족 관련
                switch (kind)
                {
                    // Kinds 1 to 3 only set the icon and a title from system text.
                    case 1:
                        {
                            spriteName = "Icon_jade1";
                            titleName = ValtaNix.NTextManager.Instance.GetText("System", "123");
                        }
                        break;
                    case 2:
                        {
                            spriteName = "Icon_jade2";
                            titleName = ValtaNix.NTextManager.Instance.GetText("System", "124");
                        }
                        break;
                    case 3:
                        {
                            spriteName = "Icon_jade3";
                            titleName = ValtaNix.NTextManager.Instance.GetText("System", "125");
                        }
                        break;
                    case 4:
                        {
                            // 쌀 필요 수량 계산하기
                            zemCostRice1 = (int)(maxRice - GetRice());
                            // Shortfall is the maximum minus rice held, never below 0, then
                            // capped. With max 10000 and rice 7000 the shortfall is 3000: kind 4
                            // caps it at 1000 (10%), kind 5 leaves it at 3000 under the 5000 cap,
                            // and kind 6 leaves 3000.
                            if (0 > zemCostRice1)
                            {
                                zemCostRice1 = 0;
                            }

                            //maxrice의 10%보다 부족양이 크면 10%를 선택하라
                            if (maxRice * 0.1f < zemCostRice1)
                            {
                                zemCostRice1 = (int)(maxRice * 0.1f);
                            }

                            // The cost of the capped shortfall is converted by
                            // GlobalFunc.GetCostZemFromResource.
                            sparResult = GlobalFunc.GetCostZemFromResource(zemCostRice1);

                            spriteName = "Icon_rice1";
                            titleName = tInfo.Title;
                        }
                        break;
                    // Kind 5 uses the same steps with a 50% cap.
                    case 5:
                        {
                            // 쌀 필요 수량 계산하기
                            zemCostRice1 = (int)(maxRice - GetRice());
                            if (0 > zemCostRice1)
                            {
                                zemCostRice1 = 0;
                            }

                            //maxrice의 50%보다 부족양이 크면 50%를 선택하라
                            if (maxRice * 0.5f < zemCostRice1)
                            {
                                zemCostRice1 = (int)(maxRice * 0.5f);
                            }
                            sparResult = GlobalFunc.GetCostZemFromResource(zemCostRice1);

                            spriteName = "Icon_rice2";
                            titleName = tInfo.Title;
                        }
                        break;
                    // Kind 6 is capped at the full maximum, which only matters when rice held is
                    // negative.
                    case 6:
                        {
                            // 쌀 필요 수량 계산하기
                            zemCostRice1 = (int)(maxRice - GetRice());
                            if (0 > zemCostRice1)
                            {
                                zemCostRice1 = 0;
                            }

                            //maxrice보다 부족양이 크면 Max로 바꾼다 
                            if (maxRice < zemCostRice1)
                            {
                                zemCostRice1 = maxRice;
                            }
                            sparResult = GlobalFunc.GetCostZemFromResource(zemCostRice1);

                            spriteName = "Icon_rice3";
                            titleName = tInfo.Title;
                        }
                        break;
                    // Kinds 7 to 9 repeat the rice steps for tree with 10%, 50% and full caps.
                    case 7:
                        {
                            // 나무 필요 수량 계산하기
                            zemCostWood1 = (int)(maxSpar - GetTree());
                            if (0 > zemCostWood1)
                            {
                                zemCostWood1 = 0;
                            }

                            //최대치의 10%보다 부족양이 크면 10%를 선택하라
                            if (maxSpar * 0.1f < zemCostWood1)
                            {
                                zemCostWood1 = (int)(maxSpar * 0.1f);
                            }
                            sparResult = GlobalFunc.GetCostZemFromResource(zemCostWood1);

                            spriteName = "Icon_wood1";
                        }
                        break;
                    case 8:
                        {
                            // 나무 필요 수량 계산하기
                            zemCostWood1 = (int)(maxSpar - GetTree());
                            if (0 > zemCostWood1)
                            {
                                zemCostWood1 = 0;
                            }

                            //최대치의 50%보다 부족양이 크면 50%를 선택하라
                            if (maxSpar * 0.5f < zemCostWood1)
                            {
                                zemCostWood1 = (int)(maxSpar * 0.5f);
                            }
                            sparResult = GlobalFunc.GetCostZemFromResource(zemCostWood1);

                            spriteName = "Icon_wood2";
                        }
                        break;
                    case 9:
                        {
                            // 나무 필요 수량 계산하기
                            zemCostWood1 = (int)(maxSpar - GetTree());
                            if (0 > zemCostWood1)
                            {
                                zemCostWood1 = 0;
                            }

                            //최대치보다 부족양이 크면 Max로 바꾼다 
                            if (maxSpar < zemCostWood1)
                            {
                                zemCostWood1 = maxSpar;
                            }
                            sparResult = GlobalFunc.GetCostZemFromResource(zemCostWood1);

                            spriteName = "Icon_wood3";
                        }
                        break;
                }

                //보상 수량
                UILabel labelMakeLimit = UITool.GetControl<UILabel>(button.gameObject, "Label_MakeLimit");
                // The reward text depends on the row's Type: CASH shows the row's Mount, while
                // RICE and TREE show the computed shortfall.
                if (null != labelMakeLimit)
                {
                    if ("CASH" == (string)tInfo.Type)
                    {
                        string msg = ValtaNix.NTextManager.Instance.GetText("PvP", "610");
                        string message = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", (int)tInfo.Mount);
                        labelMakeLimit.text = message;
                    }
                    if ("RICE" == (string)tInfo.Type)
                    {
                        string msg = ValtaNix.NTextManager.Instance.GetText("PvP", "611");
                        string message = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", (int)zemCostRice1);
                        labelMakeLimit.text = message;
                    }
                    if ("TREE" == (string)tInfo.Type)
                    {
                        string msg = ValtaNix.NTextManager.Instance.GetText("PvP", "611");
                        string message = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", (int)zemCostWood1);
                        labelMakeLimit.text = message;
                    }
                }

                // 비용
                Transform Resource = NkUtil.GetChildNoRecursive(button.transform, "Resource");
                if (null != Resource)
                {
                    UILabel costLabel = UITool.GetControl<UILabel>(Resource.gameObject, "Label_Cost");
                    if (null != costLabel)
                    {
                        // CASH rows show the table cost; RICE and TREE rows show the converted
                        // shortfall cost.
                        if ("CASH" == (string)tInfo.Type)
                        {
                            costLabel.text = string.Format("{0:N0}[-]", tInfo.Cost);
                        }
                        if ("RICE" == (string)tInfo.Type || "TREE" == (string)tInfo.Type)
                        {
                            costLabel.text = string.Format("{0:N0}[-]", sparResult);
                        }
                    }
                }

                // 타이틀
                UILabel title = UITool.GetControl<UILabel>(button.gameObject, "Label_Name");
                if (null != title)
                {
                    title.text = titleName;
                }

                // function
                string func_name = string.Empty;
                // The handler name comes from the button's object name, so the prefab names decide
                // which buy method runs.
                func_name = string.Format("OnClickBuy{0}", button.name);

                UIButtonMessage btn_msg = button.GetComponent<UIButtonMessage>();
                if (null != btn_msg)
                {
                    btn_msg.functionName = func_name;
                }

                // sprite
                UISprite funcIconSprite = UITool.GetControl<UISprite>(button.gameObject, "Sprite_body");
                if (null != funcIconSprite)
                {
                    funcIconSprite.spriteName = spriteName;
                }

                UIButton help = UITool.GetControl<UIButton>(button.gameObject, "Button_Help");
                if (null != help)
                {
                    help.gameObject.SetActive(false);
                }
            }
        }

        gridID.repositionNow = true;
    }
    public void UpdateBuildSelect_Detail(UIPanel panel, string gridName)
    {
        UIGrid gridID;
        // Fills a building-selection grid chosen by name. Each button's data is a building kind;
        // nothing is filled without a palace, because counts and limits depend on its level.
        gridID = UITool.GetControl<UIGrid>(panel.gameObject, gridName);
        if (null == gridID)
        {
            return;
        }

        // GetBuildingFromKind picks at random, which is the same building as long as there is one
        // palace.
        CTerritoryBuilding building = GetBuildingFromKind((int)GameDef.eBUILDING_ID.PALACE);
        if (null == building)
            return;

        int childCount = gridID.transform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = gridID.transform.GetChild(i);
            if (null == child)
            {
                continue;
            }

            UIButtonEx button = child.GetComponent<UIButtonEx>();
            if (null == button)
            {
                continue;
            }

            if (null == button.data)
            {
                continue;
            }

            int kind = (int)button.data;
            BaseTable.NrBuildingInfo tInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind);
            if (null == tInfo)
                continue;

            // title
            UILabel NameLabel = UITool.GetControl<UILabel>(button.gameObject, "Label_Name");
            if (null != NameLabel)
            {
                NameLabel.text = tInfo.Name;
            }

            int requirePL = NrTSingleton<TablePalaceInfo>.Instance.GetPalaceLevelForBuild(kind);
            int _curPalaceLevel = GetPalaceLevel() + 1;
            // Buttons show for buildings available at the next palace level too: with palace 3,
            // anything requiring up to 4 under both the table and the palace info is visible.
            bool isAvailablePalaceLevel = ((_curPalaceLevel) >= tInfo.RequirePalaceLevel && (_curPalaceLevel) >= requirePL);
            button.gameObject.SetActive(isAvailablePalaceLevel);

            // image
            UISprite sprite = UITool.GetControl<UISprite>(button.gameObject, "Sprite_body");
            if (null != sprite)
            {
                // The sprite falls back from Body_<code>_01 to <code>_01 to Back_Guide; the scale
                // is reset to 1 only when one of them exists.
                string spriteName = string.Format("Body_{0}_01", tInfo.Code.ToLower());
                UISpriteData data = sprite.atlas.GetSprite(spriteName);
                if (null == data)
                {
                    spriteName = string.Format("{0}_01", tInfo.Code.ToLower());
                    data = sprite.atlas.GetSprite(spriteName);
                }
                if (null == data)
                {
                    spriteName = string.Format("Back_Guide");
                    data = sprite.atlas.GetSprite(spriteName);
                }
                if (null != data)
                {
                    Vector3 localScale = Vector3.zero;
                    localScale.x = 1f;
                    localScale.y = 1f;
                    localScale.z = 1f;
                    sprite.transform.localScale = localScale;
                }
                sprite.spriteName = (spriteName);
            }

            // count
            int MAX_Count = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(tInfo.Kind, building.level);
            int buildingCount = GetBuildingCount(tInfo.Kind);

            UILabel makeLimitLabel = UITool.GetControl<UILabel>(button.gameObject, "Label_MakeLimit");
            if (null != makeLimitLabel)
            {
                makeLimitLabel.text = string.Format("{0}/{1}", buildingCount, MAX_Count);
            }

            UILabel makeTimeLabel = UITool.GetControl<UILabel>(button.gameObject, "Label_MakeTime");
            if (null != makeTimeLabel)
            {
                makeTimeLabel.text = PublicMethod.ConvertTimeShortString(tInfo.BuildTime);
            }

            UILabel makeTimeLabelHr = UITool.GetControl<UILabel>(button.gameObject, "Label_MakeTimeText_hr");
            if (null != makeTimeLabelHr)
            {
                makeTimeLabelHr.gameObject.SetActive(false);
            }
            UILabel makeTimeLabelMin = UITool.GetControl<UILabel>(button.gameObject, "Label_MakeTimeText_min");
            if (null != makeTimeLabelMin)
            {
                makeTimeLabelMin.gameObject.SetActive(false);
            }

            string _spriteName = string.Empty;
            long cost = 0;
            bool cost_enough = true;

            // The first nonzero cost among rice, tree, stone and iron is shown. Only rice and tree
            // set an icon and check affordability; stone and iron leave the icon name empty and
            // always show in white.
            if (tInfo.CostRice != 0)
            {
                _spriteName = "Icon_Rice";
                cost = tInfo.CostRice;
                if (GetRice() < tInfo.CostRice)
                {
                    cost_enough = false;
                }
            }
            else if (tInfo.CostTree != 0)
            {
                _spriteName = "Icon_Wood";
                cost = tInfo.CostTree;
                if (GetTree() < tInfo.CostTree)
                {
                    cost_enough = false;
                }
            }
            else if (tInfo.CostStone != 0)
            {
                // Stone and iron costs only set the number.
                cost = tInfo.CostStone;
            }
            else if (tInfo.CostIron != 0)
            {
                cost = tInfo.CostIron;
            }

            Transform Resource = NkUtil.GetChildNoRecursive(child, "Resource");
            if (null != Resource)
            {
                UISprite sprite1 = UITool.GetControl<UISprite>(Resource.gameObject, "Sprite (Icon_Wood)");
                if (null != sprite1)
                {
                    sprite1.spriteName = _spriteName;
                }

                UILabel costLabel = UITool.GetControl<UILabel>(Resource.gameObject, "Label_Cost");
                if (null != costLabel)
                {
                    // White text when affordable, the other colour when not.
                    if (true == cost_enough)
                    {
                        costLabel.text = string.Format("[FFFFFF]{0:N0}[-]", cost);
                    }
                    else
                    {
                        costLabel.text = string.Format("[B26F00]{0:N0}[-]", cost);
                    }
                }
            }

            Transform RequiredLv = NkUtil.GetChildNoRecursive(child, "RequiredLv");
            if (null != RequiredLv)
            {
                bool fail_fulled = false;
                bool fail_resource = false;
                bool fail_palace_level = false;
                int req_palace_level = 0;
                int need_farm_num = 0;
                int need_warehouse_num = 0;
                // Only the first failure CanBuild finds is reported, because it returns at the
                // first failed check.
                bool enable = CanBuild(kind, out fail_fulled, out fail_resource, out fail_palace_level, out req_palace_level, out need_farm_num, out need_warehouse_num);

                UILabel levelLabel = UITool.GetControl<UILabel>(RequiredLv.gameObject, "Label_RequirePalaceLevel");
                if (null != levelLabel)
                {
                    // Message priority is palace level, then farm count, then warehouse count; any
                    // other failure hides the line. When building is possible, the line keeps
                    // whatever state it had before.
                    if (false == enable)
                    {
                        if (true == fail_palace_level)
                        {
                            string msg = ValtaNix.NTextManager.Instance.GetText("System", "65");
                            string message = string.Empty;
                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", req_palace_level);
                            levelLabel.text = message;
                            RequiredLv.gameObject.SetActive(true);
                        }
                        else if (0 < need_farm_num)
                        {
                            string msg = ValtaNix.NTextManager.Instance.GetText("System", "127");
                            string message = string.Empty;
                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", need_farm_num);
                            levelLabel.text = message;
                            RequiredLv.gameObject.SetActive(true);
                        }
                        else if (0 < need_warehouse_num)
                        {
                            string msg = ValtaNix.NTextManager.Instance.GetText("System", "128");
                            string message = string.Empty;
                            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", need_warehouse_num);
                            levelLabel.text = message;
                            RequiredLv.gameObject.SetActive(true);
                        }
                        else
                        {
                            RequiredLv.gameObject.SetActive(false);
                        }
                    }
                }
            }

            Transform Button_Help = NkUtil.GetChildNoRecursive(child, "Button_Help");
            if (null != Button_Help)
            {
                UIButtonMessage button_message = Button_Help.GetComponent<UIButtonMessage>();
                if (null != button_message)
                {
                    // The help button's target and function are set once when missing; the kind is
                    // refreshed on every call.
                    if (null == button_message.target)
                    {
                        button_message.target = GameObject.Find("UIEventUnitInfo");
                        button_message.functionName = ("OnClickUnitInfo");
                    }
                }

                var buttonEx = Button_Help.GetComponent<UIButtonEx>();
                if (null == buttonEx)
                {
                    buttonEx = Button_Help.gameObject.AddComponent<UIButtonEx>();
                }
                buttonEx.data = kind;
            }

            // Remaining slots are the allowed count minus the built count; with max 2 and 3 built
            // this is -1, shown in the label but hidden by the marker.
            int rColumn = MAX_Count - buildingCount;
            bool bAvailable = ((rColumn > 0) ? true : false);

            // During the tutorial the Available marker is always hidden.
            if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
            {
                bAvailable = false;
            }

            Transform Available = NkUtil.GetChildNoRecursive(child, "Available");
            if (null != Available)
            {
                UILabel _label = UITool.GetControl<UILabel>(Available.gameObject, "Label_MakeNum");
                if (null != _label)
                {
                    _label.text = string.Format("{0:N0}[-]", rColumn);
                }
                Available.gameObject.SetActive(bAvailable);
            }
        }

        gridID.repositionNow = true;
    }
    public void UpdateGuardTimeUI()
    {
        // Passes the stored protection end time; the main dialog formats it.
        MainDlg dlgMain = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
        if (null == dlgMain)
        {
            return;
        }
        dlgMain.SetProtectedTime(GuardTime);
    }
    public void UpdateRemainTime(UIPanel panel, CTerritoryBuilding building)
    {
        //pasue() 됐을때 도중에 빌딩이 onInit인 상태에서 계속 업데이트 돼서 뻑나는 버그 수정
        if (null == panel)
            return;

        // Remaining work time is formatted short and inserted into system text 130 as its param.
        long remainTime = building.GetWorkRemainTime();
        string message = PublicMethod.ConvertTimeShortString((int)remainTime, true);
        UILabel destLabel = UITool.GetControl<UILabel>(panel, "LabelRemainTime");
        string msg = ValtaNix.NTextManager.Instance.GetText("System", "130");
        string str = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, msg, "param", message);
        destLabel.text = str;
    }

    public void ShowSelectBuildingUI(long BuildingIDX)
    {
        // Only acts during the tutorial, so the rest of the method always runs with the tutorial
        // active.
        if(!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
            return;

        // Any open building info, upgrade, make-unit or build-select dialog blocks the automatic
        // selection.
        BuildingInfoDlg infoDlg = UIFormManager.Instance.FindUIForm<BuildingInfoDlg>("BuildingInfo3_New");
        if (infoDlg != null && infoDlg.Visible == true)
        {
            return;
        }

        BuildingUpgradeInfoDlg upgradeDlg = UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>("BuildingUpgradeInfo3_New");
        if (upgradeDlg != null && upgradeDlg.Visible == true)
        {
            return;
        }

        MakeUnitDlg makeUnitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
        if (makeUnitDlg != null && makeUnitDlg.Visible == true)
        {
            return;
        }

        BuildSelectDlg buildSelectDlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New4");
        if (null != buildSelectDlg && buildSelectDlg.Visible == true)
        {
            return;
        }

        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(BuildingIDX);
        if (null != building && null != building.buildingObj)
        {
            // IsCanBeNone is raised only around Select and lowered right after.
            NrTSingleton<NpcGuide>.Instance.IsCanBeNone = true;
            building.buildingObj.Select(true);
            NrTSingleton<NpcGuide>.Instance.IsCanBeNone = false;
        }

        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            // The attention overlay is unset, and closed entirely when the tutorial does not want
            // the build arrow.
            var dlgControl = UIFormManager.Instance.GetUIForm<ControlAttentionDlg>("ControlAttentionBG_New");
            if (null != dlgControl)
                dlgControl.UnSet();

            if (false == NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableBuildArrow)
                UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>();
        }
    }

    public void IncreaseUsageWorkerNum(string log)
    {
		// Every change is also logged, up to the 50-entry cap.
		UsageWorkerNum++;
		add_usageworkernum_log (log);
    }

	public void DecreaseUsagworkerNum(string log)
	{
		// Mirrors IncreaseUsageWorkerNum; nothing stops the counter from going below 0.
		UsageWorkerNum--;
		add_usageworkernum_log (log);
	}

	public int GetUsageWorkerNum() 
	{
		// Recounts from the buildings themselves instead of trusting UsageWorkerNum.
		int usageWorkers_ = 0;

		// 실제 카운트.
		for (int i = 0; i < buildingList.Count; ++i) {
			var building = buildingList[i];
			var work = building.GetWork();
			if (work == null)
				continue;
			var workType_ = work.GetCommandType ();
			// A building's work uses a worker unless it is a trap, wall repair or barricade
			// upgrade job, or is done with prisoners. Two upgrades and one trap job count as 2.
			if( workType_ != GameDef.eCOMMAND_TYPE.TRAP 
				&& workType_ != GameDef.eCOMMAND_TYPE.DEFENCE_CAMP_WALL_REPAIR
				&& workType_ != GameDef.eCOMMAND_TYPE.BARRICADE_UPGRADE 
				&& !work.Prisoner_used() )
			{
				usageWorkers_++;
			}
		}

		return usageWorkers_;
	}
   // 최대 일꾼을 리턴합니다.
	public byte GetMaxWorkCount()
	{
		// TPM.workers is cast to byte, so a value above 255 wraps modulo 256.
		return (byte)TPM.workers;
	}

	//일꾼 사용가능 체크
	public bool	 IsWorkerCountCheck()
	{
		// Remaining workers are max minus in use; 5 - 5 = 0 means none are free and the check
		// fails.
		int iRemainworker = NrTSingleton<CTerritory>.Instance.GetMaxWorkCount() - NrTSingleton<CTerritory>.Instance.GetUsageWorkerNum();
		if(0 >= iRemainworker)
		{
			return false;
		}

		return true;
	}

	public void UpdateWorkCountUI()
    {
		// The dialog receives free and total workers, for example 2 of 5.
		int wc  = GetMaxWorkCount() - GetUsageWorkerNum();

		int max = GetMaxWorkCount();

        MainDlg dlg = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6");
		if (null != dlg)
		{
			dlg.UpdateWorkerNum(wc, max);
		}
	}

    public void UpdatePrisonCountUI()
    {
        // Only finished prisons get the label; with none, nothing is updated.
        List<CTerritoryBuilding> prisons = GetBuildings((int)GameDef.eBUILDING_ID.PRISON, true, false, false);
        if (null == prisons)
            return;

        // The count and capacity are territory-wide, so every prison shows the same numbers.
        int curprisoners = NrTSingleton<CTerritory>.Instance.GetPrisonerNum();
        int maxprisoners = NrTSingleton<CTerritory>.Instance.GetMaxPrisonerCnt();

        foreach (CTerritoryBuilding bd in prisons)
        {
            // The first missing piece ends the whole update, so later prisons in the list are not
            // refreshed that pass.
            if (null == bd.buildingObj)	// NOT POSSIBLE...
                return;
            GameObject go = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(bd.buildingObj.baseGO, "Building/building_prison", true);
            if (null == go)
                return;

            UILabel label_prison_num = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(go, "prison_num");
            if (null == label_prison_num)
                return;

            UILabel label_prison_num_Text = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(go, "prison_num_Text");
            if (null == label_prison_num_Text)
                return;

            label_prison_num.text = string.Format("{0}/{1}", curprisoners, maxprisoners);
            // The count is hidden while the building shows its selection UI or while any object
            // has focus.
            bool enable = (bd.buildingObj.IsShowSelectBuild != true);
            if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
                enable = false;
            label_prison_num.gameObject.SetActive(enable);
            label_prison_num_Text.gameObject.SetActive(enable);
        }
    }

    public void UpdateCollectCont()
    {
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            long diff = 0;
            CTerritoryBuilding curBuilding = BuildingList[i];
            // Only farms and horse houses with a production start time above 0 accumulate.
            if (curBuilding != null && curBuilding.get_production_start_time() > 0)
            {
                if (curBuilding.kind == (int)GameDef.eBUILDING_ID.FARM || curBuilding.kind == (int)GameDef.eBUILDING_ID.HORSEHOUSE)
                {
                    // Elapsed time is measured in PublicMethod.time() units and must be at least 1
                    // before anything is added.
                    diff = PublicMethod.time() - curBuilding.get_production_start_time();
                    if (diff >= 1)
                    {
                        BaseTable.NrBuildingInfo infoAll = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(curBuilding.kind, curBuilding.level);
                        if (null != infoAll)
                        {
                            // Adds elapsed time times the production rate; a rate of 0.5 over 10
                            // units adds 5.
                            curBuilding.fTotalCollectCount += diff * infoAll.ProductionRate;
                            // Only the displayed count is clamped to CapacityResource;
                            // fTotalCollectCount keeps the unclamped sum, so 103 against a
                            // capacity of 100 shows 100.
                            if (infoAll.CapacityResource < (int)curBuilding.fTotalCollectCount)
                            {
                                curBuilding.SetCollectCount(infoAll.CapacityResource);
                            }
                            else
                            {
                                curBuilding.SetCollectCount((int)curBuilding.fTotalCollectCount);
                            }
                            // The start time moves to now, so the next pass only adds the newly
                            // elapsed time.
                            curBuilding.set_production_start_time(PublicMethod.time());
                        }
                    }
                }
            }
        }
    }
        
    public void UpdateHorseCountUI()
    {
        {
            // Horse houses reuse the prison head-up prefab and show horses held against total
            // horse capacity.
            List<CTerritoryBuilding> horses = GetBuildings((int)GameDef.eBUILDING_ID.HORSEHOUSE, true, false, false);
            if (null == horses)
                return;

            int curHorse = NrTSingleton<CTerritory>.Instance.get_horse_num();
            int MAX_HORSE = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity();
            foreach (CTerritoryBuilding bd in horses)
            {
                // A missing scene object logs an error and ends the update for all remaining horse
                // houses.
                if (null == bd.buildingObj)	// NOT POSSIBLE...
                {
                    NDebug.LogError("BUILDINGOBJ is null!");
                    return;
                }

                // Unlike the prison update, the two labels are not null-checked after lookup.
                GameObject go = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(bd.buildingObj.baseGO, "Building/building_prison", true);
                if (null == go)
                    return;

                UILabel label_prison_num_Text = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(go, "prison_num_Text");
                UILabel label_prison_num = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(go, "prison_num");
                bool enable = (bd.buildingObj.IsShowSelectBuild != true);
                if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
                    enable = false;
                label_prison_num_Text.text = ValtaNix.NTextManager.Instance.GetText("System", "131");
                label_prison_num_Text.gameObject.SetActive(enable);
                label_prison_num.text = string.Format("{0}/{1}", curHorse, MAX_HORSE);
                label_prison_num.gameObject.SetActive(enable);
            }
        }
    }

    public void UpdateBeaconUnitCountUI()
    {
        {
            // The beacon is picked through GetBuildingFromKind; it is the same building as long as
            // there is only one.
            CTerritoryBuilding building = GetBuildingFromKind((int)GameDef.eBUILDING_ID.BEACON);
            if (null == building)
                return;

            if (building.buildingObj == null || building.buildingObj.baseGO == null)
                return;

            // The labels are looked up once and cached; if the head-up is missing, the method
            // returns and tries again next pass.
            if (lbBeaconWorkerCount == null)
            {
                GameObject go = NrTSingleton<HeadUpManager>.Instance.GetHeadUp(building.buildingObj.baseGO, "Building/building_worker_beacon", true);
                if (go != null)
                {
                    lbBeaconWorkerCount = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(go, "worker_num");
                    lbBeaconWorkerCountText = NrTSingleton<HeadUpManager>.Instance.GetChildControl<UILabel>(go, "worker_num_Text");
                }
                if (lbBeaconWorkerCount == null)
                    return;
            }

            // Shows received capacity against the total CapacitySoldier of all finished beacons.
            lbBeaconWorkerCount.text = string.Format("{0}/{1}", GetTotalBeaconCapacity(), GetMaxBeaconCapacity());
            bool enable = (building.buildingObj.IsShowSelectBuild != true);
            if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
                enable = false;
            // The label is also hidden while the beacon is under construction.
            if (building.IsBuilding() == true)
                enable = false;

            lbBeaconWorkerCount.gameObject.SetActive(enable);
            lbBeaconWorkerCountText.gameObject.SetActive(enable);
        }
    }

    public void UpdateUnitUpgradeUI(bool isOpenPanel = false)
    {
        // Refreshes the upgrade dialog for the selected school or workshop; other selections leave
        // it alone.
        CTerritoryBuilding selBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (selBuilding == null)
        {
            return;
        }

        UnitUpgradeDlg unitUpgradeDlg = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>("UnitUpgrade_New");
        if (null != unitUpgradeDlg)
        {
            if (selBuilding.kind == (int)GameDef.eBUILDING_ID.SCHOOL)
            {
                unitUpgradeDlg.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
            }
            else if (selBuilding.kind == (int)GameDef.eBUILDING_ID.WORKSHOP)
            {
                unitUpgradeDlg.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
            }
        }

    }

    /// <summary>
    /// Splits a stored resource across all depots of the same kind, lowest level first. Each depot
    /// takes the smaller of an even share of what is left and its own capacity. Rice 1000 over
    /// levels 1, 2, 3 with capacities 200, 600, 600: the first gets 200, the second 400 (800/2),
    /// and the third the remaining 400.
    /// </summary>
    public float GetResourceAmount(CTerritoryBuilding building)
    {
        // 1. 총 자원을 구합니다.
        NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level);
        if (null == info)
            return 0.0f;

        long allResource = 0;
        // The depot is matched by its table code; any other code has no resource and returns 0.
        if (info.Code == "warehouse")
        {
            allResource = Info.i32Rice;
        }
        else if (info.Code == "lumber_depot")
        {
            allResource = Info.i32Tree;
        }
        else if (info.Code == "stone_depot")
        {
            allResource = Info.i32Stone;
        }
        else if (info.Code == "iron_depot")
        {
            allResource = Info.i32Iron;
        }

        // With none of that resource held, every depot's share is 0.
        if (allResource == 0)
            return 0.0f;

        //2. 총 건물과 레벨을 정렬합니다.
        List<CTerritoryBuilding> buildingDatas = GetBuildings(building.kind);
        if (buildingDatas == null)
            return 0.0f;
        // Sorted ascending by level so lower-capacity depots are filled first and the rest split
        // what remains.
        buildingDatas.Sort(new System.Comparison<CTerritoryBuilding>(_sort_building_level));

        //3. 루프 돌면서 자원을 뺍니다.
        while (Convert.ToBoolean(buildingDatas.Count))
        {
            // Integer division, so 1000 over 3 depots gives 333 before the capacity cap.
            long maxCapacityPerBuilding = allResource / buildingDatas.Count;

            CTerritoryBuilding curBuilding = buildingDatas[0];
            BaseTable.NrBuildingInfo curBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(curBuilding.kind, curBuilding.level);
            // Each depot's row is read at its own level; the cap only ever lowers the share.
            if (curBuildingInfo.CapacityResource < maxCapacityPerBuilding)
            {
                maxCapacityPerBuilding = curBuildingInfo.CapacityResource;
            }

            allResource -= maxCapacityPerBuilding;

            buildingDatas.Remove(curBuilding);

            // The loop stops as soon as the asked-for depot has taken its share; depots after it
            // in the order do not matter.
            if (curBuilding == building)
            {
                return maxCapacityPerBuilding;
            }
        }


        return 0.0f;
    }



    /// <summary>
    /// Ascending by level; equal levels compare as 0.
    /// </summary>
    int _sort_building_level(CTerritoryBuilding _bd1, CTerritoryBuilding _bd2)
    {
        return (_bd1.level - _bd2.level);
    }

    /// <summary>
    /// Cash and a farm's collect share the rice maximum, spar and a lumber mill's collect the wood
    /// maximum, a horse house's collect the horses'. Unknown types give 0.
    /// </summary>
    public int GetMaxResource(GameDef.eResourceType type)
    {
        switch (type)
        {
            case GameDef.eResourceType.RICE:
            case GameDef.eResourceType.RiceCollect:
            case GameDef.eResourceType.CASH:
                return TPM.maxRice;
            case GameDef.eResourceType.TREE:
            case GameDef.eResourceType.TreeCollect:
            case GameDef.eResourceType.SPAR:
                    return TPM.maxTree;
            case GameDef.eResourceType.HORSE:
            case GameDef.eResourceType.HorseCollect:
                return TPM.maxHorse;

        }
        return 0;
    }
    
    public int GetMaxResourceStorage(int BuildKind)
    {
        // Sums CapacityResource of every building of the kind, including those under construction,
        // using each one's current level.
        int total = 0;
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            CTerritoryBuilding curData = BuildingList[i];

            NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(curData.kind, curData.level);
            if (null != info && info.Kind == BuildKind)
            {
                total += info.CapacityResource;
            }
        }

        return total;
    }

    public int GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE soldier_type)
    {
        // Capacity is unit count times the unit's Space, so 10 units of Space 2 give 20. ALL sums
        // every group, other types only groups of that soldier type.
        int capacity = 0;
        foreach (CTerritoryUnitGroup unitGroup in UnitList.Values)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitGroup.kind);
            if (null == info) continue;

            int totalCap = unitGroup.Count * info.Space;
            if (soldier_type == GameDef.eSOLIDER_TYPE.ALL)
            {
                capacity += totalCap;
            }
            else if (soldier_type == NrTSingleton<BaseTable.TableUnitInfo>.Instance.get_soldier_type(unitGroup.kind))
            {
                capacity += totalCap;
            }
        }

        return capacity;
    }

    public int GetTotalUnitCapacity(int buildingKind)
    {
        int capacity = 0;
        // A unit's building is its first nonzero requirement, checked in the order barrack,
        // temple, workshop, horse house.
        int unitBuildingKind = -1;
        foreach (CTerritoryUnitGroup unitGroup in UnitList.Values)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitGroup.kind);
            if (null == info) continue;

            if (info.RequireSoldierMakeLevel >= 1)
            {
                unitBuildingKind = (int)GameDef.eBUILDING_ID.BARRACK;
            }
            else if (info.RequireTempleLevel >= 1)
            {
                unitBuildingKind = (int)GameDef.eBUILDING_ID.TEMPLE;
            }
            else if (info.RequireSpecialMakeLevel >= 1)
            {
                unitBuildingKind = (int)GameDef.eBUILDING_ID.WORKSHOP;
            }
            else if (info.RequireHorseHouseMakeLevel >= 1)
            {
                unitBuildingKind = (int)GameDef.eBUILDING_ID.HORSEHOUSE;
            }


            if (unitBuildingKind != buildingKind)
                continue;

            int totalCap = unitGroup.Count * info.Space;
            capacity += totalCap;
        }

        return capacity;
    }

    public int GetTotalBeaconSupportCapacity()
    {
        int totCapacity = 0;

        // Adds count times Space for each kind listed; kinds without a unit row add nothing.
        foreach (BEACONUNIT_LIMITINFO data in BeaconUnitLimitList.Values)
        {
            BaseTable.NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(data.UnitKind);
            if (null != unitInfo)
            {
                totCapacity += data.Count * unitInfo.Space;
            }
        }

        return totCapacity;
    }

    public int GetTotalUnitCount()
    {
        int count = 0;
        // Groups still under treatment and groups without a unit row are left out.
        foreach (CTerritoryUnitGroup unitGroup in UnitList.Values)
        {
            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitGroup.kind);
            if (null == info) continue;

            if (unitGroup.GetTreatmentCompleteSec() == 0)
            {
                count += unitGroup.Count;
            }
        }
        return count;
    }

    public int GetGeneralCount()
    {
        int count = 0;
        // Counts kinds, not units: each type-2 group holding at least one unit adds 1.
        foreach (CTerritoryUnitGroup unitGroup in UnitList.Values)
        {
            if (unitGroup.Count <= 0) continue;

            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitGroup.kind);
            if (null == info)
                continue;

            if (info.Type == 2)
                count++;
        }
        return count;
    }

    public int GetSoldierCount()
    {
        int count = 0;
        foreach (CTerritoryUnitGroup unitGroup in UnitList.Values)
        {
            if (unitGroup.Count <= 0) continue;

            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitGroup.kind);
            if (null == info)
                continue;

            // Counts type-1 kinds with at least one unit, in the same way.
            if (info.Type == 1)
                ++count;
        }
        return count;
    }

    public int GetTotalPrisonCampLevel()
    {
        // Sum of finished prison levels, which the prison capacity table is keyed by.
        return GetBuildingTotalLevel((int)GameDef.eBUILDING_ID.PRISON);
    }

    public int GetMaxBeaconCapacity()
    {
        int total = 0;
        // Sums CapacitySoldier of finished beacons at their current level; 0 when none is
        // finished.
        List<CTerritoryBuilding> buildings = GetBuildings((int)GameDef.eBUILDING_ID.BEACON, true, false, false);
        if (null == buildings) return 0;

        foreach (CTerritoryBuilding bd in buildings)
        {
            BaseTable.NrBuildingInfo data = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(bd.kind, bd.level);
            total += data.CapacitySoldier;
        }

        return total;
    }

    public void LocalPush_ProtectTimeRelease()
    {
        // Nothing is scheduled when the shield push is turned off in settings.
        if (!NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_SHIELD))
        {
            return;
        }

        if (GuardTime > 0)
        {
            // Both values are cast to int before subtracting; the push delay becomes timeLeft ×
            // 1000 + 10000, so 60 left gives 70000.
            int timeLeft = (int)((int)GuardTime - (int)PublicMethod.time());
            if (timeLeft > 0)
            {
                string strMessage = ValtaNix.NTextManager.Instance.GetText("System", 463);
                GlobalFunc.SendLocalPush(1, timeLeft * 1000 + 10000, strMessage);

                NDebug.Log("ProtectTime timeleft = " + timeLeft);
            }
        }
    }

    public void LocalPush_GoldFull(out int ref_pushTime)
    {
        // The out value is 0 unless a push is scheduled below.
        ref_pushTime = 0;

        if (!NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_GOLD_FULL))
        {
            return;
        }

        float pushTime = 0;

        // Only farms take part; the push time is the longest time any farm needs to fill up.
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind != (int)GameDef.eBUILDING_ID.FARM)
                continue;

            CTerritoryBuilding tmp = BuildingList[i];
            // The farm's row is used without a null check, so each farm kind and level needs one.
            BaseTable.NrBuildingInfo infoAll = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(tmp.kind, tmp.level);

            // full item in farm => 안 울림 
            if (tmp.CollectCount >= infoAll.CapacityResource) continue;

            // 상자다채워지려면 시간
            float timeToCraft = ((float)infoAll.CapacityResource - (float)tmp.CollectCount) / infoAll.ProductionRate;
            // Time to fill is free capacity over production rate: capacity 100, 40 collected, rate
            // 0.5 gives 120. Farms already full, or within 1 unit of filling, are skipped.
            if (timeToCraft <= 1) continue;

            // Farms that are being built, upgraded or extended are skipped.
            CWork wk_tmp = tmp.GetWork();
            if (wk_tmp != null && ((int)wk_tmp.commandtype == (int)GameDef.eCOMMAND_TYPE.CREATE
                            || (int)wk_tmp.commandtype == (int)GameDef.eCOMMAND_TYPE.UPGRADE
                            || (int)wk_tmp.commandtype == (int)GameDef.eCOMMAND_TYPE.EXTEND))
            {
                // work중이면 skip
                continue;
            }

            pushTime = System.Math.Max(pushTime, timeToCraft);
        }

        if (pushTime > 0)
        {
            string strMessage = ValtaNix.NTextManager.Instance.GetText("System", 426);
            // Push ID 0 is rescheduled with the longest fill time, so only one such push is
            // pending at a time.
            GlobalFunc.SendLocalPush(0, (int)pushTime * 1000 + 10000, strMessage);// 쌀+나무 만땅 =>알람
        }
        else
        {
            // With no qualifying farm, any earlier push with ID 0 is cancelled.
            GlobalFunc.CancelLocalPush(0);
        }

        // Returned to the caller truncated to int.
        ref_pushTime = (int)pushTime;
    }

    public long GetMaxSoldier(GameDef.eSOLIDER_TYPE soldier_type)
    {
        // ALL adds army camps, cavalry camps and workshops; each single type reads one kind. Only
        // finished buildings count.
        long maxSoldier = 0;

        List<CTerritoryBuilding> buildings = null;
        switch (soldier_type)
        {
            case GameDef.eSOLIDER_TYPE.ALL:
                {
                    List<CTerritoryBuilding> buildings1 = GetBuildings((int)GameDef.eBUILDING_ID.ARMY_CAMP, true, false, false);
                    List<CTerritoryBuilding> buildings2 = GetBuildings((int)GameDef.eBUILDING_ID.CAVALRY_CAMP, true, false, false);
                    List<CTerritoryBuilding> buildings3 = GetBuildings((int)GameDef.eBUILDING_ID.WORKSHOP, true, false, false);
                    buildings = new List<CTerritoryBuilding>();
                    if (null != buildings1)
                    {
                        buildings.AddRange(buildings1);
                    }
                    if (null != buildings2)
                    {
                        buildings.AddRange(buildings2);
                    }
                    if (null != buildings3)
                    {
                        buildings.AddRange(buildings3);
                    }
                }
                break;
            case GameDef.eSOLIDER_TYPE.NORMAL:
                {
                    buildings = GetBuildings((int)GameDef.eBUILDING_ID.ARMY_CAMP, true, false, false);
                }
                break;
            case GameDef.eSOLIDER_TYPE.CAVALRY:
                {
                    buildings = GetBuildings((int)GameDef.eBUILDING_ID.CAVALRY_CAMP, true, false, false);
                }
                break;
            case GameDef.eSOLIDER_TYPE.MECHANIC:
                {
                    buildings = GetBuildings((int)GameDef.eBUILDING_ID.WORKSHOP, true, false, false);
                }
                break;
        }

        // Soldier types not listed above leave the list null and give 0.
        if (null == buildings)
        {
            return 0;
        }

        for (int i = 0; i < buildings.Count; ++i)
        {
            // Each building adds the capacity TableCampCapacity gives for its kind and level.
            maxSoldier += NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(buildings[i].kind, buildings[i].level);
        }

        return maxSoldier;
    }

    public int GetAllTrainingUnitCapacity(GameDef.eSOLIDER_TYPE soldier_type)
    {
        int retval = 0;

        // Sums the training capacity of every building that has a training worker, filtered by
        // that building's soldier type unless ALL is asked.
        List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.GetBuildingList();

        for (int i = 0; i < buildings.Count; ++i)
        {
            CTerritoryBuilding building = buildings[i];

            TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
            if (null == worker)
                continue;

            if (soldier_type == GameDef.eSOLIDER_TYPE.ALL)
            {
                retval += worker.GetTrainingUnitCapacity();
            }
            else if (soldier_type == BaseTable.TableBuildingInfo.get_soldier_type(building.kind))
            {
                retval += worker.GetTrainingUnitCapacity();
            }
        }

        return retval;
    }

    /// <summary>
    /// 정찰 비용을 리턴한다.
    /// </summary>
    /// <returns></returns>
    public long CostFindEnemy()
    {
        long nowCost = 0;

        // The search-cost row is keyed by palace level; its rice cost is used when nonzero,
        // otherwise the tree cost.
        NrSearchCostInfo temp = NrTSingleton<TableSearchCostInfo>.Instance.Get(GetPalaceLevel());
        if (temp.REQUIRERICE != 0) nowCost = temp.REQUIRERICE;
        else nowCost = temp.REQUIRETREE;

        return nowCost;
    }

    public bool CanFindEnemy()
    {
        long nowCost = CostFindEnemy();
        // The check compares the cost with the rice held.
        if (info.i32Rice < nowCost)
            return false;

        return true;
    }

    public int GetPalaceLevel()
    {
        // Level of the first palace in BuildingList; 0 when there is none.
        CTerritoryBuilding palaceBuilding = GetBuilding((int)GameDef.eBUILDING_ID.PALACE);
        if (null == palaceBuilding)
            return 0;
        return palaceBuilding.level;
    }
    
    public int GetItemStorageLevel()
    {
        // Same pattern for the item storage.
        CTerritoryBuilding palaceBuilding = GetBuilding((int)GameDef.eBUILDING_ID.ITEM_STORAGE);
        if (null == palaceBuilding)
            return 0;
        return palaceBuilding.level;
    }
    
    void UpdateDogHouse()
    {
        // Only dog houses are updated.
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            if (BuildingList[i].kind != (int)GameDef.eBUILDING_ID.DOGHOUSE)
                continue;
            BuildingList[i].UpdateDogHouse();
        }
    }

	public void	UpdateResourceIcon()
	{
		// Zoom state comes from the main camera's controller and is false when there is no main
		// camera or controller.
		bool	isZoomIn = false;
		if (Camera.main != null) {
			MainCameraController mc_ = Camera.main.GetComponent<MainCameraController>();
			if (mc_ != null)
				isZoomIn = mc_.isZoomIn;
		}

		// Each resource building refreshes its own icon with the shared zoom state.
		List<CTerritoryBuilding>	resourceBuildings_ = GetResourceBuildings ();
		foreach (CTerritoryBuilding building_ in resourceBuildings_) {
			building_.UpdateResourceIcon(isZoomIn);
		}
	}

    public void UpdateShowSoliderMake()
    {
        // Every barrack receives the same territory-wide total unit capacity.
        List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.GetBuildings((int)GameDef.eBUILDING_ID.BARRACK);
        if (null != buildings)
        {
            int totalCapacity = GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.ALL);
            foreach (CTerritoryBuilding bd in buildings)
            {
                bd.UpdateShowSoldierMake(totalCapacity);
            }
        }
    }

    public void  UpdateShowWorkingEffect()
    {
        // Every building updates its working effect on each refresh pass.
        List<CTerritoryBuilding> _buildings = GetBuildingList();
        for (int i = 0; i < _buildings.Count; ++i)
        {
            _buildings[i].UpdateWorkingEffect();
        }
    }

	public void UpdateShowGeneralInjured()
	{
		// Only the first palace shows the injured-general state.
		CTerritoryBuilding castle = NrTSingleton<CTerritory>.Instance.GetBuilding((int)GameDef.eBUILDING_ID.PALACE);
		
		if (null == castle)
		{
			return;
		}
		
		castle.UpdateShowGeneralInjured();

		return;
	}

    public void UpdateBeaconPushButton()
    {
        return;
    }

    public void UpdateWorkGauge()
    {
        // Every building updates its own work gauge.
        for (int i = 0; i < BuildingList.Count; ++i)
        {
            BuildingList[i].UpdateWorkGauge();
        }
    }

    public void UpdateCampCapacity()
    {
        // All camps, including those under construction, receive a count. Only army and cavalry
        // camps get real numbers; any other camp kind receives 0 and 0.
        List<CTerritoryBuilding> camps = GetCampBuildings(false, false, false, false);
        if (null == camps)
        {
            NDebug.LogWarning("UpdateCampCapacity _building == null");
            return;
        }

        foreach (CTerritoryBuilding bd in camps)
        {
            int totalPop = 0;
            long maxCapacity = 0;

            switch (bd.kind)
            {
                case (int)GameDef.eBUILDING_ID.ARMY_CAMP:
                    {
                        totalPop = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.NORMAL);
                        maxCapacity = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.NORMAL);
                    }
                    break;
                case (int)GameDef.eBUILDING_ID.CAVALRY_CAMP:
                    {
                        totalPop = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.CAVALRY);
                        maxCapacity = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.CAVALRY);
                    }
                    break;
            }

            bd.UpdateCampCapacity(totalPop, (int)maxCapacity);
        }
    }

    /// <summary>
    /// Compares the amount held with GetMaxResource for the same type; unknown types are never
    /// full.
    /// </summary>
    public bool IsResourceFull(GameDef.eResourceType type)
    {
        // max resource
        long rMAX = GetMaxResource(type);

        // Cash and rice collect compare against rice held, spar and tree collect against tree, and
        // horse collect against horses.
        long rNOW = 0;
        switch (type)
        {
            case GameDef.eResourceType.RICE:
            case GameDef.eResourceType.RiceCollect:
            case GameDef.eResourceType.CASH:
                {
                    rNOW = Info.i32Rice;
                }
                break;
            case GameDef.eResourceType.TREE:
            case GameDef.eResourceType.TreeCollect:
            case GameDef.eResourceType.SPAR:
                {
                    rNOW = Info.i32Tree;
                }
                break;
            case GameDef.eResourceType.HORSE:
            case GameDef.eResourceType.HorseCollect:
                {
                    rNOW = Info.HorseNum;
                }
                break;
            default:
                return false;
        }

        // Full means at or above the maximum; with a maximum of 0, any amount of a listed type
        // counts as full.
        if (rNOW < rMAX)
        {
            return false;
        }

        return true;
    }
    public bool CanBuild(int _buildkind, out bool fail_fulled, out bool fail_resource, out bool fail_palace_level, out int req_palace_level, out int need_farm_num, out int need_warehouse_num)
    {
        // All outs are cleared first, and the method returns at the first failing check, so at
        // most one reason is set.
        fail_fulled = false;
        fail_resource = false;
        fail_palace_level = false;
        req_palace_level = 0;
        need_farm_num = 0;
        need_warehouse_num = 0;

        // Without a palace, or without a table row for the kind, the answer is false with no
        // reason set.
        CTerritoryBuilding _palace = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)GameDef.eBUILDING_ID.PALACE);
        if (null == _palace) return false;

        BaseTable.NrBuildingInfo _info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(_buildkind);
        if (null == _info) return false;

        int nowCount = 0;

        // Farm and warehouse prerequisites come from the palace info for this kind at the palace
        // level; only finished buildings count. Needing 2 farms with 1 finished sets need_farm_num
        // to 2.
        NrPalaceInfo palaceInfo = NrTSingleton<TablePalaceInfo>.Instance.Get(_buildkind, _palace.level);
        if (null != palaceInfo)
        {
            nowCount = GetBuildingCountWithoutBuild((int)GameDef.eBUILDING_ID.FARM);
            if (palaceInfo.NeedFarmNum > nowCount)
            {
                need_farm_num = palaceInfo.NeedFarmNum;
                return false;
            }

            nowCount = GetBuildingCountWithoutBuild((int)GameDef.eBUILDING_ID.WAREHOUSE);
            if (palaceInfo.NeedWarehouseNum > nowCount)
            {
                need_warehouse_num = palaceInfo.NeedWarehouseNum;
                return false;
            }
        }

        // A maximum of 0 means the kind is not yet allowed at this palace level; the level that
        // unlocks it is reported.
        int max = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(_buildkind, _palace.level);
        if (max == 0)
        {
            fail_palace_level = true;
            req_palace_level = NrTSingleton<TablePalaceInfo>.Instance.GetPalaceLevelForBuild(_buildkind);
            return false;
        }

        // Reaching the maximum count fails as full, counting buildings still under construction.
        nowCount = GetBuildingCount(_buildkind);
        if (nowCount >= max)
        {
            fail_fulled = true;
            return false;
        }

        // 자원 체크
        if (_info.CostRice > 0 && info.i32Rice < _info.CostRice)
        {
            // Each nonzero cost is compared with the amount held, in the order rice, tree, stone,
            // iron.
            fail_resource = true;
            return false;
        }
        if (_info.CostTree > 0 && info.i32Tree < _info.CostTree)
        {
            fail_resource = true;
            return false;
        }
        if (_info.CostStone > 0 && info.i32Stone < _info.CostStone)
        {
            fail_resource = true;
            return false;
        }
        if (_info.CostIron > 0 && info.i32Iron < _info.CostIron)
        {
            fail_resource = true;
            return false;
        }
        
        return true;
    }

    public CTerritoryBuilding GetTempBuildling()
    {
        return tempBuilding;
    }

    public List<CTerritoryBuilding> GetBuildingList()
    {
        // Returns the live list, like the buildingList property.
        return BuildingList;
    }

    public int GetRemainSectionBuildingCount(string _sectionName)
    {
        int iSection = 0;

        // KIND 종류 보관해 두기
        buildSelectUIBuildingKind.Clear();
        // The section's kinds come from the build-select prefab control table for the button named
        // Button_<section>; a missing list gives 0.
        SortedDictionary<int, NrPrefabControlInfo> list = NrTSingleton<TablePrefabControl>.Instance.GetList("BuildSelect_New4", string.Format("Button_{0}", _sectionName));
        if (null == list)
            return 0;
        foreach (NrPrefabControlInfo info in list.Values)
        {
            buildSelectUIBuildingKind.Add(info.TargetKind);
        }

        // 종족 건물 갯수 구하기
        CTerritoryBuilding _palace = GetBuildingFromKind((int)GameDef.eBUILDING_ID.PALACE);
        // Without a palace the section counts 0.
        if (null != _palace)
        {
            foreach (int kind in buildSelectUIBuildingKind)
            {
                BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind);
                if (null == info)
                    continue;

                int max = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(info.Kind, _palace.level);
                int nBuildingCount = GetBuildingCount(info.Kind);
                // Remaining slots never go below 0: max 3 with 1 built adds 2, and max 1 with 2
                // built adds 0.
                int nRemainCount = ((max - nBuildingCount < 0) ? 0 : max - nBuildingCount);
                iSection += nRemainCount;
            }
        }
        return iSection;
    }

    
    public int GetTotalRemainBuildingCount()
    {
        int iSection = 0;
        // Adds the three sections; a kind listed in more than one section is counted once per
        // section.
        iSection += GetRemainSectionBuildingCount("Army");
        iSection += GetRemainSectionBuildingCount("Defense");
        iSection += GetRemainSectionBuildingCount("Resource");

        return iSection;
    }

    public void SetTotalRemainBuildingCount(bool _isEnable)
    {
        MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
        if (null == mainDlg)
        {
            return;
        }

        // Shows the total on the main dialog if it is open.
        int iBuildingCount = GetTotalRemainBuildingCount();
        mainDlg.ShowCanBuildCount(iBuildingCount);
    }

    public void SetTotalRemainBuildingCount()
    {
        bool isDefaultEnable = false;

        // During the tutorial the default is always false; otherwise it comes from
        // IsShowTotalRemainBuildingCount.
        if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true)
        {
            isDefaultEnable = false;
        }
        else
        {
            isDefaultEnable = IsShowTotalRemainBuildingCount;
        }

        SetTotalRemainBuildingCount(isDefaultEnable);
    }

	public int GetRequirePrisonerNum(int _work_time)
	{
		// Converts work time into prisoners in tiers: up to 6 prisoners at 600 each, then up to 36
		// at 1200, then up to 24 at 1800, then one per 3600.
		int nturel_time = 600;
		
		int addPrisonertime1 = nturel_time;
		int addPrisonertime10 = nturel_time * 2;
		int addPrisonertime24 = nturel_time * 3;
		int addPrisonertime1H = 60 * 60 * 1;
		
		int total_prisoner = 0;
		int priso_num = 0;

		// Zero work time still needs one prisoner.
		if(_work_time == 0)
		{
			return 1;
		}

		// For 5000, ceil(5000/600) is 9, capped at 6, leaving 5000 - 3600 = 1400.
		priso_num = (int)Math.Ceiling((double)_work_time / (double)addPrisonertime1);
		if(priso_num > 6)
		{
			priso_num = 6;
		}
		total_prisoner += priso_num;
		_work_time -= priso_num * addPrisonertime1;
		if (_work_time <= 0)
		{
			return total_prisoner;
		}
		
		// Continuing the example, ceil(1400/1200) is 2, which covers the rest, so the total is 8.
		priso_num = (int)Math.Ceiling((double)_work_time / (double)addPrisonertime10);
		if(priso_num > 36)
		{
			priso_num = 36;
		}
		total_prisoner += priso_num;
		_work_time -= priso_num * addPrisonertime10;
		if (_work_time <= 0)
		{
			return total_prisoner;
		}

		// The third tier only starts after the first two tiers' full 3600 + 43200 are used up.
		priso_num = (int)Math.Ceiling((double)_work_time / (double)addPrisonertime24);
		if(priso_num > 24)
		{
			priso_num = 24;
		}
		total_prisoner += priso_num;
		_work_time -= priso_num * addPrisonertime24;
		if (_work_time <= 0)
		{
			return total_prisoner;
		}

		// Anything beyond every tier costs one prisoner per 3600, rounded up.
		priso_num = (int)Math.Ceiling((double)_work_time / (double)addPrisonertime1H);
		total_prisoner += priso_num;

		return total_prisoner;
	}
	public void SetPrisonerNum(int prisoner_num)
	{
		// Cast to short, so values outside its range wrap.
		info.i16Prisoner = (short)prisoner_num;
	}

	public int GetPrisonerNum()
	{
		return (int)info.i16Prisoner;
	}

    public void		set_horse_num(int horse_num)
    {
        info.HorseNum = horse_num;
    }
    public int		get_horse_num()
    {
        return info.HorseNum;
    }

    public void set_deposit_resource(int deposit_resource)
    {
        info.deposit_resource = deposit_resource;
    }
    public int get_deposit_resource()
    {
        return info.deposit_resource;
    }


    public bool CanUnitUpgrade(CTerritoryBuilding building, int kind, out int _fail_kind_upgrading, out bool _fail_maxlevel, out bool _fail_buildinglevel, out bool _fail_resource, out bool _fail_unit_not_available, bool notcheck_resource = false, bool notcheck_upgrading = false)
    {
        // Checks, in order: the building's kind, whether it is busy, the next level's row, unit
        // availability, building level, then resources. Each failure sets one out flag and returns
        // at once.
        int _curLevel = GetUnitLevel(kind);
        int _nextLevel = _curLevel + 1;

        // INIT
        _fail_kind_upgrading = -1;
        // -1 means no work blocks the upgrade; 0 means a blocking trap job was allowed through.
        _fail_maxlevel = false;	// 유닛의 최대 레벨을 넘어선 경우
        _fail_buildinglevel = false; // 해당건물이 요구기준만큼 만들어진 상태가 아닌 경우
        _fail_resource = false; // 자원이 부족한 경우
        _fail_unit_not_available = false; // 장수  or soldier_man이 한명도 없는경우

        // set building
        if (null == building) return false;
        // Only workshops, schools and palaces can run unit upgrades.
        if (building.kind != (int)GameDef.eBUILDING_ID.WORKSHOP
            && building.kind != (int)GameDef.eBUILDING_ID.SCHOOL
            && building.kind != (int)GameDef.eBUILDING_ID.PALACE)
            return false;

        // is already working?
        GameDef.eCOMMAND_TYPE workCommand = building.GetWorkCommand();
        // A busy building fails by default. The only exception is notcheck_upgrading with a
        // running trap job for a different kind.
        if (workCommand != GameDef.eCOMMAND_TYPE.NONE)
        {
            if (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.TRAP
                || building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.BARRICADE_UPGRADE
                || building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.DEFENCE_CAMP_WALL_REPAIR )
            {
                // The busy unit kind is reported only for trap, barricade-upgrade and wall-repair
                // works.
                _fail_kind_upgrading = building.GetWorkUnitKind();
            }

            // working중인지를 체크하지 않을 것인지
            if (true == notcheck_upgrading)
            {
                // 타겟이 되는 유닛일 때만 예외로 작동 한다.
                if (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.TRAP && kind != _fail_kind_upgrading)
                {
                    // The trap job for another kind is let through and the blocking kind reset to
                    // 0.
                    _fail_kind_upgrading = 0;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        // is maxLevel?
        NrUpgradeInfo _upgradeinfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(kind, _nextLevel);
        // No row for the next level means the unit is already at its maximum level.
        if (null == _upgradeinfo)
        {
            _fail_maxlevel = true;
            return false;
        }

        // is available?
        if (false == IsUnitAvailable(kind, _upgradeinfo.UNIT_LV))
        {
            // The unit must be available at the level named by the upgrade row.
            _fail_unit_not_available = true;
            return false;
        }

        // building level check
        if (_upgradeinfo.REQUIRE_BUILDING_LV > building.level)
        {	// 빌딩 레벨이 모자라
            // The building running the upgrade must meet the row's building level.
            _fail_buildinglevel = true;
            return false;
        }

        // resource check
        if (false == notcheck_resource)
        {
            // Rice is checked before tree; notcheck_resource skips both.
            if (_upgradeinfo.REQUIRE_RESOURCE_RICE > NrTSingleton<CTerritory>.Instance.GetRice())
            {	// 쌀 부족
                _fail_resource = true;
                return false;
            }
            else if (_upgradeinfo.REQUIRE_RESOURCE_TREE > NrTSingleton<CTerritory>.Instance.GetTree())
            {	// 나무 부족.
                _fail_resource = true;
                return false;
            }
        }

        return true;
    }

    public bool CanSiegeUpgrade(CTerritoryBuilding building, int kind, out int _fail_kind_upgrading, out bool _fail_maxlevel, out bool _fail_buildinglevel, out bool _fail_resource, out bool _fail_unit_not_available, bool notcheck_resource = false, bool notcheck_upgrading = false)
    {
        // Same flow as CanUnitUpgrade, but levels come from SiegeUpgrade, and only the palace can
        // run it.
        int _curLevel = GetSiegeLevel(kind);
        int _nextLevel = _curLevel + 1;

        // INIT
        _fail_kind_upgrading = -1;
        _fail_maxlevel = false;	// 유닛의 최대 레벨을 넘어선 경우
        _fail_buildinglevel = false; // 해당건물이 요구기준만큼 만들어진 상태가 아닌 경우
        _fail_resource = false; // 자원이 부족한 경우
        _fail_unit_not_available = false; // 장수  or soldier_man이 한명도 없는경우

        // set building
        if (null == building) return false;
        if (building.kind != (int)GameDef.eBUILDING_ID.PALACE)
            return false;

        // is already working?
        GameDef.eCOMMAND_TYPE workCommand = building.GetWorkCommand();
        if (workCommand != GameDef.eCOMMAND_TYPE.NONE)
        {
            if (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.TRAP
                || building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.BARRICADE_UPGRADE
                || building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.DEFENCE_CAMP_WALL_REPAIR )
            {
                // As in CanUnitUpgrade, the busy kind is reported only for the three listed work
                // types.
                _fail_kind_upgrading = building.GetWorkUnitKind();
            }

            // working중인지를 체크하지 않을 것인지
            if (true == notcheck_upgrading)
            {
                // 타겟이 되는 유닛일 때만 예외로 작동 한다.
                if (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.BARRICADE_UPGRADE && kind != _fail_kind_upgrading)
                {
                    // Here the exception is a barricade-upgrade job for a different kind, not a
                    // trap job.
                    _fail_kind_upgrading = 0;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        // is maxLevel?
        NrSiegeUpgradeInfo _upgradeinfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(kind, _nextLevel);
        // No row for the next siege level means it is at maximum.
        if (null == _upgradeinfo)
        {
            _fail_maxlevel = true;
            return false;
        }

        // building level check
        if (_upgradeinfo.require_building_level > building.level)
        {	// 빌딩 레벨이 모자라
            // The palace must meet the row's required building level.
            _fail_buildinglevel = true;
            return false;
        }

        // resource check
        if (false == notcheck_resource)
        {
            // Only rice is compared with the upgrade cost.
            if (_upgradeinfo.upgrade_cost > NrTSingleton<CTerritory>.Instance.GetRice())
            {	// 쌀 부족
                _fail_resource = true;
                return false;
            }
        }

        return true;
    }

    public void ReSelectBuilding()
    {
        // Does nothing in the quest scene.
        if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.QUEST)
            return;

        CTerritoryBuilding building = null;
        TBuildingObj buildingObj = null;

        building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
        {
            return;
        }

        buildingObj = building.buildingObj;
        if (buildingObj == null)
        {
            return;
        }

        // Selecting the already selected building again refreshes its selection UI.
        buildingObj.Select(true);
    }

    public int GetMagicLevel(int unitkind, string name_magic)
    {
        // Magic kinds are read at the unit's current level; GetUnitLevel also creates a group for
        // an unknown kind.
        int level_unit = GetUnitLevel(unitkind);

        List<int> MAGIC = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMagicKinds(unitkind, level_unit);
        foreach (int magickind in MAGIC)
        {
            // Rows are read for the PVP battle type; the first magic whose name matches gives the
            // level, and no match gives 0.
            BaseTable.NrMagicInfo magicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(magickind, GameDef.eBattleType.PVP_NAKLD_TYPE);
            if (null == magicInfo)
                continue;
            if (magicInfo.MAGIC_NAME != name_magic)
                continue;

            return magicInfo.MAGIC_LV;
        }

        return 0;
    }

    /// <summary>
    /// Resolves the building and delegates using its current cell and scene-object size.
    /// </summary>
    public bool IsBuildOver(long _BIDX)
    {
        // get single building
        CTerritoryBuilding _targetBuilding1 = GetBuilding(_BIDX);
        // In quest edit mode the edit list's building replaces the territory one, and the
        // temporary building is the last fallback; none at all gives false.
        if(NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode == true)
        {
            _targetBuilding1 = NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuilding(_BIDX);
        }

        if (_targetBuilding1 == null)
            _targetBuilding1 = tempBuilding;
        if (_targetBuilding1 == null)
            return false;

        return IsBuildOver(_BIDX, _targetBuilding1.cell.X, _targetBuilding1.cell.Y, _targetBuilding1.buildingObj.sizeX, _targetBuilding1.buildingObj.sizeY);
     }

    /// <summary>
    /// True when a cell of the building's footprint lies off the territory map (as after an
    /// expansion changed the map), so the building must be placed again; IsBuildOver passes such
    /// cells.
    /// </summary>
    public bool IsRepairOver(long _BIDX)
    {
        CTerritoryBuilding building = GetBuilding(_BIDX);
        if (building == null || building.cell == null || building.buildingObj == null)
            return false;

        for (int i = 0; i < building.buildingObj.sizeX; ++i)
        {
            for (int j = 0; j < building.buildingObj.sizeY; ++j)
            {
                if (NrTSingleton<TerritoryMap>.Instance.GetCell(building.cell.X + i, building.cell.Y + j) == null)
                    return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Returns true when the footprint at (_posX, _posY) is not allowed. It checks overlap with
    /// other buildings, then per-cell terrain attributes, then a tower check outside edit mode,
    /// then gate slots in edit mode. When the result is false, the target building's cell is moved
    /// to this position.
    /// </summary>
    public bool IsBuildOver(long _BIDX, int _posX, int _posY, int _sizeX, int _sizeY, bool isCheckNaturalObj = false)
    {
        bool ret = false;

        // Edit mode checks against the quest edit's building list, otherwise against BuildingList.
        if(NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode == true)
        {
            foreach (CTerritoryBuilding curBuilding in NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuildingList().Values)
            {
                bool isOverlap = true;

                // The building itself and, unless isCheckNaturalObj, removable natural objects are
                // ignored.
                if (_BIDX == curBuilding.IDX)
                    continue;

                if (false == isCheckNaturalObj)
                {
                    if (GameDef.IsCanRemoveNaturalObj(curBuilding.kind))
                        continue;
                }

                // A building with no cell or no scene object ends the whole check with false after
                // logging an error.
                if (curBuilding.cell == null)
                {
                    UnityEngine.Debug.LogError("Error~! Building_kind: " + curBuilding.kind + " cell is Null!! check.1");
                    return false;
                }

                if (curBuilding.buildingObj == null)
                {
                    UnityEngine.Debug.LogError("Error~! Building_kind: " + curBuilding.kind + " buildingObj is Null!! check.2");
                    return false;
                }

                // Overlap unless one rectangle lies fully to one side: a footprint at x 5 of width
                // 2 ends before 7, so a building starting at x 7 does not overlap.
                if (_posX >= curBuilding.cell.X + curBuilding.buildingObj.sizeX) isOverlap = false;
                if (_posX + _sizeX <= curBuilding.cell.X) isOverlap = false;
                if (_posY >= curBuilding.cell.Y + curBuilding.buildingObj.sizeY) isOverlap = false;
                if (_posY + _sizeY <= curBuilding.cell.Y) isOverlap = false;

                // One overlap is enough; the remaining buildings are not checked.
                if (isOverlap)
                {
                    ret = true;
                    break;
                }
            }
        }
        else
        {
            foreach (CTerritoryBuilding curBuilding in NrTSingleton<CTerritory>.Instance.GetBuildingList())
            {
                bool isOverlap = true;

                if (_BIDX == curBuilding.IDX)
                    continue;

                if (false == isCheckNaturalObj)
                {
                    if (GameDef.IsCanRemoveNaturalObj(curBuilding.kind))
                        continue;
                }

                if (curBuilding.cell == null)
                {
                    UnityEngine.Debug.LogError("Error~! Building_kind: " + curBuilding.kind + " cell is Null!! check.3");
                    return false;
                }

                if (curBuilding.buildingObj == null)
                {
                    UnityEngine.Debug.LogError("Error~! Building_kind: " + curBuilding.kind + " buildingObj is Null!! check.4");
                    return false;
                }

                if (_posX >= curBuilding.cell.X + curBuilding.buildingObj.sizeX) isOverlap = false;
                if (_posX + _sizeX <= curBuilding.cell.X) isOverlap = false;
                if (_posY >= curBuilding.cell.Y + curBuilding.buildingObj.sizeY) isOverlap = false;
                if (_posY + _sizeY <= curBuilding.cell.Y) isOverlap = false;

                if (isOverlap)
                {
                    ret = true;
                    break;
                }
            }
        }

        // The target is resolved in the same order as in the one-argument overload. Without a
        // target, the overlap result is returned with no terrain check and no cell update.
        CTerritoryBuilding targetBuilding = null;
        targetBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(_BIDX);
        if (NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode == true)
        {
            targetBuilding = NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuilding(_BIDX);
        }

        if (targetBuilding == null)
        {
            targetBuilding = tempBuilding;
        }
        if (targetBuilding == null)
        {
            return ret;
        }

        if (targetBuilding.buildingObj == null)
        {
            UnityEngine.Debug.LogError("Error~! targetBuilding_kind: " + targetBuilding.kind + " buildingObj is Null!! check.5");
            return false;
        }        

        // Each footprint cell is tested; cells off the map return null and are passed over.
        for (int i = 0; i < _sizeX; ++i)
        {
            for (int j = 0; j < _sizeY; ++j)
            {
                bool falseflag = NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode;
                MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(_posX + i, _posY + j);
                if (null != cell)
                {
                    // Outside edit mode: non-street buildings may not sit on road cells.
                    if (falseflag == false)
                    {
                        // 도로 위에는 불허
                        if (targetBuilding != null && targetBuilding.buildingObj.IsStreetBuilding() == false)
                        {
                            if (cell.IsATB(MapCell.eCELLATB.ATB_ROAD))
                            {
                                ret = true;
                                break;
                            }
                        }

                        // 타워 혹은 장애물 허용, 다른 건물들은 불허 arm_defense, arm_obstacles
                        if (targetBuilding != null && targetBuilding.buildingObj.IsDefenseTower())
                        {
                            // Defense towers accept a cell with ATB_BONBULDINGABLE; continue skips
                            // that cell's remaining tests.
                            if (cell.IsATB(MapCell.eCELLATB.ATB_BONBULDINGABLE) == true)
                            {
                                continue;
                            }
                        }

                        // A cell without ATB_BLOCK rejects the building, except that an obstacle
                        // is accepted on a cell with ATB_OBSTACLE.
                        if (false == cell.IsATB(MapCell.eCELLATB.ATB_BLOCK))
                        {
                            if (targetBuilding.kind == (int)GameDef.eBUILDING_ID.OBSTACLE)
                            {
                                if (cell.IsATB(MapCell.eCELLATB.ATB_OBSTACLE) == false)
                                {
                                    ret = true;
                                    break;
                                }
                            }
                            else
                            {
                                ret = true;
                                break;
                            }
                        }

                        // 설치형 유닛인 경우 -> 일부 지역만 건설을 허용합니다.
                        if (targetBuilding.kind == (int)GameDef.eBUILDING_ID.OBSTACLE && (false == cell.IsATB(MapCell.eCELLATB.ATB_OBSTACLE)))
                        {
                            // Obstacles are also rejected on any cell lacking ATB_OBSTACLE, even a
                            // block cell.
                            ret = true;
                            break;
                        }
                    }
                    else
                    {
                        // 도로 위에는 불허
                        if (targetBuilding != null && targetBuilding.buildingObj.IsBarricade() == false)
                        {
                            // In edit mode the road rule spares barricades instead of street
                            // buildings.
                            if (cell.IsATB(MapCell.eCELLATB.ATB_ROAD))
                            {
                                ret = true;
                                break;
                            }
                        }

                        // 타워 혹은 장애물 허용, 다른 건물들은 불허 arm_defense, arm_obstacles
                        if (targetBuilding != null && targetBuilding.buildingObj.IsDefenseTower())
                        {
                            // In edit mode, towers accept cells with either ATB_BONBULDINGABLE or
                            // ATB_BLOCK.
                            if (cell.IsATB(MapCell.eCELLATB.ATB_BONBULDINGABLE) == true)
                            {
                                continue;
                            }
                            if (cell.IsATB(MapCell.eCELLATB.ATB_BLOCK) == true)
                            {
                                continue;
                            }
                        }

                        if (targetBuilding != null)
                        {
                            // The building kind is looked up in the unit table; types 5 and 6
                            // accept a cell that lacks ATB_RNG_ATTACK and skip its other tests.
                            BaseTable.NrUnitInfo tInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(targetBuilding.kind);
                            if (null != tInfo && (tInfo.Type == 5 || tInfo.Type == 6)
                                && false == cell.IsATB(MapCell.eCELLATB.ATB_RNG_ATTACK))
                            {
                                continue;
                            }
                        }

                        // Gates skip the block and obstacle rules in edit mode, so only the rules
                        // above apply to them.
                        if (targetBuilding.kind != (int)GameDef.eBUILDING_ID.GATE)
                        {
                            if (false == cell.IsATB(MapCell.eCELLATB.ATB_BLOCK))
                            {
                                if (targetBuilding.kind == (int)GameDef.eBUILDING_ID.OBSTACLE)
                                {
                                    if (cell.IsATB(MapCell.eCELLATB.ATB_OBSTACLE) == false)
                                    {
                                        ret = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    // This rejection does not break the inner loop, but the outer
                                    // break after it stops the scan once the row is done.
                                    ret = true;
                                }
                            }

                            // 설치형 유닛인 경우 -> 일부 지역만 건설을 허용합니다.
                            if (targetBuilding.kind == (int)GameDef.eBUILDING_ID.OBSTACLE && (false == cell.IsATB(MapCell.eCELLATB.ATB_OBSTACLE)))
                            {
                                ret = true;
                                break;
                            }
                        }
                    }
                }
            }
            // Leaves the column loop once any cell has rejected the placement.
            if (ret) break;
        }

        // 타워 혹은 장애물 허용, 다른 건물들은 불허
        if (false == NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
        {
            // Outside edit mode, a defense tower already in the territory is rechecked at its
            // scene object's current world position. Its whole footprint must carry
            // ATB_BONBULDINGABLE; this can only turn the result to true.
            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(_BIDX);
            if (building != null && building.buildingObj.IsDefenseTower())
            {
                TBuildingObj tBuilding = building.buildingObj;

                if (tBuilding == null)
                {
                    UnityEngine.Debug.LogError("Error~! buildingObj_kind: " + building.kind + " buildingObj is Null!! check.6");
                    return false;
                }

                if (null != tBuilding.baseGO)
                {
                    MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(tBuilding.baseGO.transform.position.x, tBuilding.baseGO.transform.position.z);
                    if (null != cell)
                    {
                        if (tBuilding.IsDefenseTower())
                        {
                            if (TerritoryMap.IsAtbCell(cell, tBuilding.sizeX, tBuilding.sizeY, MapCell.eCELLATB.ATB_BONBULDINGABLE) == false)
                            {
                                ret = true;
                            }
                        }

                    }
                }
            }
        }

		// 문 특정 readonly 위치엔 못놓게
        if(NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode && targetBuilding.kind == (int)GameDef.eBUILDING_ID.GATE)
        {
            // Map uniq values of 10000 or more are reduced by 9999 before the ground lookup, so
            // 10003 reads the row for 4.
            short mapUniq = NrTSingleton<CQuestTerritoryEdit>.Instance.GetMapUniq();
            if (10000 <= mapUniq)
            {
                mapUniq -= 9999;
            }
            NrGroundInfo gInfo = NrTSingleton<TableGroundInfo>.Instance.Get(mapUniq);
            
            if (gInfo != null)
            {
				float angleOverlapedCell = 0;
                // A gate exactly on one of the four gate slots is always allowed, overriding every
                // earlier result, and its body turns to that slot's angle.
                if (_posX == gInfo.GATE1_X && _posY == gInfo.GATE1_Y)
                {
                    ret = false;
					angleOverlapedCell = gInfo.GATE1_ANGLE;
                }
                else if (_posX == gInfo.GATE2_X && _posY == gInfo.GATE2_Y)
                {
                    ret = false;
					angleOverlapedCell = gInfo.GATE2_ANGLE;
                }
                else if (_posX == gInfo.GATE3_X && _posY == gInfo.GATE3_Y)
                {
                    ret = false;
					angleOverlapedCell = gInfo.GATE3_ANGLE;
                }
                else if (_posX == gInfo.GATE4_X && _posY == gInfo.GATE4_Y)
                {
                    ret = false;
					angleOverlapedCell = gInfo.GATE4_ANGLE;
                }
				if (false == ret) {
					var angle_ = Vector3.zero;
					angle_.y = angleOverlapedCell;
					targetBuilding.buildingObj.body.transform.localEulerAngles = angle_;
				}
            }
        }
        if (false == ret && targetBuilding != null)
        {
            // On success the target's cell is moved to the tested position, so a passing check
            // also relocates the building's data.
            targetBuilding.cell = NrTSingleton<TerritoryMap>.Instance.GetCell(_posX, _posY);
        }

        return ret;
    }

	/// <summary>
	/// Edit-mode only: when a gate sits exactly on one of the ground's four gate slots, it records
	/// the slot as subkind 1 to 4 and turns its body to the slot angle.
	/// </summary>
	public void RotateCastleGate(long _BIDX, int _posX, int _posY)
	{
		// 문 특정 readonly 위치엔 못놓게
		if (false == NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode)
			return;
		
		CTerritoryBuilding targetBuilding = null;
		targetBuilding = NrTSingleton<CQuestTerritoryEdit>.Instance.GetBuilding(_BIDX);
		if (targetBuilding == null)
			return;
		if (!	(targetBuilding.kind == (int)GameDef.eBUILDING_ID.GATE))
			return;
		
		bool isNotRotate = true;
		{
			// Same 10000-and-above adjustment of map uniq as in IsBuildOver.
			short mapUniq = NrTSingleton<CQuestTerritoryEdit>.Instance.GetMapUniq();
			if (10000 <= mapUniq)
			{
				mapUniq -= 9999;
			}
			NrGroundInfo gInfo = NrTSingleton<TableGroundInfo>.Instance.Get(mapUniq);
			if (gInfo != null)
			{
				float angleOverlapedCell = 0;
				if (_posX == gInfo.GATE1_X && _posY == gInfo.GATE1_Y)
				{
					isNotRotate = false;
					angleOverlapedCell = gInfo.GATE1_ANGLE;
					targetBuilding.subkind = 1;
				}
				else if (_posX == gInfo.GATE2_X && _posY == gInfo.GATE2_Y)
				{
					isNotRotate = false;
					angleOverlapedCell = gInfo.GATE2_ANGLE;
					targetBuilding.subkind = 2;
				}
				else if (_posX == gInfo.GATE3_X && _posY == gInfo.GATE3_Y)
				{
					isNotRotate = false;
					angleOverlapedCell = gInfo.GATE3_ANGLE;
					targetBuilding.subkind = 3;
				}
				else if (_posX == gInfo.GATE4_X && _posY == gInfo.GATE4_Y)
				{
					isNotRotate = false;
					angleOverlapedCell = gInfo.GATE4_ANGLE;
					targetBuilding.subkind = 4;
				}

				if (false == isNotRotate) 
				{
					var angle_ = Vector3.zero;
					angle_.y = angleOverlapedCell;
					targetBuilding.buildingObj.body.transform.localEulerAngles = angle_;
					
					var prevLocPos = targetBuilding.buildingObj.body.transform.localPosition;
					float lowerLX = prevLocPos.x;	float lowerLZ = prevLocPos.z;
					// At 90 or 270 degrees, a body still at its unrotated local position (1.5,
					// 2.5) has x and z swapped to (2.5, 0, 1.5). Its sizes, collider size and
					// center are swapped too, so the footprint matches the rotation.
					if(angleOverlapedCell == 90.0f || angleOverlapedCell == 270.0f)
					{
						// Exact float comparison, so a body already moved to (2.5, 1.5) is not
						// swapped back on a later call.
						if(lowerLX == 1.5f && lowerLZ == 2.5f)
						{
							var rotatedLocPos = new Vector3(lowerLZ, 0, lowerLX);
							targetBuilding.buildingObj.body.transform.localPosition = rotatedLocPos;
							targetBuilding.buildingObj.trans_center.localPosition = rotatedLocPos;
							
							if (targetBuilding.buildingObj.col != null)
							{	// size를 돌려줌.
								// The size and collider swap only happens when the object has a
								// collider.
								int _Xsize = targetBuilding.buildingObj.sizeX;
								targetBuilding.buildingObj.sizeX = targetBuilding.buildingObj.sizeY;
								targetBuilding.buildingObj.sizeY = _Xsize;
								
								var tempSize = targetBuilding.buildingObj.col.size;
								tempSize = new Vector3(tempSize.z, tempSize.y, tempSize.x);
								targetBuilding.buildingObj.col.size = tempSize;
								
								var tempCent = targetBuilding.buildingObj.col.center;
								tempCent = new Vector3(tempCent.z, tempCent.y, tempCent.x);
								targetBuilding.buildingObj.col.center = tempCent;
							}
							
							// The grid copies the body's new local position and rotation.
							if (targetBuilding.buildingObj.grid != null)
							{	// 따라서 grid도 돌려줌.
								targetBuilding.buildingObj.grid.transform.localPosition = targetBuilding.buildingObj.body.transform.localPosition;
								targetBuilding.buildingObj.grid.transform.localRotation = targetBuilding.buildingObj.body.transform.localRotation;
							}
						}
					}
				}

			}
		}
	}

    private string GetMakeUIRequireLevel(int buildingKind, int unitKind)
    {
        // Builds the requirement text for barracks, temples and workshops; other building kinds
        // and unknown units give an empty string.
        string level = string.Empty;

        BaseTable.NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind);
        if (null != info)
        {
            switch (buildingKind)
            {
                case (int)GameDef.eBUILDING_ID.BARRACK:
                    {
                        string msg = ValtaNix.NTextManager.Instance.GetText("System", "109");
                        string message = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", info.RequireSoldierMakeLevel);
                        level = message;
                    }
                    break;
                case (int)GameDef.eBUILDING_ID.TEMPLE:
                    {
                        string msg = ValtaNix.NTextManager.Instance.GetText("System", "110");
                        string message = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", info.RequireTempleLevel);
                        level = message;
                    }
                    break;
                case (int)GameDef.eBUILDING_ID.WORKSHOP:
                    {
                        string msg = ValtaNix.NTextManager.Instance.GetText("System", "111");
                        string message = string.Empty;
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, msg, "param", info.RequireSpecialMakeLevel);
                        level = message;
                    }
                    break;
            }
        }
        return level;
    }

    public bool CanBuyGeneral(int kind, out bool fail_already_exist, out bool fail_resource, bool notcheck_resource = false)
    {
        // An owned general fails at once; GetUnitCount does not create a group for the kind.
        fail_already_exist = false;
        fail_resource = false;

        // 이미 보유 하고 있는 장수인가?
        {
            int availableGeneralCount = GetUnitCount(kind);
            if (availableGeneralCount > 0)
            {
                fail_already_exist = true;
                return false;
            }
        }

        // Without a unit row the answer is false with no reason set.
        BaseTable.NrUnitInfo _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
        if (null == _info) return false;

        // Rice, then tree, then cash are compared unless notcheck_resource is true.
        if (false == notcheck_resource)
        {
            // 자원이 충분 한가?
            if (_info.MakeCostRice > GetRice())
            {	// 쌀 부족
                fail_resource = true;
                return false;
            }
            else if (_info.MakeCostTree > GetTree())
            {	// 나무 부족.
                fail_resource = true;
                return false;
            }
            else if (_info.BuyCash > NrTSingleton<CUser>.Instance.Cash)
            {	// 캐시 부족.
                fail_resource = true;
                return false;
            }
        }
        return true;
    }

    public bool IsUnitAvailable(int kind, int level)
    {
        // The row is read at the given level; none means unavailable.
        BaseTable.NrUnitInfo _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level);
        if (null == _info) return false;

        // 장수는 별도
        if (_info.Type == 2)
        {
            // Generals are available only when at least one is owned.
            int availableGeneralCount = GetUnitCount(kind);
            if (availableGeneralCount > 0)
            {
                return true;
            }
            return false;
        }

        // Other units need a finished building of the type named by their first nonzero
        // requirement, in the order barrack, horse house, temple, workshop, with at least that
        // level; no requirement means unavailable.
        int requireBuildingCode = 0;
        int requireBuildingLevel = 0;

        if (_info.RequireSoldierMakeLevel > 0)
        {
            requireBuildingCode = (int)GameDef.eBUILDING_ID.BARRACK;
            requireBuildingLevel = _info.RequireSoldierMakeLevel;
        }
        else if (_info.RequireHorseHouseMakeLevel > 0)
        {
            requireBuildingCode = (int)GameDef.eBUILDING_ID.HORSEHOUSE;
            requireBuildingLevel = _info.RequireHorseHouseMakeLevel;
        }
        else if (_info.RequireTempleLevel > 0)
        {
            requireBuildingCode = (int)GameDef.eBUILDING_ID.TEMPLE;
            requireBuildingLevel = _info.RequireTempleLevel;
        }
        else if (_info.RequireSpecialMakeLevel > 0)
        {
            requireBuildingCode = (int)GameDef.eBUILDING_ID.WORKSHOP;
            requireBuildingLevel = _info.RequireSpecialMakeLevel;
        }
        if (requireBuildingCode == 0)
            return false;

        List<CTerritoryBuilding> requireBuilding = GetBuildings(requireBuildingCode, true, false, false);
        if (null == requireBuilding)
            return false;

        // One qualifying building is enough.
        foreach (CTerritoryBuilding building in requireBuilding)
        {
            if (building.level < requireBuildingLevel)
                continue;
            return true;
        }
        return false;
    }

    public bool IsItemAvailable(int kind, int level)
    {
        // Items need a finished item storage whose level is at least the row's STORAGE_LV.
        BaseTable.NrItemInfo _info = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, level);
        if (null == _info) return false;

        int requireBuildingCode = 0;
        int requireBuildingLevel = 0;

        requireBuildingCode = (int)GameDef.eBUILDING_ID.ITEM_STORAGE;
        requireBuildingLevel = _info.STORAGE_LV;

        List<CTerritoryBuilding> requireBuilding = GetBuildings(requireBuildingCode, true, false, false);
        if (null == requireBuilding)
            return false;

        //아이템 공방 레벨1개부터 갱신가능하도록
        for (int i = 0; i < requireBuilding.Count; ++i)
        {
            CTerritoryBuilding building = requireBuilding[i];
            if (building.level < requireBuildingLevel)
                continue;
            return true;
        }

        return false;
    }

    public int GetMaxPrisonerCnt()
    {
        // Capacity is looked up by the sum of all finished prison levels.
        return NrTSingleton<TablePrisonCamp>.Instance.GetCapacity(GetTotalPrisonCampLevel());
    }

    public int GetNextLevel_MaxPrisonerCnt()
    {
        // One level above the current sum, for previews.
        return NrTSingleton<TablePrisonCamp>.Instance.GetCapacity(GetTotalPrisonCampLevel() + 1);
    }
    public int GetMaxLevel_MaxPrisonerCnt()
    {
        // Uses the fixed argument 18.
        return NrTSingleton<TablePrisonCamp>.Instance.GetCapacity(18);
    }

    public void CastleWallColliderOff(string territoryname)
    {
		// Loads the cell attributes for the named territory, then turns off colliders: the first
		// MeshCollider under the territory object, and the first one found among castlewall_01_01
		// to castlewall_04_04.
		NrTSingleton<TerritoryMap>.Instance.LoadCellAtb (territoryname);

		// 땅 임시 건물객체 성벽
		{
			GameObject castle = GameObject.Find(territoryname);
			if(null != castle)
			{
				MeshCollider cc = castle.GetComponentInChildren<MeshCollider>();
				if(null != cc)
					cc.enabled = false;
			}
		}
		// Both loops stop at the first collider disabled, so at most one castle wall collider is
		// turned off.
		for (int idx1 = 1; idx1 <= 4; idx1++)
		{
			bool _ff = false;
			for (int idx2 = 1; idx2 <= 4; idx2++)
			{
				// Names are two-digit, so idx1 2 and idx2 3 give castlewall_02_03.
				var gc_ = string.Format("castlewall_{0}_{1}", idx1.ToString("00"), idx2.ToString("00") );
				var _gc = GameObject.Find(gc_);
				if(null != _gc)
				{
					MeshCollider cc = _gc.GetComponentInChildren<MeshCollider>();
					if(null != cc)
					{
						cc.enabled = false;
						_ff = true;
						break;
					}
				}
			}
			if (_ff)
				break;
		}
    }

    public void UpdateChatRequestIcon(bool bflag)
    {
    }

    public void UpdateStoryChatAlram(bool bflag)
    {
    }



    public void ClearBeaconUnitHistory()
    {
        BeaconUnitHistory.Clear();
    }

    public void AddBeaconUnitHistory(BEACON_UNIT_HISTORY_INFO Info)
    {
        // Appends without a duplicate check.
        BeaconUnitHistory.Add((BEACON_UNIT_HISTORY_INFO)Info);
    }
   
    public List<BEACON_UNIT_HISTORY_INFO> GetBeaconUnitHistory()
    {
        // Returns the live list.
        return BeaconUnitHistory;
    }
   
    public int GetBeaconUnitHistoryCnt()
    {
        return BeaconUnitHistory.Count;
    }

    public void RepositionCampUnit()
    {
        // Outside the territory scene there are no camp objects to rebuild.
        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY)
        {
            return;
        }
        // Clears camp assignments and unit objects before redeploying, so units are not placed
        // twice.
        DestroyCampInfo();
        CreateAllUnitObject();
    }

    public void UpdateSelectBuildingCashButton()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        
        if (null == building)
        {
            return;
        }
        
        // Only create, upgrade and extend works on the selected building have a finish-now cost.
        if(building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.CREATE &&
           building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.UPGRADE &&
           building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.EXTEND)
            
        {
            return;
        }
        
        // The cost comes from the remaining time, complete time minus now.
        long cash = GlobalFunc.GetCostZemFromBuild( building.GetCompleteTime() - PublicMethod.time());

        // The cost is only passed to the attention overlay during the tutorial.
        if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            var dlgControl = UIFormManager.Instance.GetUIForm<ControlAttentionDlg>("ControlAttentionBG_New");
            if( null != dlgControl )
                dlgControl.UpdateSelectBuildingCashButton(cash);
        }
    }
    
    public void UpdateCashNoticeCashButton()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        
        if (null == building)
        {
            return;
        }
        
        if(building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.CREATE &&
           building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.UPGRADE &&
           building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.EXTEND)
            
        {
            return;
        }
        
        // Same cost as above, formatted with separators for the cash notice dialog whenever it
        // exists.
        long cash = GlobalFunc.GetCostZemFromBuild( building.GetCompleteTime() - PublicMethod.time());

        string strCash = string.Format("{0:N0}[-]", cash);

        CashNoticeDlg dlgCashNotice = UIFormManager.Instance.GetUIForm<CashNoticeDlg>("CashNotice_New");
        if (null != dlgCashNotice)
            dlgCashNotice.UpdateCashButton(strCash);
    }

    public void NickNameInput()
    {
        // The nickname dialog opens only when quest 1-1-1 is not complete, no tutorial is running
        // and the user's nickname is still empty.
        if (NrTSingleton<QuestManager>.Instance.IsComplete(1, 1, 1) == false && NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false
		    && NrTSingleton<CUser>.Instance.UserStatus == (byte)USER_STATUS.NICKNAME_EMPTY) // 퀘스트 완료 되면 안 올림
        {
            CharacterNameInsertDlg nameInputDlg = UIFormManager.Instance.OpenUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2");
            if (null != nameInputDlg)
            {
                nameInputDlg.SetType(CharacterNameInsertDlg.eType.NickName);
            }
            // The main territory UI is closed while the name is entered.
            MainDlg TerritoryMenuMainDlgToClose = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6");
            if (null != TerritoryMenuMainDlgToClose)
            {
                TerritoryMenuMainDlgToClose.Close();
            }
        }
    }

    /// <summary>
    /// Remembers whether the new-general dot was last shown, so ShowUnitConditionButtonNotice can
    /// restore it.
    /// </summary>
    bool _isNewGeneral = false;

    public void ShowNewUnitConditionButtonNotice(bool isUnitConditionUIClose = false)
    {
        // The dot is shown unless the unit condition UI is being closed, and that state is stored.
        bool dot_show = isUnitConditionUIClose ? false : true;
        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GENERAL_INFO, dot_show);
        this._isNewGeneral = dot_show;
    }

    public void ShowUnitConditionButtonNotice(bool isUnitConditionUIClose = false)
    {
        // The treatment dot shows when any group is under treatment, unless the UI is closing.
        bool dot_show = isUnitConditionUIClose ? false : IsTreatmentGeneral();
        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GENERAL_INFO_TREATMENT, dot_show);
        // Re-applies the stored new-general dot: when _isNewGeneral is true, false is passed and
        // the dot stays on; when it is false, true is passed and the dot stays off.
        ShowNewUnitConditionButtonNotice(this._isNewGeneral ? false : true);
    }

	/// <summary>
	/// Set to realtimeSinceStartup by Initialize.
	/// </summary>
	private float check_remove_huntunit = 0.0f;

	public void AddHuntUnit(int idx, PROTOCOL.COMMON.HUNT_GROUP_INFO info)
    {
        // The hunt unit is always recorded; its scene object is only created in the territory
        // scene, otherwise CreateAllHuntUnitObject does it later.
        CHuntUnit huntUnit = new CHuntUnit(idx, info.GroupKind, info);
        HuntUnitList.Add(huntUnit);

        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY)
        {
            huntUnit.CreateObject();
        }
    }

	public void RemoveHuntUnit(int groupIDX)
    {
		// Only the first unit with the group IDX is removed; breaking right after Remove keeps the
		// index loop valid.
		for (int i = 0; i < HuntUnitList.Count; ++i) {
			CHuntUnit huntUnit = HuntUnitList [i];
			if (huntUnit.GroupIDX == groupIDX) {
				huntUnit.DeleteObject ();
                HuntUnitList.Remove(huntUnit);
				break;
			}
		}
    }

	public void RemoveAllHuntUnitObject()
    {
		// Objects are deleted but the list is kept, so CreateAllHuntUnitObject can recreate them.
		for (int i = 0; i < HuntUnitList.Count; ++i) {
			CHuntUnit huntUnit = HuntUnitList [i];
            huntUnit.DeleteObject();
		}
    }

	public void CreateAllHuntUnitObject()
    {
		for (int i = 0; i < HuntUnitList.Count; ++i) {
			CHuntUnit huntUnit = HuntUnitList [i];
            huntUnit.CreateObject();
        }
    }

	/// <summary>
	/// Finds the nearest dog-type or rabbit hunt unit to the given bird, measured between CenterPos
	/// points; the bird itself and other birds are skipped, and null means no prey exists.
	/// </summary>
	public CHuntUnit FindHuntNeareastSamllPrey(CHuntUnit bird)
	{
		CHuntUnit ret = null;
		float minDist = float.MaxValue;
		foreach (CHuntUnit prey in HuntUnitList)
        {
			if( prey == bird || prey.baseObj.kind == (int)GameDef.E_UNIT_KIND.HUNT_TYPE_BIRD )
				continue;
			if( prey.baseObj.kind != (int)GameDef.E_UNIT_KIND.HUNT_TYPE_DOG &&
				prey.baseObj.kind != GameDef.KIND_RABBIT )
				continue;

            float d = Vector3.Distance(bird.baseObj.CenterPos, prey.baseObj.CenterPos);
            if (d < minDist)
            {
                ret = prey;
                minDist = d;
            }
        }
        return ret;
	}
	
	public void LocalPush_GeneralTreatmentComplete()
	{
		// Nothing is scheduled when the treatment push is turned off in settings.
		if (!NrTSingleton<GameSetting>.Instance.get_push(GameSetting.ePushType.PUSH_TREATMENT))
		{
			return;
		}

		long remainTime = 0;
		string generalName = string.Empty;

		foreach (var ug in UnitList.Values)
		{
			// Remaining time is complete time minus now; groups already done, or never treated,
			// are skipped.
			long temp = ug.GetTreatmentCompleteSec() - PublicMethod.time();
			if ( 0 >= temp ) continue;	// 치료 완료 상태.
			// Keeps the longest remaining treatment, and the name of that unit for the message.
			if (remainTime < temp)
			{
				remainTime = temp;
				var ui = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(ug.kind);
				if (ui != null)
				{
					generalName = ui.Name;
				}
			}
		}

		if ( 0 < remainTime )
		{
			string message = "태왕마마! "+generalName+" 장수가 회복되었습니다.";
			// Push ID 50 fires 10 seconds after the longest treatment ends: 120 remaining gives
			// 130000.
			GlobalFunc.SendLocalPush (50, remainTime * 1000 + 10000, message);
		}
	}

	// 한 슬롯으로 구성될 거다.
	public void on_general_treated(int generalkind)
	{
		// GetUnitGroup creates the group if missing; a group with no units is left as it is.
		var ut = GetUnitGroup (generalkind);
		if (ut == null)
			return;
		if (ut.Count <= 0)
			return;
		var wt = ut.GetUnitList () [0];
		// Clearing the time ends the treatment on the client, so IsTreatmentGeneral stops
		// reporting this group.
		ut.SetTreatmentCompleteSec (0);
	}

	public int GetMaxHorseCapacity()
	{
		int ret = 0;
		// Sums CAPACITY_HORSE of finished kind-40 buildings, read from each building's own
		// buildinginfo.
		for (int i = 0; i < BuildingList.Count; ++i) {
			var building = BuildingList [i];
			if (building.kind != 40)
				continue;
			if( building.IsBuilding() )
				continue;
			ret += building.buildinginfo.CAPACITY_HORSE;
		}
		return ret;
    }

    System.DateTime _lastUpdatedChatTime;
    public System.DateTime LastUpdatedChatTime
    {
        get { return _lastUpdatedChatTime; }
        set { _lastUpdatedChatTime = value; }
    }

    public void GetQuestRewardGeneralInfo(int generalKind, ref int resultPackageKind, ref int resultQuestKind)
    {
        // Scans quest packages: campaign packages in the RTS battle scene, siege packages
        // elsewhere. It stops at the first quest whose UNIT reward is a general of generalKind.
        bool isSelfQuest = false;

        for (int iPackage = 0; iPackage < NrTSingleton<QuestManager>.Instance.GetPackageCount(); ++iPackage)
        {
            byte curPackageKind = NrTSingleton<QuestManager>.Instance.GetPackageKindByIndex(iPackage);

            // The package is written before the filters, so without a match it holds the last
            // package scanned.
            resultPackageKind = curPackageKind;

            if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.RTS_BATTLE)
            {
                if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(curPackageKind) == false)
                {
                    continue;
                }
            }
            else
            {
                if (NrTSingleton<QuestManager>.Instance.IsSIEGE(curPackageKind) == false)
                {
                    continue;
                }
            }

            Quest.QuestPackage curPackage = NrTSingleton<QuestManager>.Instance.GetPackage(curPackageKind);
            if (curPackage == null)
            {
                continue;
            }

            for (int iGroup = 0; iGroup < curPackage.GetQuestGroupCount(); ++iGroup)
            {
                byte curGroupKind = curPackage.GetQuestGroupKindByIndex(iGroup);
                if (curGroupKind <= 0)
                {
                    continue;
                }

                Quest.QuestGroup curGroup = curPackage.GetGroup(curGroupKind);
                if (curGroup == null)
                {
                    continue;
                }

                for (int iQuest = 0; iQuest < curGroup.GetQuestCount(); ++iQuest)
                {
                    short curQuestKind = curGroup.GetQuestKindByIndex(iQuest);
                    if (curQuestKind <= 0)
                    {
                        continue;
                    }

                    Quest.Quest curQuest = curGroup.GetQuest(curQuestKind);
                    if (curQuest == null)
                    {
                        continue;
                    }

                    // A running count of quests visited, added to the caller's starting value, not
                    // a quest kind.
                    resultQuestKind = resultQuestKind + 1;

                    //- 보상 정보 획득
                    Quest.QuestReward[] rewards = curQuest.FindReward(Quest.QuestReward.QUESTREWARD.UNIT);
                    foreach (var reward in rewards)
                    {
                        if (reward == null)
                        {
                            continue;
                        }

                        // Reward codes are resolved in the siege or RTS unit table according to
                        // QuestManager.IsSIEGE().
                        BaseTable.NrUnitInfoType type = NrTSingleton<QuestManager>.Instance.IsSIEGE() ? BaseTable.NrUnitInfoType.SIEGE : BaseTable.NrUnitInfoType.RTS;
                        int unitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(reward.Param1, type);
                        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, type);
                        if (null == unitInfo)
                        {
                            continue;
                        }

                        if (unitInfo.Type != 2)
                        {
                            continue;
                        }

                        // Only type-2 units are compared; the first match ends all four loops.
                        if (unitKind == generalKind)
                        {
                            isSelfQuest = true;
                        }

                        if (isSelfQuest)
                            break;
                    }

                    if (isSelfQuest)
                        break;
                }

                if (isSelfQuest)
                    break;
            }

            if (isSelfQuest)
                break;
        }

    }

    /// <summary>
    /// True for a palace whose upgrade work has already passed its completion time, which is the
    /// state noted below. The building must have a work, since it is used without a null check.
    /// </summary>
    public bool isWaitingManualExtend(CTerritoryBuilding building)
    {
        CWork work = building.GetWork();
        if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE && building.kind == (int)GameDef.eBUILDING_ID.PALACE && work.GetCompleteTime() < PublicMethod.time())
        {
            //수동확장 대기중.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Work types whose remaining time can be cut; other works are never listed.
    /// </summary>
    List<GameDef.eCOMMAND_TYPE> m_subtractTimeable_workTypes = new List<GameDef.eCOMMAND_TYPE> {
        GameDef.eCOMMAND_TYPE.CREATE, GameDef.eCOMMAND_TYPE.UPGRADE, GameDef.eCOMMAND_TYPE.REQUEST_DESTORY, GameDef.eCOMMAND_TYPE.CAMP_TREATMENT, GameDef.eCOMMAND_TYPE.RELOCATE_BUILDING
    };
    /// <summary>
    /// Fills three output lists with what a time-cut mail of the given type can apply to. NONE
    /// disables every type filter, so everything eligible is listed.
    /// </summary>
    public void GetSubtractTimeAbleWorks(GameDef.eMAIL_TIMESUBTRACT_TYPE timeSubtractType, List<CTerritoryBuilding> works, List<CTerritoryUnitGroup> generalKind, List<CTerritoryBuilding> unitTraining)
    {
        // The outputs are cleared first, so callers can reuse their lists.
        works.Clear();
        generalKind.Clear();
        unitTraining.Clear();

		for (int i = 0; i < BuildingList.Count; ++i )
		{
			CTerritoryBuilding building = BuildingList[i];
            CWork work = building.GetWork();
        
			if (work == null) continue;
        
			if (!m_subtractTimeable_workTypes.Contains(work.GetCommandType())) continue;

			// Create, upgrade and destroy-request works need the BUILDING_CREATE or
			// BUILDING_UPGRADE bit; relocation needs BUILDING_DELETE; camp treatment needs
			// CAMP_TREATMENT. With only BUILDING_UPGRADE set, an upgrade is listed and a
			// relocation is skipped.
			if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.CREATE 
				|| work.GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE 
				|| work.GetCommandType() == GameDef.eCOMMAND_TYPE.REQUEST_DESTORY )
			{
				if (timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE && ((int)timeSubtractType & (int)(GameDef.eMAIL_TIMESUBTRACT_TYPE.BUILDING_CREATE | GameDef.eMAIL_TIMESUBTRACT_TYPE.BUILDING_UPGRADE)) == 0 ) continue;
			}
			else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.RELOCATE_BUILDING)
			{
				if (timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE && ((int)timeSubtractType & (int)(GameDef.eMAIL_TIMESUBTRACT_TYPE.BUILDING_DELETE)) == 0 ) continue;
			}
			else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.CAMP_TREATMENT)
			{
				if (timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE && ((int)timeSubtractType & (int)(GameDef.eMAIL_TIMESUBTRACT_TYPE.CAMP_TREATMENT)) == 0 ) continue;
			}
            
			// A palace waiting for its manual extend is not offered for time cutting.
			if (isWaitingManualExtend(building) == true)
			{
				continue;
			}

			works.Add(building);
		}

		// Unit groups under treatment are listed only when GENERAL_TREATMENT is in the mask or the
		// mask is NONE.
		foreach (var mm in UnitList.Values)
		{
			if (timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE && ((int)timeSubtractType & (int)(GameDef.eMAIL_TIMESUBTRACT_TYPE.GENERAL_TREATMENT)) == 0 ) continue;
			if (mm.GetTreatmentCompleteSec() == 0) continue;
			generalKind.Add(mm);
		}

		// Buildings training at least one unit kind are listed only when SOLDIER_CREATE is in the
		// mask or the mask is NONE.
		for (int i = 0; i < BuildingList.Count; ++i) 
		{
			if (timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE && ((int)timeSubtractType & (int)(GameDef.eMAIL_TIMESUBTRACT_TYPE.SOLDIER_CREATE)) == 0 ) continue;
			CTerritoryBuilding building = BuildingList[i];
			TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker ();
			if( worker == null) continue;
			if( worker.getTrainingUnitKindNum() <= 0 ) continue;
			unitTraining.Add(building);
		}
    }

	//메일에 들어갈 문장을 만들어주기 위한 용도
	public bool ExistSubtractTimeAbleWorks(GameDef.eMAIL_TIMESUBTRACT_TYPE timeSubtractType)
	{
		// Answers whether anything eligible exists, using the same type filters but returning at
		// the first hit.
		for (int i = 0; i < BuildingList.Count; ++i )
		{
			CTerritoryBuilding building = BuildingList[i];
			CWork work = building.GetWork();
			
			if (work == null) continue;
			
			if (!m_subtractTimeable_workTypes.Contains(work.GetCommandType())) continue;
			
			if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.CREATE
				|| work.GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE
				|| work.GetCommandType() == GameDef.eCOMMAND_TYPE.REQUEST_DESTORY )
			{
				if (timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE && ((int)timeSubtractType & (int)(GameDef.eMAIL_TIMESUBTRACT_TYPE.BUILDING_CREATE | GameDef.eMAIL_TIMESUBTRACT_TYPE.BUILDING_UPGRADE)) == 0 ) continue;
			}
			else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.RELOCATE_BUILDING)
			{
				if (timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE && ((int)timeSubtractType & (int)(GameDef.eMAIL_TIMESUBTRACT_TYPE.BUILDING_DELETE)) == 0 ) continue;
			}
			else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.CAMP_TREATMENT)
			{
				if (timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE && ((int)timeSubtractType & (int)(GameDef.eMAIL_TIMESUBTRACT_TYPE.CAMP_TREATMENT)) == 0 ) continue;
			}

			return true;
		}

		foreach (var mm in UnitList.Values)
		{
			if (timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE && ((int)timeSubtractType & (int)(GameDef.eMAIL_TIMESUBTRACT_TYPE.GENERAL_TREATMENT)) == 0 ) continue;
			if (mm.GetTreatmentCompleteSec() == 0) continue;
			return true;
		}

		for (int i = 0; i < BuildingList.Count; ++i) 
		{
			if (timeSubtractType != GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE && ((int)timeSubtractType & (int)(GameDef.eMAIL_TIMESUBTRACT_TYPE.SOLDIER_CREATE)) == 0 ) continue;
			CTerritoryBuilding building = BuildingList[i];
			TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker ();
			if( worker == null) continue;
			if( worker.getTrainingUnitKindNum() <= 0 ) continue;
			return true;
		}

		return false;
	}

	public void GetNowTrainingBuildings(List<CTerritoryBuilding> buildings)
	{
		// Clears the output, then adds every building whose training worker holds at least one
		// unit kind.
		buildings.Clear ();

		for (int i = 0; i < BuildingList.Count; ++i)
		{
			CTerritoryBuilding building = BuildingList [i];
			TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker ();
			if( worker == null) continue;
			if( worker.getTrainingUnitKindNum() <= 0 ) continue;
			buildings.Add(building);
		}
	}

    public void AddDisposableUnit(int unitKind, int unitLevel)
    {
        // Appends a new entry each call; duplicates of kind and level are kept.
        m_disposableUnit.Add(new CDisposableUnit(unitKind, unitLevel));
    }
}

/*
 * Keeps the client-side state of one territory building (index, kind, level, status, stored
 * resources, work orders, item queue and unit training) and pushes it to the attached TBuildingObj
 * for display. Set fills the data: SetLevel caches the table row and SetStatus refreshes the
 * visuals. SetObject later attaches the scene object and replays those visuals. Every work getter
 * reads the first entry of WorkList as the active order. Several Update* methods compare a freshly
 * computed visibility flag with a cached one, so the scene object is only called when the flag
 * changes. The Can* methods check table rows against territory and user singletons and report each
 * failed condition through flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;


public class CTerritoryBuilding
{	
	/// <summary>
	/// Build state that drives which visuals ChangeGameObjectByStatus shows; NONE is an alias of
	/// BUILDED, so both compare equal.
	/// </summary>
	public enum Status : int
	{
		BUILDED = 0,
		BUILDING = 1,
		EXTENDING = 2,			//업그레이드 공사중
		REINFORCING = 3,
		REINFORCED = 4,
		REMOVEING = 5,
		REMOVEED = 6,
		UPGRADING = 7,
		NONE = BUILDED,


	};
	public enum TerritoryType : int
	{
		Mine = 0,
		Visit,
        End
	}

	/// <summary>
	/// Backing store for IDX; writes should go through the property so an attached buildingObj
	/// keeps the same index.
	/// </summary>
	private long			idx;	
	public int				kind;
	public int				subkind;
	public string			buildingcode;
	public TBuildingObj		buildingObj;
	public MapCell			cell;
	public int				level;
	public Status			status;
	public int				TeamNumber = 1;
	/// <summary>
	/// CollectCount is written by SetCollectCount and read by the resource icon logic, where 0
	/// hides the icon.
	/// </summary>
	public long				CollectCount;		// 쌓인 자원의 양
	public int				hplevel;			// 현재 건물의 내구도 레벨
	public byte				RoofColor;
	
	/// <summary>
	/// Per-item-kind wait queue; the item methods below only forward to it.
	/// </summary>
	CWaitQue				itemWaitQue = new CWaitQue();		// 유닛 강화 대기중인 큐
	
	public float			ftotalcollectcount;
	/// <summary>
	/// Time of the last collect, stamped by OnCollected and reset to 0 in Set; the farm icon stays
	/// hidden for 600 time units after it unless the store is at least 10% full.
	/// </summary>
	public long				time_resourceicon;
	/// <summary>
	/// Set to true on every SetCollectCount; nothing here clears it.
	/// </summary>
	public bool				bcollectchanged;
	/// <summary>
	/// Table row for the current kind and level, cached by SetLevel. SetCollectCount, IsTree, the
	/// icon updates and UpdateWorkingEffect read it without a fresh lookup.
	/// </summary>
	public BaseTable.NrBuildingInfo	buildinginfo;

	public TerritoryType _territoryType;

	public bool OnClickBuildCompleteButtonCheck;
	public bool OnClickButtonEffectCheck;

	//건HUD_ animation이 끝나고 Idle로 돌아갔을 때
	public bool BuildingUpgradeEffectCheck;
	//위에 건HUD. Animator에 사용되는 완료했을 때 현재 시간이며,
	//건물의 업그레이드 완료시 애니메이션을 알림
	public float BuildingUpgradeEffectStartTime;

	/// <summary>
	/// Setting the index also copies it to buildingObj when one is attached, so the data and its
	/// scene object stay matched.
	/// </summary>
	public long IDX
	{
		get { return idx; }
		set{ idx = value;
			if( buildingObj != null ) {
				buildingObj.IDX = value;
			}
		}
	}
	/// <summary>
	/// Work orders for this building; SetWork appends, and every getter uses only element 0 as the
	/// current work.
	/// </summary>
	List<CWork>	WorkList = new List<CWork>();

	/// <summary>
	/// Created in Set only for camp kinds and the beacon; SetCampUnit dereferences it, so it needs
	/// one of those kinds.
	/// </summary>
	private CTerritoryCampData camp_data;			//병력 데이터
	public CTerritoryTowerData tower_data;			//망루 데이터
	public CTerritoryDogHouseData doghouse_data;	//개집 데이터

	public float fTotalCollectCount{					// item전용 쌓이는 시간에 따른 자원양 flot값
		get {return ftotalcollectcount; }
		set { ftotalcollectcount = value; }
	}

	public bool CollectChanged {
		get { return bcollectchanged; }
		set{ bcollectchanged = value; }
	}
	/// <summary>
	/// Created in Set only for the four unit-producing kinds; the training getters return 0 or take
	/// the idle path when it is null.
	/// </summary>
	private TerritoryUnitTrainingWorker unitTrainingWorker;

	public void set_production_start_time( long _production_start_time )
	{
		production_start_time = _production_start_time;
	}

	public long get_production_start_time()
	{
		return production_start_time;
	}

	/// <summary>
	/// Order matters here. IDX comes first so it reaches buildingObj. SetLevel runs before
	/// SetStatus because the status refresh calls UpdateLevel and looks up the table row by kind
	/// and level. The cell is assigned before SetStatus because the default status branch positions
	/// tower and doghouse objects at cell.X and cell.Y.
	/// </summary>
	public void Set(long idx, int kind, int subkind, int level, MapCell cell, Status status, long _production_start_time) {
		IDX = idx;
		this.kind	= kind;
		this.subkind	= subkind;
		SetLevel(level);
		this.cell	= cell;
		SetStatus(status);
		
		time_resourceicon = 0;

		// Camp kinds and the beacon get a fresh camp store sized by the capacity table row for
		// this kind and level.
		if(BaseTable.TableBuildingInfo.IsCamp(kind) == true || kind == (int)GameDef.eBUILDING_ID.BEACON)
		{
			BaseTable.NrTableCampCapacityInfo campCapcityInfo = NrTSingleton<BaseTable.TableCampCapacity>.Instance.Get(kind, level);
			camp_data = new CTerritoryCampData( campCapcityInfo.defense_num );
		}

		// Watchtower and dog kinds get their own helper built at the building's cell; other kinds
		// keep whatever helper they already had.
		if(kind == (int)TerritoryDef.BUILDING_KIND.BONUS_WATCHTOWER)
		{
			tower_data = new CTerritoryTowerData(kind, level, cell.X, cell.Y);
		}
		else if(kind == (int)TerritoryDef.BUILDING_KIND.BONUS_DOG)
		{
			doghouse_data = new CTerritoryDogHouseData(kind, level, cell.X, cell.Y);
		}

		set_production_start_time( _production_start_time );

		// 유닛을 생산하는 생산건물일 경우
		if ( kind == (int)TerritoryDef.BUILDING_KIND.SOLIDERMAKE 
			|| kind == (int)TerritoryDef.BUILDING_KIND.COMBAT_SOLIDER_PRODUCTION_FACILITY
			|| kind == (int)TerritoryDef.BUILDING_KIND.THE_ENGINEER_WORKSHOP
			|| kind == (int)TerritoryDef.BUILDING_KIND.SPECIAL_SOLIDIER_PRODUCTION_FACILITY
			)
		{
			unitTrainingWorker	= new TerritoryUnitTrainingWorker();
		}
	}

	/// <summary>
	/// Resolves the cell through the TerritoryMap singleton, so the coordinates are taken as map
	/// cell coordinates.
	/// </summary>
	public void SetCell( short X , short Y) {
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(X, Y);
		this.cell = cell;
	}
	
	/// <summary>
	/// Appends rather than replaces; if another work already exists, the getters keep reporting
	/// that earlier first entry.
	/// </summary>
	public void SetWork(long idx, long uid, long targetidx, int kind, int SkillKind, GameDef.eCOMMAND_TYPE commandtype, long completetime, bool prisoner_used) {
		CWork	work	= new CWork();
		work.Set(idx, uid, targetidx,kind, SkillKind, commandtype, completetime, prisoner_used);
		WorkList.Add(work);
	}

	public int GetWorkCnt() {
		return WorkList.Count;
	}
	
	/// <summary>
	/// Calls Clear on each work before emptying the list; WorkClear below does the same thing with
	/// an index loop.
	/// </summary>
	public void WorkAllClear() {
		if ( WorkList.Count == 0 )
			return;
		
		foreach(CWork work in WorkList) {
			work.Clear();
		}
		WorkList.Clear();		
	}
	
	public void WorkClear() {
		if ( WorkList.Count == 0 )
			return;

		for(int i=0; i<WorkList.Count; ++i) {
			WorkList[i].Clear();

		}
		WorkList.Clear();
	}
	
	/// <summary>
	/// Every status change immediately refreshes the scene object through ChangeGameObjectByStatus.
	/// </summary>
	public void SetStatus(Status status ) {
		this.status	= status;
		ChangeGameObjectByStatus();
	}

	/// <summary>
	/// Changes every work whose index matches, so if several works share an index, all of them are
	/// updated.
	/// </summary>
	public void SetWorkKind(long idx, int kind) {
		foreach(CWork work in WorkList) {
			if ( work.GetIdx() == idx )
				work.kind = kind;
		}
	}

	public void SetWorkSkillKind( long idx, int skillkind ) {
		foreach(CWork work in WorkList) {
			if ( work.GetIdx() == idx ) {
				work.SkillKind = skillkind;
			}
		}
	}
	
	public void SetCommandType(long idx, GameDef.eCOMMAND_TYPE _commandtype) {
		foreach(CWork work in WorkList) {
			if ( work.GetIdx() == idx )
				work.commandtype	= _commandtype;
		}
	}

	/// <summary>
	/// Only works whose index is 0 receive the new complete time; the argument carries no index.
	/// </summary>
	public void SetCompleteTime(long CompleteTime) {
		foreach(CWork work in WorkList) {
			if ( work.GetIdx() == 0 )
				work.completetime		= CompleteTime;
		}
	}

	/// <summary>
	/// The next four getters also read only WorkList[0]. With no work they return false, 0, NONE, 0
	/// and 0.
	/// </summary>
	public bool IsWorkPrisoner_used()
	{
		if ( WorkList.Count == 0 )
			return false;
		return WorkList[0].prisoner_used;
	}

	public long GetWorkIdx() {
		if ( WorkList.Count == 0 )
			return 0;
		return WorkList[0].GetIdx();
	}
	
	public GameDef.eCOMMAND_TYPE GetCommandType() {
		if ( WorkList.Count == 0 )
			return GameDef.eCOMMAND_TYPE.NONE;
		return WorkList[0].GetCommandType();
	}
	
	public long GetCompleteTime() {
		if ( WorkList.Count == 0 )
			return 0;
		return WorkList[0].completetime;
	}

	public int GetWorkKind() {
		if ( WorkList.Count == 0 )
			return 0;
		return WorkList[0].kind;
	}


	/// <summary>
	/// 게임 오브젝트 바꿔치기
	/// </summary>
	public void ChangeGameObject()
	{
		// Returns quietly in other scenes, when the table has no row, or when no object is
		// attached.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY)
			return;

		BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level);
		if (buildinginfo == null)
			return;		// debug
		if (buildingObj == null)
			return;		// debug

		// 변경해주기
		buildingObj.ChangeGameObject(buildinginfo.PrefPath);

		// 자원량 변경
		ChangeResourceCapacity();
	}


	/// <summary>
	/// [상태값]에 근거한 게임 오브젝트 바꿔치기
	/// </summary>
	public void ChangeGameObjectByStatus()
	{
		// Visuals are refreshed only in the territory, visit, battle, simulation and revenge
		// scenes.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY
			&& Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.VISIT_TERRITORY
			&& Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.BATTLE
			&& Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.SIMULATION
			&& Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.REVENGE
			)
			return;
			
		if (buildingObj == null)
			return;		// debug

		switch(status)
		{
		case Status.BUILDING :
			buildingObj.ShowBuildUp(true);
			break;		
		case Status.EXTENDING:
			if (tower_data != null)
				tower_data.Clear();
			if (doghouse_data != null)
				doghouse_data.Clear();
			buildingObj.ShowUpgrade(true);
			break;
		case Status.REINFORCING :
			if (tower_data != null)
				tower_data.Clear();
			if (doghouse_data != null)
				doghouse_data.Clear();
			buildingObj.ShowUpgrade(true);
			break;
		default :
			if(tower_data != null)
			{
				tower_data.ChangePosition(cell.X, cell.Y);
				tower_data.CreateObject();
			}
			if (doghouse_data != null)
			{
				doghouse_data.ChangePosition(cell.X, cell.Y);
				doghouse_data.CreateObject();
			}
			buildingObj.ShowBuildUp(false);
			buildingObj.ShowUpgrade(false);
			buildingObj.ShowReinforce(status == Status.REINFORCED);
			break;
		}


		// A PALACE work still marked EXTENDING whose complete time has already passed gets its
		// upgrade overlay hidden again. For example, complete time 1000 and current time 1005
		// gives -5 <= 0.
		if (status == Status.EXTENDING && GetCompleteTime() - PublicMethod.time() <= 0 && GetWorkKind() == (int)GameDef.eBUILDING_ID.PALACE)
		{
			buildingObj.ShowUpgrade(false);
		}

		// 변경해주기		
		buildingObj.UpdateLevel(level);
		
		ChangeResourceCapacity();
		// Trap activity is re-evaluated on every status refresh; buildingObj is already known to
		// be non-null here.
		update_trap_active();
	}

	/// <summary>
	/// Fills the building's resource gauge as stored amount divided by table capacity; for example,
	/// amount 500 and capacity 1000 gives 0.5.
	/// </summary>
	public void ChangeResourceCapacity()
	{
		float amount = 0;
		// In the visit scene the amount comes from the visited territory, otherwise from the
		// player's own territory.
		if(Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.VISIT_TERRITORY)
			amount = NrTSingleton<CVisitTerritory>.Instance.GetResourceAmount( this );
		else
			amount = NrTSingleton<CTerritory>.Instance.GetResourceAmount( this );

		// This local lookup shadows the cached buildinginfo field and uses the current kind and
		// level.
		BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level);
		if (buildinginfo == null)
		{
			Debug.LogError("해당 건물의 정보가 존재하지 않습니다. kind : " + kind + ", lv : " + level);
			return;
		}
		float amountSilverValue = amount / buildinginfo.CapacityResource;

		// 자원량 변경
		if( buildingObj != null )
			buildingObj.SetResourceCapcity(amountSilverValue);
	}

	//[컴포넌트 속성]건물상태 가져오기
	public Status GetStatus()
	{
		return this.status;
	}

	/// <summary>
	/// Attaching an object replays the status visuals and the collect display. An addCount of 0
	/// means no collect popup appears. Resetting show_working_effect means the next
	/// UpdateWorkingEffect that finds work will start the effect on the new object.
	/// </summary>
	public void SetObject(TBuildingObj obj) {
		buildingObj = obj;
		ChangeGameObjectByStatus();	// 변경해주기		
		SetCollectCount(CollectCount, 0);

		show_working_effect = false;
	}//

	// 대기큐 셋팅
	public void SetItemWaitQue( int kind, short count, long FirstRegTime ) {
		itemWaitQue.AddQue( kind, count, FirstRegTime );
	}//

	/// <summary>
	/// GetItemWaitCount and GetItemWaitCnt both return the queue's count for the given kind.
	/// </summary>
	public int GetItemWaitCount( int kind )
	{
		return itemWaitQue.GetWaitCount( kind );
	}

	// 제일 처음 등록된 시간
	public long GetItemRegTime( int ItemKind ) {
		return itemWaitQue.GetFirstRegTime(ItemKind);
	}//
	public int GetItemWaitCnt( int ItemKind ) {
		return itemWaitQue.GetWaitCount( ItemKind );
	}//

	public CWaitQue GetItemWaitQue() {
		return itemWaitQue;
	}

	/// <summary>
	/// Buildings without a training worker report 0 units and 0 capacity.
	/// </summary>
	public int GetTrainingUnitNum(int unitKind)
	{
		if( unitTrainingWorker == null )
			return 0;

		return unitTrainingWorker.GetTrainingUnitNum(unitKind);
	}

	public int GetTrainigUnitCapacity()
	{
		if( unitTrainingWorker == null )
			return 0;

		return unitTrainingWorker.GetTrainingUnitCapacity();
	}

	// 대기큐 삭제 All
	public void RemoveItemWaitAll() {
		itemWaitQue.RemoveAll();
	}//

	// 대기큐 Count 만큼 삭제
	public void RemoveItemWaitCount( int kind, short amount)
	{
		itemWaitQue.RemoveQue(kind , amount);
	}

	// 대기큐 kind 만큼 삭제
	public void RemoveItemWaitQue( int kind )
	{
		itemWaitQue.RemoveQue(kind );
	}

	//수확된 행동 데이터베이스를 읽는 Set(collectCout, 0)이고,
	//수확된 행동 서버에 보내는 건, collectCount, addCount)이다.
	public void SetCollectCount(long collectCout, long addCount = 0) {
		CollectCount = collectCout;
		
		if ( 0 < addCount  && buildingObj != null) {
			buildingObj.ShowCollectCount(addCount);	
		}
		
		CollectChanged	= true;
		
		if ( buildinginfo == null || buildinginfo.CapacityResource == 0)
			return;
		
		
		if ( kind == (int)GameDef.eBUILDING_ID.FARM && buildingObj != null ) {		// 쌀
			buildingObj.SetCollectCapacity( (float)CollectCount / (float)buildinginfo.CapacityResource );
		} 
	}


	/// <summary>
	/// Uses the battle room's table variant when a simulated battle room exists, otherwise the
	/// ORIGINAL rows; returns 0 when no row exists.
	/// </summary>
	public int GetCapacitySol() {

		BaseTable.NrBuildingInfoType type = BaseTable.NrBuildingInfoType.ORIGINAL;
		if (SimBattleStage.battleRoom != null)
		{
			type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}

		BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, type);
		if (buildinginfo != null)
			return buildinginfo.CapacitySoldier;
		return 0;
	}//


	/// <summary>
	/// True only when the current work is UPGRADE, its remaining time has reached 0 and kind equals
	/// 15.
	/// </summary>
	public bool IsPalaceUpgradeComplete()
	{
		if( GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE)
		{
			if( GetWorkRemainTime() == 0) 
			{
				if( kind == 15)
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// With no command, the remaining time comes from the training worker if it has units queued.
	/// For the listed timed commands, it is the complete time minus now, clamped at 0; for example,
	/// 1000 minus 1200 gives 0. Any other command yields 0.
	/// </summary>
	public long GetWorkRemainTime() {

		if (GetCommandType() == GameDef.eCOMMAND_TYPE.NONE)
		{
			if( unitTrainingWorker != null && unitTrainingWorker.getTrainingUnitKindNum() > 0 )
				return unitTrainingWorker.remainTrainingTime();
		}
		else if (GetCommandType() == GameDef.eCOMMAND_TYPE.ENFORCE_SIEGE || GetCommandType() == GameDef.eCOMMAND_TYPE.ENFORCE_UNIT ||
		         GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE || GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE_ITEM || 
		         GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD ||
		         GetCommandType() == GameDef.eCOMMAND_TYPE.ENCHANT)
		{
			long remainsec = 0;

			remainsec = System.Math.Max(GetCompleteTime() - PublicMethod.time(), 0);

			return remainsec;
		}
		return 0;
	}

	/// <summary>
	/// Treats a non-zero complete time on the first work as meaning work is in progress.
	/// </summary>
	public bool IsWork() {
		if ( GetCompleteTime() != 0 )			// 작업이 없으면 completetime 이 0
			return true;
		return false;
	}

	public GameDef.eCOMMAND_TYPE GetWorkCommand()
	{
		return GetCommandType();
	}



	// 증강, Enforce
	public int GetWorkUnitKind()
	{
		return GetWorkKind();
	}


	/// <summary>
	/// The beacon picks positions from a fixed 5x5 pattern; every other camp picks a random cell
	/// inside the object's footprint.
	/// </summary>
	public bool GetCampUnitPos( out float x, out float y, CTerritoryUnit _unit)
	{
		if( kind == (int)GameDef.eBUILDING_ID.BEACON )
			return beaconUnitPos(out x, out y, _unit);
		else
			return campUnitPos(out x, out y, _unit);

	}

	private bool beaconUnitPos(out float x, out float y, CTerritoryUnit _unit)
	{
		// Marks the first three columns of a 5 by 5 grid as allowed, giving 15 candidate cells.
		int[]	_checkArr	= new int[]
		{
			1,1,1,0,0,
			1,1,1,0,0,
			1,1,1,0,0,
			1,1,1,0,0,
			1,1,1,0,0,			
		};

		List<int>	_list	= new List<int>();

		for(int i=0;i<_checkArr.Length;i++)
		{
			if(_checkArr[i] > 0)
				_list.Add(i);
		}

		// Picks one allowed index at random. Column is index % 5 and row is index / 5; for
		// example, index 12 gives offsets (2, 2). Adding 0.5 centres the unit in that cell.
		int index	= _list[ UnityEngine.Random.Range(0,_list.Count) ];

		x	= cell.X + index % 5 + 0.5f;
		y	= cell.Y + index / 5 + 0.5f;

		return true;
	}

	// 캠프 건물 내에서 라람쥐 위치값 세팅 (진정한 랜덤)
	private bool campUnitPos(out float x, out float y, CTerritoryUnit _unit)
	{
		// Reads the footprint from buildingObj, so an object must be attached before this is
		// called.
		int		_sizeX		= buildingObj.sizeX;
		int		_sizeY		= buildingObj.sizeY;

		// 중독병자 위치처리 - 바깥 원형 테두리 영역에서 생성되다가
		// 중독병자 존재시에는 안쪽 네방향에서 생성되게끔 한다.
		int		_deadOddValue	= 0;
		// Units whose camp is MED_CAMP use an inset of 1, so they spawn one cell in from the edge.
		if(_unit != null
			&& _unit.GetCamp() != null && _unit.GetCamp().kind == (int)TerritoryDef.BUILDING_KIND.MED_CAMP)
			_deadOddValue	= 1;

		// Array size is (size minus twice the inset) squared minus the one skipped centre cell.
		// For a 3x3 footprint with no inset, this gives 9 - 1 = 8. For a 5x5 footprint with inset
		// 1, it gives 3 squared minus 1, also 8, matching the loop below.
		int		_maxValue	= (int)Math.Pow((double)_sizeX-(double)_deadOddValue*2d, 2d) 
						- (int)Math.Pow((double)1, 2d);
		int		_minValue	= (int)Math.Pow((double)_sizeY-(double)_deadOddValue*2d, 2d) 
						- (int)Math.Pow((double)1, 2d);

		float[]	 	_randArr	= new float[_maxValue];
		float[]	 	_randArr2	= new float[_minValue];
		float		_setWidthValue	= 0;
		float		_setHeightValue	= 0;

		int		i	= 0;
		// Fills both arrays with the x and y of every footprint cell inside the inset, skipping
		// the centre cell, so each index j is one candidate (x, y) pair.
		for(int sizeX=_deadOddValue; sizeX<_sizeX-_deadOddValue; sizeX++)
		{
			for(int sizeY=_deadOddValue; sizeY<_sizeY-_deadOddValue; sizeY++)
			{
				//캡슐 중점값 제외
				if(sizeX == (_sizeY/2) && sizeY == (_sizeY/2))
					continue; 

				_randArr[i]		= sizeX;
				_randArr2[i]	= sizeY;
				i++;
			}
		}

		int		j	= UnityEngine.Random.Range(0, _randArr.Length);

		_setWidthValue	= _randArr[j];
		_setHeightValue	= _randArr2[j];

		x	= cell.X + _setWidthValue + 0.5f;
		y	= cell.Y + _setHeightValue + 0.5f;

		return true;
	}
	
	/// <summary>
	/// Adds the unit to camp_data first and then tells the unit its camp, so camp_data must exist
	/// for this kind.
	/// </summary>
	public void SetCampUnit(CTerritoryUnit unit, bool disappear_arrive_camp, bool movecamp)
	{
		camp_data.Add(unit);
		unit.SetCamp( this, disappear_arrive_camp,  movecamp );
	}
	
	public CTerritoryCampData GetCampData()
	{
		return camp_data;
	}
	//건축 가능한지 판단
	public bool CanBuild(ref bool fail_resource)
	{
		BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, 1);
		if (buildinginfo == null)
		{
			fail_resource = false;
			return false;
		}

		if (NrTSingleton<CTerritory>.Instance.GetRice() < buildinginfo.CostRice)
		{
			fail_resource = true;
		}

		if (NrTSingleton<CTerritory>.Instance.GetTree() < buildinginfo.CostTree)
		{
			fail_resource = true;
		}
		
		return true;
	}
	
	public CWork GetWork()
	{
		if (WorkList.Count <= 0)
			return null;
	
		return WorkList[0];
	}

	/// <summary>
	/// Checks whether a WORKSHOP can upgrade the item to the next level. The order is: busy with
	/// work, next level missing (max level), item unavailable, building level too low, and rice too
	/// low unless notcheck_resource. Each out flag is reset first, and the first failing check
	/// returns false.
	/// </summary>
	public bool CanItemUpgrade(int itemkind, out int _fail_itemkind_upgrading, out bool _fail_maxlevel, out bool _fail_buildinglevel, out bool _fail_resource, out bool _fail_item_not_available, bool notcheck_resource = false, bool notcheck_upgrading = false)
	{
		
		int	itemlv		= NrTSingleton<Inventory>.Instance.GetItemLevel( itemkind );
		int	itemlv_next	= itemlv + 1;

		_fail_itemkind_upgrading		= -1;
		_fail_maxlevel	        		= false;
		_fail_buildinglevel	        	= false;		
		_fail_resource	            	= false;
		_fail_item_not_available		= false;
		
		// Any kind other than the workshop fails with every flag still at its reset value.
		if (kind != GameDef.KIND_WORKSHOP)
			return false;
		
		if ( GetWorkCommand() != GameDef.eCOMMAND_TYPE.NONE) {

			if ( GetWorkCommand() == GameDef.eCOMMAND_TYPE.ENFORCE_UNIT
			    || GetWorkCommand() == GameDef.eCOMMAND_TYPE.ENFORCE_SIEGE
			    || GetWorkCommand() == GameDef.eCOMMAND_TYPE.UPGRADE_ITEM
			    ) {		// 증강중이거나 성벽증강중이거나 아이템업그레이드중이거나
				_fail_itemkind_upgrading	= GetWorkUnitKind();
			}
			
			// With notcheck_upgrading set, an item upgrade of a different kind is tolerated and
			// the busy kind is cleared to ITEM_NONE. The same item, or any other command, still
			// fails. For example, upgrading item 7 while item 3 upgrades continues.
			if ( notcheck_upgrading ) {
				if ( GetWorkCommand() == GameDef.eCOMMAND_TYPE.UPGRADE_ITEM && itemkind != _fail_itemkind_upgrading ) {
					_fail_itemkind_upgrading = (int)BaseTable.eItemKind.ITEM_NONE;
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
		
		BaseTable.NrItemInfo iteminfo_next = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemkind, itemlv_next);
		
		if ( iteminfo_next == null ) {
			_fail_maxlevel	= true;
			return false;
		}

		if (!NrTSingleton<CTerritory>.Instance.IsItemAvailable(itemkind, iteminfo_next.ITEM_LV))
		{
			_fail_item_not_available = true;
			return false;
		}



		// UPGRADEBUILD_LV on the next item level is the minimum building level required.
		if (iteminfo_next.UPGRADEBUILD_LV > level )
		{
			_fail_buildinglevel = true;
			return false;
		}

		if (!notcheck_resource && iteminfo_next.UPGRADE_RICE > NrTSingleton<CTerritory>.Instance.GetRice())
		{
			_fail_resource	= true;
			return false;
		}
        			
		return true;
	}

	/// <summary>
	/// Reads the cached buildinginfo row and returns true when the row produces an item kind.
	/// </summary>
	public bool IsTree()
	{
		if(buildinginfo.PRODUCE_ITEM_KIND > 0)
			return true;

		return false;
	}

	/// <summary>
	/// A subkind above DEFAULT marks the building as connected, which turns an attached trap on;
	/// non-trap objects are left untouched.
	/// </summary>
	public void update_trap_active()
	{
		bool isconnected_with_input_tower = subkind > (int)TerritoryDef.BUILDING_SUBKIND.DEFAULT? true : false;

		if( buildingObj.IsTrap() == false )
			return;
		
		buildingObj.set_trap_active(isconnected_with_input_tower);
	}
	
	
	// --- doghouse 관리 / 시작 ---
	public void UpdateDogHouse()
	{
		if (doghouse_data == null)
			return;
		doghouse_data.Update();
	}
	// --- doghouse 관리 / 끝 ---


	// --------------------------유닛 생산 건물에 붙어 있는 연기 /시작 ----------------------
	private bool				show_solidermake;
	private bool				show_general_injured;
	private bool 				show_working_effect;

	/// <summary>
	/// Server-provided start of production; the mill adds SAFEMONEY_INSERTTIME to it to find when
	/// its output becomes collectable.
	/// </summary>
	private long				production_start_time;		// 서버에서 받아온 시간.


	/// <summary>
	/// Shows the make effect only for a BUILDED or REINFORCED building with fewer than 20 soldiers,
	/// no training capacity, not shown as selected and no focused object. The cached flag means
	/// buildingObj is only called when the result changes.
	/// </summary>
	public void UpdateShowSoldierMake(int cur_solidernum)
	{
		if ( buildingObj == null )
			return;
		
		bool	b	= true;
		
		if ( (status != Status.BUILDED && status != Status.REINFORCED) ) {
			b	= false;
		}
		else if ( cur_solidernum >= 20 ) {
			b	= false;
		}
		else if ( GetTrainigUnitCapacity() >= 1 ) {
			b	= false;
		}


		if (buildingObj.IsShowSelectBuild)
			b	= false;
		if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
			b	= false;
		
		if ( show_solidermake == b )
			return;
		
		show_solidermake = b;
		
		buildingObj.ShowSoldierMake(b);
	}//
	


	//부상당한 장수가 있으면 막사에 부상 연기
	public void UpdateShowGeneralInjured()
	{
		bool	b	= false;
		
		if ( NrTSingleton<CTerritory>.Instance.IsTreatmentGeneral() == true )
			b	= true;

		// Getter에서 BuildingManager를 찾음. 
		if (NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null )
			b	= false;
		
		if ( show_general_injured == b) return;
		
		show_general_injured = b;
		
		buildingObj.ShowGeneralInjured(b);
	}
	// --------------------------유닛 생산 건물에 붙어 있는 연기 /끝 ----------------------
	
	
	
	public void UpdateResourceIcon(bool isZoomin) {
		UpdateFarmResourceIcon(isZoomin);
		UpdateMillResourceIcon(isZoomin);
	}

	//농장 자원 아이콘 갱신
	public void UpdateFarmResourceIcon(bool isZoomIn) {
		if(kind == (int)TerritoryDef.BUILDING_KIND.RESOURCE_MILL)
			return;

		bool show			= true;
		BaseTable.NrBuildingInfoType type = BaseTable.NrBuildingInfoType.ORIGINAL;
		if (SimBattleStage.battleRoom != null)
		{
			type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		bool isfull			= NrTSingleton<CTerritory>.Instance.IsResourceFull(BaseTable.TableBuildingInfo.GetResourceFromKind(kind,type));
		long	dela		= PublicMethod.time() - time_resourceicon;
		
		
		if ( isZoomIn == true )
			show	= false;

		if ( CollectCount == 0 )
			show	= false;

		// For example, 50 stored of 1000 capacity is 5%, so within 600 time units of the last
		// collect the icon stays hidden; at 10% or more it shows straight away.
		float percent	= (float)CollectCount/ (float)buildinginfo.CapacityResource*100f;
		if(dela < 600 && percent < 10f)
			show	= false;

		
		if ( status == Status.BUILDING )
			show	= false;
		
		if ( status == Status.EXTENDING )
			show	= false;
		
		bool prev_show			= false;
		bool prev_isfull		= false;
		
		if ( buildingObj == null )
			return;		// 건물 로드 되지 않음;

		if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
			show = false;

		// Reads the icon's current visibility and full state so the object is only updated when
		// either one changes.
		prev_show	= buildingObj.IsActiveResourceIcon(ref prev_isfull);
		
		if ( buildingObj.selected && isfull )
			show	= false;
	
		if( NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
			show	= false;
		
		if ( prev_show == show && isfull == prev_isfull)
			return;
		
		buildingObj.ShowResourceIcon(show, isfull);
	}//

	//공장 생산 아이템 갱신
	public void UpdateMillResourceIcon(bool isZoomIn) 
	{
		if(kind != (int)TerritoryDef.BUILDING_KIND.RESOURCE_MILL)
			return;

		bool 	show		= true;
		BaseTable.NrBuildingInfoType type = BaseTable.NrBuildingInfoType.ORIGINAL;
		if (SimBattleStage.battleRoom != null)
		{
			type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		bool 	isfull		= NrTSingleton<CTerritory>.Instance.IsResourceFull(BaseTable.TableBuildingInfo.GetResourceFromKind(kind,type));
		long	dela		= PublicMethod.time() - time_resourceicon;
		
		
		if ( isZoomIn == true )
			show	= false;

		long del = production_start_time + buildinginfo.SAFEMONEY_INSERTTIME - PublicMethod.time();
		if(del > 0)
			show	= false;

		if ( CollectCount == 0 )
			show	= false;


		if ( status == Status.BUILDING )
			show	= false;
		
		if ( status == Status.EXTENDING )
			show	= false;
		
		bool prev_show			= false;
		bool prev_isfull		= false;
		
		if ( buildingObj == null )
			return;		// 건물 로드 되지 않음;

		if (NrTSingleton<CTerritoryEdit>.Instance.IsEditMode)
			show = false;

		prev_show	= buildingObj.IsActiveResourceIcon(ref prev_isfull);
		
		if ( buildingObj.selected && isfull )
			show	= false;
	
		if( NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
			show	= false;
		
		if ( prev_show == show && isfull == prev_isfull)
			return;
		
		buildingObj.ShowResourceIcon(show, isfull);
	}
	
	// 작업 프로그래스 바 UPDATE : 팔레스, 훈련소, 병영, 치료소, 등 건설대기, 치료, 훈련시간
	public void UpdateWorkGauge() {
		
		bool workshow    = false;
		int  worktime    = 0;
		long completetime= 0;
		string _produceImgCode = string.Empty;//생산건물의 결과물 코드
		bool prisoner_used = false;//포로 이용 여부
		
		GameDef.eCOMMAND_TYPE	commandtype	= GetCommandType();
		
		if ( commandtype == GameDef.eCOMMAND_TYPE.BUILD || commandtype == GameDef.eCOMMAND_TYPE.UPGRADE ) {
			//팔레스, 막사
			workshow = true;
			
			int worklevel	= 0;
			
			if ( commandtype == GameDef.eCOMMAND_TYPE.BUILD ) {
				worklevel = level;
			} else 	if ( commandtype == GameDef.eCOMMAND_TYPE.UPGRADE ) {// 업그레이드이면 다음 레벨의 건설비용 필요
				// An upgrade is timed from the next level's row; for example, level 3 upgrading
				// reads the level 4 BuildTime.
				worklevel = level+1;
			}
				
			BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(GetWorkKind(), worklevel);
			if (buildinginfo != null)
				worktime = buildinginfo.BuildTime;
			
			completetime = GetCompleteTime();
			prisoner_used = IsWorkPrisoner_used();
		}
		
		else if ( commandtype == GameDef.eCOMMAND_TYPE.ENCHANT ) {
			workshow = true;

			BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(GetWorkKind(), level);

			worktime		= buildinginfo.ENCAHNT_TIME;

			completetime	= GetCompleteTime();
			prisoner_used = IsWorkPrisoner_used();
		}
		
		else if ( commandtype == GameDef.eCOMMAND_TYPE.ENFORCE_UNIT ) {
			//유닛증강 : 병종별 증강
			workshow = true;
			
			NrUpgradeInfo upgradeinfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(GetWorkUnitKind(), NrTSingleton<CTerritory>.Instance.GetUnitLevel(GetWorkUnitKind()) + 1);
			if (upgradeinfo != null)
				worktime = upgradeinfo.UPGRADE_TIME;
			
			completetime = GetCompleteTime();
			
			if (upgradeinfo != null)
				_produceImgCode = string.Format("portrate_{0}",upgradeinfo.UNITCODE);
		}
		else if ( commandtype == GameDef.eCOMMAND_TYPE.ENFORCE_SIEGE ) {
			//성벽 증강
			workshow = true;

			NrSiegeUpgradeInfo siegeupgradeinfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get( GetWorkUnitKind(), NrTSingleton<CTerritory>.Instance.GetSiegeLevel(GetWorkUnitKind()) + 1);

			if (siegeupgradeinfo != null)
				worktime = siegeupgradeinfo.upgrade_time;

			completetime = GetCompleteTime();

			if (siegeupgradeinfo != null)
				_produceImgCode = string.Format("Pot_{0}",siegeupgradeinfo.upgrade_img);
		}
		else if ( commandtype == GameDef.eCOMMAND_TYPE.UPGRADE_ITEM ) {
			//아이템 업그레이드
			workshow = true;

			BaseTable.NrItemInfo iteminfo = NrTSingleton<BaseTable.TableItem>.Instance.Get( GetWorkUnitKind(), NrTSingleton<CTerritory>.Instance.GetUnitLevel(GetWorkUnitKind()) + 1);
			
			worktime = iteminfo.UPGRADE_TIME;
			
			completetime = GetCompleteTime();
			
			_produceImgCode = iteminfo.ITEM_IMAGE;
		}
		else if ( commandtype == GameDef.eCOMMAND_TYPE.DESTROY )
		{
			workshow = true;

			BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(GetWorkKind(), level);
			
			worktime = buildinginfo.i32DestroyTime;
			
			completetime = GetCompleteTime();

			_produceImgCode = string.Empty;

			prisoner_used = IsWorkPrisoner_used();

		}
		else
		{
			// 훈련소, 비콘대
			if ( unitTrainingWorker != null ) {
				if ( unitTrainingWorker.getTrainingUnitKindNum() > 0 ) {
					workshow = true;
					worktime = (int)unitTrainingWorker.GetTotalTrainingTime();
					completetime = unitTrainingWorker.finishTrainingTime();
					_produceImgCode = string.Empty;				
				}

				// check_sendLog runs on every gauge update for buildings with a training worker,
				// whether or not units are queued.
				unitTrainingWorker.check_sendLog( this );
			}
		}
		
		if ( buildingObj == null )
			return;
		
		// While the palace upgrade button is visible, or any object is focused, the gauge is
		// hidden regardless of work.
		if( buildingObj.kind == (int)GameDef.eBUILDING_ID.PALACE && buildingObj.Btn_PalaceUpagrade.gameObject.activeInHierarchy )
		{
			workshow	= false;
		}
		
		if( NrTSingleton<TSelectBuildingManager>.Instance.FocusObj != null)
			workshow = false;
		
		if ( workshow == true )
		{
			buildingObj.Show_BuildHeadup(true, completetime, worktime, _produceImgCode, prisoner_used);
		}
		else
		{
			buildingObj.Show_BuildHeadup(false, 0, 0, string.Empty, false);
		}
	}//
	
	/// <summary>
	/// Rice can be collected while the territory's rice is below its maximum, and horse can always
	/// be collected. Any other resource is compared as tree. When full, it shows the "Notify" text
	/// 64 as a white system message and returns false.
	/// </summary>
	public bool IsCollect() {
		
		BaseTable.NrBuildingInfoType type = BaseTable.NrBuildingInfoType.ORIGINAL;
		if (SimBattleStage.battleRoom != null)
		{
			type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		GameDef.eResourceType resourcetype = BaseTable.TableBuildingInfo.GetResourceFromKind(kind,type);
		if (resourcetype == GameDef.eResourceType.RiceCollect)
		{
			if (NrTSingleton<CTerritory>.Instance.GetRice() < NrTSingleton<CTerritory>.Instance.GetMaxResource(resourcetype))
			{
				return true;
			}
		} else if (resourcetype == GameDef.eResourceType.HorseCollect)
		{
			return true;
		}
		else
		{
			if (NrTSingleton<CTerritory>.Instance.GetTree() < NrTSingleton<CTerritory>.Instance.GetMaxResource(resourcetype))
			{
				return true;
			}
		}
		
		// 쌀|철 창고에 자원이 가득 찼습니다.
		string text = ValtaNix.NTextManager.Instance.GetText("Notify", "64");
		GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
		return false;
	}
	
	/// <summary>
	/// Sends the production request for this building index, plays the matching collect sound on
	/// the object, then stamps the collect time. It does not change CollectCount locally. The sound
	/// calls use buildingObj without a null check.
	/// </summary>
	public void CollectRequest() {
		GS_PRODUCTION_REQ req = new GS_PRODUCTION_REQ();
		
		req.BIDX = IDX;
		
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PRODUCTION_REQ, req);

		BaseTable.NrBuildingInfoType type = BaseTable.NrBuildingInfoType.ORIGINAL;
		if (SimBattleStage.battleRoom != null)
		{
			type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		}
		GameDef.eResourceType resourcetype = BaseTable.TableBuildingInfo.GetResourceFromKind(kind,type);
		if (resourcetype == GameDef.eResourceType.RiceCollect)
		{
			AudioManager.Instance.PlaySFX(buildingObj.baseGO, "BUILDING/UI_SFX_TAKE_RICE", false, AudioManager.ePlayType.OVERLAP);
		} else if (resourcetype == GameDef.eResourceType.HorseCollect)
		{
			AudioManager.Instance.PlaySFX(buildingObj.baseGO, "BUILDING/SFX_TAKE_HORSE", false, AudioManager.ePlayType.OVERLAP);
		}

		OnCollected();
	}
	
	public void OnCollected() {
		time_resourceicon	= PublicMethod.time();
	}
	
	/// <summary>
	/// Checks the next-level row against palace level, tree, rice and cash (unless
	/// notcheck_resource), and ground level. Flags are only set to true, never cleared, so callers
	/// should pass them in as false. A missing next-level row returns false with palace and
	/// resource cleared.
	/// </summary>
	public bool CanUpgrade(ref bool fail_palacelv, ref bool fail_resource, ref bool fail_groundlv, ref bool fail_barrack_count, bool notcheck_resource = false)
	{
		BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level+1);
		if (buildinginfo == null)
		{
			fail_palacelv	= false;
			fail_resource	= false;
			return false;
		}
		
		int palacelv = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		if (palacelv < buildinginfo.RequirePalaceLevel)
		{
			fail_palacelv = true;			
		}
		
		if (!notcheck_resource)
		{
			if (NrTSingleton<CTerritory>.Instance.GetTree() < buildinginfo.CostTree)
			{
				fail_resource = true;
			}
            if (NrTSingleton<CTerritory>.Instance.GetRice() < buildinginfo.CostRice)
            {
                fail_resource = true;
            }
            if (NrTSingleton<CUser>.Instance.Cash < buildinginfo.CostCash)
            {
                fail_resource = true;
            }
		}

		//지도테이블에서 확인하고 내부 건물 테이블 확인
		NrGroundInfo groundinfo = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());

		if (groundinfo.GROUNDLEVEL < buildinginfo.RequireGroundLevel)
		{
			fail_groundlv = true;
		}


		// Palace, resource and ground failures are all gathered before returning, so the caller
		// sees every one that applies.
		if ((fail_palacelv || fail_resource || fail_groundlv) == true)
		{
			return false;
		}

		// 막사 두개 이상은 기본 건설을 안한다.
		if( kind == (int)TerritoryDef.BUILDING_KIND.SOLIDERMAKE
			&& NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild( (int)TerritoryDef.BUILDING_KIND.SOLIDERMAKE ) < 2)
		{
			fail_barrack_count	= true;
			return false;
		}

		return true;	
	}

	/// <summary>
	/// UI variant of CanUpgrade. Its resource check covers rice and cash and always runs; it also
	/// reports whether the worker count check fails, and the ground level the next upgrade needs.
	/// </summary>
	public bool CheckUpgrade_UINotify(ref bool fail_palacelv, ref bool fail_resource, ref bool fail_wokercheck, ref bool fail_groundlv, ref bool fail_barrack_count, ref int nextRequireGroundLevel)
	{
		BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level+1);
		if (buildinginfo == null)
		{
			fail_palacelv	= false;
			fail_resource	= false;
			return false;
		}
		
		int palacelv = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		if (palacelv < buildinginfo.RequirePalaceLevel)
		{
			fail_palacelv = true;			
		}

		if (NrTSingleton<CTerritory>.Instance.GetRice() < buildinginfo.CostRice)
		{
			fail_resource = true;
		}

		if (NrTSingleton<CUser>.Instance.Cash < buildinginfo.CostCash)
		{
			fail_resource = true;
		}

		fail_wokercheck = (NrTSingleton<CTerritory>.Instance.IsWorkerCountCheck() == false);
		
		//지도테이블에서 확인하고 내부 건물 테이블 확인
		NrGroundInfo groundinfo = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
		
		if (groundinfo.GROUNDLEVEL < buildinginfo.RequireGroundLevel)
		{
			fail_groundlv = true;
			nextRequireGroundLevel = buildinginfo.RequireGroundLevel;
		}
		
		
		if ((fail_palacelv || fail_resource || fail_groundlv || fail_wokercheck) == true)
		{
			return false;
		}
		
		// 막사 두개 이상은 기본 건설을 안한다.
		if( kind == (int)TerritoryDef.BUILDING_KIND.SOLIDERMAKE
		   && NrTSingleton<CTerritory>.Instance.GetBuildingCountWithoutBuild( (int)TerritoryDef.BUILDING_KIND.SOLIDERMAKE ) < 2)
		{
			fail_barrack_count	= true;
			return false;
		}
		
		return true;	
	}

	/// <summary>
	/// IsBuilding, IsUpgrading and IsReinforcing test the first work's command (BUILD, UPGRADE and
	/// ENCHANT); IsAvailable is false while any of them holds.
	/// </summary>
	public bool IsBuilding()
	{
		if ( GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD )
			return true;
		return false;
	}

	public bool IsUpgrading()
	{
		if ( GetCommandType() == GameDef.eCOMMAND_TYPE.UPGRADE )
			return true;
		return false;
	}

	public bool IsReinforcing()
	{
		if ( GetCommandType() == GameDef.eCOMMAND_TYPE.ENCHANT )
			return true;
		return false;
	}

	public bool IsReinforced() {
		return GetStatus() == Status.REINFORCED;
	}

	public bool IsAvailable() 
	{
		if ( IsBuilding() || IsUpgrading() || IsReinforcing() )
		{
			return false;
		}
		return true;
	}
	
	public void SetLevel(int _level) {
		// An unchanged level returns early, before the table lookup and the TPM refresh. On a
		// fresh object, level starts at 0, so Set with level 0 also leaves buildinginfo as it was.
		if( level == _level )		// 게임클라이언트에서 굳이 변경된 사항이 없으면 하지 말라고 했었는데, 이걸 체크 안해서 계속 리로딩되는 증상 발생
			return;
		
		level	= _level;
		
		buildinginfo	= NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level);

		// A missing row is logged and returns with level already updated but buildinginfo null, so
		// the readers of buildinginfo see null.
		if (buildinginfo == null)
		{
			NDebug.Log("buildinginfo is null "+kind+" "+level);
			return;
		}
		
		buildingcode			= buildinginfo.Code;
		
		if ( buildingObj != null ) {
			buildingObj.level	= _level;
		}
		
		// 유닛 수용량을 건물변경 후 적용되어야 함
		NrTSingleton<CTerritory>.Instance.TPM.UpdateAll();
	}
	
	
	/// <summary>
	/// Capacity is visible only when the first work is not build, upgrade or enchant and no object
	/// is focused; otherwise it is sent with visibility false.
	/// </summary>
	public void UpdateCampCapacity(int cur_soldier_num, int max_solider_num)
	{
		if ( buildingObj == null )
			return;
		
		
		if ( GetWorkCommand() != GameDef.eCOMMAND_TYPE.BUILD && GetWorkCommand() != GameDef.eCOMMAND_TYPE.UPGRADE && GetWorkCommand() != GameDef.eCOMMAND_TYPE.ENCHANT 
		    && NrTSingleton<TSelectBuildingManager>.Instance.FocusObj == null) {
			buildingObj.ShowCampCapacity(cur_soldier_num, max_solider_num, true);
		} else {
			buildingObj.ShowCampCapacity(cur_soldier_num, max_solider_num, false);
		}

	}

	public TerritoryUnitTrainingWorker getUnitTrainingWorker() {
		return unitTrainingWorker;
	}

	/// <summary>
	/// The mill also drives its animator alongside the generic building effect.
	/// </summary>
	private void PlayBuildingEffect(bool isPlay)
	{
		if (buildingObj == null)
			return;
		
		buildingObj.PlayBuildingEffect( isPlay );

		if(buildingObj.kind == (int)TerritoryDef.BUILDING_KIND.RESOURCE_MILL)
		{
			buildingObj.PlayMillAnimator( isPlay );
		}

	}

	/// <summary>
	/// The effect is on during unit or siege enforcement. With no command, it is on while training
	/// units are queued, or for a mill still inside its start-time window with nothing stored. It
	/// reuses the cached buildinginfo row and only calls the object when the result changes.
	/// </summary>
	public void UpdateWorkingEffect()
	{
		bool	b	= false;		// 생산중이거나 업그레이드중에만 연기
		
		if ( GetWorkCommand() == GameDef.eCOMMAND_TYPE.ENFORCE_UNIT || GetWorkCommand() == GameDef.eCOMMAND_TYPE.ENFORCE_SIEGE )
		{
			b	= true;
		}

		if(GetWorkCommand() == GameDef.eCOMMAND_TYPE.NONE)
		{
			if(unitTrainingWorker != null && unitTrainingWorker.getTrainingUnitKindNum() > 0)
			{
				b = true;
			}

			if(kind == (int)TerritoryDef.BUILDING_KIND.RESOURCE_MILL)
			{
				long del = production_start_time + buildinginfo.SAFEMONEY_INSERTTIME - PublicMethod.time();
				if(del > 0 && CollectCount == 0)
					b = true;
			}


		}
		
		if ( b == show_working_effect )
			return;
		
		show_working_effect	= b;
		PlayBuildingEffect(show_working_effect);
	}
	
}

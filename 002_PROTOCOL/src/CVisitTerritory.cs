/*
 * Keeps the client-side state of a visited territory: buildings keyed by their index, unit groups
 * keyed by unit kind, and beacon guard records keyed by beacon ID. SetTerritory stores the visit
 * reply's map, score and resource values and shows the owner's details on the main UI.
 * AddBuilding, AddUnitGroup and AddBeaconUnitInfo then fill the collections from protocol records.
 * CreateAllBuildingObject, CreateAllUnitObject and CreateBeaconUnitObject turn that data into
 * scene objects, and units are spread over camps by capacity using the plan given to
 * SetCampUnitPlan. Initialize empties the collections and resets MapUniq and the received flag
 * between visits.
 */
using System;
using System.Collections.Generic;
using BaseTable;
using static GameDef;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;

class CVisitTerritory : NrTSingleton<CVisitTerritory>
{
	/// <summary>
	/// Private constructor, so outside code reaches the one instance through
	/// NrTSingleton&lt;CVisitTerritory&gt;.Instance, as CreateAllBuildingObject does.
	/// </summary>
	private	CVisitTerritory() { }

	public  Int16	MapUniq;
	/// <summary>
	/// Owner UID that CreateAllBuildingObject uses to look up a guild item for the guild house;
	/// nothing in this class assigns it.
	/// </summary>
	public Int64 UID;

	//협공경로계산용
	private Dictionary<Int64, List<CampUnitData>> campunitdatas;
	private Dictionary<Int64, CampGeneralData> campgeneralinfo;

	/// <summary>
	/// Set to true by each AddUnitGroup call and back to false by Initialize.
	/// </summary>
	private bool	bAllDataReceived;

	private Dictionary<Int64, CTerritoryBuilding>		BuildingList = new Dictionary<Int64, CTerritoryBuilding>();
	/// <summary>
	/// One group per unit kind; GetUnitGroup creates a missing group on first use, so a kind is
	/// never added twice.
	/// </summary>
	private Dictionary<Int32, CTerritoryUnitGroup>		UnitList = new Dictionary<int, CTerritoryUnitGroup>();
	private Dictionary<Int64, PROTOCOL.COMMON.BEACON_UNIT_INFO>	BeaconUnitList = new Dictionary<Int64, BEACON_UNIT_INFO>(); //20121219 다른유저 거점의 파수

	/// <summary>
	/// Null until SetTerritory runs; GetResourceAmount reads rice and wood totals from it.
	/// </summary>
	private PROTOCOL.COMMON.TERRITORY_INFO	info;

	public PROTOCOL.COMMON.TERRITORY_INFO Info
	{
		get { return info; }
	}

	public bool AllDataReceived
	{
		get { return bAllDataReceived; }
		set { bAllDataReceived = value; }
	}
	
	public bool Initialize()
	{
		MapUniq = 0;

		bAllDataReceived = false;

		UnitList.Clear();
		BuildingList.Clear();
		BeaconUnitList.Clear(); //20121219 다른유저 거점의 파수

		return true;

	}

	public void Update()
	{
	}

	//영토를 생성합니다.
	public void SetTerritory( PROTOCOL.GAME.GS_TERRITORY_VISIT_ACK ack )
	{
		MapUniq = ack.MapUniq;
		info = new PROTOCOL.COMMON.TERRITORY_INFO();
		info.i16MapUniq = ack.MapUniq;
		info.i32Score = ack.Score;
		info.i32Rice = ack.Rice;
		info.i32Tree = ack.Tree;
		info.i64GuardTime = ack.GuardTime;

		MainDlg form = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != form)
		{
			string nickName = TKString.NEWString(ack.NickName);
			form.SetVisitName(nickName); 
			form.SetVisitScore( ack.Score);
			form.SetVisitRankingGroup( ack.RankingGroupKind);  //+5대 그룹
			form.SetVisitFriendRequestButton(ack.OwnerUID);
		}

		return;
	}

	//건물을 추가합니다.
	public void AddBuilding( PROTOCOL.COMMON.BUILD_INFO info )
	{
		// The lookup is by kind only, and a kind missing from the table is logged and the record
		// dropped.
		BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<global::BaseTable.TableBuildingInfo>.Instance.Get(info.i32BuildKind, (global::BaseTable.NrBuildingInfoType)0);
		if (buildingInfo == null)
		{
			NDebug.Log("Kind를 찾을수 없습니다 = {0}.", info.i32BuildKind);
			return;
		}

		CTerritoryBuilding building = new CTerritoryBuilding();

		// Coordinates outside the territory map have no cell, so the record is dropped before
		// anything is stored.
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(info.i16Cell_X, info.i16Cell_Y);
		if (cell == null)
		{
			NDebug.Log("허용되지 않는 셀 좌표 입니다. = {0},{1}", info.i16Cell_X, info.i16Cell_Y);
			return;
		}

		building.Set(info.i64IDX, info.i32BuildKind, info.i32SubKind, info.i32Level, cell, (CTerritoryBuilding.Status)info.uiStatus, info.i64Production_StartTime);
		building.SetCollectCount(info.i32CollectCnt, 0);

		// A duplicate IDX is rejected here. No scene object is made yet; CreateAllBuildingObject
		// does that later.
		_addBuildingList(building);
	}

	//건물을 제거합니다.
	public void DeleteBuilding( Int64 BIDX )
	{
		CTerritoryBuilding building = GetBuilding(BIDX);
		if (building == null) 
			return;

		// Releases the selection first so it does not keep pointing at a building that is being
		// removed.
		if(GetSelectedBuilding() == building)
			ReleaseSelectedBuilding();

		_delBuildingList(building);
	}

	//유닛을 추가합니다.
	public CTerritoryUnitGroup AddUnitGroup( PROTOCOL.COMMON.UNIT_INFO info )
	{
		// Reuses or creates the group for this kind, then adds i32Cnt plain unit records; a count
		// of zero or less adds none.
		CTerritoryUnitGroup unitGroup = GetUnitGroup(info.i32UnitKind);
		unitGroup.SetTreatmentCompleteSec( info.TreatmentCompleteTime);
		for (int i = 0 ; i < info.i32Cnt ; i++)
		{
			unitGroup.Add(new CTerritoryUnit(info.i32UnitKind));
		}

		bAllDataReceived = true;

		return unitGroup;
	}

	//유닛 그룹을 가져옵니다. 없으면 생성합니다.
	public CTerritoryUnitGroup GetUnitGroup( int kind )
	{
		CTerritoryUnitGroup unitGroup = null;
		if (UnitList.ContainsKey(kind))
		{
			unitGroup = UnitList[kind];
		}
		else
		{
			// A new group starts empty, and its Count grows as units are added.
			unitGroup = new CTerritoryUnitGroup(kind, 1, 0);
			UnitList.Add(kind, unitGroup);
		}

		return unitGroup;
	}

	// 장수 추가.
	public void AddGeneral( int kind, int x, int y )
	{
		// The unit joins its group before the table check, so the count rises even when no scene
		// object is made for it.
		CTerritoryUnitGroup unitGroup = GetUnitGroup(kind);

		CTerritoryUnit unit = new CTerritoryUnit(kind);

		unitGroup.Add(unit);
		
		BaseTable.NrUnitInfo unitInfo = NrTSingleton<global::BaseTable.TableUnitInfo>.Instance.Get(kind, (global::BaseTable.NrUnitInfoType)0);
		if (unitInfo == null) return;

		TBaseObj obj = TObjectManager.CreateUnit( 0, -1, x, y, kind, 0, 1, true, true, (int)GameDef.eBattleType.BATTLE_TYPE_4_VS_4);

		unit.Create(obj);

		return;
	}

	//유닛을 추가합니다.
	public void AddUnit( int kind, int x, int y )
	{
		CTerritoryUnitGroup unitGroup = GetUnitGroup(kind);

		CTerritoryUnit unit = new CTerritoryUnit(kind);

		unitGroup.Add(unit);
		
		// Unlike AddGeneral, the scene object is made only in the GAME scene; elsewhere only the
		// count changes.
		if ( Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.GAME)
		{
			return;
		}
		BaseTable.NrUnitInfo unitInfo = NrTSingleton<global::BaseTable.TableUnitInfo>.Instance.Get(kind, (global::BaseTable.NrUnitInfoType)0);
		if (unitInfo == null) return;

		TBaseObj obj = TObjectManager.CreateUnit( 0, -1, x, y, kind, 0, 1, true, true, (int)GameDef.eBattleType.BATTLE_TYPE_4_VS_4);

		unit.Create(obj);

		return;
	}

	public int GetUnitCount( int kind )
	{
		// An unknown kind counts as 0 rather than throwing.
		if (!UnitList.ContainsKey(kind))
		{
			return 0;
		}

		return UnitList[kind].Count;
	}

	public int GetUnitCount()
	{
		int ret = 0;
		foreach(CTerritoryUnitGroup group in UnitList.Values)
		{
			ret += group.Count;
		}
		return ret;
	}

	public void ReleaseSelectedBuilding()
	{
		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
	}

	public CTerritoryBuilding GetSelectedBuilding()
	{
		// Returns null unless the selected object is a TBuildingObj whose IDX belongs to this
		// territory.
		if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj == null) 
			return null;
		if (!(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj is TBuildingObj )) 
			return null;

		return GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
	}

	private bool _addBuildingList(CTerritoryBuilding building)
	{
		if (BuildingList.ContainsKey(building.IDX))
		{
			NDebug.Log("이미 생성되어있는 건물입니다.");
			return false;
		}

		BuildingList.Add(building.IDX, building);
		
		return true;
	}

	private bool _delBuildingList(CTerritoryBuilding building)
	{
		if ( !BuildingList.ContainsKey(building.IDX) ) return false;

		BuildingList.Remove(building.IDX);

		// Frees the map cells under the building only when a level-specific table row exists. It
		// reads the position and size from buildingObj, which CreateAllBuildingObject sets.
		BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<global::BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, (global::BaseTable.NrBuildingInfoType)0);
		if (buildingInfo != null)
		{
			NrTSingleton<TerritoryMap>.Instance.RemoveBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(building.buildingObj.Pos.x, building.buildingObj.Pos.z), building.buildingObj.sizeX, building.buildingObj.sizeY);
		}

		TObjectManager.DeleteBuilding(building.IDX);

		return true;
	}

	public CTerritoryBuilding GetBuilding( Int64 BuildingIDX )
	{
		if (!BuildingList.ContainsKey(BuildingIDX)) return null;

		return BuildingList[BuildingIDX];
	}

	/// <summary>
	/// Calls with an int, such as (int)eBUILDING_ID.BEACON, pick this kind overload rather than the
	/// Int64 index overload. Returns the first match found while enumerating.
	/// </summary>
	public CTerritoryBuilding GetBuilding( int kind )
	{
		foreach( CTerritoryBuilding building in BuildingList.Values )
		{
			if ( building.kind != kind ) continue;
			return building;
		}

		return null;
	}

	public List<CTerritoryBuilding> GetBuildings(int kind)
	{
		List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
		foreach (CTerritoryBuilding building in BuildingList.Values)
		{
			if (building.kind != kind) continue;

			buildings.Add(building);
		}

		// Returns null instead of an empty list, so callers must check for null.
		if (buildings.Count == 0) return null;

		return buildings;
	}

	/// <summary>
	/// Each true flag drops buildings in that state: under construction, upgrading or reinforcing.
	/// </summary>
	public List<CTerritoryBuilding> GetBuildings(int kind, bool except_building, bool except_upgrading, bool except_inforcing)
	{
		List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
		foreach (CTerritoryBuilding building in BuildingList.Values)
		{
			if ( except_building && building.IsBuilding() ) continue;
			if ( except_upgrading && building.IsUpgrading() ) continue;
			if ( except_inforcing && building.IsReinforcing() ) continue;
			if (building.kind != kind) continue;

			buildings.Add(building);
		}

		if (buildings.Count <= 0) return null;

		return buildings;
	}

	public List<CTerritoryBuilding> GetCampBuildings(bool except_building, bool except_upgrading, bool except_inforcing, bool isIncludeBeacon = false)
	{
		List<CTerritoryBuilding> buildings = new List<CTerritoryBuilding>();
		foreach (CTerritoryBuilding building in BuildingList.Values)
		{
			if (except_building && building.IsBuilding()) continue;
			if (except_upgrading && building.IsUpgrading()) continue;
			if (except_inforcing && building.IsReinforcing()) continue;
			// With isIncludeBeacon set, barracks count as camps as well as the kinds IsCamp
			// accepts.
			if(isIncludeBeacon==false) //20121219 요건 전체 숫치 맞추기 위해서 필요 하다.
			{
				if (!TableBuildingInfo.IsCamp(building.kind)) continue;
			}
			else
			{
				if (!TableBuildingInfo.IsCamp(building.kind) && building.kind != (int)GameDef.eBUILDING_ID.BARRACK) continue;
			}

			buildings.Add(building);
		}

		if (buildings.Count <= 0) return null;

		return buildings;
	}

	//모든 건물오브젝트를 생성합니다.
	public bool CreateAllBuildingObject()
	{
		foreach (CTerritoryBuilding building in BuildingList.Values)
		{
			// Buildings whose kind has no table row get no scene object and keep no buildingObj.
			BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<global::BaseTable.TableBuildingInfo>.Instance.Get(building.kind, (global::BaseTable.NrBuildingInfoType)0);
			if (buildingInfo == null) continue;

			global::TBuildingObj buildingObj = TObjectManager.CreateBuilding(0, -1, building.IDX, building.cell.X, building.cell.Y, building.kind, building.subkind, building.level, true, true, (int)GameDef.eBattleType.BATTLE_TYPE_4_VS_4);

			buildingObj.kind = building.kind;

			building.SetObject(buildingObj);


			// A guild house also gets the owner's guild item object, but only when that item's ID
			// is nonzero.
			if (buildingObj.kind == (int)global::GameDef.eBUILDING_ID.GUILD_HOUSE)
			{
				GUILDITEM_INFO item = GuildItemManager.Instance.GetInfoByOwnerUID(NrTSingleton<CVisitTerritory>.Instance.UID);
				if ( item.i64ItemID != 0 )
				{
					GuildItemManager.Instance.CreateItemObject(NrTSingleton<CVisitTerritory>.Instance.UID, buildingObj.baseGO);
				}
			}

		}

		return true;
	}

	//모든 유닛오브젝트를 생성합니다.
	public bool CreateAllUnitObject()
	{
		// GetCampBuildings builds a new list, so removing full camps below never touches
		// BuildingList. With no camps, no units are placed and the method returns false.
		List<CTerritoryBuilding> camps = GetCampBuildings(true, true, true,true); //20121219 다른유저 보기도 추가
		if (camps == null) return false;

		//편성할 유닛리스트 만들기
		Dictionary<int, int> units_available = new Dictionary<int,int>(); //수량
		Dictionary<int, CTerritoryUnitGroup> unitgroup = new Dictionary<int, CTerritoryUnitGroup>();
		foreach (CTerritoryUnitGroup group in UnitList.Values)
		{
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<global::BaseTable.TableUnitInfo>.Instance.Get(group.kind, (global::BaseTable.NrUnitInfoType)0);
			if (unitInfo == null) continue;
			// Only kinds with a nonzero EnterDefense and at least one unit are put forward for
			// placement.
			if (unitInfo.EnterDefense == 0) continue; //방어병종이 아니면 제외
			if (group.Count <= 0) continue;
			units_available.Add(group.kind, group.Count);
			unitgroup.Add(group.kind, group);
		}


		//편성받을 캠프 리스트 
		List<CampUnitDeplyer_CampInfo> lstcamps = new List<CampUnitDeplyer_CampInfo>();
		foreach (CTerritoryBuilding bd in camps)
		{
			lstcamps.Add(new CampUnitDeplyer_CampInfo(bd.IDX,bd.kind));
		}


		//배치
		CampUnitDeployer deployer = new CampUnitDeployer(units_available, lstcamps, this.campunitdatas, this.campgeneralinfo);
		int campcnt = 0;
		int looplimit = 0;
		// Camps are visited in turn until no units remain, no camp can take more, or 200 rounds
		// pass, which is logged as an error.
		while (true)
		{
			looplimit++;
			if (looplimit >= 200)
			{ NDebug.LogError("CreateAllUnitObject() LOOP EXIT units_available:{0}, camps.Count:{1}",units_available.Count,camps.Count); break; }
			if (units_available.Count <= 0) break;
			if (camps.Count <= 0) break;

			//캠프1개 선정
			CTerritoryBuilding bd = camps[campcnt % camps.Count];
			campcnt++;
			
			CTerritoryCampData cp = bd.GetCampData();

			//배치할 유닛 1개 선정
			int unitCurrent = deployer.GetDeployUnit(bd.IDX);

			//캐파확인 + 오브젝트생성
			if (unitCurrent == -1 || cp.GetRemainedCapacity() < NrTSingleton<global::BaseTable.TableUnitInfo>.Instance.Get(unitCurrent, (global::BaseTable.NrUnitInfoType)0).Space)
			{
				//모든유닛배치완료 -> 병사 추가생성 대기
				camps.Remove(bd);
				// If B was full, removing it leaves [A,C]. Stepping campcnt back to 1 makes the
				// next pick index 1, which is C. Without this step, 2 % 2 would pick A and skip C.
				campcnt--;
				continue;
			}

			unitgroup[unitCurrent].CreateUnitObject(bd);
			units_available[unitCurrent]--;

			// Kinds that run out are removed, so units_available.Count reaching 0 ends the loop.
			if (units_available[unitCurrent] == 0) units_available.Remove(unitCurrent);
		}

		return true;
	}
	//다른유저 거점에 보내진 부대(파수병)
	public void CreateBeaconUnitObject()
	{
		CTerritoryBuilding camp = GetBuilding((int)GameDef.eBUILDING_ID.BEACON);//20121219 뉴거점
		if (camp == null) return;

		if (BeaconUnitList.Count <= 0) return;

		List<PROTOCOL.COMMON.BEACON_UNIT_INFO> al = new List<PROTOCOL.COMMON.BEACON_UNIT_INFO>();

		// Copies each record so that decrementing counts below leaves the entries in
		// BeaconUnitList unchanged.
		foreach (PROTOCOL.COMMON.BEACON_UNIT_INFO i in BeaconUnitList.Values) //레퍼랜스가 엮이지 않게 신규 클래스에 복사
		{
			PROTOCOL.COMMON.BEACON_UNIT_INFO itmp = new PROTOCOL.COMMON.BEACON_UNIT_INFO();
			itmp.i64BeaconID = i.i64BeaconID;
			itmp.i64UserID = i.i64UserID;
			itmp.i64SendID = i.i64SendID;
			itmp.i32UnitKind = i.i32UnitKind;
			itmp.i32UnitLevel = i.i32UnitLevel;
			itmp.i32UnitCount = i.i32UnitCount;
			itmp.i32Capacity = i.i32Capacity;
			al.Add(itmp);
		}

		BeaconUnitDeployer deployer = new BeaconUnitDeployer(al);
		CTerritoryCampData cp = camp.GetCampData(); //파수병은 함성에

		int looplimit = 0;
		while (true)
		{
			if (looplimit >= 200)
			{ NDebug.LogError("CreateAllBeaconUnitObject() LOOP EXIT units_available:{0}", al.Count); break; }

			//배치할 유닛 1개 선정
			int unit_cur = deployer.GetDeployUnit();
			// Placement stops when the deployer has nothing left or the beacon building's
			// remaining capacity is below the next unit's Space.
			if (unit_cur == -1) break;

			BaseTable.NrUnitInfo ui = NrTSingleton<global::BaseTable.TableUnitInfo>.Instance.Get(unit_cur, (global::BaseTable.NrUnitInfoType)0);

			//캐파확인 + 오브젝트생성
			if (cp.GetRemainedCapacity() < ui.Space)
			{
				break;
			}
			CTerritoryUnit cu = new CTerritoryUnit(unit_cur);
			CTerritoryUnitGroup.CreateUnitObject(cu, camp);

			//남은수량 동기화
			for (int i = 0; i < al.Count; i++)
			{
				if (al[i].i32UnitKind == unit_cur)
				{
					al[i].i32UnitCount--;
					if (al[i].i32UnitCount <= 0) al.RemoveAt(i);
					break;
				}
			}
		}

	}


	public Dictionary<int, CTerritoryUnitGroup>.ValueCollection GetUnitList()
	{
		return UnitList.Values;
	}

	public Int16 GetMapUniq()
	{
		return MapUniq;
	}

	// 특정 건물이 생산 할 수 있는 자원이 얼마인지 계산합니다.
	public float GetResourceAmount( CTerritoryBuilding building )
	{
		// Splits the stored rice (for "warehouse") or wood (for "lumber_depot") across all
		// buildings of this kind. Other codes, or a zero total, give 0.
		BaseTable.NrBuildingInfo buildinginfo = NrTSingleton<global::BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, (global::BaseTable.NrBuildingInfoType)0);
		if (buildinginfo == null) return 0;

		Int64 total = 0;

		if( buildinginfo.Code == "warehouse" )
		{
			total = Info.i32Rice;
		}
		else if( buildinginfo.Code == "lumber_depot" )
		{
			total = Info.i32Tree;
		}

		if (total == 0) return 0;

		List<CTerritoryBuilding> buildings = GetBuildings(building.kind);
		if (buildings == null) return 0;

		buildings.Sort(_sort_building_level);


		// Lowest levels are filled first. Example: 1000 rice and three warehouses with capacities
		// 200, 500 and 800. The first gets 1000/3=333, capped to 200, leaving 800. The second gets
		// 800/2=400, leaving 400. The third gets 400/1=400. Integer division drops remainders.
		while( Convert.ToBoolean(buildings.Count) )
		{
			Int64 amount = total / buildings.Count;
			CTerritoryBuilding bd = buildings[0];
			
			BaseTable.NrBuildingInfo capacity = NrTSingleton<global::BaseTable.TableBuildingInfo>.Instance.Get(bd.kind, bd.level, (global::BaseTable.NrBuildingInfoType)0);
			
			if( capacity.CapacityResource < amount )
				amount = capacity.CapacityResource;

			total -= amount;
			buildings.Remove(bd); 

			if (bd == building)
				return amount;
		}

		return 0;
	}

	// 레벨 낮은 건물 부터 자원을 최대 용량 만큼 채웁니다.
	private int _sort_building_level(CTerritoryBuilding _bd1, CTerritoryBuilding _bd2)
	{
		// Sorts ascending by level; equal levels compare as 0.
		return _bd1.level - _bd2.level;
	}

	public int GetMaxResource(GameDef.eResourceType type)
	{
		int sum = 0;
		int kind = -1;

		// Both food types map to warehouses and both wood types to lumber depots. Any other type
		// gives 0.
		switch( type )
		{
			case GameDef.eResourceType.TYPE_FOOD:
			case GameDef.eResourceType.NEW_FOOD:
				kind = (int)GameDef.eBUILDING_ID.WAREHOUSE;
				break;
			case GameDef.eResourceType.TYPE_WOOD:
			case GameDef.eResourceType.NEW_WOOD:
				kind = (int)GameDef.eBUILDING_ID.LUMBER_DEPOT;
				break;
			default:
				return 0;
		}

		// Buildings under construction are left out of the capacity sum.
		List<CTerritoryBuilding> buildings = GetBuildings(kind, true, false, false);
		if (buildings == null) return 0;
		
		foreach( CTerritoryBuilding building in buildings )
		{
			BaseTable.NrBuildingInfo capacity = NrTSingleton<global::BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, (global::BaseTable.NrBuildingInfoType)0);
			sum += capacity.CapacityResource; 
		}

		return sum;
	}

	public int GetMaxResourceStorage(int BuildKind)
	{
		int iRet = 0;

		// Unlike GetMaxResource, this matches on the table row's Kind, counts buildings in every
		// state, and skips buildings without a row.
		foreach( CTerritoryBuilding building in BuildingList.Values )
		{
			BaseTable.NrBuildingInfo capacity = NrTSingleton<global::BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, (global::BaseTable.NrBuildingInfoType)0);
			if(capacity != null && capacity.Kind == BuildKind)
				iRet += capacity.CapacityResource; 
		}

		return iRet;
	}

	public int GetTotalUnitCapacity()
	{
		int CapTotal = 0;

		foreach(CTerritoryUnitGroup group in UnitList.Values)
		{
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<global::BaseTable.TableUnitInfo>.Instance.Get(group.kind, (global::BaseTable.NrUnitInfoType)0);
			if (unitInfo != null)
			{
				// Space taken rather than capacity available: 10 units of Space 2 add 20. Kinds
				// without a table row add nothing.
				CapTotal += group.Count * unitInfo.Space;
			}
		}

		return CapTotal;
	}

	// 영토의 군사 총 용량을 구합니다. 업그레이드 인포의 용량 기준.
	public Int64 GetMaxSoldier()
	{
		Int64 sum = 0;

		// Sums the level-based soldier capacity of barracks, leaving out those under construction.
		List<CTerritoryBuilding> buildings = GetBuildings((int)GameDef.eBUILDING_ID.BARRACK, true, false, false);
		if (buildings == null) return 0;
		
		foreach( CTerritoryBuilding building in buildings )
		{
			BaseTable.NrBuildingInfo capacity = NrTSingleton<global::BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, (global::BaseTable.NrBuildingInfoType)0);
			sum += capacity.CapacitySoldier; 
		}

		return sum;
	}

	//궁전 레벨합계
	public int GetPalaceLevel()
	{
		int sum = 0;

		// Adds up the levels of palaces that are not under construction, so two palaces at levels
		// 3 and 4 give 7.
		List<CTerritoryBuilding> buildings = GetBuildings((int)GameDef.eBUILDING_ID.PALACE, true, false, false);
		if (buildings == null) return 0;
					
		foreach( CTerritoryBuilding building in buildings )
		{
			sum += building.level;
		}

		return sum;
	}



	//협공경로계산용
	public void SetCampUnitPlan(Dictionary<Int64, List<CampUnitData>> _campunitdatas, Dictionary<Int64, CampGeneralData> _campgeneralinfo)
	{
		// Stores the references as given; call this before CreateAllUnitObject, or the deployer
		// receives nulls.
		campunitdatas = _campunitdatas;
		campgeneralinfo = _campgeneralinfo;
	}

	public void AddBeaconUnitInfo(Int64 BeaconID, PROTOCOL.COMMON.BEACON_UNIT_INFO info)
	{
		// Keeps the first record for a beacon ID and ignores later ones.
		if(!BeaconUnitList.ContainsKey(BeaconID))
			BeaconUnitList.Add(BeaconID, info);
	}
	public void DestroyBeaconInfo()
	{
		// Does nothing without a beacon building. It destroys each unit object in its camp and
		// then clears the camp data, while BeaconUnitList keeps its records.
		CTerritoryBuilding building = GetBuilding((int)GameDef.eBUILDING_ID.BEACON);//20121219 뉴거점
		if(building == null)	return;
		
		CTerritoryCampData camp = building.GetCampData();
		for(int idx = 0;idx < camp.units.Count; idx++)
		{
			CTerritoryUnit unit = camp.units[idx];					
			unit.Destroy();
		}
		
		building.GetCampData().Clear();
	}

}

/*
 * Keeps a territory's unit counts topped up to a target list by automatically reserving unit
 * training. Once per second, while active and in auto mode, Update first works out each kind's
 * shortfall: the target count minus units owned and units already in training. It then spreads
 * that shortfall over the eligible training buildings, taking the building that will be free
 * soonest first, and limits each batch by the soldier cap, the building's free space, rice and
 * horses. Finally it sends one training-start packet per building that got work. Auto mode turns
 * itself off once nothing is missing or nothing can be reserved.
 */
using UnityEngine;
using System.Collections.Generic;

class AutoUnitMakeManager : NrTSingleton<AutoUnitMakeManager>
{
	/// <summary>
	/// One kind-and-count pair, used for the target list, the shortfall list and the per-building
	/// reservations. In the pool, kind 0 marks a free slot.
	/// </summary>
	public class UnitObject
	{
		public int kind;	// 유닛 종류
		public int num;		// 유닛 숫자
		public UnitObject(int _kind, int _num)
		{
			kind = _kind;
			num = _num;
		}
	}

	/// <summary>
	/// Pairs a building with the training time this pass has already queued on it. The sort adds
	/// this to the building's own remaining work time.
	/// </summary>
	public class ReserveTrainingUnitBuilding
	{
		public CTerritoryBuilding building = null;
		public long reservedTrainingTime = 0;	// 예약한 유닛생산 시간
	}

	private List<int> trainigBuildingKinds = new List<int>(); // 유닛을 생산하는 건물 종류: 병영, 마방, 신전, 특수
	/// <summary>
	/// Must be set through set_unit_objects before Update runs with activity and auto mode on,
	/// because calc_insufficient_units reads it directly.
	/// </summary>
	private List<UnitObject> unit_objects = null;	// 생산하려는 유닛 종류와 개수
	/// <summary>
	/// Update clears this itself when no shortfall remains or no building can take a reservation,
	/// so one pass can end auto mode.
	/// </summary>
	private bool auto_make = false;

	private bool activity = false;
	/// <summary>
	/// Time.time of the last Update pass that got past the one-second throttle.
	/// </summary>
	private float time_update = 0;
	
	private List<UnitObject> insufficient_units = new List<UnitObject>(100);	// 부족한 유닛종류와 개수
	/// <summary>
	/// Reusable objects for shortfall and reservation entries. All of them are reset at the start
	/// of every shortfall calculation.
	/// </summary>
	private	UnitObject[] unitobjects_pool = new UnitObject[100];
	/// <summary>
	/// These two maps are rebuilt on each reservation pass. They hold the units and the total space
	/// reserved per building, and they feed both the capacity limits and the outgoing packets.
	/// </summary>
	private Dictionary<CTerritoryBuilding, List<UnitObject>> local_reserve_units = new Dictionary<CTerritoryBuilding, List<UnitObject>>(100);	// 건물에 예약하려는 유닛
	private Dictionary<CTerritoryBuilding, int> local_reserve_units_capacity = new Dictionary<CTerritoryBuilding, int>(100);	// 건물에 예약하려는 유닛

	private AutoUnitMakeManager()
	{
		trainigBuildingKinds.Add(10);
		trainigBuildingKinds.Add(12);
		trainigBuildingKinds.Add(13);
		trainigBuildingKinds.Add(40);

		// Fills every slot so find_empty_unitobjects never meets a null entry.
		for(int i = 0; i < unitobjects_pool.Length; ++i)
		{
			unitobjects_pool[i] = new UnitObject(0, 0);
		}
	}

	public bool Initialize()
	{
		return true;
	}

	public void Finalize()
	{
		unit_objects = null;
		auto_make = false;
	}

	public void set_activity(bool _activity)
	{
		activity = _activity;
		// Restarting the throttle here means the first pass runs about one second after
		// activation.
		time_update = Time.time;
	}

	public void set_unit_objects(List<UnitObject> _unit_objects)
	{
		unit_objects = _unit_objects;
	}

	public void set_auto_make(bool _auto_make)
	{
		auto_make = _auto_make;
	}


	private void clear_unitobjects_pool()
	{
		for(int i = 0; i < unitobjects_pool.Length; ++i)
		{
			unitobjects_pool[i].kind = 0;
			unitobjects_pool[i].num = 0;
		}
	}

	/// <summary>
	/// Returns the first pool slot whose kind is 0. The caller claims it by writing a non-zero
	/// kind. When all 100 slots are taken, it returns a fresh object outside the pool.
	/// </summary>
	private UnitObject find_empty_unitobjects()
	{
		for(int i = 0; i < unitobjects_pool.Length; ++i)
		{
			if( unitobjects_pool[i].kind == 0 )
				return unitobjects_pool[i];
		}
		return new UnitObject(0, 0);
	}

	// Update is called once per frame
	public void Update ()
	{
		// Throttles the work to at most one pass per second of Time.time.
		if (time_update + 1.0f > Time.time)
			return;
		time_update = Time.time;

		if (!activity)
			return;

		if( !auto_make )
			return;

		List<CTerritoryBuilding> unit_makeable_buildings = NrTSingleton<CTerritory>.Instance.GetBuildings(trainigBuildingKinds, true, true, true);
		// A fresh shortfall is computed every pass, so units finished or started since the last
		// pass are counted again.
		calc_insufficient_units(unit_makeable_buildings);
		if (insufficient_units.Count <= 0)
			auto_make = false;
		else
			reserve_insufficient_units(unit_makeable_buildings);
	}

	/// <summary>
	/// Rebuilds insufficient_units from scratch. Kinds whose owned plus in-training count already
	/// meets the target are left out.
	/// </summary>
	private void calc_insufficient_units(List<CTerritoryBuilding> trainingBuildings)
	{
		insufficient_units.Clear();
		clear_unitobjects_pool();
		// 부족한 유닛 계산
		for( int i = 0; i < unit_objects.Count; ++i )
		{
			UnitObject unit_obj = unit_objects[i];
			int main_kind_cnt = NrTSingleton<CTerritory>.Instance.GetUnitCount(unit_obj.kind);	// 보유하고 있는 유닛 수
			int temp_kind_cnt = GetTrainingUnitNum(trainingBuildings, unit_obj.kind);			// 생산중인 유닛 수
			
			// 전부 충족 시켰으면 Pass
			if( main_kind_cnt + temp_kind_cnt  >= unit_obj.num )
				continue;

			// 부족한 유닛 추가
			UnitObject insufficient_unit = find_empty_unitobjects();
			insufficient_unit.kind = unit_obj.kind;
			// Example: a target of 10, with 4 owned and 3 in training, gives a shortfall of 3.
			insufficient_unit.num = unit_obj.num - (main_kind_cnt + temp_kind_cnt);
			insufficient_units.Add(insufficient_unit);
		}
	}

	/// <summary>
	/// Adds up the units of one kind queued across all given buildings. Buildings without a
	/// training worker add nothing.
	/// </summary>
	private int GetTrainingUnitNum(List<CTerritoryBuilding> trainingBuildings, int unitKind)
	{
		int trainingNum = 0;
		for (int i = 0; i < trainingBuildings.Count; ++i)
		{
			CTerritoryBuilding building = trainingBuildings[i];
			TerritoryUnitTrainingWorker worker = building.getUnitTrainingWorker();
			if (null == worker)
				continue;

			trainingNum += worker.GetTrainingUnitNum(unitKind);
		}

		return trainingNum;
	}

	/// <summary>
	/// Comparer for List.Sort that puts the building with the smallest remaining work time plus
	/// reserved time first.
	/// </summary>
	private int _sort_buildings_by_finishTrainingTime(ReserveTrainingUnitBuilding building1, ReserveTrainingUnitBuilding building2)
	{
		// 건물 c1, c2을  ‘생산 잔여시간 + 예약한 유닛생산 시간’ 으로정렬
		long b1_finishTime = building1.building.GetWorkRemainTime() + building1.reservedTrainingTime;
		long b2_finishTime = building2.building.GetWorkRemainTime() + building2.reservedTrainingTime;
		return (int)b1_finishTime - (int)b2_finishTime;
	}

	/// <summary>
	/// Adds up the space reserved in this pass on every building whose soldier type matches.
	/// </summary>
	private int get_all_reserve_units_capacity(Dictionary<CTerritoryBuilding, int> reserve_units_capacity, GameDef.eSOLIDER_TYPE soldier_type)
	{
		int capacity = 0;
		foreach( KeyValuePair<CTerritoryBuilding, int> key_and_val in reserve_units_capacity )
		{
			CTerritoryBuilding building = key_and_val.Key;
			int space = key_and_val.Value;

			if( BaseTable.TableBuildingInfo.get_soldier_type(building.kind) != soldier_type)
				continue;

			capacity += space;
		}
		return capacity;
	}

	private int get_building_reserve_units_capacity(Dictionary<CTerritoryBuilding, int> reserve_units_capacity, CTerritoryBuilding building)
	{
		// A building with no reservation in this pass counts as 0.
		return reserve_units_capacity.ContainsKey(building) ? reserve_units_capacity[building] : 0;
	}

	/// <summary>
	/// Walks each shortfall entry and fills it building by building until it is met or no building
	/// can take more. Rice, horses and building space are used up as it goes, so later kinds see
	/// what earlier kinds left.
	/// </summary>
	private void reserve_insufficient_units(List<CTerritoryBuilding> unit_makeable_buildings)
	{
		local_reserve_units.Clear();
		local_reserve_units_capacity.Clear();
		// 생산 예약한 건물 저장	0 building	1 reservedTrainingTime
		List<ReserveTrainingUnitBuilding> reservedTrainingBuildings = new List<ReserveTrainingUnitBuilding>();
		// 기존 유닛의 생산시간설정
		for(int i=0; i<unit_makeable_buildings.Count; ++i)
		{
			var buliding = new ReserveTrainingUnitBuilding();
			buliding.building = unit_makeable_buildings[i];
			buliding.reservedTrainingTime = 0;
			reservedTrainingBuildings.Add(buliding);
		}

		// Local budgets only. They are reduced for each reservation so that later batches cannot
		// spend the same rice or horses.
		long rice = NrTSingleton<CTerritory>.Instance.GetRice();	// 성채 쌀
		int horse = NrTSingleton<CTerritory>.Instance.get_horse_num();	// 성채 말

		// 모든 부족한 유닛 예약
		for (int i = 0; i < insufficient_units.Count; ++i)
		{
			// 부족한유닛의 훈련 건물의 잔여유닛 생산시간, 훈련대기 시간, 병관정보 추가, 훈련시간 설정
			UnitObject insufficient_unit_info = insufficient_units[i];
			// Unit stats are looked up at the highest level the territory owns for that kind.
			int insufficient_unit_level = NrTSingleton<CTerritory>.Instance.GetUnitLevel(insufficient_unit_info.kind);	// 보유하고 있는 유닛중 가장 높은 레벨
			var unit_data = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(insufficient_unit_info.kind, insufficient_unit_level);

			int require_builing_kind = 0, require_building_level = 0;
			NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetTrainingBuild(insufficient_unit_info.kind, ref require_builing_kind, ref require_building_level);	// 유닛 확보하기 위한 건물조건 가져오기

			// c1, c2을  ‘생산 잔여시간 + 예약한 유닛생산 시간’ 으로정렬
			reservedTrainingBuildings.Sort(_sort_buildings_by_finishTrainingTime);

			// The list is sorted again before each kind. A building that just got work moves back,
			// because its reservedTrainingTime has grown.
			for(int j = 0; j < reservedTrainingBuildings.Count; ++j)
			{
				var reserved_building = reservedTrainingBuildings[j];
				CTerritoryBuilding building = reservedTrainingBuildings[j].building;
				// Only buildings of the required kind and at or above the required level can train
				// this unit.
				if( building.kind != require_builing_kind )		// 생산 건물을 갖고 있지 않으면
					continue;

				if (building.level < require_building_level)	// 유닛을 생산할 수 없는 건물
					continue;

				GameDef.eSOLIDER_TYPE building_soltype = BaseTable.TableBuildingInfo.get_soldier_type(building.kind);	// 건물에 해당하는 유닛 병과
				// The server-side training load for the soldier type plus what this pass has
				// already reserved for that type.
				int limit_capacity = NrTSingleton<CTerritory>.Instance.GetAllTrainingUnitCapacity(building_soltype) + get_all_reserve_units_capacity(local_reserve_units_capacity, building_soltype);	// 예약한 유닛 + 훈련중인 유닛의 최대 한도치
				int unit_capacity = building.GetTrainigUnitCapacity() + get_building_reserve_units_capacity(local_reserve_units_capacity, building);
				// Free room under the soldier cap, in space units. It is divided by
				// unit_data.Space below to give a unit count.
				long can_trainging_capacity = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(building_soltype) - (limit_capacity + NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(building_soltype));	// 주둔병력 - (예약한 유닛 + 훈련중인 유닛 + 보유하고 있는 유닛)
				long remain_trainging_capacity = building.GetCapacitySol() - unit_capacity;	// 해당 건물에서 생산할 수 있는 공간
				int insufficient_unit_num = insufficient_unit_info.num;	// 예약하려는 수치
				int can_training_capacity = (int)(can_trainging_capacity / unit_data.Space);	// 자리가 남아 있는 최대 생산치
				int can_trainging_remain = (int)(remain_trainging_capacity / unit_data.Space);	// 건물에 자리가 남아 있는 최대 생산치
				int can_trainging_rice = (int)(rice / unit_data.MakeCostRice);	// 가능한 쌀의 최대 생산치
				// A unit that needs no horses gets its own shortfall as the limit here, so horses
				// never restrict it.
				int can_trainging_horse = unit_data.useHorse > 0 ? (int)(horse / unit_data.useHorse) : insufficient_unit_num;	// 개수 제한이 없을 경우에만 건너띔
				int reserve_num = insufficient_unit_num;	// 예약될 유닛 개수
				// Example: a shortfall of 5, cap room of 40 with space 10 giving 4, building room
				// of 30 giving 3, and rice for 5 results in 3 reserved. The remaining 2 go to the
				// next building.
				reserve_num = Mathf.Min(reserve_num, can_training_capacity);
				reserve_num = Mathf.Min(reserve_num, can_trainging_remain);
				reserve_num = Mathf.Min(reserve_num, can_trainging_rice);
				reserve_num = Mathf.Min(reserve_num, can_trainging_horse);

				if( reserve_num <= 0 )
					continue;

				if (false == local_reserve_units.ContainsKey(building))
					local_reserve_units.Add(building, new List<UnitObject>());

				if (false == local_reserve_units_capacity.ContainsKey(building))
					local_reserve_units_capacity.Add(building, 0);

				// 건물에 예약한 유닛 리스트에 추가(기존 리스트에 있는 유닛이면 그 뒤에 예약 수 증가)
				List<UnitObject> unit_datas = local_reserve_units[building];
				bool new_list = true;
				// If the kind is already reserved on this building in this pass, its count is
				// raised instead of adding a second entry.
				for( int k = 0; k < unit_datas.Count; ++k )
				{
					if( unit_datas[k].kind != insufficient_unit_info.kind )
						continue;

					unit_datas[k].num += reserve_num;
					new_list = false;
					break;
				}
				
				// 건물에 예약한 유닛 리스트 추가
				if( new_list ) 
				{
					UnitObject reserve_unit = find_empty_unitobjects();
					reserve_unit.kind = insufficient_unit_info.kind;
					reserve_unit.num = reserve_num;
					unit_datas.Add(reserve_unit);
				}
					
				local_reserve_units_capacity[building] += (unit_data.Space * reserve_num);

				// Pushes this building later in the next sort by the added training time.
				reserved_building.reservedTrainingTime += (unit_data.MakeTime * reserve_num);
				rice -= (unit_data.MakeCostRice * reserve_num);
				horse -= (unit_data.useHorse * reserve_num);

				// The shortfall entry itself is reduced, so insufficient_units ends the pass
				// holding whatever could not be placed.
				insufficient_unit_info.num -= reserve_num;
				if( insufficient_unit_info.num <= 0 )
					break;		// 이 유닛의 예약을 끝냈으니 다음 유닛으로 넘어감
			}
		}

		// Packets are sent only when at least one building got a reservation.
		if (local_reserve_units.Count > 0)
			send_packets_reserve_unit(local_reserve_units);		// 유닛생산 예약
		else
			auto_make = false;									// 생산할 곳이 없어 오토를 그만두음
	}

	public bool get_auto_make()
	{
		return auto_make;
	}

	public bool is_unitobjects_emtpy()
	{
		return unit_objects == null || unit_objects.Count == 0;
	}

	/// <summary>
	/// Also refreshes insufficient_units as a side effect. Update recomputes it anyway on its next
	/// pass.
	/// </summary>
	public bool able_begin_automake()
	{
		if( is_unitobjects_emtpy() )
			return false;

		List<CTerritoryBuilding> unit_makeable_buildings = NrTSingleton<CTerritory>.Instance.GetBuildings(trainigBuildingKinds, true, true, true);
		calc_insufficient_units(unit_makeable_buildings);
		return insufficient_units.Count > 0;
	}

	/// <summary>
	/// Each packet carries the building's complete training queue, not just the new units. Existing
	/// entries come first in their current order, with matching reserved counts merged into them,
	/// and new kinds are appended after.
	/// </summary>
	private void send_packets_reserve_unit(Dictionary<CTerritoryBuilding, List<UnitObject>> reserve_units)
	{
		foreach( KeyValuePair<CTerritoryBuilding, List<UnitObject>> key_and_val in reserve_units )
		{
			var building = key_and_val.Key;
			var reserving_unitinfos = key_and_val.Value;
			var oldTrainingUnitInfo = building.getUnitTrainingWorker().getUnitTrainingDatas();

			PROTOCOL.GAME.GS_UNIT_TRAINING_START_REQ packet = new PROTOCOL.GAME.GS_UNIT_TRAINING_START_REQ();
			packet.buildID = building.IDX;
			int reserve_index = 0;
			foreach( var old_training_unitinfo in oldTrainingUnitInfo )
			{
				int unitnum = old_training_unitinfo.unitNum;
				foreach(var reserving_unitinfo in reserving_unitinfos )
				{
					if( old_training_unitinfo.unitKind != reserving_unitinfo.kind )
						continue;

					unitnum += reserving_unitinfo.num;
					// Removing the merged entry keeps it out of the append loop below. The break
					// right after Remove stops this enumeration before it continues over the
					// changed list.
					reserving_unitinfos.Remove(reserving_unitinfo);
					break;
				}

				packet.unitkind[reserve_index] = old_training_unitinfo.unitKind;
				packet.unitnum[reserve_index] = unitnum;
				reserve_index += 1;
			}

			foreach( var reserving_unitinfo in reserving_unitinfos )
			{
				packet.unitkind[reserve_index] = reserving_unitinfo.kind;
				packet.unitnum[reserve_index] = reserving_unitinfo.num;
				reserve_index += 1;
			}
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_START_REQ, packet);
		}
	}

	/// <summary>
	/// Sends the owned count of each unit kind to the server, up to the packet's array length.
	/// Kinds with no table entry, or with no training-building level requirement at all, are left
	/// out.
	/// </summary>
	public void send_packet_auto_make_unit_info_set()
	{
		PROTOCOL.GAME.GS_AUTO_MAKE_UNIT_INFO_SET_REQ packet = new PROTOCOL.GAME.GS_AUTO_MAKE_UNIT_INFO_SET_REQ();
		int arrMaxCnt = packet.unitkind.Length;

		int idx = 0;

		var userUnit = NrTSingleton<CTerritory>.Instance.GetUnitList();	// 병사정보
		foreach(var unit in userUnit)
		{
			if( idx >= arrMaxCnt )
				break;

			var unitInfoData = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit.kind);
			if(unitInfoData == null)	// 병사 정보가 없는 정보는 전송하지 않음
				continue;
			
			if( unitInfoData.RequireSoldierMakeLevel == 0 && unitInfoData.RequireHorseHouseMakeLevel == 0 && unitInfoData.RequireTempleLevel == 0 && unitInfoData.RequireSpecialMakeLevel == 0)		// 병사가 이니면 전송하지 않음
				continue;

			packet.unitkind[idx] = unit.kind;
			packet.unitnum[idx] = unit.Count;
			++idx;
		}

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_AUTO_MAKE_UNIT_INFO_SET_REQ, packet);
	}
}

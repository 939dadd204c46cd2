/*
 * Keeps one side's state for a battle: its live units, the per-kind reserve, quest and beacon unit
 * counts, level overrides, battle items and the end-of-battle timer. Unit AI calls FindEnemy,
 * FindHealingTarget and FindDeceiveTarget on the opposing or own ally to pick targets. The Do*
 * methods then apply trap, caltrop, stun, deceive or heal effects through the BattleRoom
 * singleton. Update starts and stops a timer that CheckEndBattle reads, so Update must run each
 * frame for the timed end to fire. SetCampUnitDatas must come before CreateDefenseUnitDeployer,
 * and that before the GetOneReserved* deployer queries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Protocol = PROTOCOL;
using BaseTable;
using ValtaNix;
using static GameDef;
using Teldetec.Framework.Stage;

public class BattleAlly
{
	public enum ePlayer {
		ME,
		ENEMY
	}
	/// <summary>
	/// Pairs a heal candidate with whether it is the unit the healer follows, so
	/// _sort_healing_target can move that unit to the front.
	/// </summary>
	public class BattleUnitHealSortInfo
	{
		public BattleUnit unit;
		public bool isfollowingunit;

		public BattleUnitHealSortInfo(BattleUnit _unit, bool _isfollowingunit)
		{
			this.unit = _unit;
			this.isfollowingunit = _isfollowingunit;
		}
	}

	class sortdata_reservedunitdeploy
	{
		public int kind;
		public int count;

		public sortdata_reservedunitdeploy(int _kind, int _count)
		{
			kind = _kind;
			count = _count;
		}
	}

	/// <summary>
	/// Seconds, measured with Time.time, between the timer starting and CheckEndBattle reporting
	/// the end.
	/// </summary>
	private const float TIMETOENDBATTLE=30f;
	/// <summary>
	/// Seconds after the timer starts at which the two warning messages are shown, once per timer
	/// run.
	/// </summary>
	private const float TIMETOWARNEDENDBATTLE=20f;

	ePlayer player;
	Dictionary<long, List<CampUnitData>>	CampUnitDatas;
	Dictionary<long, CampGeneralData> campgeneralinfo;
	List<BattleUnit>	UnitList =  new List<BattleUnit>();
	Dictionary<int, BattleUnit> UnitDictionary = new Dictionary<int, BattleUnit>();

	/// <summary>
	/// Kind to remaining reserve count. GetReservedUnit, GetReservedUnitList and
	/// CreateDefenseUnitDeployer hand out this same instance, so changes made through them show up
	/// here.
	/// </summary>
	Dictionary<int, int>	ReserveUnitCount = new Dictionary<int, int>();				// 예비유닛 편성관련
	Dictionary<int, int>	LevelByKind = new Dictionary<int, int>();				// 유닛블럭 업그레이드

	Dictionary<int, int>	QuestReserveUnitCount = new Dictionary<int, int>();			// 퀘스트 유닛
	List<Protocol.COMMON.BEACON_UNIT_INFO> ReservedBeaconUnit = new List<Protocol.COMMON.BEACON_UNIT_INFO>();			// 비콘 유닛 편성관련

	int fixedFrameNum = 0;

	/// <summary>
	/// Raised only by DelReservedUnit and AddDeployUnitCount, and not reset by Clear.
	/// </summary>
	Dictionary<int, int>	DeployUnitCount = new Dictionary<int, int>();				// 배치된 유닛갯수

	List<BattleItem> Items = new List<BattleItem>();

	List<BattleItem> QuestItems = new List<BattleItem>();
	
	/// <summary>
	/// Time.time when the end check began, or 0 when no check is running; CheckEndBattle treats 0
	/// as "not ending".
	/// </summary>
	float	timecheck_endbattle;
	bool	warning_endbattle;
	
	CampUnitDeployer campunitdeployer;
	BeaconUnitDeployer beaconunitdeployer;
	
	public BattleAlly(BattleRoom.eAlly _ally)
	{
	}
	
	public void Initialize(ePlayer  _player)
	{
		player = _player;
	}
	
	public ePlayer GetPlayer()
	{
		return player;
	}
	
	/// <summary>
	/// Returns 0 for kinds never deployed, not -1 as the reserve getters do.
	/// </summary>
	public int GetDeployUnitCount(int UnitKind)
	{
		if (!DeployUnitCount.ContainsKey(UnitKind))
		{
			return 0;
		}

		return DeployUnitCount[UnitKind];
	}
	
	public int Count
	{
		get
		{
			return UnitList.Count;
		}
	}
	
	public void ShowGoldBox(bool bshow)
	{
		BattleUnit boxunit = GetUnitFromKind(3001);	// 금광상자
		if (null != boxunit)
		{
			boxunit.Show(bshow);
		}
	}
	
	/// <summary>
	/// The unit is appended to UnitList even when its id is already keyed; the dictionary then
	/// keeps the first unit with that id, so GetUnit and the list can disagree.
	/// </summary>
	public void AddUnit(BattleUnit obj)
	{
		UnitList.Add(obj);
		if (UnitDictionary.ContainsKey((int)obj.id))
		{
			return;
		}
		UnitDictionary.Add((int)obj.id, obj);
	}
	
	/// <summary>
	/// Returns false when the kind was never reserved or is used up; unlike DelReservedUnit it does
	/// not add to the deploy count.
	/// </summary>
	public bool DelQuestReservedUnit(int kind)
	{
		if (!QuestReserveUnitCount.ContainsKey(kind))
		{
			return false;
		}
		
		if (QuestReserveUnitCount[kind] == 0)
		{
			return false;
		}
		QuestReserveUnitCount[kind]--;
		
		return true;
	}

	/// <summary>
	/// Takes one unit of the kind out of reserve and records it as deployed; for example a reserve
	/// of 2 becomes 1 and DeployUnitCount goes up by 1.
	/// </summary>
	public bool DelReservedUnit(int kind)
	{
		if (!ReserveUnitCount.ContainsKey(kind))
		{
			return false;
		}

		if (ReserveUnitCount[kind] == 0)
		{
			return false;
		}

		ReserveUnitCount[kind]--;
		AddDeployUnitCount(kind);

		return true;
	}

	public void AddDeployUnitCount(int kind)
	{
		if (!DeployUnitCount.ContainsKey(kind))
		{
			DeployUnitCount.Add(kind, 0);
		}

		DeployUnitCount[kind]++;
	}

	/// <summary>
	/// -1 means the kind was never reserved, while 0 means it was reserved and is used up.
	/// </summary>
	public int GetReservedUnitCount(int kind)
	{
		if (!ReserveUnitCount.ContainsKey(kind))
		{
			return -1;
		}
		
		return ReserveUnitCount[kind];
	}

	public Dictionary<int, int> GetReservedUnit()
	{
		return ReserveUnitCount;
	}

	public int	GetReservedUnitCount()
	{
		int count=0;
		foreach(int c in ReserveUnitCount.Values)
		{
			count+=c;
		}
		return count;
	}
	
	public int GetUnitCount()
	{
		return UnitList.Count;
	}
	
	/// <summary>
	/// Ends every unit's battle state before dropping it. Deploy counts, levels, items and the end
	/// timer stay as they are.
	/// </summary>
	public void Clear()
	{
		foreach(BattleUnit unit in UnitList)
		{
			unit.SetEndBattle();
		}
		UnitList.Clear();
		UnitDictionary.Clear();
		
		ReserveUnitCount.Clear();
		
		QuestReserveUnitCount.Clear();
		ReservedBeaconUnit.Clear();
	}

	/// <summary>
	/// In drop-unit, non-quest battles the end timer runs while this side has no units and no
	/// spells left. Spells count only when this is the Offense ally. A new unit or spell stops the
	/// timer, and running out again restarts it from zero.
	/// </summary>
	public void Update()
	{
		if (NrTSingleton<BattleRoom>.Instance.IsDropUnit && !NrTSingleton<BattleRoom>.Instance.IsQuest)
        {
            int nSpell = (this.Equals(NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense)))
                ? NrTSingleton<SpellManager>.Instance.GetSpellNum() : 0;
			if (timecheck_endbattle==0f)
            {
				if (UnitList.Count <= 0 && nSpell <= 0)
                {
					startcheckendbattle();
                }
            }
			else
            {
				if (UnitList.Count > 0 || nSpell > 0)
                {
					stopcheckendbattle();
                }
            }
        }
	}
	
	/// <summary>
	/// Picks the best target among this ally's units for obj by scoring each survivor. The score is
	/// priority minus ten times the 3D distance, and the highest score wins. For example, priority
	/// 1000 at distance 5 scores 950, while priority 1200 at distance 20 scores 1000 and is chosen.
	/// Returns null for units that cannot attack or move, for NonAttack units, or when obj is off
	/// the map.
	/// </summary>
	public BattleUnit FindEnemy(BattleUnit obj, MapCell.eCELLATB serachATB)
	{
		if (obj.AttackPower == 0 && obj.MoveSpeed == 0)
		{
			NDebug.Log("obj.AttackPower == 0 && obj.MoveSpeed == 0 kind = {0}", obj.Kind);
			return null;
		}
		
		if (obj.NonAttack)
		{
			return null;
		}

		double maxDist = double.MinValue;
		double findScore = double.MinValue;
		BattleUnit find = null;
		double dist;
		MapCell curcell = NrTSingleton<TerritoryMap>.Instance.GetCell(obj.CenterPos.x, obj.CenterPos.z);
		if (null == curcell) {
			NDebug.Log("objcell == null");
			return null;
		}
		MapCell targetcell;
		bool bview = true;
		// Units that cannot move search only within their attack range; mobile units search within
		// their sight.
		float serchrange = obj.Sight;
		if ( 0 == obj.MoveSpeed)
			serchrange = obj.AttackRange;

		// 어그로
		BaseTable.NrBattlePriorityInfo bpi = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriorityInfo(obj.Kind, Simulator.SimBattleRoom.eType.PVE);
		Vector3 objpos = obj.CenterPos;
		Vector3 targetpos = new Vector3();

		for (int j=0; j<UnitList.Count; j++)
		{
			BattleUnit targetunit = UnitList[j];
			if (null == targetunit)
				continue;
			if (targetunit.Dead)
				continue;
			if (targetunit.UnitType == GameDef.eUnitType.BUILDING_GOLDMINE || targetunit.UnitType == GameDef.eUnitType.BUILDING_GOLDCREATOR)
				continue;
			if (1023 == targetunit.Kind || 1053 == targetunit.Kind)	// 시선추적 미사일, circle damage
				continue;
			if (0 < targetunit.Info.istrap)
				continue;
			if (objpos.y > 1f && targetunit.Kind == 17)	// 3층날 1층,2층 검색 불가
				continue;
			if (targetunit.Kind == 17 && curcell.IsBattleInsideWithWall()) // 지금 벽 안에 있으면 문은 검색 안하는게 좋겠군...
				continue;

			targetpos = targetunit.CenterPos;
			targetcell = NrTSingleton<TerritoryMap>.Instance.GetCell(targetpos.x, targetpos.z);
				
			// A nonzero serachATB limits the search to targets standing on cells with that
			// attribute; targets off the map are skipped.
			if (serachATB != 0 && (null == targetcell || !targetcell.IsATB(serachATB)))
				continue;

			if (targetunit.Kind == 17 && obj.Kind != 1018 && serachATB > 0 )	// 지정 cell 검색할때는 벽은 고려하지 않는다.(고블린 말고)
				continue;
            if (Scene.CurScene == Scene.Type.BATTLE)
            {
                if ((obj.AttackType == BaseTable.NrUnitInfo.eAttackType.NEARBY || obj.Kind == 1008) && (NrTSingleton<TerritoryMap>.Instance.IsWallInMap() && curcell.IsBattleInsideWithWall() && targetcell.IsBattleOutside()))
                    continue;

                if (obj.Kind == 1009 && targetcell.IsATB(MapCell.eCELLATB.MOAT))
                    continue;
            }
			// bview lets a target beyond search range still be chosen when the unit with id
			// obj.campID, looked up in obj's own ally, has it within its 2D sight.
			bview = false;
			if (obj.campID >= 0)
			{
				BattleAlly offenseAlly = NrTSingleton<BattleRoom>.Instance.GetAlly(obj.Ally);
				BattleUnit wanderer = offenseAlly.GetUnit(obj.campID);
				if (null != wanderer)
				{
					if (NkUtil.Distance2DFromVec3(wanderer.CenterPos, targetpos) <= wanderer.Sight)
					{
						bview = true;
					}
				}
			}

			// Units have priority 1000 when obj's kind has no priority table entry.
			int priorityScore = 1000;
			if (null != bpi)
			{
				priorityScore = bpi.GetPriority(targetunit.Kind);
			}
			// 무조건 패스는 -1
			if (priorityScore < 0)
				continue;

			dist = Vector3.Distance(objpos, targetpos);
                float viewsight = serchrange;
			if (dist > viewsight && bview == false)
					continue;
			
			if (obj.MoveSpeed <= 0 && obj.CanAttack(targetunit) == false)
			{
				continue;
			}
			// Taking 1 off the distance raises kind 1006's score by 10, so it wins ties against
			// equally prioritised units at the same distance.
			if (targetunit.Kind == 1006)
				dist --;
			if (obj.Kind == 1018 && obj.GetAngle() >= 0 && Mathf.Abs(obj.GetAngle(targetunit)) > 5)	// 특정블럭 한개만 공격 + 사거리 안에 넣고 때려야한다.
				continue;
			if (obj.Info.AttackAngle > 0)
			{
				if (Mathf.Abs(obj.GetAngle(targetunit)) > obj.Info.AttackAngle/2)	// 넓이 각도. 중심을 잡고 찍어야한다.
					continue;

				// 원거리 공격이고 트랩이 아닌 문이 아닌 경우
				if (obj.Kind == 999 && targetunit.Kind != 17 && CheckLineInWall(obj.CenterPos, targetunit.CenterPos))
					continue;
			}
			
			// 벽안에 있으면 근접무기는 벽을 향한다. 원거리는 상관없다.
			if (curcell.IsBattleInsideWithWall() || obj.Kind == 1018)
				priorityScore += targetunit.Aggro;

			float score = priorityScore - (float)dist*10f;

			if (score > findScore)
			{
				findScore = score;
				find = targetunit;
			}
		}
		
		// With no target found, the angle is reset to -1, which turns off the angle check above
		// for this kind on the next search.
		if (obj.Kind == 1018 && null == find)
		{
			obj.SetAngle(-1);
		}
		
		return find;
	}
	
	/// <summary>
	/// Walks from Pos1 towards pos2 in horizontal steps of 1 and returns true when the line crosses
	/// a raised cell or a live kind 17 building and then drops to a low cell. For a distance of 5.5
	/// the loop takes five steps before range falls to 0.5. The huge range value is only a flag
	/// that the second check and the final test read.
	/// </summary>
	public bool CheckLineInWall(Vector3 Pos1, Vector3 pos2)
	{
		MapCell mc;
		Vector3 pos,dir;
		bool bf = false;
		bool bbuilding = false;
		pos = Pos1;
		float range = Vector3.Distance(Pos1, pos2);
		dir = pos2 - Pos1;
		dir.y = 0;
		dir = Vector3.Normalize(dir);
		
		// 공격유닛이 장벽을 넘어 타워 공격하지 않도록
		while (range > 1)
		{
			range--;
			pos += dir;
			mc = NrTSingleton<TerritoryMap>.Instance.GetCell(pos.x, pos.z);
			BattleUnit bu = NrTSingleton<BattleRoom>.Instance.GetBuilding(mc.X, mc.Y);
			bbuilding = ((bu != null && bu.Kind == 17 && bu.State < BattleUnit.eState.Dead) ? true : false);
			if (mc.gridCell.height > 2 || bbuilding)
			{
				bf = true;
			}
			else if (bf && mc.gridCell.height < 1f)
			{
				range = 1000000f;
				break;
			}
		}
		// The target's own cell is checked too, so a target standing just behind the raised cells
		// still counts as blocked.
		mc = NrTSingleton<TerritoryMap>.Instance.GetCell(pos2.x, pos2.z);
		if ( bf && mc.gridCell.height < 1)
		{
			range = 1000000f;
		}
		if (range > 100000)
			return true;
		return false;
	}

	public BattleUnit GetUnit(int id)
	{
		BattleUnit unit = null ;
		if (UnitDictionary.TryGetValue(id, out unit))
		{
			return unit;
		}
		return null;
	}
	
	/// <summary>
	/// A unit is added once for each matching entry in unittypes, so repeated types give repeated
	/// units. Unlike the ranged overloads, kind 1023 is not excluded.
	/// </summary>
	public List<BattleUnit> GetUnits(List<eUnitType> unittypes)
	{
		List<BattleUnit> list = new List<BattleUnit>();

		foreach (BattleUnit unit in UnitList)
		{
			if (unit.Dead)
				continue;

			foreach (eUnitType unittype in unittypes)
			{
				if (unit.UnitType == unittype )
				{
					list.Add(unit);
				}
			}
		}
		return list;
	}

	public List<BattleUnit> GetUnits(List<eUnitType> unittypes, Vector3 pos, float range)
	{
		return GetUnits(unittypes, pos.x, pos.z, range);
	}

	/// <summary>
	/// Range is measured in 2D from (x, z) and includes units exactly at range. Dead units and kind
	/// 1023 are left out.
	/// </summary>
	public List<BattleUnit> GetUnits(List<eUnitType> unittypes, float x, float z, float range)
	{
		Vector3 pos = new Vector3(x, 0, z);

		List<BattleUnit> list = new List<BattleUnit>();
		for (int i = 0; i < UnitList.Count; i++)
		{
			BattleUnit unit = UnitList[i];
			if (1023 == unit.Kind)	// circle damage unit
				continue;
			// 죽은넘은 제외
			if (unit.Dead)
				continue;
			
			float dist = NkUtil.Distance2DFromVec3(pos, unit.CenterPos);
			if ( range < dist)
				continue;
			for (int j = 0; j < unittypes.Count; j++)
			{
				eUnitType unittype = unittypes[j];
				if (unit.UnitType != unittype)
				{
					continue;
				}
			
				list.Add(unit);
			}
		}

		return list;
	}

	/// <summary>
	/// Returns the first unit of that kind in list order, dead or alive.
	/// </summary>
	public BattleUnit GetUnitFromKind(int kind)
	{
		foreach(BattleUnit unit in UnitList )
		{
			if (unit.Kind == kind)
			{
				return unit;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Adds to any count already reserved for the kind rather than replacing it.
	/// </summary>
	public void SetReservedUnit(int kind, int count)
	{
		if (ReserveUnitCount.ContainsKey(kind))
			ReserveUnitCount[kind] += count;
        else
			ReserveUnitCount.Add(kind, count);
	}
	
	/// <summary>
	/// Overwrites the level; GetLevelByKind falls back to 1 for kinds never set.
	/// </summary>
	public void SetLevelByKind(int kind, int level)
    {
        if (LevelByKind.ContainsKey(kind))
			LevelByKind[kind] = level;
        else
			LevelByKind.Add(kind, level);
	}

	public void SetQuestReservedUnit(int kind, int count)
	{
		if (QuestReserveUnitCount.ContainsKey(kind))
			QuestReserveUnitCount[kind] += count;
		else
			QuestReserveUnitCount.Add(kind, count);
	}

	public int GetQuestReservedUnitCount(int kind)
	{
		if (!QuestReserveUnitCount.ContainsKey(kind))
		{
			return -1;
		}
        
		return QuestReserveUnitCount[kind];
	}

	public Dictionary<int, int> GetQuestReservedUnit()
	{
		return QuestReserveUnitCount;
	}

	public void AddReservedBeaconUnit(Protocol.COMMON.BEACON_UNIT_INFO info)
	{
		ReservedBeaconUnit.Add(info);
	}

	/// <summary>
	/// Sums the counts of every queued beacon entry, not the number of entries.
	/// </summary>
	public int GetBeaconUnitCount()
	{
		int cnt = 0;

		for (int i = 0; i < ReservedBeaconUnit.Count; i++)
		{
			cnt += ReservedBeaconUnit[i].i32UnitCount;
		}
		
		return cnt;
	}

	// 대기비콘유닛을 꺼낸다.
	public Protocol.COMMON.BEACON_UNIT_INFO PopBeaconUnit()
	{
		if (ReservedBeaconUnit.Count == 0 || ReservedBeaconUnit[0].i32UnitCount == 0)
		{
			return null;
		}

		Protocol.COMMON.BEACON_UNIT_INFO info = new Protocol.COMMON.BEACON_UNIT_INFO();
		info.i64BeaconID = ReservedBeaconUnit[0].i64BeaconID;
		info.i32UnitKind = ReservedBeaconUnit[0].i32UnitKind;
		info.i32UnitLevel = ReservedBeaconUnit[0].i32UnitLevel;

		ReservedBeaconUnit[0].i32UnitCount--;
		if (ReservedBeaconUnit[0].i32UnitCount <= 0)
		{
			ReservedBeaconUnit.RemoveAt(0);
		}

		return info;
	}

	// 지정 종류의 유닛을 대기유닛에서 줄임
	// 대기비콘유닛 종류에 있는 숫자를 줄인다.
	public bool DelReservedBeaconUnit(int kind, ref	Protocol.COMMON.BEACON_UNIT_INFO beacon_unit_info)
	{
		int idx = 0;
		beacon_unit_info = null;

		for (idx = 0; idx < ReservedBeaconUnit.Count; idx++)
		{
			Protocol.COMMON.BEACON_UNIT_INFO beaconunit = ReservedBeaconUnit[idx];
			if (beaconunit.i32UnitKind != kind)
				continue;

			beacon_unit_info = beaconunit;
			break;
		}

		if (null == beacon_unit_info)
			return false;
 
		beacon_unit_info.i32UnitCount--;
		if (beacon_unit_info.i32UnitCount <= 0)
		{
			ReservedBeaconUnit.RemoveAt(idx);
		}
 
		return true;
	}

	public int GetLevelByKind(int kind)
	{
		if (!LevelByKind.ContainsKey(kind))
		{
			return 1;
		}
        
		return LevelByKind[kind];
	}

	public List<BattleUnit> GetList()
	{
		return UnitList;
	}
	
	public Dictionary<int, int> GetReservedUnitList()
	{
		return ReserveUnitCount;
	}

	/// <summary>
	/// Needs CreateDefenseUnitDeployer to have run; before that the deployer field is null.
	/// </summary>
	public int GetOneResevedUnitKind(long campid)
	{
		return campunitdeployer.GetDeployUnit(campid);
	}

	public int GetOneReservedBeaconUnitKind()
	{
		return beaconunitdeployer.GetDeployUnit();
	}

	/// <summary>
	/// Chooses uniformly at random among kinds with a positive reserve whose table type is General.
	/// Returns -1 when there are none.
	/// </summary>
	public int GetOneReservedGeneralKind()
	{
		List<int> reservedlist = new List<int>();

		foreach (KeyValuePair<int, int> reserved in ReserveUnitCount)
		{
			if (reserved.Value <= 0)
				continue;
			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(reserved.Key);
			if (null == info)
				continue;
			if (info.Type != (int)GameDef.eUnitType.General)
				continue;
			reservedlist.Add(reserved.Key);
		}
		if (reservedlist.Count <= 0)
			return -1;
		int rand = UnityEngine.Random.Range(0, reservedlist.Count);
		return reservedlist[rand];
	}
	
	public void CreateBasicAI()
	{
		foreach(BattleUnit unit in UnitList)
		{
			if (unit.Dead) continue;
			unit.CreateAI();
		}
	}

	/// <summary>
	/// Sorts the followed unit before the others and keeps no order among the rest.
	/// </summary>
	int _sort_healing_target(BattleUnitHealSortInfo _unit1, BattleUnitHealSortInfo _unit2)
	{
		if (_unit1.isfollowingunit == true)
			return -1;
		if (_unit2.isfollowingunit == true)
			return 1;

		return 0;
	}

	/// <summary>
	/// Candidates are living General or PC units other than the healer, below full HP and strictly
	/// inside the healer's attack range. The followed unit is chosen if it qualifies; otherwise the
	/// first one left after sorting.
	/// </summary>
	public BattleUnit FindHealingTarget(BattleUnit unit, BattleUnit followingunit)
	{
		List<BattleUnitHealSortInfo> candidatelist = new List<BattleUnitHealSortInfo>();

		foreach (BattleUnit targetunit in UnitList)
		{
			if (targetunit.Dead)
				continue;
			if (unit == targetunit)
				continue;
			if (targetunit.UnitType != eUnitType.General && targetunit.UnitType != eUnitType.PC)
				continue;
			if (targetunit.HP >= targetunit.MaxHP)
				continue;
			if (NkUtil.Distance2DFromVec3(unit.CenterPos, targetunit.CenterPos) >= unit.AttackRange)
				continue;

			bool isfollowingunit = (followingunit == targetunit) ? true : false;
			candidatelist.Add(new BattleUnitHealSortInfo(targetunit, isfollowingunit));
		}

		if (candidatelist.Count == 0)
			return null;

		candidatelist.Sort(_sort_healing_target);

		return candidatelist[0].unit;
	}

	/// <summary>
	/// Returns the first qualifying General in list order, not the nearest.
	/// </summary>
	public BattleUnit FindDeceiveTarget(BattleUnit unit)
	{
		for (int i = 0; i < UnitList.Count; i++)
		{
			BattleUnit targetunit = UnitList[i];
			if (targetunit.Dead)
				continue;
			if (targetunit.UnitType != eUnitType.General)
				continue;
			if (targetunit.Kind == 1023)	// circle damage unit
				continue;
			if (NkUtil.Distance2DFromVec3(unit.CenterPos, targetunit.CenterPos) >= unit.AttackRange)
				continue;

			return targetunit;
		}
		return null;
	}

	/// <summary>
	/// The heal animation on the healer plays only when the target reports it was actually healed;
	/// a healer never heals itself.
	/// </summary>
	public void DoHeal(BattleUnit _unit_heal, BattleUnit _unit_target)
	{
		// 치료 유닛은 치료량을 서버로부터 받아왔는데 이제 그거 안받아도 되지
		int healpower = _unit_heal.AttackPower;

		bool ishealing = false;
		
		List<BattleUnit> targetlist = new List<BattleUnit>();
		targetlist.Add(_unit_target);

		foreach (BattleUnit target in targetlist)
		{
			if (_unit_heal == target) continue;

			if (target.Healed(healpower) == true)
				ishealing = true;
		}
		
		if (ishealing == true)
			_unit_heal.Heal(_unit_target);
	}
	

	/// <summary>
	/// Traps the opposing side's living General and PC units within the trap's attack range, then
	/// removes the trap by killing it.
	/// </summary>
	public void DoTrap(BattleUnit _unit_trap)
	{
		BattleAlly opponent = NrTSingleton<BattleRoom>.Instance.GetAllyOpponent(_unit_trap.Ally);

		List<eUnitType> unittypes;
		List<BattleUnit> targetlist;

		List<eUnitType> templist = new List<eUnitType>();
		templist.Add(eUnitType.General);
		templist.Add(eUnitType.PC);
		unittypes = templist;
			
		targetlist = opponent.GetUnits(unittypes, _unit_trap.CenterPos, _unit_trap.AttackRange);
		foreach (BattleUnit _unit_target in targetlist)
		{
			_unit_target.BeTrapped();
		}

		_unit_trap.Die();
	}
	

	/// <summary>
	/// Damages opposing General and PC units within range using the base attack power from the
	/// caltrop's unit info, then kills the caltrop.
	/// </summary>
	public void DoCaltrop(BattleUnit _unit_caltrop)
	{
		BattleAlly opponent = NrTSingleton<BattleRoom>.Instance.GetAllyOpponent(_unit_caltrop.Ally);

		List<eUnitType> unittypes;
		List<BattleUnit> targetlist;

		List<eUnitType> templist = new List<eUnitType>();
		templist.Add(eUnitType.General);
		templist.Add(eUnitType.PC);
		unittypes = templist;
			
		targetlist = opponent.GetUnits(unittypes, _unit_caltrop.CenterPos, _unit_caltrop.AttackRange);
		foreach (BattleUnit _unit_target in targetlist)
		{
			_unit_target.DamagedByCaltrop((int)_unit_caltrop.Info.AttackPower, _unit_caltrop);
		}

		_unit_caltrop.Die();
	}
	
	/// <summary>
	/// Besides the deceive effect, the target is moved to _unit's ally through BattleRoom.
	/// </summary>
	public void DoDeceive(BattleUnit _unit, BattleUnit _unit_target)
	{
		_unit.Deceive(_unit_target);
		NrTSingleton<BattleRoom>.Instance.ChangeUnitAlly(false, _unit_target, _unit.Ally);
	}

	// hero 해킹유닛이 해킹 유닛 주위 3m 안에 있는 hero 유닛 공격 중지
	public void DoStun(BattleUnit _unit, BattleUnit _unit_target)
	{
		// The 3-unit radius is centred on _unit, not on the target, and covers General and PC
		// units of the target's own ally.
		_unit.Stun(_unit_target);

		BattleAlly opponent = NrTSingleton<BattleRoom>.Instance.GetAlly(_unit_target.Ally);
		List<eUnitType> unittypes;
		List<BattleUnit> targetlist;

		List<eUnitType> templist = new List<eUnitType>();
		templist.Add(eUnitType.General);
		templist.Add(eUnitType.PC);
		unittypes = templist;

		targetlist = opponent.GetUnits(unittypes, _unit.CenterPos, 3f); 

		for (int i = 0; i < targetlist.Count; i++)
		{
			BattleUnit unit = targetlist[i];
			unit.BeStuned();
		}
	}

	/// <summary>
	/// In quest battles the end comes only in the QUEST scene, with no units alive and no reserves
	/// left. Otherwise it is timer based: with the timer started at t=100, t=125 shows the warnings
	/// once and returns false, and t=130 returns true.
	/// </summary>
	public bool CheckEndBattle()
	{
		if (!string.IsNullOrEmpty(NrTSingleton<QuestManager>.Instance.SelectedQuest))
		{
			if (Scene.CurScene != Scene.Type.QUEST)
				return false;
			if (UnitList.Count > 0)
			{
				return false;
			}
			
			int sum = 0;
			foreach (int cnt in ReserveUnitCount.Values)
			{
				sum += cnt;
			}
			if (sum > 0)
			{
				return false;
			}
			return true;
		}
		// 살아있는 유닛이 없고 배치할수 있는 유닛이 없으면
		if (timecheck_endbattle == 0f)
		{
			return false;
		}
		float __time_battleover = Time.time-timecheck_endbattle;
		if (__time_battleover < TIMETOENDBATTLE)
		{
			if (__time_battleover < TIMETOWARNEDENDBATTLE)
				return false;
			if (!warning_endbattle)
			{
				warning_endbattle = true;
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", (int)TEXT_SYSTEM.BATTLE_END_WARN2),
											GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 3000);

				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", (int)TEXT_SYSTEM.BATTLE_END_WARN3),
						GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 3000);
			}
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// List.Remove drops only the first occurrence of the unit.
	/// </summary>
	public void RemoveUnit(BattleUnit _unit)
	{
		UnitList.Remove(_unit);
		UnitDictionary.Remove((int)_unit.id);
	}

	/// <summary>
	/// Appends camps and kind 19 units to the caller's list without clearing it first.
	/// </summary>
	public void GetCampsAndBeacon(List<BattleUnit> buildings)
	{
		for (int i = 0; i < UnitList.Count; i++)
		{
			BattleUnit unit = UnitList[i];

			if (!BaseTable.TableBuildingInfo.IsCamp(unit.Kind) && unit.Kind != 19)
				continue;

			buildings.Add(unit);
		}
	}

	public int GetCampNum()
	{
		int campnum = 0;
		foreach (BattleUnit unit in UnitList)
		{
			if (!BaseTable.TableBuildingInfo.IsCamp(unit.Kind))
				continue;

			campnum++;
		}

		return campnum;
	}
	
	//퀘스트배틀은 stopcheckendbattle은 호출이 안될 것이다.
	private void startcheckendbattle()
	{
		timecheck_endbattle = Time.time;
		warning_endbattle = false;
	}
	private void stopcheckendbattle()
	{
		timecheck_endbattle=0f;
		warning_endbattle=false;
	}

	/// <summary>
	/// Builds deployers from the camps now in UnitList. They are handed the live reserve
	/// dictionary, the beacon queue and the camp data from SetCampUnitDatas, which must be set
	/// beforehand.
	/// </summary>
	public void CreateDefenseUnitDeployer()
	{
		List<CampUnitDeplyer_CampInfo> campinfolist = new List<CampUnitDeplyer_CampInfo>();
		foreach (BattleUnit unit in UnitList)
		{
			if (!BaseTable.TableBuildingInfo.IsCamp(unit.Kind))
				continue;
			campinfolist.Add(new CampUnitDeplyer_CampInfo(unit.IDX, unit.Kind));
		}

		campunitdeployer = new CampUnitDeployer(ReserveUnitCount, campinfolist, CampUnitDatas, campgeneralinfo);
		beaconunitdeployer = new BeaconUnitDeployer(ReservedBeaconUnit);
	}
	
	public void SetCampUnitDatas(Dictionary<long, List<CampUnitData>> _campunitdatas, Dictionary<long, CampGeneralData> _campgeneralinfo)
	{
		CampUnitDatas = _campunitdatas;
		campgeneralinfo = _campgeneralinfo;
	}

	public void SetItems(List<BattleItem> items)
	{
		Items = items;
	}
	
	public List<BattleItem> GetItems()
	{
		return Items;
	}

	/// <summary>
	/// Matches on iteminfo.ITEM_KIND and returns the last match, whereas OnItemUsed matches on
	/// kind.
	/// </summary>
	public BattleItem GetItem(int kind)
	{
		BattleItem item = null;
		foreach(BattleItem i in Items)
		{
			if (i.iteminfo.ITEM_KIND == kind)
				item = i;
		}
		return item;
	}

	public List<BattleItem> GetQuestItems()
	{
		return QuestItems;
	}

	public BattleItem GetQuestItem(int kind)
	{
		BattleItem item = null;
		foreach(BattleItem i in QuestItems)
		{
			if (i.kind == kind)
				item = i;
		}
		return item;
	}

	/// <summary>
	/// 아이템이 사용되면 아이템 개수 감소, 쿨타임을 지정한다.
	/// </summary>
	public void OnItemUsed(int itemkind, bool isSupported)
	{
		BattleItem item = null;

		List<BattleItem> itemlist = null;

		if (!isSupported)
		{
			itemlist = Items;
		}
		else
		{
			itemlist = QuestItems;
		}

		for (int i = 0; i < itemlist.Count; i++)
		{
			if (itemlist[i].kind != itemkind)
				continue;
			if (itemlist[i].num <= 0)
				continue;
			item = itemlist[i];
			break;
		}

		if (null == item)
		{
			return;
		}

		this.OnItemUsed(item);
	}

	/// <summary>
	/// 아이템이 사용되면 아이템 개수 감소, 쿨타임을 지정한다.
	/// </summary>
	public void OnItemUsed(BattleItem item)
	{
		// cooltime stores the absolute Time.time when the item can be used again, not a duration.
		item.num--;
		item.cooltime = Time.time+ item.iteminfo.COOL_TIME;
	}

	/// <summary>
	/// Gives this ally's living units the buffs the table lists for the destroyed building and
	/// level. Each unit gets only the entries whose target value for its kind is nonzero. They are
	/// added as one buff under a key made from the first entry's building name.
	/// </summary>
	public void AddDestroyBuildingBuff(int buildingkind, int buildinglevel)
	{
		List<NrBattleBuffInfo> battlebufflist = NrTSingleton<TableBattleBuff>.Instance.Get(buildingkind, buildinglevel);
		if (null == battlebufflist)
			return;
		if (battlebufflist.Count <= 0)
			return;

		int key = BattleUnitBuffManager.MakeBuffKey(battlebufflist[0].BUILDINGNAME);
		// 공격측 유닛만 가져오면 된다.
		for (int i = 0; i < UnitList.Count; i++)
		{
			BattleUnit unit = UnitList[i];
			if (unit.Dead)
				continue;

			List<BuffOption> buffoptions = new List<BuffOption>();
			for (int j = 0; j < battlebufflist.Count; j++)
			{
				NrBattleBuffInfo battlebuffinfo = battlebufflist[j];
				NrBattleBuffTargetInfo battlebufftargetinfo = TableBattleBuff.GetTargetInfo(battlebuffinfo, unit.Kind);

				if (null == battlebufftargetinfo || battlebufftargetinfo.VALUE == 0)
					continue;
				if (battlebuffinfo.PARAMTYPE == NrBattleBuffInfo.eParamType.HP_MAX_VAL)
				{
					buffoptions.Add(new BuffMAXHP(battlebufftargetinfo.VALUE, false));
					buffoptions.Add(new BuffBlink(2984f));
					buffoptions.Add(new BuffScale(0.15f));
				}
				else if (battlebuffinfo.PARAMTYPE == NrBattleBuffInfo.eParamType.STR_VAL)	// 스텟 올리기(존재하지 않는다.)
				{
					buffoptions.Add(new BuffAttackPower(battlebufftargetinfo.VALUE, false));
				}
				else if (battlebuffinfo.PARAMTYPE == NrBattleBuffInfo.eParamType.RECOV_VAL)	// 지속적인 회복
				{
					buffoptions.Add(new BuffHP(battlebufftargetinfo.VALUE, true));
				}
			}

			if (buffoptions.Count > 0)
			{
				// 건물 파괴 보상 버프
				unit.buffs.Add(key, false, 20f, buffoptions);
			}
		}

		// 메세지 출력
		// 성벽, 용광로
		if (buildingkind == 10)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", (int)TEXT_SYSTEM.BATTLE_DESTROY_BUILDING_BUFFON1), eSYSTEM_MESSAGE_TYPE.NOTICE, 2000);
		}
		// 연금소굴
		if (buildingkind == 12)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", (int)TEXT_SYSTEM.BATTLE_DESTROY_BUILDING_BUFFON2), eSYSTEM_MESSAGE_TYPE.NOTICE, 2000);
		}
	}
}

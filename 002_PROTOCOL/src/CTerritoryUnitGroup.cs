/*
 * Keeps the units of one kind for a territory and places them in camps as scene objects. Units
 * stay in the list when their objects are destroyed, so CreateUnitObject can later rebuild the
 * first unit that lacks one. GetCamp draws a camp at random, weighted by per-camp rates, and
 * GetCampUnitFewest picks the least filled camp. Level, experience and a treatment finish time are
 * stored alongside.
 */
using System.Collections.Generic;
using BaseTable;
using UnityEngine;

public class CTerritoryUnitGroup
{
	public int kind { get; private set; }
	public int level { get; private set; }
	public int exp { get; private set; }
	private short unique;

	private List<CTerritoryUnit> unitList = new List<CTerritoryUnit>();
	
	private long TreatmentCompleteSec;

	public CTerritoryUnitGroup(int kind, int level, int exp=0)
	{
		this.kind = kind;
		this.level = level;
		this.exp = exp;
	}

	public void SetLevel(int _level)
	{
		level = _level;
	}
	
	public void SetExp(int _exp)
	{
		exp = _exp;
	}

	public List<CTerritoryUnit> GetUnitList()
	{
		return unitList;
	}

	public void SetTreatmentCompleteSec(long TreatmentCompleteSec)
	{
		if (TreatmentCompleteSec != 0)
		{
			// A nonzero value is a duration turned into an absolute time: 60 at time 1000 stores
			// 1060. Zero is stored as is.
			this.TreatmentCompleteSec = TreatmentCompleteSec + PublicMethod.time();
		}
		else
		{
			this.TreatmentCompleteSec = TreatmentCompleteSec;
		}
	}
	
	public long GetTreatmentCompleteSec()
	{
		return TreatmentCompleteSec;
	}

	public void Add(CTerritoryUnit addunit)
	{
		unitList.Add(addunit);
	}

	public void Clear()
	{
		unitList.Clear();
	}
	
	public void Remove()
	{
		if (unitList.Count <= 0)
		{
			return;
		}
		
		unitList.RemoveAt(0);
	}

	public int Count
	{
		get
		{
			return unitList.Count;
		}
	}

	public void ResetBaseObj()
	{
		foreach (CTerritoryUnit unit in unitList)
		{
			unit.Destroy();
		}
	}

	public void ResetCamp()
	{
		foreach (CTerritoryUnit unit in unitList)
		{
			unit.ResetCamp();
		}
	}
	
	public static CTerritoryBuilding GetCamp(List<CTerritoryBuilding> camps, Dictionary<long, List<CampUnitData>> campunitdatas, int unitKind, ref bool disappear)
	{
		Dictionary<CTerritoryBuilding, int> rate_dic = new Dictionary<CTerritoryBuilding, int>();

		int total_rate = 0;

		BaseTable.NrUnitInfo b_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, 1);

		foreach (CTerritoryBuilding camp in camps)
		{
			CTerritoryCampData data = camp.GetCampData();

			// A camp is skipped if its remaining capacity is below the unit's space or if it has
			// no rate for this kind. If several entries match the kind, the last one's rate wins.
			if (data.GetRemainedCapacity() < b_info.Space)
				continue;

			int rate = 0;

			if (campunitdatas.ContainsKey(camp.IDX))
			{
				foreach (CampUnitData cud in campunitdatas[camp.IDX])
				{
					if (unitKind != cud.kind)
						continue;

					rate = cud.rate;
				}
			}

			if (rate == 0)
				continue;

			total_rate += rate;
			// Each camp stores the running total, so it owns the range from the previous total up
			// to its own. Rates 3 and 5 give 3 and 8, so a draw of 0-2 picks the first camp and
			// 3-7 picks the second.
			rate_dic.Add(camp, total_rate);
		}

		// With no eligible camp, the first camp is returned and disappear is set, so camps must
		// not be empty.
		CTerritoryBuilding target_camp = camps[0];

		if (total_rate > 0)
		{
			int rn = UnityEngine.Random.Range(0, total_rate);

			foreach (KeyValuePair<CTerritoryBuilding, int> kvp in rate_dic)
			{
				if (rn < kvp.Value)
				{
					target_camp = kvp.Key;
					break;
				}
			}
		}
		else
			disappear = true;

		return target_camp;
	}

	public static CTerritoryBuilding GetCampUnitFewest(List<CTerritoryBuilding> camps)
	{
		CTerritoryBuilding fewest_camp = null;
		int fewest_size = 0;

		foreach (CTerritoryBuilding camp in camps)
		{
			CTerritoryCampData data = camp.GetCampData();

			int size = data.units.Count;

			// Ties keep the earlier camp, and an empty list returns null.
			if (fewest_camp == null)
			{
				fewest_camp = camp;
				fewest_size = size;
			}
			else
			{
				if (fewest_size > size)
				{
					fewest_camp = camp;
					fewest_size = size;
				}
			}
		}

		return fewest_camp;
	}

	public static void CreateUnitObject(CTerritoryUnit unit, CTerritoryBuilding camp)
	{
		int x = 0;
		int y = 0;

		float targetx;
		float targety;
		// The camp supplies the spawn position, which is truncated to whole numbers before the
		// object is created.
		camp.GetCampUnitPos(out targetx, out targety, unit);
		x = (int)targetx;
		y = (int)targety;

		int unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unit.Kind);
		int bookID = (camp.kind == 19) ? 1 : 0;

		TBaseObj baseObj = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, x, y,
			unit.Kind, bookID, unitLevel);
		unit.Create(baseObj);
		
        camp.SetCampUnit(unit, false, false);
	}
	
	public void CreateUnitObject(CTerritoryBuilding camp)
	{
		CTerritoryUnit createunit = null;
		
		foreach (CTerritoryUnit unit in unitList)
		{
			// Picks the first unit without a scene object, as ResetBaseObj leaves them. If every
			// unit has one, nothing is created.
			if (unit.baseObj == null)
			{
				createunit = unit;
				break;
			}
		}
		
		if (createunit == null)
		{
			return;
		}
		
		CreateUnitObject(createunit, camp);
	}

	public void CreateAllUnitObject(List<CTerritoryBuilding> camps)
	{
		BaseTable.NrUnitInfoType infoType = BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.RTS : BaseTable.NrUnitInfoType.Normal;
		BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, infoType);
		if (info == null)
			return;

		if (camps == null || camps.Count == 0)
			return;

		// Only table types 1 and 2 are placed; other kinds return without creating objects.
		if (info.Type == 1 || info.Type == 2)
		{
			foreach (CTerritoryUnit unit in unitList)
			{
				// The least filled camp is looked up again for each unit. Unlike the static
				// CreateUnitObject, objects here are created at level 1 with book 0, and units
				// that already hold an object are not skipped.
				CTerritoryBuilding camp = GetCampUnitFewest(camps);

				int x = 0;
				int y = 0;
				
				float targetx;
				float targety;
				camp.GetCampUnitPos(out targetx, out targety, unit);
				x = (int)targetx;
				y = (int)targety;

				TBaseObj baseObj = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, x, y,
					unit.Kind, 0, 1);
				unit.Create(baseObj);
				
				camp.SetCampUnit(unit, false, false);
			}
		}
	}
	
	public void Destory()
	{
		foreach (CTerritoryUnit unit in unitList)
		{
			unit.Destroy();
		}
		
		unitList.Clear();
	}
}

using System;
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// The unit table, one per battle mode (SIEGE, RTS, USEMAP). Rows are added to the mode set in
	/// useInfoType; each kind holds its levels 1 to 22 by level - 1.
	/// </summary>
	public class TableUnitInfo : NrTSingleton<TableUnitInfo>, ITable
	{
		const int MAX_LEVEL = 22;

		public NrUnitInfoType useInfoType;

		Dictionary<int, NrUnitInfo[]>[] unitTable = new Dictionary<int, NrUnitInfo[]>[(int)NrUnitInfoType.MAX];
		Dictionary<int, int>[] maxLevelTable = new Dictionary<int, int>[(int)NrUnitInfoType.MAX];

		TableUnitInfo()
		{
			for (int i = 0; i < (int)NrUnitInfoType.MAX; i++)
			{
				unitTable[i] = new Dictionary<int, NrUnitInfo[]>();
				maxLevelTable[i] = new Dictionary<int, int>();
			}
		}

		public bool Initialize()
		{
			return true;
		}

		/// <summary>
		/// Clears the rows of the current mode only.
		/// </summary>
		public void Release()
		{
			unitTable[(int)useInfoType].Clear();
			maxLevelTable[(int)useInfoType].Clear();
		}

		public void Add(ISetRow isr)
		{
			NrUnitInfo info = isr as NrUnitInfo;
			if (info == null)
			{
				MPLOG.LogError("NrUnitInfo cast error!");
				return;
			}
			AddUnitInfo(info);
		}

		/// <summary>
		/// A later row of the same kind and level replaces the earlier one; a level outside 1 to 22
		/// is dropped.
		/// </summary>
		public void AddUnitInfo(NrUnitInfo info)
		{
			if (info.Level < 1 || info.Level > MAX_LEVEL)
			{
				MPLOG.LogError(string.Format("NrUnitInfo level out of range. kind:{0} level:{1}", info.Kind, info.Level));
				return;
			}
			Dictionary<int, NrUnitInfo[]> table = unitTable[(int)useInfoType];
			if (!table.ContainsKey(info.Kind))
				table.Add(info.Kind, new NrUnitInfo[MAX_LEVEL]);
			table[info.Kind][info.Level - 1] = info;

			Dictionary<int, int> maxLevel = maxLevelTable[(int)useInfoType];
			int level;
			if (!maxLevel.TryGetValue(info.Kind, out level) || level < info.Level)
				maxLevel[info.Kind] = info.Level;
		}

		/// <summary>
		/// The table mode of a room type: RTS rooms read the RTS rows, custom maps the USEMAP rows,
		/// every other room the SIEGE rows.
		/// </summary>
		public NrUnitInfoType GetInfoType(Simulator.SimBattleRoom.eType type)
		{
			switch (GameDef.GetBattleType(type))
			{
			case GameDef.eBattleType.RTS:
				return NrUnitInfoType.RTS;
			case GameDef.eBattleType.USEMAP:
				return NrUnitInfoType.USEMAP;
			default:
				return NrUnitInfoType.SIEGE;
			}
		}

		public NrUnitInfo Get(int kind, int level, NrUnitInfoType type)
		{
			if (level < 1 || level > MAX_LEVEL)
				return null;
			NrUnitInfo[] levels;
			if (!unitTable[(int)type].TryGetValue(kind, out levels))
				return null;
			return levels[level - 1];
		}

		public NrUnitInfo Get(int kind, int level, Simulator.SimBattleRoom.eType type)
		{
			return Get(kind, level, GetInfoType(type));
		}

		/// <summary>
		/// The level 1 row of the kind.
		/// </summary>
		public NrUnitInfo Get(int kind, NrUnitInfoType type)
		{
			return Get(kind, 1, type);
		}

		/// <summary>
		/// The level 1 row of the kind in the territory's (siege) table: the territory's calls, whichever
		/// table a battle loaded or left set last.
		/// </summary>
		public NrUnitInfo Get(int kind)
		{
			return Get(kind, 1, NrUnitInfoType.SIEGE);
		}

		public NrUnitInfo Get(int kind, Simulator.SimBattleRoom.eType type)
		{
			return Get(kind, 1, GetInfoType(type));
		}

		/// <summary>
		/// The row of the kind at the level in the territory's (siege) table.
		/// </summary>
		public NrUnitInfo Get(int kind, int level)
		{
			return Get(kind, level, NrUnitInfoType.SIEGE);
		}

		/// <summary>
		/// The highest level in the table for the kind, 0 when the kind has no rows.
		/// </summary>
		public int GetMaxLevel(int kind, NrUnitInfoType type)
		{
			int level;
			return maxLevelTable[(int)type].TryGetValue(kind, out level) ? level : 0;
		}

		public int GetTargetMaxLevel(int kind, NrUnitInfoType type)
		{
			return GetMaxLevel(kind, type);
		}

		public int GetTargetMaxLevel(int kind, Simulator.SimBattleRoom.eType type)
		{
			return GetMaxLevel(kind, GetInfoType(type));
		}

		public bool IsGeneral(int kind, NrUnitInfoType type)
		{
			NrUnitInfo info = Get(kind, type);
			return info != null && info.Type == (int)GameDef.eUnitType.General;
		}

		public bool IsGeneral(int kind)
		{
			return IsGeneral(kind, NrUnitInfoType.SIEGE);
		}

		/// <summary>
		/// A unit that rides a horse (cavalry camps deploy only these).
		/// </summary>
		public bool IsCavalryman(int kind)
		{
			NrUnitInfo info = Get(kind);
			return info != null && info.useHorse > 0;
		}

		public bool IsGeneral(int kind, Simulator.SimBattleRoom.eType type)
		{
			return IsGeneral(kind, GetInfoType(type));
		}

		public bool IsMechanic(int kind, Simulator.SimBattleRoom.eType type)
		{
			NrUnitInfo info = Get(kind, type);
			return info != null && info.Type == (int)GameDef.eUnitType.Mechanic;
		}

		/// <summary>
		/// The general kinds of a nation (nation 0: of every nation), in table order.
		/// </summary>
		public List<int> GeneralKindList(NrUnitInfoType type, int nation = 0)
		{
			List<int> list = new List<int>();
			foreach (KeyValuePair<int, NrUnitInfo[]> pair in unitTable[(int)type])
			{
				NrUnitInfo info = pair.Value[0];
				if (info != null && info.Type == (int)GameDef.eUnitType.General && (nation == 0 || info.Nation == nation))
					list.Add(pair.Key);
			}
			return list;
		}

		public List<int> GeneralKindList()
		{
			return GeneralKindList(NrUnitInfoType.SIEGE);
		}

		public List<int> KindList(NrUnitInfoType type)
		{
			return new List<int>(unitTable[(int)type].Keys);
		}

		public List<int> KindList()
		{
			return KindList(NrUnitInfoType.SIEGE);
		}

		/// <summary>
		/// The building that trains the kind and the level it needs, as the make-unit dialog reads
		/// them: the barrack, the temple, the forge or the horse house, the first whose level the row
		/// requires. Both stay as given when the kind has no row or needs none.
		/// </summary>
		public void GetTrainingBuild(int kind, ref int buildingKind, ref int buildingLevel)
		{
			NrUnitInfo info = Get(kind);
			if (info == null)
				return;
			if (info.RequireSoldierMakeLevel != 0)
			{
				buildingKind = GameDef.KIND_BARRACK;
				buildingLevel = info.RequireSoldierMakeLevel;
			}
			else if (info.RequireTempleLevel != 0)
			{
				buildingKind = GameDef.KIND_TEMPLE;
				buildingLevel = info.RequireTempleLevel;
			}
			else if (info.RequireSpecialMakeLevel != 0)
			{
				buildingKind = GameDef.KIND_FORGE;
				buildingLevel = info.RequireSpecialMakeLevel;
			}
			else if (info.RequireHorseHouseMakeLevel != 0)
			{
				buildingKind = GameDef.KIND_HORSEHOUSE;
				buildingLevel = info.RequireHorseHouseMakeLevel;
			}
		}

		/// <summary>
		/// The soldier type of the kind: that of the building that trains it.
		/// </summary>
		public GameDef.eSOLIDER_TYPE get_soldier_type(int kind)
		{
			int buildingKind = 0, buildingLevel = 0;
			GetTrainingBuild(kind, ref buildingKind, ref buildingLevel);
			return TableBuildingInfo.get_soldier_type(buildingKind);
		}

		/// <summary>
		/// A unit of one cell (Size 1 or less) in the table of the type (the territory's unless named).
		/// </summary>
		public bool is_smallsize_unit(int kind, NrUnitInfoType type = NrUnitInfoType.SIEGE)
		{
			NrUnitInfo info = Get(kind, type);
			return info != null && info.Size <= 1;
		}

		/// <summary>
		/// A unit of two cells (Size 2).
		/// </summary>
		public bool is_middlesize_unit(int kind, NrUnitInfoType type)
		{
			NrUnitInfo info = Get(kind, type);
			return info != null && info.Size == 2;
		}

		/// <summary>
		/// The value (EffectParam1) of the named attack effect of the row, empty when the row has no
		/// such effect.
		/// </summary>
		public string GetAttackEffectValue(int kind, int level, NrUnitInfoType type, string effectName)
		{
			NrUnitInfo info = Get(kind, level, type);
			if (info == null || Array.IndexOf(info.GetAttackEffect(), effectName) < 0)
				return string.Empty;
			return info.EffectParam1.ToString();
		}

		/// <summary>
		/// The magic kinds (GeneralSkill1 to 3, those set) of the kind at the level.
		/// </summary>
		public List<int> GetMagicKinds(int kind, int level)
		{
			List<int> list = new List<int>();
			NrUnitInfo info = Get(kind, level);
			if (info == null)
				return list;
			foreach (int magic in new int[] { info.GeneralSkill1, info.GeneralSkill2, info.GeneralSkill3 })
			{
				if (magic > 0)
					list.Add(magic);
			}
			return list;
		}

		/// <summary>
		/// The kind whose code matches (any case), -1 when none does.
		/// </summary>
		public int FindKindByCode(string code, NrUnitInfoType type)
		{
			foreach (KeyValuePair<int, NrUnitInfo[]> pair in unitTable[(int)type])
			{
				for (int i = 0; i < MAX_LEVEL; i++)
				{
					if (pair.Value[i] != null && string.Compare(pair.Value[i].Code, code, StringComparison.OrdinalIgnoreCase) == 0)
						return pair.Key;
				}
			}
			return -1;
		}

		/// <summary>
		/// Lifts the drop limit mark of every row, before a battle starts.
		/// </summary>
		public void ResetUnitDropLimit()
		{
			for (int t = 0; t < unitTable.Length; t++)
			{
				foreach (NrUnitInfo[] levels in unitTable[t].Values)
				{
					for (int i = 0; i < levels.Length; i++)
					{
						if (levels[i] != null)
							levels[i].UnitDropLimit = false;
					}
				}
			}
		}
	}
}

/*
 * Loads battle buff rows from a data table and indexes them by building kind and building level.
 * Each row becomes an NrBattleBuffInfo that holds one buff type and a list of kind/value targets.
 * TableBattleBuff groups rows that share a kind and level into one list. GetTargetInfo then finds
 * the entry for one target kind inside a single row.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BaseTable {
	public class NrBattleBuffTargetInfo
	{
		
		public int KIND;
		public int VALUE;
		
		public NrBattleBuffTargetInfo ( int _kind , int _value )
		{
			KIND = _kind;
			VALUE = _value;
		}
	}
	
	public class NrBattleBuffInfo : ValtaNix.ISetRow
	{
		public int BUILDINGKIND;
		public string BUILDINGNAME = string.Empty;
		public int BUILDINGLEVEL;
		
		public enum eParamType
		{
			NONE = 0,
			ATTACKPOWER_UP = 1,
			HP_UP = 2,
			HEAL_PERCENT = 3,
			// The older battle's names for the same buffs.
			HP_MAX_VAL = HP_UP,
			STR_VAL = ATTACKPOWER_UP,
			RECOV_VAL = HEAL_PERCENT,
		};
		
		public eParamType PARAMTYPE;
		public List<NrBattleBuffTargetInfo> TargetInfo = new List<NrBattleBuffTargetInfo>();
		
		
		/// <summary>
		/// Columns 0 to 3 hold building kind, name, level and the buff type name. From column 4 on,
		/// the row is read as kind/value pairs for as long as GetColumn reports that a column was
		/// read.
		/// </summary>
		public void SetData( ValtaNix.NDataReader.Row row )
		{
			int i = 0;
			row.GetColumn(i++, out BUILDINGKIND);
			row.GetColumn(i++, out BUILDINGNAME);
			row.GetColumn(i++, out BUILDINGLEVEL);
			string param;
			row.GetColumn(i++, out param);
			PARAMTYPE = GetParamType(param);
			
			int temp;
			while( row.GetColumn(i++, out temp ) )
			{
				int temp2;
				row.GetColumn(i++, out temp2);

				TargetInfo.Add (new NrBattleBuffTargetInfo(temp, temp2));
			}
		}

		/// <summary>
		/// Matches only these three exact, case-sensitive names; any other string gives NONE,
		/// including the alias names HP_MAX_VAL, STR_VAL and RECOV_VAL.
		/// </summary>
		public static eParamType GetParamType(string param)
		{
			if (param == "ATTACKPOWER_UP")
			{
				return eParamType.ATTACKPOWER_UP;
			}
			else if (param == "HP_UP")
			{
				return eParamType.HP_UP;
			}
			else if (param == "HEAL_PERCENT")
			{
				return eParamType.HEAL_PERCENT;
			}

			return eParamType.NONE;
		}
	}
	
	public class TableBattleBuff : NrTSingleton<TableBattleBuff>, ValtaNix.ITable
	{
		Dictionary<long, List<NrBattleBuffInfo>> BattleBuffs = new Dictionary<long, List<NrBattleBuffInfo>>();
		
		TableBattleBuff()
		{
		}
		
		public bool Initialize()
		{
			return true;
		}
		
		public void Release()
		{
			BattleBuffs.Clear();
		}
		
		public void Add( ValtaNix.ISetRow data )
		{
			NrBattleBuffInfo info = data as NrBattleBuffInfo;
			Add (info);
		}

		/// <summary>
		/// Kind goes in the upper 32 bits and level in the lower 32, so kind 3 and level 5 give 3 *
		/// 2^32 + 5 = 12884901893.
		/// </summary>
		private long MAKE_KEY(int kind, int level)
		{
			long key = ((long)kind << 32) | level;
			return key;
		}
		
		/// <summary>
		/// Rows with the same kind and level are appended to one list in load order, so a later row
		/// never replaces an earlier one.
		/// </summary>
		public void Add( NrBattleBuffInfo info )
		{
			long key = MAKE_KEY(info.BUILDINGKIND, info.BUILDINGLEVEL);
			if (BattleBuffs.ContainsKey(key) == false)
			{
				BattleBuffs.Add (key, new List<NrBattleBuffInfo>());
			}
			
			BattleBuffs[key].Add (info);
		}
		
		/// <summary>
		/// Returns null when no row was loaded for this kind and level.
		/// </summary>
		public List<NrBattleBuffInfo> Get(int buildkingkind, int buildinglevel)
		{
			long key = MAKE_KEY(buildkingkind, buildinglevel);
			if (BattleBuffs.ContainsKey(key) == false)
			{
				return null;
			}
			return BattleBuffs[key];
		}
		
		/// <summary>
		/// Scans the targets in list order and returns the first whose KIND matches, or null if
		/// none does.
		/// </summary>
		public static NrBattleBuffTargetInfo GetTargetInfo(NrBattleBuffInfo battlebuffinfo, int kind)
		{
			for (int i = 0 ; i < battlebuffinfo.TargetInfo.Count; ++ i)
			{
				if (battlebuffinfo.TargetInfo[i].KIND == kind)
				{
					return battlebuffinfo.TargetInfo[i]; 
				}
			}
			return null;
		}
	}
}

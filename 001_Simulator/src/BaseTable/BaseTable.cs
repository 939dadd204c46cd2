/*
 * Holds two load-once lookup tables filled row by row through the ITable Add method: damage
 * weights kept in three dictionaries, one per battle mode, and a list of effect file names. Which
 * damage dictionary is read, written or cleared depends on the mode last stored by SetInfoType.
 * GetDamageWeight stores its own mode first, so rows loaded after a query land in the mode that
 * was queried.
 */
namespace BaseTable
{

	using System;
	using System.Collections.Generic;
	using ValtaNix;

	public class TableDamageWeight : NrTSingleton<TableDamageWeight>, ValtaNix.ITable
	{
		/// <summary>
		/// Starts as RTS, so rows added before any SetInfoType call go to rts_table.
		/// </summary>
		GameDef.eBattleType		infoType = GameDef.eBattleType.RTS;

		Dictionary<int, NrDamageWeightInfo> siege_table = new Dictionary<int, NrDamageWeightInfo>();
		Dictionary<int, NrDamageWeightInfo> rts_table = new Dictionary<int, NrDamageWeightInfo>();
		Dictionary<int, NrDamageWeightInfo> usemap_table = new Dictionary<int, NrDamageWeightInfo>();

		private TableDamageWeight() { }

		/// <summary>
		/// Chooses by the stored infoType: SIEGE gives siege_table, RTS gives rts_table, and every
		/// other mode falls through to usemap_table.
		/// </summary>
		Dictionary<int, NrDamageWeightInfo> GetTable(GameDef.eBattleType type)
		{
			if (infoType == GameDef.eBattleType.SIEGE)
			{
				return siege_table;
			}
			else if (infoType == GameDef.eBattleType.RTS)
			{
				return rts_table;
			}

			return usemap_table;
		}

		public void SetInfoType(Simulator.SimBattleRoom.eType battleType)
		{
			infoType = GameDef.GetBattleType(battleType);
		}

		public void SetInfoType(GameDef.eBattleType battleType)
		{
			infoType = battleType;
		}

		public bool Initialize()
		{
			return true;
		}

		public void Release()
		{
			// Clears only the dictionary of the current mode; the other two keep their rows.
			GetTable(infoType).Clear();
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrDamageWeightInfo info = (isr as NrDamageWeightInfo);
			if (info != null)
			{
				AddWeightInfo(info.kind, info);
			}
			else
			{
				MPLOG.LogError("NrBattlePriorityInfo cast error!");
			}
		}

		public void AddWeightInfo(int kind, NrDamageWeightInfo info)
		{
			Dictionary<int, NrDamageWeightInfo> table = GetTable(infoType);
			// A repeated kind is ignored, so the first row loaded for a kind wins.
			if (table.ContainsKey(kind))
			{
				return;
			}

			table.Add(kind, info);
		}

		public float GetDamageWeight(int srcKind, int dstKind, Simulator.SimBattleRoom.eType battleType)
		{
			return GetDamageWeight(srcKind, dstKind, GameDef.GetBattleType(battleType));
		}

		public float GetDamageWeight(int srcKind, int dstKind, GameDef.eBattleType battleType)
		{
			// Stores the mode before the lookup, because GetTable picks its dictionary from the
			// stored mode, and the mode stays set for later Add and Release calls.
			SetInfoType(battleType);

			Dictionary<int, NrDamageWeightInfo> table = GetTable(battleType);
			if (!table.ContainsKey(srcKind))
			{
				// A source kind with no row gets a neutral weight of 1.
				return 1f;
			}

			return table[srcKind].GetWeight(dstKind);
		}

	}

	
	public class NrEffectPreLoad : ValtaNix.ISetRow
	{
		public string FileName = string.Empty;

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			row.GetColumn(0, out this.FileName);
		}
	}

	public class TableEffectPreLoad : NrTSingleton<TableEffectPreLoad>, ValtaNix.ITable
	{
		List<string> _infoList = new List<string>();

		private TableEffectPreLoad() { }

		public bool Initialize()
		{
			return true;
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrEffectPreLoad info = (isr as NrEffectPreLoad);
			if (info != null)
			{
				Add(info.FileName);
			}
			else
			{
				MPLOG.LogError("NrEffectPreLoad cast error!");
			}
		}

		public void Add(string a_strInfoList)
		{
			// Keeps each file name once, in first-added order; the Contains check is a linear scan
			// of the list.
			if (_infoList.Contains(a_strInfoList) == false)
				_infoList.Add(a_strInfoList);
		}

		public List<string> GetList()
		{
			// Returns the table's own list, not a copy, so callers that change it change the
			// table.
			return _infoList;
		}

	}



}

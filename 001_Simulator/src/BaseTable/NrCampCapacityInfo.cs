/*
 * Loads camp capacity rows and indexes them by camp kind and level packed into one long key. The
 * getters return 0 for any kind and level pair that was never loaded.
 */
using System.Collections.Generic;

namespace BaseTable
{
	public class NrTableCampCapacityInfo : ValtaNix.ISetRow
	{
		public int campkind;
        public int camplevel;
        public int capacity;
        public int defense_num;
        public float recharge_time;	// 생산시간
		public int drop_limit;		// 전투 패배(탈영) 비율
        public int pvp_defense_num;	// PVP모드 방어병력
		public NrTableCampCapacityInfo()
		{
		}
		#region ISetRow members

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			// The seven fields sit in fixed columns 0 to 6.
			row.GetColumn(0, out campkind);
			row.GetColumn(1, out camplevel);
			row.GetColumn(2, out capacity);
			row.GetColumn(3, out defense_num);
			row.GetColumn(4, out recharge_time);
			row.GetColumn(5, out drop_limit);
            row.GetColumn(6, out pvp_defense_num);			
		}
		#endregion
	}

	public class TableCampCapacity : NrTSingleton<TableCampCapacity>, ValtaNix.ITable
    {
		public Dictionary<long, NrTableCampCapacityInfo> CampCapacityTable = new Dictionary<long, NrTableCampCapacityInfo>();

		TableCampCapacity()
		{
		}
		#region ValtaNix.ITable members
		public bool Initialize()
		{
			return true;
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrTableCampCapacityInfo info = isr as NrTableCampCapacityInfo;

			if (info != null)
			{
				Add(info.campkind, info.camplevel, info);
			}
			else
			{
				MPLOG.LogError("NrTableCampCapacityInfo cast error!");
			}
		}
		#endregion

		/// <summary>
		/// The kind fills the high 32 bits and the level the low 32 bits. Example: kind 9 at level
		/// 3 gives 9 &lt;&lt; 32 | 3 = 38654705667.
		/// </summary>
		private long MAKE_KEY(int kind, int level)
		{
			long Key = (long)kind << 32 | (long)level;
			return Key;
		}
		
		public void Add(int kind, int level, NrTableCampCapacityInfo info)
		{
			long key = MAKE_KEY(kind, level);
			// Dictionary.Add throws ArgumentException if the same kind and level are loaded twice.
			CampCapacityTable.Add(key, info);
		}
		public NrTableCampCapacityInfo Get(int campkind, int camplevel)
		{
			long key = MAKE_KEY(campkind, camplevel);
			if (!CampCapacityTable.ContainsKey(key))
			{
				return null;
			}
			return CampCapacityTable[key];
		}

		public int GetCapacity( int campkind, int camplevel )
		{
			NrTableCampCapacityInfo info = Get(campkind, camplevel);

			if (info == null)
				return 0;

			return info.capacity;
		}

		public int GetDefenseNum(int campkind, int camplevel)
		{
			NrTableCampCapacityInfo info = Get(campkind, camplevel);

			if (info == null)
				return 0;

			return info.defense_num;
		}

		public float GetRechargeTime(int campkind, int camplevel)	// 훈련시간
		{
			NrTableCampCapacityInfo info = Get(campkind, camplevel);

			if (info == null)
				return 0f;

			return info.recharge_time;
		}

		public int GetDropLimit(int campkind, int palacelevel)	// 전투 패배(탈영) 비율
		{
			// The palace level is packed into the level part of the key, so it must match a
			// camplevel from the data.
			NrTableCampCapacityInfo info = Get(campkind, palacelevel);

			if (info == null)
				return 0;

			return info.drop_limit;
		}
	}
}

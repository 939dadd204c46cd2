/*
 * Singleton list of pool capacity rows, kept in insertion order with duplicates allowed.
 * Add(ISetRow) casts and appends, and logs an error when the row is of another type.
 */
using System.Collections.Generic;
using ValtaNix;
using BaseTable;
using UnityEngine;

namespace BaseTable
{
	public class TableHeadUpPoolCapacity : NrTSingleton<TableHeadUpPoolCapacity>, ITable
	{
		public List<NrTableHeadUpPoolCapacityInfo> HeadUpPool = new List<NrTableHeadUpPoolCapacityInfo>();
		
		TableHeadUpPoolCapacity() {}

		
		public bool Initialize()
		{
			return true;
		}
	
		public void Add(ISetRow isr)
		{
			NrTableHeadUpPoolCapacityInfo info = isr as NrTableHeadUpPoolCapacityInfo;
			if (info != null)
			{
				this.Add(info);
			}
			else
			{
				Debug.LogError("NrHitInfocast error!");
			}
		}

		public void Add(NrTableHeadUpPoolCapacityInfo info)
		{
			HeadUpPool.Add(info);
		}
		
		public int GetCount()
		{
			return this.HeadUpPool.Count;
		}
		
		/// <summary>
		/// Returns the live list, so changes made by a caller alter the table.
		/// </summary>
		public List<NrTableHeadUpPoolCapacityInfo> GetList()
		{
			return HeadUpPool;
		}
	}
}

/*
 * Holds tower unit rows keyed by Level, filled one row at a time through Add; a later row with the
 * same Level replaces the earlier one, and Get returns null for a level never added.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class TableTowerUnitInfo : NrTSingleton<TableTowerUnitInfo>, ITable
	{
		Dictionary<int, NrTowerUnitInfo> table = new Dictionary<int, NrTowerUnitInfo>();

		TableTowerUnitInfo()
		{
		}

		public void Add(ISetRow isr)
		{
			NrTowerUnitInfo info = isr as NrTowerUnitInfo;
			if (info == null)
			{
				MPLOG.LogError("NrTowerUnitInfo cast error!");
				return;
			}
			table[info.Level] = info;
		}

		public NrTowerUnitInfo Get(int level)
		{
			NrTowerUnitInfo info;
			return table.TryGetValue(level, out info) ? info : null;
		}

		public void Release()
		{
			table.Clear();
		}
	}
}

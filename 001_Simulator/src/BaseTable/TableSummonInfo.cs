using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// The summons by kind; a later row of the same kind is dropped.
	/// </summary>
	public class TableSummonInfo : NrTSingleton<TableSummonInfo>, ITable
	{
		Dictionary<int, SummonInfo> table = new Dictionary<int, SummonInfo>();

		TableSummonInfo()
		{
		}

		public void Add(ISetRow isr)
		{
			SummonInfo info = isr as SummonInfo;
			if (info == null)
			{
				MPLOG.LogError("SummonInfo cast error!");
				return;
			}
			if (!table.ContainsKey(info.Kind))
				table.Add(info.Kind, info);
		}

		public SummonInfo Get(int kind)
		{
			SummonInfo info;
			return table.TryGetValue(kind, out info) ? info : null;
		}
	}
}

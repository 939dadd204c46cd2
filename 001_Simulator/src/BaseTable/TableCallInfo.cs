using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// The generals' calls by kind; a later row of the same kind is dropped.
	/// </summary>
	public class TableCallInfo : NrTSingleton<TableCallInfo>, ITable
	{
		Dictionary<int, CallInfo> table = new Dictionary<int, CallInfo>();

		TableCallInfo()
		{
		}

		public void Add(ISetRow isr)
		{
			CallInfo info = isr as CallInfo;
			if (info == null)
			{
				MPLOG.LogError("CallInfo cast error!");
				return;
			}
			if (!table.ContainsKey(info.Kind))
				table.Add(info.Kind, info);
		}

		public CallInfo Get(int kind)
		{
			CallInfo info;
			return table.TryGetValue(kind, out info) ? info : null;
		}
	}
}

using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// Help entries by unit kind, one set for each info type: SetHelpType names the set that the
	/// rows loaded next go into (the siege file, then the RTS file).
	/// </summary>
	public class TableHelpInfo : NrTSingleton<TableHelpInfo>, ITable
	{
		Dictionary<NrUnitInfoType, Dictionary<int, NrHelpInfo>> helpInfo = new Dictionary<NrUnitInfoType, Dictionary<int, NrHelpInfo>>();
		NrUnitInfoType helpType = NrUnitInfoType.SIEGE;

		TableHelpInfo() {}

		public bool Initialize()
		{
			return true;
		}

		public void SetHelpType(NrUnitInfoType type)
		{
			helpType = type;
		}

		public void Add(ISetRow isr)
		{
			NrHelpInfo info = isr as NrHelpInfo;
			if (info == null)
			{
				Debug.LogError("NrHelpInfo cast error!");
				return;
			}

			if (!helpInfo.ContainsKey(helpType))
			{
				helpInfo.Add(helpType, new Dictionary<int, NrHelpInfo>());
			}
			helpInfo[helpType][info.iKind] = info;
		}

		/// <summary>
		/// The entry of the kind in the set of the type; null where there is none.
		/// </summary>
		public NrHelpInfo Get(int kind, NrUnitInfoType type)
		{
			Dictionary<int, NrHelpInfo> infos;
			NrHelpInfo info;
			if (helpInfo.TryGetValue(type, out infos) && infos.TryGetValue(kind, out info))
			{
				return info;
			}
			return null;
		}
	}
}

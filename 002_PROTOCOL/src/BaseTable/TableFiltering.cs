/*
 * Groups forbidden word rows by iType, each group a list kept in the order Add receives the rows.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// Forbidden words grouped by kind, in the order of the file.
	/// </summary>
	public class TableFiltering : NrTSingleton<TableFiltering>, ITable
	{
		Dictionary<int, List<NrFilteringInfo>> filteringList = new Dictionary<int, List<NrFilteringInfo>>();

		TableFiltering() {}

		public bool Initialize()
		{
			return true;
		}

		public void Add(ISetRow isr)
		{
			NrFilteringInfo info = isr as NrFilteringInfo;
			if (info == null)
			{
				Debug.LogError("NrFilteringInfo cast error!");
				return;
			}

			// A group's list is created on the first row of its kind; rows are never merged or
			// deduplicated.
			if (!filteringList.ContainsKey(info.iType))
			{
				filteringList.Add(info.iType, new List<NrFilteringInfo>());
			}
			filteringList[info.iType].Add(info);
		}

		/// <summary>
		/// Returns the live dictionary, so callers also see rows added later.
		/// </summary>
		public Dictionary<int, List<NrFilteringInfo>> GetList()
		{
			return filteringList;
		}
	}
}

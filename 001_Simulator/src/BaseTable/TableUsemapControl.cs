/*
 * Keeps custom map rows twice, in a dictionary by kind and in a list in the order Add received
 * them, plus a context string that callers set and read through SetUsemapContext and
 * GetUsemapContext.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// The custom maps by kind, and the data text (context) of the one being played.
	/// </summary>
	public class TableUsemapControl : NrTSingleton<TableUsemapControl>, ITable
	{
		Dictionary<int, NrTableUsemapControl> table = new Dictionary<int, NrTableUsemapControl>();
		List<NrTableUsemapControl> list = new List<NrTableUsemapControl>();
		string usemapContext = string.Empty;

		TableUsemapControl()
		{
		}

		public void Add(ISetRow isr)
		{
			NrTableUsemapControl info = isr as NrTableUsemapControl;
			if (info == null)
			{
				MPLOG.LogError("NrTableUsemapControl cast error!");
				return;
			}
			// The first row of a kind wins; a later duplicate reaches neither collection, so the
			// dictionary and the list always hold the same rows.
			if (table.ContainsKey(info.kind))
				return;
			table.Add(info.kind, info);
			list.Add(info);
		}

		public NrTableUsemapControl Get(int kind)
		{
			NrTableUsemapControl info;
			return table.TryGetValue(kind, out info) ? info : null;
		}

		/// <summary>
		/// Returns the live list, not a copy, so a caller that changes it changes the table.
		/// </summary>
		public List<NrTableUsemapControl> GetList()
		{
			return list;
		}

		public int GetListCount()
		{
			return list.Count;
		}

		public List<int> GetKindList()
		{
			// Unlike GetList, builds a new list on each call.
			return new List<int>(table.Keys);
		}

		public void SetUsemapContext(string context)
		{
			usemapContext = context;
		}

		public string GetUsemapContext()
		{
			return usemapContext;
		}
	}
}

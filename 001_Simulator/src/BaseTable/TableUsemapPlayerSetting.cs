/*
 * Keeps player slot rows in the order Add receives them; the index given to Get is the position in
 * that order.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// The player slots of the custom map being played, in slot order.
	/// </summary>
	public class TableUsemapPlayerSetting : NrTSingleton<TableUsemapPlayerSetting>, ITable
	{
		List<NrTableUsemapPlayerSetting> list = new List<NrTableUsemapPlayerSetting>();

		TableUsemapPlayerSetting()
		{
		}

		public void Add(ISetRow isr)
		{
			NrTableUsemapPlayerSetting info = isr as NrTableUsemapPlayerSetting;
			if (info == null)
			{
				MPLOG.LogError("NrTableUsemapPlayerSetting cast error!");
				return;
			}
			list.Add(info);
		}

		public NrTableUsemapPlayerSetting Get(int index)
		{
			// An index below 0 or past the end gives null instead of throwing: with 3 rows, Get(3)
			// returns null.
			return index >= 0 && index < list.Count ? list[index] : null;
		}

		public List<NrTableUsemapPlayerSetting> GetPlayerSettingList()
		{
			return list;
		}

		public void Release()
		{
			list.Clear();
		}
	}
}

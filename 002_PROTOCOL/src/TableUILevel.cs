using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// Menu buttons by palace level and division ("MAIN", "SUB"), each division in Sort order; the
/// first row of a Sort wins.
/// </summary>
public class TableUILevel : NrTSingleton<TableUILevel>, ITable
{
	Dictionary<int, Dictionary<string, SortedDictionary<int, NrUILevel>>> _infoList = new Dictionary<int, Dictionary<string, SortedDictionary<int, NrUILevel>>>();

	TableUILevel() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrUILevel info = isr as NrUILevel;
		if (info == null)
		{
			Debug.LogError("NrUILevel cast error!");
			return;
		}

		if (!_infoList.ContainsKey(info.PalaceLv))
		{
			_infoList.Add(info.PalaceLv, new Dictionary<string, SortedDictionary<int, NrUILevel>>());
		}
		if (!_infoList[info.PalaceLv].ContainsKey(info.Division))
		{
			_infoList[info.PalaceLv].Add(info.Division, new SortedDictionary<int, NrUILevel>());
		}
		if (!_infoList[info.PalaceLv][info.Division].ContainsKey(info.Sort))
		{
			_infoList[info.PalaceLv][info.Division].Add(info.Sort, info);
		}
	}

	/// <summary>
	/// The division's buttons at the level; null where the table has none.
	/// </summary>
	public SortedDictionary<int, NrUILevel> GetList(int level, string division)
	{
		if (_infoList.ContainsKey(level) && _infoList[level].ContainsKey(division))
		{
			return _infoList[level][division];
		}
		return null;
	}
}

using System.Collections.Generic;

/// <summary>
/// The kinds of the generals the player owns, in kind order: refresh collects them from the
/// territory's unit groups (a group with units whose unit info is of the general type, 2), Clear
/// forgets them at logout.
/// </summary>
public class OwnedGenerals : NrTSingleton<OwnedGenerals>
{
	private List<int> m_GeneralKinds = new List<int>();

	private OwnedGenerals()
	{
	}

	public void refresh()
	{
		m_GeneralKinds.Clear();
		foreach ( CTerritoryUnitGroup unitGroup in NrTSingleton<CTerritory>.Instance.GetUnitList() )
		{
			if ( unitGroup.Count <= 0 )
			{
				continue;
			}

			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( unitGroup.kind );
			if ( info != null && info.Type == 2 )
			{
				m_GeneralKinds.Add( unitGroup.kind );
			}
		}
		m_GeneralKinds.Sort();
	}

	public List<int> get_owned_general_kinds()
	{
		return m_GeneralKinds;
	}

	public void Clear()
	{
		m_GeneralKinds.Clear();
	}
}

/*
 * Groups leaderboard entries by kind, keeping every entry in load order. GetList builds a new list
 * on each call. It keeps only the entries whose package name plus ".MainActivity" equals the Java
 * class name held in the global reference.
 */
namespace BaseTable {
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class TableLeaderboard : NrTSingleton<TableLeaderboard> , ITable
{
	public enum eLeaderboardKind
	{
		LK_BATTLE_RTS_RANKING_WIN = 1,
	}
	
	
	public Dictionary<int, List<NrLeaderboard>> m_LeaderboardList = new Dictionary<int, List<NrLeaderboard>>();

	TableLeaderboard()
	{		
	}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrLeaderboard temp = isr as NrLeaderboard;

		if (temp != null) {
			Add(temp);
		} else {
			MPLOG.LogError("NrLeaderboard error!");
		}
	}

	public void Add(NrLeaderboard info)
	{
		// Entries are appended, and duplicates are kept.
		if (m_LeaderboardList.ContainsKey(info.i32Kind))
		{
			m_LeaderboardList[info.i32Kind].Add(info);
		}
		else
		{		
			List<NrLeaderboard> list = new List<NrLeaderboard>();
			
			list.Add(info);
			m_LeaderboardList.Add(info.i32Kind, list);
		}
	}

	public List<NrLeaderboard> GetList(int i32Kind)
	{
		if(m_LeaderboardList.ContainsKey(i32Kind))
		{
			List<NrLeaderboard> list = new List<NrLeaderboard>();
			string packageName = string.Empty;
			
			for (int i = 0; i < m_LeaderboardList[i32Kind].Count; ++i )
			{
				// For example, a package name "a.b" becomes "a.b.MainActivity" before the
				// comparison.
				packageName = string.Format("{0}.MainActivity", m_LeaderboardList[i32Kind][i].strPackageName);
				
				if( NrGlobalReference.Instance.AndroidJavaClassName == packageName)
				{
					list.Add(m_LeaderboardList[i32Kind][i]);
				}
			}
			
			return list;
		}
		else
		{
			// An unknown kind gives an empty list, never null.
			return new List<NrLeaderboard>();
		}
	}
}
}

using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// Achievements by kind, kept as the leaderboards are: GetList gives those of the running
	/// build's package.
	/// </summary>
	public class TableAchievement : NrTSingleton<TableAchievement>, ITable
	{
		public enum eAchievementKind
		{
			AK_UPGRADE_PRINCESS = 1,
			AK_COMPLETE_PLUNDER,
			ATTACK_COUNT,
			QUEST_CLEAR,
			QUEST_ATTACK_COMPLETE,
			PVP,
			PVP_WIN,
			LOCAL_COMMUNITY_ALL_RANK,
			GUILD_CREATE_OR_JOIN,
			GOLDENAGE_S9GRANDMASTER,
			GOLDENAGE_REINFORCEMENTSUPREME,
		}

		public Dictionary<int, List<NrAchievement>> m_AchievementList = new Dictionary<int, List<NrAchievement>>();

		TableAchievement() {}

		public bool Initialize()
		{
			return true;
		}

		public void Add(ISetRow isr)
		{
			NrAchievement info = isr as NrAchievement;
			if (info == null)
			{
				MPLOG.LogError("NrAchievement error!");
				return;
			}

			if (!m_AchievementList.ContainsKey(info.i32Kind))
			{
				m_AchievementList.Add(info.i32Kind, new List<NrAchievement>());
			}
			m_AchievementList[info.i32Kind].Add(info);
		}

		/// <summary>
		/// A new list of the kind's rows whose package is the running Android activity's; an
		/// unknown kind gives an empty list.
		/// </summary>
		public List<NrAchievement> GetList(int i32Kind)
		{
			List<NrAchievement> list = new List<NrAchievement>();
			List<NrAchievement> rows;
			if (m_AchievementList.TryGetValue(i32Kind, out rows))
			{
				for (int i = 0; i < rows.Count; ++i)
				{
					if (NrGlobalReference.Instance.AndroidJavaClassName == string.Format("{0}.MainActivity", rows[i].strPackageName))
					{
						list.Add(rows[i]);
					}
				}
			}
			return list;
		}
	}
}

/*
 * Tracks points per team against a target total: AddTotalPoint raises the target, AddPoint adds to
 * one team and to a sum across all teams, and progress and IsAllBroken compare against the target.
 * It also lists bonus units and reports when none is alive. HuntRecord holds one kill.
 */
using System.Collections.Generic;
using UnityEngine;
using static GameDef;

namespace Simulator {
	class BreakPoint {
		int total;
		Dictionary<int, int> pointList;
		int sum;
		List<BattleUnit> bonusUnit;

		public BreakPoint() {
			total = 0;
			pointList = new Dictionary<int, int>();
			sum = 0;
			bonusUnit = new List<BattleUnit>();
		}

		public void AddTotalPoint(int add) {
			total += add;
		}

		/// <summary>
		/// Returns the team's running total: adding 30 then 20 for team 1 returns 30, then 50.
		/// </summary>
		public int AddPoint(int teamID, int add) {
			if (pointList.ContainsKey(teamID)) {
				pointList[teamID] += add;
			}
			else {
				pointList.Add(teamID, add);
			}

			sum += add;

			return pointList[teamID];
		}

		public int GetPoint(int teamID) {
			if (!pointList.ContainsKey(teamID))
				return 0;

			return pointList[teamID];
		}

		public int GetTotalPoint() {
			return total;
		}

		public float GetBreakProgress(int teamID) {
			if (!pointList.ContainsKey(teamID))
				return 0;

			// 30 of a total of 120 gives 0.25; with total 0 the float division gives Infinity or
			// NaN.
			return (float)pointList[teamID] / (float)total;
		}

		public bool IsAllBroken() {
			if (total == 0)
				return false;

			// Uses the sum of all teams, so a total of 100 is reached by 60 and 40 from two teams.
			if (sum < total)
				return false;

			return true;
		}

		public void AddBonusUnit(BattleUnit _bonusUnit) {
			bonusUnit.Add(_bonusUnit);
		}

		//보너스 유닛이 모두 파괴되었는지 확인
		public bool CheckBonusComplete() {
			// Stops at the first live unit; an empty list counts as complete.
			int count = 0;
			for (int i = 0; i < bonusUnit.Count; i++) {
				if (GameDef.IsTargetLive(bonusUnit[i])) {
					break;
				}
				count++;
			}

			return count == bonusUnit.Count;
		}

	}
	/// <summary>
	/// Killer and victim uid, kind and level, plus the time recorded.
	/// </summary>
	public class HuntRecord
	{
		// Attacker UID
		public long killer_unit_uid;
		public int killer_unit_kind;
		public int killer_unit_level;

		// Dead Unit UID
		public long dead_unit_uid;
		public int dead_unit_kind;
		public int dead_unit_level;

		public float record_time;
	}
	
}

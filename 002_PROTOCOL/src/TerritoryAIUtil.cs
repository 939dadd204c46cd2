using NavMeshPlus.Plugin;
using UnityEngine;

internal static class TerritoryAIUtil
{
	public delegate bool CheckCellFunc(float x, float y);

	/// <summary>
	/// A new roaming goal for a unit of the wild, every 2 to 4 seconds (true only then): a random
	/// point within range of the unit on a nature cell, pushed outward by up to outDist steps where
	/// it lies near the human area.
	/// </summary>
	public static bool FindTargetNaturePos(TBaseObj obj, CheckCellFunc IsNatureCell, int outDist, float range, ref Vector3 goal, ref float nextUpdateTime)
	{
		if (Time.time < nextUpdateTime)
		{
			return false;
		}
		nextUpdateTime = Time.time + Random.Range(2f, 4f);

		Vector3 pos = obj.CenterPos;
		goal = new Vector3(pos.x + Random.Range(-range, range), pos.y, pos.z + Random.Range(-range, range));
		if (!IsNatureCell(goal.x, goal.z))
		{
			return false;
		}
		RetargetAwayFromHumanArea(IsNatureCell, outDist, ref goal);
		return true;
	}

	/// <summary>
	/// Walks back from the goal toward the grid centre one unit at a time; if it leaves nature
	/// cells within outDist steps, the goal is pushed further outward.
	/// </summary>
	private static void RetargetAwayFromHumanArea(CheckCellFunc IsNatureCell, int outDist, ref Vector3 goal)
	{
		Vector3 centerWorldPos = NavGridMain.GetCenterWorldPos();
		Vector3 normalized = goal - centerWorldPos;
		normalized.y = 0f;
		normalized.Normalize();
		int num = 0;
		centerWorldPos = goal;
		while (num < outDist)
		{
			centerWorldPos -= normalized;
			if (!IsNatureCell(centerWorldPos.x, centerWorldPos.z))
			{
				break;
			}
			num++;
		}
		if (num < outDist)
		{
			// Random.Range with ints excludes the upper bound 4, so this yields outDist - num up
			// to 3 steps when outDist - num is below 4.
			num = Random.Range(outDist - num, 4);
			while (num > 0)
			{
				goal = goal + normalized;
				num--;
			}
		}
	}
}

using System.Collections.Generic;

/// <summary>
/// Shares of the units a defence camp deploys, and the generals of the camps.
/// </summary>
public static class CampUnitTool
{
	/// <summary>
	/// Scales the rates to shares of 100 (rate_float exact, rate rounded down); all-zero rates are
	/// left as they are.
	/// </summary>
	public static void Normalize(List<CampUnitData> datas)
	{
		int sum = 0;
		for (int i = 0; i < datas.Count; i++)
			sum += datas[i].rate;
		if (sum <= 0)
			return;
		for (int i = 0; i < datas.Count; i++)
		{
			datas[i].rate_float = datas[i].rate * 100f / sum;
			datas[i].rate = (int)datas[i].rate_float;
		}
	}

	/// <summary>
	/// Spreads total (of 100) over the datas in proportion to their rates, evenly when all are
	/// zero (rate_float exact, rate rounded down).
	/// </summary>
	public static void arrange(List<CampUnitData> datas, int total)
	{
		float sum = 0f;
		for (int i = 0; i < datas.Count; i++)
			sum += datas[i].rate_float;
		for (int i = 0; i < datas.Count; i++)
		{
			datas[i].rate_float = sum > 0f ? datas[i].rate_float * total / sum : (float)total / datas.Count;
			datas[i].rate = (int)datas[i].rate_float;
		}
	}

	/// <summary>
	/// The camps (in camp order) whose set general is not among the available ones get one of the
	/// available generals that no camp has yet, in list order, while some are left.
	/// </summary>
	public static Dictionary<long, int> get_new_general_camp(List<int> generals, List<long> camps, Dictionary<long, CampGeneralData> campGenerals)
	{
		Dictionary<long, int> result = new Dictionary<long, int>();
		List<int> free = new List<int>(generals);
		foreach (CampGeneralData data in campGenerals.Values)
			free.Remove(data.generalkind);

		for (int i = 0; i < camps.Count && free.Count > 0; i++)
		{
			CampGeneralData data;
			if (campGenerals.TryGetValue(camps[i], out data) && generals.Contains(data.generalkind))
				continue;
			result.Add(camps[i], free[0]);
			free.RemoveAt(0);
		}
		return result;
	}
}

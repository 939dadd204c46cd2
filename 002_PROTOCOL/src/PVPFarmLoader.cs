/*
 * Loads PVP farm rows into the TablePVPFarm singleton and logs the row count. Each row of the
 * "[Table]" section gives six values, read by position into an NrTablePVPFarm.
 */
using ValtaNix;

public static class PVPFarmLoader
{
	static void CommonParse(NDataReader dr)
	{
		if (dr.BeginSection("[Table]") == false)
		{
			return;
		}

		int count = 0;

		foreach (NDataReader.Row row in dr)
		{
			BaseTable.NrTablePVPFarm p = new BaseTable.NrTablePVPFarm();

			int columnId = 0;
			// Columns 0 to 5 follow this exact read order. The table receives the object without a
			// separate key.
			row.GetColumn(columnId++, ref p.Palace_Capacity);

			row.GetColumn(columnId++, ref p.Farm_Capacity);
			row.GetColumn(columnId++, ref p.MaxCapacity);
			row.GetColumn(columnId++, ref p.Get_Gold);
			row.GetColumn(columnId++, ref p.Get_Goldtime);
			row.GetColumn(columnId++, ref p.Capacity_General);
			NrTSingleton<BaseTable.TablePVPFarm>.Instance.Add(p);
			++count;
		}

		NDebug.Log("TablePVPFarm Count = {0}", count);
	}

	public static void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if (MonoPatch.Helper_TxtToGameData(filepath, ref dr))
		{
			CommonParse(dr);
		}
	}
}

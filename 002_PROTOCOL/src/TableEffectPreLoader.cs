/*
 * Reads the [Table] section of a text data file and passes column 0 of each row, a file name, to
 * the TableEffectPreLoad singleton. It then logs how many rows were read.
 */
using ValtaNix;
using BaseTable;
using UnityEngine;

public static class TableEffectPreLoader
{
    static private void CommonParse(ValtaNix.NDataReader dr)
    {
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;

        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrEffectPreLoad info = new NrEffectPreLoad();
            
            row.GetColumn(0, out info.FileName);
          
            NrTSingleton<BaseTable.TableEffectPreLoad>.Instance.Add(info.FileName);

            ++count;
        }

        NDebug.Log("TablePvPMakeUnitInfo Count = {0}", count);
    }

    public static void LoadTXT(string filepath)
    {
		ValtaNix.NDataReader dr = new NDataReader();
		// Nothing is parsed unless MonoPatch.Helper_TxtToGameData succeeds.
		if (MonoPatch.Helper_TxtToGameData(filepath, ref dr) == true)
		{
        	TableEffectPreLoader.CommonParse(dr);		
		}
    }
}

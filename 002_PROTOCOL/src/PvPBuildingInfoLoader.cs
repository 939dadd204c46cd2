/*
 * Reads PvP building definitions from a text data file and registers each one in the
 * BaseTable.TablePvpBuildingInfo singleton under its building kind. LoadTXT converts the file into
 * a reader, returning early if that fails. CommonParse then walks the rows of the [Table] section,
 * filling each field by column position.
 */
using UnityEngine;

public static class PvPBuildingInfoLoader {

     static void CommonParse(ValtaNix.NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int cnt = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
			int	c=0;
            BaseTable.NrPvpBuilding info = new BaseTable.NrPvpBuilding();
			// Thirteen columns are read in fixed order starting at 0, so adding or moving a column
			// in the file shifts every later field.
			row.GetColumn( c++, ref info.buildingkind );
			row.GetColumn( c++, ref info.buildingcode );
			row.GetColumn( c++, ref info.buildingname );

			row.GetColumn( c++, ref info.sort );
			row.GetColumn( c++, ref info.cost );
			row.GetColumn( c++, ref info.maketime );
			row.GetColumn( c++, ref info.require_buildingkind );
			row.GetColumn( c++, ref info.require_techkind  );
			row.GetColumn( c++, ref info.SameTimeProduction  );
			row.GetColumn( c++, ref info.Nation );
			row.GetColumn( c++, ref info.text_Nation );
			row.GetColumn( c++, ref info.pot_Image );
			row.GetColumn( c++, ref info.text_Explain );

            // Each row is handed over keyed by its buildingkind, in file order.
            NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Add(info.buildingkind, info);
            ++cnt;
        }
        NDebug.Log("TablePvpBuildingInfo Count = {0}", cnt);

    }
    public static void LoadTXT(string filepath)
    {
        ValtaNix.NDataReader dr = new ValtaNix.NDataReader();
        if (!MonoPatch.Helper_TxtToGameData(filepath, ref dr))
        {
            return;
        }

        CommonParse(dr);
    }
}

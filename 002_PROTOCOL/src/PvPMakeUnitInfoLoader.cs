/*
 * Reads PvP unit production definitions from a text data file and registers each in the
 * BaseTable.TablePvPMakeUnitInfo singleton, keyed by unit kind. LoadTXT turns the file into a
 * reader and returns early if that fails. CommonParse fills one info object per row of the [Table]
 * section by column position, then adds it.
 */
using UnityEngine;

using System;

public static class PvPMakeUnitInfoLoader
{

    static void CommonParse(ValtaNix.NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }
        int cnt = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            int c = 0;
            BaseTable.NrPvPMakeUnitInfo info = new BaseTable.NrPvPMakeUnitInfo();
            // Twenty-one columns are read in fixed order from 0. remake_cost sits between cost and
            // firstmaketime and Type is last, so the file layout must match this sequence exactly.
            row.GetColumn(c++, ref info.unitKind);
            row.GetColumn(c++, ref info.unitCode);
            row.GetColumn(c++, ref info.unitName);
            row.GetColumn(c++, ref info.sort);
            row.GetColumn(c++, ref info.cost);
			row.GetColumn( c++, ref info.remake_cost ) ;
            row.GetColumn(c++, ref info.firstmaketime); // 생산 시작 시간
			row.GetColumn( c++, ref info.makeTime ) ;
            row.GetColumn(c++, ref info.requireBuildingKind);
            row.GetColumn(c++, ref info.requireBuildingName);
            row.GetColumn(c++, ref info.requireBarrackLevel);
            row.GetColumn(c++, ref info.requireCampKind);
			row.GetColumn( c++, ref info.RemainTime ) ;
			row.GetColumn( c++, ref info.privateUnitSpace ) ;
			row.GetColumn( c++, ref info.requireTechKind ) ;
			row.GetColumn( c++, ref info.unit_maxnum ) ;
			row.GetColumn( c++, ref info.nation ) ;
			row.GetColumn( c++, ref info.text_nation ) ;
			row.GetColumn( c++, ref info.pot_image ) ;
			row.GetColumn( c++, ref info.text_explain ) ;
			row.GetColumn( c++, ref info.Type ) ;

            // Rows are registered by unitKind in file order, and the total count is logged once
            // all rows are read.
            NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Add(info.unitKind, info);
            ++cnt;
        }
        NDebug.Log("TablePvPMakeUnitInfo Count = {0}", cnt);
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

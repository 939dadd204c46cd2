/*
 * Keeps lists of PvP buildings per map kind, each entry describing a building's kind, level, grid
 * position, state, color and facing. NrPvpBuild.SetData fills one entry from a data row, and whole
 * lists are registered through TablePvpBuild.Add. Only the first list handed in for a map kind is
 * kept.
 */
using UnityEngine;
using System.Collections.Generic;
//--------------------------------------------------
// class : pvp Build
//--------------------------------------------------
public class NrPvpBuild {
    public int buildingkind;
    public string buildingcode = string.Empty;
    public string buildingname = string.Empty;
    public int building_lv;
    public int position_x;
    public int position_y;
    public int hp_level;
    public int status;
    public int color;
    public int direction;
    public NrPvpBuild()
	{
	}

    public void SetData(ValtaNix.NDataReader.Row row)
	{
		// Ten columns are read in fixed order starting at column 0.
		int c = 0;

		row.GetColumn( c++, ref buildingkind);
		row.GetColumn( c++, ref buildingcode);
		row.GetColumn( c++, ref buildingname);
		row.GetColumn( c++, ref building_lv);
		row.GetColumn( c++, ref position_x);
		row.GetColumn( c++, ref position_y);
		row.GetColumn( c++, ref hp_level);
		row.GetColumn( c++, ref status);
		row.GetColumn( c++, ref color);
		row.GetColumn( c++, ref direction);
	}
}

//--------------------------------------------------
// class : TablePvPBuild
//--------------------------------------------------
public class TablePvpBuild : NrTSingleton< TablePvpBuild > {
    /// <summary>
    /// Maps map kind to the list passed to Add; the stored value is a reference to that same list
    /// object.
    /// </summary>
    public Dictionary<int, List<NrPvpBuild>> BuildList = new Dictionary<int, List<NrPvpBuild>>();

    //////////////////////////////////////////////////////////////////////////
    TablePvpBuild()
    {
    }
    public bool Initialize()
    {
        return true;
    }

    //------------------------------------------------------------------------
    public List<NrPvpBuild> Get(int mapkind)
    {
        if (!BuildList.ContainsKey(mapkind))
        {
            // Returns null for a map kind that has no registered list.
            return null;
        }
        return BuildList[mapkind];
    }

    //------------------------------------------------------------------------
    public void Add(int mapkind, List<NrPvpBuild> newData)
    {
        // If the map kind already has a list, the new one is ignored, neither merged nor used as a
        // replacement.
        if (!BuildList.ContainsKey(mapkind))
        {
            BuildList.Add(mapkind, newData);
        }
    }
}

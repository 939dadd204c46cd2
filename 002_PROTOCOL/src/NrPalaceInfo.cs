/*
 * Holds limits for each building kind by palace level, and answers how many of a building the
 * palace allows and from which level it can first be built. Rows arrive either through Add, which
 * receives an already-filled NrPalaceInfo, or through LoadTXT, which converts a text file and
 * parses its [Table] section. Both paths end in AddPalaceInfo. Each kind gets a fixed 22-slot
 * array where slot level-1 holds that level's row, so Get, MaxCount and GetPalaceLevelForBuild all
 * read the same arrays.
 */
using UnityEngine;

using System.Collections.Generic;

public class NrPalaceInfo : ValtaNix.ISetRow {
	public	int				BuildingKind;
	public	int				PalaceLevel;
    public string BuildingName = string.Empty;
    public string BuildingCode = string.Empty;
	public	int				BuildingNum;
	public	int				NeedFarmNum;
	public	int				NeedWarehouseNum;

	public NrPalaceInfo()
	{
	}

    /// <summary>
    /// Columns are read in a fixed order starting at column 0, so inserting or reordering a column
    /// in the data shifts every later field.
    /// </summary>
    public void SetData( ValtaNix.NDataReader.Row row )
	{
		int c = 0 ;

        row.GetColumn(c++, ref BuildingKind);
        row.GetColumn(c++, ref PalaceLevel);
        row.GetColumn(c++, ref BuildingName);
        row.GetColumn(c++, ref BuildingCode);
        row.GetColumn(c++, ref BuildingNum);
        row.GetColumn(c++, ref NeedFarmNum);
        row.GetColumn(c++, ref NeedWarehouseNum);
	}
}

//-------------------------------------
public class TablePalaceInfo : NrTSingleton< TablePalaceInfo >, ValtaNix.ITable
{
	/// <summary>
	/// Maps building kind to an array of 22 rows indexed by palace level minus one; slots for
	/// levels with no row stay null.
	/// </summary>
	public	Dictionary< int, NrPalaceInfo[] >	PalaceTable		= new Dictionary< int, NrPalaceInfo[] >();

	//////////////////////////////////////////////////////////////////////////
	TablePalaceInfo()
	{
	}
	//------------------------------------------------------------------------
    public bool Initialize()
    {
        return true;
    }
    public void Add(ValtaNix.ISetRow isr)
    {
        NrPalaceInfo info = isr as NrPalaceInfo;
        if (info != null)
        {
            AddPalaceInfo(info.BuildingKind, info.PalaceLevel, info);
        }
        else
        {
            // A row of any other type is logged and dropped rather than stored.
            Debug.LogError("NrPalaceInfo cast error!");
        }
    }
    void CommonParse(ValtaNix.NDataReader dr)
    {
        // Only rows after the [Table] section header are read; if that header is missing, nothing
        // is added.
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }
        int cnt = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrPalaceInfo info = new NrPalaceInfo();
            info.SetData(row);
            AddPalaceInfo(info.BuildingKind, info.PalaceLevel, info);
            ++cnt;
        }
        NDebug.Log("PalaceInfo Count = {0}", cnt);
    }
    public void LoadTXT(string filepath)
    {
        ValtaNix.NDataReader dr = new ValtaNix.NDataReader();
        if (!MonoPatch.Helper_TxtToGameData(filepath, ref dr))
        {
            return;
        }

        CommonParse(dr);
    }
	//------------------------------------------------------------------------
	public void		AddPalaceInfo( int kind, int level, NrPalaceInfo info )
	{
		if ( !PalaceTable.ContainsKey( kind ) )
		{
			// The array is created the first time a kind appears and is sized for levels 1 to 22.
			NrPalaceInfo[] table = new NrPalaceInfo[ 22 ] ;
			
			PalaceTable.Add( kind, table );
		}
		
		// Level must be 1 to 22. Level 3 lands in slot 2, while 0 or 23 falls outside the array
		// and throws. A second row with the same kind and level overwrites the first.
		PalaceTable[ kind ][ level - 1 ] = info ;
	}

	//------------------------------------------------------------------------
	public NrPalaceInfo Get( int kind, int level )
	{
		// This range check keeps the level-1 index inside the array. An unknown kind also returns
		// null, and so does a known kind whose slot for that level was never filled.
		if ( level < 1 || level > 22 )
		{
			return null ;
		}

	    if ( !PalaceTable.ContainsKey( kind ) )
	    {
	        return null ;
	    }
		
		return PalaceTable[ kind ][ level - 1 ] ;
	}

	//------------------------------------------------------------------------
	public int	MaxCount( int kind, int palacelevel )
	{
		NrPalaceInfo info = Get( kind, palacelevel ) ;
		// A missing row yields 0, the same value as a row whose BuildingNum is 0.
		if ( info == null )
		{
			return 0 ;
		}
		return info.BuildingNum;
	}

	//--------------------------------------------------
	// 건설 가능한 최소 궁전 레벨
	//--------------------------------------------------
	public int GetPalaceLevelForBuild( int kind )
	{
		if ( !PalaceTable.ContainsKey( kind ) )
		{
			return 0 ;
		}

		NrPalaceInfo[]	list = PalaceTable[ kind ] ;
		// Scans from level 1 upward and returns the PalaceLevel of the first row allowing at least
		// one building. If levels 1 and 2 have BuildingNum 0 and level 3 has 1, the result is 3. A
		// result of 0 means an unknown kind or no level that allows the building.
		for ( int i = 0 ; i < list.Length ; ++i )
		{
			if ( list[ i ] != null && list[ i ].BuildingNum > 0 )
			{
				return list[ i ].PalaceLevel ;
			}
		}

		return 0 ;
	}
}

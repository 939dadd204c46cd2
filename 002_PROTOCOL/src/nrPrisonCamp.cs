/*
 * Maps prison camp level to its capacity and answers capacity lookups, returning 0 for unknown
 * levels. Rows come either through Add, which takes a filled NrPrisonCamp, or through LoadTXT.
 * LoadTXT parses a text file's [Table] section and reads the two columns directly without creating
 * NrPrisonCamp objects.
 */
using UnityEngine;

using System.Collections.Generic;
//--------------------------------------------------
// class : data
//--------------------------------------------------
public class NrPrisonCamp : ValtaNix.ISetRow {
	public	int	level ;
	public	int	capacity ;
	public NrPrisonCamp()
	{
	}
    public void SetData(ValtaNix.NDataReader.Row row)
	{
		int c = 0;

		row.GetColumn( c++, ref level);
		row.GetColumn( c++, ref capacity);
	}
}

// whip <list name="TablePrisonCamp">
//--------------------------------------------------
// class : 감옥 수용 인원 테이블
//--------------------------------------------------
public class TablePrisonCamp : NrTSingleton< TablePrisonCamp > , ValtaNix.ITable
{
    /// <summary>
    /// Maps level to capacity. On either loading path, a second row for the same level makes
    /// Dictionary.Add throw ArgumentException.
    /// </summary>
    public Dictionary<int, int> prisoncamp = new Dictionary<int, int>();
	TablePrisonCamp()
	{
	}
    public bool Initialize()
    {
        return true;
    }
    public void Add(ValtaNix.ISetRow isr)
    {
        NrPrisonCamp info = isr as NrPrisonCamp;
        if (info != null)
        {
            prisoncamp.Add(info.level, info.capacity);
        }
        else
        {
            Debug.LogError("NrPrisonCamp cast error!");
        }
    }
    void CommonParse(ValtaNix.NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int cnt = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
			int	level = 0 ;
			int capacity = 0;

			// Column 0 is the level and column 1 the capacity, the same order NrPrisonCamp.SetData
			// uses.
			row.GetColumn( 0, ref level );
			row.GetColumn( 1, ref capacity );

			prisoncamp.Add( level, capacity) ;
			
			++cnt;
        }

		NDebug.Log( "PrisonCampCapacity Count = {0}", cnt ) ;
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
	//////////////////////////////////////////////////////////////////////////
	public	int		GetCapacity( int level )
	{
		// A missing level returns 0; with rows only for levels 1 to 3, level 4 yields 0.
		if ( !prisoncamp.ContainsKey( level ) )
		{
			return 0 ;
		}
		return prisoncamp[level];
	}
}
// whip </list>

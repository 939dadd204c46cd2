/*
 * Indexes PvP UI level rows by palace level, then by a Division name, then by a Sort number, so
 * GetList can return one division's rows ordered by Sort. Rows that come via Add are inserted
 * through AddUILevel. Rows read by LoadTXT from a text file's [Table] section go through an inline
 * copy of the same logic. Collections at each level are created on first use, and only the first
 * row for a given palace level, division and Sort is kept.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
//--------------------------------------------------
// class : data
//--------------------------------------------------
public class NrPvPUILevel : ValtaNix.ISetRow {
	public	int		PalaceLv;
	public	string	Division = string.Empty;
	public	int		Sort;
	public	string	Type = string.Empty;
	public	int		ConditionFlag;
	
	public NrPvPUILevel()
	{
	}
    public void SetData( ValtaNix.NDataReader.Row row )
	{
		// Five columns are read by fixed index, 0 to 4.
		row.GetColumn(0, ref PalaceLv);
		row.GetColumn(1, ref Division);
		row.GetColumn(2, ref Sort);
		row.GetColumn(3, ref Type);
		row.GetColumn(4, ref ConditionFlag);
	}
}

// whip <list name="TablePvPUILevel">
//--------------------------------------------------
// class : PvP UI 레벨 테이블
//--------------------------------------------------
public class TablePvPUILevel : NrTSingleton< TablePvPUILevel > , ValtaNix.ITable
{
	/// <summary>
	/// Keyed by PalaceLv, then Division, then Sort. The inner SortedDictionary yields rows in
	/// ascending Sort order whatever order the file lists them in.
	/// </summary>
	public	Dictionary< int, Dictionary< string, SortedDictionary< int, NrPvPUILevel > > >	_infoList
		= new Dictionary<int, Dictionary<string, SortedDictionary<int, NrPvPUILevel>>>() ;

	//////////////////////////////////////////////////////////////////////////
	TablePvPUILevel()
	{
	}
    public bool Initialize()
    {
        return true;
    }
    public void Add(ValtaNix.ISetRow isr)
    {
        NrPvPUILevel info = isr as NrPvPUILevel;
        if (info != null)
        {
            AddUILevel(info);
        }
        else
        {
            Debug.LogError("NrPvPUILevel cast error!");
        }
    }

    //------------------------------------------------------------------------
	void	AddUILevel( NrPvPUILevel info )
	{
		// The outer and middle maps are created only when absent, so rows that share a palace
		// level or division share the same collections.
		if ( !_infoList.ContainsKey( info.PalaceLv ) )
		{
			Dictionary< string, SortedDictionary<int, NrPvPUILevel> >	list 
				= new Dictionary<string, SortedDictionary<int, NrPvPUILevel>>() ;

			_infoList.Add( info.PalaceLv, list ) ;
		}

		if ( !_infoList[ info.PalaceLv ].ContainsKey( info.Division ) )
		{
			SortedDictionary<int, NrPvPUILevel>	order
				= new SortedDictionary<int, NrPvPUILevel>();

			_infoList[ info.PalaceLv ].Add( info.Division, order );
		}

		// A repeated Sort within the same palace level and division is ignored, and the first row
		// read stays.
		if ( !_infoList[ info.PalaceLv ][ info.Division ].ContainsKey( info.Sort ) )
		{
			_infoList[ info.PalaceLv ][ info.Division ].Add( info.Sort , info );
		}
	}
	//------------------------------------------------------------------------
    void CommonParse(ValtaNix.NDataReader dr)
	{
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int cnt = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrPvPUILevel info = new NrPvPUILevel();
            info.SetData(row);

			// Same insertion steps as AddUILevel; both copies must be kept in step if the grouping
			// rule changes.
			if ( !_infoList.ContainsKey( info.PalaceLv ) )
			{
				Dictionary< string, SortedDictionary<int, NrPvPUILevel> >	list 
					= new Dictionary<string, SortedDictionary<int, NrPvPUILevel>>() ;

				_infoList.Add( info.PalaceLv, list ) ;
			}

			if ( !_infoList[ info.PalaceLv ].ContainsKey( info.Division ) )
			{
				SortedDictionary<int, NrPvPUILevel>	order
					= new SortedDictionary<int, NrPvPUILevel>();

				_infoList[ info.PalaceLv ].Add( info.Division, order );
			}

			if ( !_infoList[ info.PalaceLv ][ info.Division ].ContainsKey( info.Sort ) )
			{
				_infoList[ info.PalaceLv ][ info.Division ].Add( info.Sort , info ) ;
			}
            ++cnt;
        }
        NDebug.Log("pvp ui level count = {0}", cnt);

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
	public	SortedDictionary< int, NrPvPUILevel >	GetList( int grade, string division )
	{
		// grade is matched against the PalaceLv keys, and the result is null when either key is
		// absent. The stored sorted collection itself is returned, so callers can see and alter
		// the table's own data. Rows with Sort 5, 2 and 9 under one division iterate as 2, 5, 9.
		if ( _infoList.ContainsKey( grade ) &&_infoList[ grade ].ContainsKey( division ) )
		{
			return _infoList[ grade ][ division ];
		}

		return null ;
	}
}
// whip </list>

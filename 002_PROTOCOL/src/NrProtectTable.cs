/*
 * Keeps a flat list of protection options, each with a day count, a cash cost and a title text
 * fetched from NTextManager by type and index at load time. Rows are added either through Add or
 * by LoadTXT parsing a text file's [Table] section. Get then scans the list for a matching day
 * count.
 */
using UnityEngine;

using System.Collections.Generic;

public class NrTableProtectInfo : ValtaNix.ISetRow {
	public	int	protecttime_day ;
	public	int	cost_cash ;
	public	string	title_Type;
	public	string	title_Idx;
	public	string	title;
	public NrTableProtectInfo()
	{
	}

    public void SetData( ValtaNix.NDataReader.Row row )
	{
		int c = 0;
		row.GetColumn( c++ , ref protecttime_day ) ;
		row.GetColumn( c++ , ref cost_cash ) ;
		row.GetColumn( c++ , ref title_Type ) ;
		row.GetColumn( c++ , ref title_Idx ) ;
		row.GetColumn( c++ , ref title ) ;
	}
}

public class TableProtect : NrTSingleton< TableProtect >, ValtaNix.ITable {
	
	/// <summary>
	/// Rows stay in insertion order, and nothing prevents two rows from sharing a protecttime_day.
	/// </summary>
	public List<NrTableProtectInfo>	ProtectTable = new List<NrTableProtectInfo>();
	//////////////////////////////////////////////////////////////////////////

	TableProtect()
	{
	}
    public bool Initialize()
    {
        return true;
    }
    public void Add(ValtaNix.ISetRow isr)
    {
        NrTableProtectInfo info = isr as NrTableProtectInfo;
        if (info != null)
        {
            AddProTectInfo(info);
        }
        else
        {
            Debug.LogError("NrTableProtectInfo cast error!");
        }
    }
    private void AddProTectInfo(NrTableProtectInfo info)
    {
        // The title column's value is replaced by the text looked up from title_Type and
        // title_Idx.
        info.title = ValtaNix.NTextManager.Instance.GetText(info.title_Type, info.title_Idx);
        ProtectTable.Add(info);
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
			NrTableProtectInfo info = new NrTableProtectInfo() ;

			// Reads the same five columns in the same order as NrTableProtectInfo.SetData, so both
			// must change together if the file layout changes.
			int	c = 0 ;

            row.GetColumn( c++, ref info.protecttime_day );
			row.GetColumn( c++, ref info.cost_cash );
			row.GetColumn( c++ , ref info.title_Type ) ;
			row.GetColumn( c++ , ref info.title_Idx ) ;
			// The title column is read only to keep the column positions in order; its value is
			// overwritten on the next line.
			row.GetColumn( c++ , ref info.title ) ;

			info.title = ValtaNix.NTextManager.Instance.GetText(info.title_Type, info.title_Idx);
			ProtectTable.Add( info ) ;

            ++cnt;
        }

        NDebug.Log("Protect Count = {0}", cnt);
    }

	//////////////////////////////////////////////////////////////////////////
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
	public NrTableProtectInfo	Get( int protecttime_day )
	{
		// A linear scan that returns the first row whose day count matches, or null. When two rows
		// share a day count, the one added earlier wins.
		foreach ( NrTableProtectInfo info in ProtectTable )
		{
			if ( info.protecttime_day == protecttime_day )
			{
				return info ;
			}
		}

		return null ;
	}
}

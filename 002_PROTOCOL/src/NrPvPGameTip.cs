/*
 * Holds a list of PvP game tips, each with text from NTextManager and an inclusive level range,
 * and picks one at random on request. Tips enter through Add or through LoadTXT, which parses a
 * text file's [Table] section. Get() draws from every tip, while Get(level) first filters into the
 * reused temptips buffer and then draws from that subset.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class NrPvPGameTip : ValtaNix.ISetRow {
	public	int		kind ;
	public	string	langtype = string.Empty ;
	public	string	langidx = string.Empty ;
	public	string	tip = string.Empty ;
	public	int		Min_Lv ;
	public	int		Max_Lv ;
	public	string	SpriteName = string.Empty ;


	public NrPvPGameTip()
	{
	}

    public void SetData( ValtaNix.NDataReader.Row row )
	{
		int	c = 0 ;

        row.GetColumn(c++, ref kind);

        row.GetColumn(c++, ref langtype);
        row.GetColumn(c++, ref langidx);
        row.GetColumn(c++, ref tip);
        // The tip column is read only to keep column positions aligned; the text found by langtype
        // and langidx replaces its value.
        tip = ValtaNix.NTextManager.Instance.GetText(langtype, langidx);
        row.GetColumn(c++, ref Min_Lv);
        row.GetColumn(c++, ref Max_Lv);
        row.GetColumn(c++, ref SpriteName);

        // Turns each two-character backslash-n sequence in the text into a real line break.
        tip = tip.Replace("\\n", "\n");
	}
}

public class TablePvPGameTip : NrTSingleton< TablePvPGameTip >, ValtaNix.ITable {
	
	public	List<NrPvPGameTip>	tips = new List<NrPvPGameTip>();
						/// <summary>
						/// A scratch list that Get(int) clears and refills on each call; its
						/// contents hold only until the next call.
						/// </summary>
						List<NrPvPGameTip>	temptips = new List<NrPvPGameTip>();

	//////////////////////////////////////////////////////////////////////////
	TablePvPGameTip()
	{
	}
    //------------------------------------------------------------------------
    public bool Initialize()
    {
        return true;
    }
    public void Add(ValtaNix.ISetRow isr)
    {
        NrPvPGameTip info = isr as NrPvPGameTip;
        if (info != null)
        {
            tips.Add(info);
        }
        else
        {
            Debug.LogError("NrPvPGameTip cast error!");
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
			NrPvPGameTip info = new NrPvPGameTip() ;
			info.SetData( row ) ;
            tips.Add(info);

            ++cnt;
        }
        NDebug.Log("pvp_gametip Count = {0}", cnt);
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
	public	string	Get()
	{
		if ( tips.Count == 0 )
		{
			return string.Empty ;
		}

		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// Count-1.
		return tips[ UnityEngine.Random.Range( 0, tips.Count ) ].tip ;
	}


	public	NrPvPGameTip	Get( int level )
	{
		if ( tips.Count == 0 )
		{
			return null ;
		}

		temptips.Clear() ;

		for ( int i = 0 ; i < tips.Count ; ++i )
		{
			// Both bounds are inclusive. With tips for levels 1-3 and 4-10, level 4 matches only
			// the second tip and level 3 only the first.
			if ( level >= tips[ i ].Min_Lv && level <= tips[ i ].Max_Lv )
			{
				temptips.Add( tips[ i ] ) ;
			}
		}

		// Returns null when no tip covers the level, even if the full list is not empty.
		if ( temptips.Count == 0 )
		{
			return null ;
		}

		return temptips[ UnityEngine.Random.Range( 0, temptips.Count ) ] ;
	}
}

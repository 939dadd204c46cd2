/*
 * Stores how many of each item a market makes at each market level, as a map from market level to
 * a map from item kind to NrMarketInfo. Rows come in through Add or through LoadTXT's parse, and
 * both go through AddMarketInfo, so duplicates are handled the same way on both paths. GetMakeNum
 * reads MakeNum back, and logs and returns 0 when the level or item kind is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class NrMarketInfo : ValtaNix.ISetRow
{
	public int		MarketLevel;
	public int		ItemKind;
	public string	ItemName	= string.Empty;
	public int		MakeNum;

	public NrMarketInfo()
	{
	}

	/// <summary>
	/// Columns 0 to 3 map to the four fields in declaration order.
	/// </summary>
	public void SetData( ValtaNix.NDataReader.Row row )
	{
		int columnId = 0;
		row.GetColumn( columnId++, ref MarketLevel );
		row.GetColumn( columnId++, ref ItemKind );
		row.GetColumn( columnId++, ref ItemName );
		row.GetColumn( columnId++, ref MakeNum );
	}
}

public class TableMarketInfo : NrTSingleton<TableMarketInfo>, ValtaNix.ITable
{
	Dictionary<int, Dictionary<int, NrMarketInfo>> MarketTable = new Dictionary<int, Dictionary<int, NrMarketInfo>>();

	private TableMarketInfo() {}

	public void Add( ValtaNix.ISetRow isr )
	{
		NrMarketInfo marketInfo = isr as NrMarketInfo;
		if( marketInfo != null )
		{
			AddMarketInfo( marketInfo );
		}
		else
		{
			Debug.LogError("NrPalaceInfo cast error!" );
		}
	}

	private void CommonParse(NDataReader dr)
	{
		if( dr.BeginSection("[Table]") == false )
		{
			return;
		}

		int count = 0;
		
		foreach( NDataReader.Row row in dr )
		{
			NrMarketInfo marketinfo = new NrMarketInfo();
			marketinfo.SetData( row );

			AddMarketInfo(marketinfo);

			++count;
		}

		NDebug.Log("MarKetInfo Count = {0}", count );
	}

	public void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if( MonoPatch.Helper_TxtToGameData(filepath, ref dr) )
		{
			CommonParse(dr);
		}
	}

	public void AddMarketInfo( NrMarketInfo info )
	{
		int level = info.MarketLevel;
		int kind = info.ItemKind;

		// The first item seen for a new level creates that level's inner map.
		if (!MarketTable.ContainsKey(level))
		{
			Dictionary<int, NrMarketInfo> temp = new Dictionary<int, NrMarketInfo>();
			temp.Add(kind, info);
			MarketTable.Add(level, temp);
		}
		else
		{
			if (!MarketTable[level].ContainsKey(kind))
			{
				MarketTable[level].Add(kind, info);
			}
			else
			{
				// A repeated item kind within a level is logged and ignored, so the first row's
				// MakeNum stays.
				Debug.LogError("Error!! Wrong ItemKind " + kind);
			}
		}
	}
	
	public int GetMakeNum( int marketlevel, int itemkind )
	{
		if( MarketTable.ContainsKey(marketlevel) == false )
		{
			Debug.LogError("Error!! Wrong MarketLevel " + marketlevel);
			return 0;
		}
		else
		{
			// Here the level exists but the item kind does not; both values are logged.
			if( MarketTable[marketlevel].ContainsKey(itemkind) == false )
			{
				Debug.LogError("Error!! Wrong MarketLevel " + marketlevel);
				Debug.LogError("Error!! Wrong Market ItemKind " + itemkind);
				return 0;
			}
		}

		return MarketTable[marketlevel][itemkind].MakeNum;
	}

}

/*
 * Groups palace upgrade rows by palace level into NrPalaceUpgradeData, which holds one reward cash
 * amount and a set of per-Sort entries describing what that level unlocks. A row with RewardCash 0
 * becomes an NrPalaceUpgradeInnerData under its Sort key, while a row with positive RewardCash
 * only sets the level's reward. Add and LoadTXT apply the same rules in two separate copies,
 * AddPalaceUpgradeInfo and the body of CommonParse, so a change to one must be made in the other
 * too. Get returns null for a level with no rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class NrPalaceUpgradeInfo : ValtaNix.ISetRow
{
	public int		PalaceLv;
	public int		Sort;
	public string	BuildingUnitKind = string.Empty;
	public string	SystemKind = string.Empty;
	public int		NewEffect;
	public int		RewardCash;
	public int		IncreaseBuildNum;
	
	
	public NrPalaceUpgradeInfo()
	{
	}
	
	/// <summary>
	/// Column 1 is skipped; the other columns fill the fields by fixed position.
	/// </summary>
	public void SetData( ValtaNix.NDataReader.Row row )
	{
		row.GetColumn( 0, ref this.PalaceLv );
		row.GetColumn( 2, ref this.Sort );
		row.GetColumn( 3, ref this.BuildingUnitKind );
		row.GetColumn( 4, ref this.SystemKind );
		row.GetColumn( 5, ref this.NewEffect );
		row.GetColumn( 6, ref this.RewardCash );
		row.GetColumn( 7, ref this.IncreaseBuildNum );
	}
}

public class NrPalaceUpgradeInnerData
{
	/// <summary>
	/// Set to -1 when the source column held "NULL".
	/// </summary>
	public int		BuildingUnitKind;
	public bool		NewEffect;
	public int		IncreaseBuildNum;
	public string	SystemKind = string.Empty;
}

public class NrPalaceUpgradeData
{
	public int		rewardCash;
	//KEY는 info.Sort임.
	public Dictionary<int, NrPalaceUpgradeInnerData> innerData = new Dictionary<int, NrPalaceUpgradeInnerData>();
}

public class TablePalaceUpgradeInfo : NrTSingleton<TablePalaceUpgradeInfo>, ValtaNix.ITable
{
	//KEY는 info.PalaceLv임.
	private Dictionary<int, NrPalaceUpgradeData> _data = new Dictionary<int, NrPalaceUpgradeData>();
	
	private TablePalaceUpgradeInfo() {}
	
	public bool Initialize()
	{
		return true;
	}
	
	public void Add( ValtaNix.ISetRow isr )
	{
		NrPalaceUpgradeInfo info = isr as NrPalaceUpgradeInfo;
		if( info != null )
		{
			AddPalaceUpgradeInfo( info );
		}
		else
		{
			Debug.LogError("NrPalaceUpgradeInfo cast error!" );
		}
	}
	
	private void AddPalaceUpgradeInfo( NrPalaceUpgradeInfo info )
	{
		// Levels of zero or below are dropped before any entry is created.
		if( info.PalaceLv <= 0 )
			return ;
		
		if( _data.ContainsKey(info.PalaceLv) == false )
		{
			NrPalaceUpgradeData data = new NrPalaceUpgradeData();
			_data.Add(info.PalaceLv, data);
		}
		
		// Only zero-cash rows describe unlocks. The first row for a given Sort wins, and later
		// rows with the same Sort are ignored.
		if( info.RewardCash == 0 )
		{
			if( _data[info.PalaceLv].innerData.ContainsKey(info.Sort) == false )
			{
				NrPalaceUpgradeInnerData innerData = new NrPalaceUpgradeInnerData();
				// Any value other than "NULL" must parse as an integer, or int.Parse throws. By
				// then the level entry already exists, so it remains even though the row was not
				// finished.
				innerData.BuildingUnitKind = "NULL" == info.BuildingUnitKind ? -1 : int.Parse(info.BuildingUnitKind);
				innerData.SystemKind = "NULL" == info.SystemKind ? string.Empty : info.SystemKind;
				innerData.NewEffect = (0 != info.NewEffect) ? true : false;
				innerData.IncreaseBuildNum = info.IncreaseBuildNum;
				_data[info.PalaceLv].innerData.Add(info.Sort, innerData);
			}
		}
		
		// Positive cash overwrites any earlier value, so the last cash row for a level wins. A
		// negative RewardCash row adds nothing beyond the empty level entry.
		if( 0 < info.RewardCash )
		{
			_data[info.PalaceLv].rewardCash = info.RewardCash;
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
			NrPalaceUpgradeInfo info = new NrPalaceUpgradeInfo();
			info.SetData( row );
			
			if( info.PalaceLv <= 0 )
				continue;
			
			if( _data.ContainsKey(info.PalaceLv) == false )
			{
				NrPalaceUpgradeData data = new NrPalaceUpgradeData();
				_data.Add(info.PalaceLv, data);
			}
			
			if( info.RewardCash == 0 )
			{
				if( _data[info.PalaceLv].innerData.ContainsKey(info.Sort) == false )
				{
					NrPalaceUpgradeInnerData innerData = new NrPalaceUpgradeInnerData();
					innerData.BuildingUnitKind = "NULL" == info.BuildingUnitKind ? -1 : int.Parse(info.BuildingUnitKind);
					innerData.SystemKind = "NULL" == info.SystemKind ? string.Empty : info.SystemKind;
					innerData.NewEffect = (0 != info.NewEffect) ? true : false;
					innerData.IncreaseBuildNum = info.IncreaseBuildNum;
					_data[info.PalaceLv].innerData.Add(info.Sort, innerData);
				}
			}
			
			if( 0 < info.RewardCash )
			{
				_data[info.PalaceLv].rewardCash = info.RewardCash;
			}
			
			// Only rows with a positive PalaceLv reach this count.
			++count;
		}
		
		NDebug.Log("PalaceUpgradeInfo count = {0}", count );
	}
	
	public void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if( MonoPatch.Helper_TxtToGameData(filepath, ref dr) )
		{
			CommonParse(dr);
		}
	}
	
	public NrPalaceUpgradeData Get( int palaceLv )
	{
		if( _data.ContainsKey(palaceLv) == false )
		{
			return null;
		}
		
		return _data[palaceLv];
	}
}

/*
 * Maps each level to an experience value and derives how far a player has progressed toward the
 * next level. Rows arrive either through Add, which keeps the first value for a repeated level, or
 * through LoadTXT. LoadTXT's parse calls Dictionary.Add directly, so a repeated level there
 * throws. GetExp returns 0 for unknown levels, and NextLevelInfo relies on that 0 to detect that
 * there is no next level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using GAME;

public class NrLevelExpInfo : ValtaNix.ISetRow
{
	public int level;
	public long exp;

	public NrLevelExpInfo()
	{
	}

	public void SetData( ValtaNix.NDataReader.Row row )
	{
		int columnID = 0;
		row.GetColumn( columnID++, ref level );
		row.GetColumn( columnID++, ref exp );
	}
}

public class TableLevelExpInfo : NrTSingleton<TableLevelExpInfo>, ValtaNix.ITable
{
	public Dictionary<int, long> LevelExpTable = new Dictionary<int, long>();

	private TableLevelExpInfo() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add( ValtaNix.ISetRow isr )
	{
		NrLevelExpInfo levelinfo = isr as NrLevelExpInfo;
		if( levelinfo != null )
		{
			AddLevelInfo( levelinfo.level, levelinfo.exp );
		}
		else
		{
			Debug.LogError("NrLevelExpInfo cast error!" );
		}
	}

	private void AddLevelInfo(int _level, long _exp)
	{
		if (!LevelExpTable.ContainsKey(_level))
			LevelExpTable.Add(_level, _exp);
	}

	private void CommonParse(NDataReader dr)
	{
		if( dr.BeginSection("[Table]") == false )
		{
			return;
		}

		int count = 0;

		foreach (NDataReader.Row row in dr)
		{
			int level = 0;
			long exp = 0;
			row.GetColumn(0, ref level);
			row.GetColumn(1, ref exp);

			// Unlike AddLevelInfo, there is no duplicate check on this path.
			LevelExpTable.Add(level, exp);
			++count;
		}

		NDebug.Log("LevelExpInfo Count = {0}", count);
	}

	public void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if (MonoPatch.Helper_TxtToGameData(filepath, ref dr))
		{
			CommonParse(dr);
		}
	}

	public long GetExp( int level )
	{
		if (!LevelExpTable.ContainsKey(level)) {
			NDebug.LogWarning("invalid level {0}", level);
			return 0;
		}

		return LevelExpTable[level];
	}

	public void NextLevelInfo( int level, long exp, ref float levelup_rate )
	{
		long lv_exp = GetExp(level);
		long lv_up_exp = GetExp(level + 1);

		// A missing next level reads as 0 from GetExp, which gives a rate of 0.
		if( lv_up_exp == 0 )
		{
			levelup_rate = 0.0f;
			return;
		}
		long get_exp = exp - lv_exp;

		// Example: level 3 at 100, level 4 at 300 and exp 150 give (150-100)/(300-100) = 0.25. The
		// result is capped at 1 but not floored at 0, so exp below the level's own value gives a
		// negative rate.
		levelup_rate = (float)get_exp / (float)( lv_up_exp - lv_exp );
		levelup_rate = Math.Min( levelup_rate, 1.0f );
	}
}

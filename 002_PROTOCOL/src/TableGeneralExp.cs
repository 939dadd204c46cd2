/*
 * Singleton map from level to a long exp value, filled through Add(ISetRow) or LoadTXT and read
 * with GetExp.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

public class TableGeneralExp : NrTSingleton<TableGeneralExp>, ITable
{
    public Dictionary<int, long> GeneralExpTable = new Dictionary<int, long>();

    private TableGeneralExp()
    {
    }

    public bool Initialize()
    {
        return true;
    }

	public void Add(ISetRow isr)
	{
		NrGeneralExpInfo info = isr as NrGeneralExpInfo;
		if (info != null)
		{
			this.AddGeneralInfo(info.level, info.exp);
		}
		else
		{
			Debug.LogError("NrGeneralExpInfo cast error!");
		}
	}

	void AddGeneralInfo(int _level, long _exp)
	{
		// Keeps the first exp seen for a level; later rows for the same level are ignored on this
		// path.
		if (GeneralExpTable.ContainsKey(_level) == false)
		{
			this.GeneralExpTable.Add(_level, _exp);
		}
	}

    private void CommonParse(ValtaNix.NDataReader dr)
    {
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;

        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            int level = 0;
            long exp = 0;
            row.GetColumn(0, out level);
            row.GetColumn(1, out exp);
            // Unlike AddGeneralInfo, this uses Dictionary.Add directly. A level repeated in the
            // file, or one already added, throws ArgumentException.
            GeneralExpTable.Add(level, exp);
            ++count;
        }
        NDebug.Log("GeneralExpInfo Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
		ValtaNix.NDataReader dr = new NDataReader();
		if (MonoPatch.Helper_TxtToGameData(filepath, ref dr) == true)
		{
        	this.CommonParse(dr);		
		}
    }

	public long GetExp(int level)
	{
		// Apart from the logged warning, callers cannot tell a missing level from a stored exp of
		// 0.
		if (GeneralExpTable.ContainsKey(level) == false)
		{
			NDebug.LogWarning("invalid level {0}" ,level);
			return 0;	
		}
		
		return GeneralExpTable[level];
	}
}

/*
 * Holds battle reward rows keyed by a string of map kind, reward type and battle type joined by
 * dots. Add checks the row type and stores each row under that key, replacing any earlier row with
 * the same key. Get looks up a row either by the three numbers or by a ready-made key. GetCount
 * parses every key back into its numbers and counts the keys with a given battle type.
 */
using ValtaNix;
using System.Collections.Generic;


//전투 사용자 보상 테이블
public class NrTablePvpBattleReward : ISetRow
{
	public int mapkind = 0;
	public int reward_type = 0;
	public int battle_type = 0;
	public string explain = string.Empty;
	public string reward_lang_type = string.Empty;
	public int reward_lang_id = 0;
	public int reward_value = 0;
	public int reward_value_type = 0;
	public int reward_cash = 0;
	public int reward_exploit = 0;

	/// <summary>
	/// Ten columns are read in field order, so the table must keep that column order.
	/// </summary>
	public void SetData(NDataReader.Row row)
	{
		int idx = 0;

		row.GetColumn(idx++, out mapkind);
		row.GetColumn(idx++, out reward_type);
		row.GetColumn(idx++, out battle_type);
		row.GetColumn(idx++, out explain);
		row.GetColumn(idx++, out reward_lang_type);
		row.GetColumn(idx++, out reward_lang_id);
		row.GetColumn(idx++, out reward_value);
		row.GetColumn(idx++, out reward_value_type);
		row.GetColumn(idx++, out reward_cash);
		row.GetColumn(idx++, out reward_exploit);
	}
}

public class TablePvpBattleReward : NrTSingleton<TablePvpBattleReward> , ITable
{
	public Dictionary<string, NrTablePvpBattleReward> dic_PVPBattleReward_info = new Dictionary<string, NrTablePvpBattleReward>();

	TablePvpBattleReward()
	{		
	}

	public bool Initialize()
	{
		return true;
	}
	public void Add(ValtaNix.ISetRow isr)
	{
		NrTablePvpBattleReward temp = isr as NrTablePvpBattleReward;

		if (temp != null) {
			AddBattleReward(temp);
		} else {
			MPLOG.LogError("NrTablePvpCpuControl cast error!");
		}
	}

	void AddBattleReward(NrTablePvpBattleReward info)
	{
		// For example, mapkind 3, reward_type 1 and battle_type 2 give the key "3.1.2".
		string key = string.Format("{0}.{1}.{2}", info.mapkind, info.reward_type, info.battle_type);
		
		if(!dic_PVPBattleReward_info.ContainsKey(key))
		{
			dic_PVPBattleReward_info.Add(key, info);
		}
		else
		{
			// The last loaded row with a given key wins.
			dic_PVPBattleReward_info[key] = info;
		}
	}
	
	public NrTablePvpBattleReward Get(int mapkind, int reward_type, int battle_type)
	{
		string key = string.Format("{0}.{1}.{2}", mapkind, reward_type, battle_type);
		
		if(!dic_PVPBattleReward_info.ContainsKey(key))
			return null;
		
		return dic_PVPBattleReward_info[key];
	}

	/// <summary>
	/// The key must be in the same dotted form, such as "3.1.2".
	/// </summary>
	public NrTablePvpBattleReward Get(string reward_key)
	{
		if(!dic_PVPBattleReward_info.ContainsKey(reward_key))
			return null;

		return dic_PVPBattleReward_info[reward_key];
	}

	/// <summary>
	/// Returns the live key collection, which changes as rows are added.
	/// </summary>
	public Dictionary<string, NrTablePvpBattleReward>.KeyCollection GetKeyList()
	{
		return dic_PVPBattleReward_info.Keys;
	}

	public Dictionary<string, NrTablePvpBattleReward> GetDictionary()
	{
		return dic_PVPBattleReward_info;
	}
	
	public int GetCount(int a_nBattleType)
	{
		int nRet = 0;
		
		// Reads the keys from the singleton instance rather than from this object.
		foreach (string strKind in NrTSingleton<TablePvpBattleReward>.Instance.GetKeyList())
		{
			// A key "3.1.2" splits into 3, 1 and 2, and only the third part decides whether it is
			// counted.
			string[] split = strKind.Split('.');
			
			// int.Parse throws if any key part is not a whole number.
			int nStartKind  = int.Parse(split[0]);
			int nEndKind = int.Parse(split[1]);
			int nBattleType = int.Parse(split[2]);

			if( nBattleType != a_nBattleType )
					continue;
			
			nRet++;
		}
		
		return nRet;
	}
}

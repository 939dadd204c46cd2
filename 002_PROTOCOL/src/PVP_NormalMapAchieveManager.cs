/*
 * Tracks a player's PVP progress per map, with achievement counts, claimed-reward flags and a
 * per-map "played" flag, each stored under keys made by joining map kind, reward type and battle
 * type with dots. Server data comes in through Set_AcheiveData and Set_NormalReward_Data.
 * Is_Complete_Achieve compares the stored play or win count with the threshold in the
 * battle-reward table. Is_Exist_Achieve_Complete scans that table for battle type 2 rows that are
 * achieved but not yet rewarded, and it skips maps that are gated by tutorial state.
 * Set_MapView_Data must seed the view flags first, because Compare_View_Complete and
 * Set_View_Complete only update keys that already exist.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;
using System;
using BaseTable;
using PROTOCOL;
using PROTOCOL.COMMON;

public class PVP_NormalMapAchieveManager : NrTSingleton<PVP_NormalMapAchieveManager>
{
	/// <summary>
	/// Keyed "mapKind.battleType", for example "5.2" for map 5 and battle type 2. Each set replaces
	/// the whole stored info for that pair.
	/// </summary>
	private Dictionary<string, PVP_MAP_ACHIEVE_INFO> dic_AchieveData = new Dictionary<string, PVP_MAP_ACHIEVE_INFO>();
	/// <summary>
	/// Keyed "mapKind.rewardType.battleType". The value is true only when the server byte was 1.
	/// </summary>
	private Dictionary<string, bool> dic_NormalRewardData = new Dictionary<string, bool>();
	/// <summary>
	/// Map kind to "played at least once". It holds only map kinds seeded from battle type 2 rows
	/// of the reward table.
	/// </summary>
	private Dictionary<int, bool> dic_MapViewData = new Dictionary<int, bool>();

	public enum E_COUNT_TYPE
	{
		E_PLAY_COUNT = 0,
		E_WIN_COUNT,
	}

	private PVP_NormalMapAchieveManager()
	{ }

	public bool Initialize()
	{
		return true;
	}

	/// <summary>
	/// Any byte other than 1 stores false, and an existing entry is overwritten rather than
	/// duplicated.
	/// </summary>
	public void Set_NormalReward_Data(int a_nMapKind, byte a_byRewardType, byte a_byBattleType, byte a_byIsComplete)
	{
		bool bIsComplete = (a_byIsComplete == 1 ? true : false);
		string strRewardKey = string.Format("{0}.{1}.{2}", a_nMapKind, a_byRewardType, a_byBattleType);
		if (dic_NormalRewardData.ContainsKey(strRewardKey))
		{
			dic_NormalRewardData[strRewardKey] = bIsComplete;
		}
		else
		{
			dic_NormalRewardData.Add(strRewardKey, bIsComplete);
		}
	}

	public void Set_AcheiveData(PVP_MAP_ACHIEVE_INFO data)
	{
		// This key format must match the one rebuilt in Is_Complete_Achieve and
		// Get_CurrAchiveValue, or lookups will miss.
		string strAchieveKey = string.Format("{0}.{1}", data.i32MapKind, data.byBattleType);
		if (dic_AchieveData.ContainsKey(strAchieveKey))
		{
			dic_AchieveData[strAchieveKey] = data;
		}
		else
		{
			dic_AchieveData.Add(strAchieveKey, data);
		}
	}

	/// <summary>
	/// Checks reward types 0, 1 and 2, so the result is between 0 and 3.
	/// </summary>
	public int Get_AchieveCount(int a_nMapKind, int a_nBattleType)
	{
		int nAchieveCount = 0;

		for (int i = 0; i < 3; i++)
		{
			if (Is_Complete_Achieve(a_nMapKind, i, a_nBattleType))
			{
				nAchieveCount++;
			}
		}

		return nAchieveCount;
	}

	public bool Is_Complete_Achieve(int a_nMapKind, int a_nRewardType, int a_nBattleType)
	{
		string strMapKey = string.Format("{0}.{1}", a_nMapKind, a_nBattleType); //맵 종류 + 배틀 타입(개인, 연맹)
		if (!dic_AchieveData.ContainsKey(strMapKey)) //배틀 데이터가 아에 없으므로 패스
		{
			return false;
		}

		// Reward types above 2 are rejected here. A negative type is not rejected, so it simply
		// fails the table lookup below.
		if (a_nRewardType > 2)
		{
			return false;
		}

		// Uses the same key format as the reward table. For example, map 5, reward 1 and battle 2
		// give "5.1.2".
		string strRewardKey = string.Format("{0}.{1}.{2}", a_nMapKind, a_nRewardType, a_nBattleType);
		NrTablePvpBattleReward nrPvpBattleReward = NrTSingleton<TablePvpBattleReward>.Instance.Get(strRewardKey);
		if (nrPvpBattleReward == null)
		{
			return false;
		}

		// reward_value_type chooses play or win count. For example, 7 wins against a reward_value
		// of 5 is complete, and 4 wins is not.
		int nBattleValue = Get_RewardValue(strMapKey, (E_COUNT_TYPE)nrPvpBattleReward.reward_value_type);
		if (nBattleValue < nrPvpBattleReward.reward_value)
		{
			return false;
		}

		return true;
	}

	public bool Is_Complete_Reward(int a_nMapKind, int a_nRewardType, int a_nBattleType)
	{
		string strRewardKey = string.Format("{0}.{1}.{2}", a_nMapKind, a_nRewardType, a_nBattleType);
		if (!dic_NormalRewardData.ContainsKey(strRewardKey))
		{
			return false;
		}

		return dic_NormalRewardData[strRewardKey];
	}

	public int Get_CurrAchiveValue(int a_nMapKind, int a_nBattleType, int a_nValueType)
	{
		string strAchiveKey = string.Format("{0}.{1}", a_nMapKind, a_nBattleType);
		return Get_RewardValue(strAchiveKey, (E_COUNT_TYPE)a_nValueType);
	}

	/// <summary>
	/// A missing key gives 0. Any type other than E_WIN_COUNT, including an unknown value, returns
	/// the play count.
	/// </summary>
	private int Get_RewardValue(string a_strAchieveKey, E_COUNT_TYPE e_type)
	{
		if (!dic_AchieveData.ContainsKey(a_strAchieveKey))
		{
			return 0;
		}

		if (e_type == E_COUNT_TYPE.E_WIN_COUNT)
		{
			return dic_AchieveData[a_strAchieveKey].i32WinCount;
		}

		return dic_AchieveData[a_strAchieveKey].i32PlayCount;
	}

	public bool Is_Exist_Achieve_Complete()
	{
		int nUsableMapCount = 0;

		foreach (KeyValuePair<string, NrTablePvpBattleReward> data in NrTSingleton<TablePvpBattleReward>.Instance.GetDictionary())
		{
			// Table keys must be three dot-separated integers, because int.Parse throws otherwise.
			string[] strKey = data.Key.Split('.');
			int nMapKind = int.Parse(strKey[0]);
			int nRewardType = int.Parse(strKey[1]);
			int nBatteType = int.Parse(strKey[2]);

			// 위클리만 체크
			if (nBatteType != 2)
				continue;

			NrPvpMapInfo nrMapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(nMapKind);
			if (nrMapInfo == null)
			{
				NDebug.LogWarning("NrPvpMapInfo is null - kind {0}", nMapKind);
				continue;
			}

			//튜토리얼이 진행 중인 UI는 제외
			if (NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI(nrMapInfo.open_tutorial_kind, false) ||
				NrTSingleton<PVP_UITutorial_Manager>.Instance.Limit_Open_UI(nrMapInfo.close_tutorial_kind, true))
			{
				// Skips a map while its opening tutorial is incomplete or after its closing
				// tutorial is complete, as decided by Limit_Open_UI.
				continue;
			}

			//해당 연맹 난이도를 완료했는가
			if (!Is_Complete_Achieve(nMapKind, data.Value.reward_type, data.Value.battle_type))
			{
				continue;
			}

			//해당 연맹 난이도 보상을 완료했는가
			if (Is_Complete_Reward(nMapKind, data.Value.reward_type, data.Value.battle_type))
			{
				continue;
			}

			nUsableMapCount++;
		}

		// Counts every qualifying row, although only a count above zero matters to the result.
		NDebug.Log("complete Usemap count : {0}", nUsableMapCount);

		if (nUsableMapCount > 0) return true;
		return false;
	}

	/// <summary>
	/// Only battle type 2 entries are copied. Map kinds that were not seeded by Set_MapView_Data
	/// are ignored by Set_View_Complete.
	/// </summary>
	public void Compare_View_Complete()
	{
		foreach (KeyValuePair<string, PVP_MAP_ACHIEVE_INFO> data in dic_AchieveData)
		{
			string[] strKey = data.Key.Split('.');
			int nMapKind = int.Parse(strKey[0]);
			int nBatteType = int.Parse(strKey[1]);

			if (nBatteType != 2)
				continue;

			Set_View_Complete(nMapKind, data.Value.i32PlayCount);

		}
	}

	public bool Is_Complete_View(int a_nMapKind)
	{
		// Returns false for a map kind that was never seeded.
		if (!dic_MapViewData.ContainsKey(a_nMapKind))
		{
			NDebug.LogWarning("Not found key");
			return false;
		}

		return dic_MapViewData[a_nMapKind];
	}

	public void Set_MapView_Data()
	{
		// Splits each reward-table key into "map.reward.battle" and seeds a view flag for every
		// battle type 2 map.
		List<string> listAchieveKey = new List<string>(NrTSingleton<TablePvpBattleReward>.Instance.GetKeyList());

		foreach (string strKey in listAchieveKey)
		{
			string[] strSplitKey = strKey.Split('.');

			int nMapKind = int.Parse(strSplitKey[0]);
			int nRewardType = int.Parse(strSplitKey[1]);
			int nBattleType = int.Parse(strSplitKey[2]);

			if(nBattleType != 2)
				continue;

			Add_UsemapView_Data(nMapKind);
		}

		NDebug.Log("SetUsemapView_Data");
	}

	/// <summary>
	/// Leaves an existing flag untouched, so seeding again does not reset maps already marked as
	/// played.
	/// </summary>
	private void Add_UsemapView_Data(int a_nMapKind)
	{
		if (dic_MapViewData.ContainsKey(a_nMapKind))
		{
			return;
		}

		dic_MapViewData.Add(a_nMapKind, false);
	}


	public void Set_View_Complete(int a_nMapKind, int a_nPlayCount)
	{
		if (!dic_MapViewData.ContainsKey(a_nMapKind))
			return;

		// Any play count above zero marks the map as played.
		bool bIsComplete = (a_nPlayCount > 0 ? true : false);

		dic_MapViewData[a_nMapKind] = bIsComplete;
		
	}
}

/*
 * Stores PVP season records by season code and reports the player's grade from the previous
 * season. That season's code is read from the battle-constant entry "PVP_BEFORE_SEASONCODE".
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;
using PROTOCOL.COMMON;

public class PVP_SeasonManager : NrTSingleton<PVP_SeasonManager>
{

    /// <summary>
    /// Season code to the latest info received for it. A repeated code overwrites the earlier
    /// entry.
    /// </summary>
    private Dictionary<int, PVP_SEASON_INFO> dic_SeasonInfo = new Dictionary<int, PVP_SEASON_INFO>();

    private PVP_SeasonManager()
    { }

    public bool Initialize()
    {
        return true;
    }

    public void Set_Season_Info(PVP_SEASON_INFO data)
    {
        if (dic_SeasonInfo.ContainsKey(data.i32SeasonCode))
        {
            dic_SeasonInfo[data.i32SeasonCode] = data;
        }
        else
        {
            dic_SeasonInfo.Add(data.i32SeasonCode, data);
        }
    }

    public int Get_Grade_BeforeSeason()
    {
        NrBattleConstant nrBattleConst = NrTSingleton<TableBattleConstant>.Instance.Get("PVP_BEFORE_SEASONCODE");
        if (nrBattleConst == null)
        {
            return 0;
        }

        // The constant's value is cast to int to use it as a season code. A missing constant or an
        // unknown season yields grade 0.
        int nBefSeasonCode = (int)nrBattleConst.Value;

        if (!dic_SeasonInfo.ContainsKey(nBefSeasonCode))
        {
            return 0;
        }

        return dic_SeasonInfo[nBefSeasonCode].i32Grade;
    }

}

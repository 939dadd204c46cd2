/*
 * Reads a buff table text file into reader data and turns each row of its "[Table]" section into a
 * BaseTable.NrBattleBuffInfo. Each row is handed to the shared TableBattleBuff singleton, and the
 * number of rows read is logged.
 */
using UnityEngine;

using ValtaNix;

public static class BattleBuffInfoLoader 
{
    static void CommonParse(NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int count = 0;

        foreach (NDataReader.Row row in dr)
        {
            BaseTable.NrBattleBuffInfo info = new BaseTable.NrBattleBuffInfo();
            info.SetData(row);

            BaseTable.TableBattleBuff.Instance.Add(info);

            ++count;
        }

        NDebug.Log("BattleBuff Count = {0}", count);
    }

    public static void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();

        // CommonParse runs only when the helper reports success; otherwise nothing is added.
        if (MonoPatch.Helper_TxtToGameData(filepath, ref dr))
            CommonParse(dr);
    }
}

/*
 * Loads character animation rows from the "[Table]" section of a text file into the
 * TableCharAniInfo singleton, then logs how many rows were read.
 */
using UnityEngine;

using ValtaNix;

public static class CharAniInfoLoader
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
            BaseTable.NrCharAniInfo info = new BaseTable.NrCharAniInfo();
            info.SetData(row);

            // Each entry is stored under the unitkind value that was read from its own row.
            BaseTable.TableCharAniInfo.Instance.Add(info.unitkind, info);

            ++count;
        }

        NDebug.Log("CharAniInfoLoader Count = {0}", count);
    }

    public static void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref dr))
            CommonParse(dr);
    }
}

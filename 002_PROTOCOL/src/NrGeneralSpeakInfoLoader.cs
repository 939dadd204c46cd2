/*
 * Parses the [Table] section row by row into NrGeneralSpeakInfo objects and adds each one to the
 * TableGeneralSpeak singleton. It then logs how many rows it read. Nothing is parsed when the
 * section is absent.
 */
using ValtaNix;
using BaseTable;
using UnityEngine;

public static class NrGeneralSpeakInfoLoader
{
    private static void CommonParse(ValtaNix.NDataReader dr)
    {
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;

        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            BaseTable.NrGeneralSpeakInfo info = new BaseTable.NrGeneralSpeakInfo();
            info.SetData(row);
            NrTSingleton<BaseTable.TableGeneralSpeak>.Instance.Add(info);
            ++count;
        }
        NDebug.Log("BattleBuff Count = {0}", count);
    }
}

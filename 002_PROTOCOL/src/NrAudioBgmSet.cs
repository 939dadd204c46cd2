/*
 * One table row that pairs a BGM type (column 0) with a file name (column 1).
 */
using UnityEngine;
using ValtaNix;

public class NrAudioBgmSet : ISetRow
{
    public string BGM_TYPE = string.Empty;
    public string FILE_NAME = string.Empty;

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int i = 0;
        row.GetColumn(i++, ref BGM_TYPE);
        row.GetColumn(i++, ref FILE_NAME);
    }
}

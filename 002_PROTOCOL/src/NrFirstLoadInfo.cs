/*
 * Holds one first-load entry read from five consecutive columns, which TableFirstLoadInfo stores
 * under its textkey. Unlike the other row classes, it does not implement ISetRow.
 */
using ValtaNix;
using UnityEngine;

public class NrFirstLoadInfo
{
    public int textkey;
    public int head_textkey;
    public string textgroup;
    public string imagename;
    public int imagekey;

    public NrFirstLoadInfo()
    {
    }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int column = 0;

        row.GetColumn(column++, out textkey);
        row.GetColumn(column++, out head_textkey);
        row.GetColumn(column++, out textgroup);
        row.GetColumn(column++, out imagename);
        row.GetColumn(column++, out imagekey);
    }
}

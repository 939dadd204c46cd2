/*
 * Reads one guild level row of level, total exp and total member values from columns 0 to 2.
 */
using ValtaNix;
using UnityEngine;

public class NrGuildLevelInfo : ISetRow
{
    public int GUILD_LV;
    public long TOTAL_EXP;
    public int TOTAL_MEMBER;

    public NrGuildLevelInfo()
    {
    }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int column = 0;

        row.GetColumn(column++, out this.GUILD_LV);
        row.GetColumn(column++, out this.TOTAL_EXP);
        row.GetColumn(column++, out this.TOTAL_MEMBER);
    }
}

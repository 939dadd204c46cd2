/*
 * Reads a single byte, the package kind, from column 0 of each data row.
 */
using ValtaNix;

public class NrQuestManager : ValtaNix.ISetRow
{
    public byte QuestPackageKind = 0;

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        row.GetColumn(0, ref this.QuestPackageKind);
    }
}

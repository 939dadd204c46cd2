using ValtaNix;


/// <summary>
/// One row of the quest file's [TableSupportUnit] section: a unit kind and its number in a group.
/// </summary>
public class NrQuestSupportUnit
{
    public int SupportUnitGroup;
    public int UnitKind;
    public int UnitNum;

    public NrQuestSupportUnit()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        row.GetColumn(0, ref SupportUnitGroup);
        row.GetColumn(1, ref UnitKind);
        row.GetColumn(2, ref UnitNum);
    }
}

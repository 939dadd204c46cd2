using ValtaNix;


/// <summary>
/// One row of the quest file's [TableUseUnit] section: a unit kind and its number in a group.
/// </summary>
public class NrQuestUseUnit
{
    public int UseUnitGroup;
    public int UnitKind;
    public int UnitNum;

    public NrQuestUseUnit()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        row.GetColumn(0, ref UseUnitGroup);
        row.GetColumn(1, ref UnitKind);
        row.GetColumn(2, ref UnitNum);
    }
}

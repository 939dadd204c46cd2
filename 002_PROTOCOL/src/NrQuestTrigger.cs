using ValtaNix;


/// <summary>
/// One trigger step of a quest, from the quest file's [TableTrigger] section.
/// </summary>
public class NrQuestTrigger
{
    public int TriggerStep;

    public NrQuestTrigger()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        row.GetColumn(0, ref TriggerStep);
    }
}

/*
 * Two-level singleton store of NrQuestTrigger, by quest kind and then by trigger step. The
 * per-step Add needs the quest to be added first and never replaces an existing step.
 */
using System.Collections.Generic;


/// <summary>
/// Quest triggers, nested as quest kind, then trigger step.
/// </summary>
public class TableQuestTrigger : NrTSingleton<TableQuestTrigger>
{
    public Dictionary<int, Dictionary<int, NrQuestTrigger>> triggerList = new Dictionary<int, Dictionary<int, NrQuestTrigger>>();

	private TableQuestTrigger()
	{
	}

    public Dictionary<int, NrQuestTrigger> Get( int questKind )
    {
        if (false == triggerList.ContainsKey( questKind ))
            return null;

        return triggerList[questKind];
    }

    public void Add( int questKind, Dictionary<int, NrQuestTrigger> newData )
    {
        // Keeps the first dictionary added for a quest and ignores later ones. The dictionary
        // stored is the caller's own instance, which step Adds then fill.
        if (false == triggerList.ContainsKey( questKind ))
        {
            triggerList.Add( questKind, newData );
        }
    }

    public void Add( int questKind, int triggerStep, NrQuestTrigger kData )
    {
        if (false == triggerList.ContainsKey( questKind ))
            return;

        if (true == triggerList[questKind].ContainsKey( triggerStep ))
            return;

        triggerList[questKind].Add( triggerStep, kData );
    }
}

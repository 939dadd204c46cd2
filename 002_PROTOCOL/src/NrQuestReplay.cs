/*
 * Holds one replay row as two strings: column 0 goes into QuestKind and column 1 into Replay, read
 * through a post-incremented column counter.
 */
using ValtaNix;
using UnityEngine;


public class NrQuestReplay : ISetRow
{
    public string QuestKind     = string.Empty;
    public string Replay        = string.Empty;

    //초기 값 생성자
    public NrQuestReplay()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        int nCount = 0;
        row.GetColumn(nCount++, ref QuestKind);
        row.GetColumn(nCount++, ref Replay);

    }
}

/*
 * Fills one event row from consecutive columns. Title, explain and detail texts are kept as
 * language type and index pairs rather than resolved text. TableEventInfo keys these rows by
 * EventCode.
 */
using System;
using ValtaNix;
using UnityEngine;

public class NrEventInfo : ISetRow
{
    public string EventCode = string.Empty;
    public string TitleLangType = string.Empty;
    public string TitleLangIdx = string.Empty;
    public string ExplainLangType = string.Empty;
    public string ExplainLangIdx = string.Empty;

    public string EventType1 = string.Empty;
    public string EventType2 = string.Empty;
    public int Param;
    public string EventImage = string.Empty;
    public int LimitPalaceLevel;
    public int LimitPvPLevel;
    public int Sort;
    public Byte Mode;
    public Byte IsShow;
	public string DetailExplainLangType = string.Empty;
    public string DetailExplainLangIdx = string.Empty;
    public NrEventInfo()
    {
    }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int column = 0;

        row.GetColumn(column++, out this.EventCode);
        row.GetColumn(column++, out this.TitleLangType);
        row.GetColumn(column++, out this.TitleLangIdx);
        // Skips column 3 without storing it, so ExplainLangType comes from column 4. Removing this
        // step would shift every later field by one column.
        column++;
        row.GetColumn(column++, out this.ExplainLangType);
        row.GetColumn(column++, out this.ExplainLangIdx);
        row.GetColumn(column++, out this.EventType1);
        row.GetColumn(column++, out this.EventType2);
        row.GetColumn(column++, out this.Param);
        row.GetColumn(column++, out this.EventImage);
        row.GetColumn(column++, out this.LimitPalaceLevel);
        row.GetColumn(column++, out this.LimitPvPLevel);
        row.GetColumn(column++, out this.Sort);
        row.GetColumn(column++, out this.Mode);
        row.GetColumn(column++, out this.IsShow);
		// With the skipped column counted, the detail pair takes the last two columns, 15 and 16.
		// Mode and IsShow before it are read as single bytes.
		row.GetColumn(column++, out this.DetailExplainLangType);
        row.GetColumn(column++, out this.DetailExplainLangIdx);
    }
}

/*
 * Fills one game tip row, resolves the tip text through NTextManager and converts escaped line
 * breaks. TableGameTip picks among these tips at random, filtered by the Min_Lv to Max_Lv range.
 */
using System;
using ValtaNix;
using UnityEngine;

public class NrGameTip : ISetRow
{
    public int kind;
    public string langtype = string.Empty;
    public string langidx = string.Empty;
    public string tip = string.Empty;
    public int Min_Lv;
    public int Max_Lv;
    public string SpriteName = string.Empty;

    public NrGameTip()
    {
    }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int column = 0;

        row.GetColumn(column++, out this.kind);
        row.GetColumn(column++, out this.langtype);
        row.GetColumn(column++, out this.langidx);
        row.GetColumn(column++, out this.tip);
        tip = ValtaNix.NTextManager.Instance.GetText(this.langtype, this.langidx);
        row.GetColumn(column++, out this.Min_Lv);
        row.GetColumn(column++, out this.Max_Lv);
        row.GetColumn(column++, out this.SpriteName);
        // Turns each literal backslash followed by n into a real newline character, so the tip
        // displays on separate lines.
        tip = tip.Replace("\\n", "\n");
    }
}

/*
 * Reads one guild point row: a battle kind, an inclusive count range, and the points for a win and
 * for a loss. GuildGetPointInfo.Get matches rows by kind and range.
 */
using ValtaNix;
using UnityEngine;

public class NrGuildGetPointInfo : ISetRow
{
	public int Battle_Kind;
	public int Count_Min;
	public int Count_Max;
	public int Point_Win;
	public int Point_Lose;

	
	public NrGuildGetPointInfo()
	{
		
	}
	
	public void SetData(ValtaNix.NDataReader.Row row)
	{
		int column = 0;
		
		row.GetColumn(column++, out this.Battle_Kind);
		row.GetColumn(column++, out this.Count_Min);
		row.GetColumn(column++, out this.Count_Max);
		row.GetColumn(column++, out this.Point_Win);
		row.GetColumn(column++, out this.Point_Lose);
	}
}

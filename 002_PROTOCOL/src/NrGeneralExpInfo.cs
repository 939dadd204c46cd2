/*
 * Reads one row that pairs a level with a long exp value, from columns 0 and 1.
 */
using ValtaNix;
using UnityEngine;

public class NrGeneralExpInfo : ISetRow
{
	public int level;
	public long exp;
	
	public NrGeneralExpInfo()
	{
		
	}
	
	public void SetData(ValtaNix.NDataReader.Row row)
	{
		int column = 0;
		
		row.GetColumn(column++, out this.level);
		row.GetColumn(column++, out this.exp);
	}
}

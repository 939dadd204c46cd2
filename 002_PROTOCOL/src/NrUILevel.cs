using ValtaNix;

/// <summary>
/// One button of a menu at a palace level (uilevel.txt), as the PvP UI level rows are.
/// </summary>
public class NrUILevel : ISetRow
{
	public int		PalaceLv;
	public string	Division = string.Empty;
	public int		Sort;
	public string	Type = string.Empty;
	public int		ConditionFlag;

	public void SetData(NDataReader.Row row)
	{
		row.GetColumn(0, ref PalaceLv);
		row.GetColumn(1, ref Division);
		row.GetColumn(2, ref Sort);
		row.GetColumn(3, ref Type);
		row.GetColumn(4, ref ConditionFlag);
	}
}

using ValtaNix;

/// <summary>
/// What a search for an enemy costs at a palace level (searchcost.txt).
/// </summary>
public class NrSearchCostInfo : ISetRow
{
	public int	PALACE_LEVEL;
	public int	REQUIRERICE;
	public int	REQUIRETREE;

	public void SetData(NDataReader.Row row)
	{
		int column = 0;
		row.GetColumn(column++, out PALACE_LEVEL);
		row.GetColumn(column++, out REQUIRERICE);
		row.GetColumn(column++, out REQUIRETREE);
	}
}

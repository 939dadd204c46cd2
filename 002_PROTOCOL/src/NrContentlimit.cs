using ValtaNix;

/// <summary>
/// One content limit (content_limit.txt): the content's name and its limit value.
/// </summary>
public class NrContentlimit : ISetRow
{
	public string	NAME = string.Empty;
	public int		PARAM_1;

	public void SetData(NDataReader.Row row)
	{
		int column = 0;
		row.GetColumn(column++, out NAME);
		row.GetColumn(column++, out PARAM_1);
	}
}

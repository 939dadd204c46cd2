using ValtaNix;

/// <summary>
/// One content's opening condition (contents_constant.txt): the quest whose completion opens it.
/// </summary>
public class NrContentsConstant : ISetRow
{
	public int		id;
	public string	quest_num = string.Empty;
	public string	text = string.Empty;

	public void SetData(NDataReader.Row row)
	{
		int column = 0;
		row.GetColumn(column++, out id);
		row.GetColumn(column++, out quest_num);
		row.GetColumn(column++, out text);
	}
}

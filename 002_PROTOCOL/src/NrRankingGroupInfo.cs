/*
 * Holds one ranking group row, filled by SetData, which reads the columns strictly by position.
 */
using ValtaNix;

/// <summary>
/// One ranking group (rankinggroup.txt): its name, step and medal, the score range it covers and
/// what it gives.
/// </summary>
public class NrRankingGroupInfo : ISetRow
{
	public int		groupkind;
	/// <summary>
	/// The string fields start empty instead of null.
	/// </summary>
	public string	gruopname = string.Empty;
	public string	text_type = string.Empty;
	public string	text_key = string.Empty;
	public int		step;
	public string	SPRITENAME = string.Empty;
	public int		minscore;
	public int		maxscore;
	public int		bonus_rice;
	public int		reward_cash_1st;
	public int		reward_cash_2nd;
	public int		reward_cash_3rd;

	public void SetData(NDataReader.Row row)
	{
		// The reads must follow the file's column order: groupkind is column 0, minscore 6,
		// maxscore 7, and reward_cash_3rd 11, the twelfth and last.
		int column = 0;
		row.GetColumn(column++, out groupkind);
		row.GetColumn(column++, out gruopname);
		row.GetColumn(column++, out text_type);
		row.GetColumn(column++, out text_key);
		row.GetColumn(column++, out step);
		row.GetColumn(column++, out SPRITENAME);
		row.GetColumn(column++, out minscore);
		row.GetColumn(column++, out maxscore);
		row.GetColumn(column++, out bonus_rice);
		row.GetColumn(column++, out reward_cash_1st);
		row.GetColumn(column++, out reward_cash_2nd);
		row.GetColumn(column++, out reward_cash_3rd);
	}
}

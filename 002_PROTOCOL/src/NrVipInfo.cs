using ValtaNix;

/// <summary>
/// One VIP level (vipinfo.txt): the experience it needs and what it gives.
/// </summary>
public class NrVipInfo : ISetRow
{
	public int	LEVEL;
	public int	NEED_EXP;
	public int	LOGIN_CASH;
	public int	BATTLE_READY_TIME;
	public int	GENERAL_USE;
	public int	BATTLE_TIME;
	public int	BATTLE_POPULATION;

	public void SetData(NDataReader.Row row)
	{
		int column = 0;
		row.GetColumn(column++, out LEVEL);
		row.GetColumn(column++, out NEED_EXP);
		row.GetColumn(column++, out LOGIN_CASH);
		row.GetColumn(column++, out BATTLE_READY_TIME);
		row.GetColumn(column++, out GENERAL_USE);
		row.GetColumn(column++, out BATTLE_TIME);
		row.GetColumn(column++, out BATTLE_POPULATION);
	}
}

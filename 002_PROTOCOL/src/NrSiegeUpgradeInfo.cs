using ValtaNix;

/// <summary>
/// One level of a siege upgrade (siegeupgradeinfo.txt). param is the value the level gives:
/// the siege play time for kind 1, the general cool time for kind 2.
/// </summary>
public class NrSiegeUpgradeInfo : ISetRow
{
	public int		kind;
	public int		level;
	public string	name = string.Empty;
	public string	upgrade_img = string.Empty;
	public float	param;
	public int		require_building_level;
	public int		upgrade_cost;
	public int		upgrade_time;

	public void SetData(NDataReader.Row row)
	{
		int column = 0;
		row.GetColumn(column++, out kind);
		row.GetColumn(column++, out level);
		row.GetColumn(column++, out name);
		row.GetColumn(column++, out upgrade_img);
		row.GetColumn(column++, out param);
		row.GetColumn(column++, out require_building_level);
		row.GetColumn(column++, out upgrade_cost);
		row.GetColumn(column++, out upgrade_time);
	}
}

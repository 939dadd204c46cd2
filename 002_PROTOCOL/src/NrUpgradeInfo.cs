using ValtaNix;

/// <summary>
/// One level of a unit's upgrade (upgradeinfo.txt): the unit and the level it reaches, the
/// school level it needs, what it costs and how long it takes.
/// </summary>
public class NrUpgradeInfo : ISetRow
{
	public int		UNITCODE;
	public string	UNITNAME = string.Empty;
	public int		UNIT_LV;
	public int		REQUIRE_BUILDING_LV;
	public long		REQUIRE_RESOURCE_RICE;
	public long		REQUIRE_RESOURCE_TREE;
	public int		UPGRADE_TIME;

	public void SetData(NDataReader.Row row)
	{
		int column = 0;
		row.GetColumn(column++, out UNITCODE);
		row.GetColumn(column++, out UNITNAME);
		row.GetColumn(column++, out UNIT_LV);
		row.GetColumn(column++, out REQUIRE_BUILDING_LV);
		row.GetColumn(column++, out REQUIRE_RESOURCE_RICE);
		row.GetColumn(column++, out REQUIRE_RESOURCE_TREE);
		row.GetColumn(column++, out UPGRADE_TIME);
	}
}

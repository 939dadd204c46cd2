using ValtaNix;

/// <summary>
/// One building that a map starts with (firstbuildinginfo.txt): the map, the kind and type of
/// the building and where and at what angle it stands.
/// </summary>
public class NrFirstBuildingInfo : ISetRow
{
	public int		i32MapUniq;
	public short	i16Type;
	public int		i32BuildingKind;
	public short	i16PosX;
	public short	i16PosY;
	public short	i16Angle;

	public void SetData(NDataReader.Row row)
	{
		int column = 0;
		row.GetColumn(column++, out i32MapUniq);
		row.GetColumn(column++, out i16Type);
		row.GetColumn(column++, out i32BuildingKind);
		row.GetColumn(column++, out i16PosX);
		row.GetColumn(column++, out i16PosY);
		row.GetColumn(column++, out i16Angle);
	}
}

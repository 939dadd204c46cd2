using ValtaNix;

/// <summary>
/// One setting of the tutorial for a map (questtutorialsettings.txt): where a building kind
/// stands on it (BuildKind above 0), or where the enemy drops in the defence battle (BuildKind 0).
/// </summary>
public class NrQuestTutorialSettingsInfo : ISetRow
{
	public short	MapUniq;
	public int		BuildKind;
	public int		BuildSubKind;
	public int		PosX;
	public int		PosY;

	public void SetData(NDataReader.Row row)
	{
		int column = 0;
		row.GetColumn(column++, out MapUniq);
		row.GetColumn(column++, out BuildKind);
		row.GetColumn(column++, out BuildSubKind);
		row.GetColumn(column++, out PosX);
		row.GetColumn(column++, out PosY);
	}
}

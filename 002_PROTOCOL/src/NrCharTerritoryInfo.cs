/// <summary>
/// Codes of the territory's buildings: the storage building of each resource, and the building
/// types and kinds named with their code.
/// </summary>
public class NrCharTerritoryInfo
{
	/// <summary>
	/// Each resource by the kind of the building that stores it.
	/// </summary>
	public enum eResource
	{
		Rice = GameDef.KIND_WAREHOUSE,
		Wood = GameDef.KIND_LUMBERDEPOT,
	}

	public enum eCTBuilding
	{
		치장_5 = 5,
		별관_6 = 6,
		냉장고_20 = 20,
		기지1단_치장_2001 = 2001,
		기지2단_치장_2002 = 2002,
		기지3단_치장_2003 = 2003,
	}
}

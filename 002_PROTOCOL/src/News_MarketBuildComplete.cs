/// <summary>
/// The first market (building kind 48) is built.
/// </summary>
public class News_MarketBuildComplete : News_BuildingComplete
{
	public News_MarketBuildComplete() : base(48)
	{
	}
}

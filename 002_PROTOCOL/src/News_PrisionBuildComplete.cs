/// <summary>
/// The first prison (building kind 7) is built.
/// </summary>
public class News_PrisionBuildComplete : News_BuildingComplete
{
	public News_PrisionBuildComplete() : base(7)
	{
	}
}

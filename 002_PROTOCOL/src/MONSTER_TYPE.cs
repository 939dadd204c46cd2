/// <summary>
/// Monster unit kinds that the tutorial tells apart by number.
/// </summary>
public enum MONSTER_TYPE
{
	MONSTER_KIND31	= 31,
}

/// <summary>
/// Achievement information as the server sends it; eAKind are the achievement kinds that the
/// client treats apart. Leadership acquisition is kind 19, the kind the achievement table leaves
/// out; the others follow 22, the highest kind a handler names (the defense general kills).
/// </summary>
public class PktAchieveInfo
{
	public enum eAKind
	{
		eAK_ACQUISITION_LEADERSHIP = 19,
		eAK_SIEGE_WIN = 23,
		eAK_LERACHIEVE_BUILD_COOLTIME = 24,
		eAK_GET_RESOURCE = 25,
	}
}

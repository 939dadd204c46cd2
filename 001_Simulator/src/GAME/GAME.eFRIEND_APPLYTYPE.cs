/*
 * Ways to address a friend request: by name or by Facebook ID.
 */
namespace GAME
{
	public enum eFRIEND_APPLYTYPE
	{
		eFRIEND_APPLYTYPE_NAME,
		eFRIEND_APPLYTYPE_FACEBOOKID
	}
}

/*
 * Carries one bool IsSchool, false by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_SI_LIST_REQ
	{
		public bool IsSchool;
	}
}

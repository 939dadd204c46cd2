/*
 * Carries one bool isApplicant, false by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ
	{
		public bool isApplicant;
	}
}

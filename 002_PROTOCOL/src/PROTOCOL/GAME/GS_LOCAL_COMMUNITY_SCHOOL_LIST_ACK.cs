/*
 * Carries a single int Cnt, zero until assigned.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_SCHOOL_LIST_ACK
	{
		public int Cnt;
	}
}
